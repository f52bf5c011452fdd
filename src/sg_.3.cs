internal partial class sg_呝 : sg_悀, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_誃, SpreadsheetGear.ITab, sg_粂<sg_呝> {
	internal partial class AutoFilterImpl : SpreadsheetGear.IAutoFilter {
		/// <summary>
		/// Checks each area of A_0 in turn, using the count from 䑾 and the areas from 黌. It returns
		/// true as soon as one area passes both tests: ꂪ against the filter range's first and last
		/// column, and ꆙ against the range's first (header) row. It returns false when no area
		/// passes, including when A_0 has no areas.
		/// </summary>
		internal bool IntersectsHeader(sg_呝.CellRange A_0) {
			for (int i = 0; i < A_0.䑾(); i++) {
				global::CellRange area = A_0.黌(i);
				if (area.ꂪ(this.range.龻(), this.range.ꂪ()) && area.ꆙ(this.range.ꜳ())) {
					return true;
				}
			}
			return false;
		}

		internal void RemoveIfHeaderAffected(sg_呝.CellRange A_0) {
			if (this.IntersectsHeader(A_0)) {
				// This runs only when IntersectsHeader found an overlap; edits that miss the
				// header row leave the filter in place.
				this.sheet.鷝(true);
			}
		}

		internal void ResetRowRange() {
			// An inverted range, with the first row after the last, is skipped so that the sheet
			// call never gets a negative row span.
			if (this.range.ꜳ() <= this.range.ꠢ()) {
				// Covers every column from 0 through 16383 across the filter's rows, not just the
				// filter's own columns.
				this.sheet.鳮(this.range.ꜳ(), 0, this.range.ꠢ(), 16383, true, false, false);
			}
		}

		internal void Remove(bool A_0) {
			int firstRow = this.range.ꜳ();
			int lastRow = this.range.ꠢ();
			// A range of a single row has no data rows below the header, so there is nothing to
			// reset or unhide.
			if (firstRow < lastRow) {
				if (A_0) {
					this.ResetRowRange();
				}
				// Passes the rows below the header (firstRow + 1 through lastRow) with false. For
				// a range over rows 4..10 that is rows 5..10.
				this.sheet.SetColumnsHidden(firstRow + 1, lastRow, false);
			}
			this.sheet.autoFilterActive = false;
			// The filter list is cleared before the references are dropped. After this the object
			// holds no sheet or column list, so later calls that reach either would fail.
			this.filterColumns.鳮();
			this.sheet = null;
			this.filterColumns = null;
		}

		internal void DisposeFilters() {
			this.filterColumns.鳮();
		}

		/// <summary>
		/// A_0 is a row and A_1 an absolute column. The filter at index A_1 - firstColumn is
		/// skipped and every other column's filter must match. Example: first column 3 and A_1 = 5
		/// skips index 2. An A_1 outside the range skips nothing.
		/// </summary>
		internal bool MatchesOtherColumns(int A_0, int A_1) {
			int firstColumn = this.range.龻();
			int skipped = A_1 - firstColumn;
			for (int i = 0; i < this.filterColumns.Count; i++) {
				if (i != skipped && !this.filterColumns[i].Matches(A_0, firstColumn + i)) {
					return false;
				}
			}
			return true;
		}

		internal bool ContainsRange(global::CellRange A_0) {
			return this.range.ꂪ(A_0);
		}

		internal void WriteBinary(sg_姷 A_0) {
			// Binary output is written only when the range's first column fits within 255 and the
			// row after the header fits within 65535; otherwise nothing is written.
			if (this.range.龻() <= 255 && this.range.ꜳ() + 1 <= 65535) {
				int firstColumn = this.range.龻();
				int lastColumn;
				// The first pass writes one 쮜 record if any active, filtered column lies at or
				// before column 255, then stops scanning. Columns past 255 are never considered in
				// either pass.
				for (int i = 0; i < this.filterColumns.Count; i++) {
					if (firstColumn + i > 255) {
						break;
					}
					sg_呝.AutoFilterImpl.ColumnFilter filter = this.filterColumns[i];
					if (filter.On && filter.IsFiltered()) {
						A_0.鳮(sg_姷.RecordType.쮜);
						A_0.Ꙅ();
						break;
					}
				}
				A_0.鳮(sg_姷.RecordType.ꆙ);
				// The column count is capped at 255. Example: a range over columns 250..300 gives
				// min(300, 255) - 250 + 1 = 6.
				lastColumn = System.Math.Min(this.range.ꂪ(), 255);
				A_0.딴(lastColumn - firstColumn + 1);
				A_0.Ꙅ();
				for (int i = 0; i < this.filterColumns.Count; i++) {
					if (firstColumn + i > 255) {
						break;
					}
					sg_呝.AutoFilterImpl.ColumnFilter filter = this.filterColumns[i];
					if (filter.On && filter.IsFiltered()) {
						A_0.鳮(sg_姷.RecordType.ꂪ);
						A_0.딴(i);
						filter.WriteBinary(A_0);
						A_0.Ꙅ();
						// Only dynamic criteria get the extra ꊈ record. It carries 2174 and 1, the
						// capped range bounds and the column index, which is the layout
						// ReadAutoFilter12Record parses back.
						if (filter.IsActive()) {
							A_0.鳮(sg_姷.RecordType.ꊈ);
							A_0.딴(2174);
							A_0.딴(1);
							A_0.딴(this.range.ꜳ());
							A_0.딴(System.Math.Min(this.range.ꠢ(), 65535));
							A_0.딴(this.range.龻());
							A_0.딴(System.Math.Min(this.range.ꂪ(), 255));
							A_0.딴(i);
							filter.WriteFeatureBinary(A_0);
							A_0.Ꙅ();
						}
					}
				}
			}
		}

		internal void ReadAutoFilterRecord(sg_姷 A_0) {
			int index = A_0.맟();
			// An index past the column list goes to ꃫ before the indexer below is used.
			if (index >= this.filterColumns.Count) {
				A_0.ꃫ();
			}
			sg_呝.AutoFilterImpl.ColumnFilter filter = this.filterColumns[index];
			int flags = A_0.맟();
			// The low two flag bits equal to 1 select the Or join. The top-10 branch takes bit 16
			// as its switch, bit 32 for top versus bottom, bit 64 as the second flag and bits 7 to
			// 15 as the count. Example: flags 1328 = 16 + 32 + (10 << 7) gives top, bit 64 clear,
			// count 10.
			bool orJoin = (flags & 3) == 1;
			bool simple1 = (flags & 4) != 0;
			bool simple2 = (flags & 8) != 0;
			if ((flags & 16) != 0) {
				bool top = (flags & 32) != 0;
				double value = double.NaN;
				byte valueType = A_0.둅();
				byte comparison = A_0.둅();
				// The stored value is kept only when 똣 succeeds, the value type is 4 and the
				// comparison code fits the direction (6 for top, 3 for bottom); otherwise it stays
				// NaN.
				if (A_0.똣() && valueType == 4) {
					if ((comparison == 6 && top) || (comparison == 3 && !top)) {
						value = A_0.dpt;
					}
				}
				filter.SetTop10(top, (flags & 64) != 0, (flags & 65408) >> 7, value);
				// The remaining 10 bytes of the record are skipped, so the custom-record path
				// below is not reached for top-10 filters.
				A_0.꾚(10);
				return;
			}
			filter.ReadCustomRecord(A_0, orJoin, simple1, simple2);
		}

		/// <summary>
		/// Maps a stored code to a DynamicFilterCriteria. Codes 1, 2 and 8 through 39 are mapped,
		/// and codes 3 through 7 fall into the default. An unknown code goes to ꃫ and yields
		/// AboveAverage. FromDynamicCriteria is the inverse for every mapped code.
		/// </summary>
		private static SpreadsheetGear.DynamicFilterCriteria ToDynamicCriteria(sg_姷 A_0, int A_1) {
			switch (A_1) {
			case 1:
				return SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
			case 2:
				return SpreadsheetGear.DynamicFilterCriteria.BelowAverage;
			case 8:
				return SpreadsheetGear.DynamicFilterCriteria.Tomorrow;
			case 9:
				return SpreadsheetGear.DynamicFilterCriteria.Today;
			case 10:
				return SpreadsheetGear.DynamicFilterCriteria.Yesterday;
			case 11:
				return SpreadsheetGear.DynamicFilterCriteria.NextWeek;
			case 12:
				return SpreadsheetGear.DynamicFilterCriteria.ThisWeek;
			case 13:
				return SpreadsheetGear.DynamicFilterCriteria.LastWeek;
			case 14:
				return SpreadsheetGear.DynamicFilterCriteria.NextMonth;
			case 15:
				return SpreadsheetGear.DynamicFilterCriteria.ThisMonth;
			case 16:
				return SpreadsheetGear.DynamicFilterCriteria.LastMonth;
			case 17:
				return SpreadsheetGear.DynamicFilterCriteria.NextQuarter;
			case 18:
				return SpreadsheetGear.DynamicFilterCriteria.ThisQuarter;
			case 19:
				return SpreadsheetGear.DynamicFilterCriteria.LastQuarter;
			case 20:
				return SpreadsheetGear.DynamicFilterCriteria.NextYear;
			case 21:
				return SpreadsheetGear.DynamicFilterCriteria.ThisYear;
			case 22:
				return SpreadsheetGear.DynamicFilterCriteria.LastYear;
			case 23:
				return SpreadsheetGear.DynamicFilterCriteria.YearToDate;
			case 24:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1;
			case 25:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2;
			case 26:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3;
			case 27:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4;
			case 28:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary;
			case 29:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary;
			case 30:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch;
			case 31:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril;
			case 32:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay;
			case 33:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune;
			case 34:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly;
			case 35:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust;
			case 36:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember;
			case 37:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober;
			case 38:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember;
			case 39:
				return SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember;
			default:
				A_0.ꃫ();
				return SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
			}
		}

		/// <summary>
		/// Any value not listed returns 1, the code that ToDynamicCriteria reads back as
		/// AboveAverage.
		/// </summary>
		private static int FromDynamicCriteria(SpreadsheetGear.DynamicFilterCriteria A_0) {
			switch (A_0) {
			case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
				return 1;
			case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
				return 2;
			case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
				return 8;
			case SpreadsheetGear.DynamicFilterCriteria.Today:
				return 9;
			case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
				return 10;
			case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
				return 11;
			case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
				return 12;
			case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
				return 13;
			case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
				return 14;
			case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
				return 15;
			case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
				return 16;
			case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
				return 17;
			case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
				return 18;
			case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
				return 19;
			case SpreadsheetGear.DynamicFilterCriteria.NextYear:
				return 20;
			case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
				return 21;
			case SpreadsheetGear.DynamicFilterCriteria.LastYear:
				return 22;
			case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
				return 23;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1:
				return 24;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2:
				return 25;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3:
				return 26;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4:
				return 27;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary:
				return 28;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary:
				return 29;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch:
				return 30;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril:
				return 31;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay:
				return 32;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune:
				return 33;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly:
				return 34;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust:
				return 35;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember:
				return 36;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober:
				return 37;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember:
				return 38;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember:
				return 39;
			default:
				return 1;
			}
		}

		internal void ReadAutoFilter12Record(sg_姷 A_0) {
			// The four values read after the type and flags are discarded. They sit where
			// WriteBinary puts the range bounds, so the column index follows them.
			ushort recordType = A_0.맟();
			int flags = A_0.맟();
			A_0.맟();
			A_0.맟();
			A_0.맟();
			A_0.맟();
			// Records other than type 2174 with flags 1 are consumed but ignored.
			if (recordType == 2174 && flags == 1) {
				int index = A_0.맟();
				sg_呝.AutoFilterImpl.ColumnFilter filter = this.filterColumns[index];
				bool hidden = A_0.렁() != 0;
				int filterType = A_0.렁();
				int dynamicType = A_0.렁();
				int criteriaCount = A_0.렁();
				int dateGroupCount = A_0.렁();
				A_0.맟();
				A_0.꾚(8);
				A_0.꾚(16);
				// Filter type 0 is a values filter when the dynamic code is 0 and a dynamic filter
				// otherwise. Types 1 and 2 share the color reader, with true for type 2. Type 3
				// clears the criteria and skips 8 bytes, and any other type is ignored.
				switch (filterType) {
				case 0:
					if (dynamicType == 0) {
						filter.ReadValuesFilter(A_0, hidden, criteriaCount, dateGroupCount);
						return;
					}
					filter.ReadDynamicRecord(A_0, hidden, criteriaCount, ToDynamicCriteria(A_0, dynamicType));
					return;
				case 1:
				case 2:
					filter.ReadColorFilter(A_0, filterType == 2, hidden);
					return;
				case 3:
					filter.ResetCriteria();
					A_0.꾚(8);
					return;
				default:
					return;
				}
			}
		}

		internal void WriteXml(sg_툥 A_0) {
			A_0.鷝("autoFilter");
			// Only columns whose own WriteXml finds something to write add child elements; an
			// all-default filter writes just the ref attribute.
			A_0.鳮("ref", ref this.range);
			for (int i = 0; i < this.filterColumns.Count; i++) {
				this.filterColumns[i].WriteXml(A_0);
			}
			A_0.ꍷ();
		}

		internal void ReadFilterColumn(sg_턶 A_0) {
			// The helper starts with colId -1 and the defaults false and true, which ReadXml takes
			// as isHidden and showButton. The callback passed to 鳮 may overwrite them while the
			// element is read.
			sg_呝.AutoFilterImpl.FilterColumn column = new sg_呝.AutoFilterImpl.FilterColumn();
			column.reader = A_0;
			column.鷝 = -1;
			column.黌 = false;
			column.龻 = true;
			column.reader.鳮(new sg_ャ(column.鳮));
			// A missing colId leaves -1. Such a value, or one at or past ꆙ of the range, is sent
			// to the reader's ꂪ before the column list is indexed.
			if (column.鷝 < 0 || column.鷝 >= this.range.ꆙ()) {
				column.reader.ꂪ();
			}
			this.filterColumns[column.鷝].ReadXml(column.reader, column.黌, column.龻);
		}

		internal partial class ColumnFilter : SpreadsheetGear.IFilter {
			/// <summary>
			/// A_0 is a row and A_1 a column. A column with no criteria matches every row.
			/// Otherwise the cell is evaluated into a result object taken from the calc engine on
			/// each call, and the matching criteria test is picked by the value's type.
			/// </summary>
			internal bool Matches(int A_0, int A_1) {
				if (this.criteria != null) {
					sg_呝 worksheet = this.owner.sheet;
					sg_啌.蟷 m = worksheet.GetCalcEngine().뜒().eao.edb;
					if (worksheet.鳮(A_0, A_1, (sg_啌.NumberResult)m, true)) {
						switch (m.ꨀ()) {
						case sg_啌.觕.鷝:
							return this.criteria.MatchesNumber(A_0, A_1, m.NumberValue);
						case sg_啌.觕.黌:
							return this.criteria.MatchesRange(A_0, A_1, m.TextValue);
						case sg_啌.觕.龻:
							return this.criteria.MatchesBoolean(A_0, A_1, m.BoolValue);
						default:
							return this.criteria.MatchesError(A_0, A_1, m.쮜());
						}
					} else {
						// A false return from the sheet's 鳮 treats the cell as blank, not as an
						// error.
						return this.criteria.MatchesBlank(A_0, A_1);
					}
				}
				return true;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsVisible() {
				return !this.isHidden;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsActive()
			{
				return criteria != null && criteria.IsDynamic();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_呝.CellFlags.CellFlag JoinType()
			{
				if (criteria == null)
				{
					// With no criteria the join kind is 鳮.
					return sg_呝.CellFlags.CellFlag.鳮;
				}
				return criteria.GetFilterKind();
			}

			internal void ReadCustomRecord(sg_姷 A_0, bool A_1, bool A_2, bool A_3)
			{
				int length1;
				bool flag = false;
				sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison comparison1;
				// Both fixed-size operand blocks come before either string, so both operands are
				// read first and their pending strings afterwards in the same order.
				sg_啌.NumberResult up = ReadOperand(A_0, false, out length1, ref flag, out comparison1, true);
				int length2;
				sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison comparison2;
				sg_啌.NumberResult up2 = ReadOperand(A_0, false, out length2, ref flag, out comparison2, true);
				ReadPendingString(A_0, up, length1);
				ReadPendingString(A_0, up2, length2);
				// ReadOperand leaves comparison 鷝 when an operand is absent or its operator is not
				// one of the five mapped ones. If both are 鷝 the record becomes a value list
				// instead of a custom comparison.
				if (comparison1 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.鷝 && comparison2 == sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.鷝)
				{
					System.Collections.Generic.List<sg_啌.NumberResult> list = null;
					// The list is built only when the first operand exists, so a lone second
					// operand is dropped and the filter gets a null list.
					if (up != null)
					{
						list = new System.Collections.Generic.List<sg_啌.NumberResult>();
						list.Add(up);
						if (up2 != null)
						{
							list.Add(up2);
						}
					}
					this.criteria = new sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter(this, flag, list, (System.Collections.Generic.List<sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter.lh>)null);
					return;
				}
				// A_1 is the Or flag, so its inverse is passed as the And join.
				this.criteria = new sg_呝.AutoFilterImpl.ColumnFilter.CustomFilters(this, !A_1, up, comparison1, up2, comparison2);
			}

			private static void ReadPendingString(sg_姷 A_0, sg_啌.NumberResult A_1, int A_2)
			{
				// A zero length means the operand carried no string, so nothing is read and 죏 is
				// not called.
				if (A_2 > 0)
				{
					A_0.鳮(A_2, (int)A_0.둅(), ref A_1.TextValue);
					A_1.죏();
				}
			}

			/// <summary>
			/// Reads an element byte and an operator byte and then a payload. Apart from the 黌
			/// case, whose length depends on 똣, every branch consumes eight payload bytes, so
			/// operands read back to back stay aligned. A_2 returns a pending string length, A_4
			/// the comparison, and A_5 decides whether ExtLst makes a value or sets A_3.
			/// </summary>
			private static sg_啌.NumberResult ReadOperand(sg_姷 A_0, bool A_1, out int A_2, ref bool A_3, out sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison A_4, bool A_5)
			{
				A_2 = 0;
				sg_呝.AutoFilterImpl.ColumnFilter.FilterElement element = (sg_呝.AutoFilterImpl.ColumnFilter.FilterElement)A_0.둅();
				sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator op = (sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator)A_0.둅();
				A_4 = sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.鷝;
				sg_啌.NumberResult up = null;
				switch (element)
				{
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.鳮:
					A_0.꾚(8);
					break;
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.鷝:
				{
					uint rkValue = A_0.뫎();
					A_0.꾚(4);
					up = new sg_啌.NumberResult(false);
					up.鷝(sg_夈.黌.鳮(rkValue));
					break;
				}
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.黌:
				{
					up = new sg_啌.NumberResult(false);
					if (A_0.똣())
					{
						up.鷝(A_0.dpt);
					}
					break;
				}
				// For a string operand A_1 picks where the 4 pad bytes sit: after the length when
				// true, before it when false. This mirrors the placement WriteOperand picks with
				// A_3.
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.龻:
					if (!A_1)
					{
						A_0.꾚(4);
					}
					A_2 = A_0.둅();
					up = new sg_啌.NumberResult(false);
					A_0.꾚(1);
					A_0.꾚(2);
					if (A_1)
					{
						A_0.꾚(4);
					}
					break;
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.ColorFilter:
				{
					int value = A_0.둅();
					bool isError = A_0.둅() != 0;
					up = new sg_啌.NumberResult(false);
					A_0.꾚(6);
					// A nonzero second byte makes the first byte an error code; otherwise the
					// first byte is stored as a boolean.
					if (isError)
					{
						up.龻(sg_呝.鳮((sg_爽)value));
					}
					else
					{
						up.龻(value != 0);
					}
					break;
				}
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.ExtLst:
					// With A_5 false no value is produced and only the shared flag is raised,
					// which ReadValuesFilter passes on to its DateGroupingFilter.
					if (A_5)
					{
						up = new sg_啌.NumberResult(false);
						up.웱();
					}
					else
					{
						A_3 = true;
					}
					A_0.꾚(8);
					break;
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.IconFilter:
				case sg_呝.AutoFilterImpl.ColumnFilter.FilterElement.Unknown:
					up = new sg_啌.NumberResult(false);
					up.웱();
					A_0.꾚(8);
					break;
				default:
					A_0.ꃫ();
					break;
				}
				if (up != null)
				{
					// Operators outside these five keep the comparison at 鷝.
					switch (op)
					{
					case sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.鳮:
						A_4 = sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.鳮;
						break;
					case sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.黌:
						A_4 = sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.黌;
						break;
					case sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.GreaterThan:
						A_4 = sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Sixth;
						break;
					case sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.龻:
						A_4 = sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.龻;
						break;
					case sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.GreaterThanOrEqual:
						A_4 = sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison.Fifth;
						break;
					}
				}
				return up;
			}

			private static void WriteOperandString(sg_姷 A_0, sg_啌.NumberResult A_1)
			{
				// Only non-empty text is written: a flag byte that is 0 when ꂪ is true and 1
				// otherwise, then the characters. The flag passed to the string writer is the same
				// value.
				if (A_1.쌵() == sg_啌.觕.黌 && A_1.TextValue.ꍷ() > 0)
				{
					int compressed = (A_1.TextValue.ꂪ() ? 0 : 1);
					A_0.노(compressed);
					A_0.鳮(ref A_1.TextValue, A_1.TextValue.ꍷ(), compressed);
				}
			}

			/// <summary>
			/// Writes a ten-byte operand block: a type byte and an operator byte, then data and
			/// padding. A_3 places the string's 4 pad bytes after the length rather than before.
			/// The return value is true only for non-empty text whose 龻 check returned false, or
			/// for empty text under operator 鷝 or GreaterThanOrEqual.
			/// </summary>
			private static bool WriteOperand(sg_姷 A_0, sg_啌.NumberResult A_1, sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator A_2, bool A_3)
			{
				switch (A_1.쉆())
				{
				case sg_啌.觕.鷝:
				{
					A_0.노(4);
					A_0.노((int)A_2);
					((sg_夈)A_0).鳮(A_1.NumberValue);
					break;
				}
				case sg_啌.觕.黌:
				{
					if (A_1.TextValue.ꍷ() != 0)
					{
						A_0.노(6);
						A_0.노((int)A_2);
						if (!A_3)
						{
							A_0.똣(4);
						}
						// The length byte is capped at 252.
						A_0.노(System.Math.Min(A_1.TextValue.ꍷ(), 252));
						bool compressed = A_0.꾚().칩().龻(ref A_1.TextValue);
						A_0.노(compressed ? 0 : 1);
						A_0.똣(2);
						if (A_3)
						{
							A_0.똣(4);
						}
						return !compressed;
					}
					// Empty text picks its type byte from the operator: 14 for GreaterThanOrEqual,
					// 12 for 鷝 and 10 otherwise. The value after it is 0 only for
					// GreaterThanOrEqual.
					int valueType;
					switch (A_2)
					{
					case sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.GreaterThanOrEqual:
						valueType = 14;
						break;
					case sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.鷝:
						valueType = 12;
						break;
					default:
						valueType = 10;
						break;
					}
					A_0.노(valueType);
					A_0.노((int)A_2);
					A_0.덖((A_2 == sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.GreaterThanOrEqual) ? 0 : 5242879);
					A_0.똣(4);
					return A_2 == sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.鷝 || A_2 == sg_呝.AutoFilterImpl.ColumnFilter.CustomOperator.GreaterThanOrEqual;
				}
				case sg_啌.觕.龻:
					A_0.노(8);
					A_0.노((int)A_2);
					A_0.노(A_1.뽹() ? 1 : 0);
					A_0.노(0);
					A_0.똣(6);
					break;
				// Error values use type 8 like booleans, with the second data byte set to 1.
				// ReadOperand tests that same byte to tell an error from a boolean.
				case sg_啌.觕.ꂪ:
					A_0.노(8);
					A_0.노((int)A_2);
					A_0.노((int)sg_呝.鳮(A_1.쮜()));
					A_0.노(1);
					A_0.똣(6);
					break;
				default:
					// Unsupported value kinds write ten zero-filled bytes, keeping the block size
					// fixed.
					A_0.똣(10);
					break;
				}
				return false;
			}

			internal void Refresh()
			{
				if (this.criteria != null)
				{
					this.criteria.ャ();
				}
			}

			/// <summary>
			/// ClearStyleRef runs before the criteria are dropped. A_0 also deletes the drawing;
			/// ResetCriteria passes false and keeps it.
			/// </summary>
			internal void Clear(bool A_0)
			{
				if (this.criteria != null)
				{
					this.criteria.ClearStyleRef();
					this.criteria = null;
				}
				if (A_0 && this.rowRange != null)
				{
					this.rowRange.Delete();
					this.rowRange = null;
				}
			}

			/// <summary>
			/// In each XML reader the new criteria object is bound to this column and parsed
			/// completely before it replaces the current criteria.
			/// </summary>
			internal void ReadCustomCriteria(sg_턶 A_0)
			{
				sg_呝.AutoFilterImpl.ColumnFilter.CustomCriteria item = new sg_呝.AutoFilterImpl.ColumnFilter.CustomCriteria(this);
				item.鳮(A_0);
				this.criteria = item;
			}

			internal void ReadCustomFilters(sg_턶 A_0)
			{
				sg_呝.AutoFilterImpl.ColumnFilter.CustomFilters item = new sg_呝.AutoFilterImpl.ColumnFilter.CustomFilters(this);
				item.鳮(A_0);
				this.criteria = item;
			}

			internal void ReadDynamicFilter(sg_턶 A_0)
			{
				sg_呝.AutoFilterImpl.ColumnFilter.DynamicFilter item = new sg_呝.AutoFilterImpl.ColumnFilter.DynamicFilter(this);
				item.鳮(A_0);
				this.criteria = item;
			}

			internal void ReadInteriorFilter(sg_턶 A_0)
			{
				sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl item = new sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl(this);
				item.鳮(A_0);
				this.criteria = item;
			}

			internal void LoadRangeCriteria(sg_턶 A_0)
			{
				sg_呝.AutoFilterImpl.ColumnFilter.IconFilter item = new sg_呝.AutoFilterImpl.ColumnFilter.IconFilter(this);
				item.鳮(A_0);
				this.criteria = item;
			}

			internal void ReadDynamicRecord(sg_姷 A_0, bool A_1, int A_2, SpreadsheetGear.DynamicFilterCriteria A_3)
			{
				this.isHidden = A_1;
				bool flag = false;
				sg_啌.NumberResult up = null;
				sg_啌.NumberResult up2 = null;
				// A count of 1 reads one operand record, and any count above 1 reads exactly two;
				// more are not consumed here.
				if (A_2 != 0)
				{
					sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison comparison;
					up = this.ReadOperandRecord(A_0, out comparison, ref flag, true);
					if (A_2 > 1)
					{
						up2 = this.ReadOperandRecord(A_0, out comparison, ref flag, true);
					}
				}
				this.criteria = new sg_呝.AutoFilterImpl.ColumnFilter.DynamicFilter(this, A_3, up, up2);
			}

			internal void LoadValueCriteria(sg_턶 A_0)
			{
				sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter item = new sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter(this);
				// The criteria become whatever 鳮 returns, which need not be the object just
				// created.
				this.criteria = item.鳮(A_0);
			}

			internal void ApplyToRows()
			{
				// After ApplyCriteria the rows below the header are passed to the sheet along with
				// the criteria. Example: a range over rows 4..10 starting at column 2, with
				// columnId 3, covers rows 5..10 of column 5. Nothing is passed when the range has
				// no data rows.
				sg_呝.AutoFilterImpl.ColumnFilter.ColumnFilterBase current = this.criteria;
				if (current != null)
				{
					current.ApplyCriteria();
					sg_呝.AutoFilterImpl filter = this.owner;
					sg_呝 worksheet = filter.sheet;
					int lastRow = filter.range.ꠢ();
					int column = filter.range.龻() + this.columnId;
					int firstRow = filter.range.ꜳ() + 1;
					if (firstRow <= lastRow)
					{
						worksheet.鳮(firstRow, column, lastRow, current);
					}
				}
			}

			internal void ResetCriteria() {
				this.Clear(false);
			}

			public object Criteria1
			{
				get
				{
					// Each public getter first calls the owner's 黌 so the values it reads reflect
					// the current state.
					this.EnsureUpdated();
					if (this.criteria == null)
					{
						return null;
					}
					return this.criteria.GetValue1();
				}
			}

			public object Criteria2
			{
				get
				{
					this.EnsureUpdated();
					if (this.criteria == null)
					{
						return null;
					}
					return this.criteria.GetValue2();
				}
			}

			public bool On
			{
				get
				{
					this.EnsureUpdated();
					return this.criteria != null;
				}
			}

			private sg_㙽.DrawingObject EnsureDrawing()
			{
				if (this.rowRange != null)
				{
					return this.rowRange;
				}
				// The drawing is created once, from the sheet's cached notifier, and reused while
				// rowRange is set.
				this.rowRange = this.owner.sheet.GetCachedNotifier().鷝();
				return this.rowRange;
			}

			internal ColumnFilter(sg_呝.AutoFilterImpl A_0, int A_1)
			{
				this.owner = A_0;
				// A new column shows its button and is not hidden.
				this.showButton = true;
				this.columnId = A_1;
			}

			internal void CopyFrom(sg_呝.AutoFilterImpl.ColumnFilter A_0)
			{
				this.isHidden = A_0.isHidden;
				this.showButton = A_0.showButton;
				// When the source has no criteria, this column's criteria are left as they are.
				if (A_0.criteria != null)
				{
					this.criteria = A_0.criteria.CloneFor(this);
					this.criteria.ャ();
				}
			}

			internal void ReleaseDrawing(sg_㙽.DrawingObject A_0)
			{
				// The drawing is forgotten only if it is the same instance; another drawing leaves
				// rowRange unchanged.
				if (object.ReferenceEquals(this.rowRange, A_0))
				{
					this.rowRange = null;
				}
			}

			internal void Detach()
			{
				this.UpdateDrawing();
			}

			private void EnsureUpdated() {
				this.owner.黌();
			}

			internal void WriteFeatureBinary(sg_姷 A_0) {
				A_0.덖((this.isHidden ? 1 : 0));
				// WriteBinary reaches this only for columns whose IsActive is true, so criteria is
				// set when this runs.
				this.criteria.WriteFeatureData(A_0);
			}

			internal bool AttachDrawing(sg_㙽.DrawingObject A_0)
			{
				// Only the first drawing is accepted, and it sets isHidden from that drawing's
				// visibility. Later calls return false and change nothing.
				if (this.rowRange == null)
				{
					this.rowRange = A_0;
					this.isHidden = !A_0.Visible;
					return true;
				}
				return false;
			}

			private void UpdateDrawing()
			{
				this.EnsureDrawing();
				// The drawing is placed at the header row, in the filter's first column plus
				// columnId.
				this.rowRange.鷝(this.owner.range.ꜳ(), this.owner.range.龻() + this.columnId);
				sg_䨘 notifier = this.rowRange.Ꙅ();
				if (notifier != null)
				{
					notifier.鳮(styleNames);
					this.rowRange.노((sg_踿)7);
				}
				this.rowRange.Visible = this.IsVisible();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetColumnId()
			{
				return this.columnId;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetColumnId(int A_0)
			{
				this.columnId = A_0;
			}

			SpreadsheetGear.AutoFilterOperator SpreadsheetGear.IFilter.Operator
			{
				get
				{
					this.EnsureUpdated();
					if (this.criteria == null)
					{
						return SpreadsheetGear.AutoFilterOperator.And;
					}
					return this.criteria.GetOperator();
				}
			}

			internal void WriteBinary(sg_姷 A_0)
			{
				// The owner calls this only for columns that are On and filtered, so criteria is
				// not null here.
				this.criteria.WriteBinary(A_0);
			}

			internal void WriteXml(sg_툥 A_0)
			{
				// Elements are written only when the column has criteria or non-default button
				// flags.
				if (this.criteria != null || this.isHidden || !this.showButton)
				{
					A_0.鷝("filterColumn");
					A_0.鳮("colId", this.columnId);
					A_0.黌("hiddenButton", this.isHidden);
					A_0.鷝("showButton", this.showButton);
					if (this.criteria != null)
					{
						this.criteria.WriteTo(A_0);
					}
					A_0.ꍷ();
				}
			}

			internal void ReadXml(sg_턶 A_0, bool A_1, bool A_2)
			{
				sg_呝.AutoFilterImpl.ColumnFilter.ColumnFilterReader mp = new sg_呝.AutoFilterImpl.ColumnFilter.ColumnFilterReader();
				mp.reader = A_0;
				mp.鷝 = this;
				// The button flags are set before the child elements are parsed, and Refresh runs
				// after them.
				this.isHidden = A_1;
				this.showButton = A_2;
				mp.reader.黌(new sg_ャ(mp.鳮));
				this.Refresh();
			}

			internal void SetTop10(bool A_0, bool A_1, int A_2, double A_3)
			{
				this.showButton = true;
				// The count is passed as a double, and the button is made visible.
				this.criteria = new sg_呝.AutoFilterImpl.ColumnFilter.CustomCriteria(this, A_0, A_1, (double)A_2, A_3);
				this.Refresh();
			}

			internal void ReadColorFilter(sg_姷 A_0, bool A_1, bool A_2)
			{
				this.isHidden = A_2;
				// Unlike the XML readers, the criteria are assigned before 鳮 parses the record.
				sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl item = new sg_呝.AutoFilterImpl.ColumnFilter.InteriorImpl(this);
				this.criteria = item;
				item.鳮(A_0, A_1);
				this.Refresh();
			}

			internal sg_啌.NumberResult ReadOperandRecord(sg_姷 A_0, out sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison A_1, ref bool A_2, bool A_3)
			{
				A_0.ꊈ();
				// The operand must arrive as the next record, of type ꍷ with 2175 and flags 1.
				// Anything else goes to ꃫ. Eight header bytes are then skipped and the operand is
				// read with its string following it.
				if (A_0.鳮() != sg_姷.RecordType.ꍷ)
				{
					A_0.ꃫ();
				}
				ushort recordType = A_0.맟();
				int flags = A_0.맟();
				A_0.꾚(8);
				if (recordType != 2175 || flags != 1)
				{
					A_0.ꃫ();
				}
				int length;
				sg_啌.NumberResult up = ReadOperand(A_0, true, out length, ref A_2, out A_1, A_3);
				ReadPendingString(A_0, up, length);
				return up;
			}

			internal sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter.lh ReadDateGroupItem(sg_姷 A_0)
			{
				A_0.ꊈ();
				if (A_0.鳮() != sg_姷.RecordType.ꍷ)
				{
					A_0.ꃫ();
				}
				ushort recordType = A_0.맟();
				int flags = A_0.맟();
				A_0.꾚(8);
				if (recordType != 2175 || flags != 1)
				{
					A_0.ꃫ();
				}
				int year = A_0.맟();
				int month = A_0.맟();
				int day = A_0.렁();
				int hour = A_0.뜒();
				int minute = A_0.뜒();
				int second = A_0.뜒();
				A_0.꾚(6);
				sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter.DateTimeGrouping grouping = (sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter.DateTimeGrouping)A_0.렁();
				// Grouping values outside 0..5 go to ꃫ.
				if ((int)grouping < 0 || (int)grouping > 5)
				{
					A_0.ꃫ();
				}
				return new sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter.lh(grouping, year, month, day, hour, minute, second);
			}

			internal void ReadValuesFilter(sg_姷 A_0, bool A_1, int A_2, int A_3)
			{
				this.isHidden = A_1;
				System.Collections.Generic.List<sg_啌.NumberResult> values = null;
				System.Collections.Generic.List<sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter.lh> dateGroups = null;
				bool flag = false;
				sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter item;
				if (A_2 != 0)
				{
					values = new System.Collections.Generic.List<sg_啌.NumberResult>(A_2);
					// Operands that produce no value are left out, so the list can be shorter than
					// A_2. Passing false lets ExtLst elements raise the shared flag instead.
					for (int i = 0; i < A_2; i++)
					{
						sg_呝.AutoFilterImpl.ColumnFilter.FilterComparison comparison;
						sg_啌.NumberResult up = this.ReadOperandRecord(A_0, out comparison, ref flag, false);
						if (up != null)
						{
							values.Add(up);
						}
					}
				}
				if (A_3 != 0)
				{
					dateGroups = new System.Collections.Generic.List<sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter.lh>();
					for (int i = 0; i < A_3; i++)
					{
						dateGroups.Add(this.ReadDateGroupItem(A_0));
					}
				}
				item = new sg_呝.AutoFilterImpl.ColumnFilter.DateGroupingFilter(this, flag, values, dateGroups);
				this.criteria = item;
				this.Refresh();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool IsFiltered()
			{
				// A column counts as filtered only when its criteria report IsCustom; On only
				// needs criteria to exist.
				return this.criteria != null && this.criteria.IsCustom();
			}

			private sg_呝.AutoFilterImpl owner;

			/// <summary>
			/// columnId is an offset from the filter range's first column, not an absolute sheet
			/// column.
			/// </summary>
			private int columnId;

			private bool isHidden;

			private bool showButton;

			private sg_呝.AutoFilterImpl.ColumnFilter.ColumnFilterBase criteria;

			/// <summary>
			/// rowRange holds the column's drawing, created on demand or attached once, and
			/// Clear(true) deletes it.
			/// </summary>
			private sg_㙽.DrawingObject rowRange;
		}
	}
}
