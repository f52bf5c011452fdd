using System;
using System.Collections;
using System.Collections.Generic;

internal partial class Engine
{
	#region class DefinedName

	internal sealed partial class DefinedName : SharedItem<DefinedName, DefinedName.DefinedNames>, SpreadsheetGear.IName, Engine.IFormulaOwner, IMatchable<DefinedName>
	{
		#region Evaluation

		internal void Evaluate(ref FormulaParser.EvalStack stack)
		{
			if (drr != null && this.BeginEvaluation())
			{
				dru = stack.Depth();
				drr.Evaluate(ref stack);
				return;
			}
			if (this.IsEvaluating() && dru > 0 && dru == stack.Depth())
			{
				dru = 0;
				EndEvaluation();
				stack.Pop();
				return;
			}
			stack.Pop();
			stack.Reset();
			((Engine.Evaluator)stack.GetEvaluator()).PushError(ref stack, SpreadsheetGear.ValueError.Name);
		}

		internal void Adjust(Engine.Adjuster adjuster)
		{
			if (drr != null && this.BeginEvaluation())
			{
				adjuster.Begin();
				SetFormula(drr.Adjust(adjuster), true);
				EndEvaluation();
				adjuster.End();
			}
		}

		internal void Resolve(ref FormulaParser.EvalStack stack)
		{
			if (drr != null && this.BeginEvaluation())
			{
				drr.Resolve(ref stack);
				EndEvaluation();
			}
		}

		#endregion

		#region Formula text

		internal void GetFormulaText(SpreadsheetGear.ReferenceStyle style, bool absolute, ref CharBuffer text)
		{
			if (this.GetFormula() != null)
			{
				text.Append('=');
				坪 context = this.Collection().Context();
				Sheet sheet;
				if (IsLocal)
					sheet = drs;
				else if (absolute)
					sheet = this.GetWorkbook().SheetAt(0);
				else
					sheet = this.GetWorkbook().ActiveSheet();
				int row = 0;
				int column = 0;
				if (!absolute)
					GetOrigin(out row, out column);
				FormulaParser.PrintState state = context.parser.GetPrintState();
				state.settings.definedName = true;
				context.parser.Print(ref state.settings, GetPrintFlags(), row, column, this.GetFormula(), style, ref text);
				state.settings.definedName = false;
				return;
			}
			text.SetLength(0);
		}

		internal void GetKey(out KeyText result)
		{
			result = new KeyText(this.Context().GetStrings(), drq);
		}

		#endregion

		#region Set

		internal void Set(CharBuffer text, Sheet sheet, Engine.Expression expression, bool visible, bool updateBuiltIn)
		{
			drq.Assign(ref text);
			Set(sheet, expression, visible, updateBuiltIn);
		}

		internal void MarkAsFunction()
		{
			IsFunction = true;
			IsProcedure = true;
		}

		internal void Set(ref KeyText source, Sheet sheet, bool visible, bool updateBuiltIn)
		{
			source.CopyTo(ref drq);
			Set(sheet, null, visible, updateBuiltIn);
		}

		internal void Set(Sheet sheet, Engine.Expression expression, bool visible, bool updateBuiltIn)
		{
			drs = sheet;
			IsLocal = sheet != null;
			IsShown = visible;
			drn = null;
			if (updateBuiltIn)
				this.UpdateBuiltIn();
			SetFormula(expression, false);
			this.Rehash();
		}

		private void UpdateBuiltIn()
		{
			int index = this.FindBuiltInIndex();
			SetBuiltInIndex(this.FindBuiltInIndex());
			if (index >= 0)
			{
				dro |= Flags.BuiltIn;
				drq.Assign(ref this.Context().GetStrings().BuiltInNames[index]);
				return;
			}
			dro &= ~Flags.BuiltIn;
		}

		#endregion

		internal bool TryGetArea(Sheet sheet, ref Area area)
		{
			return drr != null && drr.TryGetArea(sheet, ref area);
		}

