using System;
using System.Collections.Generic;
using SpreadsheetGear;

internal partial class FormulaCore
{
	internal sealed partial class AreaReferencePtg : SharedItem<FormulaCore.AreaReferencePtg, FormulaCore.AreaReferencePtg.xa>, IBaseEquatable<FormulaCore.AreaReferencePtg>
	{
		private Workbook book;

		private AreaEndPtg[] sheets = new AreaEndPtg[0];

		private FormulaCore.ExternalName.NameTable2 names;

		private EscapedNameBuffer path;

		private bool isInternal;

		private bool isAddIn;

		private int linkIndex;

		internal AreaReferencePtg(FormulaCore.AreaReferencePtg.xa pool)
			: base(pool)
		{
			path = EscapedNameBuffer.EmptyValue;
		}

		internal override FormulaCore.AreaReferencePtg GetSelf()
		{
			return this;
		}

		/// <summary>The open workbook the link points at, or null while that book is closed.</summary>
		internal Workbook GetOpenBook()
		{
			return book;
		}

		/// <summary>True for a link without a path: the own workbook or the add-in functions.</summary>
		internal bool IsInternal()
		{
			return isInternal;
		}

		/// <summary>
		/// True for a DDE or OLE link (V4 쬱(): its names are items, which give #REF! rather than #NAME?
		/// when unresolved). V1's links are workbook links only (no reader makes another kind): false.
		/// </summary>
		internal bool IsDdeOrOleLink()
		{
			return false;
		}

		/// <summary>True for the add-in functions' link (its names are functions).</summary>
		internal bool IsAddIn()
		{
			return isAddIn;
		}

		internal int GetSheetCount()
		{
			return sheets.Length;
		}

		/// <summary>The link's sheet at index.</summary>
		internal new AreaEndPtg GetSheet(int index)
		{
			return sheets[index];
		}

		/// <summary>The sheet whose name matches name, or null.</summary>
		internal AreaEndPtg FindSheet(TextCursor name)
		{
			EscapedNameBuffer text = EscapedNameBuffer.EmptyValue;
			name.CopyTo(ref text);
			for (int i = 0; i < sheets.Length; i++)
			{
				EscapedNameBuffer sheetName = sheets[i].GetName();
				if (this.GetCulture().NameBuffersEqual(ref text, ref sheetName))
				{
					return sheets[i];
				}
			}
			return null;
		}

		/// <summary>The link's external names, made on first use.</summary>
		internal FormulaCore.ExternalName.NameTable2 EnsureNames()
		{
			if (names == null)
			{
				names = new FormulaCore.ExternalName.NameTable2(this);
			}
			return names;
		}

		/// <summary>The link's external names, or null while it has none.</summary>
		internal FormulaCore.ExternalName.NameTable2 GetNames()
		{
			return names;
		}

		/// <summary>The link's number in a written file ("[n]Sheet!A1"), set as links are written.</summary>
		internal int GetLinkIndex()
		{
			return linkIndex;
		}

		internal void SetLinkIndex(int index)
		{
			linkIndex = index;
		}

