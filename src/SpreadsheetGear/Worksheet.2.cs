/*
 * Writes the sheet's cells as an OOXML sheetData element and keeps per-column style runs in bup. 椭
 * walks rows 0 to 1048575. Two 査 helpers give it the span of columns to visit in the current row
 * and the row at which that span must be worked out again. Rows that need no row element are
 * jumped over. For each visited column it writes either a full c element with style, type, formula
 * and value, or style-only empty c elements. The style setters grow bup through 査(int) before
 * writing past its end.
 */
using System;
using System.Xml;

namespace SpreadsheetGear {
partial class Worksheet {
	private static sg_睁 buj = new sg_睁(査);
	private static sg_欫[] bwl = new sg_欫[0];

	internal void 椭(sg_毄 writer) {
		#region Screen.WriteCells.WriteAll
		// Entry 栌 starts at -1 in each column, so the test auxRows[minCol].栌 < r passes on a
		// column's first formula.
		Worksheet.mn[] auxRows = new Worksheet.mn[com.Length];
		// With an offset of 1, the r attribute is left out when a row or cell directly follows the
		// last one written. After row 4 (0-based), row 5 gets no r, while row 7 gets r="8". When
		// coh.dzw holds, 1073741823 plus any written index never equals a valid row or column, so
		// every row and cell carries r.
		int offsetForRowOptimizationInDebug = coh.dzw ? 1073741823 : 1;
		for (int i = 0; i < auxRows.Length; i++)
			auxRows[i].栌 = -1;

		// Next si for a new shared-formula group; it grows only when a group with t="shared" and a
		// ref is written.
		int definedCellCount = 0;

		// Write ALL worksheet data.
		XmlWriter xmlw = writer.桐();
		xmlw.WriteStartElement("sheetData");

		sg_炝.臲 aux = new sg_炝.臲();
		sg_犛.wb tmp = coh.eai.槗();

		// Sheet-wide flags with bit 0x0100 cleared; per-row flags get the same mask, so that bit
		// alone never makes a row differ.
		Worksheet.qm wsSourceRowFlags = (Worksheet.qm)(ushort)((ushort)bvk.桐() & 0xFEFF);
		int lastRowRowValue = -1;

		int autoMinRow = bvz.栮();
		int autoMaxRow = bvz.栿();
		sg_煘.vg cellProfile = new sg_煘.vg();
		sg_煘.vi previousArrayFormula = sg_煘.vi.査();
		// The helpers take autoMinRow and autoMaxRow as the shared column bounds and narrow them
		// in place. nextAutoMinRecordSourceCol and boundMinCol receive the current row's first and
		// last column.
		int autoMinRecordSourceRow = bvz.梶(), nextAutoMinRecordSourceRow = autoMinRecordSourceRow;
		int nextAutoMinRecordSourceCol = 1;
		int boundMinCol = 0;
		sg_櫸 boundUpdater = new sg_櫸();
		boundUpdater.査(false, 16383);
		// Visits each row index of the grid; rows needing no row element are skipped in bulk by
		// moving r in the else branch.
		for (int r = 0; r < 1048576; r++) {
			#region Update dimensions
			if (r >= autoMinRecordSourceRow)
				査(ref autoMinRow, ref autoMaxRow, ref autoMinRecordSourceRow, ref nextAutoMinRecordSourceCol, ref boundMinCol, r);
			if (r >= nextAutoMinRecordSourceRow) 
				査(autoMinRow, autoMaxRow, ref nextAutoMinRecordSourceRow, ref boundUpdater, r);
			#endregion

			int minCol = nextAutoMinRecordSourceCol;
			int maxCol = boundMinCol;
			int userHeight = bvl.桡(r);
			Worksheet.qm sourceRowFlags = (Worksheet.qm)(ushort)((ushort)bvk.桡(r) & 0xFEFF);
			sg_瞅 sourceFormatToApply = bvn.桐(r);
			// A row with nothing to visit drops its format when that format is the very same
			// object as bus.桐() and bus.棘() holds, so that format alone cannot force a row
			// element.
			if (minCol > maxCol && (object)sourceFormatToApply == (object)bus.桐() && bus.棘())
				sourceFormatToApply = null;
			// A row element is needed when the row has columns to visit, has flag 栮 with a height
			// other than bvl.桐(), has flags unlike the sheet-wide ones, or still has a format.
			if (minCol <= maxCol || (((sourceRowFlags & Worksheet.qm.栮) != 0 && userHeight != bvl.桐()) || (sourceRowFlags != wsSourceRowFlags || sourceFormatToApply != null))) {
				xmlw.WriteStartElement("row");
				if (lastRowRowValue + offsetForRowOptimizationInDebug != r)
					writer.査("r", r + 1);
				lastRowRowValue = r;
				// Height is written when it differs from bvl.桐() or bit 0x20 is set in either flag
				// set; the stored value is divided by 20, so 300 becomes ht 15.
				if (userHeight != bvl.桐() || (((ushort)sourceRowFlags | (ushort)wsSourceRowFlags) & 32) != 0) 
					writer.栝("ht", userHeight / 20d);
				if ((sourceRowFlags & Worksheet.qm.栌) != 0)
					writer.査("hidden", true);
				if ((sourceRowFlags & Worksheet.qm.栮) != 0)
					writer.査("customHeight", true);
				if ((sourceRowFlags & Worksheet.qm.査) != 0)
					writer.査("outlineLevel", (ushort)sourceRowFlags & 7);
				if ((sourceRowFlags & Worksheet.qm.栝) != 0)
					writer.査("collapsed", true);
				if ((sourceRowFlags & Worksheet.qm.栿) != 0)
					writer.査("thickTop", true);
				if ((sourceRowFlags & Worksheet.qm.桐) != 0)
					writer.査("thickBot", true);
				// customFormat is always written with a row format, but s only when 澍() is
				// nonzero.
				if (sourceFormatToApply != null) {
					if (sourceFormatToApply.澍() != 0)
						writer.査("s", sourceFormatToApply.湽());
					writer.査("customFormat", true);
				}

				int lastCellColumnValue = -1;
				sg_瞅 f = null;
				// Each pass either writes one full cell and continues, or handles a run ending at
				// dataEnd, after which the loop's ++ moves past it.
				for (; minCol <= maxCol; minCol++) { 
					int dataEnd;
					if (minCol < auxRows.Length) {
						sg_煘 cell = com[minCol];
						// Columns beyond com, and profiles of kind 栿, go to the style-only path
						// below.
						cellProfile.査(cell, ref auxRows[minCol].栝, r);
						if (cellProfile.栮 != sg_煘.vl.栿) {
							if (cellProfile.栮 == sg_煘.vl.栌)
								previousArrayFormula.査(cell, ref cellProfile);
							
							f = 楠(r, minCol);
							xmlw.WriteStartElement("c");
							if (lastCellColumnValue + offsetForRowOptimizationInDebug != minCol)
								xmlw.WriteAttributeString("r", coh.GetAddress(r, minCol));
							lastCellColumnValue = minCol;
							int styleIndex = f.湽();
							if (styleIndex != 0)
								writer.査("s", styleIndex);

							cell.ddh.axi[cellProfile.ddr].査(cell, r, (sg_炝.瀕)aux, false);
					
							// Results of kind 栝 become t="str" for formula cells (kind 栌) and
							// t="s" otherwise. Kind 栮 becomes t="b", 栌 writes no t, and anything
							// else becomes t="e".
							switch (aux.棩()) {
								case sg_炝.舔.栝:
									xmlw.WriteAttributeString("t", cellProfile.栮 == sg_煘.vl.栌 ? "str" : "s");
									break;
								case sg_炝.舔.栮:
									xmlw.WriteAttributeString("t", "b");
									break;
								case sg_炝.舔.栌:
									break;
								default:
									xmlw.WriteAttributeString("t", "e");
									break;
							}

							if (cellProfile.栮 == sg_煘.vl.栌) {
								sg_炝.sw fn = previousArrayFormula.毷();
								// The single | evaluates all three flags; when any is set, the f
								// element gets ca, and array and data-table formulas also get aca.
								bool created = fn.檣() | previousArrayFormula.殀().棘() | previousArrayFormula.歞();
								sg_炝.sw.sx formulaType = fn.猴();
								if ((formulaType & sg_炝.sw.sx.査) != 0) {
									sg_瘱 originalArrayRange = fn.猒();
									// Array formula text and ref go only on the top-left cell of
									// the array range. Other cells of the array get an f element
									// holding ca alone when created is set, and none otherwise.
									if (originalArrayRange.梶() == r && originalArrayRange.栮() == minCol) {
										writer.栌("f");
										writer.栌("t", "array");
										if (created)
											writer.査("aca", true);
										writer.査("ref", coh.査(originalArrayRange.梶(), originalArrayRange.栮(), originalArrayRange.棇(), originalArrayRange.栿()));
										if (created)
											writer.査("ca", true);
										// coh.ean is a shared buffer, so it is emptied before the
										// formula is rendered into it in A1 style.
										coh.ean.桐(0);
										previousArrayFormula.査(ref tmp.dkn, ref coh.ean, SpreadsheetGear.ReferenceStyle.A1, false);
										writer.査(ref coh.ean, 1);
										writer.桲();
									} else if (created) {
										writer.栌("f");
										writer.査("ca", true);
										writer.桲();
									}
								} else if ((formulaType & sg_炝.sw.sx.栌) != 0) {
									sg_炝.膝 cruf = (sg_炝.膝)(object)fn;
									sg_瘱 origRowColRangeThatImplicitInput = cruf.桲();
									int implRow = origRowColRangeThatImplicitInput.梶();
									int implCol = origRowColRangeThatImplicitInput.栮();
									if (implRow == r && implCol == minCol) {
										writer.栌("f");
										writer.栌("t", "dataTable");
										if (created)
											writer.査("aca", true);
										writer.査("ref", coh.査(implRow, implCol, origRowColRangeThatImplicitInput.棇(), origRowColRangeThatImplicitInput.栿()));
										bool origDT2DValue = cruf.桐() & cruf.栿();
										writer.査("dt2D", origDT2DValue);
										writer.査("dtr", cruf.桐());
										if (cruf.cwt)
											writer.査("del1", true);
										if (cruf.cwu)
											writer.査("del2", true);
										writer.査("r1", cruf.栝());
										if (origDT2DValue)
											writer.査("r2", cruf.栮());
										if (created)
											writer.査("ca", true);
										writer.桲();
									}
								} else {
									writer.栌("f");
									if (created)
										writer.査("ca", true);
									// When auxRows[minCol].栌 is below r, the cell writes its own
									// formula text. If 樽() is false and the search succeeds, it
									// also starts group definedCellCount with its ref. Otherwise
									// it writes only t="shared" with the si kept in
									// auxRows[minCol].査, and no text.
									if (auxRows[minCol].栌 < r) {
										int sharedFormulaEndRow, sharedFormulaEndCol;
										if (!previousArrayFormula.毷().樽() && 査(previousArrayFormula, r, minCol, 1048575, out sharedFormulaEndRow, out sharedFormulaEndCol, auxRows, definedCellCount, 2, 255))
										{
											writer.栌("t", "shared");
											writer.査("si", definedCellCount);
											writer.査("ref", coh.査(r, minCol, sharedFormulaEndRow, sharedFormulaEndCol));
											definedCellCount++;
										}
										coh.ean.桐(0);
										previousArrayFormula.査(ref tmp.dkn, ref coh.ean, SpreadsheetGear.ReferenceStyle.A1, false);
										writer.査(ref coh.ean, 1);
									} else {
										writer.栌("t", "shared");
										writer.査("si", auxRows[minCol].査);
									}
									writer.桲();
								}
							}

							switch (aux.檣()) {
								case sg_炝.舔.栌:
									writer.栮("v", aux.ctw);
									break;
								case sg_炝.舔.栝:
									if (cellProfile.栮 != sg_煘.vl.栌)
									{
										xmlw.WriteStartElement("v");
										// For t="s" the v content is the index from writer.栿().栝
										// for the stored text; formula strings are written inline
										// from aux.ctx instead.
										xmlw.WriteValue(writer.栿().栝(cell.ddk.awu[cellProfile.ddq]));
										xmlw.WriteEndElement();
									}
									else
										writer.栝("v", ref aux.ctx);
									break;
								case sg_炝.舔.栮:
									xmlw.WriteElementString("v", aux.橰() ? "1" : "0");
									break;
								case sg_炝.舔.栿:
									xmlw.WriteElementString("v", 欉().査(aux.槨()));
									break;
							}

							xmlw.WriteEndElement();
							continue;
						}
					}
					// 査 returns the format of the run starting at minCol and its last column in
					// dataEnd. With a format, empty styled c elements cover minCol through
					// dataEnd; otherwise minCol jumps to dataEnd.
					f = this.査(r, minCol, out dataEnd, ref boundUpdater);
					if (f != null) {
						while (true) {
							xmlw.WriteStartElement("c");
							if (lastCellColumnValue + offsetForRowOptimizationInDebug != minCol)
								xmlw.WriteAttributeString("r", coh.GetAddress(r, minCol));
							lastCellColumnValue = minCol;
							int styleIndex = f.湽();
							if (styleIndex != 0)
								writer.査("s", styleIndex);
							xmlw.WriteEndElement();
							if (minCol == dataEnd)
								break;
							++minCol;
						}
					} else
						minCol = dataEnd;
				}
				xmlw.WriteEndElement(); // </row>
			} else
				r = sg_沐.査(autoMinRecordSourceRow, bvn.桲(r), bvk.梥(r), bvl.梥(r)) - 1;
		}

		xmlw.WriteEndElement(); // </sheetData>
		#endregion
	}