		private int FindBuiltInIndex()
		{
			return this.BuiltInTable().IndexOf(ref drq);
		}

		internal SpreadsheetGear.IRange GetRange(Sheet sheet)
		{
			if (drr != null)
			{
				FormulaParser parser = sheet.GetParser();
				int row, column;
				GetOrigin(out row, out column);
				Engine.RangeExpression range = drr as Engine.RangeExpression;
				if (range != null)
					return range.GetRange(sheet, row, column);
				Engine.CellExpression cell = drr as Engine.CellExpression;
				if (cell != null)
					return cell.GetRange(sheet, row, column);
				return parser.Evaluate(sheet, drr, row, column, false).ToRange();
			}
			return null;
		}

		#region Loading/saving

		private DefinedName Load(XmlPartReader reader)
		{
			LoadHandler handler = new LoadHandler();
			handler.Reader = reader;
			handler.Owner = this;
			drq.SetLength(0);
			drn = null;
			dro = Flags.Visible;
			handler.Reader.ReadAttributes(new XmlHandler(handler.Handle));
			this.Rehash();
			DefinedName result = this.Owner().Find(this);
			if (result == null)
				result = this;
			else
			{
				uint references = result.TakeReferences();
				result.drm = drm;
				result.drn = drn;
				result.dro = dro;
				result.drp = drp;
				result.drq = drq;
				result.drs = drs;
				result.RestoreReferences(references);
			}
			坪 context = this.Context();
			handler.Reader.ReadText(ref context.formulaText);
			if (context.formulaText.Length() != 0)
			{
				result.Lock();
				try
				{
					result.SetFormula(context.formulaText, handler.Reader.GetStrings(), true, SpreadsheetGear.ReferenceStyle.A1);
				}
				finally
				{
					result.Unlock();
				}
			}
			return result;
		}

		internal void Save(XmlPartWriter writer)
		{
			Flags flags = dro;
			坪 context = this.Context();
			writer.WriteStartElement("definedName");
			CharBuffer text;
			if ((flags & Flags.BuiltIn) != 0)
			{
				context.formulaText.Assign("");
				context.formulaText.Append(ref drq);
				text = context.formulaText;
			}
			else
				text = drq;
			writer.WriteAttribute("name", ref text);
			if (drn != null)
				writer.WriteAttribute("comment", drn);
			if (IsLocal)
				writer.WriteAttribute("localSheetId", drs.Index);
			if ((flags & Flags.Visible) == 0)
				writer.WriteAttribute("hidden", true);
			if ((flags & Flags.PublishToServer) != 0)
				writer.WriteAttribute("publishToServer", true);
			if ((flags & Flags.WorkbookParameter) != 0)
				writer.WriteAttribute("workbookParameter", true);
			if (this.GetFormula() != null)
			{
				GetFormulaText(SpreadsheetGear.ReferenceStyle.A1, true, ref context.formulaText);
				writer.WriteText(ref context.formulaText, 1, context.formulaText.Length() - 1);
			}
			writer.WriteEndElement();
		}

		#endregion

		internal override void Reset()
		{
			this.Owner().ClearSorted();
			drq = CharBuffer.Empty;
			drs = null;
			IsLocal = false;
			if (drr != null)
			{
				drr.Release(this.GetWorkbook().GetParser());
				drr = null;
			}
		}

		private void GetOrigin(out int row, out int column)
		{
			this.GetWorkbook().view.ActiveCell().GetPosition(out row, out column);
		}

