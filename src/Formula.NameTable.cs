using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

internal partial class FormulaCore
{
	internal sealed partial class ExternalName : SharedItem<FormulaCore.ExternalName, FormulaCore.ExternalName.NameTable2>, IBaseEquatable<FormulaCore.ExternalName>
	{
		[DefaultMember("Item")]
		internal sealed partial class NameTable2 : SharedItem<FormulaCore.ExternalName, FormulaCore.ExternalName.NameTable2>.Pool
		{
			private int dhy;

			internal readonly FormulaCore.AreaReferencePtg dhz;

			internal NameTable2(FormulaCore.AreaReferencePtg link)
				: base(link.GetWorkbook(), 0)
			{
				dhz = link;
				this.AllowDuplicates = true;
			}

			internal FormulaCore.ExternalName GetByIndex(BiffStreamBase reader, int index)
			{
				// An out-of-range index goes through reader.OnCorruptData() before the lookup. The collection's
				// items start at offset dhy in the shared list.
				if (index < 0 || dhy + index >= reader.Cache.NameList.Count)
				{
					reader.OnCorruptData();
				}
				return reader.Cache.NameList[dhy + index];
			}

			internal FormulaCore.ExternalName Find(int sheetIndex, TextCursor name)
			{
				FormulaCore.ExternalName A_2 = this.TakeSpare();
				name.CopyTo(ref A_2.dht);
				A_2.dhu = sheetIndex;
				// First try the name scoped to the given sheet, then fall back to the unscoped
				// (-1) entry. The probe item is released afterwards in either case.
				FormulaCore.ExternalName item = this[A_2];
				if (item == null && sheetIndex != -1)
				{
					A_2.dhu = -1;
					item = this[A_2];
				}
				this.ReturnSpare(A_2);
				return item;
			}

			internal override FormulaCore.ExternalName CreateItem()
			{
				return new FormulaCore.ExternalName(this);
			}

			/// <summary>
			/// An ExternName record of the link's SupBook (V4's read, called by the .xls globals
			/// reader): the name's flags, sheet, text and, for a workbook link, its formula.
			/// </summary>
			internal void ReadExternName(BiffRecordStream reader)
			{
				// The offset is recorded only when the first item is read. It marks where this
				// collection's items begin in the shared list.
				if (this.Count == 0)
				{
					dhy = reader.Cache.NameList.Count;
				}
				FormulaCore.ExternalName.NameFlags uf = (FormulaCore.ExternalName.NameFlags) reader.ReadUInt16();
				// The file stores the sheet 1-based, with 0 for none. Subtracting 1 gives the -1
				// "no sheet" value.
				int sheetIndex = reader.ReadUInt16() - 1;
				reader.Skip(2);
				int nameLength = reader.ReadByte();
				int nameOptions = reader.ReadByte();
				FormulaCore.Formula2 ur = null;
				FormulaCore.ExternalName item = this.TakeSpare();
				reader.ReadStringChars(nameLength, nameOptions, ref item.dht);
				this.GetCulture().ExpandBuiltInName(ref item.dht);
				byte[] bytes = null;
				if (reader.RemainingLength() > 0)
				{
					// A formula that is not kept is still skipped by its length. Otherwise the
					// reader would be misaligned for the next record.
					if (!this.dhz.IsDdeOrOleLink())
					{
						int formulaLength = reader.ReadUInt16();
						if (formulaLength > 0)
						{
							if (reader.Workbook.SaveLinkValues || this.dhz.IsAddIn())
							{
								ur = reader.Document.calcEngine.ParseFormula(formulaLength, reader, item, false, true, FormulaScope.Default, null, true, false, false, false);
							}
							else
							{
								reader.Skip(formulaLength);
							}
						}
					}
					else
					{
						// When the link is not of this kind, the rest of the record is kept as raw
						// bytes so it can be written back unchanged.
						bytes = reader.ReadBytes(reader.RemainingLength());
					}
				}
				item.SetData(sheetIndex, ur, uf, bytes);
				if (!this.dhz.IsDdeOrOleLink())
				{
					TextCursor parser = new TextCursor(this.GetWorkbookSet().GetLocale(), item.dht);
					CellAddress reference;
					// A name that reads as an A1 reference would be confused with a cell address.
					// A '_' is put at index 0 to prevent this.
					if (parser.TryParseCell(0, 0, out reference, SpreadsheetGear.ReferenceStyle.A1))
					{
						item.dht.SetChar(0, '_');
					}
				}
				item = this.Intern(item);
				reader.Cache.NameList.AddAndReference(item);
			}

