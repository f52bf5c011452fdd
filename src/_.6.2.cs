/*
 * Evaluates and stores auto-filter criteria for one worksheet column. ff matches a cell against
 * listed text values, a blank flag and date group items (fg). fm joins one or two comparison
 * conditions (fk) with And or Or. fo builds a pooled fill format for color filters. Each criterion
 * reads and writes its XML elements, and fm and fg also write a binary record. The conditions
 * reach the sheet through base.bxw.bxp.bxm for cell text, the text comparer and the shared string
 * builder efb, so they are evaluated one at a time.
 */
using System;
using SpreadsheetGear;

internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	internal partial class ey : SpreadsheetGear.IAutoFilter
	{
		internal partial class ez : SpreadsheetGear.IFilter
		{
			internal partial class ff : fa
			{
				/// <summary>
				/// Date grouping level, from year (븹) through second (빰). Matching and writing rely
				/// on this order: a level includes every component of the levels before it.
				/// </summary>
				internal enum fh
				{
					븹,
					비,
					빏,
					빚,
					빥,
					빰,
					빻 = byte.MaxValue
				}

				/// <summary>
				/// One date group item. Only the components up to its grouping level are compared
				/// or written.
				/// </summary>
				internal struct fg
				{
					private readonly byte grouping;

					private readonly byte month;

					private readonly byte day;

					private readonly short year;

					private readonly byte hour;

					private readonly byte minute;

					private readonly byte second;

					[System.Runtime.CompilerServices.SpecialName]
					internal fh 빻()
					{
						return (fh)this.grouping;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal int 빰()
					{
						return this.month;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal int 빥()
					{
						return this.day;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal int 빚()
					{
						return this.year;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal int 빏()
					{
						return this.hour;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal int 비()
					{
						return this.minute;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal int 븹()
					{
						return this.second;
					}

					/// <summary>
					/// Arguments come in the order grouping, year, month, day, hour, minute,
					/// second. The casts truncate without checking, so a month of 300 is stored as
					/// 44.
					/// </summary>
					internal fg(fh A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6)
					{
						this.grouping = (byte)A_0;
						this.year = (short)A_1;
						this.month = (byte)A_2;
						this.day = (byte)A_3;
						this.hour = (byte)A_4;
						this.minute = (byte)A_5;
						this.second = (byte)A_6;
					}

					/// <summary>
					/// Compares components from the year down to the grouping level. With a month
					/// grouping, year 2020 and month 3, every date in March 2020 matches whatever
					/// its day or time. The default case covers the second level and any other
					/// value, and it requires all six components to be equal.
					/// </summary>
					internal bool 븹(ref sg_쒊 A_0)
					{
						switch (this.빻())
						{
						case fh.븹:
							return this.빚() == A_0.빰();
						case fh.비:
							if (this.빚() == A_0.빰())
							{
								return this.빰() == A_0.뺽();
							}
							return false;
						case fh.빏:
							if (this.빚() == A_0.빰() && this.빰() == A_0.뺽())
							{
								return this.빥() == A_0.뼕();
							}
							return false;
						case fh.빚:
							if (this.빚() == A_0.빰() && this.빰() == A_0.뺽() && this.빥() == A_0.뼕())
							{
								return this.빏() == A_0.뻴();
							}
							return false;
						case fh.빥:
							if (this.빚() == A_0.빰() && this.빰() == A_0.뺽() && this.빥() == A_0.뼕() && this.빏() == A_0.뻴())
							{
								return this.비() == A_0.뻓();
							}
							return false;
						default:
							if (this.빚() == A_0.빰() && this.빰() == A_0.뺽() && this.빥() == A_0.뼕() && this.빏() == A_0.뻴() && this.비() == A_0.뻓())
							{
								return this.븹() == A_0.뺧();
							}
							return false;
						}
					}

					/// <summary>
					/// Writes the components in year to second order, reserves six bytes, then
					/// writes the grouping level. The day goes through the 빰 writer method, as the
					/// grouping does.
					/// </summary>
					internal void 븹(sg_쎂 A_0)
					{
						A_0.빻(this.빚());
						A_0.빻(this.빰());
						A_0.빰(this.빥());
						A_0.빻(this.빏());
						A_0.빻(this.비());
						A_0.빻(this.븹());
						((sg_썷)A_0).빏(6);
						A_0.빰((int)this.빻());
					}

					/// <summary>
					/// The nesting writes each deeper attribute only when the grouping reaches its
					/// level. The dateTimeGrouping name stays "year" for the year level and for any
					/// value not listed.
					/// </summary>
					internal void 븹(XmlPartWriter A_0)
					{
						A_0.WriteStartElement("dateGroupItem");
						A_0.WriteIntAttribute("year", this.빚());
						if (this.빻() >= fh.비)
						{
							A_0.WriteIntAttribute("month", this.빰());
							if (this.빻() >= fh.빏)
							{
								A_0.WriteIntAttribute("day", this.빥());
								if (this.빻() >= fh.빚)
								{
									A_0.WriteIntAttribute("hour", this.빏());
									if (this.빻() >= fh.빥)
									{
										A_0.WriteIntAttribute("minute", this.비());
										if (this.빻() >= fh.빰)
										{
											A_0.WriteIntAttribute("second", this.븹());
										}
									}
								}
							}
						}
						string text = "year";
						switch (this.빻())
						{
						case fh.비:
							text = "month";
							break;
						case fh.빏:
							text = "day";
							break;
						case fh.빚:
							text = "hour";
							break;
						case fh.빥:
							text = "minute";
							break;
						case fh.빰:
							text = "second";
							break;
						}
						A_0.WriteAttribute("dateTimeGrouping", text);
						A_0.WriteEndElement();
					}
				}

				/// <summary>
				/// With no criteria this returns null. With one or two, it returns "=" when the
				/// blank flag is set, otherwise the first value as "=text". With three or more, it
				/// returns an array of values, and slots past the end of bya hold "=".
				/// </summary>
				internal override object 뾎()
				{
					int num = this.븹();
					if (num != 0)
					{
						if (num < 3)
						{
							if (this.bxz)
							{
								return "=";
							}
							return this.븹(this.bya[0]);
						}
						object[] array = new object[num];
						for (int i = 0; i < num; i++)
						{
							if (this.bya != null && i < this.bya.Count)
							{
								array[i] = this.bya[i].빏();
							}
							else
							{
								array[i] = "=";
							}
						}
						return array;
					}
					return null;
				}

				/// <summary>
				/// This is the second criterion and exists only when there are exactly two. With
				/// the blank flag set, the first criterion is "=", so the second is bya[0].
				/// Otherwise it is bya[1].
				/// </summary>
				internal override object 뿐()
				{
					if (this.븹() == 2)
					{
						int index = ((!this.bxz) ? 1 : 0);
						return this.븹(this.bya[index]);
					}
					return null;
				}

				/// <summary>
				/// Starts the shared builder with '=', lets the value add its text after it, then
				/// copies the result out. The builder is reused by other calls.
				/// </summary>
				private string 븹(sg_썋.썷 A_0)
				{
					sg_졇 obj = base.bxw.bxp.bxm.bvg;
					obj.efb.비('=');
					A_0.븹(obj.뼕(), ref obj.efb, false);
					return obj.efb.ToString();
				}

				/// <summary>
				/// A blank cell passes only when the blank flag is set.
				/// </summary>
				internal override bool 뿛(int A_0, int A_1)
				{
					return this.bxz;
				}

				/// <summary>
				/// A text match on the cell wins first. Otherwise the number is split into date
				/// parts only when date group items exist and it is a valid date under the
				/// workbook's 1900 or 1904 system. The date is split once and tested against each
				/// item, and any match passes.
				/// </summary>
				internal override bool 뾙(int A_0, int A_1, double A_2)
				{
					if (this.븹(A_0, A_1))
					{
						return true;
					}
					if (this.byb != null)
					{
						int count = this.byb.Count;
						if (count != 0)
						{
							bool date1904 = base.bxw.bxp.bxm.bvi.get_Date1904();
							if (sg_쒊.빏(A_2, date1904))
							{
								sg_쒊 date = default(sg_쒊);
								date.빥(A_2, date1904);
								for (int i = 0; i < count; i++)
								{
									if (this.byb[i].븹(ref date))
									{
										return true;
									}
								}
							}
						}
					}
					return false;
				}

				internal override bool 뿦(int A_0, int A_1, sg_잗 A_2)
				{
					return this.븹(A_0, A_1);
				}

				internal override bool 뿱(int A_0, int A_1, bool A_2)
				{
					return this.븹(A_0, A_1);
				}

				internal override bool 뿼(int A_0, int A_1, SpreadsheetGear.ValueError A_2)
				{
					return this.븹(A_0, A_1);
				}

				/// <summary>
				/// With no values and no blank flag, nothing passes. The cell's text is fetched and
				/// converted by 비(). Empty text passes at once when blank is allowed. Otherwise the
				/// text passes if the sheet comparer finds it equal to any listed value.
				/// </summary>
				internal bool 븹(int A_0, int A_1)
				{
					int num = ((this.bya != null) ? this.bya.Count : 0);
					if (num != 0 || this.bxz)
					{
						sg_썀 obj = base.bxw.bxp.bxm;
						((sg_쏚)obj).비();
						sg_웜 obj2 = obj.삋();
						sg_잗 text;
						obj.븹(A_0, A_1, out text);
						text.비();
						if (text.뼕() && this.bxz)
						{
							return true;
						}
						for (int i = 0; i < num; i++)
						{
							if (obj2.비(ref text, ref this.bya[i].cvh))
							{
								return true;
							}
						}
					}
					return false;
				}

				internal override void 뾤()
				{
				}
			}

			/// <summary>
			/// One comparison condition: an operator and an operand value.
			/// </summary>
			internal class fk
			{
				private fj operatorKind;

				private sg_썋.썷 operand;

				internal fk()
				{
				}

				internal fk(sg_썋.썷 A_0, fj A_1)
				{
					this.operatorKind = A_1;
					this.operand = A_0;
				}

				/// <summary>
				/// Parses a criteria string in the form 븹(sg_졇) produces. Null becomes empty. The
				/// operator is read from the front, and the rest is parsed as the operand, with a
				/// flag telling the parser whether the operator is equal.
				/// </summary>
				internal fk(sg_썀 A_0, string A_1)
				{
					if (A_1 == null)
					{
						A_1 = "";
					}
					sg_졇 obj = A_0.bvg;
					obj.efb.빥(A_1);
					sg_잢 reader = new sg_잢(obj.뼕(), obj.efb);
					this.operatorKind = fa.븹(ref reader);
					this.operand = fa.븹(A_0.bvg, ref reader, this.operatorKind == fj.비, false, A_0);
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal sg_썋.썷 빚()
				{
					return this.operand;
				}

				/// <summary>
				/// Maps each operator to its fe value. Not-equal and any unlisted value map to
				/// fe.빥.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal fe 빏()
				{
					return this.operatorKind switch
					{
						fj.비 => fe.비, 
						fj.빰 => fe.빰, 
						fj.빚 => fe.빚, 
						fj.빏 => fe.빏, 
						fj.븹 => fe.븹, 
						_ => fe.빥, 
					};
				}

				/// <summary>
				/// The operator starts as equal because the writer leaves the attribute out for
				/// equal. After the attributes are read, an operand of exactly one space under
				/// equal or not-equal is cleared, which reverses the single space the writer puts
				/// in place of an empty value.
				/// </summary>
				internal void 븹(sg_셆 A_0)
				{
					this.operatorKind = fj.비;
					A_0.빏(new SimpleCallback(() =>
					{
						switch (A_0.CurrentLocalName())
						{
						case "operator":
							this.operatorKind = 븹(A_0, ((XmlPartReader)A_0).GetValue());
							return;
						case "val":
							A_0.븹(true);
							this.operand = fa.븹(A_0.뼶().뼕(), ref A_0.auf, this.operatorKind == fj.비, false, (sg_썀)null);
							return;
						default:
							((XmlPartReader)A_0).CheckAttribute();
							return;
						}
					}));
					if (this.operand.뻞() && this.operand.cvh.뻿() == 1 && this.operand.cvh[0] == ' ' && (this.operatorKind == fj.비 || this.operatorKind == fj.빥))
					{
						this.operand.cvh.뻴();
					}
					((XmlPartReader)A_0).ReadEmptyContent();
				}

				/// <summary>
				/// Turns a comparison sign into pass or fail. For example, -1 passes lessThan,
				/// lessThanOrEqual and notEqual.
				/// </summary>
				internal bool 븹(int A_0)
				{
					return this.operatorKind switch
					{
						fj.비 => A_0 == 0, 
						fj.빰 => A_0 >= 0, 
						fj.빚 => A_0 > 0, 
						fj.빏 => A_0 <= 0, 
						fj.븹 => A_0 < 0, 
						_ => A_0 != 0, 
					};
				}

				/// <summary>
				/// For a blank cell, an empty text operand passes only under equal. Any other
				/// operand passes only under notEqual.
				/// </summary>
				internal bool 비()
				{
					if (this.operand.뻞() && this.operand.cvh.뼕())
					{
						return this.operatorKind == fj.비;
					}
					return this.operatorKind == fj.빥;
				}

				/// <summary>
				/// flag2 marks an empty text operand, and flag is the comparer's 빏 check on a
				/// non-empty one. For equal without flag, the cell text is fetched again and
				/// replaces A_3. Leading (빥) and trailing (빰) counts are then cut off. With length
				/// 7, leading 2 and trailing 1, four characters from index 2 are kept. The trailing
				/// count is used only when the leading count is below the length, so text made only
				/// of spaces shrinks to empty.
				/// </summary>
				internal bool 븹(sg_썀 A_0, int A_1, int A_2, sg_잗 A_3)
				{
					sg_졇 obj = A_0.섚();
					sg_웜 obj2 = obj.뼕();
					bool flag = false;
					bool flag2 = false;
					if (this.operand.뻞())
					{
						if (this.operand.cvh.뼕())
						{
							flag2 = true;
						}
						else
						{
							flag = obj2.빏(ref this.operand.cvh);
						}
					}
					if (this.operatorKind == fj.비 && !flag)
					{
						A_0.븹(A_1, A_2, out A_3);
					}
					int num = A_3.빥();
					int num2 = ((num < A_3.뻿()) ? A_3.빰() : 0);
					if (num + num2 != 0)
					{
						obj.efb.비(ref A_3, num, A_3.뻿() - (num2 + num));
						A_3 = obj.efb;
					}
					bool flag3 = A_3.뼕();
					if (flag2)
					{
						// An empty operand passes equal on empty text and notEqual on non-empty
						// text.
						return this.operatorKind == (flag3 ? fj.비 : fj.빥);
					}
					if (this.operatorKind == fj.비 && !(flag || flag3))
					{
						return obj2.비(ref this.operand.cvh, ref A_3);
					}
					if (!this.operand.뻞())
					{
						return this.operatorKind == fj.빥;
					}
					// The 븹 match gives 0 on success and 1 on failure, so equal passes on a match
					// and notEqual passes on a miss.
					if (flag)
					{
						return this.븹(!obj2.븹(ref this.operand.cvh, ref A_3, default(sg_웜.tr)) ? 1 : 0);
					}
					return this.븹(obj2.빏(ref A_3, ref this.operand.cvh));
				}

				/// <summary>
				/// Equal compares the cell's text with the operand. For other operators a
				/// non-numeric operand passes only notEqual, and a numeric one is ordered by sign.
				/// </summary>
				internal bool 븹(sg_썀 A_0, int A_1, int A_2, double A_3)
				{
					if (this.operatorKind == fj.비)
					{
						return this.븹(A_0, A_1, A_2);
					}
					if (!this.operand.뼊())
					{
						return this.operatorKind == fj.빥;
					}
					return this.븹(sg_뻈.빥(A_3, this.operand.cvg));
				}

				/// <summary>
				/// Follows the same pattern as the number overload, comparing booleans through
				/// sg_욻.
				/// </summary>
				internal bool 븹(sg_썀 A_0, int A_1, int A_2, bool A_3)
				{
					if (this.operatorKind == fj.비)
					{
						return this.븹(A_0, A_1, A_2);
					}
					if (!this.operand.뻴())
					{
						return this.operatorKind == fj.빥;
					}
					return this.븹(sg_욻.븹(A_3, this.operand.뻓()));
				}

				/// <summary>
				/// The sign of the difference between the two error codes decides ordered
				/// operators.
				/// </summary>
				internal bool 븹(sg_썀 A_0, int A_1, int A_2, SpreadsheetGear.ValueError A_3)
				{
					if (this.operatorKind == fj.비)
					{
						return this.븹(A_0, A_1, A_2);
					}
					if (!this.operand.뼕())
					{
						return this.operatorKind == fj.빥;
					}
					return this.븹((int)A_3 - (int)this.operand.뼶());
				}

				/// <summary>
				/// Fetches the cell text, drops its trailing count and then its leading count in
				/// place, and tests equality with the operand text using the sheet's comparer.
				/// </summary>
				private bool 븹(sg_썀 A_0, int A_1, int A_2)
				{
					A_0.븹(A_1, A_2, out var text);
					int num = text.빰();
					if (num != 0)
					{
						text.뺲(text.뻿() - num);
					}
					int num2 = text.빥();
					if (num2 != 0)
					{
						text.비(ref text, num2, text.뻿() - num2);
					}
					return A_0.삋().비(ref this.operand.cvh, ref text);
				}

				/// <summary>
				/// True for the blank condition, meaning equal with an empty text operand.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal bool 븹()
				{
					if (this.operatorKind == fj.비)
					{
						return this.operand.cvh.뼕();
					}
					return false;
				}

				/// <summary>
				/// The operator is left out for equal, which the reader takes as its default. An
				/// empty value under equal or not-equal is written as one space.
				/// </summary>
				internal void 븹(XmlPartWriter A_0)
				{
					A_0.WriteStartElement("customFilter");
					if (this.operatorKind != fj.비)
					{
						A_0.WriteAttribute("operator", 븹(this.operatorKind));
					}
					sg_졇 obj = A_0.GetPackageWriter().뼕();
					obj.efb.뻴();
					this.operand.븹(A_0.GetSettings(), ref obj.efb, false);
					if (obj.efb.뻿() == 0 && (this.operatorKind == fj.비 || this.operatorKind == fj.빥))
					{
						obj.efb.빏(' ');
					}
					A_0.WriteTextAttribute("val", ref obj.efb);
					A_0.WriteEndElement();
				}

				/// <summary>
				/// Writes the operand into the shared builder, then puts the operator symbol in
				/// front of it, so greaterThanOrEqual with operand 10 gives "&gt;=10".
				/// </summary>
				internal string 븹(sg_졇 A_0)
				{
					string text;
					switch (this.operatorKind)
					{
					case fj.비:
						text = "=";
						break;
					case fj.빰:
						text = ">=";
						break;
					case fj.빚:
						text = ">";
						break;
					case fj.빏:
						text = "<=";
						break;
					case fj.븹:
						text = "<";
						break;
					default:
						text = "<>";
						break;
					}
					this.operand.븹(ref A_0.eew.뻴().dnk, ref A_0.efb);
					A_0.efb.븹(0, text);
					return A_0.efb.ToString();
				}

				/// <summary>
				/// An unknown operator name is reported through 뻴 on the reader and read as equal.
				/// </summary>
				internal static fj 븹(sg_셆 A_0, string A_1)
				{
					switch (A_1)
					{
					case "equal":
						return fj.비;
					case "lessThan":
						return fj.븹;
					case "lessThanOrEqual":
						return fj.빏;
					case "notEqual":
						return fj.빥;
					case "greaterThanOrEqual":
						return fj.빰;
					case "greaterThan":
						return fj.빚;
					default:
						A_0.뻴();
						return fj.비;
					}
				}

				/// <summary>
				/// greaterThan and any value not listed give "greaterThan".
				/// </summary>
				internal static string 븹(fj A_0)
				{
					switch (A_0)
					{
					case fj.비:
						return "equal";
					case fj.븹:
						return "lessThan";
					case fj.빏:
						return "lessThanOrEqual";
					case fj.빥:
						return "notEqual";
					case fj.빰:
						return "greaterThanOrEqual";
					default:
						return "greaterThan";
					}
				}
			}

			/// <summary>
			/// Custom filter made of one or two conditions joined by And or Or.
			/// </summary>
			internal class fm : fa
			{
				private bool isAnd;

				private fk first;

				private fk second;

				/// <summary>
				/// A null or empty first criterion throws, and the second is optional. And is kept
				/// only when a second condition exists, so a lone condition reports Custom.
				/// </summary>
				internal fm(ez A_0, AutoFilterOperator A_1, string A_2, string A_3)
					: base(A_0)
				{
					sg_썀 obj = A_0.bxp.bxm;
					this.first = 븹(obj, A_2);
					if (this.first == null)
					{
						throw new ArgumentException("Criteria1 is not valid.");
					}
					this.second = 븹(obj, A_3);
					this.isAnd = A_1 == AutoFilterOperator.And && this.second != null;
				}

				internal fm(ez A_0, bool A_1, sg_썋.썷 A_2, fj A_3, sg_썋.썷 A_4, fj A_5)
					: base(A_0)
				{
					this.isAnd = A_1;
					this.first = 븹(A_2, A_3);
					this.second = 븹(A_4, A_5);
				}

				private static fk 븹(sg_썀 A_0, string A_1)
				{
					if (A_1 != null && A_1.Length != 0)
					{
						return new fk(A_0, A_1);
					}
					return null;
				}

				private static fk 븹(sg_썋.썷 A_0, fj A_1)
				{
					if (A_0 == null)
					{
						return null;
					}
					return new fk(A_0, A_1);
				}

				internal fm(ez A_0)
					: base(A_0)
				{
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal override bool 뽭()
				{
					return false;
				}

				internal override fa 뽸(ez A_0)
				{
					return this;
				}

				/// <summary>
				/// The and attribute sets the joining mode. customFilter children fill first and
				/// then second in order, any later one is reported through 뻴, and other children
				/// are skipped.
				/// </summary>
				internal void 븹(sg_셆 A_0)
				{
					A_0.빏(new SimpleCallback(() =>
					{
						if (A_0.CurrentLocalName() == "and")
						{
							this.isAnd = ((XmlPartReader)A_0).ReadBoolean();
							return;
						}
						((XmlPartReader)A_0).CheckAttribute();
					}));
					int index = 0;
					A_0.븹(new SimpleCallback(() =>
					{
						if (A_0.LocalName() == "customFilter")
						{
							switch (index)
							{
							case 0:
								this.븹(A_0, ref this.first);
								break;
							case 1:
								this.븹(A_0, ref this.second);
								break;
							default:
								A_0.뻴();
								break;
							}
							index++;
							return;
						}
						((XmlPartReader)A_0).SkipIgnorable();
					}));
				}

				private void 븹(sg_셆 A_0, ref fk A_1)
				{
					A_1 = new fk();
					A_1.븹(A_0);
				}

				/// <summary>
				/// Reserves a two-byte flags word and fills it after the loop. Bit 0 means Or with
				/// two conditions, and bit 2+i is set when ez.븹 accepts condition i. For example,
				/// Or with only the second condition accepted gives 1|8 = 9, written as bytes 9 and
				/// 0. Ten bytes stand in for a missing second condition before each operand's extra
				/// data.
				/// </summary>
				internal override void 뾯(sg_쎂 A_0)
				{
					int num = ((this.second == null) ? 1 : 2);
					int flags = ((num < 2 || this.isAnd) ? 0 : 1);
					int num2 = A_0.뼠();
					((sg_썷)A_0).빏(2);
					fk current = this.first;
					for (int i = 0; i < num; i++)
					{
						if (ez.븹(A_0, current.빚(), current.빏(), false))
						{
							flags |= 4 << i;
						}
						current = this.second;
					}
					((sg_썷)A_0)[num2] = (byte)flags;
					((sg_썷)A_0)[num2 + 1] = (byte)(flags >> 8);
					for (int j = num; j < 2; j++)
					{
						((sg_썷)A_0).빏(10);
					}
					current = this.first;
					for (int k = 0; k < num; k++)
					{
						ez.븹(A_0, current.빚());
						current = this.second;
					}
				}

				/// <summary>
				/// One condition reports Custom. Two report And or Or.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal override AutoFilterOperator 뾃()
				{
					if (this.second != null)
					{
						if (!this.isAnd)
						{
							return AutoFilterOperator.Or;
						}
						return AutoFilterOperator.And;
					}
					return AutoFilterOperator.Custom;
				}

				internal override object 뾎()
				{
					if (this.first != null)
					{
						return this.first.븹(base.bxw.bxp.bxm.bvg);
					}
					return null;
				}

				internal override object 뿐()
				{
					if (this.second != null)
					{
						return this.second.븹(base.bxw.bxp.bxm.bvg);
					}
					return null;
				}

				/// <summary>
				/// When the first result differs from isAnd it decides alone: true ends an Or and
				/// false ends an And. Otherwise the second condition decides, and a missing one
				/// gives false. A missing first condition counts as false.
				/// </summary>
				internal override bool 뾙(int A_0, int A_1, double A_2)
				{
					sg_썀 obj = base.bxw.bxp.bxm;
					bool num = this.first?.븹(obj, A_0, A_1, A_2) ?? false;
					if (num != this.isAnd)
					{
						return num;
					}
					fk obj2 = this.second;
					if (obj2 != null)
					{
						return obj2.븹(obj, A_0, A_1, A_2);
					}
					return false;
				}

				internal override bool 뿦(int A_0, int A_1, sg_잗 A_2)
				{
					sg_썀 obj = base.bxw.bxp.bxm;
					bool num = this.first?.븹(obj, A_0, A_1, A_2) ?? false;
					if (num != this.isAnd)
					{
						return num;
					}
					fk obj2 = this.second;
					if (obj2 != null)
					{
						return obj2.븹(obj, A_0, A_1, A_2);
					}
					return false;
				}

				internal override bool 뿱(int A_0, int A_1, bool A_2)
				{
					sg_썀 obj = base.bxw.bxp.bxm;
					bool num = this.first?.븹(obj, A_0, A_1, A_2) ?? false;
					if (num != this.isAnd)
					{
						return num;
					}
					fk obj2 = this.second;
					if (obj2 != null)
					{
						return obj2.븹(obj, A_0, A_1, A_2);
					}
					return false;
				}

				internal override bool 뿼(int A_0, int A_1, SpreadsheetGear.ValueError A_2)
				{
					sg_썀 obj = base.bxw.bxp.bxm;
					bool num = this.first?.븹(obj, A_0, A_1, A_2) ?? false;
					if (num != this.isAnd)
					{
						return num;
					}
					fk obj2 = this.second;
					if (obj2 != null)
					{
						return obj2.븹(obj, A_0, A_1, A_2);
					}
					return false;
				}

				/// <summary>
				/// Blank cells follow the same combination rule, using each condition's blank test.
				/// </summary>
				internal override bool 뿛(int A_0, int A_1)
				{
					_ = base.bxw.bxp.bxm;
					bool num = this.first?.비() ?? false;
					if (num != this.isAnd)
					{
						return num;
					}
					fk obj = this.second;
					if (obj != null)
					{
						return obj.비();
					}
					return false;
				}

				/// <summary>
				/// A single blank-equal condition is written as a filters element with blank set.
				/// Anything else becomes customFilters holding its conditions.
				/// </summary>
				internal override void 뾺(XmlPartWriter A_0)
				{
					if (this.second == null && this.first.븹())
					{
						A_0.WriteStartElement("filters");
						A_0.WriteBoolAttribute("blank", true);
						A_0.WriteEndElement();
						return;
					}
					A_0.WriteStartElement("customFilters");
					A_0.WriteTrueAttribute("and", this.isAnd);
					this.first.븹(A_0);
					if (this.second != null)
					{
						this.second.븹(A_0);
					}
					A_0.WriteEndElement();
				}
			}

			internal partial class fo : fa, sg_엉, SpreadsheetGear.IInterior
			{
				/// <summary>
				/// Color filter kind, such as CellColor, FontColor, AutomaticFontColor or NoFill.
				/// </summary>
				private AutoFilterOperator filterOperator;

				/// <summary>
				/// Fill format taken from the workbook's format pool. It describes the color being
				/// matched.
				/// </summary>
				private sg_쒠 format;

				internal fo(ez A_0, AutoFilterOperator A_1, Color A_2)
					: base(A_0)
				{
					븹(A_1, A_2);
				}

				/// <summary>
				/// A font-color filter uses only the fill's 빚 color. Otherwise the pattern is
				/// copied. Solid puts white in the 빚 slot and the fill's 빚 color in the 빏 slot, the
				/// layout 941 uses. Other patterns copy both colors. Gradients copy the fill's
				/// gradient data.
				/// </summary>
				internal fo(ez A_0, AutoFilterOperator A_1, sg_뼕 A_2)
					: base(A_0)
				{
					if (A_1 == AutoFilterOperator.FontColor)
					{
						븹(A_1, A_2.빚());
						return;
					}
					this.filterOperator = A_1;
					sg_쒠.re obj = A_0.bxp.bxm.bvi.뾯();
					sg_쒠 obj2 = obj.븹();
					obj2.뺜();
					sg_쓭 obj3 = obj2.뺆();
					obj3.븹(sg_쓭.sh.Pattern);
					obj3.븹(A_2.비());
					Pattern pattern = A_2.비();
					switch (pattern)
					{
					case Pattern.None:
						this.븹(obj3);
						break;
					case Pattern.Solid:
					{
						obj3.빚(sg_쑴.븹(255, 255, 255));
						sg_쑴 color = sg_쑴.븹(A_2.빚());
						obj3.빏(color);
						break;
					}
					default:
						if (pattern != Pattern.LinearGradient && pattern != Pattern.RectangularGradient)
						{
							sg_쑴 foreColor = sg_쑴.븹(A_2.빚());
							sg_쑴 backColor = sg_쑴.븹(A_2.븹());
							obj3.빚(foreColor);
							obj3.빏(backColor);
						}
						else
						{
							obj3.뻞().빏(A_2.빏());
						}
						break;
					}
					// The built format is passed to the pool, and the instance the pool returns is
					// the one kept.
					this.format = obj.빏(obj2);
				}

				/// <summary>
				/// CellColor and FontColor both store a solid fill with white in the 빚 slot and the
				/// color in the 빏 slot. AutomaticFontColor and NoFill use fixed pool colors
				/// instead. Other operators leave the pattern type set but no colors.
				/// </summary>
				private void 븹(AutoFilterOperator A_0, Color A_1)
				{
					this.filterOperator = A_0;
					sg_쒠.re obj = base.bxw.bxp.bxm.bvi.뾯();
					sg_쒠 obj2 = obj.븹();
					obj2.뺜();
					sg_쓭 obj3 = obj2.뺆();
					obj3.븹(sg_쓭.sh.Pattern);
					switch (this.filterOperator)
					{
					case AutoFilterOperator.CellColor:
						obj3.빚(Pattern.Solid);
						obj3.빚(sg_쑴.븹(255, 255, 255));
						obj3.빏(sg_쑴.븹(A_1));
						break;
					case AutoFilterOperator.FontColor:
						obj3.빚(Pattern.Solid);
						obj3.빚(sg_쑴.븹(255, 255, 255));
						obj3.빏(sg_쑴.븹(A_1));
						break;
					case AutoFilterOperator.AutomaticFontColor:
						obj3.빚(Pattern.Solid);
						obj3.빚(sg_쑴.dih);
						obj3.빏(sg_쑴.dif);
						break;
					case AutoFilterOperator.NoFill:
						obj3.빚(Pattern.None);
						obj3.빚(sg_쑴.dih);
						obj3.빏(sg_쑴.dii);
						break;
					}
					this.format = obj.빏(obj2);
				}

				internal fo(ez A_0)
					: base(A_0)
				{
				}

				/// <summary>
				/// Font-color operators report 빻 and every other operator reports 뺧.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal override sg_썀.ho.jb 쀇()
				{
					AutoFilterOperator autoFilterOperator = 뾃();
					if (autoFilterOperator == AutoFilterOperator.AutomaticFontColor || autoFilterOperator == AutoFilterOperator.FontColor)
					{
						return ho.jb.빻;
					}
					return ho.jb.뺧;
				}

				internal override void 쀒()
				{
					((sg_옡<sg_쒠, sg_쒠.re>)this.format).빻();
				}

				/// <summary>
				/// Gives the copy its own pooled format, built through the target filter's workbook
				/// pool from this one rather than sharing the same instance.
				/// </summary>
				internal override fa 뽸(ez A_0)
				{
					fo obj = new fo(A_0);
					obj.filterOperator = this.filterOperator;
					sg_쒠.re obj2 = A_0.bxp.bxm.bvi.뾯();
					sg_쒠 obj3 = obj2.빥(this.format);
					obj.format = obj2.빏(obj3);
					return obj;
				}

				internal override void 쀝()
				{
					((sg_옡<sg_쒠, sg_쒠.re>)this.format).빏();
				}
			}
		}
	}
}