		internal void SetFormula(CharBuffer text, StringTable strings, bool absolute, SpreadsheetGear.ReferenceStyle style)
		{
			坪 context = this.Collection().Context();
			try
			{
				KeyText source = new KeyText(strings, text);
				FormulaParser parser = context.parser;
				if (absolute || source.StartsWith('='))
				{
					Sheet sheet = drs;
					if (sheet == null)
						sheet = absolute ? this.GetWorkbook().GetSheet(0) : this.GetWorkbook().ActiveSheet();
					int row = 0;
					int column = 0;
					if (!absolute)
						GetOrigin(out row, out column);
					Engine.Expression expression = parser.Parse(ref source, sheet, row, column, ParseContext.DefinedName, style, drs, FormulaParser.Options.Target.Name, false, true, false, false);
					if (expression != null)
					{
						SetFormula(expression, !absolute);
						return;
					}
				}
				else
				{
					SetFormula(parser.CreateConstant(parser.ParseValue(ref source, this.GetWorkbook())), true);
					return;
				}
				throw new ArgumentException(string.Format("Invalid defined name '{0}' formula: \"{1}\".", drq.ToString(), text.ToString()));
			}
			finally
			{
				context.parser.EndUse();
			}
		}

		internal void SetFormula(Engine.Expression expression, bool notify)
		{
			if (drr != expression)
			{
				坪 context = this.Context();
				context.Unregister(this, drr);
				Engine.ChangeKind change = Engine.ChangeKind.None;
				bool wasVolatile = false;
				FormulaParser parser = context.parser;
				if (drr == null)
				{
					expression.Activate();
					drr = expression;
					if (this.ReferenceCount() != 0u)
						expression.AddReference();
					this.Lock();
					this.Collection().ClearSorted();
				}
				else
				{
					change = drr.Activate();
					wasVolatile = drr.IsVolatile();
					if (expression != null)
					{
						expression.Activate();
						expression.AddReference();
						drr.Release(parser);
						drr = expression;
					}
					else
					{
						drr.Release(parser);
						drr = null;
						this.Unlock();
						this.Collection().ClearSorted();
					}
				}
				if (notify)
				{
					if (Engine.NeedsRecalc(change) | wasVolatile)
						parser.MarkDirty();
					parser.Recalculate();
				}
			}
		}

		internal bool BeginEvaluation()
		{
			if (drt == -1)
			{
				drt = 0;
				return true;
			}
			return false;
		}

		internal void Relink()
		{
			if (drr != null && drr.NeedsRelink())
				drr.Relink(this.Context().parser);
		}

		internal void Save(BiffStream stream)
		{
			stream.BeginRecord(BiffStream.RecordType.Label);
			ushort options = 0;
			if (!IsShown)
				options = 1;
			if (IsFunction)
				options |= 2;
			if (IsProcedure)
				options |= 8;
			if (drp < 64)
				options |= (ushort)(drp << 6);
			CharBuffer text = drq;
			int length;
			int encoding;
			Engine.Tokens.Chunk tokens;
			Engine.Tokens.Chunk extra;
			if (this.IsBuiltIn())
			{
				options |= 32;
				int index = this.BuiltInIndex();
				if (index >= 0)
				{
					text = new CharBuffer(1);
					text.Add((char)index);
				}
			}
			stream.WriteUInt16(options);
			stream.WriteByte(0);
			length = text.Length();
			encoding = text.IsAscii() ? 0 : 1;
			stream.WriteByte(length);
			tokens = default(Engine.Tokens.Chunk);
			extra = default(Engine.Tokens.Chunk);
			if (drr != null)
			{
				stream.GetContext().parser.Compile(drr, false, false, out tokens, out extra);
				stream.WriteUInt16(tokens.Length());
			}
			else
				stream.WriteUInt16(0);
			stream.WriteUInt16(0);
			stream.WriteUInt16(drs == null ? 0 : drs.Index + 1);
			stream.WriteByte(0);
			stream.WriteByte(0);
			stream.WriteByte(0);
			stream.WriteByte(0);
			stream.WriteByte(encoding);
			stream.WriteChars(ref text, length, encoding);
			if (tokens.Length() != 0)
			{
				stream.WriteBytes(tokens.Bytes(), 0, tokens.Length());
				if (extra.Length() != 0)
					stream.WriteBytes(extra.Bytes(), 0, extra.Length());
			}
			stream.EndRecord();
		}

		#region Flag properties