			internal void ReadDdeItems(StyleElementReader reader)
			{
				reader.ReadChildren(new SimpleCallback(delegate
				{
					if (reader.LocalName() == "ddeItems")
					{
						reader.ReadElement(new SimpleCallback(delegate
						{
							if (reader.LocalName() == "ddeItem")
							{
								FormulaCore.ExternalName item = this.TakeSpare();
								item.ReadDdeItem(reader);
								item = this.Intern(item);
								reader.GetPackage().StyleTables.NameList.AddAndReference(item);
								this.GetContext().EndParse();
								return;
							}
							((XmlPartReader)reader).SkipIgnorable();
						}));
						return;
					}
					((XmlPartReader)reader).SkipIgnorable();
				}));
			}

			internal void WriteDdeItems(XmlPartWriter writer)
			{
				writer.WriteStartElement("ddeItems");
				this.ForEachOrdered(delegate(FormulaCore.ExternalName xk)
				{
					xk.WriteDdeItem(writer);
				});
				writer.WriteEndElement();
			}

			internal void ReadOleItems(StyleElementReader reader)
			{
				reader.ReadChildren(new SimpleCallback(delegate
				{
					if (reader.LocalName() == "oleItems")
					{
						reader.ReadElement(new SimpleCallback(delegate
						{
							if (reader.LocalName() == "oleItem")
							{
								FormulaCore.ExternalName item = this.TakeSpare();
								item.ReadOleItem(reader);
								item = this.Intern(item);
								reader.GetPackage().StyleTables.NameList.AddAndReference(item);
								this.GetContext().EndParse();
								return;
							}
							((XmlPartReader)reader).SkipIgnorable();
						}));
						return;
					}
					((XmlPartReader)reader).SkipIgnorable();
				}));
			}

			internal void WriteOleItems(XmlPartWriter writer)
			{
				writer.WriteStartElement("oleItems");
				this.ForEachOrdered(delegate(FormulaCore.ExternalName xk)
				{
					xk.WriteOleItem(writer);
				});
				writer.WriteEndElement();
			}

			internal void ReadDefinedNames(StyleElementReader reader)
			{
				// The owning link is set only for the duration of the read, so items can resolve
				// against it. It is then cleared again.
				this.GetWorkbookSet().SetCurrentAreaReference(dhz);
				reader.ReadElement(new SimpleCallback(delegate
				{
					if (reader.LocalName() == "definedName")
					{
						FormulaCore.ExternalName item = this.TakeSpare();
						item.ReadDefinedName(reader);
						item = this.Intern(item);
						reader.GetPackage().StyleTables.NameList.AddAndReference(item);
						this.GetContext().EndParse();
						return;
					}
					((XmlPartReader)reader).SkipIgnorable();
				}));
				this.GetWorkbookSet().SetCurrentAreaReference((FormulaCore.AreaReferencePtg) null);
			}

			internal void WriteDefinedNames(XmlPartWriter writer)
			{
				if (this.Count != 0)
				{
					this.GetWorkbookSet().SetCurrentAreaReference(dhz);
					writer.WriteStartElement("definedNames");
					this.ForEachOrdered(delegate(FormulaCore.ExternalName xk)
					{
						xk.WriteDefinedName(writer);
					});
					writer.WriteEndElement();
					this.GetWorkbookSet().SetCurrentAreaReference((FormulaCore.AreaReferencePtg) null);
				}
			}

			internal void RebindAll()
			{
				this.ForEachUnordered(delegate(FormulaCore.ExternalName xk)
				{
					xk.Rebind(true);
				});
			}

			internal void RebindAllIfSource(Workbook source)
			{
				this.ForEachUnordered(delegate(FormulaCore.ExternalName xk)
				{
					xk.RebindIfSource(source);
				});
			}

