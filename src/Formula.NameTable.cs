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

			internal NameTable2(FormulaCore.AreaReferencePtg A_0)
				: base(A_0.GetWorkbook(), 0)
			{
				dhz = A_0;
				this.AllowDuplicates = true;
			}

			internal FormulaCore.ExternalName GetByIndex(BiffStreamBase A_0, int A_1)
			{
				// An out-of-range index goes through A_0.OnCorruptData() before the lookup. The collection's
				// items start at offset dhy in the shared list.
				if (A_1 < 0 || dhy + A_1 >= A_0.Cache.NameList.Count)
				{
					A_0.OnCorruptData();
				}
				return A_0.Cache.NameList[dhy + A_1];
			}

			internal FormulaCore.ExternalName Find(int A_0, TextCursor A_1)
			{
				FormulaCore.ExternalName A_2 = this.TakeSpare();
				A_1.CopyTo(ref A_2.dht);
				A_2.dhu = A_0;
				// First try the name scoped to the given sheet, then fall back to the unscoped
				// (-1) entry. The probe item is released afterwards in either case.
				FormulaCore.ExternalName item = this[A_2];
				if (item == null && A_0 != -1)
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
			internal void ReadExternName(BiffRecordStream A_0)
			{
				// The offset is recorded only when the first item is read. It marks where this
				// collection's items begin in the shared list.
				if (this.Count == 0)
				{
					dhy = A_0.Cache.NameList.Count;
				}
				FormulaCore.ExternalName.NameFlags uf = (FormulaCore.ExternalName.NameFlags) A_0.ReadUInt16();
				// The file stores the sheet 1-based, with 0 for none. Subtracting 1 gives the -1
				// "no sheet" value.
				int sheetIndex = A_0.ReadUInt16() - 1;
				A_0.Skip(2);
				int nameLength = A_0.ReadByte();
				int nameOptions = A_0.ReadByte();
				FormulaCore.Formula2 ur = null;
				FormulaCore.ExternalName item = this.TakeSpare();
				A_0.ReadStringChars(nameLength, nameOptions, ref item.dht);
				this.GetCulture().ExpandBuiltInName(ref item.dht);
				byte[] bytes = null;
				if (A_0.RemainingLength() > 0)
				{
					// A formula that is not kept is still skipped by its length. Otherwise the
					// reader would be misaligned for the next record.
					if (!this.dhz.IsDdeOrOleLink())
					{
						int formulaLength = A_0.ReadUInt16();
						if (formulaLength > 0)
						{
							if (A_0.Workbook.SaveLinkValues || this.dhz.IsAddIn())
							{
								ur = A_0.Document.calcEngine.ParseFormula(formulaLength, A_0, item, false, true, FormulaScope.Default, null, true, false, false, false);
							}
							else
							{
								A_0.Skip(formulaLength);
							}
						}
					}
					else
					{
						// When the link is not of this kind, the rest of the record is kept as raw
						// bytes so it can be written back unchanged.
						bytes = A_0.ReadBytes(A_0.RemainingLength());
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
				A_0.Cache.NameList.AddAndReference(item);
			}

			internal void ReadDdeItems(StyleElementReader A_0)
			{
				A_0.ReadChildren(new SimpleCallback(delegate
				{
					if (A_0.LocalName() == "ddeItems")
					{
						A_0.ReadElement(new SimpleCallback(delegate
						{
							if (A_0.LocalName() == "ddeItem")
							{
								FormulaCore.ExternalName item = this.TakeSpare();
								item.ReadDdeItem(A_0);
								item = this.Intern(item);
								A_0.GetPackage().StyleTables.NameList.AddAndReference(item);
								this.GetContext().EndParse();
								return;
							}
							((XmlPartReader)A_0).SkipIgnorable();
						}));
						return;
					}
					((XmlPartReader)A_0).SkipIgnorable();
				}));
			}

			internal void WriteDdeItems(XmlPartWriter A_0)
			{
				A_0.WriteStartElement("ddeItems");
				this.ForEachOrdered(delegate(FormulaCore.ExternalName xk)
				{
					xk.WriteDdeItem(A_0);
				});
				A_0.WriteEndElement();
			}

			internal void ReadOleItems(StyleElementReader A_0)
			{
				A_0.ReadChildren(new SimpleCallback(delegate
				{
					if (A_0.LocalName() == "oleItems")
					{
						A_0.ReadElement(new SimpleCallback(delegate
						{
							if (A_0.LocalName() == "oleItem")
							{
								FormulaCore.ExternalName item = this.TakeSpare();
								item.ReadOleItem(A_0);
								item = this.Intern(item);
								A_0.GetPackage().StyleTables.NameList.AddAndReference(item);
								this.GetContext().EndParse();
								return;
							}
							((XmlPartReader)A_0).SkipIgnorable();
						}));
						return;
					}
					((XmlPartReader)A_0).SkipIgnorable();
				}));
			}

			internal void WriteOleItems(XmlPartWriter A_0)
			{
				A_0.WriteStartElement("oleItems");
				this.ForEachOrdered(delegate(FormulaCore.ExternalName xk)
				{
					xk.WriteOleItem(A_0);
				});
				A_0.WriteEndElement();
			}

			internal void ReadDefinedNames(StyleElementReader A_0)
			{
				// The owning link is set only for the duration of the read, so items can resolve
				// against it. It is then cleared again.
				this.GetWorkbookSet().SetCurrentAreaReference(dhz);
				A_0.ReadElement(new SimpleCallback(delegate
				{
					if (A_0.LocalName() == "definedName")
					{
						FormulaCore.ExternalName item = this.TakeSpare();
						item.ReadDefinedName(A_0);
						item = this.Intern(item);
						A_0.GetPackage().StyleTables.NameList.AddAndReference(item);
						this.GetContext().EndParse();
						return;
					}
					((XmlPartReader)A_0).SkipIgnorable();
				}));
				this.GetWorkbookSet().SetCurrentAreaReference((FormulaCore.AreaReferencePtg) null);
			}

			internal void WriteDefinedNames(XmlPartWriter A_0)
			{
				if (this.Count != 0)
				{
					this.GetWorkbookSet().SetCurrentAreaReference(dhz);
					A_0.WriteStartElement("definedNames");
					this.ForEachOrdered(delegate(FormulaCore.ExternalName xk)
					{
						xk.WriteDefinedName(A_0);
					});
					A_0.WriteEndElement();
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

			internal void RebindAllIfSource(Workbook A_0)
			{
				this.ForEachUnordered(delegate(FormulaCore.ExternalName xk)
				{
					xk.RebindIfSource(A_0);
				});
			}

			internal FormulaCore.ExternalName GetOrAdd(int A_0, TextCursor A_1, string A_2, FormulaCore.Formula2 A_3, FormulaCore.DefinedName A_4, FormulaCore.ExternalName.NameFlags A_5)
			{
				FormulaCore.ExternalName item = this.TakeSpare();
				if (A_2 != null)
				{
					item.dht.식(A_2);
				}
				else
				{
					A_1.CopyTo(ref item.dht);
				}
				item.SetData(A_0, A_3, A_5, null);
				item = this.Intern(item);
				// An existing entry is rebound unless it is already bound to this same target.
				if (item.GetRefCount() != 0 && (object) item.dhr == (object) A_4)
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

		bool IBaseEquatable<FormulaCore.ExternalName>.BaseEquals(FormulaCore.ExternalName A_0)
		{
			return NameEquals(A_0);
		}

		internal ExternalName(FormulaCore.ExternalName.NameTable2 A_0)
			: base(A_0)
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

		internal string GetNameText(bool A_0)
		{
			// The argument picks between the full text and the text from offset 6. The offset form
			// is only used when the name has the _xlfn. prefix.
			int offset = (A_0 || !dht.HasFutureFunctionPrefix()) ? 0 : 6;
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

		internal void AppendNameText(ref EscapedNameBuffer A_0, bool A_1)
		{
			if (A_1 || !dht.HasFutureFunctionPrefix())
			{
				A_0.SetText(ref dht);
			}
			else
			{
				A_0.SetText(dht.Substring(6, dht.GetLength() - 6));
			}
		}

		internal int GetSheetIndex()
		{
			return dhu;
		}

		internal FormulaCore.Formula2.qw 쐲(ref CalcEngine.CalcContext A_0, int A_1, FormulaCore.PrepareMode A_2, bool A_3)
		{
			if (dhr != null)
			{
				return dhr.CheckDependencies(ref A_0, A_1, A_2, A_3);
			}
			if (dhv != null && A_0.EnterVisit((object) dhv))
			{
				FormulaCore.Formula2.qw result = dhv.Prepare(ref A_0, A_1, A_2, A_3);
				A_0.ExitVisit((object) dhv);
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

		internal override void CopyFrom(FormulaCore.ExternalName A_0)
		{
			this.SetData(ref A_0.dht, A_0.dhu, A_0.dhv, A_0.dhp, (A_0.dhx == null ? null : (byte[])A_0.dhx.Clone()) /* V4 sg_㣕.쐲: a copy of the kept record bytes (guess) */);
		}

		internal void SetData(ref EscapedNameBuffer A_0, int A_1, FormulaCore.Formula2 A_2, FormulaCore.ExternalName.NameFlags A_3, byte[] A_4)
		{
			dht = new EscapedNameBuffer(ref A_0);
			this.SetData(A_1, A_2, A_3, A_4);
		}

		internal void SetData(int A_0, FormulaCore.Formula2 A_1, FormulaCore.ExternalName.NameFlags A_2, byte[] A_3)
		{
			dhp = A_2;
			dhu = A_0;
			dhv = A_1;
			dhx = A_3;
			this.MarkModified();
		}

		internal FormulaCore.矌 춆()
		{
			Rebind(false);
			return this.GetNodeFlags();
		}

		internal FormulaCore.ExternSheetEntry GetExternSheetEntry(Workbook A_0, int A_1, int A_2)
		{
			FormulaCore.AreaReferencePtg owner = this.GetLink();
			FormulaCore.AreaReferencePtg.AreaEndPtg first = null;
			FormulaCore.AreaReferencePtg.AreaEndPtg last = null;
			if (A_1 >= 0 && A_2 >= 0)
			{
				first = owner.GetSheet(A_1);
				last = owner.GetSheet(A_2);
			}
			return A_0.GetPivotCachesInternal().GetEntry(owner, first, last, false);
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

		internal void RebindIfSource(Workbook A_0)
		{
			if (dhr != null && (object) dhr.千() == (object) A_0)
			{
				Rebind(true);
			}
		}

		internal void Rebind(bool A_0)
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
				if (A_0 && state != 0u)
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

		internal bool NameEquals(FormulaCore.ExternalName A_0)
		{
			return this.GetCulture().NameBuffersEqual(ref dht, ref A_0.dht) && dhu == A_0.dhu;
		}

		/// <summary>
		/// The live name this one is bound to hands its values to the collecting function, as a
		/// name of this workbook does (a 3-D or union reference each of its areas); false when
		/// none is bound, and the caller takes the name's value.
		/// </summary>
		internal bool CollectValues(ref CalcEngine.CalcContext A_0)
		{
			if (dhr != null)
			{
				dhr.CollectValues(ref A_0);
				return true;
			}
			return false;
		}

		internal void Evaluate(ref CalcEngine.CalcContext A_0, FormulaCore.FormulaResult A_1)
		{
			if (dhr != null)
			{
				dhr.Calc(ref A_0, A_1);
				return;
			}
			bool flag;
			int num2;
			// dhs guards against re-entry through a circular name. When the guard refuses, the
			// error value is returned.
			if (dhv != null && A_0.TryMarkVisited((object) this, ref dhs, out flag, out num2))
			{
				// V4 ꊍ: the formula evaluated into the target, as 另.쐲(ref ctx, 凇) does with Calc.
				dhv.Calc(ref A_0, A_1);
				A_0.UnmarkVisited((object) this, ref dhs, flag, num2);
				return;
			}
			((FormulaCore.CalcValue) A_1).SetError(ref A_0, this.GetUnresolvedError());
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

		internal void 쐲(ref CalcEngine.CalcContext A_0)
		{
			if (dhr != null)
			{
				dhr.엀(ref A_0);
				return;
			}
			if (dhv != null && this.TryClaimGuard())
			{
				dhw = A_0.NodeCount();
				dhv.ScheduleEvaluation(ref A_0);
				return;
			}
			if (this.IsGuardClaimed() && dhw > 0 && dhw == A_0.NodeCount())
			{
				dhw = 0;
				this.ReleaseGuard();
				A_0.PopToken();
			}
			else
			{
				A_0.PopToken();
				A_0.PushSlot();
				((FormulaCore.CalcValue) A_0.ActiveSegment).SetError(ref A_0, this.GetUnresolvedError());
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

		internal void CreateNameCursor(out TextCursor A_0)
		{
			A_0 = new TextCursor(this.GetWorkbookSet().GetLocale(), dht);
		}

		internal void ReadDdeItem(StyleElementReader A_0)
		{
			FormulaCore.ExternalName.ug ug = new FormulaCore.ExternalName.ug();
			ug.dil = A_0;
			ug.dim = this;
			dhp = FormulaCore.ExternalName.NameFlags.ClipboardFormat;
			ug.dil.ForEachAttribute(new SimpleCallback(ug.ReadAttribute));
			ug.dil.ReadChildren(new SimpleCallback(ug.ReadChild));
			this.MarkModified();
		}

		internal void ReadOleItem(StyleElementReader A_0)
		{
			FormulaCore.ExternalName.uh uh = new FormulaCore.ExternalName.uh();
			uh.din = A_0;
			uh.Item = this;
			dhp = FormulaCore.ExternalName.NameFlags.OleLink;
			uh.din.ForEachAttribute(new SimpleCallback(uh.ReadAttribute));
			uh.din.ReadNoChildren();
			this.MarkModified();
		}

		internal void ReadDefinedName(StyleElementReader A_0)
		{
			FormulaCore.ExternalName.ui ui = new FormulaCore.ExternalName.ui();
			ui.dio = A_0;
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

		internal void WriteDdeItem(XmlPartWriter A_0)
		{
			A_0.WriteStartElement("ddeItem");
			A_0.WriteTextAttribute("name", ref dht);
			if ((dhp & FormulaCore.ExternalName.NameFlags.Ole) != 0)
			{
				A_0.WriteBoolAttribute("ole", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.Advise) != 0)
			{
				A_0.WriteBoolAttribute("advise", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.PreferPicture) != 0)
			{
				A_0.WriteBoolAttribute("preferPic", true);
			}
			A_0.WriteEndElement();
		}

		internal void WriteOleItem(XmlPartWriter A_0)
		{
			A_0.WriteStartElement("oleItem");
			A_0.WriteTextAttribute("name", ref dht);
			if (dhq)
			{
				A_0.WriteBoolAttribute("icon", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.Advise) != 0)
			{
				A_0.WriteBoolAttribute("advise", true);
			}
			if ((dhp & FormulaCore.ExternalName.NameFlags.PreferPicture) != 0)
			{
				A_0.WriteBoolAttribute("preferPic", true);
			}
			A_0.WriteEndElement();
		}

		internal void WriteDefinedName(XmlPartWriter A_0)
		{
			A_0.WriteStartElement("definedName");
			A_0.WriteTextAttribute("name", ref dht);
			if (dhv is FormulaCore.ExternalReference || dhv is FormulaCore.ExternalAreaReferenceNode)
			{
				if (this.GetWorkbook().SaveLinkValues)
				{
					꼖 book = this.GetWorkbookSet();
					book.formulaBuffer.SetLength(0);
					book.formulaBuffer.Append('=');
					book.calcEngine.WriteFormula(ref book.calcEngine.GetFrame().state, this.GetWorkbook().GetSheet(0), 0, 0, dhv, SpreadsheetGear.ReferenceStyle.A1, ref book.formulaBuffer);
					A_0.WriteTextAttribute("refersTo", ref book.formulaBuffer);
				}
			}
			if (dhu >= 0 && dhu < this.GetLink().GetSheetCount())
			{
				A_0.WriteIntAttribute("sheetId", dhu);
			}
			A_0.WriteEndElement();
		}

		internal void WriteExternName(BiffRecordStream A_0, int A_1)
		{
			((IndexedItem<FormulaCore.ExternalName>)this).SetSlotIndex(A_1);
			A_0.BeginRecord(BiffRecordStream.RecordType.ExternName);
			A_0.WriteUInt16((int) dhp);
			// This writes the sheet 1-based, with 0 meaning no sheet or out of range, mirroring
			// the read above.
			A_0.WriteUInt16((dhu >= 0 && dhu < this.GetLink().GetSheetCount()) ? (dhu + 1) : 0);
			A_0.WriteZeros(2);
			A_0.TextBuilder.SetText(ref dht);
			int builtInIndex = this.GetCulture().IndexOfBuiltInName(ref A_0.TextBuilder);
			// A built-in name is written as a single character holding its index instead of its
			// text.
			if (builtInIndex >= 0)
			{
				A_0.TextBuilder.SetLength(1);
				A_0.TextBuilder.SetChar(0, (char) builtInIndex);
			}
			int length = A_0.TextBuilder.CharCount();
			int wide = A_0.TextBuilder.IsAllocated() ? 0 : 1;
			A_0.WriteByte(length);
			A_0.WriteByte(wide);
			A_0.WriteStringChars(ref A_0.TextBuilder, length, wide);
			if (dhv is FormulaCore.ExternalReference || dhv is FormulaCore.ExternalAreaReferenceNode)
			{
				if (this.GetWorkbook().SaveLinkValues)
				{
					CalcEngine fab = A_0.Document.calcEngine;
					FormulaCore.FormulaTokens.TokenWriter head;
					FormulaCore.FormulaTokens.TokenWriter tail;
					A_0.Document.calcEngine.Compile(dhv, true, false, out head, out tail);
					A_0.WriteUInt16(head.GetLength());
					A_0.Write(head.GetBuffer(), 0, head.GetLength());
					if (tail.GetLength() != 0)
					{
						A_0.Write(tail.GetBuffer(), 0, tail.GetLength());
					}
				}
			}
			else if (!this.IsDdeOrOleLink())
			{
				A_0.WriteUInt16(0);
			}
			else if (dhx != null)
			{
				A_0.Write(dhx);
			}
			A_0.EndRecord();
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