		private bool Marked
		{
			get { return (dro & Flags.Marked) != 0; }
			set
			{
				if (value)
					dro |= Flags.Marked;
				else
					dro &= ~Flags.Marked;
			}
		}

		private bool IsShown
		{
			get { return (dro & Flags.Visible) != 0; }
			set
			{
				if (value)
					dro |= Flags.Visible;
				else
					dro &= ~Flags.Visible;
			}
		}

		private bool IsProcedure
		{
			get { return (dro & Flags.Procedure) != 0; }
			set
			{
				if (value)
					dro |= Flags.Procedure;
				else
					dro &= ~Flags.Procedure;
			}
		}

		private bool IsFunction
		{
			get { return (dro & Flags.Function) != 0; }
			set
			{
				if (value)
					dro |= Flags.Function;
				else
					dro &= ~Flags.Function;
			}
		}

		private bool IsLocal
		{
			get { return (dro & Flags.Local) != 0; }
			set
			{
				if (value)
					dro |= Flags.Local;
				else
					dro &= ~Flags.Local;
			}
		}

		#endregion

		void Engine.IFormulaOwner.FormulaReplaced(FormulaParser parser, Engine.Expression expression)
		{
			if (base.IsAlive)
				SetFormula(expression, true);
		}

		bool IMatchable<DefinedName>.Matches(DefinedName other)
		{
			return IsEquivalent(other);
		}

		#region class DefinedNames

		internal sealed partial class DefinedNames : SharedItem<DefinedName, DefinedNames>.Collection, SpreadsheetGear.INames, IEnumerable, IComparer<DefinedName>
		{
			private bool hasSheetViews;
			private DefinedName[] sorted;
			private int sortedCount;

			#region INames interface

			SpreadsheetGear.IName SpreadsheetGear.INames.this[int index]
			{
				get
				{
					this.CheckValid();
					EnsureSorted();
					if (index >= 0 && index < sortedCount)
						return sorted[index];
					throw new IndexOutOfRangeException();
				}
			}

			SpreadsheetGear.IName SpreadsheetGear.INames.this[string name]
			{
				get
				{
					this.CheckValid();
					this.Context().nameText.Assign(name);
					return this[this.Context().nameText, null];
				}
			}

			int SpreadsheetGear.INames.Count
			{
				get
				{
					this.CheckValid();
					EnsureSorted();
					return sortedCount;
				}
			}

			SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula)
			{
				this.CheckValid();
				DefinedName defined = Define(name, formula, this.Context().GetReferenceStyle(), null);
				this.GetWorkbook().RaiseEvent(WorkbookEvent.NamesChanged);
				return defined;
			}

			SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula, SpreadsheetGear.ReferenceStyle referenceStyle)
			{
				this.CheckValid();
				DefinedName defined = Define(name, formula, referenceStyle, null);
				this.GetWorkbook().RaiseEvent(WorkbookEvent.NamesChanged);
				return defined;
			}

			bool SpreadsheetGear.INames.Contains(SpreadsheetGear.IName name)
			{
				this.CheckValid();
				if (name != null)
				{
					DefinedName item = (DefinedName)name;
					if (item.ReferenceCount() != 0u && item.Owner() == this)
						return true;
				}
				return false;
			}

			public IEnumerator GetEnumerator()
			{
				this.CheckValid();
				EnsureSorted();
				DefinedName[] names = sorted;
				if (sortedCount != names.Length)
				{
					names = new DefinedName[sortedCount];
					ArrayUtil.Copy(sorted, names, sortedCount);
				}
				return names.GetEnumerator();
			}

			#endregion

			internal DefinedNames(Workbook workbook)
				: base(workbook, 3)
			{
			}

			internal DefinedName this[CharBuffer text, Sheet scope]
			{
				get
				{
					Sheet sheet;
					KeyText key;
					if (TryParseName(ref text, out sheet, out key, this.Context().GetReferenceStyle()))
					{
						if (sheet != null)
						{
							if (scope != null && sheet != scope)
								return null;
						}
						else
							sheet = scope;
						return Find(ref key, sheet, false);
					}
					return null;
				}
			}