			internal FormulaCore.ExternalName GetOrAdd(int sheetIndex, TextCursor name, string nameText, FormulaCore.Formula2 formula, FormulaCore.DefinedName target, FormulaCore.ExternalName.NameFlags flags)
			{
				FormulaCore.ExternalName item = this.TakeSpare();
				if (nameText != null)
				{
					item.dht.식(nameText);
				}
				else
				{
					name.CopyTo(ref item.dht);
				}
				item.SetData(sheetIndex, formula, flags, null);
				item = this.Intern(item);
				// An existing entry is rebound unless it is already bound to this same target.
				if (item.GetRefCount() != 0 && (object) item.dhr == (object) target)
					return item;
				item.Rebind(false);
				return item;
			}
		}

		private FormulaCore.ExternalName.NameFlags dhp;

		private bool dhq;

		private FormulaCore.DefinedName dhr;

		private int dhs;

		private EscapedNameBuffer dht;

		private int dhu;

		private FormulaCore.Formula2 dhv;

		private int dhw;

		private byte[] dhx;

		bool IBaseEquatable<FormulaCore.ExternalName>.BaseEquals(FormulaCore.ExternalName other)
		{
			return NameEquals(other);
		}

		internal ExternalName(FormulaCore.ExternalName.NameTable2 pool)
			: base(pool)
		{
			dhs = -1;
			dht = EscapedNameBuffer.EmptyValue;
		}

		internal SpreadsheetGear.CustomFunctions.Function GetFunction()
		{
			return this.GetWorkbookSet().calcEngine.FindFunction(GetNameText(true));
		}

		internal bool IsGuardClaimed()
		{
			return dhs >= 0;
		}

		internal string GetNameText(bool keepPrefix)
		{
			// The argument picks between the full text and the text from offset 6. The offset form
			// is only used when the name has the _xlfn. prefix.
			int offset = (keepPrefix || !dht.HasFutureFunctionPrefix()) ? 0 : 6;
			return dht.Substring(offset, dht.GetLength() - offset);
		}

		internal FormulaCore.DefinedName GetTarget()
		{
			return dhr;
		}

		internal FormulaCore.AreaReferencePtg GetLink()
		{
			return this.GetPool().dhz;
		}

		internal bool IsDdeOrOleLink()
		{
			return this.GetLink().IsDdeOrOleLink();
		}

		internal FormulaCore.Formula2 GetFormula()
		{
			return dhv;
		}

		internal FormulaCore.矌 GetNodeFlags()
		{
			if (dhr != null)
			{
				return dhr.ᠯ();
			}
			if (dhv != null)
			{
				// 矌 is V4's name of NodeFlags (same bits: V4's flag tests in sg__.4.9.cs and its function
				// nodes' 쩪 | 쿛 = V1's 16512), 쿛() its GetFlags(); the two high V1 bits do not fit in 矌.
				return (FormulaCore.矌)(ushort)dhv.GetFlags();
			}
			return FormulaCore.矌.쐲;
		}

		internal override FormulaCore.ExternalName GetSelf()
		{
			return this;
		}

		internal override void OnFirstReference()
		{
			this.GetLink().AddReference();
			if (dhv != null)
			{
				dhv.AddUse();
			}
		}

		internal EscapedNameBuffer GetNameBuffer()
		{
			return dht;
		}

		internal void AppendNameText(ref EscapedNameBuffer text, bool keepPrefix)
		{
			if (keepPrefix || !dht.HasFutureFunctionPrefix())
			{
				text.SetText(ref dht);
			}
			else
			{
				text.SetText(dht.Substring(6, dht.GetLength() - 6));
			}
		}

		internal int GetSheetIndex()
		{
			return dhu;
		}

		internal FormulaCore.Formula2.qw 쐲(ref CalcEngine.CalcContext state, int index, FormulaCore.PrepareMode mode, bool force)
		{
			if (dhr != null)
			{
				return dhr.CheckDependencies(ref state, index, mode, force);
			}
			if (dhv != null && state.EnterVisit((object) dhv))
			{
				FormulaCore.Formula2.qw result = dhv.Prepare(ref state, index, mode, force);
				state.ExitVisit((object) dhv);
				return result;
			}
			return FormulaCore.Formula2.qw.쀉 | FormulaCore.Formula2.qw.삾;
		}

		internal override void Reset()
		{
			base.Reset();
			dhr = null;
			dht = EscapedNameBuffer.EmptyValue;
			dhv = null;
			dhp = FormulaCore.ExternalName.NameFlags.None;
			dhq = false;
			dhu = 0;
		}