	/// <summary>
	/// Columns where 栌 is false are trimmed from both ends of usedMinCol and usedMaxCol, so later
	/// rows never revisit them. The upper trim stops at rowMinCol. The row span is then bounded by
	/// the first and last columns where 査 is true, each such call receiving nextUpdateRow by ref.
	/// If none passes, rowMinCol ends above rowMaxCol.
	/// </summary>
	private void 査(ref int usedMinCol, ref int usedMaxCol, ref int nextUpdateRow, ref int rowMinCol, ref int rowMaxCol, int rowIndex) {
		#region Update dimensions
		nextUpdateRow = 1048576;
		rowMinCol = usedMinCol;
		rowMaxCol = usedMaxCol;
		while (rowMinCol <= rowMaxCol && !栌(rowIndex, rowMinCol))
			usedMinCol = ++rowMinCol;
		if (rowMinCol > rowMaxCol)
			return;
		while (rowMaxCol > rowMinCol && !栌(rowIndex, rowMaxCol))
			usedMaxCol = --rowMaxCol;
		for (; rowMinCol <= rowMaxCol; ++rowMinCol) {
			if (査(rowIndex, rowMinCol, ref nextUpdateRow)) {
				while (rowMaxCol > rowMinCol && !査(rowIndex, rowMaxCol, ref nextUpdateRow))
					--rowMaxCol;
				return;
			}
		}
		#endregion
	}