			internal DefinedName Define(string name, string formula, SpreadsheetGear.ReferenceStyle style, Sheet scope)
			{
				if (name == null || formula == null)
					throw new ArgumentNullException();
				坪 context = this.Context();
				context.nameText.Assign(name);
				Sheet sheet;
				KeyText key;
				while (TryParseName(ref context.nameText, out sheet, out key, style))
				{
					if (sheet != null)
					{
						if (scope != null && sheet != scope)
							break;
					}
					else
						sheet = scope;

					DefinedName defined = null;
					if (sheet == null)
						defined = Find(ref key, this.GetWorkbook().ActiveSheet(), false);
					if (defined == null)
						defined = Find(ref key, sheet, false);
					if (defined == null)
					{
						defined = this.Rent();
						defined.Set(ref key, sheet, true, true);
					}
					context.formulaText.Assign(formula);
					defined.Lock();
					try
					{
						defined.SetFormula(context.formulaText, context.GetStrings(), false, style);
					}
					finally
					{
						defined.Unlock();
					}
					return defined;
				}
				throw new ArgumentException("Illegal defined name.");
			}

			internal void InvalidateRange(int first, int last)
			{
				DirtyRange range = new DirtyRange();
				range.First = first;
				range.Last = last;
				ForEach(new Action<DefinedName>(range.Apply));
			}

			#region Sorting

			internal void EnsureSorted()
			{
				if (sorted == null)
				{
					DefinedName[] names = this.GetItems();
					sorted = names;
					if (names.Length > 1)
						Sorter.Sort(names, 0, names.Length, this, true);
					sortedCount = 0;
					while (sortedCount < names.Length)
					{
						DefinedName name = names[sortedCount];
						name.SetSortIndex(sortedCount);
						if (name.GetFormula() == null)
						{
							int index = sortedCount;
							while (++index < names.Length)
								names[index].SetSortIndex(index);
							return;
						}
						sortedCount++;
					}
				}
			}

			internal DefinedName[] GetSorted()
			{
				EnsureSorted();
				return sorted;
			}

			internal void SetLoaded(ItemList<DefinedName, DefinedNames> list)
			{
				DefinedName previous = null;
				sortedCount = 0;
				int count = list.Count;
				if (count == this.ItemCount())
				{
					for (int index = 0; index < count; index++)
					{
						DefinedName name = list.Get(index);
						if (name.ReferenceCount() == 0u || previous != null && previous.CompareTo(name) > 0)
							return;
						if (name.GetFormula() != null)
							sortedCount++;
						name.SetSortIndex(index);
						previous = name;
					}
					sorted = list.ToArray();
				}
			}

			internal void ClearSorted()
			{
				if (sorted != null)
				{
					sorted = null;
					if (hasSheetViews)
					{
						for (int count = this.GetWorkbook().SheetCount(), index = 0; index < count; index++)
						{
							SheetNames view = this.GetWorkbook().SheetAt(index).sheetNames;
							if (view != null)
								view.Clear();
						}
					}
				}
			}

			int IComparer<DefinedName>.Compare(DefinedName x, DefinedName y)
			{
				return x.CompareTo(y);
			}

			#endregion

			internal void ResetAll()
			{
				ForEach(Cached.ResetAction ?? (Cached.ResetAction = new Action<DefinedName>(Cached.Instance.Reset)));
			}

			internal void UpdateAll()
			{
				ForEach(Cached.UpdateAction ?? (Cached.UpdateAction = new Action<DefinedName>(Cached.Instance.Update)));
			}

			#region Copying between sheets