		internal override void CopyFrom(FormulaCore.ExternalName source)
		{
			this.SetData(ref source.dht, source.dhu, source.dhv, source.dhp, (source.dhx == null ? null : (byte[])source.dhx.Clone()) /* V4 sg_㣕.쐲: a copy of the kept record bytes (guess) */);
		}

		internal void SetData(ref EscapedNameBuffer name, int sheetIndex, FormulaCore.Formula2 formula, FormulaCore.ExternalName.NameFlags flags, byte[] data)
		{
			dht = new EscapedNameBuffer(ref name);
			this.SetData(sheetIndex, formula, flags, data);
		}

		internal void SetData(int sheetIndex, FormulaCore.Formula2 formula, FormulaCore.ExternalName.NameFlags flags, byte[] data)
		{
			dhp = flags;
			dhu = sheetIndex;
			dhv = formula;
			dhx = data;
			this.MarkModified();
		}

		internal FormulaCore.矌 춆()
		{
			Rebind(false);
			return this.GetNodeFlags();
		}

		internal FormulaCore.ExternSheetEntry GetExternSheetEntry(Workbook workbook, int firstIndex, int lastIndex)
		{
			FormulaCore.AreaReferencePtg owner = this.GetLink();
			FormulaCore.AreaReferencePtg.AreaEndPtg first = null;
			FormulaCore.AreaReferencePtg.AreaEndPtg last = null;
			if (firstIndex >= 0 && lastIndex >= 0)
			{
				first = owner.GetSheet(firstIndex);
				last = owner.GetSheet(lastIndex);
			}
			return workbook.GetSheetReferences().GetEntry(owner, first, last, false);
		}

		internal override void OnLastRelease()
		{
			dht = EscapedNameBuffer.EmptyValue;
			if (dhv != null)
			{
				dhv.ReleaseUse(this.GetLink().GetContext());
			}
			this.GetLink().Release();
		}

		internal void RebindIfSource(Workbook source)
		{
			if (dhr != null && (object) dhr.千() == (object) source)
			{
				Rebind(true);
			}
		}

		internal void Rebind(bool calculate)
		{
			FormulaCore.ExternalName.NameTable2 collection = this.GetPool();
			CalcEngine calc = collection.GetWorkbookSet().calcEngine;
			FormulaCore.AreaReferencePtg link = collection.dhz;
			Workbook source = link.GetOpenBook();
			FormulaCore.DefinedName target = null;
			int sheet = dhu;
			FormulaCore.Formula2 formula = dhv;
			// Rebinding first tries a name on the recorded sheet, then a workbook-level name. On
			// the fallback the sheet becomes -1.
			if (source != null && !link.IsAddIn())
			{
				if (sheet >= 0 && sheet < source.GetSheetCountInternal())
				{
					target = source.GetDefinedNamesInternal().Find(dht, source.GetSheet(sheet), true);
				}
				else
				{
					sheet = -1;
				}
				if (target == null)
				{
					target = source.GetDefinedNamesInternal().Find(dht, (Worksheet) null, true);
					if (target != null)
					{
						sheet = -1;
					}
				}
				// Without a resolved target, or with link values not saved, no cached formula is
				// kept.
				if (target == null || !this.GetWorkbook().SaveLinkValues)
				{
					formula = null;
				}
			}
			// The state is only touched on a real change, which avoids needless recalculation.
			if ((object) target != (object) dhr || sheet != dhu || (object) formula != (object) dhv)
			{
				bool recalculate = false;
				FormulaCore.矌 previousKind = this.GetNodeFlags();
				uint state = this.DetachReferences();
				if ((object) target != (object) dhr)
				{
					if (target != null && this.GetWorkbook().SaveLinkValues)
					{
						bool savedFlag = calc.ExitSuppressingStaleRepairNow();
						formula = null;
						FormulaCore.Formula2 sourceFormula = target.ᝨ();
						if (sourceFormula != null)
						{
							// The source name's formula is copied into this workbook's context.
							// When no copy results, a #REF! formula is used instead.
							FormulaCore.CopyContext copier = new FormulaCore.CopyContext(source.GetSheet(0), collection.dhz.GetWorkbook().GetSheet(0), false, default(GridRect), default(GridRect), false, false);
							recalculate = calc.Position.Count() == 0 && state != 0u;
							copier.SetExtraOption(true);
							formula = copier.CopyFormula(sourceFormula, 0, 0, 0, 0, FormulaScope.Default, (Worksheet) null, false);
						}
						if (formula == null)
						{
							formula = calc.Intern((FormulaCore.Formula2) calc.GetErrorValue(SpreadsheetGear.ValueError.Ref));
						}
						// This restores the calc flag that was saved before the copy.
						calc.EnterSuppressingStaleRepairNow(savedFlag);
					}
					dhr = target;
				}
				if ((object) formula != (object) dhv)
				{
					// Formulas are attached or detached only while state is nonzero.
					if (state != 0u)
					{
						if (formula != null)
						{
							formula.AddUse();
						}
						if (dhv != null)
						{
							dhv.ReleaseUse(this.GetWorkbookSet().calcEngine);
						}
					}
					dhv = formula;
				}
				dhu = sheet;
				base.RestoreReferences(state);
				if (calculate && state != 0u)
				{
					// V4: 壔.뽔(kind), calc.훚(), calc.ᠯ() (no V1 file declares them). As 另.SetFormula does
					// when a name's formula changes (guess): a formula that was volatile (the flag test of
					// Formula2.IsVolatile, 矌 being NodeFlags) marks the engine dirty, then what is pending is
					// calculated (CalculatePending: formulas entered since the last calculation too).
					if (((FormulaCore.NodeFlags)previousKind & (FormulaCore.NodeFlags.쀉 | FormulaCore.NodeFlags.삾 | FormulaCore.NodeFlags.셳 | FormulaCore.NodeFlags.쪤)) != 0)
					{
						calc.MarkDirty();
					}
					calc.CalculatePending(false);
				}
				if (recalculate)
				{
					calc.EndParse();
				}
			}
		}