	/// <summary>
	/// Scans columns from autoMinRow up to size, capped at autoMaxRow + 1. A column is marked when
	/// a bup format run covers rowIndex or com[i].査 returns true. Each run of marked columns is
	/// handed to boundUpdater.栌; for example, with 3 and 4 marked and 5 not, 栌(3, 4, true) is
	/// called at i = 5.
	/// </summary>
	private void 査(int autoMinRow, int autoMaxRow, ref int nextAutoMinRecordSourceRow, ref sg_櫸 boundUpdater, int rowIndex) {
		#region Construct BoundingBox
		boundUpdater.梥();
		nextAutoMinRecordSourceRow = 1048576;
		int foundMinCol = int.MaxValue;
		int size = Math.Max(bup.Length, com.Length);
		if (autoMaxRow + 1 < size)
			size = autoMaxRow + 1;
		for (int i = autoMinRow; ; ) {
			bool dateExistsInRow = false;
			// Update defined cells row and col bound.
			if (i < bup.Length) {
				int runStartRow, runEndRow;
				sg_瞅 format;
				bup[i].査(rowIndex, out runStartRow, out runEndRow, out format);
				dateExistsInRow = format != null;
				if (runEndRow + 1 < nextAutoMinRecordSourceRow)
					nextAutoMinRecordSourceRow = runEndRow + 1;
			}
			// Update cell rec row and col bound.
			if (i < com.Length) {
				int maxCol;
				dateExistsInRow |= com[i].査(rowIndex, out maxCol);
				if (maxCol < nextAutoMinRecordSourceRow)
					nextAutoMinRecordSourceRow = maxCol;
			}
			if (dateExistsInRow) {
				if (foundMinCol > i)
					foundMinCol = i;
				++i;
			} else {
				if (foundMinCol < i) {
					boundUpdater.栌(foundMinCol, i - 1, true);
					foundMinCol = int.MaxValue;
				}
				// Breaking only on an unmarked column at or past size means an open run is always
				// handed to boundUpdater first.
				if (++i > size)
					break;
			}
		}
		#endregion
	}

