using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace SpreadsheetGear
{
	internal partial class sg_桀
	{
		internal sealed partial class 쮈 : sg_錁<sg_桀.쮈, sg_桀.쮈.xa>, sg_裦<sg_桀.쮈>
		{
			internal sealed partial class xa : sg_錁<sg_桀.쮈, sg_桀.쮈.xa>.ef
			{
				private sealed partial class xo
				{
					internal void 쐲(sg_桀.쮈 link)
					{
						sg_氣 writer = this.쓹;
						// The link takes its index before any bytes are written, so indices follow
						// write order.
						int sheetIndex = this.dua;
						this.dua = sheetIndex + 1;
						link.쩪(sheetIndex);
						int sheetCount = link.dtd.Length;
						writer.쐲(sg_氣.xy.椇);
						writer.ᝨ(sheetCount);
						// Links for which 춆() holds get one marker value instead of a path and
						// sheet names. They also never get cached values below.
						if (link.춆())
						{
							writer.ᝨ(link.죜() ? 14849 : 1025);
						}
						else
						{
							// dva is a shared builder and still holds earlier content, so it is
							// cleared before the path is built into it.
							writer.dva.정(0);
							bool flag = false;
							sg_겨 text;
							int length;
							if (link.쬱())
							{
								link.dtc.엀(ref writer.dva);
							}
							else
							{
								text = link.칍().읎();
								length = text.즣();
								int i = 0;
								// flag starts from 정() and is also set by any encoding done below.
								// When set, one marker unit precedes the text.
								flag = link.정();
								char c = (length == 0) ? '\0' : this.엀.즣().켔(text.읎(0));
								if (length >= 3 && c >= 'A' && c <= 'Z' && text.읎(1) == ':' && text.읎(2) == '\\')
								{
									writer.dva.욇('\u0001');
									writer.dva.욇(c);
									i = 3;
									flag = true;
								}
								else if (length >= 2 && text.읎(0) == '\\' && text.읎(1) == '\\')
								{
									writer.dva.욇('\u0001');
									writer.dva.욇('@');
									flag = true;
									i = 2;
								}
								while (i < length)
								{
									c = text.읎(i++);
									if (c == '\\')
									{
										writer.dva.욇('\u0003');
										flag = true;
									}
									else
									{
										// "..\" collapses to the single code from 죜(4). i already
										// points past the first '.', so i + 2 <= length ensures
										// both following characters exist, and i += 2 skips them.
										if (c == '.' && i + 2 <= length && text.읎(i) == '.' && text.읎(i + 1) == '\\')
										{
											writer.dva.죜(4);
											i += 2;
											flag = true;
										}
										else
										{
											writer.dva.욇(c);
										}
									}
								}
							}
							text = writer.dva;
							length = text.즣();
							// Encoding is 0 when 읎() reports true, else 1. The optional marker
							// below is written with 핌 or ᝨ to match it.
							int encoding = text.읎() ? 0 : 1;
							// The count includes the extra leading marker when flag is set. It
							// must agree with the characters actually written, or readers misplace
							// the sheet names that follow.
							writer.ᝨ(length + (flag ? 1 : 0));
							writer.핌(encoding);
							if (flag)
							{
								if (encoding == 0)
								{
									writer.핌(1);
								}
								else
								{
									writer.ᝨ(1);
								}
							}
							writer.쐲(ref text, length, encoding);
							// One sheet name per sheet, in index order, directly after the path.
							for (int j = 0; j < sheetCount; j++)
							{
								text = link.쐲(j).즣();
								writer.쓹(ref text);
							}
						}
						// This ends the link record. Defined names and cached values follow as
						// separate records.
						writer.쯸();
						sg_桀.墴.tw names = link.읎();
						if (names != null)
						{
							// Names are numbered from zero in the order 쐲 enumerates them.
							NameWriter nameWriter = new NameWriter();
							nameWriter.parent = this;
							nameWriter.index = 0;
							names.쐲(new Action<sg_桀.墴>(nameWriter.Write));
						}
						if (!link.춆() && this.엀.쩪().get_SaveLinkValues())
						{
							// Sheets without values are skipped, but k still writes the original
							// sheet index.
							for (int k = 0; k < sheetCount; k++)
							{
								sg_熔 values = link.쐲(k).정();
								if (values != null)
								{
									writer.쐲(sg_氣.xy.蹗);
									// A 0 is written at this position as a placeholder. It is then
									// patched with what values.정 returns after the body is
									// written.
									uint position = writer.읎();
									writer.ᝨ(0);
									writer.ᝨ(k);
									writer.쯸();
									writer.쐲(position, values.정(writer));
								}
							}
						}
					}
				}

				private sealed class NameWriter
				{
					public int index;

					public xo parent;

					internal void Write(sg_桀.墴 name)
					{
						sg_氣 writer = this.parent.쓹;
						int current = this.index;
						this.index = current + 1;
						name.쐲(writer, current);
					}
				}
			}

			/// <summary>
			/// One sheet of an external link. It is either bound to a live sheet or holds a name
			/// and cached values.
			/// </summary>
			internal sealed class xq
			{
				private sg_熔 values;

				private sg_熔 linkValues;

				private sg_杹 sheet;

				private sg_桀.쮈 owner;

				private sg_겨 name;

				private int index;

				internal void 엀()
				{
					// When bound, the values are the live sheet itself, so clearing them would
					// wipe that sheet. Only unbound caches are cleared.
					if (this.Values() != null && this.sheet == null)
					{
						this.Values().䅢();
					}
					this.SetValues(null);
					this.linkValues = null;
					this.sheet = null;
					this.owner = null;
					this.name = sg_겨.eux;
				}

				internal int 욇()
				{
					return base.GetHashCode();
				}

				internal xq(sg_桀.쮈 owner, sg_겨 name, int index)
				{
					this.owner = owner;
					this.name = new sg_겨(ref name);
					this.index = index;
				}

				internal xq(sg_桀.쮈 owner, string name, int index)
				{
					this.owner = owner;
					this.name = new sg_겨(name);
					this.index = index;
				}

				internal xq(sg_桀.쮈 owner, sg_杹 sheet, int index)
				{
					this.owner = owner;
					this.sheet = sheet;
					this.index = index;
					this.name = sg_겨.eux;
					this.SetValues(sheet);
				}

				internal sg_烍 쐲(ref sg_羒.zf context, int column, int row)
				{
					if (this.Values() != null)
					{
						return context.ehl.쐲(this.Values().텩(row), column);
					}
					return sg_熔.쐲(ref context, ValueError.Ref);
				}

				internal sg_熔 읎()
				{
					return this.Values();
				}

				/// <summary>
				/// This is what gets saved as cached values: a snapshot if one exists, else the own
				/// cache when unbound. A bound sheet with no snapshot yields null and writes
				/// nothing.
				/// </summary>
				internal sg_熔 정()
				{
					if (this.linkValues != null)
					{
						return this.linkValues;
					}
					if (this.sheet == null)
					{
						return this.Values();
					}
					return null;
				}

				internal int 죜()
				{
					return this.index;
				}

				internal void 쐲(int index)
				{
					this.index = index;
				}

				internal sg_겨 즣()
				{
					// When bound, the live sheet's name is returned, so renames follow the sheet.
					if (this.sheet == null)
					{
						return this.name;
					}
					return this.sheet.cjw();
				}

				internal sg_桀.쮈 쩪()
				{
					return this.owner;
				}

				internal sg_杹 쬱()
				{
					return this.sheet;
				}

				internal void 쯸()
				{
					this.linkValues = null;
				}

				internal void 쐲(ref sg_羒.zf context)
				{
					if (this.Values() != null)
					{
						this.Values().엀(ref context);
						return;
					}
					context.쐲(ValueError.Ref);
				}

				internal void 쓹(ref sg_羒.zf context)
				{
					if (this.Values() != null)
					{
						this.Values().쓹(ref context);
						return;
					}
					context.쐲(ValueError.Ref);
				}

				internal void 엀(ref sg_羒.zf context)
				{
					// The rows are clamped to the existing row count. This assumes Values() is
					// non-null, and LinkValues() needs a bound sheet.
					int last = Math.Min(context.ehz, this.Values().䂛() - 1);
					for (int i = context.ehx; i <= last; i++)
					{
						sg_烍 row = this.Values().텩(i);
						if (row.엀(context.ehw, context.ehy))
						{
							this.LinkValues().툰(i)[i].쐲(row, context.ehw, context.ehw, context.ehy - context.ehw + 1, false);
						}
					}
				}

				internal void 쐲(ref sg_羒.zf context, sg_ꇆ target)
				{
					if (this.Values() != null)
					{
						this.Values().쐲(ref context, target);
						return;
					}
					context.쐲(ValueError.Ref);
				}

				internal void 쐲(ref sg_羒.zf context, sg_桀.爣 target)
				{
					if (this.Values() != null)
					{
						this.Values().쓹(ref context, target);
						return;
					}
					((sg_桀.戈)target).쓹(ref context, ValueError.Ref);
				}

				internal void 쐲(sg_杹 sheet)
				{
					if (sheet != null)
					{
						this.sheet = sheet;
						this.name = sg_겨.eux;
						this.SetValues(sheet);
						return;
					}
					// On unbinding, the sheet's name is kept before the reference drops. The
					// snapshot, possibly null, becomes the cache.
					if (this.sheet != null)
					{
						this.name.정(this.sheet.get_Name());
						this.sheet = null;
						this.SetValues(this.linkValues);
						this.linkValues = null;
					}
				}

				internal bool 쐲(sg_氣 reader)
				{
					// A second load for the same sheet returns false rather than replacing
					// existing values.
					if (this.Values() != null)
					{
						return false;
					}
					this.SetValues(new sg_熔(reader.틷(), (ka)null));
					return true;
				}

				internal void 쓹(sg_氣 reader)
				{
					if (this.Values() == null || this.Values().GetType() != this.읎().GetType())
					{
						reader.ꜷ();
					}
					// Column range is inclusive. If the first column exceeds the last, no cells
					// are read.
					int lastColumn = reader.힡();
					int column = reader.힡();
					int row = reader.ᭋ();
					// Each cell is a type tag plus an 8-byte payload. Tag 0 is empty, 1 a number,
					// 2 a string by offset and length, 4 a boolean in the first byte, and 16 an
					// error code.
					for (; column <= lastColumn; column++)
					{
						int type = reader.힡();
						switch (type)
						{
						case 0:
							reader.펾(8);
							break;
						case 1:
							reader.즣(8);
							if (reader.쯸(0))
							{
								this.Values().쐲(row, column, reader.duz, false);
							}
							else
							{
								this.Values().쓹(row, column, ValueError.Num);
							}
							reader.풅(8);
							break;
						case 2:
						{
							int offset = reader.ᭋ();
							int length = reader.힡();
							reader.쐲(offset, length, ref reader.dva);
							int stringIndex = this.Values().ckk.쐲(ref reader.dva);
							this.Values().죜(row, column, stringIndex);
							break;
						}
						case 4:
							this.Values().즣(row, column, reader.정(0) != 0);
							reader.펾(8);
							break;
						case 16:
							this.Values().쓹(row, column, sg_杹.쐲((sg_聙)(int)reader.정(0)));
							reader.펾(8);
							break;
						default:
							reader.ꜷ();
							break;
						}
					}
				}

				internal void 쐲(cl reader)
				{
					SheetDataReader sheetDataReader = new SheetDataReader();
					sheetDataReader.reader = reader;
					sheetDataReader.owner = this;
					sheetDataReader.cellReference = default(sg_ꣅ);
					// Values already present cause 읎() on the reader. After that call, a fresh
					// cache replaces them.
					if (this.Values() != null)
					{
						sheetDataReader.reader.읎();
					}
					this.SetValues(new sg_熔(this.owner.千(), (ka)null));
					sheetDataReader.reader.쐲(new sg_䧯(sheetDataReader.ReadAttribute));
					sheetDataReader.reader.엀(new sg_䧯(sheetDataReader.ReadRow));
				}

				internal bool 쓹(ref sg_羒.zf context, sg_桀.爣 target)
				{
					return this.sheet == null || this.sheet.엀(ref context, target);
				}

				internal void 욇(ref sg_羒.zf context)
				{
					if (this.Values() != null)
					{
						this.Values().정(ref context);
						return;
					}
					context.쐲(ValueError.Ref);
				}

				private sg_熔 LinkValues()
				{
					if (this.linkValues != null)
					{
						return this.linkValues;
					}
					return this.linkValues = new sg_熔(this.sheet.ckl, (ka)null);
				}

				/// <summary>
				/// 65535 maps to -1 and 65534 to -2. Every other value is returned as is, for
				/// example 7 stays 7.
				/// </summary>
				internal static int 쐲(ushort value)
				{
					if (value == 65535)
					{
						return -1;
					}
					if (value == 65534)
					{
						return -2;
					}
					return value;
				}

				private sg_熔 Values()
				{
					return this.values;
				}

				private void SetValues(sg_熔 values)
				{
					this.values = values;
				}

				private sealed class SheetDataReader
				{
					public cl reader;

					public sg_ꣅ cellReference;

					public sg_桀.쮈.xq owner;

					internal void ReadAttribute()
					{
						switch (this.reader.ᠯ())
						{
						// sheetId and refreshError are consumed and ignored here. The index is
						// chosen by the caller.
						case "sheetId":
							this.reader.ᰒ();
							return;
						case "refreshError":
							this.reader.ᰒ();
							return;
						default:
							this.reader.Ↄ();
							return;
						}
					}

					internal void ReadRow()
					{
						// Only a row element whose single attribute is "r" is accepted. Anything
						// else goes to 읎().
						if (this.reader.apn() == "row" && this.reader.apo().AttributeCount == 1 && this.reader.apo().MoveToFirstAttribute() && this.reader.ᠯ() == "r")
						{
							RowReader rowReader = new RowReader();
							rowReader.parent = this;
							rowReader.row = this.reader.ᝨ();
							rowReader.column = 0;
							this.reader.apo().MoveToElement();
							this.reader.엀(new sg_䧯(rowReader.ReadCell));
							return;
						}
						this.reader.읎();
					}
				}

				private sealed class RowReader
				{
					public int row;

					public int column;

					public SheetDataReader parent;

					internal void ReadCell()
					{
						cl reader = this.parent.reader;
						if (reader.apn() == "cell")
						{
							// Empty cell elements add nothing.
							if (!reader.apo().IsEmptyElement)
							{
								string type = "n";
								if (reader.apo().MoveToFirstAttribute())
								{
									do
									{
										string attributeName = reader.ᠯ();
										if (attributeName == "r")
										{
											reader.쐲(out this.parent.cellReference);
											// A reference outside the current row, or one rejected
											// by 쩪(), goes to 읎().
											if (this.parent.cellReference.첿() != this.row || !this.parent.cellReference.쩪())
											{
												reader.읎();
											}
											this.column = this.parent.cellReference.욇();
										}
										else if (attributeName == "t")
										{
											type = reader.apo().Value;
										}
									}
									while (reader.apo().MoveToNextAttribute());
									reader.apo().MoveToElement();
								}
								// A cell without a "v" child goes to 읎(). An empty "v" leaves
								// value as "".
								if (!reader.apo().ReadToDescendant("v"))
								{
									reader.읎();
								}
								string value = "";
								if (!reader.apo().IsEmptyElement && reader.apr())
								{
									value = reader.apo().Value;
								}
								switch (type)
								{
								case "n":
								{
									double number = reader.apz();
									this.parent.owner.Values().쓹(this.row, this.column, number, false);
									return;
								}
								case "str":
								{
									this.parent.owner.Values().ckj.fah.정(value);
									int stringIndex = this.parent.owner.Values().ckk.쐲(this.parent.owner.Values().ckj.fah);
									this.parent.owner.Values().죜(this.row, this.column, stringIndex);
									return;
								}
								case "b":
									// Only "1" and "0" are booleans. Any other text becomes #N/A.
									if (value == "1")
									{
										this.parent.owner.Values().즣(this.row, this.column, true);
									}
									else if (value == "0")
									{
										this.parent.owner.Values().즣(this.row, this.column, false);
									}
									else
									{
										this.parent.owner.Values().쓹(this.row, this.column, ValueError.NA);
									}
									return;
								case "e":
								{
									((sg_읎)reader).죜.쓹(value);
									ValueError error;
									// Error text that does not parse becomes #N/A.
									if (!((sg_읎)reader).죜.쐲(out error))
									{
										error = ValueError.NA;
									}
									this.parent.owner.Values().쓹(this.row, this.column, error);
									return;
								}
								default:
									reader.읎();
									return;
								}
							}
						}
						else
						{
							reader.apv();
						}
					}
				}
			}

			private sealed class xt
			{
				public cl dul;

				public sg_桀.쮈 쓹;

				public List<sg_桀.쮈.xq> 엀;

				internal void 쐲()
				{
					if (this.dul.apn() == "sheetName")
					{
						// The index is the list count, so it always matches the position in the
						// list.
						sg_桀.쮈.xq item = new sg_桀.쮈.xq(this.쓹, this.dul.쯸("val"), this.엀.Count);
						this.엀.Add(item);
						return;
					}
					this.dul.apv();
				}
			}

			private sealed class xu
			{
				public cl dum;

				public sg_桀.쮈 쓹;

				internal void 쐲()
				{
					if (this.dum.apn() == "sheetData")
					{
						int index;
						// sheetId must lie in 0..켔()-1, or 읎() is called on the reader.
						if (!this.dum.쓹("sheetId", out index) || index < 0 || index >= this.쓹.켔())
						{
							this.dum.읎();
						}
						this.쓹.쐲(index).쐲(this.dum);
						return;
					}
					this.dum.apv();
				}
			}
		}

		internal class 챏
		{
			internal bool dun;

			private sg_겨 service;

			private sg_겨 topic;

			internal bool 쓹()
			{
				return !this.dun;
			}

			internal 챏()
			{
				this.service = sg_겨.eux;
				this.topic = sg_겨.eux;
			}

			internal 챏(sg_굯 serviceSource, sg_굯 topicSource)
			{
				this.service = sg_겨.eux;
				this.topic = sg_겨.eux;
				serviceSource.엀(ref this.service);
				topicSource.엀(ref this.topic);
			}

			internal 챏 쐲()
			{
				return new 챏
				{
					service = new sg_겨(ref this.service),
					topic = new sg_겨(ref this.topic),
					dun = this.dun
				};
			}

			public override int GetHashCode()
			{
				return sg_詴.쐲(this.service.텩(), this.topic.텩());
			}

			public override bool Equals(object other)
			{
				return false;
			}

			internal bool 쐲(챏 other, sg_ꃿ comparer)
			{
				return comparer.욇(ref this.service, ref other.service) && comparer.욇(ref this.topic, ref other.topic);
			}

			internal void 쐲(ref sg_겨 service)
			{
				this.service = new sg_겨(ref service);
			}

			/// <summary>
			/// Appends service|topic!, quoting each part that sg_桀.쐲 flags. If the service is
			/// quoted, the topic is too. Returns true only when neither part was quoted.
			/// </summary>
			internal bool 쐲(sg_ꃿ comparer, ref sg_겨 builder)
			{
				int i = builder.즣();
				bool flag = false;
				bool result = true;
				builder.쓹(ref this.service);
				int num = builder.즣() - i;
				if (sg_桀.쐲(comparer, ref builder, i, num, false))
				{
					builder.쐲(i, num, '\'');
					flag = true;
					result = false;
				}
				builder.욇('|');
				i = builder.즣();
				builder.쓹(ref this.topic);
				num = builder.즣() - i;
				if (flag || sg_桀.쐲(comparer, ref builder, i, num, false))
				{
					builder.쐲(i, num, '\'');
					result = false;
				}
				builder.욇('!');
				return result;
			}

			internal void 쓹(ref sg_겨 topic)
			{
				this.topic = new sg_겨(ref topic);
			}

			internal void 쐲(string topic)
			{
				this.topic = new sg_겨(topic);
			}

			internal void 쐲(cl reader)
			{
				reader.쓹(ref this.service);
			}

			internal void 쓹(cl reader)
			{
				reader.쓹(ref this.topic);
			}

			internal void 쐲(cs writer)
			{
				writer.쓹("ddeService", ref this.service);
				writer.쓹("ddeTopic", ref this.topic);
			}

			internal void 쓹(cs writer)
			{
				// The relationship id is made first, with the topic as its target. That id is then
				// written as r:id alongside the namespace declaration.
				string text = writer.죜();
				string value = this.topic.ToString();
				writer.쐲(value, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject", text);
				writer.정().WriteAttributeString("xmlns", "r", null, ce.bbl);
				writer.정().WriteAttributeString("r", "id", null, text);
				writer.쓹("progId", ref this.service);
			}

			internal void 엀(ref sg_겨 builder)
			{
				builder.쓹(ref this.service);
				builder.욇('\u0003');
				builder.쓹(ref this.topic);
			}
		}

		internal interface 䳓
		{
			bool 鱕(int value);
		}

		internal enum 帥 : short
		{
			쐲 = 0,
			쓹 = 1,
			엀 = 2,
			욇 = 3,
			읎 = 4,
			정 = 5,
			죜 = 6,
			즣 = 7,
			쩪 = 8,
			쬱 = 9,
			쯸 = 10,
			첿 = 11,
			춆 = 12,
			칍 = 13,
			켔 = 14,
			쿛 = 15,
			킢 = 16,
			텩 = 17,
			툰 = 18,
			틷 = 19,
			펾 = 20,
			풅 = 21,
			핌 = 22,
			혓 = 23,
			훚 = 24,
			힡 = 25,
			ᝨ = 26,
			ᠯ = 27,
			djq = 28,
			ᦽ = 29,
			djr = 30,
			ᭋ = 31,
			ᰒ = 32,
			djs = 33,
			ᶠ = 34,
			ṧ = 35,
			Ἦ = 36,
			djt = 37,
			dju = 38,
			Ↄ = 39,
			djv = 40,
			djw = 41,
			djx = 42,
			djy = 43,
			djz = 44,
			dka = 45,
			dkb = 46,
			dkc = 47,
			dkd = 48,
			dke = 49,
			dkf = 50,
			dkg = 51,
			dkh = 52,
			ⱥ = 56,
			dki = 57,
			dkj = 58,
			dkk = 59,
			dkl = 60,
			え = 61,
			ㄏ = 62,
			dkm = 63,
			dkn = 64,
			dko = 65,
			㐫 = 66,
			㓲 = 67,
			㖹 = 68,
			㚀 = 69,
			㝇 = 70,
			㠎 = 71,
			㣕 = 72,
			㦜 = 73,
			㩣 = 74,
			㬪 = 75,
			㯱 = 76,
			㲸 = 77,
			㵿 = 78,
			㹆 = 82,
			㼍 = 83,
			㿔 = 86,
			䂛 = 97,
			䅢 = 98,
			䈩 = 99,
			䋰 = 100,
			䎷 = 101,
			䑾 = 102,
			䕅 = 103,
			䘌 = 104,
			䛓 = 105,
			䞚 = 109,
			䡡 = 111,
			䤨 = 112,
			䧯 = 113,
			䪶 = 114,
			䭽 = 115,
			䱄 = 116,
			䴋 = 117,
			dkp = 118,
			亙 = 119,
			你 = 120,
			倧 = 121,
			僮 = 124,
			况 = 125,
			剼 = 126,
			千 = 127,
			吊 = 128,
			哑 = 129,
			喘 = 130,
			噟 = 131,
			圦 = 140,
			埭 = 141,
			墴 = 142,
			奻 = 143,
			婂 = 144,
			嬉 = 148,
			寐 = 150,
			岗 = 162,
			嵞 = 163,
			帥 = 164,
			廬 = 165,
			徳 = 167,
			恺 = 168,
			慁 = 169,
			戈 = 183,
			拏 = 184,
			掖 = 189,
			摝 = 190,
			攤 = 193,
			旫 = 194,
			暲 = 195,
			杹 = 196,
			桀 = 197,
			椇 = 198,
			槎 = 199,
			檕 = 204,
			歜 = 205,
			氣 = 206,
			泪 = 207,
			涱 = 208,
			湸 = 209,
			漿 = 210,
			瀆 = 211,
			烍 = 212,
			熔 = 213,
			牛 = 214,
			猢 = 215,
			珩 = 216,
			環 = 219,
			畷 = 220,
			瘾 = 221,
			眅 = 222,
			矌 = 227,
			碓 = 228,
			祚 = 229,
			稡 = 230,
			竨 = 231,
			箯 = 232,
			籶 = 233,
			紽 = 234,
			縄 = 235,
			绋 = 244,
			羒 = 247,
			聙 = 252,
			脠 = 255,
			臧 = 261,
			芮 = 267,
			荵 = 269,
			萼 = 270,
			蔃 = 271,
			藊 = 272,
			蚑 = 273,
			蝘 = 274,
			蠟 = 275,
			裦 = 276,
			覭 = 277,
			詴 = 278,
			謻 = 279,
			谂 = 280,
			賉 = 281,
			趐 = 282,
			蹗 = 283,
			輞 = 284,
			迥 = 285,
			邬 = 286,
			酳 = 287,
			鈺 = 288,
			錁 = 289,
			鏈 = 290,
			钏 = 291,
			镖 = 292,
			阝 = 293,
			雤 = 294,
			鞫 = 295,
			顲 = 296,
			餹 = 297,
			騀 = 298,
			髇 = 299,
			鮎 = 300,
			鱕 = 301,
			鴜 = 302,
			鷣 = 303,
			麪 = 304,
			齱 = 305,
			ꀸ = 306,
			ꃿ = 307,
			ꇆ = 308,
			ꊍ = 309,
			ꍔ = 310,
			ꐛ = 311,
			ꓢ = 312,
			ꖩ = 313,
			dkq = 314,
			ꜷ = 315,
			ꟾ = 316,
			dkr = 317,
			ꦌ = 318,
			dks = 319,
			dkt = 320,
			ꯡ = 321,
			겨 = 322,
			굯 = 323,
			긶 = 324,
			껽 = 325,
			꿄 = 326,
			낋 = 327,
			녒 = 328,
			눙 = 329,
			닠 = 330,
			뎧 = 331,
			둮 = 332,
			딵 = 336,
			뗼 = 337,
			뛃 = 342,
			랊 = 343,
			롑 = 344,
			뤘 = 345,
			맟 = 346,
			몦 = 347,
			뭭 = 350,
			밴 = 351,
			볻 = 352,
			뷂 = 353,
			뺉 = 354,
			뽐 = 358,
			쀗 = 359,
			샞 = 360,
			솥 = 361,
			쉬 = 362,
			쌳 = 363,
			쏺 = 364,
			쓁 = 365,
			얈 = 366,
			왏 = 367,
			윖 = 379,
			/// <summary>
			/// 윖 and 쟝 share 379, and 쨲 and 쫹 share 382. The names of each pair cannot be told
			/// apart at run time.
			/// </summary>
			쟝 = 379,
			좤 = 380,
			쥫 = 381,
			쨲 = 382,
			쫹 = 382,
			쯀 = 383
		}

		internal enum 拏 : int
		{
			쐲,
			쓹,
			엀
		}

		internal enum 玱 : int
		{
			쐲,
			쓹,
			엀,
			욇,
			읎,
			정,
			죜,
			즣,
			쩪,
			쬱,
			쯸,
			첿,
			춆,
			칍,
			켔
		}

		[Flags]
		internal enum 矌 : ushort
		{
			쐲 = 0,
			쓹 = 1,
			엀 = 2,
			욇 = 4,
			읎 = 8,
			정 = 16,
			죜 = 32,
			즣 = 64,
			쩪 = 128,
			쬱 = 256,
			쯸 = 512,
			첿 = 1024,
			춆 = 2048,
			칍 = 4096,
			켔 = 8192,
			쿛 = 16384,
			킢 = 32768,
			/// <summary>
			/// Composite masks: 텩 = 1|2, 툰 = 128 through 2048 (3968), and 틷 = every bit except 64
			/// through 2048 (61503).
			/// </summary>
			텩 = 3,
			툰 = 3968,
			틷 = 61503,
			펾 = 0
		}

		internal enum sh : int
		{
			쐲 = 0,
			쓹 = 1,
			엀 = 2,
			욇 = 3,
			읎 = 4,
			정 = 5,
			죜 = 6,
			즣 = 7,
			쩪 = 8,
			쬱 = 9,
			쯸 = 10,
			첿 = 11,
			춆 = 12,
			칍 = 13,
			켔 = 14,
			쿛 = 15,
			킢 = 16,
			텩 = 17,
			툰 = 18,
			틷 = 19,
			펾 = 20,
			풅 = 21,
			핌 = 22,
			혓 = 23,
			훚 = 24,
			힡 = 25,
			ᝨ = 26,
			ᠯ = 27,
			dei = 28,
			ᦽ = 29,
			dej = 30,
			ᭋ = 31,
			ᰒ = 32,
			dek = 33,
			ᶠ = 34,
			ṧ = 35,
			Ἦ = 36,
			del = 37,
			dem = 38,
			Ↄ = 39,
			den = 40,
			deo = 41,
			dep = 42,
			deq = 43,
			der = 44,
			des = 45,
			det = 46,
			deu = 47,
			dev = 48,
			dew = 49,
			dex = 50,
			dey = 51,
			dez = 52,
			ⱥ = 53,
			dfa = 54,
			dfb = 55,
			dfc = 56,
			dfd = 57,
			え = 58,
			ㄏ = 59,
			dfe = 60,
			dff = 61,
			dfg = 62,
			㐫 = 63,
			㓲 = 64,
			㖹 = 65,
			㚀 = 66,
			㝇 = 67,
			㠎 = 68,
			㣕 = 69,
			㦜 = 70,
			㩣 = 71,
			㬪 = 72,
			㯱 = 73,
			㲸 = 74,
			㵿 = 75,
			㹆 = 76,
			㼍 = 77,
			㿔 = 78,
			䂛 = 79,
			䅢 = 80,
			䈩 = 81,
			䋰 = 82,
			䎷 = 83,
			䑾 = 84,
			䕅 = 85,
			䘌 = 86,
			䛓 = 87,
			䞚 = 88,
			䡡 = 89,
			䤨 = 90,
			䧯 = 91,
			䪶 = 92,
			䭽 = 93,
			䱄 = 94,
			䴋 = 95,
			dfh = 96,
			亙 = 97,
			你 = 98,
			倧 = 99,
			僮 = 100,
			况 = 101,
			剼 = 102,
			千 = 103,
			吊 = 104,
			哑 = 105,
			喘 = 106,
			噟 = 107,
			圦 = 108,
			埭 = 109,
			墴 = 110,
			奻 = 111,
			婂 = 112,
			嬉 = 113,
			寐 = 114,
			岗 = 115,
			嵞 = 116,
			帥 = 117,
			廬 = 118,
			徳 = 119,
			恺 = 120,
			慁 = 121,
			戈 = 122,
			拏 = 123,
			掖 = 124,
			摝 = 125,
			攤 = 126,
			旫 = 127,
			暲 = 128,
			杹 = 129,
			桀 = 130,
			椇 = 131,
			槎 = 132,
			檕 = 133,
			歜 = 134,
			氣 = 135,
			泪 = 136,
			涱 = 137,
			湸 = 138,
			漿 = 139,
			瀆 = 140,
			烍 = 141,
			熔 = 142,
			牛 = 143,
			猢 = 144,
			珩 = 145,
			環 = 146,
			畷 = 147,
			瘾 = 148,
			眅 = 149,
			矌 = 150,
			碓 = 151,
			祚 = 152,
			稡 = 153,
			竨 = 154,
			箯 = 155,
			籶 = 156,
			紽 = 157,
			縄 = 158,
			绋 = 159,
			羒 = 160,
			聙 = 161,
			脠 = 162,
			臧 = 163,
			芮 = 164,
			荵 = 165,
			萼 = 166,
			蔃 = 167,
			藊 = 168,
			蚑 = 169,
			蝘 = 170,
			蠟 = 171,
			裦 = 172,
			覭 = 173,
			詴 = 174,
			謻 = 175,
			谂 = 176,
			賉 = 177,
			趐 = 178,
			蹗 = 179,
			輞 = 180,
			迥 = 181,
			邬 = 182,
			酳 = 183,
			鈺 = 184,
			錁 = 185,
			鏈 = 186,
			钏 = 187,
			镖 = 188,
			阝 = 189,
			雤 = 190,
			鞫 = 191,
			顲 = 192,
			餹 = 193,
			騀 = 194,
			髇 = 195,
			鮎 = 196,
			鱕 = 197,
			鴜 = 198,
			鷣 = 199,
			麪 = 200,
			齱 = 201,
			ꀸ = 202,
			ꃿ = 203,
			ꇆ = 204,
			ꊍ = 205,
			ꍔ = 206,
			ꐛ = 207,
			ꓢ = 208,
			ꖩ = 209,
			dfi = 210,
			ꜷ = 211,
			ꟾ = 212,
			dfj = 213,
			ꦌ = 214,
			dfk = 215,
			dfl = 216,
			ꯡ = 217,
			겨 = 218,
			굯 = 219,
			긶 = 220,
			껽 = 221,
			꿄 = 222,
			낋 = 223,
			녒 = 224,
			눙 = 225,
			닠 = 226,
			뎧 = 227,
			둮 = 228,
			딵 = 229,
			뗼 = 230,
			뛃 = 231,
			랊 = 232,
			롑 = 233,
			뤘 = 234
		}

		internal interface 慁
		{
			void 쐲(sg_羒 context, sg_桀.ur item);
		}
	}
}