		/// <summary>
		/// The hash covers the same fields as the equality test below, the name and the sheet.
		/// </summary>
		public override int GetHashCode()
		{
			return HashHelper.Combine(HashHelper.HashFolded(dht.GetChars(), 1, dht.GetLength()), dhu);
		}

		internal bool NameEquals(FormulaCore.ExternalName other)
		{
			return this.GetCulture().NameBuffersEqual(ref dht, ref other.dht) && dhu == other.dhu;
		}

		/// <summary>
		/// The live name this one is bound to hands its values to the collecting function, as a
		/// name of this workbook does (a 3-D or union reference each of its areas); false when
		/// none is bound, and the caller takes the name's value.
		/// </summary>
		internal bool CollectValues(ref CalcEngine.CalcContext state)
		{
			if (dhr != null)
			{
				dhr.CollectValues(ref state);
				return true;
			}
			return false;
		}

		internal void Evaluate(ref CalcEngine.CalcContext state, FormulaCore.FormulaResult result)
		{
			if (dhr != null)
			{
				dhr.Calc(ref state, result);
				return;
			}
			bool flag;
			int num2;
			// dhs guards against re-entry through a circular name. When the guard refuses, the
			// error value is returned.
			if (dhv != null && state.TryMarkVisited((object) this, ref dhs, out flag, out num2))
			{
				// V4 ꊍ: the formula evaluated into the target, as 另.쐲(ref ctx, 凇) does with Calc.
				dhv.Calc(ref state, result);
				state.UnmarkVisited((object) this, ref dhs, flag, num2);
				return;
			}
			((FormulaCore.CalcValue) result).SetError(ref state, this.GetUnresolvedError());
		}

		/// <summary>
		/// An unresolved name gives #NAME?. For a link where 죜() holds, it gives #REF! instead.
		/// </summary>
		private SpreadsheetGear.ValueError GetUnresolvedError()
		{
			if (!this.IsDdeOrOleLink())
			{
				return SpreadsheetGear.ValueError.Name;
			}
			return SpreadsheetGear.ValueError.Ref;
		}

#if CALC_UNCALLED_READABLE
		// Uncalled (no 䭥.쓹(ref ctx, 凇) call anywhere); V4 镖 on Formula2 is declared by no build.
		internal void 쓹(ref CalcEngine.CalcContext A_0, 壔.凇 A_1)
		{
			if (dhr != null)
			{
				dhr.쐲(ref A_0, A_1);
				return;
			}
			bool flag;
			int num2;
			if (dhv != null && A_0.TryMarkVisited((object) this, ref dhs, out flag, out num2))
			{
				dhv.镖(ref A_0, A_1);
				A_0.UnmarkVisited((object) this, ref dhs, flag, num2);
				return;
			}
			((壔.匬) A_1).SetError(ref A_0, this.엀());
		}
#endif