		/// <summary>
		/// The link's externalLink part (xa.WriteLinks; V3 ExternalLink.Write and WriteExternalBook,
		/// sg__.11.4.cs): the book's path as the part's external relationship, its sheet names, its
		/// external names and, with SaveLinkValues, each sheet's cached values (AreaEndPtg.GetValuesToSave(), 戅.삾)
		/// numbered by the sheet's place. V1's links are workbook links only.
		/// </summary>
		internal void Write(XmlPartWriter writer)
		{
			System.Xml.XmlWriter xmlWriter = writer.GetXmlWriter();
			xmlWriter.WriteStartElement("externalLink", OpenXmlPackage.WorksheetNamespace);
			xmlWriter.WriteStartElement("externalBook");
			string id = writer.NextRelationshipId();
			writer.CreateExternalRelationship(XmlPartWriter.ToLinkTarget(path.ToString(), GetWorkbook().FullName), OpenXmlPackage.ExternalLinkPathRelationshipType, id);
			xmlWriter.WriteAttributeString("xmlns", "r", null, OpenXmlPackage.RelationshipsNamespace);
			xmlWriter.WriteAttributeString("r", "id", null, id);
			if (sheets.Length != 0)
			{
				writer.WriteStartElement("sheetNames");
				for (int i = 0; i < sheets.Length; i++)
				{
					writer.WriteStartElement("sheetName");
					writer.WriteTextAttribute("val", sheets[i].GetName());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			if (names != null)
			{
				names.WriteDefinedNames(writer);
			}
			if (GetWorkbook().SaveLinkValues)
			{
				bool started = false;
				for (int i = 0; i < sheets.Length; i++)
				{
					CellTable values = sheets[i].GetValuesToSave();
					if (values != null)
					{
						if (!started)
						{
							writer.WriteStartElement("sheetDataSet");
							started = true;
						}
						writer.WriteStartElement("sheetData");
						writer.WriteIntAttribute("sheetId", i);
						values.WriteCells(writer);
						writer.WriteEndElement();
					}
				}
				if (started)
				{
					writer.WriteEndElement();
				}
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// The children of an externalBook element (xa.ReadExternalLinkPart; V3 ReadContent): its
		/// sheet names (xt), its external names and its sheets' cached values (xu); a link bound to
		/// an open workbook keeps that book's sheets.
		/// </summary>
		internal void ReadContent(StyleElementReader reader)
		{
			reader.ReadChildren(delegate
			{
				switch (reader.LocalName())
				{
				case "sheetNames":
					xt sheetReader = new xt();
					sheetReader.dul = reader;
					sheetReader.Link = this;
					sheetReader.Sheets = new List<AreaEndPtg>();
					reader.ReadChildren(new SimpleCallback(sheetReader.ReadSheetName));
					if (book == null)
					{
						sheets = sheetReader.Sheets.ToArray();
					}
					break;
				case "definedNames":
					EnsureNames().ReadDefinedNames(reader);
					break;
				case "sheetDataSet":
					if (book != null)
					{
						reader.SkipElement();
						break;
					}
					xu dataReader = new xu();
					dataReader.dum = reader;
					dataReader.Link = this;
					reader.ReadChildren(new SimpleCallback(dataReader.ReadSheetData));
					break;
				default:
					((XmlPartReader)reader).SkipIgnorable();
					break;
				}
			});
		}

		/// <summary>
		/// The sheet names that a SupBook record gives after the book's path (坪.ReadSupBook), as
		/// xo.WriteLink writes them: each takes its entry, in index order; a link bound to an open workbook
		/// keeps that book's sheets.
		/// </summary>
		internal void ReadSheetNames(BiffRecordStream reader, int count)
		{
			if (book != null)
			{
				return;
			}
			sheets = new AreaEndPtg[count];
			for (int i = 0; i < count; i++)
			{
				reader.ReadString(ref reader.TextBuilder);
				sheets[i] = new AreaEndPtg(this, reader.TextBuilder, i);
			}
		}

		internal override void Reset()
		{
			base.Reset();
			book = null;
			sheets = new AreaEndPtg[0];
			names = null;
			path = EscapedNameBuffer.EmptyValue;
			isInternal = false;
			isAddIn = false;
			linkIndex = 0;
		}

		internal override void CopyFrom(FormulaCore.AreaReferencePtg other)
		{
			book = other.book;
			isInternal = other.isInternal;
			isAddIn = other.isAddIn;
			path = new EscapedNameBuffer(ref other.path);
			sheets = new AreaEndPtg[other.sheets.Length];
			for (int i = 0; i < sheets.Length; i++)
			{
				Worksheet sheet = other.sheets[i].GetWorksheet();
				sheets[i] = (sheet != null) ? new AreaEndPtg(this, sheet, i) : new AreaEndPtg(this, other.sheets[i].GetName(), i);
				// A closed book's sheet keeps its cached values (a bound one its live sheet), as the
				// copy context keeps the cached values of the link's names (䶄.쐲(AreaReferencePtg, 䭥)).
				sheets[i].SetValues(other.sheets[i].GetValues());
			}
		}

		bool IBaseEquatable<FormulaCore.AreaReferencePtg>.BaseEquals(FormulaCore.AreaReferencePtg other)
		{
			return isInternal == other.isInternal && isAddIn == other.isAddIn && (object)book == (object)other.book && this.GetCulture().NameBuffersEqual(ref path, ref other.path);
		}

		public override int GetHashCode()
		{
			return (isInternal ? 1 : 0) + (isAddIn ? 2 : 0) + path.Length() * 4;
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		internal sealed partial class xa : SharedItem<FormulaCore.AreaReferencePtg, FormulaCore.AreaReferencePtg.xa>.Pool
		{
			internal xa(Workbook workbook)
				: base(workbook, 0)
			{
			}

			internal override FormulaCore.AreaReferencePtg CreateItem()
			{
				return new FormulaCore.AreaReferencePtg(this);
			}

			/// <summary>
			/// The externalReferences element of the workbook part (坪.WriteWorkbookElement; V3
			/// ExternalLinkFactory.WriteLinks): each link to another book is numbered from 1 in write
			/// order, the number the formulas' "[n]" give it, and written as an externalLink part.
			/// </summary>
			internal void WriteLinks(XmlPartWriter writer)
			{
				KeepLinkValues();
				int index = 1;
				foreach (FormulaCore.AreaReferencePtg link in GetValuesOrdered())
				{
					if (link.IsInternal())
					{
						continue;
					}
					if (index == 1)
					{
						writer.WriteStartElement("externalReferences");
					}
					link.SetLinkIndex(index);
					string id = writer.NextRelationshipId();
					writer.WritePart(OpenXmlPackage.xlDir + "externalLinks/externalLink" + index + ".xml", OpenXmlPackage.ExternalLinkRelationshipType, OpenXmlPackage.ExternalLinkContentType, id, new Action<XmlPartWriter>(link.Write));
					writer.WriteStartElement("externalReference");
					writer.WriteAttribute("r", "id", OpenXmlPackage.RelationshipsNamespace, id);
					writer.WriteEndElement();
					index++;
				}
				if (index != 1)
				{
					writer.WriteEndElement();
				}
			}

			/// <summary>
			/// An externalLink part that the workbook part's externalReferences name (坪.ReadWorkbookPart;
			/// V3 ExternalLinkFactory.ReadExternalLinkPart and ReadRelationship): the book that its
			/// external relationship names takes its link (FindBook: the open workbook of that name,
			/// else a closed book's link), which joins the package's link list (the formulas' "[n]"),
			/// then the link's content is read.
			/// </summary>
			internal void ReadExternalLinkPart(StyleElementReader reader)
			{
				reader.ReadDescendants("externalLink", OpenXmlPackage.WorksheetNamespace, delegate
				{
					if (reader.LocalName() != "externalBook")
					{
						((XmlPartReader)reader).SkipIgnorable();
						return;
					}
					string path = reader.GetRelationshipTarget(reader.GetReader().GetAttribute("id", OpenXmlPackage.RelationshipsNamespace));
					// XmlPartWriter.ToLinkTarget undone: a path on another drive got "file:///", one on
					// the workbook's drive lost its drive and took slashes (V3 turned the slashes back
					// whether or not the workbook has a drive: here only with the drive put back).
					if (path.StartsWith("file:///"))
					{
						path = path.Substring(8);
					}
					else if (path.StartsWith("/"))
					{
						string fullName = GetWorkbook().FullName;
						if (fullName != null && fullName.Length > 2 && fullName[1] == ':')
						{
							path = fullName.Substring(0, 2) + path.Replace('/', '\\');
						}
					}
					FormulaCore.AreaReferencePtg link = FindBook(new TextCursor(GetCulture(), path), true);
					reader.GetPackage().StyleTables.AreaReferenceList.AddAndReference(link);
					link.ReadContent(reader);
				});
			}

			/// <summary>
			/// Before the links are written with their values (SaveLinkValues): each sheet of a link
			/// to another open book drops its snapshot (AreaEndPtg.ClearLinkValues), then takes the cells that the
			/// formulas of the workbook's sheets name there (Formula2.KeepLinkValues, each formula
			/// placed at its cell; 䰚.엀), which the writers give as its cached values (AreaEndPtg.GetValuesToSave).
			/// No build holds a caller of the snapshot code: written here.
			/// </summary>
			private void KeepLinkValues()
			{
				if (!GetWorkbook().SaveLinkValues)
				{
					return;
				}
				bool open = false;
				foreach (FormulaCore.AreaReferencePtg link in GetValuesOrdered())
				{
					if (!link.IsInternal() && link.GetOpenBook() != null)
					{
						open = true;
						for (int i = 0; i < link.GetSheetCount(); i++)
						{
							link.GetSheet(i).ClearLinkValues();
						}
					}
				}
				if (!open)
				{
					return;
				}
				CalcEngine.CalcContext state = default(CalcEngine.CalcContext);
				for (int sheet = 0; sheet < GetWorkbook().GetSheetCountInternal(); sheet++)
				{
					CellColumn[] columns = GetWorkbook().GetSheet(sheet).ckf;
					for (int column = 0; column < columns.Length; column++)
					{
						for (int row = 0; row < columns[column].GetRowLimit(); row++)
						{
							FormulaCore.Formula2 formula = columns[column].GetFormula(row);
							if (formula != null)
							{
								state.currentRow = row;
								state.currentCol = column;
								formula.KeepLinkValues(ref state);
							}
						}
					}
				}
			}

			/// <summary>
			/// The links' records of a binary workbook's globals (坪.SaveBiff), each link numbered in
			/// write order (the ExternSheet entries name their book by that number).
			/// </summary>
			internal void WriteBiff(BiffRecordStream writer)
			{
				KeepLinkValues();
				xo state = new xo();
				state.Writer = writer;
				state.dua = 0;
				state.Pool = this;
				this.ForEachOrdered(new Action<FormulaCore.AreaReferencePtg>(state.WriteLink));
			}

			private sealed partial class xo
			{
				/// <summary>The stream the links are written to.</summary>
				internal BiffRecordStream Writer;

				/// <summary>The index the next written link takes.</summary>
				internal int dua;

				/// <summary>The pool whose links are written.</summary>
				internal FormulaCore.AreaReferencePtg.xa Pool;

				/// <summary>
				/// The link's SupBook record (xa.WriteBiff, the binary workbook's globals), then its
				/// external names and the cached values of its sheets.
				/// </summary>
				internal void WriteLink(FormulaCore.AreaReferencePtg link)
				{
					BiffRecordStream writer = this.Writer;
					// The link takes its index before any bytes are written, so indices follow
					// write order.
					int sheetIndex = this.dua;
					this.dua = sheetIndex + 1;
					link.SetLinkIndex(sheetIndex);
					int sheetCount = link.GetSheetCount();
					writer.BeginRecord(BiffRecordStream.RecordType.SupBook);
					writer.WriteUInt16(sheetCount);
					// Links for which 왦() holds get one marker value instead of a path and
					// sheet names. They also never get cached values below.
					if (link.IsInternal())
					{
						writer.WriteUInt16(link.IsAddIn() ? 14849 : 1025);
					}
					else
					{
						// dva is a shared builder and still holds earlier content, so it is
						// cleared before the path is built into it.
						writer.TextBuilder.SetLength(0);
						bool flag = false;
						EscapedNameBuffer text;
						int length;
						if (link.IsDdeOrOleLink())
						{
#if CALC_UNCALLED_READABLE
							// A DDE or OLE link's topic (V4 dtc); V1's links are workbook links only.
							link.dtc.엀(ref writer.TextBuilder);
#endif
						}
						else
						{
							text = link.GetPath();
							length = text.Length();
							int i = 0;
							// flag is set by any encoding done below. When set, one marker unit
							// precedes the text. (V4 started it from a flag of the link that V1's
							// links do not hold.)
							char c = (length == 0) ? '\0' : this.Pool.GetCulture().ToUpper(text.CharAt(0));
							if (length >= 3 && c >= 'A' && c <= 'Z' && text.CharAt(1) == ':' && text.CharAt(2) == '\\')
							{
								writer.TextBuilder.Append('\u0001');
								writer.TextBuilder.Append(c);
								i = 3;
								flag = true;
							}
							else if (length >= 2 && text.CharAt(0) == '\\' && text.CharAt(1) == '\\')
							{
								writer.TextBuilder.Append('\u0001');
								writer.TextBuilder.Append('@');
								flag = true;
								i = 2;
							}
							while (i < length)
							{
								c = text.CharAt(i++);
								if (c == '\\')
								{
									writer.TextBuilder.Append('\u0003');
									flag = true;
								}
								else
								{
									// "..\" collapses to the single code 4. i already
									// points past the first '.', so i + 2 <= length ensures
									// both following characters exist, and i += 2 skips them.
									if (c == '.' && i + 2 <= length && text.CharAt(i) == '.' && text.CharAt(i + 1) == '\\')
									{
										writer.TextBuilder.Append('\u0004');
										i += 2;
										flag = true;
									}
									else
									{
										writer.TextBuilder.Append(c);
									}
								}
							}
						}
						text = writer.TextBuilder;
						length = text.Length();
						// Encoding is 0 when the text is compressible, else 1. The optional marker
						// below is written with 핌 or ᝨ to match it.
						int encoding = text.IsCompressible() ? 0 : 1;
						// The count includes the extra leading marker when flag is set. It
						// must agree with the characters actually written, or readers misplace
						// the sheet names that follow.
						writer.WriteUInt16(length + (flag ? 1 : 0));
						writer.WriteByte(encoding);
						if (flag)
						{
							if (encoding == 0)
							{
								writer.WriteByte(1);
							}
							else
							{
								writer.WriteUInt16(1);
							}
						}
						writer.WriteStringChars(ref text, length, encoding);
						// One sheet name per sheet, in index order, directly after the path.
						for (int j = 0; j < sheetCount; j++)
						{
							text = link.GetSheet(j).GetName();
							writer.WriteString(ref text);
						}
					}
					// This ends the link record. Defined names and cached values follow as
					// separate records.
					writer.EndRecord();
					FormulaCore.ExternalName.NameTable2 names = link.GetNames();
					if (names != null)
					{
						// Names are numbered from zero in index order.
						NameWriter nameWriter = new NameWriter();
						nameWriter.parent = this;
						nameWriter.index = 0;
						names.ForEachOrdered(new Action<FormulaCore.ExternalName>(nameWriter.Write));
					}
					// The cached values of the link's sheets: an Xct record each, then its Crn
					// records (戅.븹).
					if (!link.IsInternal() && this.Pool.GetWorkbook().SaveLinkValues)
					{
						// Sheets without values are skipped, but k still writes the original
						// sheet index.
						for (int k = 0; k < sheetCount; k++)
						{
							CellTable values = link.GetSheet(k).GetValuesToSave();
							if (values != null)
							{
								writer.BeginRecord(BiffRecordStream.RecordType.Xct);
								// A 0 is written at this position as a placeholder. It is then
								// patched with the count of Crn records that values.븹 returns
								// after they are written.
								uint position = writer.StreamOffset();
								writer.WriteUInt16(0);
								writer.WriteUInt16(k);
								writer.EndRecord();
								writer.PatchUInt16(position, values.WriteCells(writer));
							}
						}
					}
				}
			}

			private sealed class NameWriter
			{
				public int index;

				public xo parent;

				internal void Write(FormulaCore.ExternalName name)
				{
					BiffRecordStream writer = this.parent.Writer;
					int current = this.index;
					this.index = current + 1;
					name.WriteExternName(writer, current);
				}
			}
		}

		/// <summary>
		/// One sheet of an external link. It is either bound to a live sheet or holds a name
		/// and cached values.
		/// </summary>
		internal sealed class AreaEndPtg
		{
			private CellTable values;

			private CellTable linkValues;

			private Worksheet sheet;

			private FormulaCore.AreaReferencePtg owner;

			private EscapedNameBuffer name;

			private int index;

			internal void 엀()
			{
				// When bound, the values are the live sheet itself, so clearing them would
				// wipe that sheet. Only unbound caches are cleared.
				if (this.Values() != null && this.sheet == null)
				{
					this.Values().ReleaseCells();
				}
				this.SetValues(null);
				this.linkValues = null;
				this.sheet = null;
				this.owner = null;
				this.name = EscapedNameBuffer.EmptyValue;
			}

			internal int GetIdentityHash()
			{
				return base.GetHashCode();
			}

			internal AreaEndPtg(FormulaCore.AreaReferencePtg owner, EscapedNameBuffer name, int index)
			{
				this.owner = owner;
				this.name = new EscapedNameBuffer(ref name);
				this.index = index;
			}

			internal AreaEndPtg(FormulaCore.AreaReferencePtg owner, string name, int index)
			{
				this.owner = owner;
				this.name = new EscapedNameBuffer(name);
				this.index = index;
			}

			internal AreaEndPtg(FormulaCore.AreaReferencePtg owner, Worksheet sheet, int index)
			{
				this.owner = owner;
				this.sheet = sheet;
				this.index = index;
				this.name = EscapedNameBuffer.EmptyValue;
				this.SetValues(sheet);
			}

#if CALC_UNCALLED_READABLE
			// Uncalled; it names V4 members and types (慐, ehl, sg_ꇆ) no V1 file declares.
			internal 慐 쐲(ref CalcEngine.CalcContext context, int column, int row)
			{
				if (this.Values() != null)
				{
					return context.ehl.쐲(this.Values().짯(row), column);
				}
				return 戅.뽔(ref context, ValueError.Ref);
			}
#endif

			internal CellTable GetValues()
			{
				return this.Values();
			}

			/// <summary>
			/// This is what gets saved as cached values: a snapshot if one exists, else the own
			/// cache when unbound. A bound sheet with no snapshot yields null and writes
			/// nothing.
			/// </summary>
			internal CellTable GetValuesToSave()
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

			internal int GetIndex()
			{
				return this.index;
			}

			internal void SetIndex(int index)
			{
				this.index = index;
			}

			internal EscapedNameBuffer GetName()
			{
				// When bound, the live sheet's name is returned, so renames follow the sheet.
				if (this.sheet == null)
				{
					return this.name;
				}
				return this.sheet.getDefaultStyle();
			}

			internal FormulaCore.AreaReferencePtg GetOwner()
			{
				return this.owner;
			}

			internal Worksheet GetWorksheet()
			{
				return this.sheet;
			}

			internal void ClearLinkValues()
			{
				this.linkValues = null;
			}

			internal void CollectValues(ref CalcEngine.CalcContext context)
			{
				if (this.Values() != null)
				{
					// V4 삾(ref ctx) on the cached sheet: its values in the context's rows and columns
					// go to the collecting function (戅.CollectValues, guess).
					this.Values().CollectValues(ref context);
					return;
				}
				context.ReportError(ValueError.Ref);
			}

			internal void 쓹(ref CalcEngine.CalcContext context)
			{
#if CALC_UNCALLED_READABLE
				// V4 walk 쀉(ref ctx) of the cached sheet: V1's 戅 holds one walk only (CollectValues).
				if (this.Values() != null)
				{
					this.Values().쀉(ref context);
					return;
				}
				context.삾(ValueError.Ref);
#else
				// Uncalled: its only callers, 䰚.쓹(ref ctx) (Formula.ExternSheetEntry.cs) and the span
				// form (Formula.ExternalBookSpan.cs), have no caller; V1 holds no such sheet walk.
				throw new NotSupportedException();
#endif
			}

			internal void KeepLinkValues(ref CalcEngine.CalcContext context)
			{
				// The rows are clamped to the existing row count. This assumes Values() is
				// non-null, and LinkValues() needs a bound sheet.
				int last = Math.Min(context.EndCol, this.Values().GetColumnCount() - 1);
				for (int i = context.StartCol; i <= last; i++)
				{
					CellColumn row = this.Values().GetColumn(i);
					if (row.HasAny(context.StartRow, context.EndRow))
					{
						this.LinkValues().EnsureColumns(i)[i].FillGapsFrom(row, context.StartRow, context.StartRow, context.EndRow - context.StartRow + 1, false);
					}
				}
			}

#if CALC_UNCALLED_READABLE
			// Uncalled; it names V4 members and types (慐, ehl, sg_ꇆ) no V1 file declares.
			internal void 쐲(ref CalcEngine.CalcContext context, sg_ꇆ target)
			{
				if (this.Values() != null)
				{
					this.Values().뽔(ref context, target);
					return;
				}
				context.삾(ValueError.Ref);
			}
#endif

			internal void MakeReference(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult target)
			{
				if (this.Values() != null)
				{
					GridRect area = new GridRect(context.StartRow, context.StartCol, context.EndRow, context.EndCol);
					target.SetReference(this.Values(), ref area);
					return;
				}
				((FormulaCore.CalcValue)target).SetError(ref context, ValueError.Ref);
			}

			internal void 쐲(Worksheet sheet)
			{
				if (sheet != null)
				{
					this.sheet = sheet;
					this.name = EscapedNameBuffer.EmptyValue;
					this.SetValues(sheet);
					return;
				}
				// On unbinding, the sheet's name is kept before the reference drops. The
				// snapshot, possibly null, becomes the cache.
				if (this.sheet != null)
				{
					this.name.식(this.sheet.Name);
					this.sheet = null;
					this.SetValues(this.linkValues);
					this.linkValues = null;
				}
			}

			internal bool CreateCachedValues(BiffRecordStream reader)
			{
				// A second load for the same sheet returns false rather than replacing
				// existing values.
				if (this.Values() != null)
				{
					return false;
				}
				this.SetValues(new CellTable(reader.Workbook, (ChainGroup)null));
				return true;
			}

			internal void ReadCachedRow(BiffRecordStream reader)
			{
				if (this.Values() == null || this.Values().GetType() != this.GetValues().GetType())
				{
					reader.OnCorruptData();
				}
				// Column range is inclusive. If the first column exceeds the last, no cells
				// are read.
				int lastColumn = reader.ReadByte();
				int column = reader.ReadByte();
				int row = reader.ReadUInt16();
				// Each cell is a type tag and its value: 8 bytes for tag 0 (empty), 1 (a number),
				// 4 (a boolean in the first byte) and 16 (an error code); tag 2 is a string
				// (character count, option byte, characters).
				for (; column <= lastColumn; column++)
				{
					int type = reader.ReadByte();
					switch (type)
					{
					case 0:
						reader.Skip(8);
						break;
					case 1:
						reader.EnsureAvailable(8);
						if (reader.TryPeekDouble(0))
						{
							this.Values().SetNumberNormalized(row, column, reader.DoubleValue, false);
						}
						else
						{
							this.Values().SetError(row, column, ValueError.Num);
						}
						reader.Advance(8);
						break;
					case 2:
					{
						int count = reader.ReadUInt16();
						int flags = reader.ReadByte();
						reader.ReadStringChars(count, flags, ref reader.TextBuilder);
						int stringIndex = this.Values().ckc.Add(ref reader.TextBuilder);
						this.Values().SetSharedText(row, column, stringIndex);
						break;
					}
					case 4:
						this.Values().SetLogical(row, column, reader.PeekByte(0) != 0);
						reader.Skip(8);
						break;
					case 16:
						this.Values().SetError(row, column, Worksheet.ToValueError((CellErrorCode)(int)reader.PeekByte(0)));
						reader.Skip(8);
						break;
					default:
						reader.OnCorruptData();
						break;
					}
				}
			}

			internal void ReadSheetData(StyleElementReader reader)
			{
				SheetDataReader sheetDataReader = new SheetDataReader();
				sheetDataReader.reader = reader;
				sheetDataReader.owner = this;
				sheetDataReader.cellReference = default(GridRect);
				// Values already present make the file corrupt (ThrowCorrupt). After that call, a fresh
				// cache replaces them.
				if (this.Values() != null)
				{
					sheetDataReader.reader.ThrowCorrupt();
				}
				this.SetValues(new CellTable(this.owner.GetWorkbook(), (ChainGroup)null));
				sheetDataReader.reader.ForEachAttribute(new SimpleCallback(sheetDataReader.ReadAttribute));
				sheetDataReader.reader.ReadChildren(new SimpleCallback(sheetDataReader.ReadRow));
			}

			internal bool IsCalculated(ref CalcEngine.CalcContext context, FormulaCore.FormulaResult target)
			{
				return this.sheet == null || CheckSheet(ref context, this.sheet, target);
			}

			/// <summary>
			/// Whether the formula cells of the context's area on the sheet are calculated (V4
			/// Worksheet.FindEdgeInRow(ref ctx, 凇), declared in no V1 file; the V0 sheet base's uncalled 븹(ref ctx,
			/// columns, cursor) walks the columns the same way): each column's CellColumn.CheckRange, which
			/// records the first cell not calculated yet in target (its row; the column here) and stops.
			/// </summary>
			private static bool CheckSheet(ref CalcEngine.CalcContext context, Worksheet sheet, FormulaCore.FormulaResult target)
			{
				CellColumn[] columns = sheet.ckf;
				int last = Math.Min(context.EndCol, columns.Length - 1);
				for (int column = context.StartCol; column <= last; column++)
				{
					if (!columns[column].CheckRange(ref context, target))
					{
						target.dra = column;
						return false;
					}
				}
				return true;
			}

			internal void 욇(ref CalcEngine.CalcContext context)
			{
#if CALC_UNCALLED_READABLE
				// V4 walk 식(ref ctx) of the cached sheet: V1's 戅 holds one walk only (CollectValues).
				if (this.Values() != null)
				{
					this.Values().식(ref context);
					return;
				}
				context.삾(ValueError.Ref);
#else
				// Uncalled: its only callers, 䰚.욇(ref ctx) (Formula.ExternSheetEntry.cs) and the span
				// form (Formula.ExternalBookSpan.cs), have no caller; V1 holds no such sheet walk.
				throw new NotSupportedException();
#endif
			}

			private CellTable LinkValues()
			{
				if (this.linkValues != null)
				{
					return this.linkValues;
				}
				return this.linkValues = new CellTable(this.sheet.ckd, (ChainGroup)null);
			}

			/// <summary>
			/// 65535 maps to -1 and 65534 to -2. Every other value is returned as is, for
			/// example 7 stays 7.
			/// </summary>
			internal static int ToSheetIndex(ushort value)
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

			private CellTable Values()
			{
				return this.values;
			}

			internal void SetValues(CellTable values)
			{
				this.values = values;
			}

			private sealed class SheetDataReader
			{
				public StyleElementReader reader;

				public GridRect cellReference;

				public FormulaCore.AreaReferencePtg.AreaEndPtg owner;

				internal void ReadAttribute()
				{
					switch (this.reader.LocalName())
					{
					// sheetId and refreshError are consumed and ignored here. The index is
					// chosen by the caller.
					case "sheetId":
						return;
					case "refreshError":
						return;
					default:
						this.reader.CheckAttribute();
						return;
					}
				}

				internal void ReadRow()
				{
					// Only a row element whose single attribute is "r" is accepted. Anything
					// else is corrupt (ThrowCorrupt).
					if (this.reader.ElementLocalName() == "row" && this.reader.GetReader().AttributeCount == 1 && this.reader.GetReader().MoveToFirstAttribute() && this.reader.LocalName() == "r")
					{
						RowReader rowReader = new RowReader();
						rowReader.parent = this;
						rowReader.row = this.reader.ReadRowIndex();
						rowReader.column = 0;
						this.reader.GetReader().MoveToElement();
						this.reader.ReadChildren(new SimpleCallback(rowReader.ReadCell));
						return;
					}
					this.reader.ThrowCorrupt();
				}
			}

			private sealed class RowReader
			{
				public int row;

				public int column;

				public SheetDataReader parent;

				internal void ReadCell()
				{
					StyleElementReader reader = this.parent.reader;
					if (reader.ElementLocalName() == "cell")
					{
						// Empty cell elements add nothing.
						if (!reader.GetReader().IsEmptyElement)
						{
							string type = "n";
							if (reader.GetReader().MoveToFirstAttribute())
							{
								do
								{
									string attributeName = reader.LocalName();
									if (attributeName == "r")
									{
										reader.ReadRange(out this.parent.cellReference);
										// A reference outside the current row, or one rejected
										// as more than one cell, is corrupt (ThrowCorrupt).
										if (this.parent.cellReference.MinRow != this.row || !this.parent.cellReference.IsSingleCell)
										{
											reader.ThrowCorrupt();
										}
										this.column = this.parent.cellReference.MinColumn;
									}
									else if (attributeName == "t")
									{
										type = reader.GetReader().Value;
									}
								}
								while (reader.GetReader().MoveToNextAttribute());
								reader.GetReader().MoveToElement();
							}
							// A cell without a "v" child is corrupt (ThrowCorrupt). An empty "v" leaves
							// value as "".
							if (!reader.GetReader().ReadToDescendant("v"))
							{
								reader.ThrowCorrupt();
							}
							string value = "";
							if (!reader.GetReader().IsEmptyElement && reader.ReadToText())
							{
								value = reader.GetReader().Value;
							}
							switch (type)
							{
							case "n":
							{
								double number = reader.ReadDouble();
								this.parent.owner.Values().SetNumberNormalized(this.row, this.column, number, false);
								return;
							}
							case "str":
							{
								int stringIndex = this.parent.owner.Values().ckc.Add(new EscapedNameBuffer(value));
								this.parent.owner.Values().SetSharedText(this.row, this.column, stringIndex);
								return;
							}
							case "b":
								// Only "1" and "0" are booleans. Any other text becomes #N/A.
								if (value == "1")
								{
									this.parent.owner.Values().SetLogical(this.row, this.column, true);
								}
								else if (value == "0")
								{
									this.parent.owner.Values().SetLogical(this.row, this.column, false);
								}
								else
								{
									this.parent.owner.Values().SetError(this.row, this.column, ValueError.NA);
								}
								return;
							case "e":
							{
								// V4 parses the text through its reader's text cursor (sg_읎.죜); V1's TextCursor
								// reads an error text the same way. Error text that does not parse becomes #N/A.
								TextCursor errorText = new TextCursor(this.parent.owner.owner.GetCulture(), value);
								ValueError error;
								if (!errorText.TryParseError(out error))
								{
									error = ValueError.NA;
								}
								this.parent.owner.Values().SetError(this.row, this.column, error);
								return;
							}
							default:
								reader.ThrowCorrupt();
								return;
							}
						}
					}
					else
					{
						((XmlPartReader)reader).SkipIgnorable();
					}
				}
			}
		}

		private sealed class xt
		{
			public StyleElementReader dul;

			public FormulaCore.AreaReferencePtg Link;

			public List<FormulaCore.AreaReferencePtg.AreaEndPtg> Sheets;

			internal void ReadSheetName()
			{
				if (this.dul.LocalName() == "sheetName")
				{
					// The index is the list count, so it always matches the position in the
					// list.
					FormulaCore.AreaReferencePtg.AreaEndPtg item = new FormulaCore.AreaReferencePtg.AreaEndPtg(this.Link, this.dul.ReadAttribute("val"), this.Sheets.Count);
					this.Sheets.Add(item);
					return;
				}
				((XmlPartReader)this.dul).SkipIgnorable();
			}
		}

		private sealed class xu
		{
			public StyleElementReader dum;

			public FormulaCore.AreaReferencePtg Link;

			internal void ReadSheetData()
			{
				if (this.dum.LocalName() == "sheetData")
				{
					int index;
					// sheetId must lie in 0..GetSheetCount()-1, or the file is corrupt.
					if (!this.dum.TryGetIntAttribute("sheetId", out index) || index < 0 || index >= this.Link.GetSheetCount())
					{
						this.dum.ThrowCorrupt();
					}
					this.Link.GetSheet(index).ReadSheetData(this.dum);
					return;
				}
				((XmlPartReader)this.dum).SkipIgnorable();
			}
		}
	}
}