			private void CopyName(Sheet source, DefinedName name, Sheet target, Engine.SheetCopier copier)
			{
				if (name.GetReplacement() == null)
				{
					DefinedName copy = Find(name.GetNameText(), target, false);
					if (copy == null)
					{
						copy = this.Rent();
						copy.Set(name.GetNameText(), target, null, name.Visible, false);
						DefinedName.Flags copied = ~(DefinedName.Flags.Marked | DefinedName.Flags.Local);
						copy.dro = (copy.dro & ~copied) | (name.dro & copied);
						copy.drm = name.drm;
						copier.Begin();
						copy.SetFormula(copier.Copy(name.GetFormula(), 0, 0, 0, 0, ParseContext.DefinedName, target, false), false);
						copier.End();
					}
					name.MergeInto(copy);
					copier.GetProgress().Step();
				}
			}

			private bool AppliesTo(DefinedName name, Sheet sheet)
			{
				Engine.Expression formula = name.GetFormula();
				return formula != null && (name.drs == sheet || name.drs == null && formula.RefersTo(sheet));
			}

			internal void CopyNames(Sheet source, Sheet target, Engine.SheetCopier copier)
			{
				CopyScope scope = new CopyScope();
				scope.Owner = this;
				scope.Source = source;
				scope.Target = target;
				scope.Copier = copier;
				if (scope.Source.workbook == scope.Target.workbook)
				{
					SameWorkbookCopy local = new SameWorkbookCopy();
					local.Scope = scope;
					local.Pending = new List<DefinedName>();
					local.Scope.Source.workbook.GetNames().ForEach(new Action<DefinedName>(local.Collect));
					for (int index = 0; index < local.Pending.Count; index++)
						CopyName(local.Scope.Source, local.Pending[index], local.Scope.Target, local.Scope.Copier);
					return;
				}
				scope.Source.workbook.GetNames().ForEach(new Action<DefinedName>(scope.Copy));
			}

			#endregion

			#region Lookup and creation

			internal DefinedName Find(ref KeyText key, Sheet sheet, bool requireFormula)
			{
				DefinedName result;
				DefinedName probe = this.Rent();
				key.CopyTo(ref probe.drq);
				probe.drs = sheet;
				probe.IsLocal = sheet != null;
				result = this.Find(probe);
				if ((result != null && result.GetFormula() == null) & requireFormula)
					result = null;
				this.Return(probe);
				return result;
			}

			internal DefinedName Find(CharBuffer text, Sheet sheet, bool requireFormula)
			{
				DefinedName probe = this.Rent();
				CharBuffer saved = probe.drq;
				probe.drq = text;
				probe.drs = sheet;
				probe.IsLocal = sheet != null;
				DefinedName result = this.Find(probe);
				if ((result != null && result.GetFormula() == null) & requireFormula)
					result = null;
				probe.drq = saved;
				this.Return(probe);
				return result;
			}

			internal void Adjust(Engine.Adjuster adjuster)
			{
				AdjustScope scope = new AdjustScope();
				scope.Adjuster = adjuster;
				ForEach(new Action<DefinedName>(scope.Apply));
			}

			internal SheetNames CreateSheetNames(Sheet sheet)
			{
				return new SheetNames(sheet);
			}

			internal void GetSheetNames(Sheet sheet, out DefinedName[] names)
			{
				EnsureSorted();
				int count = 0;
				DefinedName[] result;
				for (int index = 0; index < sortedCount; index++)
				{
					if (sorted[index].drs == sheet)
						count++;
				}
				result = new DefinedName[count];
				count = 0;
				for (int index = 0; index < sortedCount; index++)
				{
					DefinedName name = sorted[index];
					if (name.drs == sheet)
						result[count++] = name;
				}
				names = result;
			}

			internal DefinedName Create(CharBuffer text, Sheet sheet, bool updateBuiltIn)
			{
				DefinedName name = this.Rent();
				name.Set(text, sheet, null, true, updateBuiltIn);
				return name;
			}

			internal DefinedName Create(KeyText key, Sheet sheet, bool updateBuiltIn)
			{
				DefinedName name = this.Rent();
				name.Set(ref key, sheet, true, updateBuiltIn);
				return name;
			}