	/// <summary>
	/// A null style past the allocated columns does nothing, so clearing never grows bup.
	/// </summary>
	internal void 査(int rowIndex, int colIndex, sg_瞅 style) {
		#region Set Cell Style
		if (colIndex >= bup.Length) {
			if (style == null)
				return;
			this.査(colIndex);
		}
		bup[colIndex].査(rowIndex, style);
		#endregion
	}

	internal void 査(int startRow, int colIndex, int endRow, sg_瞅 style) {
		#region Set Cell Style for Cell Range
		if (colIndex >= bup.Length) {
			if (style == null)
				return;
			this.査(colIndex);
		}
		bup[colIndex].栌(startRow, endRow, style);
		#endregion
	}

	internal void 査(int startRow, int startCol, int endRow, int endCol, sg_瞅 style) {
		#region Set Cell Style for Range
		// Past the end, a style grows bup up to endCol, while a null style clamps endCol to the
		// last allocated column; with bup empty, no column is touched.
		if (endCol >= bup.Length) {
			if (style != null)
				this.査(endCol);
			else
				endCol = bup.Length - 1;
		}
		while (startCol <= endCol) {
			bup[startCol].栌(startRow, endRow, style);
			++startCol;
		}
		#endregion
	}

	/// <summary>
	/// The row style takes precedence over the column style. The comparison is by reference, so an
	/// equal but distinct style object is still stored on the cell.
	/// </summary>
	internal void 栌(int rowIndex, int colIndex, sg_瞅 style) {
		#region Set Cell Style If Not Default
		sg_瞅 defaultStyle = bvn.桐(rowIndex);
		if (defaultStyle == null)
			defaultStyle = bus.桐(colIndex);

		// Assign null if the cell style is the same as the row or column style.
		this.査(rowIndex, colIndex, object.ReferenceEquals(style, defaultStyle) ? null : style);
		#endregion
	}

