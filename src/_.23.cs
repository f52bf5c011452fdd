/*
 * Holds auto-filter criterion helpers and the cell value wrappers of a worksheet. ln converts
 * dynamic filter criteria to and from their text names. lp matches cells against the icon a cell
 * displays, and reads and writes its settings by name. lu, lw, lx, ly and lv expose error,
 * logical, number, text and formula contents through IValue, with shared instances for errors and
 * logicals. lz is a pair key looked up through the ma table, and mc packs flags and a byte offset
 * that describe a string held in a shared byte buffer, including its header layout and reference
 * count.
 */
using System.Text;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class sg_炌 : sg_煩, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, sg_瑷, ITab, sg_獸<sg_炌>
{
	internal partial class kc : IAutoFilter
	{
		internal partial class kd : IFilter
		{
			/// <summary>
			/// Values run 0, 2, 4 up to 14, so each member is twice its position.
			/// </summary>
			internal enum kh
			{
				査 = 0,
				栌 = 2 + 0,
				栝 = 2 + 2,
				栮 = 2 + 4,
				栿 = 2 + 6,
				桐 = 2 + 8,
				桡 = 2 + 10,
				桲 = 2 + 12,
			}
			/// <summary>
			/// Values run 1 to 6 with no zero member, so default(ki) is not a named member; kn
			/// below has the same shape.
			/// </summary>
			internal enum ki
			{
				査 = 1,
				栌 = 2 + 0,
				栝 = 2 + 1,
				栮 = 2 + 2,
				栿 = 2 + 3,
				桐 = 2 + 4,
			}
			internal enum kn
			{
				査 = 1,
				栌 = 2 + 0,
				栝 = 2 + 1,
				栮 = 2 + 2,
				栿 = 2 + 3,
				桐 = 2 + 4,
			}

			internal partial class ln : kd.ke
			{
				private enum lo
				{
					査, 栌, 栝, 栮, 栿
				}

				/// <summary>
				/// Maps a dynamic filter name to DynamicFilterCriteria, with "null" mapping to 0.
				/// Any other unknown name is passed to reader.栿() before 0 is returned, so it
				/// yields the same value as "null".
				/// </summary>
				private static DynamicFilterCriteria 査(sg_殳 reader, string text)
				{
					switch (text)
					{
						case "null": return 0;
						case "aboveAverage": return DynamicFilterCriteria.AboveAverage;
						case "belowAverage": return DynamicFilterCriteria.BelowAverage;
						case "tomorrow": return DynamicFilterCriteria.Tomorrow;
						case "today": return DynamicFilterCriteria.Today;
						case "yesterday": return DynamicFilterCriteria.Yesterday;
						case "nextWeek": return DynamicFilterCriteria.NextWeek;
						case "thisWeek": return DynamicFilterCriteria.ThisWeek;
						case "lastWeek": return DynamicFilterCriteria.LastWeek;
						case "nextMonth": return DynamicFilterCriteria.NextMonth;
						case "thisMonth": return DynamicFilterCriteria.ThisMonth;
						case "lastMonth": return DynamicFilterCriteria.LastMonth;
						case "nextQuarter": return DynamicFilterCriteria.NextQuarter;
						case "thisQuarter": return DynamicFilterCriteria.ThisQuarter;
						case "lastQuarter": return DynamicFilterCriteria.LastQuarter;
						case "nextYear": return DynamicFilterCriteria.NextYear;
						case "thisYear": return DynamicFilterCriteria.ThisYear;
						case "lastYear": return DynamicFilterCriteria.LastYear;
						case "yearToDate": return DynamicFilterCriteria.YearToDate;
						case "Q1": return DynamicFilterCriteria.AllDatesInPeriodQuarter1;
						case "Q2": return DynamicFilterCriteria.AllDatesInPeriodQuarter2;
						case "Q3": return DynamicFilterCriteria.AllDatesInPeriodQuarter3;
						case "Q4": return DynamicFilterCriteria.AllDatesInPeriodQuarter4;
						case "M1": return DynamicFilterCriteria.AllDatesInPeriodJanuary;
						case "M2": return DynamicFilterCriteria.AllDatesInPeriodFebruary;
						case "M3": return DynamicFilterCriteria.AllDatesInPeriodMarch;
						case "M4": return DynamicFilterCriteria.AllDatesInPeriodApril;
						case "M5": return DynamicFilterCriteria.AllDatesInPeriodMay;
						case "M6": return DynamicFilterCriteria.AllDatesInPeriodJune;
						case "M7": return DynamicFilterCriteria.AllDatesInPeriodJuly;
						case "M8": return DynamicFilterCriteria.AllDatesInPeriodAugust;
						case "M9": return DynamicFilterCriteria.AllDatesInPeriodSeptember;
						case "M10": return DynamicFilterCriteria.AllDatesInPeriodOctober;
						case "M11": return DynamicFilterCriteria.AllDatesInPeriodNovember;
						case "M12": return DynamicFilterCriteria.AllDatesInPeriodDecember;
					}
					reader.栿();
					return 0;
				}
				/// <summary>
				/// Inverse of the reader overload: each listed criterion returns the name that
				/// overload accepts. 0 and any unlisted value are written as "null", so they read
				/// back as 0.
				/// </summary>
				private static string 査(sg_毄 writer, DynamicFilterCriteria criteria)
				{
					switch (criteria)
					{
						case 0: return "null";
						case DynamicFilterCriteria.AboveAverage: return "aboveAverage";
						case DynamicFilterCriteria.BelowAverage: return "belowAverage";
						case DynamicFilterCriteria.Tomorrow: return "tomorrow";
						case DynamicFilterCriteria.Today: return "today";
						case DynamicFilterCriteria.Yesterday: return "yesterday";
						case DynamicFilterCriteria.NextWeek: return "nextWeek";
						case DynamicFilterCriteria.ThisWeek: return "thisWeek";
						case DynamicFilterCriteria.LastWeek: return "lastWeek";
						case DynamicFilterCriteria.NextMonth: return "nextMonth";
						case DynamicFilterCriteria.ThisMonth: return "thisMonth";
						case DynamicFilterCriteria.LastMonth: return "lastMonth";
						case DynamicFilterCriteria.NextQuarter: return "nextQuarter";
						case DynamicFilterCriteria.ThisQuarter: return "thisQuarter";
						case DynamicFilterCriteria.LastQuarter: return "lastQuarter";
						case DynamicFilterCriteria.NextYear: return "nextYear";
						case DynamicFilterCriteria.ThisYear: return "thisYear";
						case DynamicFilterCriteria.LastYear: return "lastYear";
						case DynamicFilterCriteria.YearToDate: return "yearToDate";
						case DynamicFilterCriteria.AllDatesInPeriodQuarter1: return "Q1";
						case DynamicFilterCriteria.AllDatesInPeriodQuarter2: return "Q2";
						case DynamicFilterCriteria.AllDatesInPeriodQuarter3: return "Q3";
						case DynamicFilterCriteria.AllDatesInPeriodQuarter4: return "Q4";
						case DynamicFilterCriteria.AllDatesInPeriodJanuary: return "M1";
						case DynamicFilterCriteria.AllDatesInPeriodFebruary: return "M2";
						case DynamicFilterCriteria.AllDatesInPeriodMarch: return "M3";
						case DynamicFilterCriteria.AllDatesInPeriodApril: return "M4";
						case DynamicFilterCriteria.AllDatesInPeriodMay: return "M5";
						case DynamicFilterCriteria.AllDatesInPeriodJune: return "M6";
						case DynamicFilterCriteria.AllDatesInPeriodJuly: return "M7";
						case DynamicFilterCriteria.AllDatesInPeriodAugust: return "M8";
						case DynamicFilterCriteria.AllDatesInPeriodSeptember: return "M9";
						case DynamicFilterCriteria.AllDatesInPeriodOctober: return "M10";
						case DynamicFilterCriteria.AllDatesInPeriodNovember: return "M11";
						case DynamicFilterCriteria.AllDatesInPeriodDecember: return "M12";
					}
					return "null";
				}
			}
			/// <summary>
			/// Criterion that matches cells by the icon they display; a null iconCriteria means the
			/// filter selects cells showing no icon.
			/// </summary>
			internal class lp : kd.ke
			{
				private sg_珍 iconCriteria;
				internal lp(kd filter) : base(filter) { }
				internal lp(kd filter, sg_珍 criteria) : base(filter) { iconCriteria = criteria; }
				/// <summary>
				/// Copies onto another filter by looking the icon up again by its set 栝() and index
				/// 栮() through the target filter's bwr.bwo.coj chain, rather than copying the
				/// reference.
				/// </summary>
				internal override ke 洘(kd filter)
				{
					lp copy = new lp(filter);
					if (iconCriteria != null)
						copy.iconCriteria = filter.bwr.bwo.coj.梔().査(iconCriteria.栝(), iconCriteria.栮());
					return copy;
				}
				internal override mq.nv 淵() { return mq.nv.栝; }
				internal override bool 渹() { return false; }
				internal override AutoFilterOperator 洩() { return iconCriteria == null ? AutoFilterOperator.NoIcon : AutoFilterOperator.Icon; }
				internal override object 洺() { return iconCriteria; }
				/// <summary>
				/// Every value kind ignores the value itself and defers to MatchesIcon, because the
				/// icon depends only on the cell's displayed formatting.
				/// </summary>
				internal override bool 涱(int row, int column) { return MatchesIcon(row, column); }
				internal override bool 淂(int row, int column, sg_皆 text) { return MatchesIcon(row, column); }
				internal override bool 测(int row, int column, double number) { return MatchesIcon(row, column); }
				internal override bool 淓(int row, int column, bool logical) { return MatchesIcon(row, column); }
				internal override bool 淤(int row, int column, ValueError error) { return MatchesIcon(row, column); }
				/// <summary>
				/// Has the owning sheet fill in the cell's display state, then compares its icon
				/// edq with the criterion's icon, or with Icon.NoCellIcon when the operator is
				/// NoIcon.
				/// </summary>
				private bool MatchesIcon(int row, int column)
				{
					sg_炌 sheet = bwy.bwr.bwo;
					sg_瞧 format = sg_瞧.edm;
					sg_瞸 display = sg_瞸.edp;
					bool firstFlag = false, secondFlag = false;
					sheet.査(row, column, ref format, ref display, ref firstFlag, ref secondFlag);
					return 洩() == AutoFilterOperator.Icon ? display.edq == iconCriteria.栌() : display.edq == Icon.NoCellIcon;
				}
				/// <summary>
				/// Reads the settings by name, with iconSet starting at ThreeArrows and iconId at
				/// -1; unknown names go to reader.栿(). The criterion is set only if an iconId was
				/// read, so input with an iconSet but no iconId leaves iconCriteria null and the
				/// filter becomes NoIcon.
				/// </summary>
				internal void 査(sg_殳 reader)
				{
					IconSet iconSet = IconSet.ThreeArrows;
					int iconId = -1;
					reader.査(new sg_渆(delegate
					{
						switch (reader.槆())
						{
							case "iconSet":
								iconSet = sg_珍.xt.査(reader.殀());
								break;
							case "iconId":
								iconId = reader.欼();
								break;
							default:
								reader.栿();
								break;
						}
					}));
					if (iconId != -1)
						iconCriteria = GetWorkbook().IconSets[iconSet][iconId] as sg_珍;
				}
				/// <summary>
				/// Always writes iconSet, but writes iconId only for an Icon filter. A NoIcon
				/// filter therefore writes ThreeArrows with no iconId, which 査(reader) turns back
				/// into a null criterion, so NoIcon survives the round trip.
				/// </summary>
				internal override void 浾(sg_毄 writer)
				{
					writer.栌("iconFilter");
					IconSet iconSet;
					int iconId;
					if (洩() == AutoFilterOperator.Icon)
					{
						iconSet = iconCriteria.栝();
						iconId = iconCriteria.栮();
					}
					else
					{
						iconSet = IconSet.ThreeArrows;
						iconId = -1;
					}
					writer.栌("iconSet", sg_珍.xt.査(iconSet));
					if (iconId != -1)
						writer.査("iconId", iconId);
					writer.桲();
				}
				private IWorkbook GetWorkbook() { return bwy.bwr.bwo.coj; }
			}

			/// <summary>
			/// List of filters that also serves as IFilters. 査() reads Count once, then calls
			/// 査(true) on each filter in index order.
			/// </summary>
			internal class lr : List<kd>, IFilters
			{
				internal lr(int capacity) : base(capacity) { }
				IFilter IFilters.this[int index] { get { return this[index]; } }
				internal void 査()
				{
					int count = Count;
					for (int i = 0; i < count; i++)
						this[i].査(true);
				}
			}
		}
	}
	/// <summary>
	/// Error value with one shared instance per error; the constructor is private, so all instances
	/// come from bzc.
	/// </summary>
	internal sealed class lu : IValue
	{
		/// <summary>
		/// The array initializer also assigns bzd through 桲 as it runs. Static initializers run in
		/// textual order, so those later fields, which have no initializers of their own, keep
		/// these values; adding initializers to them would overwrite them. Slot 0 is null.
		/// </summary>
		internal static readonly lu[] bzc = {null, bzd = new lu(ValueError.Null), bze = new lu(ValueError.Div0), bzf = new lu(ValueError.Value), bzg = new lu(ValueError.Ref), bzh = new lu(ValueError.Name), bzi = new lu(ValueError.Num), 桲 = new lu(ValueError.NA)};
		internal static readonly lu bzd;
		internal static readonly lu bze;
		internal static readonly lu bzf;
		internal static readonly lu bzg;
		internal static readonly lu bzh;
		internal static readonly lu bzi;
		internal static readonly lu 桲;
		private ValueError error;
		ValueError IValue.Error { get { return error; } }
		string IValue.Formula { get { return null; } }
		bool IValue.HasFormula { get { return false; } }
		bool IValue.Logical { get { return false; } }
		double IValue.Number { get { return double.NaN; } }
		string IValue.Text { get { return null; } }
		ValueType IValue.Type { get { return ValueType.Error; } }
		void IValue.GetFormula(StringBuilder builder) { builder.Length = 0; }
		void IValue.GetText(StringBuilder builder) { builder.Length = 0; }
		/// <summary>
		/// Indexes bzc by the numeric ValueError, so each error's enum value must match its slot. A
		/// value equal to 0 yields null, and one above 7 throws IndexOutOfRangeException.
		/// </summary>
		internal static lu 査(ValueError value) { return bzc[(int)value]; }
		private lu(ValueError value) { error = value; }
	}
	/// <summary>
	/// Formula value: each member looks up the handler at cell.橎()[cell.機()] and passes the cell by
	/// ref, so the result is computed on every access rather than stored.
	/// </summary>
	internal sealed class lv : IValue
	{
		private sg_煘.vi cell;
		ValueError IValue.Error { get { return cell.橎()[cell.機()].査(ref cell); } }
		string IValue.Formula { get { return cell.橎()[cell.機()].栌(ref cell); } }
		bool IValue.HasFormula { get { return true; } }
		bool IValue.Logical { get { return cell.橎()[cell.機()].栝(ref cell); } }
		double IValue.Number { get { return cell.橎()[cell.機()].栮(ref cell); } }
		string IValue.Text { get { return cell.橎()[cell.機()].栿(ref cell); } }
		ValueType IValue.Type { get { return cell.橎()[cell.機()].査(cell.櫸(), cell.檁()); } }
		void IValue.GetFormula(StringBuilder builder) { cell.橎()[cell.機()].査(ref cell, builder); }
		void IValue.GetText(StringBuilder builder) { cell.橎()[cell.機()].査(ref cell, builder, cell.檁()); }
		/// <summary>
		/// Two instances are equal when their cells share the same 橰() object by reference and have
		/// the same 檁() value.
		/// </summary>
		public override bool Equals(object obj) { lv other = obj as lv; return other != null && ReferenceEquals(this.cell.橰(), other.cell.橰()) && cell.檁() == other.cell.檁(); }
		public override int GetHashCode() { return base.GetHashCode(); }
		internal lv(sg_煘 formulas, int index) { cell = new sg_煘.vi(formulas, index); }
	}
	/// <summary>
	/// Logical value with exactly two shared instances; 査 returns one of them, so calls do not
	/// allocate.
	/// </summary>
	internal sealed class lw : IValue
	{
		private static readonly lw trueValue = new lw(true);
		private static readonly lw falseValue = new lw(false);
		private bool logical;
		ValueError IValue.Error { get { return ValueError.None; } }
		string IValue.Formula { get { return null; } }
		bool IValue.HasFormula { get { return false; } }
		bool IValue.Logical { get { return logical; } }
		double IValue.Number { get { return double.NaN; } }
		string IValue.Text { get { return null; } }
		ValueType IValue.Type { get { return ValueType.Logical; } }
		void IValue.GetFormula(StringBuilder builder) { builder.Length = 0; }
		void IValue.GetText(StringBuilder builder) { builder.Length = 0; }
		private lw(bool value) { logical = value; }
		internal static lw 査(bool value) { return value ? trueValue : falseValue; }
	}
	internal sealed class lx : IValue
	{
		private double number;
		ValueError IValue.Error { get { return ValueError.None; } }
		string IValue.Formula { get { return null; } }
		bool IValue.HasFormula { get { return false; } }
		bool IValue.Logical { get { return false; } }
		double IValue.Number { get { return number; } }
		string IValue.Text { get { return null; } }
		ValueType IValue.Type { get { return ValueType.Number; } }
		void IValue.GetFormula(StringBuilder builder) { builder.Length = 0; }
		void IValue.GetText(StringBuilder builder) { builder.Length = 0; }
		/// <summary>
		/// Equal when both hold the same double by ==. Hashing is delegated to sg_玚.査, with 1 as
		/// its first argument.
		/// </summary>
		public override bool Equals(object obj) { lx other = obj as lx; return other != null && this.number == other.number; }
		public override int GetHashCode() { return sg_玚.査(1, ref number); }
		internal lx(double value) { number = value; }
	}
	/// <summary>
	/// Text value that refers to an entry in a string store by index. Text and GetText resolve the
	/// entry on every call through the store returned by text.栌().
	/// </summary>
	internal sealed class ly : IValue
	{
		private sg_煘.vh text;
		internal ly(sg_皨 strings, int index) { text.査(strings, index); }
		ValueError IValue.Error { get { return ValueError.None; } }
		string IValue.Formula { get { return null; } }
		bool IValue.HasFormula { get { return false; } }
		bool IValue.Logical { get { return false; } }
		double IValue.Number { get { return double.NaN; } }
		string IValue.Text { get { sg_皨.yo store = text.栌(); return store.栝()[text.栮()].栿(store); } }
		ValueType IValue.Type { get { return ValueType.Text; } }
		void IValue.GetFormula(StringBuilder builder) { builder.Length = 0; }
		void IValue.GetText(StringBuilder builder) { sg_皨.yo store = text.栌(); store.栝()[text.栮()].査(store, builder); }
	}
	/// <summary>
	/// Key made of an int and a short, used with the ma table.
	/// </summary>
	internal class lz : sg_獧, sg_獸<lz>
	{
		private int first;
		private short second;
		internal lz() { }
		internal lz(int firstValue, int secondValue) { 査(firstValue, secondValue); }
		/// <summary>
		/// Places second above bit 20, e.g. first 5 and second 3 give 3 * 0x100000 + 5 = 3145733.
		/// </summary>
		public override int GetHashCode() { return second * 0x100000 + first; }
		public bool 狟(lz other) { return first == other.first && second == other.second; }
		/// <summary>
		/// The short cast keeps the low 16 bits, so 70000 is stored as 4464.
		/// </summary>
		internal void 査(int firstValue, int secondValue) { first = firstValue; second = (short)secondValue; }
		/// <summary>
		/// Lookup table of lz keys. 査 refills the single probe instance and passes it to 桲, so a
		/// lookup allocates no key; the probe is overwritten on each call.
		/// </summary>
		internal class ma : sg_玉<lz>.rk
		{
			private lz probe = new lz();
			internal ma() : base(7) { }
			internal lz 査(int firstValue, int secondValue) { probe.査(firstValue, secondValue); return 桲(probe); }
		}
	}
	internal class mb : lz
	{
		private sg_汮 whenTrue, whenFalse;
		internal mb(int firstValue, int secondValue) : base(firstValue, secondValue) { }
		/// <summary>
		/// Passes item to whenTrue when useFirst is set and to whenFalse otherwise, and does
		/// nothing while state.涱 is false.
		/// </summary>
		internal void 査(sg_督 state, sg_汮 item, bool useFirst)
		{
			if (state.涱)
			{
				if (useFirst)
					whenTrue.査(item);
				else
					whenFalse.査(item);
			}
		}
	}
	internal partial struct mc
	{
		/// <summary>
		/// Bit 31 marks one-byte characters, and bit 30 enables the dvu entry notifications. Bit 29
		/// selects the long header, bit 28 is set on the first reference, and the low 27 bits hold
		/// a separate value.
		/// </summary>
		internal uint bzs;
		/// <summary>
		/// Byte offset of the string's header in store.栮(); 0 means no storage is held, which 桡()
		/// tests.
		/// </summary>
		internal int bzt;
		private const uint bzu = 0x80000000;
		private const uint bzv = 0x40000000;
		private const uint bzw = bzu | bzv;
		private const uint bzx = 0x20000000;
		private const uint bzy = 0x10000000;
		/// <summary>
		/// Mask for the low 27 bits: 桲() and 栌(int) read and replace only these bits and leave the
		/// four flag bits alone.
		/// </summary>
		private const uint bzz = 0x7FFFFFF;
		private const int 梃 = 0;
		private const int 梔 = 1;
		private const int 梥 = 2;
		private const int 梶 = 0;
		private const int 棇 = 2 + 2;
		private const int 棘 = 2 + 4;
		private const int 棩 = 255;
		private const int 棺 = 255;

		internal bool 栌() { return (bzs & bzu) != 0; }
		internal bool 栝() { return (bzs & bzv) != 0; }
		/// <summary>
		/// True for the short layout: 1-byte count at bzt, 1-byte length at bzt + 1, data from bzt
		/// + 2. Otherwise there is a 4-byte count, then a 2-byte length at bzt + 4, and data from
		/// bzt + 6, with multi-byte fields little-endian.
		/// </summary>
		private bool 査() { return (bzs & bzx) == 0; }
		internal bool 栮() { return (bzs & bzy) != 0; }
		internal int 栿() { return bzt + (査() ? 2 : 6); }
		internal uint 桐() { return bzs & bzw; }
		internal bool 桡() { return bzt == 0; }
		/// <summary>
		/// Whether a length fits the short layout's single length byte, that is, 255 or less.
		/// </summary>
		internal bool 査(int length) { return length <= 棺; }

		internal int 桲() { return (int)(bzs & bzz); }
		internal void 栌(int value) { bzs = (bzs & ~bzz) | (uint)value; }
		/// <summary>
		/// Total bytes the string occupies: header plus characters, doubled for two-byte
		/// characters. Short layout with one-byte characters and length 5 gives 7; with two-byte
		/// characters, 12; long layout, two-byte, length 300 gives 606.
		/// </summary>
		internal int 査(sg_皨.yo store)
		{
			if (査())
			{
				int length = store.栮()[bzt + 1];
				if (!栌())
					length = length*2;
				return length + 2;
			}
			else
			{
				int length = 栝(store);
				if (!栌())
					length = length*2;
				return length + 6;
			}
		}
		/// <summary>
		/// Replaces all flags and the low value at once and forgets the offset, without touching
		/// the store.
		/// </summary>
		internal void 栝(int value) { bzs = (uint)value; bzt = 0; }
		/// <summary>
		/// Adds a reference. On the first one it sets bit 28 and, if bit 30 is on, calls 滴() on
		/// each entry registered under key in store.dvu; later calls read the current count
		/// instead. The new count is written through the 査(store, uint) overload.
		/// </summary>
		internal void 査(sg_皨.yo store, int key)
		{
			uint count = 0;
			if (!this.栮())
			{
				bzs |= bzy;
				if (栝())
				{
					sg_皆.yk[] entries = store.dvu.梶(key);
					for (int i = 0; i < entries.Length; i++)
						entries[i].査().滴();
				}
			}
			else
				count = 栮(store);
			査(store, count + 1);
		}
		/// <summary>
		/// Adds a reference without entry notifications; a current count of 0 sets bit 28 as the
		/// first-reference marker.
		/// </summary>
		internal void 栌(sg_皨.yo store)
		{
			uint count = 栮(store);
			if (count == 0)
				bzs |= bzy;
			査(store, count + 1);
		}
		/// <summary>
		/// Drops a reference. At the last one it calls store.桡(key), removes the dvu entries and
		/// calls 漧() on each when bit 30 is on, and passes bzt and the byte size to store.査. Only
		/// then does it clear bzt and the four flags, keeping the low 27 bits; the size must be
		/// computed first because it reads the header at bzt.
		/// </summary>
		internal void 栌(sg_皨.yo store, int key)
		{
			uint count = 栮(store);
			if (count == 1)
			{
				store.桡(key);
				if (栝())
				{
					sg_皆.yk[] entries = store.dvu.梶(key);
					store.dvu.棇(key);
					for (int i = 0; i < entries.Length; i++)
						entries[i].査().漧();
				}
				store.査(bzt, 査(store));
				bzt = 0;
				bzs &= bzz;
			}
			else
				査(store, count - 1);
		}

		/// <summary>
		/// Returns one byte widened for one-byte characters, otherwise two bytes little-endian,
		/// e.g. bytes 0x41, 0x00 give 'A'.
		/// </summary>
		internal char 栝(sg_皨.yo store, int index)
		{
			int start = 栿();
			return 栌() ? (char)store.栮()[start + index] : (char)(store.栮()[start + index*2] | store.栮()[start + index*2 + 1]<<8);
		}
		internal int 栝(sg_皨.yo store) { return 査() ? (int)store.栮()[bzt + 1] : (int)store.栮()[bzt + 4] | (int)store.栮()[bzt + 5]<<8; }
		/// <summary>
		/// Writes the length field of the current layout. The short layout keeps only the low byte,
		/// so a length above 255 loses its high bits there; 査(int) tests for this.
		/// </summary>
		internal void 栮(sg_皨.yo store, int length)
		{
			if (査())
				store.栮()[bzt + 1] = (byte)length;
			else
			{
				store.栮()[bzt + 4] = (byte)length;
				store.栮()[bzt + 5] = (byte)(length>>8);
			}
		}
		internal uint 栮(sg_皨.yo store) { return 査() ? (uint)store.栮()[bzt] : (uint)store.栮()[bzt] | (uint)store.栮()[bzt + 1]<<8 | (uint)store.栮()[bzt + 2]<<16 | (uint)store.栮()[bzt + 3]<<24; }
	}
}