			internal DefinedName GetOrCreate(ItemList<DefinedName, DefinedNames> list, int index, bool create)
			{
				if (index >= 0)
				{
					if (index < list.Count)
						return list.Get(index);
					if (create)
					{
						while (index >= list.Count)
						{
							DefinedName name = this.CreateItem();
							name.SetSortIndex(list.Count);
							list.Add(name);
						}
						return list.Get(index);
					}
				}
				this.Context().ReportInvalidIndex();
				return null;
			}

			internal override DefinedName CreateItem()
			{
				return new DefinedName(this);
			}

			internal bool TryParseName(ref CharBuffer text, out Sheet sheet, out KeyText key, SpreadsheetGear.ReferenceStyle style)
			{
				sheet = null;
				key = new KeyText(this.Context().GetStrings(), text);
				NameTokenizer tokenizer = new NameTokenizer();
				Engine.Tokens.Kind kind = tokenizer.Scan(this.Context(), ref key, 0, 0, style, false);
				if (key.AtEnd())
				{
					key = tokenizer.token;
					if (key.IsValidName(this.Context()))
					{
						switch (kind)
						{
							case Engine.Tokens.Kind.Identifier:
								sheet = tokenizer.GetSheet(this.GetWorkbook());
								return true;
							case Engine.Tokens.Kind.QualifiedIdentifier:
								sheet = tokenizer.GetSheet(this.GetWorkbook());
								return sheet != null;
						}
					}
				}
				return false;
			}

			#endregion

			#region Loading/saving

			internal void Load(XmlPartReader reader)
			{
				LoadScope scope = new LoadScope();
				scope.Reader = reader;
				scope.Owner = this;
				scope.HasFormulas = false;
				scope.Reader.ReadChildren(new XmlHandler(scope.Handle));
				if (scope.HasFormulas)
				{
					ItemList<DefinedName, DefinedNames> names = scope.Reader.GetWorkbookReader().names.Items;
					FormulaParser parser = this.GetParser();
					parser.resolving = true;
					for (int index = 0; index < names.Count; index++)
					{
						Engine.Expression formula = names.Get(index).GetFormula();
						if (formula != null && formula.NeedsRelink())
							formula.Relink(parser);
					}
					parser.resolving = false;
				}
			}

			internal void Save(XmlPartWriter writer)
			{
				if (this.ItemCount() != 0)
				{
					EnsureSorted();
					DefinedName[] names = sorted;
					if (names.Length != 0 && names[0].GetFormula() != null)
					{
						writer.WriteStartElement("definedNames");
						for (int index = 0; index < names.Length; index++)
						{
							if (names[index].GetFormula() == null)
								break;
							names[index].Save(writer);
						}
						writer.WriteEndElement();
					}
				}
			}