		internal void 쐲(ref CalcEngine.CalcContext state)
		{
			if (dhr != null)
			{
				dhr.엀(ref state);
				return;
			}
			if (dhv != null && this.TryClaimGuard())
			{
				dhw = state.NodeCount();
				dhv.ScheduleEvaluation(ref state);
				return;
			}
			if (this.IsGuardClaimed() && dhw > 0 && dhw == state.NodeCount())
			{
				dhw = 0;
				this.ReleaseGuard();
				state.PopToken();
			}
			else
			{
				state.PopToken();
				state.PushSlot();
				((FormulaCore.CalcValue) state.ActiveSegment).SetError(ref state, this.GetUnresolvedError());
			}
		}

		internal void ReleaseGuard()
		{
			dhs = -1;
		}

		/// <summary>
		/// This claims the guard once. It returns false if evaluation is already in progress (dhs
		/// is not -1).
		/// </summary>
		internal bool TryClaimGuard()
		{
			if (dhs != -1)
			{
				return false;
			}
			dhs = 0;
			return true;
		}

#if CALC_UNCALLED_READABLE
		// Uncalled (no 䭥.쓹(ref ctx) call anywhere); V4 羒 on Formula2 is declared by no build.
		internal void 쓹(ref CalcEngine.CalcContext A_0)
		{
			if (dhv != null && this.켔())
			{
				dhv.羒(ref A_0);
				this.칍();
			}
		}
#endif

		internal void CreateNameCursor(out TextCursor cursor)
		{
			cursor = new TextCursor(this.GetWorkbookSet().GetLocale(), dht);
		}

		internal void ReadDdeItem(StyleElementReader reader)
		{
			FormulaCore.ExternalName.ug ug = new FormulaCore.ExternalName.ug();
			ug.dil = reader;
			ug.dim = this;
			dhp = FormulaCore.ExternalName.NameFlags.ClipboardFormat;
			ug.dil.ForEachAttribute(new SimpleCallback(ug.ReadAttribute));
			ug.dil.ReadChildren(new SimpleCallback(ug.ReadChild));
			this.MarkModified();
		}

		internal void ReadOleItem(StyleElementReader reader)
		{
			FormulaCore.ExternalName.uh uh = new FormulaCore.ExternalName.uh();
			uh.din = reader;
			uh.Item = this;
			dhp = FormulaCore.ExternalName.NameFlags.OleLink;
			uh.din.ForEachAttribute(new SimpleCallback(uh.ReadAttribute));
			uh.din.ReadNoChildren();
			this.MarkModified();
		}

		internal void ReadDefinedName(StyleElementReader reader)
		{
			FormulaCore.ExternalName.ui ui = new FormulaCore.ExternalName.ui();
			ui.dio = reader;
			ui.Item = this;
			ui.욇 = this.GetWorkbookSet();
			ui.욇.formulaBuffer.SetLength(0);
			ui.SheetId = -1;
			ui.dio.ForEachAttribute(new SimpleCallback(ui.ReadAttribute));
			FormulaCore.Formula2 ur = null;
			if (ui.욇.formulaBuffer.Length() != 0)
			{
				TextCursor parser = new TextCursor(ui.dio.GetDefaultMode(), ui.욇.formulaBuffer);
				CalcEngine fab = ui.욇.calcEngine;
				parser.Skip('=');
				ur = fab.Parse(ref parser, this.GetWorkbook().GetSheet(0), 0, 0, FormulaScope.Default, SpreadsheetGear.ReferenceStyle.A1, null, (CalcEngine.FormulaParser.ExecState) 2, false, true, false, false);
			}
			this.SetData(ui.SheetId, ur, (FormulaCore.ExternalName.NameFlags) 0, null);
		}

