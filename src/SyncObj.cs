/*
 * Implements the indexers and most properties of a worksheet range made of one or more rectangular
 * areas, with area holding the first area. Many reads look only at the top-left cell of area or go
 * through FormatAccess. Most format setters share one pattern: CheckAccess, PrepareChange with a
 * protection flag, a CellCursor walk that edits only cells whose setting differs, then one
 * OnChanged if anything changed. Addresses and indexes given to the indexers are relative to the
 * range's top-left cell. Hidden, OutlineLevel and ShowDetail first hand off to the range from
 * WholeRowsOrColumns when there is one, and otherwise require whole rows or columns.
 */
using System;
using SpreadsheetGear;

internal partial class Worksheet : CellTable, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, ITabColorOwner, SpreadsheetGear.ITab, IBaseEquatable <Worksheet >, ShapeFactory .ShapeImpl .ShapeCollection .ClientHandle {
	internal partial class CellRange : SpreadsheetGear.IRange , System.Collections.IEnumerable , SpreadsheetGear.IPrintable , SpreadsheetGear.IFactoryChild , SpreadsheetGear.IHyperlinks {
		/// <summary>
		/// Splits the text on the locale's list separator, parses each piece as an A1 reference
		/// relative to this range's top-left cell, and returns one CellRange or a MultiAreaRange.
		/// If the last piece does not parse, it is looked up as a defined name instead. Any other
		/// failure ends in ArgumentException.
		/// </summary>
		public SpreadsheetGear.IRange this [string reference ] {
			get {
				this .CheckAccess () ;
				꼖 scratch =worksheet .ckb ;
				int baseRow =area .MinRow ;
				int baseCol =area .MinColumn ;
				int areaIndex = 0, start = 0;
				GridRect [] areas = null ;
				GridRect rect ;
				char separator =this .GetLocale ().ListSeparator () ;
				int separatorCount = 0 ;
				int pos = 0 ;
				// Counts only separators outside quotes, so the areas array can be sized in
				// advance. For example, "A1,C3:D4" with ',' gives one separator and an array of
				// two areas, while "A1" leaves areas null.
				while ((pos =FindUnquoted (reference ,pos ,separator )) <reference .Length ) {
					separatorCount ++ ;
					pos ++ ;
				}
				if (separatorCount != 0)
					areas =new GridRect [separatorCount +1];
				else
					areas = null ;
				do {
					// With no separator the whole string is one piece, so the text is not scanned
					// a second time.
					int end = separatorCount == 0 ? reference .Length : FindUnquoted (reference ,start ,separator );
					// The piece is copied without escapes into the shared scratch buffer, which is
					// cleared first. After this, start points at the separator or at the end of
					// the text.
					scratch .addressBuffer .Clear (); scratch .addressBuffer .AppendUnescaped (reference, start, end - start);
					start = end;
					TextCursor cursor = new TextCursor (this .GetLocale (), scratch .addressBuffer );
					// Parsing is relative to the top-left cell, so bounds are checked on the
					// parsed corners plus the base. A side that spans all rows or all columns
					// skips its check.
					if (!cursor .TryParseRange (baseRow, baseCol, out rect, ReferenceStyle.A1 ,true ,false )
						|| ((!rect .SpansAllRows && !関 .삾 (rect .MinRow +baseRow ,rect .MaxRow +baseRow )) || (!rect .SpansAllColumns && !関 .숨 (rect .MinColumn +baseCol ,rect .MaxColumn +baseCol ))) ) {
						// Only the last piece may fall back to a name lookup. A failing piece
						// followed by more text throws at once.
						if (start != reference .Length )
							throw new System .ArgumentException (scratch .GetLocale ().ezj );
						else {
							// A name scoped to this sheet is tried first, then a workbook-level
							// name by passing a null sheet. The second lookup reads the raw
							// buffer, not the cursor.
							FormulaCore.DefinedName name =worksheet .ckd .GetDefinedNamesInternal ().Find (ref cursor, worksheet ,true ) ;
							if (name ==null )
								name =worksheet .ckd .GetDefinedNamesInternal ().Find (scratch .addressBuffer, (Worksheet )null, true ) ;
							// An unknown name, or a name without a formula, falls through to the
							// ArgumentException at the end.
							if (name ==null ||name .GetFormula () ==null )
								break ;
							return name .GetRange (worksheet );
						}
					}
					// Normalize runs before the bounds check and the offset, so the corners are
					// ordered by then. For a range starting at B2 (row 1, column 1), "A1" parses
					// to 0,0 and becomes B2, and "B3" becomes C4.
					rect .Normalize ();
					if (関 .뽔 (rect .MinRow +baseRow ,rect .MinColumn +baseCol ,rect .MaxRow +baseRow ,rect .MaxColumn +baseCol ))
						rect .Offset (baseRow ,baseCol );
					else
						break ;
					if (areas !=null )
						areas [areaIndex ] =rect ;
					areaIndex ++ ;
					// Anything but trailing spaces after a valid reference rejects the whole text.
					cursor .SkipSpaces () ;
					if (!cursor .AtEnd)
						break ;
					// Areas are only returned once the final piece has been read. If separators
					// were found, all collected areas go into one MultiAreaRange.
					if (start ==reference .Length ) {
						if (areas !=null )
							return new MultiAreaRange (worksheet, areas );
						return new CellRange (worksheet, rect );
					}
					// Steps past the separator so the next piece starts on its first character.
					start ++ ;
				}while (true );
				throw new System .ArgumentException (scratch .GetLocale ().ezj );
			}
		}
		/// <summary>
		/// Both indexes count from this range's top-left cell, not from the sheet. For a range at
		/// C3 (row 2, column 2), [1,1] gives row 3, column 3, which is D4. Negative offsets are
		/// allowed as long as the result passes the check.
		/// </summary>
		public SpreadsheetGear.IRange this [int row, int col] {
			get {
				row += area .MinRow ;
				col += area .MinColumn ;
				if (関 .셳 (row ,col ))
					return new CellRange (worksheet ,row ,col ) ;
				else
					throw new System.ArgumentException (worksheet .ckd .GetWorkbookSetCulture ().ezk ) ;
			}
		}
		/// <summary>
		/// All four corners are shifted by the top-left of area before the check. The rectangle is
		/// only built once the shifted corners are accepted.
		/// </summary>
		public SpreadsheetGear.IRange this [int row1 ,int column1 ,int row2 ,int column2 ] {
			get {
				row1 +=area .MinRow ;
				row2 +=area .MinRow ;
				column1 +=area .MinColumn ;
				column2 +=area .MinColumn ;
				if (関 .뽔 (row1 ,column1 ,row2 ,column2 ))
					return new CellRange (worksheet ,new GridRect (row1 ,column1 ,row2 ,column2 )) ;
				else
					throw new System .ArgumentException (worksheet .ckd .GetWorkbookSetCulture ().ezk ) ;
			}
		}
		/// <summary>
		/// The getter reads through FormatAccess. The setter walks every cell of the range with a
		/// CellCursor.
		/// </summary>
		public bool AddIndent {
			get {
				return FormatAccess.AddIndent () ;
			}
			set {
				CheckAccess () ;
				PrepareChange (false, false, false, true ,SheetProtectionFlags .AllowFormatCells );
				bool changed = false;
				CellCursor cursor = new CellCursor (this ,false ) ;
				while (cursor .GetCurrentCell () !=null ) {
					// A cell is edited only when its stored flag differs or its apply-alignment
					// flag is off. Matching cells keep their format untouched, and no notice is
					// raised when nothing changed.
					if (cursor .GetCurrentCell ().JustifyLastLine ()!=value ||!cursor .GetCurrentCell ().ApplyAlignment ()) {
						CellFormat format = cursor .GetEditableCell () ;
						format .SetJustifyLastLine (value ) ;
						format .SetApplyAlignment (true );
						changed = true;
					}
					cursor .MoveNext ();
				}
				if (changed )
					OnChanged (RangeChangeKind .셳 );
			}
		}
		public bool AddIndentDefined {
			get {
				return FormatAccess.IsAddIndentDefined () ;
			}
		}
		public string Address {
			get {
				return GetAddress (true ,true ,ReferenceStyle.A1 ,false ,null);
			}
		}
		/// <summary>
		/// Without content protection everything is editable. Under protection the range is
		/// editable only when Locked reads false and IsLockedDefined reports true.
		/// </summary>
		public bool AllowEdit {
			get {
				if (!worksheet .GetProtectContents ())
					return true ;
				CellFormatAccess ownerA = FormatAccess ;
				return !ownerA .Locked () &&ownerA .IsLockedDefined () ;
			}
		}
		public int AreaCount {
			get {
				return GetAreaCount ();
			}
		}
		public IAreas Areas {
			get {
				return new RangeAreaCollection(this);
			}
		}
		public IBorders Borders {
			get {
				return FormatAccess.Borders ();
			}
		}
		/// <summary>
		/// Cells and Range both give this range with the default RangeKind. The object itself is
		/// returned when it already has that kind.
		/// </summary>
		public SpreadsheetGear.IRange Cells {
			get {
				return WithKind (default (RangeKind ));
			}
		}
		public int Column {
			get {
				return area .MinColumn ;
			}
		}
		public int ColumnCount {
			get {
				return area .ColumnCount;
			}
		}
		/// <summary>
		/// Returns this when the kind already matches. Otherwise it builds a new range over the
		/// same areas with the requested kind, as multi-area only when GetAreas yields an array.
		/// </summary>
		private CellRange WithKind(RangeKind row) {
			if (Kind==row )
				return this ;
			GridRect [] areas = GetAreas ();
			if (areas ==null )
				return new CellRange (worksheet ,area ,row );
			return new MultiAreaRange (worksheet ,areas ,row );
		}
		public SpreadsheetGear.IRange Columns {
			get {
				return WithKind(RangeKind .Columns );
			}
		}
		public double ColumnWidth {
			get {
				CheckAccess ();
				bool defined;
				return GetColumnWidth (out defined );
			}
			set {
				CheckAccess ();
				SetColumnWidth (value ) ;
			}
		}
		public bool ColumnWidthDefined {
			get {
				CheckAccess ();
				bool defined;
				GetColumnWidth (out defined );
				return defined;
			}
		}
		/// <summary>
		/// Only a single-area range may ask for its comment. A sheet with no drawing collection has
		/// no comments, so null is returned.
		/// </summary>
		public IComment Comment {
			get {
				CheckAccess ();
				EnsureSingleArea();
				ShapeFactory .ShapeImpl .ShapeCollection drawing = worksheet .chartDrawing ;
				if (drawing !=null ) {
					return drawing .GetComment (Row ,Column );
				}
				return null ;
			}
		}
		/// <summary>
		/// Row ranges count rows and column ranges count columns; anything else counts cells. The
		/// whole sheet, 1048576 × 16384 = 17,179,869,184 cells, exceeds int.MaxValue and throws.
		/// </summary>
		public int Count {
			get {
				if (IsRowRange ())
					return area .RowCount ;
				else if (IsColumnRange ())
					return area .ColumnCount ;
				else {
					long cellCount =CellCount ;
					if (cellCount <=int .MaxValue )
						return (int )cellCount ;
					throw new System.InvalidOperationException (string .Format ("IRange.Count of {0} cannot be returned as an Int32, use IRange.CellCount." ,cellCount ));
				}
			}
		}
		/// <summary>
		/// Counting starts with area and then adds the entries of GetAreas from index 1 on. So area
		/// stands in for the first entry, and cells shared by overlapping areas are counted more
		/// than once.
		/// </summary>
		public long CellCount {
			get {
				long count =area .CellCount ;
				GridRect[] areas =GetAreas ();
				if (areas !=null ) {
					for (int k =1 ;k <areas .Length ;k ++ )
						count +=areas [k ].CellCount;
				}
				return count ;
			}
		}
		/// <summary>
		/// Only the top-left cell is checked. When its formula is an array or data-table formula,
		/// the range that formula covers is returned; otherwise null.
		/// </summary>
		public SpreadsheetGear.IRange CurrentArray {
			get {
				CheckAccess ();
				FormulaCore.Formula2 formula =((CellTable )worksheet ).GetFormula (area .MinRow ,area .MinColumn );
				if (formula !=null &&FormulaCore.Formula2 .IsArrayOrDataTable (formula .GetArrayFormulaFlags () ))
					return new CellRange (worksheet ,formula .GetRange () );
				return null ;
			}
		}
		/// <summary>
		/// Expansion starts from the top-left cell alone, not from the whole range. The same object
		/// is returned when the region matches area exactly.
		/// </summary>
		public SpreadsheetGear.IRange CurrentRegion {
			get {
				CheckAccess ();
				GridRect region =new GridRect (area .MinRow ,area .MinColumn );
				worksheet .ExpandCurrentRegion (ref region );
				if (!region .IsSameAs (area ))
					return new CellRange (worksheet ,region );
				return this ;
			}
		}
		/// <summary>
		/// EndDown, EndUp, EndLeft and EndRight all start from the top-left cell of area. They pass
		/// +1 or -1 as the direction and return a single cell.
		/// </summary>
		public SpreadsheetGear.IRange EndDown {
			get {
				CheckAccess ();
				return new CellRange (worksheet ,worksheet .FindRowEdge (area .Min .GetRow () ,area .Min .GetColumn () ,1 ),area .Min .GetColumn () );
			}
		}
		public SpreadsheetGear.IRange EndLeft {
			get {
				CheckAccess ();
				return new CellRange (worksheet ,area .Min .GetRow (),worksheet .FindEdgeInRow (area .Min .GetRow () ,area .Min .GetColumn () ,-1 ));
			}
		}
		public SpreadsheetGear.IRange EndRight {
			get {
				CheckAccess ();
				return new CellRange (worksheet ,area .Min .GetRow (),worksheet .FindEdgeInRow (area .Min .GetRow () ,area .Min .GetColumn () ,1 ));
			}
		}
		public SpreadsheetGear.IRange EndUp {
			get {
				CheckAccess ();
				return new CellRange (worksheet ,worksheet .FindRowEdge (area .Min .GetRow () ,area .Min .GetColumn () ,-1 ),area .Min .GetColumn () );
			}
		}
		public SpreadsheetGear.IRange EntireColumn {
			get {
				return GetEntire (RangeKind .Columns );
			}
		}
		/// <summary>
		/// GetMergeArea widens rect in place when the cell lies in a merge. The result array is
		/// copied only at the first merged area, so a range with no merges returns itself without
		/// allocating.
		/// </summary>
		public SpreadsheetGear.IRange EntireMergeArea {
			get {
				CheckAccess ();
				GridRect rect =area ;
				bool merged =worksheet .GetMergeArea (ref rect );
				GridRect [] areas =GetAreas ();
				if (areas ==null ) {
					if (!merged )
						return this ;
					return new CellRange (worksheet ,rect );
				}
				GridRect[] result =null ;
				int index =0 ;
				do {
					// Unmerged areas keep the entries copied from areas, while merged ones are
					// replaced by their widened rectangles.
					if (merged ) {
						if (result ==null ) {
							result =new GridRect [areas .Length ];
							ArrayUtil.Copy (areas ,result ,result .Length );
						}
						result [index ] =rect ;
					}
					if (++index ==areas .Length )
						break ;
					rect =areas [index ];
					merged =worksheet .GetMergeArea (ref rect );
				}while (true );
				if (result ==null )
					return this ;
				return new MultiAreaRange (worksheet ,result );
			}
		}
		public SpreadsheetGear.IRange EntireRow {
			get {
				return GetEntire (RangeKind .Rows );
			}
		}
		public string Entry {
			get {
				CheckAccess ();
				return worksheet .GetCellText (area .MinRow ,area .MinColumn ,false );
			}
		}
		public SpreadsheetGear.IFont Font {
			get {
				return FormatAccess.Font () ;
			}
		}
		public SpreadsheetGear.IFormatConditions FormatConditions {
			get {
				return new FormatConditionCollection (this);
			}
		}
		public bool FormatConditionsDefined {
			get {
				CheckAccess ();
				return worksheet .borderResolver .뽔 (this );
			}
		}
		/// <summary>
		/// The getter shows the top-left formula in the reference style held by worksheet.ckb. The
		/// setter parses with that same style.
		/// </summary>
		public string Formula {
			get {
				CheckAccess ();
				return worksheet .GetFormulaText (area .MinRow ,area .MinColumn ,worksheet .ckb .GetReferenceStyle ());
			}
			set {
				CheckAccess ();
				PrepareChange (true ,false ,false ,true ,SheetProtectionFlags .None );
				RangeChangeKind dirty = RangeChangeKind .Values ;
				int row =area .MinRow;
				int col =area .MinColumn;
				bool simple;
				// The text is entered into the top-left cell first. Text that EnterText rejects
				// throws before any other cell is touched.
				if (!worksheet .EnterText (row ,col ,value ,worksheet .ckb .GetReferenceStyle (),out simple ,true ))
					throw new ArgumentException ("Invalid formula.") ;
				// For larger ranges the top-left formula is copied to every area. dirty is passed
				// by ref so the copy can widen the change kind reported by OnChanged.
				if (!IsSingleCell)
					CopyTopLeftFormula (simple ,ref dirty );
				OnChanged (dirty );
			}
		}
		public string FormulaArray {
			get {
				return Formula ;
			}
			// The whole of area receives one array formula through EnterRangeValue. Only the first
			// area is used.
			set {
				CheckAccess ();
				PrepareChange (true ,false ,true ,true ,SheetProtectionFlags .None );
				if (!worksheet .EnterRangeValue (area .MinRow ,area .MinColumn ,area .MaxRow ,area .MaxColumn ,value ))
					throw new ArgumentException ("Invalid array formula.");
				OnChanged (RangeChangeKind .Values );
			}
		}
		public bool FormulaHidden {
			get {
				return FormatAccess.FormulaHidden () ;
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true, SheetProtectionFlags .None );
				bool changed = false;
				CellCursor cursor = new CellCursor (this ,false );
				while (cursor .GetCurrentCell () !=null ) {
					if (cursor .GetCurrentCell ().Hidden ()!=value ||!cursor .GetCurrentCell ().ApplyProtection ()) {
						CellFormat format = cursor .GetEditableCell ();
						format .SetHidden (value );
						format .SetApplyProtection (true );
						changed = true;
					}
					cursor .MoveNext ();
				}
				if (changed )
					OnChanged (RangeChangeKind .셳 );
			}
		}
		public bool FormulaHiddenDefined {
			get {
				return FormatAccess.IsFormulaHiddenDefined () ;
			}
		}
		public string FormulaR1C1 {
			get {
				CheckAccess ();
				return worksheet .GetFormulaText (area .MinRow ,area .MinColumn ,SpreadsheetGear.ReferenceStyle.R1C1 );
			}
			set {
				CheckAccess ();
				PrepareChange (true ,false ,false ,true ,SheetProtectionFlags .None );
				RangeChangeKind dirty = RangeChangeKind .Values ;
				bool simple;
				if (!worksheet .EnterText (area .MinRow ,area .MinColumn ,value ,SpreadsheetGear.ReferenceStyle.R1C1 ,out simple ,true ))
					throw new ArgumentException ("Invalid formula.") ;
				if (!IsSingleCell)
					CopyTopLeftFormula (simple ,ref dirty );
				OnChanged (dirty );
			}
		}
		public bool HasArray {
			get {
				return FormatAccess.HasArray () ;
			}
		}
		public bool HasArrayDefined {
			get {
				return FormatAccess.IsHasArrayDefined ();
			}
		}
		/// <summary>
		/// Each area is checked in order, starting with index 0, and true is returned at the first
		/// area that holds comments. Without a drawing collection the answer is false.
		/// </summary>
		internal bool HasCommentInRange () {
			CheckAccess ();
			ShapeFactory .ShapeImpl .ShapeCollection drawing =worksheet .chartDrawing ;
			if (drawing !=null ) {
				int i =0 ;
				do {
					GridRect rect =GetAreaRect (i );
					if (drawing .HasComments (rect.MinRow ,rect.MinColumn ,rect.MaxRow ,rect.MaxColumn))
						return true ;
				}while (++i <GetAreaCount ());
			}
			return false ;
		}
		public bool HasFormula {
			get {
				worksheet .cjl ();
				return worksheet .HasFormula (area .MinRow ,area .MinColumn );
			}
		}
		public bool HasFormulaDefined {
			get {
				return FormatAccess.IsHasFormulaDefined () ;
			}
		}
		public bool HasValidation {
			get {
				CheckAccess ();
				bool found;
				return worksheet .comments .FindIntersecting (this ,out found) !=null ;
			}
		}
		public double Height {
			get {
				CheckAccess ();
				return worksheet .RowsHeightInPoints (area .MinRow ,area .MaxRow );
			}
		}
		/// <summary>
		/// Only the first column or first row of the range is consulted. A range of cell kind
		/// throws InvalidOperationException.
		/// </summary>
		public bool Hidden {
			get {
				CheckAccess ();
				if (WholeRowsOrColumns () is CellRange whole )
					return whole .Hidden ;
				if ((Kind &RangeKind .Columns )!=0 )
					return worksheet .IsColumnHidden (area .MinColumn );
				else if ((Kind &RangeKind .Rows )!=0 )
					return worksheet .IsRowHidden (area .MinRow );
				else
					throw new InvalidOperationException (this .GetLocale ().RangeNotEntireRowsOrColumns );
			}
			// Rows are hidden for a range of row kind, otherwise columns; an address of whole
			// columns or whole rows ("B:B", "2:2") is taken as its entire columns or rows. Each
			// area span is applied in one call.
			set {
				CheckAccess ();
				if (WholeRowsOrColumns () is CellRange whole ) {
					whole .Hidden =value ;
					return ;
				}
				EnsureEntireRowsOrColumns ();
				bool columns =IsColumnRange ();
				// The protection flags passed here are built from bits chosen by whether this is a
				// row range or a column range.
				worksheet .CheckProtection ((SheetProtectionFlags )(uint )((IsRowRange ()?4:0 )|(columns?2:0)));
				BeginChange (IsRowRange () ,columns ,false );
				AreaEnumerator enumerator = new AreaEnumerator (this ,columns );
				GridRect rect;
				while (enumerator .NextArea (out rect )) {
					if (columns ) worksheet .SetColumnsHidden (rect .MinColumn ,rect .MaxColumn ,value );
					else worksheet .SetRowsHidden (rect .MinRow ,rect .MaxRow ,value );
				}
				OnChanged (RangeChangeKind .식 );
			}
		}
		public SpreadsheetGear.HAlign HorizontalAlignment {
			get {
				return FormatAccess.HorizontalAlignment ();
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true ,SheetProtectionFlags .AllowFormatCells );
				bool changed = false;
				// The value is validated before any cell is touched, but after PrepareChange has
				// already run. An invalid value throws ArgumentException.
				if (関 .뽔 (value )) {
					CellCursor cursor = new CellCursor (this ,false );
					while (cursor .GetCurrentCell () !=null ) {
						if (cursor .GetCurrentCell ().HorizontalAlignment ()!=value ||!cursor .GetCurrentCell ().ApplyAlignment ()) {
							CellFormat format = cursor .GetEditableCell ();
							format .SetHorizontalAlignment (value );
							format .SetApplyAlignment (true );
							changed = true;
						}
						cursor .MoveNext ();
					}
					if (changed )
						OnChanged (RangeChangeKind .셳 );
				}else
					throw new ArgumentException ("Invalid HAlign value.") ;
			}
		}
		public bool HorizontalAlignmentDefined {
			get {
				return FormatAccess.IsHorizontalAlignmentDefined ();
			}
		}
		public SpreadsheetGear.IHyperlinks Hyperlinks {
			get {
				return this ;
			}
		}
		public int IndentLevel {
			get {
				return FormatAccess.IndentLevel () ;
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true ,SheetProtectionFlags .AllowFormatCells );
				bool changed = false;
				関.얱 (value );
				CellCursor cursor = new CellCursor (this ,false );
				while (cursor .GetCurrentCell () !=null ) {
					HAlign align =cursor .GetCurrentCell ().HorizontalAlignment ();
					// A nonzero indent needs a Left, Right or Distributed alignment, so any other
					// alignment is switched to Left. For example, Center with value 2 becomes Left
					// with indent 2, while value 0 keeps Center.
					if (value !=0 &&align !=HAlign.Left &&align !=HAlign.Right &&align !=HAlign.Distributed )
						align =HAlign.Left ;
					// A cell is rewritten if its indent, its adjusted alignment or its
					// apply-alignment flag differs.
					if (cursor .GetCurrentCell ().Indent ()!=value ||cursor .GetCurrentCell ().HorizontalAlignment ()!=align ||!cursor .GetCurrentCell ().ApplyAlignment ()) {
						CellFormat format = cursor .GetEditableCell ();
						format .SetIndent (value );
						format .SetHorizontalAlignment (align );
						format .SetApplyAlignment (true );
						changed = true;
					}
					cursor .MoveNext ();
				}
				if (changed )
					OnChanged (RangeChangeKind .셳 );
			}
		}
		public SpreadsheetGear.IInterior Interior {
			get {
				return FormatAccess.Interior ();
			}
		}
		/// <summary>
		/// Every area must span all rows. IsEntireRows applies the same check with all columns.
		/// </summary>
		public bool IsEntireColumns {
			get {
				if (!area .SpansAllRows)
					return false ;
				GridRect [] areas =GetAreas ();
				if (areas !=null ) {
					for (int i =1 ;i <areas .Length ;i ++ ) {
						if (!areas [i ].SpansAllRows)
							return false ;
					}
				}
				return true ;
			}
		}
		public bool IsEntireRows {
			get {
				if (!area .SpansAllColumns)
					return false ;
				GridRect [] areas =GetAreas ();
				if (areas !=null ) {
					for (int i =1 ;i <areas .Length ;i ++ ) {
						if (!areas [i ].SpansAllColumns)
							return false ;
					}
				}
				return true ;
			}
		}
		public bool IsVolatileOrCircularFormula {
			get {
				CheckAccess ();
				// Only a single cell in a single area is accepted; anything else throws
				// InvalidOperationException.
				if (!area .IsSingleCell ||GetAreas ()!=null )
					throw new InvalidOperationException ();
				CellColumn.Navigator navigator =((CellTable )worksheet ).GetNavigator (area .MinRow ,area .MinColumn );
				// A detached navigator means the cell holds nothing to inspect, and the answer is
				// false.
				if (!navigator .IsDetached ()) {
					navigator .픿 ();
					return navigator .횩 ();
				}
				return false ;
			}
		}
		public bool Locked {
			get {
				return FormatAccess.Locked () ;
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true ,SheetProtectionFlags .None );
				bool changed =false ;
				CellCursor cursor = new CellCursor (this ,false );
				while (cursor .GetCurrentCell () !=null ) {
					if (cursor .GetCurrentCell ().Locked ()!=value ||!cursor .GetCurrentCell ().ApplyProtection ()) {
						CellFormat format = cursor .GetEditableCell ();
						format .SetLocked (value );
						format .SetApplyProtection (true );
						changed =true ;
					}
					cursor .MoveNext () ;
				}
				if (changed )
					OnChanged (RangeChangeKind .셳 );
			}
		}
		public bool LockedDefined {
			get {
				return FormatAccess.IsLockedDefined () ;
			}
		}
		public SpreadsheetGear.IRange MergeArea {
			get {
				CheckAccess ();
				EnsureSingleArea ();
				return worksheet .cellStore .GetMergeArea (this );
			}
		}
		public bool MergeCells {
			get {
				CheckAccess ();
				return worksheet .cellStore .IsMerged (Row ,Column );
			}
			set {
				CheckAccess ();
				SetMergeCells (value );
			}
		}
		public bool MergeCellsDefined {
			get {
				CheckAccess ();
				if (IsSingleCell)
					return true ;
				int i =0 ;
				GridRect rect =area ;
				do {
					if (!worksheet .cellStore .쀉 (rect ))
						return false ;
					if (++i >=GetAreaCount () )
						break ;
					rect =GetAreas ()[i ];
				}while (true );
				return true ;
			}
		}
		/// <summary>
		/// Only single-area ranges can have a name. The first defined name in sorted order that
		/// refers exactly to area wins, otherwise null.
		/// </summary>
		public SpreadsheetGear.IName Name {
			get {
				CheckAccess ();
				if (GetAreaCount () ==1 ) {
					foreach (FormulaCore.DefinedName name in worksheet .ckd .GetDefinedNamesInternal ().GetSorted ()) {
						if (name .RefersToArea (worksheet ,ref area ))
							return name ;
					}
				}
				return null ;
			}
		}
		internal NumberFormat GetCellFormat () {
			return FormatAccess.GetNumberFormat ();
		}
		/// <summary>
		/// If FindNextCell moves away from the top-left cell, the found cell is returned as is. If
		/// it stays put, that cell is returned only when it is neither locked under content
		/// protection nor in a hidden row or column; otherwise null.
		/// </summary>
		public SpreadsheetGear.IRange FindUnlockedAndVisible(bool vertical ,bool previous ) {
			CheckAccess ();
			EnsureSingleArea ();
			CellAddress cell =worksheet .FindNextCell (area .MinRow ,area .MinColumn ,vertical ,previous );
			if (cell .GetRow () !=area .MinRow ||cell .GetColumn () !=area .MinColumn )
				return new CellRange (worksheet ,cell );
			if ((worksheet .GetProtectContents () &&worksheet .GetFormat (cell .GetRow () ,cell .GetColumn () ).Locked ())||worksheet .IsRowHidden (cell .GetRow () )||worksheet .IsColumnHidden (cell .GetColumn () ))
				return null ;
			return this ;
		}
		public string NumberFormat {
			get {
				return FormatAccess.NumberFormatText () ;
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true ,SheetProtectionFlags .AllowFormatCells );
				꼖 scratch =worksheet .ckb ;
				// Null throws ArgumentNullException. Empty text is replaced by the locale's
				// general format before it is registered with AddFormat.
				if (value ==null )
					throw new ArgumentNullException ();
				scratch .formulaBuffer .SetTextIfNotNull (value );
				if (scratch .formulaBuffer .CharCount () ==0 )
					scratch .GetLocale () .AppendGeneralFormat (ref scratch .formulaBuffer );
				NumberFormat format =worksheet .ckd .Ớ() .AddFormat (scratch .formulaBuffer ,false );
				if (format ==null )
					throw new ArgumentException("Invalid number format.");
				bool changed =false;
				CellCursor cursor = new CellCursor (this ,false );
				while (cursor .GetCurrentCell () !=null ) {
					// Formats are compared by reference, so a cell is rewritten whenever it holds
					// a different NumberFormat object or lacks the apply flag.
					if ((object )cursor .GetCurrentCell ().NumberFormat () !=(object)format ||!cursor .GetCurrentCell ().ApplyNumberFormat ()) {
						CellFormat record =cursor .GetEditableCell ();
						record .SetNumberFormat (format );
						record .SetApplyNumberFormat (true );
						changed =true;
					}
					cursor .MoveNext ();
				}
				// V1 얱(): the shown text may change height, so the rows are fitted again (guess: the
				// readable copy calls OnNumberFormatChanged() here, declared in no build).
				InvalidateRows ();
				if (changed )
					OnChanged (RangeChangeKind .셳 );
			}
		}
		public NumberFormatType NumberFormatType {
			get {
				CheckAccess ();
				global::NumberFormat.SectionFlags flags =worksheet .GetFormat (Row ,Column ).NumberFormat ().GetFlags ();
				// The AmPm and Number bits are masked out before the switch. With no other bits
				// set, AmPm maps to Time and Number to Number. Date|Time maps to DateTime, and
				// Date|AmPm ends up as Date. Combinations not listed fall back to General.
				switch (flags &~(global::NumberFormat.SectionFlags.AmPm |global::NumberFormat.SectionFlags.Number )) {
					case global::NumberFormat.SectionFlags.None :
						if ((flags &global::NumberFormat.SectionFlags.AmPm )!=0 )
							return NumberFormatType.Time ;
						if ((flags &global::NumberFormat.SectionFlags.Number )!=0 )
							return NumberFormatType.Number ;
						return NumberFormatType.None ;
					case global::NumberFormat.SectionFlags.General : return NumberFormatType.General ;
					case global::NumberFormat.SectionFlags.Currency : return NumberFormatType.Currency ;
					case global::NumberFormat.SectionFlags.Date : return NumberFormatType.Date ;
					case global::NumberFormat.SectionFlags.Time : return NumberFormatType.Time ;
					case global::NumberFormat.SectionFlags.Date |global::NumberFormat.SectionFlags.Time : return NumberFormatType.DateTime ;
					case global::NumberFormat.SectionFlags.Scientific : return NumberFormatType.Scientific ;
					case global::NumberFormat.SectionFlags.Percent : return NumberFormatType.Percent ;
					case global::NumberFormat.SectionFlags.Fraction : return NumberFormatType.Fraction ;
					case global::NumberFormat.SectionFlags.Text : return NumberFormatType.Text ;
				}
				return NumberFormatType.General ;
			}
		}
		public bool NumberFormatDefined {
			get {
				return FormatAccess.IsNumberFormatDefined () ;
			}
		}
		public int Orientation {
			get {
				return FormatAccess.Orientation () ;
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true ,SheetProtectionFlags .AllowFormatCells );
				// Accepted values are -90 through 90 and 255, so 45 is taken and 91 throws
				// ArgumentOutOfRangeException. Rows are invalidated only when some cell changed.
				if (value >=-90 &&value <=90 ||value ==255 ) {
					bool changed = false;
					CellCursor cursor = new CellCursor (this ,false );
					while (cursor .GetCurrentCell () !=null ) {
						if (cursor .GetCurrentCell ().TextRotation ()!=value ||!cursor .GetCurrentCell ().ApplyAlignment ()) {
							CellFormat format = cursor .GetEditableCell ();
							format .SetTextRotation (value );
							format .SetApplyAlignment (true );
							changed =true;
						}
						cursor .MoveNext ();
					}
					if (changed ) {
						InvalidateRows ();
						OnChanged (RangeChangeKind .셳 );
					}
				}else
					throw new ArgumentOutOfRangeException ("Invalid Orientation.") ;
			}
		}
		public bool OrientationDefined {
			get {
				return FormatAccess.IsOrientationDefined () ;
			}
		}
		public int OutlineLevel {
			get {
				CheckAccess ();
				if (WholeRowsOrColumns () is CellRange whole )
					return whole .OutlineLevel ;
				EnsureEntireRowsOrColumns ();
				bool defined ;
				// Outline levels are stored zero-based and shown one-based, so a stored 0 reads as
				// 1.
				return GetOutlineLevel (out defined ) +1;
			}
			set {
				CheckAccess ();
				if (WholeRowsOrColumns () is CellRange whole ) {
					whole .OutlineLevel =value ;
					return ;
				}
				// Only 1 through 8 are accepted, stored as 0 through 7. Setting 3 stores 2. Row
				// and column ranges each check their own format permission.
				if (value >=1 &&value <=8 ) {
					EnsureEntireRowsOrColumns ();
					if (IsRowRange () )
						worksheet .CheckProtection (SheetProtectionFlags .AllowFormatRows );
					if (IsColumnRange () )
						worksheet .CheckProtection (SheetProtectionFlags .AllowFormatColumns );
					SetOutlineLevel (value -1);
					OnChanged (RangeChangeKind .祲 );
				}else
					throw new ArgumentException ("OutlineLevel must be between 1 and 8.") ;
			}
		}
		public bool OutlineLevelDefined {
			get {
				CheckAccess ();
				if (WholeRowsOrColumns () is CellRange whole )
					return whole .OutlineLevelDefined ;
				bool defined =false;
				if ((Kind & (RangeKind .Columns |RangeKind .Rows ))!=0 )
					GetOutlineLevel (out defined );
				return defined ;
			}
		}
		public SpreadsheetGear.PageBreak PageBreak {
			set {
				CheckAccess ();
				// A horizontal break spanning columns 0 to 16383 is added above Row unless Row is
				// 0 or this is a column range. A vertical break spanning rows 0 to 1048575 is
				// added at Column, through dataValidations, unless Column is 0 or this is a row
				// range. If neither is added, as for a range starting at A1,
				// InvalidOperationException is thrown.
				if (value ==PageBreak.Manual ) {
					bool set =false ;
					if (Row !=0 &&!IsColumnRange () ) {
						worksheet .horizontalBreaks .AddBreak (Row ,0 ,16383 );
						set =true;
					}
					if (Column !=0 &&!IsRowRange () ) {
						worksheet .dataValidations .AddBreak (Column ,0 ,1048575 );
						set =true;
					}
					if (!set )
						throw new InvalidOperationException ("Unable to set manual page breaks.");
				}else if (value==PageBreak.None ) {
					// A range counts as full width or full height either by its kind or by
					// covering the sheet's full span. For "B:B", fullHeight is true and fullWidth
					// false, so only the vertical breaks at column 1 are removed. The whole sheet
					// clears both lists.
					bool fullWidth =IsRowRange () ||area .MinColumn==0 &&area .MaxColumn==16383 ;
					bool fullHeight =IsColumnRange () ||area .MinRow==0 &&area .MaxRow==1048575 ;
					if (fullWidth ) {
						if (fullHeight ) {
							worksheet .horizontalBreaks .Clear ();
							worksheet .dataValidations .Clear ();
						}else
							worksheet .horizontalBreaks .RemoveBreaksAt (Row );
					}else {
						if (fullHeight )
							worksheet .dataValidations .RemoveBreaksAt (Column );
						else {
							worksheet .horizontalBreaks .RemoveBreaksAt (Row );
							worksheet .dataValidations .RemoveBreaksAt (Column );
						}
					}
				}else
					throw new ArgumentOutOfRangeException ("Invalid PageBreak.");
			}
		}
		public char PrefixCharacter {
			get {
				return FormatAccess.PrefixCharacter () ;
			}
		}
		public void SetPrefixCharacter (char value ) {
			CheckAccess ();
			PrepareChange (true ,true ,false ,true ,SheetProtectionFlags .AllowFormatCells );
			bool hasPrefix ;
			// The char is compared with 0, so only '\0' (clear) and '\'' (set) are valid.
			if (value ==0L)
				hasPrefix =false ;
			else if (value =='\'' )
				hasPrefix =true ;
			else
				throw new ArgumentException ("PrefixCharacter must be '\\0' or '\\''.");
			bool changed =false;
			CellCursor loData = new CellCursor (this, false);
			while (loData .GetCurrentCell () !=null )
			{
				if (loData .GetCurrentCell () .HasPrefix () !=hasPrefix )
				{
					loData .GetEditableCell () .SetHasPrefix (hasPrefix );
					changed =true;
				}
				loData .MoveNext ();
			}
			if (changed )
				OnChanged (RangeChangeKind .셳 );
		}
		public bool PrefixCharacterDefined {
			get {
				return FormatAccess.IsPrefixCharacterDefined () ;
			}
		}
		public SpreadsheetGear.IRange Range {
			get {
				return Cells ;
			}
		}
		internal void GetTopLeft (out int loRow ,out int loCol ) {
			loRow =area .MinRow;
			loCol =area .MinColumn;
		}
		/// <summary>
		/// The workbook set's locale: list separator and messages.
		/// </summary>
		internal WorkbookCulture GetLocale () {
			return worksheet .cjn () ;
		}
		public int Row {
			get {
				return area .MinRow ;
			}
		}
		public int RowCount {
			get {
				return area .RowCount;
			}
		}
		public double RowHeight {
			get {
				CheckAccess ();
				bool defined;
				return GetRowHeight (out defined );
			}
			set {
				CheckAccess ();
				SetRowHeight (value ) ;
			}
		}
		public bool RowHeightDefined {
			get {
				CheckAccess ();
				bool defined;
				GetRowHeight (out defined );
				return defined;
			}
		}
		public SpreadsheetGear.IRange Rows {
			get {
				return WithKind(RangeKind .Rows );
			}
		}
		/// <summary>
		/// A row range must be a single row and reads with SummaryBelow; a column range must be a
		/// single column and reads with dirtyState.ApplyStyles. Each first refreshes its part of
		/// dirtyState.
		/// </summary>
		public bool ShowDetail {
			get {
				CheckAccess ();
				if (WholeRowsOrColumns () is CellRange whole )
					return whole .ShowDetail ;
				EnsureEntireRowsOrColumns ();
				if (IsRowRange ())
				{
					EnsureSingleRow ();
					worksheet .dirtyState .UpdateRows ();
					return worksheet .IsExpanded (ref worksheet .rowFlags ,area .MinRow ,worksheet .dirtyState .SummaryBelow );
				}else
				{
					EnsureSingleColumn ();
					worksheet .dirtyState .UpdateColumns ();
					return worksheet .IsExpanded (ref worksheet .columnFlags ,area .MinColumn ,worksheet .dirtyState .ApplyStyles );
				}
			}
			set {
				CheckAccess ();
				if (WholeRowsOrColumns () is CellRange whole ) {
					whole .ShowDetail =value ;
					return ;
				}
				EnsureEntireRowsOrColumns ();
				bool rows =IsRowRange ();
				worksheet .CheckFormatPermission (rows ,IsColumnRange () ,false ,false );
				// Shapes over the whole sheet are adjusted along the changing axis before any
				// outline state changes.
				worksheet .AdjustShapes (0,0,1048575,16383 ,rows ,!rows ,false );
				if (rows ) {
					EnsureSingleRow ();
					worksheet .ShowDetail (ref worksheet .rowFlags ,area .MinRow ,worksheet .dirtyState .SummaryBelow ,value );
				}else {
					EnsureSingleColumn ();
					worksheet .ShowDetail (ref worksheet .columnFlags ,area .MinColumn ,worksheet .dirtyState .ApplyStyles ,value );
				}
				worksheet .OnSheetChanged (SheetChangeKind .OutlineSummary );
			}
		}
		public bool ShrinkToFit {
			get {
				return FormatAccess.ShrinkToFit () ;
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true ,SheetProtectionFlags .AllowFormatCells );
				bool changed = false;
				CellCursor cursor = new CellCursor (this ,false );
				while (cursor .GetCurrentCell () !=null ) {
					if (cursor .GetCurrentCell ().ShrinkToFit ()!=value ||!cursor .GetCurrentCell ().ApplyAlignment ()) {
						CellFormat format = cursor .GetEditableCell ();
						format .SetShrinkToFit (value );
						format .SetApplyAlignment (true );
						changed =true;
					}
					cursor .MoveNext ();
				}
				if (changed )
					OnChanged (RangeChangeKind .셳 );
			}
		}
		public bool ShrinkToFitDefined {
			get {
				return FormatAccess.IsShrinkToFitDefined () ;
			}
		}
		public SpreadsheetGear.IStyle Style {
			get {
				return FormatAccess.Style () ;
			}
			set {
				CheckAccess ();
				PrepareChange (false, false, false, true ,SheetProtectionFlags .AllowFormatCells );
				// The value is cast to CellStyleRecord, so any other IStyle implementation throws
				// InvalidCastException. One notice is raised only if ApplyStyle reports a change.
				if (ApplyStyle (((CellStyleRecord )value ).GetStyleFormat ()))
					OnChanged (RangeChangeKind .셳 );
			}
		}
		/// <summary>
		/// Sets the given style on every cell whose style differs, and the cell takes the parts of
		/// the style it does not set itself. Returns whether anything changed, so the caller raises
		/// one notice.
		/// </summary>
		internal bool ApplyStyle (CellFormat loStyle ) {
			bool loAnyChanges =false;
			CellCursor loData = new CellCursor (this ,false );
			while (true ) {
				CellFormat loCurrentStyle =loData .GetCurrentCell ();
				if (loCurrentStyle ==null )
					break ;
				if (!loCurrentStyle .IsBasedOn (loStyle )) {
					loCurrentStyle =loData .GetEditableCell ();
					loCurrentStyle .SetCellStyleXf (loStyle );
					loCurrentStyle .InheritFromCellStyle (false );
					loAnyChanges =true ;
				}
				loData .MoveNext ();
			}
			return loAnyChanges;
		}
		public bool StyleDefined {
			get {
				return FormatAccess.IsStyleDefined () ;
			}
		}
		public string Text {
			get {
				CheckAccess ();
				// Only a single cell has display text; larger ranges return null.
				// ApplyAreaOperation runs before the text is read, and resetFormatting runs after
				// it.
				if (IsSingleCell ) {
					worksheet .ApplyAreaOperation (ref area ,RuleComparer.AreaOperation .쀉 );
					string value =worksheet .GetDisplayText (area .MinRow ,area .MinColumn ,DisplayMode .Display );
					worksheet .resetFormatting () ;
					return value ;
				}
				return null ;
			}
		}
		public IValidation Validation {
			get {
				return new ValidationImpl (this);
			}
		}
		public bool ValidationDefined {
			get {
				CheckAccess ();
				return worksheet .comments .쀉 (this );
			}
		}
		/// <summary>
		/// Copies the top-left cell of area into every area of the range, skipping an area that is
		/// exactly that cell. BeginCopy and EndCopy bracket each copy, with EndCopy in a finally
		/// block so it runs even when a copy throws.
		/// </summary>
		private void CopyTopLeftFormula (bool loSimpleFormula ,ref RangeChangeKind loDirty ) {
			int row =area .MinRow;
			int col =area .MinColumn;
			int i =0 ;
			do {
				GridRect other =GetAreaRect (i );
				if (other .MinRow !=row ||other .MaxRow !=row ||other .MinColumn !=col ||other .MaxColumn !=col ) {
					worksheet .ckd .BeginCopy ();
					try {
						// With an autofilter applied, copying goes area by area into row spans
						// from NextVisibleRows. The flag is cleared during the copy and restored
						// in the finally block, even if a copy throws.
						if (!worksheet .autoFilterApplied)
							worksheet .CopyRange (worksheet ,row ,col ,row ,col ,other .MinRow ,other .MinColumn ,other .MaxRow ,other .MaxColumn ,false ,loSimpleFormula ,false ,true ,true ,false ,false ,PasteOperation.None ,false ,ref loDirty ,false ,false ,false ,false ,false );
						else {
							worksheet .autoFilterApplied =false;
							int firstRow =other .MinRow;
							int lastRow =other .MaxRow;
							try {
								int row1 =0;
								int row2 =firstRow -1;
								// row2 starts just above the area. Each pass asks for rows from
								// row2 + 1 to lastRow and copies into row1..row2 as filled in,
								// stopping when NextVisibleRows returns false or the span reaches
								// lastRow.
								while (row2 <lastRow ) {
									if (!worksheet .NextVisibleRows (row2 +1 ,lastRow ,ref row1 ,ref row2 ,false ) )
										break;
									worksheet .CopyRange (worksheet ,row ,col ,row ,col ,row1 ,other .MinColumn ,row2 ,other .MaxColumn ,false ,loSimpleFormula ,false ,true ,true ,false ,false ,PasteOperation.None ,false ,ref loDirty ,false ,false ,false ,false ,false );
								}
							}finally {
								worksheet .autoFilterApplied =true;
							}
						}
					}finally {
						worksheet .ckd .EndCopy ();
					}
				}
			} while (++i <GetAreaCount ());
		}
		/// <summary>
		/// Only the first area is read. Indexes are relative to it, so for B2:C3 the result is
		/// [2,2] with [0,0] holding B2 and [1,1] holding C3.
		/// </summary>
		private object[,] GetValues () {
			object[,] loReturn =new object[area .RowCount ,area .ColumnCount ];
			for (int row =0 ;row <area .RowCount ;row ++ ) {
				for (int col =0 ;col <area .ColumnCount ;col ++ )
					loReturn [row ,col ] =((CellTable )worksheet ).GetObject (area .MinRow +row ,area .MinColumn +col );
			}
			return loReturn ;
		}
	}
}