			internal void Read(BiffStream stream)
			{
				stream.inLabel = true;
				ushort options = stream.ReadUInt16();
				stream.ReadByte();
				int length = stream.ReadByte();
				int formulaLength = stream.ReadUInt16();
				stream.Skip(2);
				int sheetIndex = stream.ReadIndex() - 1;
				Sheet sheet = sheetIndex >= 0 ? stream.GetWorkbook().GetSheet(sheetIndex) : null;
				stream.ReadByte();
				int descriptionLength = stream.ReadByte();
				int helpTopicLength = stream.ReadByte();
				stream.ReadByte();
				int encoding = stream.ReadByte();
				DefinedName name = GetOrCreate(stream.names.Items, stream.labelIndex, true);
				uint references = name.TakeReferences();
				stream.ReadChars(length, encoding, ref name.drq);
				KeyText key;
				CellReference reference;
				bool visible;
				if (length == 1)
				{
					int index = this.Context().GetStrings().IndexOfBuiltIn(ref name.drq);
					if (index >= 0)
					{
						name.SetBuiltInIndex(index);
						options |= 32;
					}
				}
				else
				{
					int index = name.FindBuiltInIndex();
					name.SetBuiltInIndex(index);
					if (index >= 0)
						options |= 32;
				}
				key = new KeyText(this.Context().GetStrings(), name.drq);
				if (key.TryParseReference(0, 0, out reference, SpreadsheetGear.ReferenceStyle.A1))
					name.drq.SetChar(0, '_');
				visible = (options & 1) == 0;
				name.Set(sheet, null, visible, false);
				if ((options & 2) != 0)
					name.IsFunction = true;
				if ((options & 8) != 0)
					name.IsProcedure = true;
				if ((options & 32) != 0)
					name.dro |= DefinedName.Flags.BuiltIn;
				name.drp = (byte)((options & 4032) >> 6);
				while (this.Find(name) != null)
				{
					name.drq.SetChar(0, '_');
					name.SetBuiltInIndex(-1);
					name.dro &= ~DefinedName.Flags.BuiltIn;
				}
				name.RestoreReferences(references);
				if (formulaLength != 0)
					name.SetFormula(this.Context().parser.ReadFormula(formulaLength, stream, null, true, true, ParseContext.DefinedName, sheet, true, false, false, false), false);
				if (descriptionLength != 0)
					stream.ReadChars(descriptionLength, stream.ReadByte(), ref this.Context().nameText);
				if (helpTopicLength != 0)
					stream.ReadChars(helpTopicLength, stream.ReadByte(), ref this.Context().nameText);
				if (references != 0u)
					stream.namesUsed = true;
				stream.labelIndex++;
				stream.inLabel = false;
			}

			internal void Save(BiffStream stream)
			{
				foreach (DefinedName name in sorted)
					name.Save(stream);
			}

			#endregion

			#region class SheetNames

			internal sealed partial class SheetNames : SpreadsheetGear.INames, IEnumerable
			{
				private DefinedName[] names;
				private Sheet sheet;

				public SpreadsheetGear.IName this[int index]
				{
					get
					{
						CheckValid();
						EnsureLoaded();
						if (index >= 0 && index < names.Length)
							return names[index];
						throw new IndexOutOfRangeException();
					}
				}

				SpreadsheetGear.IName SpreadsheetGear.INames.this[string name]
				{
					get
					{
						CheckValid();
						Context().nameText.Assign(name);
						return Owner()[Context().nameText, sheet];
					}
				}

				public int Count
				{
					get
					{
						CheckValid();
						EnsureLoaded();
						return names.Length;
					}
				}

				SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula)
				{
					CheckValid();
					DefinedName defined = Owner().Define(name, formula, Context().GetReferenceStyle(), sheet);
					Owner().GetWorkbook().RaiseEvent(WorkbookEvent.NamesChanged);
					return defined;
				}

				SpreadsheetGear.IName SpreadsheetGear.INames.Add(string name, string formula, SpreadsheetGear.ReferenceStyle referenceStyle)
				{
					CheckValid();
					DefinedName defined = Owner().Define(name, formula, referenceStyle, sheet);
					Owner().GetWorkbook().RaiseEvent(WorkbookEvent.NamesChanged);
					return defined;
				}

				bool SpreadsheetGear.INames.Contains(SpreadsheetGear.IName name)
				{
					CheckValid();
					if (name != null)
					{
						DefinedName item = (DefinedName)name;
						return item.UseCount() != 0u && item.drs == sheet;
					}
					return false;
				}

				public IEnumerator GetEnumerator()
				{
					CheckValid();
					EnsureLoaded();
					return names.GetEnumerator();
				}

				internal SheetNames(Sheet sheet)
				{
					this.sheet = sheet;
					Owner().hasSheetViews = true;
				}

				internal void CheckValid()
				{
					sheet.CheckValid();
				}

				internal void EnsureLoaded()
				{
					if (names == null)
						sheet.workbook.GetNames().GetSheetNames(sheet, out names);
				}

				internal void Clear()
				{
					names = null;
				}
			}

			#endregion
		}

		#endregion
	}

	#endregion
}
