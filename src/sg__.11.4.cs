/*
 * Rounds a number to a multiple of a significance, evaluates a function node that always yields a
 * #NAME? error, and keeps the registry of external workbook, DDE and OLE links. Links are built by
 * the factory's bob(), given a target or external data, then passed to ꂪ, which may hand back an
 * already registered equal link instead; Matches and GetHashCode supply that equality. Each link
 * keeps one entry per target sheet, indexed by sheet position. The factory forwards sheet insert,
 * move and remove events and refresh, signal and release calls to its links. Reading and writing
 * follow the externalLink XML part and its relationships.
 */
using SpreadsheetGear;
using SpreadsheetGear.IO.Packaging;
using System;
using System.Collections.Generic;

internal partial class sg_啌
{
	internal partial class ぶ : DayCountBase
	{
		/// <summary>
		/// Returns 0.0 when state.뜒() is true, when the rounded quotient is zero, or when the
		/// result's magnitude is infinite, NaN or below the smallest normal double. A zero
		/// significance always gives 0.0: any finite quotient times zero is 0, and an infinite or
		/// NaN one gives NaN, which fails the range test.
		/// </summary>
		private double RoundToMultiple(ref sg_煎.EvalState state, double number, double significance)
		{
			if (!state.뜒())
			{
				// Only the size of the significance counts, so significance -2 and 2 give the same
				// multiple.
				significance = System.Math.Abs(significance);
				double @double = MathFunctions.MathUtil.鳮(number / significance);
				if (@double != 0.0)
				{
					@double *= significance;
					double num = System.Math.Abs(@double);
					if (num <= 1.7976931348623157E+308 && num >= 2.2250738585072014E-308)
					{
						return @double;
					}
				}
			}
			return 0.0;
		}
	}
	/// <summary>
	/// Function node whose every evaluation path writes the #NAME? error value.
	/// </summary>
	internal class NameErrorFunction : DayCountBase
	{
		internal NameErrorFunction(sg_煎 compiler, 䬇.鷝 kind, ArgumentInfo[] arguments, ArgumentInfo parent) : base(compiler, kind, 柸.ꜳ, arguments, parent)
		{
		}
		internal override void 魑(ref sg_煎.EvalState state, 蟷 result)
		{
			((NumberResult)result).鷝(ref state, SpreadsheetGear.ValueError.Name);
		}
		internal override void 譲(ref sg_煎.EvalState state, 蟷 result)
		{
			this.魑(ref state, result);
		}
		internal override void 䳥(ref sg_煎.EvalState state, int index, NumberResult result)
		{
			result.鷝(ref state, SpreadsheetGear.ValueError.Name);
		}
		/// <summary>
		/// The 팔 and ힿ calls on the state come before the error is written into the result taken
		/// from state.ꨀ().
		/// </summary>
		internal override void 剿(ref sg_煎.EvalState state)
		{
			state.팔();
			state.ힿ();
			((NumberResult)state.ꨀ()).鷝(ref state, SpreadsheetGear.ValueError.Name);
		}
		/// <summary>
		/// The flags ignore argumentCount, so every arity gets the same pair.
		/// </summary>
		internal static 柸 GetFlags(int argumentCount)
		{
			return 柸.ꍷ | 柸.ꜳ;
		}
		internal override void 踿(sg_煎 compiler)
		{
			this.鳮(compiler, NameErrorFunction.GetFlags(this.蓩()), this.dji);
		}
		internal override void 逝(ref sg_煎.EvalState state)
		{
			state.鳮(this);
		}
		internal override void 鄌()
		{
		}
	}
	[System.Reflection.DefaultMember("Item")]
	internal sealed partial class ExternalLink : sg_袥<ExternalLink, ExternalLink.ExternalLinkFactory>, sg_粂<ExternalLink>
	{
		[System.Reflection.DefaultMember("Item")]
		internal sealed partial class ExternalLinkFactory : sg_袥<ExternalLink, ExternalLinkFactory>.ga
		{
			/// <summary>
			/// Cached self link for the non-startup case, set and cleared by ExternalLink.堙 and 夈.
			/// </summary>
			internal ExternalLink defaultLink;
			/// <summary>
			/// Cached self link for the startup case, kept the same way as defaultLink.
			/// </summary>
			internal ExternalLink startupLink;
			internal ExternalLinkFactory(sg_卮 workbook) : base(workbook, 0)
			{
				this.鷝(true);
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal ExternalLink FindLink(NumberParser parser)
			{
				xl finder = new xl();
				finder.鷝 = parser;
				finder.dob = null;
				finder.黌 = null;
				this.鷝(new System.Action<ExternalLink>(finder.鳮));
				if (finder.dob != null)
				{
					return finder.dob;
				}
				return finder.黌;
			}
			internal void OnSheetInserted(sg_卮 book, int index)
			{
				xm handler = new xm();
				handler.doc = book;
				handler.鷝 = index;
				this.鷝(new System.Action<ExternalLink>(handler.鳮));
			}
			internal void OnSheetMoved(sg_卮 book, int from, int to)
			{
				xn handler = new xn();
				handler.dod = book;
				handler.鷝 = from;
				handler.黌 = to;
				this.鷝(new System.Action<ExternalLink>(handler.鳮));
			}
			internal void OnSheetsRemoved(sg_卮 book, int first, int last)
			{
				xo handler = new xo();
				handler.doe = book;
				handler.鷝 = first;
				handler.黌 = last;
				this.鷝(new System.Action<ExternalLink>(handler.鳮));
			}
			internal void RefreshAll()
			{
				// The delegate is cached in a static field, so repeated calls reuse one instance;
				// SignalAll and ReleaseAll do the same with their own fields.
				System.Action<ExternalLink> handler = xp.dog;
				if (handler == null)
				{
					handler = (xp.dog = new System.Action<ExternalLink>(xp.dof.鳮));
				}
				this.鷝(handler);
			}
			internal bool CheckLinks()
			{
				xq check = new xq();
				check.鷝 = this;
				// Starts false, so the result stays false unless the handler sets it.
				check.dol = false;
				this.鷝(new System.Action<ExternalLink>(check.鳮));
				return check.dol;
			}
			internal void SignalAll()
			{
				// The factory's own ꠢ runs before the per-link handler; ReleaseAll orders ꤑ the
				// same way.
				this.ꠢ();
				System.Action<ExternalLink> handler = xp.doh;
				if (handler == null)
				{
					handler = (xp.doh = new System.Action<ExternalLink>(xp.dof.鷝));
				}
				this.鷝(handler);
			}
			internal void ReleaseAll()
			{
				this.ꤑ();
				System.Action<ExternalLink> handler = xp.doi;
				if (handler == null)
				{
					handler = (xp.doi = new System.Action<ExternalLink>(xp.dof.黌));
				}
				this.鷝(handler);
			}
			internal ExternalLink CreateForData(sg_啌.yf data)
			{
				ExternalLink link = this.bob();
				link.SetExternalData(data);
				// ꂪ may return an existing link with equal data instead of the new one, so callers
				// must use the return value.
				return this.ꂪ(link);
			}
			internal ExternalLink GetSelfLink(bool startup)
			{
				ExternalLink link = startup ? this.startupLink : this.defaultLink;
				if (link == null)
				{
					// On a cache miss, the workbook from ꑦ() becomes a self link that is resolved
					// at once; registering it through 堙 fills the cache for later calls.
					return this.GetOrCreate(this.ꑦ(), true, startup, false, true);
				}
				return link;
			}
			internal ExternalLink GetOrCreate(sg_卮 book, bool isSelf, bool isStartup, bool secondary, bool resolve)
			{
				ExternalLink created = this.bob();
				created.SetTarget(null, book, isSelf, isStartup, secondary);
				ExternalLink link = this.ꂪ(created);
				// The non-short-circuit & only resolves when ꂪ kept the new object; a link that
				// was already registered is returned untouched.
				if (object.ReferenceEquals(created, link) & resolve)
				{
					created.Resolve();
					// A named link left with no sheet entries after Resolve takes its sheet names
					// straight from the given book when that book's bzn differs from ꕕ().
					if (created.SheetCount() == 0 && created.HasName() && book != null && book.bzn != this.ꕕ())
					{
						created.LoadSheetsFrom(book);
					}
				}
				return link;
			}
			internal ExternalLink CopyLink(ExternalLink source)
			{
				ExternalLink created = this.bob();
				if (source.HasExternalData())
				{
					created.SetExternalData(source.externalData.鳮());
				}
				else
				{
					sg_卮 book = source.GetWorkbook();
					sg_꿛 name = source.LinkName();
					// When the source has no workbook or belongs to another owner, the target is
					// looked up by name; a hit replaces the name with that book's own.
					if (book == null || source.㴆() != this.ꕕ())
					{
						book = this.ꕕ().鳮(name.ꂪ());
						if (book != null)
						{
							name = book.cca();
						}
					}
					// A self link is one whose book is the new link's 㰗(); the startup flag is
					// kept only for self links.
					bool isSelf = object.ReferenceEquals(book, created.㰗());
					created.SetTarget(name.龻(), book, isSelf, isSelf & source.IsStartupLink(), source.IsSecondary());
				}
				ExternalLink link = this.ꂪ(created);
				if (link.㒟() == 0u)
				{
					// Sheet names are copied only when the returned link's 㒟() is zero; the
					// returned link may be one that already existed.
					link.CopySheetsFrom(source);
				}
				return link;
			}
			internal override ExternalLink 꺫()
			{
				return new ExternalLink(this);
			}
			internal void ReadLinks(sg_턶 reader)
			{
				xr linkReader = new xr();
				linkReader.dom = reader;
				linkReader.don = this;
				// Child elements are handed to the xr callback, which holds both the reader and
				// this factory.
				linkReader.dom.鷝(new sg_ャ(linkReader.鳮));
			}
			internal void WriteLinks(sg_툥 writer)
			{
				xs linkWriter = new xs();
				linkWriter.鷝 = writer;
				linkWriter.doo = 1;
				this.鳮(new System.Action<ExternalLink>(linkWriter.鳮));
				if (linkWriter.doo != 1)
				{
					linkWriter.鷝.ꍷ();
				}
			}
			internal void ReadExternalLinkPart(sg_턶 reader)
			{
				xt partReader = new xt();
				partReader.dop = reader;
				partReader.鷝 = this;
				// The reader's 쉆 step runs before the externalLink element is opened with the xr
				// callback.
				partReader.dop.쉆();
				partReader.dop.鳮("externalLink", sg_콘.딴, new sg_ャ(partReader.鳮));
			}
			internal void ReadDdeLink(sg_턶 reader)
			{
				xu linkReader = new xu();
				linkReader.doq = reader;
				linkReader.鷝 = new sg_啌.yf();
				linkReader.doq.鳮(new sg_ャ(linkReader.鳮));
				ExternalLink link = this.bob();
				link.SetExternalData(linkReader.鷝);
				// The assignment inside the argument makes the registered link, which may be an
				// existing one, both the one added to the reader's list and the one whose cache
				// reads the rest.
				linkReader.doq.ꑦ().baa.ꆙ.鳮(link = this.ꂪ(link));
				link.GetOrCreateCache().鳮(linkReader.doq);
			}
			internal void ReadOleLink(sg_턶 reader)
			{
				xv linkReader = new xv();
				linkReader.dor = reader;
				linkReader.鷝 = new sg_啌.yf();
				// dph set here is what IsOleLink tests later, telling this data apart from DDE
				// data.
				linkReader.鷝.dph = true;
				linkReader.dor.鳮(new sg_ャ(linkReader.鳮));
				ExternalLink link = this.bob();
				link.SetExternalData(linkReader.鷝);
				linkReader.dor.ꑦ().baa.ꆙ.鳮(link = this.ꂪ(link));
				link.GetOrCreateCache().鷝(linkReader.dor);
			}
			internal void ReadRelationship(sg_턶 reader)
			{
				xw bookReader = new xw();
				bookReader.dos = reader;
				string attribute = bookReader.dos.룰().GetAttribute("id", sg_콘.뜒);
				IPackageRelationship packageRelationship = bookReader.dos.ꆙ(attribute);
				string text = packageRelationship.GetExternalTarget();
				string relationshipType = packageRelationship.RelationshipType;
				// Startup relationships store a path relative to the startup folder, so the
				// startup path is put back in front, matching what WriteExternalBook strips.
				if (relationshipType == "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlStartup")
				{
					text = this.ꕕ().get_StartupPath() + text;
				}
				else if (relationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath" || relationshipType == "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlLibrary")
				{
					if (text.StartsWith("file:///"))
					{
						// Removes the 8-character file URI prefix and leaves the slashes as they
						// are.
						text = text.Substring(8);
					}
					else if (text.StartsWith("/"))
					{
						string fullName = this.ꑦ().get_FullName();
						// A root-relative path takes the drive of the current book when its full
						// name starts with a letter and colon; for a book at D:\x\a.xlsx,
						// /data/b.xlsx becomes D:\data\b.xlsx, provided ꨀ maps 'D' into A–Z.
						if (fullName != null && fullName.Length > 2 && fullName[1] == ':')
						{
							char c = this.ꍷ().ꨀ(fullName[0]);
							if (c >= 'A' && c <= 'Z')
							{
								text = fullName.Substring(0, 2) + text;
							}
						}
						// Slashes are turned into backslashes even when no drive was added.
						text = text.Replace('/', '\\');
					}
				}
				bookReader.鷝 = this.bob();
				// Only the name is known at this point, so the link starts as neither self,
				// startup nor secondary and has no loaded workbook.
				bookReader.鷝.SetTarget(text, null, false, false, false);
				bookReader.dos.ꑦ().baa.ꆙ.鳮(bookReader.鷝 = this.ꂪ(bookReader.鷝));
				bookReader.dos.黌(new sg_ャ(bookReader.鳮));
			}
		}
		/// <summary>
		/// One shared empty array stands for no sheets, so sheetEntries is not null after
		/// construction or ClearState.
		/// </summary>
		private static ya[] noEntries = new ya[0];
		/// <summary>
		/// Created lazily by GetOrCreateCache; Signal, Release, Resolve and WriteExternalBook skip
		/// it while it is null.
		/// </summary>
		private sg_啌.䊠.tw cacheTable;
		private bool startupFlag;
		private bool secondaryFlag;
		private bool selfFlag;
		private sg_꿛 linkName;
		private sg_啌.yf externalData;
		/// <summary>
		/// One entry per target sheet, where an entry's position matches the index it is given
		/// through ya.鳮(int).
		/// </summary>
		private ya[] sheetEntries;
		/// <summary>
		/// Non-null only while the target book is loaded under the same owner; SetTarget and
		/// OnWorkbookClosing fall back to a name otherwise.
		/// </summary>
		private sg_卮 workbook;
		internal ExternalLink(ExternalLinkFactory factory) : base(factory)
		{
			this.sheetEntries = ExternalLink.noEntries;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal ya GetSheet(int index)
		{
			return this.sheetEntries[index];
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal ya FindSheet(NumberParser parser)
		{
			// The parser position is saved so that a name that matches but fails ꍷ() can be
			// rewound with 黌 and the next entry tried from the same point.
			int num = parser.Ꙅ();
			ya[] array = this.sheetEntries;
			for (int i = 0; i < array.Length; i++)
			{
				ya entry = array[i];
				sg_ꝴ name = entry.ꍷ();
				if (parser.鷝(ref name))
				{
					if (parser.ꍷ())
					{
						return entry;
					}
					parser.黌(num);
				}
			}
			return null;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_啌.yf GetExternalData()
		{
			return this.externalData;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_啌.䊠.tw ValueCache()
		{
			return this.cacheTable;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasValidName()
		{
			return this.LinkName() != null && this.LinkName().ꆙ();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsStartupLink()
		{
			return this.startupFlag;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasName()
		{
			return this.linkName != null;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsDdeLink()
		{
			return this.externalData != null && this.externalData.鷝();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasExternalData()
		{
			return this.externalData != null;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsOleLink()
		{
			return this.externalData != null && this.externalData.dph;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSecondary()
		{
			return this.secondaryFlag;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSelfLink()
		{
			return this.selfFlag;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal override ExternalLink Self()
		{
			return this;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_꿛 LinkName()
		{
			if (this.linkName != null)
			{
				return this.linkName;
			}
			return null;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int SheetCount()
		{
			return this.sheetEntries.Length;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal sg_卮 GetWorkbook()
		{
			return this.workbook;
		}
		internal void OnSheetInserted(sg_卮 book, int index)
		{
			if (this.workbook == book)
			{
				// Example: entries [A,B,C] with an insert at 1 become [A,new,B,C], and B and C are
				// renumbered to 2 and 3.
				ya[] array = new ya[this.sheetEntries.Length + 1];
				if (index != 0)
				{
					ArrayUtil.鳮(this.sheetEntries, 0, array, 0, index);
				}
				array[index] = new ya(this, book.黌(index), index);
				for (int i = index + 1; i < array.Length; i++)
				{
					ya entry = this.sheetEntries[i - 1];
					entry.鳮(i);
					array[i] = entry;
				}
				this.sheetEntries = array;
			}
		}
		internal void OnSheetMoved(sg_卮 book, int from, int to)
		{
			if (this.workbook == book)
			{
				ya moved = this.sheetEntries[from];
				// Example: a move from 0 to 2 on [A,B,C] shifts B and C down to 0 and 1, then puts
				// A at 2, giving [B,C,A]; a move from 2 to 0 gives [C,A,B]. When from equals to,
				// only the moved entry is renumbered.
				int step = System.Math.Sign(to - from);
				for (int i = from; i != to; i += step)
				{
					ya next = this.sheetEntries[i + step];
					next.鳮(i);
					this.sheetEntries[i] = next;
				}
				moved.鳮(to);
				this.sheetEntries[to] = moved;
			}
		}
		internal void OnSheetsRemoved(sg_卮 book, int first, int last)
		{
			if (this.workbook == book)
			{
				// Removal is inclusive: [A,B,C,D] with first 1 and last 2 keeps A and D, and each
				// survivor is then renumbered by position.
				ya[] array = new ya[this.sheetEntries.Length - (last - first + 1)];
				if (first != 0)
				{
					ArrayUtil.鳮(this.sheetEntries, 0, array, 0, first);
				}
				if (last + 1 < this.sheetEntries.Length)
				{
					ArrayUtil.鳮(this.sheetEntries, last + 1, array, first, this.sheetEntries.Length - (last + 1));
				}
				this.sheetEntries = array;
				for (int i = 0; i < array.Length; i++)
				{
					array[i].鳮(i);
				}
			}
		}
		internal override void 곍()
		{
			base.곍();
			this.ClearState();
		}
		private void ClearState()
		{
			this.cacheTable = null;
			this.linkName = null;
			this.externalData = null;
			for (int i = 0; i < this.sheetEntries.Length; i++)
			{
				// Each entry is released with 黌 before the array is dropped.
				this.sheetEntries[i].黌();
			}
			this.sheetEntries = ExternalLink.noEntries;
			this.workbook = null;
			this.selfFlag = (this.secondaryFlag = (this.startupFlag = false));
		}
		internal override void 궼(ExternalLink other)
		{
		}
		internal void EvaluateSheets(ref sg_煎.EvalState state, int first, int last)
		{
			// The four state fields are saved so that each later sheet starts from the same state;
			// the last sheet's changes are kept. The range is inclusive and the first sheet is
			// always evaluated.
			int ebb = state.ebb;
			int ebc = state.ebc;
			int ebd = state.ebd;
			int ebe = state.ebe;
			while (true)
			{
				this.GetSheet(first).鳮(ref state);
				if (first++ >= last)
				{
					return;
				}
				state.ebb = ebb;
				state.ebc = ebc;
				state.ebd = ebd;
				state.ebe = ebe;
			}
		}
		internal void EvaluateSheetReferences(ref sg_煎.EvalState state, int first, int last)
		{
			int ebb = state.ebb;
			int ebc = state.ebc;
			int ebd = state.ebd;
			int ebe = state.ebe;
			while (true)
			{
				this.GetSheet(first).鷝(ref state);
				if (first++ >= last)
				{
					return;
				}
				state.ebb = ebb;
				state.ebc = ebc;
				state.ebd = ebd;
				state.ebe = ebe;
			}
		}
		internal bool Matches(sg_꿛 name, sg_卮 book, bool isSelf, bool isStartup, bool secondary)
		{
			// Links carrying DDE or OLE data never match by target. Self links match on flags
			// alone, with no book or name comparison.
			return !this.HasExternalData() && this.selfFlag == isSelf && (isSelf || SameBook(this.workbook, this.linkName, book, name)) && this.startupFlag == isStartup && this.IsSecondary() == secondary;
		}
		internal bool SameBook(sg_卮 firstBook, sg_꿛 firstName, sg_卮 secondBook, sg_꿛 secondName)
		{
			// Two loaded books are compared by reference; a loaded book against a name uses the
			// book's name test; two names are compared through the owner 㴆().
			if (firstBook != null)
			{
				if (secondBook != null)
				{
					return object.ReferenceEquals(firstBook, secondBook);
				}
				return firstBook.鳮(secondName.ꂪ(), false);
			}
			else
			{
				if (secondBook != null)
				{
					return secondBook.鳮(firstName.ꂪ(), false);
				}
				return sg_卮.鳮(this.㴆(), firstName.ꂪ(), secondName.ꂪ(), false);
			}
		}
		public override int GetHashCode()
		{
			int num = 7;
			if (this.workbook != null)
			{
				num = sg_繠.鳮(num, this.workbook.鳮());
			}
			else
			{
				if (this.linkName == null)
				{
					// A link with neither book nor name hashes by its external data and skips the
					// flag mixing below.
					return this.externalData.GetHashCode();
				}
				num = this.linkName.ꂪ().곍();
			}
			// Distinct odd constants for each flag state make the self, startup and secondary
			// variants of one book hash differently.
			num = sg_繠.鳮(num, this.selfFlag ? 11 : 17, this.startupFlag ? 19 : 23, this.secondaryFlag ? 29 : 31);
			return num;
		}
		internal bool Matches(ExternalLink other)
		{
			if (this.HasExternalData())
			{
				// Data links only match other data links, and they are compared with the 㥊()
				// setting.
				return other.HasExternalData() && this.externalData.鳮(other.externalData, this.㥊());
			}
			return !other.HasExternalData() && this.Matches(other.linkName, other.workbook, other.IsSelfLink(), other.startupFlag, other.secondaryFlag);
		}
		internal void SignalCache()
		{
			if (this.cacheTable != null)
			{
				this.cacheTable.ꠢ();
			}
		}
		internal void ReleaseCache()
		{
			if (this.cacheTable != null)
			{
				this.cacheTable.ꤑ();
			}
		}
		internal void CollectSheets(ref sg_煎.EvalState state, int first, int last)
		{
			this.GetSheet(first).黌(ref state);
			while ((first = first + 1) <= last)
			{
				this.GetSheet(first).黌(ref state);
			}
		}
		internal ya GetSheet(sg_呝 sheet)
		{
			return this.sheetEntries[sheet.get_Index()];
		}
		internal void SetExternalData(sg_啌.yf data)
		{
			this.externalData = data;
			this.䆱();
		}
		/// <summary>
		/// A book from another owner (bzn differs from 㴆()) is stored by its name only, with no
		/// book reference.
		/// </summary>
		internal void SetTarget(string name, sg_卮 book, bool isSelf, bool isStartup, bool secondary)
		{
			if (book != null && book.bzn != this.㴆())
			{
				name = book.get_Name();
				book = null;
			}
			if (book != null)
			{
				this.linkName = book.cca();
			}
			else
			{
				this.linkName = new sg_꿛();
				this.linkName.鳮(name);
			}
			this.workbook = book;
			this.startupFlag = isStartup;
			this.secondaryFlag = secondary;
			this.selfFlag = isSelf;
			// 䆱 runs after every field is set, as SetExternalData does too.
			this.䆱();
		}
		internal bool IterateSheets(ref sg_煎.EvalState state, int first, int last, 蟷 cursor)
		{
			// cursor.dlr holds the current sheet index as a byte and is raised to first if it
			// lags. True means every sheet through last accepted the cursor; false means one
			// stopped it.
			if ((int)cursor.dlr < first)
			{
				cursor.dlr = (byte)first;
			}
			while (this.GetSheet((int)cursor.dlr).鷝(ref state, cursor))
			{
				if (cursor.dlr == last)
				{
					return true;
				}
				cursor.dlr += 1;
				// Before moving to the next sheet, dlp is copied into dlo and dll into dlk.
				cursor.dlo = cursor.dlp;
				cursor.dlk = cursor.dll;
			}
			return false;
		}
		internal sg_啌.䊠.tw GetOrCreateCache()
		{
			if (this.cacheTable == null)
			{
				this.cacheTable = new sg_啌.䊠.tw(this);
			}
			return this.cacheTable;
		}
		internal void ReadSheetNames(sg_턶 reader)
		{
			yd sheetReader = new yd();
			sheetReader.dpf = reader;
			sheetReader.鷝 = this;
			sheetReader.黌 = new List<ya>();
			sheetReader.dpf.鷝(new sg_ャ(sheetReader.鳮));
			// The read entries replace the old ones in document order.
			this.sheetEntries = sheetReader.黌.ToArray();
		}
		internal void ReadContent(sg_턶 reader)
		{
			ye contentReader = new ye();
			contentReader.dpg = reader;
			contentReader.鷝 = this;
			contentReader.dpg.鷝(new sg_ャ(contentReader.鳮));
		}
		internal void Write(sg_툥 writer)
		{
			writer.ꆙ().WriteStartElement("externalLink", sg_콘.딴);
			// DDE is tested before OLE, so data flagged both ways is written as a DDE link.
			if (this.IsDdeLink())
			{
				this.WriteDdeLink(writer);
			}
			else
			{
				if (this.IsOleLink())
				{
					this.WriteOleLink(writer);
				}
				else
				{
					this.WriteExternalBook(writer);
				}
			}
			writer.ꍷ();
		}
		internal void WriteDdeLink(sg_툥 writer)
		{
			writer.鷝("ddeLink");
			this.externalData.鳮(writer);
			this.cacheTable.鳮(writer);
			writer.ꍷ();
		}
		internal void WriteOleLink(sg_툥 writer)
		{
			writer.鷝("oleLink");
			this.externalData.鷝(writer);
			this.cacheTable.鷝(writer);
			writer.ꍷ();
		}
		internal void WriteExternalBook(sg_툥 writer)
		{
			writer.ꆙ().WriteStartElement("externalBook");
			// writer.ꊈ() supplies the relationship id that goes into both the relationship and the
			// r:id attribute.
			string text = writer.ꊈ();
			string text2 = this.LinkName().龻();
			if (this.HasValidName())
			{
				string startupPath = this.㴆().get_StartupPath();
				// Example: with startup path C:\S\ and name C:\S\a.xlsx, the relationship stores
				// a.xlsx with the startup type.
				if (startupPath.Length != 0 && text2.StartsWith(startupPath))
				{
					text2 = text2.Substring(startupPath.Length);
					writer.鳮(text2, "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlStartup", text);
				}
				else
				{
					// Other valid names are passed through sg_툥.鳮 with the owning book's full name
					// before they are stored.
					text2 = sg_툥.鳮(text2, this.㰗().get_FullName());
					writer.鳮(text2, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath", text);
				}
			}
			else
			{
				writer.鳮(text2, "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing", text);
			}
			writer.ꆙ().WriteAttributeString("xmlns", "r", null, sg_콘.뜒);
			writer.ꆙ().WriteAttributeString("r", "id", null, text);
			if (this.SheetCount() != 0)
			{
				writer.鷝("sheetNames");
				for (int i = 0; i < this.SheetCount(); i++)
				{
					writer.鷝("sheetName");
					writer.鷝("val", this.GetSheet(i).ꍷ());
					writer.ꍷ();
				}
				writer.ꍷ();
			}
			if (this.cacheTable != null)
			{
				this.cacheTable.黌(writer);
			}
			// sheetDataSet is opened only at the first sheet that has data, so nothing is written
			// when no sheet has any, and sheetId is the sheet's position.
			if (this.㰗().get_SaveLinkValues())
			{
				bool flag = false;
				for (int j = 0; j < this.SheetCount(); j++)
				{
					sg_悀 sheetData = this.GetSheet(j).ꆙ();
					if (sheetData != null)
					{
						if (!flag)
						{
							writer.鷝("sheetDataSet");
							flag = true;
						}
						writer.鷝("sheetData");
						writer.鳮("sheetId", j);
						sheetData.꺫(writer);
						writer.ꍷ();
					}
				}
				if (flag)
				{
					writer.ꍷ();
				}
			}
			writer.ꍷ();
		}
		internal override void 堙()
		{
			// Registers a self link in the factory's startup or default slot, which GetSelfLink
			// reads.
			if (this.IsSelfLink())
			{
				if (this.startupFlag)
				{
					this.㬨().startupLink = this;
					return;
				}
				this.㬨().defaultLink = this;
			}
		}
		internal override void 夈()
		{
			if (this.IsSelfLink())
			{
				if (this.startupFlag)
				{
					this.㬨().startupLink = null;
				}
				else
				{
					this.㬨().defaultLink = null;
				}
			}
			this.ClearState();
		}
		internal void OnWorkbookClosing(sg_卮 book, ref bool notified)
		{
			if (this.workbook == book)
			{
				// The hash value from before the change is handed to base.鳮 once the book and name
				// that feed GetHashCode have changed.
				uint hashCode = this.㿓();
				// The ref flag shared across links means the eao notification fires at most once
				// for each closing book.
				if (!notified)
				{
					book.뫎().뜒().eao.鳮(this.㰗(), book);
					notified = true;
				}
				// The link becomes name-only under the closed book's full name, and its sheet
				// entries are detached from their sheets.
				this.linkName = new sg_꿛();
				this.linkName.鳮(book.get_FullName());
				this.workbook = null;
				for (int i = 0; i < this.sheetEntries.Length; i++)
				{
					this.sheetEntries[i].鳮(null);
				}
				if (this.cacheTable != null)
				{
					this.cacheTable.鳮(book);
				}
				base.鳮(hashCode);
			}
		}
		internal bool AnySheet(ref sg_煎.EvalState state, int first, int last, ArgumentInfo argument, 仃 target)
		{
			if (this.GetWorkbook() != null)
			{
				do
				{
					// Returns at the first sheet whose test succeeds; an unloaded target never
					// matches.
					if (this.GetSheet(first).ꕕ().鳮(ref state, argument, target))
					{
						return true;
					}
				}
				while (++first <= last);
			}
			return false;
		}
		internal void VisitSheets(ref sg_煎.EvalState state, int first, int last)
		{
			int ebb = state.ebb;
			int ebc = state.ebc;
			int ebd = state.ebd;
			int num = state.ebe;
			this.GetSheet(first).龻(ref state);
			while ((first = first + 1) <= last)
			{
				state.ebb = ebb;
				state.ebc = ebc;
				state.ebd = ebd;
				state.ebe = num;
				this.GetSheet(first).龻(ref state);
			}
		}
		internal void Resolve()
		{
			if (this.HasName())
			{
				bool flag = false;
				if (!this.IsSelfLink() && this.workbook == null)
				{
					// An unloaded, non-self link looks for an open book with its name and, if one
					// is found, attaches to it and updates its hash.
					sg_卮 found = this.㴆().鳮(this.linkName.ꂪ());
					if (found != null)
					{
						uint hashCode = this.㿓();
						this.linkName = found.cca();
						this.workbook = found;
						base.鳮(hashCode);
						found.bzn.erv.덖();
					}
				}
				if (this.workbook != null)
				{
					int count = this.workbook.get_Sheets().Count;
					ya[] array = this.sheetEntries;
					int num = array.Length;
					ya[] array2 = array;
					// The old array is reused while every position keeps its entry; a new one is
					// made on the first mismatch or when the sheet count differs.
					if (count != num)
					{
						array2 = new ya[count];
					}
					int num2 = 0;
					for (int i = 0; i < count; i++)
					{
						sg_呝 sheet = this.workbook.黌(i);
						if (i < num)
						{
							ya entry = array[i];
							if (entry != null)
							{
								// An entry stays in place when it already points to this sheet, or
								// when it is unattached and the sheet accepts its name; taken
								// slots in the old array are cleared.
								if (object.ReferenceEquals(sheet, entry.ꕕ()))
								{
									array[i] = null;
									array2[i] = entry;
									num2++;
									continue;
								}
								if (entry.ꕕ() == null && sheet.鷝(entry.ꍷ()))
								{
									array[i] = null;
									array2[i] = entry;
									entry.鳮(sheet);
									num2++;
									continue;
								}
							}
							flag = true;
						}
						if (array2 == array)
						{
							array2 = new ya[count];
							if (i != 0)
							{
								// Entries already kept are copied to the new array, and their old
								// slots are cleared so the search below cannot take them twice.
								ArrayUtil.鳮(array, array2, i);
								for (int j = 0; j < i; j++)
								{
									array[j] = null;
								}
							}
						}
						// Example: old [A,B] against sheets [B,A]: at 0, B is found at old slot 1
						// and renumbered to 0; at 1, A is found at old slot 0 and becomes 1. flag
						// is set, so 퐃 is called.
						for (int k = 0; k < num; k++)
						{
							ya candidate = array[k];
							if (candidate != null)
							{
								if (object.ReferenceEquals(sheet, candidate.ꕕ()))
								{
									array[k] = null;
									candidate.鳮(i);
									array2[i] = candidate;
									num2++;
									break;
								}
								if (sheet.鷝(candidate.ꍷ()))
								{
									array[k] = null;
									candidate.鳮(i);
									array2[i] = candidate;
									candidate.鳮(sheet);
									num2++;
									break;
								}
							}
						}
						// A sheet with no matching old entry gets a new one.
						if (array2[i] == null)
						{
							array2[i] = new ya(this, sheet, i);
						}
					}
					this.sheetEntries = array2;
					if (num2 < num)
					{
						for (int l = 0; l < array.Length; l++)
						{
							ya stale = array[l];
							if (stale != null)
							{
								// Old entries with no sheet are marked with index -1 and count as
								// a change.
								stale.鳮(-1);
								flag = true;
							}
						}
					}
					if (flag)
					{
						this.㰗().퐃();
					}
				}
				else
				{
					if (this.sheetEntries != null)
					{
						for (int m = 0; m < this.sheetEntries.Length; m++)
						{
							// With no loaded book, every entry is detached from its sheet.
							this.sheetEntries[m].鳮(null);
						}
					}
				}
				if (this.ValueCache() != null)
				{
					this.ValueCache().鳮();
				}
			}
		}
		internal void CopySheetsFrom(ExternalLink source)
		{
			if (this.HasName())
			{
				// Resolve runs first; source names are copied only when the link still has no
				// entries after it.
				this.Resolve();
				if (this.sheetEntries.Length == 0)
				{
					int num = source.SheetCount();
					ya[] array = new ya[num];
					for (int i = 0; i < num; i++)
					{
						array[i] = new ya(this, source.GetSheet(i).ꍷ(), i);
					}
					this.sheetEntries = array;
				}
			}
		}
		internal void LoadSheetsFrom(sg_卮 book)
		{
			// Builds one entry per sheet from book.셗(), named by each sheet's 즾().
			int num = book.셗();
			ya[] array = new ya[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = new ya(this, book.黌(i).즾(), i);
			}
			this.sheetEntries = array;
		}
		internal void Verify()
		{
		}
		bool sg_粂<ExternalLink>.甊(ExternalLink other)
		{
			return this.Matches(other);
		}
	}
}