	internal static sg_犽 査(SpreadsheetGear.ValueError error) {
		switch (error) {
			case SpreadsheetGear.ValueError.Div0:
				return sg_犽.栌;
			case SpreadsheetGear.ValueError.NA:
				return sg_犽.桡;
			case SpreadsheetGear.ValueError.Name:
				return sg_犽.栿;
			case SpreadsheetGear.ValueError.Null:
				return sg_犽.査;
			case SpreadsheetGear.ValueError.Num:
				return sg_犽.桐;
			case SpreadsheetGear.ValueError.Ref:
				return sg_犽.栮;
			case SpreadsheetGear.ValueError.Value:
				return sg_犽.栝;
			// Unlisted values map to the same code as NA.
			default:
				return sg_犽.桡;
		}
	}

	private void 栌(int rowIndex) {
		#region Allocate row when adding if needed
		if (rowIndex >= bup.Length)
			this.査(rowIndex);
		#endregion
	}

	private sg_皆.yk[] 査(int rowIndex, int colMinIndex) {
		#region Get Cell Data
		return colMinIndex < com.Length ? com[colMinIndex].棺(rowIndex) : null;
		#endregion
	}

	/// <summary>
	/// rowIndex is the column to make room for. Each added entry is initialised with coj.櫅(), no
	/// style and 1048575 before bup is replaced.
	/// </summary>
	private void 査(int rowIndex) {
		#region Allocate
		sg_欫[] np = new sg_欫[sg_煩.査(rowIndex, bup.Length, coo, 16384)];
		sg_沐.査(bup, np, bup.Length);
		for (int i = bup.Length; i < np.Length; ++i)
			np[i].査(coj.櫅(), (sg_瞅)null, 1048575);
		bup = np;
		#endregion
	}

