/*
 * Exposes one conditional-format condition of a worksheet range as a formatting object. CellFormat
 * addresses the condition by its index within a FormatEntry and serves the IFormatCondition,
 * IInterior and IFont views, while BorderSet serves its borders, either all edges or one. Every
 * read goes through GetCondition, which validates owner, entry and index first. Style writes go
 * through the ConditionEditor struct: it snapshots the condition, prepares or copies it only on
 * the first real change, and Commit registers any new entry and notifies the range. Delete, and
 * moving the condition to another entry, clear node; after that, members that reach GetCondition
 * throw InvalidOperationException.
 */
using System;
using System.Collections;
using SpreadsheetGear;

internal partial class Worksheet :
	sg_悀,
	IWorksheet,
	ISheet,
	IPrintable,
	SpreadsheetGear.Advanced.Cells.IValues,
	IWorksheetWindowInfos,
	sg_誃,
	sg_粂<Worksheet>,
	ITab
{
	internal partial class CellRange :
		IRange,
		IEnumerable,
		IPrintable,
		IHyperlinks
	{
		internal partial class CellFormat :
			sg_菺,
			IFormatCondition,
			sg_蓩,
			IInterior,
			sg_舜,
			IFont
		{
			internal partial class BorderSet :
				IBorders,
				sg_耾,
				SpreadsheetGear.IBorder
			{
				/// <summary>
				/// The conditional format whose condition this border view reads and edits; every
				/// access resolves the condition afresh through it.
				/// </summary>
				private CellRange.CellFormat cellFormat;
				/// <summary>
				/// Flag set of covered edges: a single edge for objects returned by the indexer,
				/// All for the object from CellFormat.Borders. Setters write every included edge,
				/// while getters of a non-single set read the top edge.
				/// </summary>
				private BorderSet.BorderEdges edges;
				/// <summary>
				/// Returns a fresh single-edge view sharing the same CellFormat; only the four edge
				/// indexes are accepted, and any other BordersIndex throws
				/// IndexOutOfRangeException.
				/// </summary>
				IBorder IBorders.this [BordersIndex index] {
					get {
						switch (index) {
						case BordersIndex.EdgeTop:
							return new BorderSet (cellFormat, BorderSet.BorderEdges.Top);
						case BordersIndex.EdgeLeft:
							return new BorderSet (cellFormat, BorderSet.BorderEdges.Left);
						case BordersIndex.EdgeRight:
							return new BorderSet (cellFormat, BorderSet.BorderEdges.Right);
						case BordersIndex.EdgeBottom:
							return new BorderSet (cellFormat, BorderSet.BorderEdges.Bottom);
						default:
							throw new IndexOutOfRangeException ("Invalid conditional format border: " + index);
						}
					}
				}
				/// <summary>
				/// Raw, unresolved edge color for callers working through sg_耾; the public Color
				/// and ColorIndex resolve it against the style source.
				/// </summary>
				sg_涒 sg_耾.䕭 ()
				{
					return GetEdgeColor ();
				}
				void sg_耾.䙜 (sg_涒 color)
				{
					鳮 (color);
				}
				public SpreadsheetGear.Color Color {
					get {
						return GetEdgeColor ().鳮 (GetStyleSource (), true);
					}
					set {
						鳮 (sg_涒.鳮 (value, true));
					}
				}
				/// <summary>
				/// ColorDefined, LineStyleDefined and WeightDefined all report the same
				/// IsEdgeDefined result, so an edge's color and style are not reported as defined
				/// separately here.
				/// </summary>
				public bool ColorDefined {
					get {
						return IsEdgeDefined ();
					}
				}
				public int ColorIndex {
					get {
						return GetEdgeColor ().鷝 (GetStyleSource (), true);
					}
					set {
						鳮 (sg_涒.鷝 (value));
					}
				}
				/// <summary>
				/// Fixed at four, the number of edges the indexer accepts, whatever edges this view
				/// covers.
				/// </summary>
				public int Count {
					get {
						return 4;
					}
				}
				/// <summary>
				/// Getter and setter split and rebuild the edge's single sg_峄 value: the getter
				/// extracts the line style, and the setter combines the new line style with the
				/// weight taken from the current edge through sg_嶳.鳮, the same call the Weight
				/// getter uses, so the weight is kept.
				/// </summary>
				public LineStyle LineStyle {
					get {
						return sg_嶳.鷝 (GetEdgeStyle ());
					}
					set {
						CheckOwner ();
						// One editor collects the edits of all included edges, so an All set is
						// prepared or copied at most once and committed with a single
						// notification.
						CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (cellFormat);
						if (IncludesTop ()) {
							sg_峄 topStyle = sg_嶳.鳮 (value, sg_嶳.鳮 (editor.Original ().쁨 ()));
							// Edits only when the edge is undefined or its style differs; if no
							// included edge changes, Edit is never called and Commit does nothing.
							if (!editor.Original ().뺊 () || editor.Original ().쁨 () != topStyle) {
								editor.Edit ().黌 (topStyle);
							}
						}
						if (IncludesLeft ()) {
							sg_峄 leftStyle = sg_嶳.鳮 (value, sg_嶳.鳮 (editor.Original ().뫎 ()));
							if (!editor.Original ().룰 () || editor.Original ().뫎 () != leftStyle) {
								editor.Edit ().鳮 (leftStyle);
							}
						}
						if (IncludesBottom ()) {
							sg_峄 bottomStyle = sg_嶳.鳮 (value, sg_嶳.鳮 (editor.Original ().쌵 ()));
							if (!editor.Original ().셗 () || editor.Original ().쌵 () != bottomStyle) {
								editor.Edit ().龻 (bottomStyle);
							}
						}
						if (IncludesRight ()) {
							sg_峄 rightStyle = sg_嶳.鳮 (value, sg_嶳.鳮 (editor.Original ().붛 ()));
							if (!editor.Original ().뮽 () || editor.Original ().붛 () != rightStyle) {
								editor.Edit ().鷝 (rightStyle);
							}
						}
						// Commits with FormatAndLayout, unlike the interior and font setters,
						// which use the one-argument Commit and so Format.
						editor.Commit (sg_赐.FormatAndLayout);
					}
				}
				public bool LineStyleDefined {
					get {
						return IsEdgeDefined ();
					}
				}
				/// <summary>
				/// Setter keeps the value returned by 龻 on the current edge color and replaces only
				/// the theme index.
				/// </summary>
				public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor {
					get {
						return GetEdgeColor ().ꠢ ();
					}
					set {
						鳮 (sg_涒.鳮 (value, GetEdgeColor ().龻 ()));
					}
				}
				/// <summary>
				/// The setter converts the double through sg_涒.鳮 and stores it as an int; when the
				/// edge color is not a theme color, the setter neither changes anything nor throws.
				/// </summary>
				public double TintAndShade {
					get {
						return GetEdgeColor ().黌 ();
					}
					set {
						sg_涒 color = GetEdgeColor ();
						if (color.Ꙅ () == sg_涒.ColorType.Theme) {
							鳮 (sg_涒.鳮 (color.ꠢ (), (int)sg_涒.鳮 (value)));
						}
					}
				}
				/// <summary>
				/// Mirror of LineStyle: the setter combines the new weight with the line style
				/// taken from the current edge through sg_嶳.鷝, the same call the LineStyle getter
				/// uses.
				/// </summary>
				public BorderWeight Weight {
					get {
						return sg_嶳.鳮 (GetEdgeStyle ());
					}
					set {
						CheckOwner ();
						CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (cellFormat);
						if (IncludesTop ()) {
							sg_峄 topStyle = sg_嶳.鳮 (value, sg_嶳.鷝 (editor.Original ().쁨 ()));
							if (!editor.Original ().뺊 () || editor.Original ().쁨 () != topStyle) {
								editor.Edit ().黌 (topStyle);
							}
						}
						if (IncludesLeft ()) {
							sg_峄 leftStyle = sg_嶳.鳮 (value, sg_嶳.鷝 (editor.Original ().뫎 ()));
							if (!editor.Original ().룰 () || editor.Original ().뫎 () != leftStyle) {
								editor.Edit ().鳮 (leftStyle);
							}
						}
						if (IncludesBottom ()) {
							sg_峄 bottomStyle = sg_嶳.鳮 (value, sg_嶳.鷝 (editor.Original ().쌵 ()));
							if (!editor.Original ().셗 () || editor.Original ().쌵 () != bottomStyle) {
								editor.Edit ().龻 (bottomStyle);
							}
						}
						if (IncludesRight ()) {
							sg_峄 rightStyle = sg_嶳.鳮 (value, sg_嶳.鷝 (editor.Original ().붛 ()));
							if (!editor.Original ().뮽 () || editor.Original ().붛 () != rightStyle) {
								editor.Edit ().鷝 (rightStyle);
							}
						}
						editor.Commit (sg_赐.FormatAndLayout);
					}
				}
				public bool WeightDefined {
					get {
						return IsEdgeDefined ();
					}
				}
				public IWorkbookSet WorkbookSet {
					get {
						return GetStyleSource ().bzn;
					}
				}
				/// <summary>
				/// Stores only the CellFormat reference and the edges, so the view keeps reading
				/// the current condition rather than a snapshot.
				/// </summary>
				internal BorderSet(CellRange.CellFormat cellFormat, BorderSet.BorderEdges edges)
				{
					this.cellFormat = cellFormat;
					this.edges = edges;
				}
				/// <summary>
				/// Each Includes test checks one edge's bit in the edges flag set.
				/// </summary>
				private bool IncludesTop ()
				{
					return (this.edges & BorderSet.BorderEdges.Top) != 0;
				}
				private bool IncludesLeft ()
				{
					return (this.edges & BorderSet.BorderEdges.Left) != 0;
				}
				private bool IncludesBottom ()
				{
					return (this.edges & BorderSet.BorderEdges.Bottom) != 0;
				}
				private bool IncludesRight ()
				{
					return (this.edges & BorderSet.BorderEdges.Right) != 0;
				}
				/// <summary>
				/// Single edges map to their own style; any other edges value, such as All, falls
				/// back to the top edge, so LineStyle and Weight on an All set report the top edge.
				/// </summary>
				private sg_峄 GetEdgeStyle ()
				{
					Worksheet.CellFlags.ConditionalFormat condition = this.cellFormat.GetCondition ();
					BorderSet.BorderEdges edge = this.edges;
					if (edge == BorderSet.BorderEdges.Top) {
						return condition.쁨 ();
					}
					if (edge == BorderSet.BorderEdges.Left) {
						return condition.뫎 ();
					}
					if (edge == BorderSet.BorderEdges.Bottom) {
						return condition.쌵 ();
					}
					if (edge != BorderSet.BorderEdges.Right) {
						return condition.쁨 ();
					}
					return condition.붛 ();
				}
				/// <summary>
				/// Unlike the style and color readers, a non-single set counts as defined only when
				/// all four edges are defined; for example an All set with top, left and bottom
				/// defined but right undefined reports false.
				/// </summary>
				private bool IsEdgeDefined ()
				{
					Worksheet.CellFlags.ConditionalFormat condition = this.cellFormat.GetCondition ();
					BorderSet.BorderEdges edge = this.edges;
					if (edge == BorderSet.BorderEdges.Top) {
						return condition.뺊 ();
					}
					if (edge == BorderSet.BorderEdges.Left) {
						return condition.룰 ();
					}
					if (edge == BorderSet.BorderEdges.Bottom) {
						return condition.셗 ();
					}
					if (edge != BorderSet.BorderEdges.Right) {
						return condition.뺊 () & condition.룰 () & condition.셗 () & condition.뮽 ();
					}
					return condition.뮽 ();
				}
				private sg_卮 GetStyleSource ()
				{
					return this.cellFormat.GetStyleSource ();
				}
				private void CheckOwner ()
				{
					this.cellFormat.CheckOwner ();
				}
				/// <summary>
				/// Same fallback as GetEdgeStyle: a non-single set reports the top edge color.
				/// </summary>
				private sg_涒 GetEdgeColor ()
				{
					Worksheet.CellFlags.ConditionalFormat condition = this.cellFormat.GetCondition ();
					BorderSet.BorderEdges edge = this.edges;
					if (edge == BorderSet.BorderEdges.Top) {
						return condition.뽹 ();
					}
					if (edge == BorderSet.BorderEdges.Left) {
						return condition.맟 ();
					}
					if (edge == BorderSet.BorderEdges.Bottom) {
						return condition.쉆 ();
					}
					if (edge != BorderSet.BorderEdges.Right) {
						return condition.뽹 ();
					}
					return condition.벬 ();
				}
			}
			/// <summary>
			/// Copy-on-write helper for one condition: the constructor snapshots the current
			/// condition, Edit supplies a writable one on first use, and Commit publishes and
			/// notifies. Edit stores its result inside the struct, so Edit and Commit must be
			/// called on the same variable; a copy taken before Edit would commit nothing.
			/// </summary>
			private struct ConditionEditor
			{
				private CellFormat condition;
				private Worksheet.CellFlags.ConditionalFormat original;
				/// <summary>
				/// Stays null until Edit, which lets Commit skip all work when no setter found a
				/// change.
				/// </summary>
				private Worksheet.CellFlags.ConditionalFormat working;
				internal ConditionEditor(CellFormat cellFormat)
				{
					this.condition = cellFormat;
					this.original = cellFormat.GetCondition ();
					this.working = null;
				}
				internal Worksheet.CellFlags.ConditionalFormat Original ()
				{
					return this.original;
				}
				/// <summary>
				/// On the first call, when the collection fails the 龻 test for the applied range
				/// (the test ModifyAppliesToRange uses to skip an unchanged range), the owner is
				/// told through 鳮 and the working condition becomes the one at the same index in
				/// the collection returned by 鳮(false); otherwise the original is prepared in place
				/// through 쮜. Later calls return the same object.
				/// </summary>
				internal Worksheet.CellFlags.ConditionalFormat Edit ()
				{
					if (this.working == null) {
						this.working = this.original;
						if (!this.working.GetCollection ().龻 (this.condition.GetAppliedRange ())) {
							this.condition.owner.鳮 ();
							this.working = this.working.GetCollection ().鳮 (false).鳮 (this.condition.index);
						} else {
							this.working.쮜 ();
						}
					}
					return this.working;
				}
				internal void Commit ()
				{
					Commit (sg_赐.Format);
				}
				/// <summary>
				/// Does nothing if Edit was never called. An in-place edit is finished through 첋; a
				/// separate collection is attached: the applied range is updated and passed to the
				/// worksheet, the entry is prepared, added to mergeCells and given the range.
				/// Either way the range is then notified with changes.
				/// </summary>
				internal void Commit (sg_赐 changes)
				{
					if (this.working != null) {
						CellRange range = this.condition.GetAppliedRange ();
						if (object.ReferenceEquals (this.working, this.original)) {
							this.working.첋 ();
						} else {
							range.鳮 (false, false, true, true);
							range.worksheet.鳮 (range);
							Worksheet.CellFlags.ConditionalFormat.FormatEntry entry = this.working.GetCollection ();
							entry.꺫 ();
							entry.鷝 (false);
							range.worksheet.mergeCells.鳮 (entry);
							entry.鳮 (range);
							// Repoints the CellFormat so later reads see the entry just edited
							// rather than the one it was built on.
							this.condition.node = entry;
						}
						range.鳮 (changes);
					}
				}
			}
			/// <summary>
			/// Picks which range GetAppliedRange returns: the owner range when false, the entry's
			/// region when true; ApplyModification also calls 덖 on the rewritten condition when it
			/// is set.
			/// </summary>
			private bool stopFlag;
			private CellRange.ConditionOwner owner;
			/// <summary>
			/// Entry holding this condition; null after Delete or after ModifyAppliesToRange moves
			/// the condition to another entry, which EnsureValid reports as an invalid conditional
			/// format.
			/// </summary>
			private Worksheet.CellFlags.ConditionalFormat.FormatEntry node;
			private int slot;
			/// <summary>
			/// Position of this condition inside node, checked through EnsureValid before each
			/// read.
			/// </summary>
			private int index;
			public IAboveAverage AboveAverage {
				get {
					return GetCondition ().GetAboveAverageData ();
				}
			}
			public IRange AppliesTo {
				get {
					return GetCondition ().鷝 ();
				}
			}
			/// <summary>
			/// Borders, Font and Interior return null when 쪭 is false on the condition; otherwise
			/// Font and Interior return this object itself, and Borders a new view over all edges.
			/// </summary>
			public IBorders Borders {
				get {
					if (!GetCondition ().쪭 ()) {
						return null;
					}
					return new BorderSet (this, BorderSet.BorderEdges.All);
				}
			}
			public IColorScale ColorScale {
				get {
					return GetCondition ().GetColorScaleData ();
				}
			}
			public IDatabar Databar {
				get {
					return GetCondition ().곍 ();
				}
			}
			public TimePeriods DateOperator {
				get {
					return GetCondition ().龻 ();
				}
			}
			public IFont Font {
				get {
					if (!GetCondition ().쪭 ()) {
						return null;
					}
					return this;
				}
			}
			/// <summary>
			/// Formula1 and Formula2 pass the owner range's Row and Column to the condition, so the
			/// text is produced relative to that cell.
			/// </summary>
			public string Formula1 {
				get {
					return GetCondition ().鷝 (this.GetOwnerRange ().Row, this.GetOwnerRange ().Column);
				}
			}
			public string Formula2 {
				get {
					return GetCondition ().黌 (this.GetOwnerRange ().Row, this.GetOwnerRange ().Column);
				}
			}
			public IIconSetCondition IconSetCondition {
				get {
					return GetCondition ().궼 ();
				}
			}
			public IInterior Interior {
				get {
					if (!GetCondition ().쪭 ()) {
						return null;
					}
					return this;
				}
			}
			/// <summary>
			/// Returns null both when 쪭 is false and when the condition holds no format.
			/// </summary>
			public string NumberFormat {
				get {
					Worksheet.CellFlags.ConditionalFormat condition = this.GetCondition ();
					if (condition.쪭 ()) {
						sg_甊 format = condition.쟠 ();
						if (format != null) {
							return format.鳮 (false);
						}
					}
					return null;
				}
				// Setter order: reject when 쪭 is false, reject null, parse the text into the
				// workbook's shared esa buffer, look up the format through the style source, and
				// reject an unknown format with ArgumentException before any edit starts.
				set {
					if (!GetCondition ().쪭 ()) {
						throw new NotSupportedException ();
					}
					if (value == null) {
						throw new ArgumentNullException ();
					}
					sg_뎗 book = this.owner.龻 ().Book;
					book.esa.ꊈ (value);
					if (book.esa.ꍷ () == 0) {
						book.칩 ().鳮 (ref book.esa);
					}
					sg_甊 format = this.GetStyleSource ().맟 ().鳮 (book.esa, false);
					if (format == null) {
						throw new ArgumentException ("Invalid number format.");
					}
					CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
					// Compared by reference, so the edit happens only when the lookup returns a
					// different format object.
					if (!object.ReferenceEquals (editor.Original ().쟠 (), format)) {
						editor.Edit ().鳮 (format);
					}
					editor.Commit ();
				}
			}
			public FormatConditionOperator Operator {
				get {
					return GetCondition ().GetOperator ();
				}
			}
			/// <summary>
			/// Setter changes the current condition directly, skipping the ConditionEditor
			/// copy-on-write step the other setters use, and notifies the entry's region only when
			/// the value actually changes.
			/// </summary>
			public bool StopIfTrue {
				get {
					return GetCondition ().ꜳ ();
				}
				set {
					Worksheet.CellFlags.ConditionalFormat condition = this.GetCondition ();
					if (condition.ꜳ () != value) {
						condition.鳮 (value);
						this.NotifyChanged ();
					}
				}
			}
			public string Text {
				get {
					return GetCondition ().노 ();
				}
			}
			public ContainsOperator TextOperator {
				get {
					return GetCondition ().GetContainsOperator ();
				}
			}
			public ITop10 Top10 {
				get {
					return GetCondition ().꺫 ();
				}
			}
			public FormatConditionType Type {
				get {
					return GetCondition ().GetConditionType ();
				}
			}
			public IUniqueValues UniqueValues {
				get {
					return GetCondition ().꾚 ();
				}
			}
			/// <summary>
			/// Each Modify overload first passes its arguments to the mergeCells.鳮 overload of that
			/// shape, then forwards to ApplyModification with None and null for the parts it does
			/// not take; the operator overload passes op by ref, so the value handed on may differ
			/// from the caller's.
			/// </summary>
			public void Modify (FormatConditionType type)
			{
				this.GetWorksheet ().mergeCells.鳮 (type);
				this.ApplyModification (type, FormatConditionOperator.None, ContainsOperator.None, TimePeriods.None, null, null, null);
			}
			public void Modify (FormatConditionType type, FormatConditionOperator op, string formula1, string formula2)
			{
				this.GetWorksheet ().mergeCells.鳮 (type, ref op, formula1, formula2);
				this.ApplyModification (type, op, ContainsOperator.None, TimePeriods.None, formula1, formula2, null);
			}
			public void Modify (FormatConditionType type, ContainsOperator textOperator, string comparisonText)
			{
				this.GetWorksheet ().mergeCells.鳮 (type, textOperator, comparisonText);
				this.ApplyModification (type, FormatConditionOperator.None, textOperator, TimePeriods.None, null, null, comparisonText);
			}
			public void Modify (FormatConditionType type, TimePeriods periodOperator)
			{
				this.GetWorksheet ().mergeCells.鳮 (type, periodOperator);
				this.ApplyModification (type, FormatConditionOperator.None, ContainsOperator.None, periodOperator, null, null, null);
			}
			/// <summary>
			/// Builds the condition arguments from the formulas against the applied range, skips
			/// the edit when the original's 鳮 check returns true for the new values, and otherwise
			/// rewrites type, operators and arguments on the editable condition before committing
			/// with Format.
			/// </summary>
			private void ApplyModification (FormatConditionType type, FormatConditionOperator op, ContainsOperator textOperator, TimePeriods periodOperator, string formula1, string formula2, string comparisonText)
			{
				this.EnsureValid ();
				Worksheet worksheet = this.GetWorksheet ();
				sg_啌.ArgumentInfo firstArgument = null;
				sg_啌.ArgumentInfo secondArgument = null;
				try {
					CellFormat.ConditionEditor editor = new CellFormat.ConditionEditor (this);
					worksheet.mergeCells.鳮 (type, op, textOperator, periodOperator, formula1, formula2, comparisonText, this.GetAppliedRange (), out firstArgument, out secondArgument);
					if (!editor.Original ().鳮 (type, op, textOperator, periodOperator, firstArgument, secondArgument)) {
						Worksheet.CellFlags.ConditionalFormat condition = editor.Edit ();
						condition.鷝 (type, op, textOperator, periodOperator, firstArgument, secondArgument);
						// With the stop flag set the rewritten condition also goes through 덖; the
						// collection is then updated through 노 after every rewrite.
						if (this.GetStopFlag ()) {
							condition.덖 ();
						}
						condition.GetCollection ().노 ();
					}
					editor.Commit (sg_赐.Format);
				} finally {
					if (firstArgument != null) {
						firstArgument.琛 (worksheet.GetCalcEngine ());
					}
					if (secondArgument != null) {
						secondArgument.琛 (worksheet.GetCalcEngine ());
					}
				}
			}
			/// <summary>
			/// Nothing happens when the entry passes the 龻 test for the new range. An entry with a
			/// single condition is re-ranged in place; otherwise the condition is copied into the
			/// entry mergeCells already has for the new range, or into a new one registered there,
			/// and removed from its old entry.
			/// </summary>
			public void ModifyAppliesToRange (IRange range)
			{
				Worksheet.CellFlags.ConditionalFormat condition = this.GetCondition ();
				Worksheet.CellFlags.ConditionalFormat.FormatEntry entry = condition.GetCollection ();
				CellRange newRange = (range as CellRange);
				if (!entry.龻 (newRange)) {
					CellRange oldRange = entry.Region ();
					Worksheet worksheet = entry.똣 ();
					if (entry.Ꙅ () == 1) {
						entry.ꂪ (newRange);
					} else {
						Worksheet.CellFlags.ConditionalFormat.FormatEntry target = worksheet.mergeCells.鷝 (newRange);
						if (target == null) {
							target = new Worksheet.CellFlags.ConditionalFormat.FormatEntry (worksheet);
							worksheet.mergeCells.鳮 (target);
							target.鳮 (newRange);
						}
						Worksheet.CellFlags.ConditionalFormat copy = condition.鳮 (target, null, true);
						target.鳮 (copy);
						entry.黌 (this.index);
						// The condition now lives in target, and this object keeps no index into
						// it, so node is cleared and later use throws.
						this.node = null;
					}
					// The old and the new range are gathered into one area and notified together,
					// so cells leaving the format are notified as well as cells entering it.
					sg_쟠 area = new sg_쟠 (16383, 1048575);
					area.鳮 (oldRange);
					area.鳮 (newRange);
					CellRange.鳮 (worksheet, area).鳮 (sg_赐.Format);
				}
			}
			/// <summary>
			/// Order matters: NotifyChanged finds its range through node, so node is cleared only
			/// after the notification; afterwards every member that reads the condition throws.
			/// </summary>
			public void Delete ()
			{
				this.GetCondition ().GetCollection ().黌 (this.index);
				this.NotifyChanged ();
				this.node = null;
			}
			/// <summary>
			/// Stores references only; validity is checked on each access through EnsureValid.
			/// </summary>
			internal CellFormat(CellRange.ConditionOwner owner, Worksheet.CellFlags.ConditionalFormat.FormatEntry node, int index, int slot)
			{
				this.owner = owner;
				this.node = node;
				this.index = index;
				this.slot = slot;
			}
			/// <summary>
			/// Throws from CheckOwner or with InvalidOperationException when node is null, then
			/// runs the entry's ThrowIfEmpty and its 鷝 check on index.
			/// </summary>
			internal void EnsureValid ()
			{
				this.CheckOwner ();
				if (this.node == null) {
					throw new InvalidOperationException ("Invalid conditional format.");
				}
				this.node.ThrowIfEmpty ();
				this.node.鷝 (this.index);
			}
			internal Worksheet.CellFlags.ConditionalFormat GetCondition ()
			{
				this.EnsureValid ();
				return this.node.鳮 (this.index);
			}
			internal CellRange GetRange ()
			{
				return this.node.Region ();
			}
			/// <summary>
			/// Range that edits are judged and committed against: the owner range normally, the
			/// entry's own region when stopFlag is set.
			/// </summary>
			internal CellRange GetAppliedRange ()
			{
				if (!this.GetStopFlag ()) {
					return this.GetOwnerRange ();
				}
				return this.GetRange ();
			}
			internal CellRange GetOwnerRange ()
			{
				return this.owner.黌 ();
			}
			internal bool GetStopFlag ()
			{
				return this.stopFlag;
			}
			private Worksheet GetWorksheet ()
			{
				return this.owner.龻 ();
			}
			private sg_卮 GetStyleSource ()
			{
				return this.GetWorksheet ().맟 ();
			}
			private void CheckOwner ()
			{
				this.owner.鷝 ();
			}
			/// <summary>
			/// Notifies the entry's region rather than the applied range that
			/// ConditionEditor.Commit uses.
			/// </summary>
			private void NotifyChanged ()
			{
				this.GetRange ().鳮 (sg_赐.Format);
			}
			/// <summary>
			/// Interior colors resolve against the condition's 렁 source, with false for the
			/// background and true for the pattern color, while font and border colors use the
			/// worksheet style source.
			/// </summary>
			SpreadsheetGear.Color IInterior.Color {
				get {
					Worksheet.CellFlags.ConditionalFormat condition = this.GetCondition ();
					return condition.BackgroundColor ().鳮 (condition.렁 (), false);
				}
				set {
					this.SetInteriorColor (sg_涒.鳮 (value, false), false);
				}
			}
			bool IInterior.ColorDefined {
				get {
					return this.GetCondition ().HasBackgroundColor ();
				}
			}
			int IInterior.ColorIndex {
				get {
					Worksheet.CellFlags.ConditionalFormat condition = this.GetCondition ();
					return condition.BackgroundColor ().鷝 (condition.렁 (), false);
				}
				set {
					this.SetInteriorColor (sg_涒.鳮 (value), false);
				}
			}
			/// <summary>
			/// Returns a new gradient wrapper over this CellFormat on each read for the two
			/// gradient patterns; any other pattern gives null.
			/// </summary>
			IGradient IInterior.Gradient {
				get {
					switch (this.GetCondition ().PatternType ()) {
					case Pattern.LinearGradient:
						return new CellFormat.GradientBase.LinearGradient2 (this);
					case Pattern.RectangularGradient:
						return new CellFormat.GradientBase.RectangularGradient (this);
					default:
						return null;
					}
				}
			}
			/// <summary>
			/// Reports HasPattern, the same flag as PatternDefined, so it is true for any defined
			/// pattern, gradient or not.
			/// </summary>
			bool IInterior.GradientDefined {
				get {
					return this.GetCondition ().HasPattern ();
				}
			}
			Pattern IInterior.Pattern {
				get {
					return this.GetCondition ().PatternType ();
				}
				set {
					this.CheckOwner ();
					CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
					if (!editor.Original ().HasPattern () || editor.Original ().PatternType () != value) {
						editor.Edit ().鳮 (value);
					}
					editor.Commit ();
				}
			}
			bool IInterior.PatternDefined {
				get {
					return this.GetCondition ().HasPattern ();
				}
			}
			SpreadsheetGear.Color IInterior.PatternColor {
				get {
					Worksheet.CellFlags.ConditionalFormat condition = this.GetCondition ();
					return condition.PatternColor2 ().鳮 (condition.렁 (), true);
				}
				set {
					this.SetInteriorColor (sg_涒.鳮 (value, true), true);
				}
			}
			bool IInterior.PatternColorDefined {
				get {
					return this.GetCondition ().HasPatternColor ();
				}
			}
			int IInterior.PatternColorIndex {
				get {
					Worksheet.CellFlags.ConditionalFormat condition = this.GetCondition ();
					return condition.PatternColor2 ().鷝 (condition.렁 (), true);
				}
				set {
					this.SetInteriorColor (sg_涒.鷝 (value), true);
				}
			}
			SpreadsheetGear.Themes.ColorSchemeIndex IInterior.PatternThemeColor {
				get {
					return this.GetCondition ().PatternColor2 ().ꠢ ();
				}
				set {
					this.SetInteriorColor (sg_涒.鳮 (value, this.GetCondition ().PatternColor2 ().龻 ()), true);
				}
			}
			double IInterior.PatternTintAndShade {
				get {
					return this.GetCondition ().PatternColor2 ().黌 ();
				}
				set {
					sg_涒 color = this.GetCondition ().PatternColor2 ();
					if (color.Ꙅ () == sg_涒.ColorType.Theme) {
						this.SetInteriorColor (sg_涒.鳮 (color.ꠢ (), (int)sg_涒.鳮 (value)), true);
					}
				}
			}
			SpreadsheetGear.Themes.ColorSchemeIndex IInterior.ThemeColor {
				get {
					return this.GetCondition ().BackgroundColor ().ꠢ ();
				}
				set {
					this.SetInteriorColor (sg_涒.鳮 (value, this.GetCondition ().BackgroundColor ().龻 ()), false);
				}
			}
			double IInterior.TintAndShade {
				get {
					return this.GetCondition ().BackgroundColor ().黌 ();
				}
				set {
					sg_涒 color = this.GetCondition ().BackgroundColor ();
					if (color.Ꙅ () == sg_涒.ColorType.Theme) {
						this.SetInteriorColor (sg_涒.鳮 (color.ꠢ (), (int)sg_涒.鳮 (value)), false);
					}
				}
			}
			/// <summary>
			/// The sg_蓩 members give internal callers the stored sg_涒 colors unresolved and route
			/// writes through SetInteriorColor like the public setters.
			/// </summary>
			sg_涒 sg_蓩.䝋 ()
			{
				return this.GetCondition ().BackgroundColor ();
			}
			void sg_蓩.䠺 (sg_涒 color)
			{
				this.SetInteriorColor (color, false);
			}
			sg_涒 sg_蓩.䤩 ()
			{
				return this.GetCondition ().PatternColor2 ();
			}
			void sg_蓩.䨘 (sg_涒 color)
			{
				this.SetInteriorColor (color, true);
			}
			/// <summary>
			/// Shared by every interior color setter; isPatternColor picks the pattern color over
			/// the background. The edit is made when the chosen color is undefined or when sg_涒.鳮
			/// on the old and new colors returns true, and Commit signals Format.
			/// </summary>
			private void SetInteriorColor (sg_涒 color, bool isPatternColor)
			{
				this.CheckOwner ();
				CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
				Worksheet.CellFlags.ConditionalFormat condition = editor.Original ();
				if (isPatternColor) {
					if (!condition.HasPatternColor () || sg_涒.鳮 (condition.PatternColor2 (), color)) {
						editor.Edit ().SetPatternColor (color);
					}
				} else if (!condition.HasBackgroundColor () || sg_涒.鳮 (condition.BackgroundColor (), color)) {
					editor.Edit ().SetBackgroundColor (color);
				}
				editor.Commit ();
			}
			/// <summary>
			/// Bold, Italic, Strikethrough and Underline follow one pattern: check the owner, edit
			/// only when the flag is undefined or differs, then commit.
			/// </summary>
			bool IFont.Bold {
				get {
					return this.GetCondition ().턶 ();
				}
				set {
					this.CheckOwner ();
					CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
					if (!editor.Original ().툥 () || editor.Original ().턶 () != value) {
						editor.Edit ().鷝 (value);
					}
					editor.Commit ();
				}
			}
			bool IFont.BoldDefined {
				get {
					return this.GetCondition ().툥 ();
				}
			}
			SpreadsheetGear.Color IFont.Color {
				get {
					return this.GetCondition ().쐤 ().鳮 (this.GetStyleSource (), true);
				}
				set {
					this.SetFontColor (sg_涒.鳮 (value, true));
				}
			}
			bool IFont.ColorDefined {
				get {
					return this.GetCondition ().씓 ();
				}
			}
			int IFont.ColorIndex {
				get {
					return this.GetCondition ().쐤 ().鷝 (this.GetStyleSource (), true);
				}
				// An index of -1 stores sg_涒.dwg instead of going through sg_涒.鷝.
				set {
					this.SetFontColor ((value == -1) ? sg_涒.dwg : sg_涒.鷝 (value));
				}
			}
			bool IFont.Italic {
				get {
					return this.GetCondition ().팔 ();
				}
				set {
					this.CheckOwner ();
					CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
					if (!editor.Original ().퐃 () || editor.Original ().팔 () != value) {
						editor.Edit ().黌 (value);
					}
					editor.Commit ();
				}
			}
			bool IFont.ItalicDefined {
				get {
					return this.GetCondition ().퐃 ();
				}
			}
			/// <summary>
			/// Name, OutlineFont, Shadow, Size, Subscript and Superscript, with their Defined
			/// getters, throw InvalidOperationException on every access; the return after
			/// ThrowUnsupported is never reached.
			/// </summary>
			string IFont.Name {
				get {
					this.ThrowUnsupported ();
					return null;
				}
				set {
					this.ThrowUnsupported ();
				}
			}
			bool IFont.NameDefined {
				get {
					this.ThrowUnsupported ();
					return false;
				}
			}
			bool IFont.OutlineFont {
				get {
					this.ThrowUnsupported ();
					return false;
				}
				set {
					this.ThrowUnsupported ();
				}
			}
			bool IFont.OutlineFontDefined {
				get {
					this.ThrowUnsupported ();
					return false;
				}
			}
			bool IFont.Shadow {
				get {
					this.ThrowUnsupported ();
					return false;
				}
				set {
					this.ThrowUnsupported ();
				}
			}
			bool IFont.ShadowDefined {
				get {
					this.ThrowUnsupported ();
					return false;
				}
			}
			double IFont.Size {
				get {
					this.ThrowUnsupported ();
					return 0.0;
				}
				set {
					this.ThrowUnsupported ();
				}
			}
			bool IFont.SizeDefined {
				get {
					this.ThrowUnsupported ();
					return false;
				}
			}
			bool IFont.Strikethrough {
				get {
					return this.GetCondition ().퓲 ();
				}
				set {
					this.CheckOwner ();
					CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
					if (!editor.Original ().헡 () || editor.Original ().퓲 () != value) {
						editor.Edit ().龻 (value);
					}
					editor.Commit ();
				}
			}
			bool IFont.StrikethroughDefined {
				get {
					return this.GetCondition ().헡 ();
				}
			}
			bool IFont.Subscript {
				get {
					this.ThrowUnsupported ();
					return false;
				}
				set {
					this.ThrowUnsupported ();
				}
			}
			bool IFont.SubscriptDefined {
				get {
					this.ThrowUnsupported ();
					return false;
				}
			}
			bool IFont.Superscript {
				get {
					this.ThrowUnsupported ();
					return false;
				}
				set {
					this.ThrowUnsupported ();
				}
			}
			bool IFont.SuperscriptDefined {
				get {
					this.ThrowUnsupported ();
					return false;
				}
			}
			SpreadsheetGear.Themes.ColorSchemeIndex IFont.ThemeColor {
				get {
					return this.GetCondition ().쐤 ().ꠢ ();
				}
				set {
					this.SetFontColor (sg_涒.鳮 (value, this.GetCondition ().쐤 ().龻 ()));
				}
			}
			double IFont.TintAndShade {
				get {
					return this.GetCondition ().쐤 ().黌 ();
				}
				set {
					sg_涒 color = this.GetCondition ().쐤 ();
					if (color.Ꙅ () == sg_涒.ColorType.Theme) {
						this.SetFontColor (sg_涒.鳮 (color.ꠢ (), (int)sg_涒.鳮 (value)));
					}
				}
			}
			UnderlineStyle IFont.Underline {
				get {
					return this.GetCondition ().훐 ();
				}
				// CheckOwner runs before the style check, so an invalid owner is reported first;
				// only None, Single and Double are stored, and any other style throws
				// InvalidOperationException.
				set {
					this.CheckOwner ();
					switch (value) {
					case UnderlineStyle.None:
					case UnderlineStyle.Single:
					case UnderlineStyle.Double:
					{
						CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
						if (!editor.Original ().ힿ () || editor.Original ().훐 () != value) {
							editor.Edit ().鳮 (value);
						}
						editor.Commit ();
						break;
					}
					default:
						this.ThrowUnsupported ();
						break;
					}
				}
			}
			bool IFont.UnderlineDefined {
				get {
					return this.GetCondition ().ힿ ();
				}
			}
			IWorkbookSet IFont.WorkbookSet {
				get {
					return this.GetStyleSource ().WorkbookSet;
				}
			}
			/// <summary>
			/// The sg_舜 members read and set the raw font color for internal callers, taking the
			/// same write path as IFont.Color.
			/// </summary>
			sg_涒 sg_舜.鷝 ()
			{
				return this.GetCondition ().쐤 ();
			}
			void sg_舜.黌 (sg_涒 color)
			{
				this.SetFontColor (color);
			}
			/// <summary>
			/// Font counterpart of SetInteriorColor, with the same guard on 씓 and the sg_涒.鳮
			/// comparison.
			/// </summary>
			private void SetFontColor (sg_涒 color)
			{
				this.CheckOwner ();
				CellRange.CellFormat.ConditionEditor editor = new CellRange.CellFormat.ConditionEditor (this);
				if (!editor.Original ().씓 () || sg_涒.鳮 (editor.Original ().쐤 (), color)) {
					editor.Edit ().FontColor (color);
				}
				editor.Commit ();
			}
			/// <summary>
			/// Always throws; as an ordinary void method it leaves callers needing a return
			/// statement after the call.
			/// </summary>
			private void ThrowUnsupported ()
			{
				throw new InvalidOperationException ("The operation is unsupported by conditional formats.");
			}
		}
	}
}