		internal void WriteDdeItem(XmlPartWriter writer)
		{
			writer.WriteStartElement("ddeItem");
			writer.WriteTextAttribute("name", ref dht);
			if ((dhp & FormulaCore.ExternalName.NameFlags.Ole) != 0)
			{
				writer.WriteBoolAttribute("ole", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.Advise) != 0)
			{
				writer.WriteBoolAttribute("advise", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.PreferPicture) != 0)
			{
				writer.WriteBoolAttribute("preferPic", true);
			}
			writer.WriteEndElement();
		}

		internal void WriteOleItem(XmlPartWriter writer)
		{
			writer.WriteStartElement("oleItem");
			writer.WriteTextAttribute("name", ref dht);
			if (dhq)
			{
				writer.WriteBoolAttribute("icon", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.Advise) != 0)
			{
				writer.WriteBoolAttribute("advise", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.PreferPicture) != 0)
			{
				writer.WriteBoolAttribute("preferPic", true);
			}
			writer.WriteEndElement();
		}

		internal void WriteDefinedName(XmlPartWriter writer)
		{
			writer.WriteStartElement("definedName");
			writer.WriteTextAttribute("name", ref dht);
			if (dhv is FormulaCore.ExternalReference || dhv is FormulaCore.ExternalAreaReferenceNode)
			{
				if (this.GetWorkbook().SaveLinkValues)
				{
					꼖 book = this.GetWorkbookSet();
					book.formulaBuffer.SetLength(0);
					book.formulaBuffer.Append('=');
					book.calcEngine.WriteFormula(ref book.calcEngine.GetFrame().state, this.GetWorkbook().GetSheet(0), 0, 0, dhv, SpreadsheetGear.ReferenceStyle.A1, ref book.formulaBuffer);
					writer.WriteTextAttribute("refersTo", ref book.formulaBuffer);
				}
			}
			if (dhu >= 0 && dhu < this.GetLink().GetSheetCount())
			{
				writer.WriteIntAttribute("sheetId", dhu);
			}
			writer.WriteEndElement();
		}

		internal void WriteExternName(BiffRecordStream writer, int index)
		{
			((IndexedItem<FormulaCore.ExternalName>)this).SetSlotIndex(index);
			writer.BeginRecord(BiffRecordStream.RecordType.ExternName);
			writer.WriteUInt16((int) dhp);
			// This writes the sheet 1-based, with 0 meaning no sheet or out of range, mirroring
			// the read above.
			writer.WriteUInt16((dhu >= 0 && dhu < this.GetLink().GetSheetCount()) ? (dhu + 1) : 0);
			writer.WriteZeros(2);
			writer.TextBuilder.SetText(ref dht);
			int builtInIndex = this.GetCulture().IndexOfBuiltInName(ref writer.TextBuilder);
			// A built-in name is written as a single character holding its index instead of its
			// text.
			if (builtInIndex >= 0)
			{
				writer.TextBuilder.SetLength(1);
				writer.TextBuilder.SetChar(0, (char) builtInIndex);
			}
			int length = writer.TextBuilder.CharCount();
			int wide = writer.TextBuilder.IsAllocated() ? 0 : 1;
			writer.WriteByte(length);
			writer.WriteByte(wide);
			writer.WriteStringChars(ref writer.TextBuilder, length, wide);
			if (dhv is FormulaCore.ExternalReference || dhv is FormulaCore.ExternalAreaReferenceNode)
			{
				if (this.GetWorkbook().SaveLinkValues)
				{
					CalcEngine fab = writer.Document.calcEngine;
					FormulaCore.FormulaTokens.TokenWriter head;
					FormulaCore.FormulaTokens.TokenWriter tail;
					writer.Document.calcEngine.Compile(dhv, true, false, out head, out tail);
					writer.WriteUInt16(head.GetLength());
					writer.Write(head.GetBuffer(), 0, head.GetLength());
					if (tail.GetLength() != 0)
					{
						writer.Write(tail.GetBuffer(), 0, tail.GetLength());
					}
				}
			}
			else if (!this.IsDdeOrOleLink())
			{
				writer.WriteUInt16(0);
			}
			else if (dhx != null)
			{
				writer.Write(dhx);
			}
			writer.EndRecord();
		}

		[SpecialName]
		internal FormulaCore.ExternalName.NameFlags GetNameFlags()
		{
			return dhp;
		}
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
}