	internal sg_絿 沐() {
		sg_湬.dl.dn dd = 汌();
		// An empty bvo gets a 320 by 240 chart at 0,0 first, so dd[0] exists.
		if (bvo.Count == 0)
			dd.AddChart(0, 0, 320, 240);
		return (sg_絿)dd[0].Chart;
	}

	internal void 没() {
		bvi = true;
	}

	internal void 沲() {
		bum = true;
	}

	private bool 梃() {
		return (bvp & Worksheet.mo.査) != 0;
	}

	private void 桲() {
		bvp |= Worksheet.mo.査;
	}

	private void 桡() {
		// Sets exactly the 査 and 栌 bits of bvp, clearing any others.
		bvp = Worksheet.mo.査 | Worksheet.mo.栌;
	}

	private void 桐() {
		bvp &= ~Worksheet.mo.査;
	}

	private bool 栿() {
		return (bvp & Worksheet.mo.栌) != 0;
	}

	private void 栮() {
		bvp |= Worksheet.mo.栌;
	}

	private void 栝() {
		bvp &= ~Worksheet.mo.栌;
	}

	internal sg_瘱 泃() {
		return bvy;
	}

	int IWorksheetWindowInfos.Count {
		get {
			return bvw.査();
		}
	}

	IWorksheet IWorksheetWindowInfos.Worksheet {
		get {
			return this;
		}
	}

	public IWorksheetWindowInfos WindowInfos {
		get {
			return this;
		}
	}

	IWorksheetWindowInfo IWorksheetWindowInfos.this[int index] {
		get {
			// 櫧() runs before the bounds check.
			櫧();
			if (index < 0 || index >= bvw.査())
				throw new IndexOutOfRangeException("Invalid IWorksheetWindowInfo index.");
			return bvw.栌(index);
		}
	}

	internal ushort 泶() {
		if (bug == null)
			return 0;
		return bug.栌();
	}

	internal int 洇() {
		return but.梃();
	}

	internal bool 栮(sg_湬.dl drawing) {
		return buu.栌(drawing);
	}

	int sg_獸<Worksheet>.査() {
		return base.GetHashCode();
	}

	bool sg_獸<Worksheet>.狟(Worksheet other) {
		return this.査(other);
	}

	private void 査(sg_毄 writer) {
		sg_湬.dl.dn.dq.査(bvo, writer);
	}
}
}
