/*
 * Copies or pastes a rectangle of cells from one worksheet into another, deletes a block while
 * shifting neighbouring cells into the gap, and measures or renders cell content. The copy routine
 * 栌 reads its sg_炌.mg flags and first passes whole-block parts to helpers in this file. Those
 * parts are but, buu, bvb, bwg and bvo, plus the row and column records for full-width or
 * full-height ranges. It then walks the destination cell by cell, repeating the source by modulo
 * and optionally swapping row and column roles. Paste arithmetic combines numbers directly, or
 * builds a new formula when either operand is a formula. The delete routine moves cells, formats
 * and records, then shifts every dependent collection by one negative offset.
 */
using System;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
	/// <summary>
	/// The destination may be larger than the source, in which case source cells repeat. The
	/// operation argument is applied only when 栿 is set and operation is nonzero. change becomes
	/// sg_璪.梔 when row or column records are copied.
	/// </summary>
	internal void 栌(sg_炌 source, int srcFirstRow, int srcFirstCol, int srcLastRow, int srcLastCol, int destFirstRow, int destFirstCol, int destLastRow, int destLastCol, sg_炌.mg options, SpreadsheetGear.PasteOperation operation, ref sg_璪 change)
	{
		int srcRowCount = srcLastRow - srcFirstRow + 1;
		// When source has bue set and 桲 is not requested, 査 counts rows in bvk. If only some of
		// the source rows are counted (for example 2 of 5), the whole job goes to the other 査
		// overload and nothing below runs. Counts of 0 or 5 fall through.
		if (source.bue && (options & sg_炌.mg.桲) == 0)
		{
			int outlinedRows = source.査(ref source.bvk, srcFirstRow, srcLastRow);
			if (outlinedRows != 0 && outlinedRows != srcRowCount)
			{
				this.査(source, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol, options, operation, ref change);
				return;
			}
		}
		sg_炝.潼 adjuster;
		// The adjuster exists only when 栮 is set; the formula paste branch below depends on that.
		if ((options & sg_炌.mg.栮) != 0)
		{
			adjuster = new sg_炝.潼(source, this, (options & sg_炌.mg.桡) != 0, new sg_瘱(srcFirstRow, srcFirstCol, srcLastRow, srcLastCol), new sg_瘱(destFirstRow, destFirstCol, destLastRow, destLastCol), (options & sg_炌.mg.桲) != 0, (options & sg_炌.mg.梃) != 0);
		}
		else
		{
			adjuster = null;
		}
		if ((options & sg_炌.mg.桲) != 0)
		{
			// With 桲 set, coj.槆().査 sees source, this sheet and the adjuster before any content is
			// copied.
			coj.槆().査(source, this, adjuster);
		}
		int srcColCount = srcLastCol - srcFirstCol + 1;
		int destColCount = destLastCol - destFirstCol + 1;
		int destRowCount = destLastRow - destFirstRow + 1;
		int srcRow = 0;
		int srcCol = 0;
		sg_煘.vg srcEntry = default(sg_煘.vg);
		sg_煘.vm srcValue = default(sg_煘.vm);
		sg_煘.vg destEntry = default(sg_煘.vg);
		sg_煘.vm destValue = default(sg_煘.vm);
		sg_煘.vm resultValue = default(sg_煘.vm);
		bool hasSource = false;
		sg_瞅 lastSourceFormat = null;
		sg_瞅 currentFormat = null;
		sg_瞅 cellFormat = null;
		sg_瞅.abh formatMap = null;
		bool pasteOperation;
		bool formatsRequested;
		// An operation replaces the plain value copy. The 栿 bit is removed so that every later
		// test of 栿 means copy without arithmetic, and pasteOperation keeps the request.
		if ((options & sg_炌.mg.栿) != 0 && operation != 0)
		{
			pasteOperation = true;
			options &= ~sg_炌.mg.栿;
		}
		else
		{
			pasteOperation = false;
		}
		// With 査 set, each of two parts is cleared in the destination and then copied from source,
		// unless 棇 or 梶 respectively excludes it.
		if ((options & sg_炌.mg.査) != 0)
		{
			if ((options & sg_炌.mg.棇) == 0)
			{
				栿(destFirstRow, destFirstCol, destLastRow, destLastCol);
				this.査(adjuster, source, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol);
			}
			if ((options & sg_炌.mg.梶) == 0)
			{
				桡(destFirstRow, destFirstCol, destLastRow, destLastCol);
				this.bvb.査(source.bvb, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol);
			}
		}
		// Runs only for a plain value copy, because the 栿 bit was dropped above when an operation
		// is requested.
		if ((options & sg_炌.mg.栿) != 0)
		{
			桲(destFirstRow, destFirstCol, destLastRow, destLastCol);
			this.栌(source, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol);
		}
		if ((options & sg_炌.mg.梔) != 0)
		{
			桐(destFirstRow, destFirstCol, destLastRow, destLastCol);
			this.栌(adjuster, source, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol);
		}
		if ((options & sg_炌.mg.梥) != 0)
		{
			栮(destFirstRow, destFirstCol, destLastRow, destLastCol);
			this.査(source, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol, (options & sg_炌.mg.桡) != 0);
		}
		// A column difference of 16383 means the source spans 16384 columns, and a row difference
		// of 1048575 means 1048576 rows. Only then are per-row records (bvl, bvk, bvn) or
		// per-column records (bur, buq, bus) copied.
		bool entireRows = srcLastCol - srcFirstCol == 16383;
		bool entireColumns = srcLastRow - srcFirstRow == 1048575;
		if (entireRows)
		{
			if ((options & sg_炌.mg.査) != 0)
			{
				this.bvl.査(ref source.bvl, srcFirstRow, srcLastRow, destFirstRow, destLastRow);
				this.bvk.査(ref source.bvk, srcFirstRow, srcLastRow, destFirstRow, destLastRow);
				this.bvf.栌(source.bvf.cfr);
				change = sg_璪.梔;
			}
			if ((options & (sg_炌.mg.栌 | sg_炌.mg.査)) != 0)
			{
				if (entireColumns)
				{
					// When the range spans both dimensions, the source default from bus is mapped
					// into this workbook through coj.櫅().桐 before being stored.
					sg_瞅 defaultFormat = coj.櫅().桐(source.bus.桐());
					this.bus.栌(defaultFormat);
				}
				this.bvn.査(ref source.bvn, srcFirstRow, srcLastRow, destFirstRow, destLastRow);
				if (!entireColumns && this.bvn.桡(destFirstRow, destLastRow))
				{
					sg_瞅 rowFormat = coj.櫅().桐(source.bus.桐());
					this.bvn.査(destFirstRow, destLastRow, rowFormat);
				}
			}
		}
		if (entireColumns)
		{
			if ((options & sg_炌.mg.査) != 0)
			{
				this.bur.査(ref source.bur, srcFirstCol, srcLastCol, destFirstCol, destLastCol);
				this.buq.査(ref source.buq, srcFirstCol, srcLastCol, destFirstCol, destLastCol);
				this.bvf.査(source.bvf.cfs);
				change = sg_璪.梔;
			}
			if ((options & (sg_炌.mg.栌 | sg_炌.mg.査)) != 0)
			{
				this.bus.査(ref source.bus, srcFirstCol, srcLastCol, destFirstCol, destLastCol);
			}
		}
		// formatsRequested records whether 査 itself was asked for, before 栌 widens the options.
		// With 栌 alone, 査 is added so the cell loop still resolves formats, but each source format
		// is then combined with the destination cell's format instead of copied as is.
		if ((options & sg_炌.mg.査) != 0)
		{
			formatsRequested = true;
			梶(destFirstRow, destLastRow);
		}
		else
		{
			formatsRequested = false;
		}
		if ((options & sg_炌.mg.栌) != 0)
		{
			options |= sg_炌.mg.査;
		}
		// formatMap is set only when source belongs to a different coj, so formats are translated
		// into this one. Within the same coj, source format objects are reused.
		if ((options & sg_炌.mg.査) != 0 && !object.ReferenceEquals(source.coj, coj))
		{
			formatMap = coj.櫅();
		}
		bool changed = false;
		// When no per-cell option and no arithmetic is requested, whole-range helpers copy values
		// (the 11-argument 査) and formats (the 9-argument 査), and the cell loop is skipped.
		if ((options & (sg_炌.mg.栌 | sg_炌.mg.栝 | sg_炌.mg.桐 | sg_炌.mg.桡)) == 0 && !pasteOperation)
		{
			if ((options & sg_炌.mg.栿) != 0)
			{
				changed = this.査(source, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol, (options & sg_炌.mg.栮) != 0, adjuster);
			}
			if ((options & sg_炌.mg.査) != 0)
			{
				this.査(source, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol);
			}
		}
		else
		{
			// The outer loop walks destination columns and the inner loop walks destination rows.
			// i % srcColCount repeats the source: a 2-column source pasted into 5 columns maps
			// destination columns 0 to 4 onto source offsets 0,1,0,1,0. With 桡 set the roles swap,
			// so i picks the source row and j picks the source column.
			for (int i = 0; i < destColCount; i++)
			{
				int destCol = destFirstCol + i;
				if ((options & sg_炌.mg.桡) == 0)
				{
					srcCol = srcFirstCol + i % srcColCount;
				}
				else
				{
					srcRow = srcFirstRow + i % srcRowCount;
				}
				for (int j = 0; j < destRowCount; j++)
				{
					int destRow = destFirstRow + j;
					bool skipCell = false;
					if ((options & sg_炌.mg.桡) == 0)
					{
						srcRow = srcFirstRow + j % srcRowCount;
					}
					else
					{
						srcCol = srcFirstCol + j % srcColCount;
					}
					sg_煘 srcCells = source.概(srcCol);
					hasSource = srcCells.査(srcRow, ref srcEntry, ref srcValue);
					// With 桐 set, an empty source cell leaves its destination cell untouched.
					if (!hasSource && (options & sg_炌.mg.桐) != 0)
					{
						skipCell = true;
					}
					else
					{
						if ((options & sg_炌.mg.査) != 0)
						{
							sg_瞅 sourceFormat = source.楠(srcRow, srcCol);
							sg_瞅 defaultFormat;
							// The resolved format is cached while consecutive cells share the same
							// source format object. Every branch that resets lastSourceFormat to
							// null turns the cache off, because its result also depends on the
							// destination cell.
							if (!object.ReferenceEquals(lastSourceFormat, sourceFormat))
							{
								lastSourceFormat = sourceFormat;
								sg_瞅 newFormat;
								// The source format is used directly only when formats are
								// requested and no formatMap exists. It goes through formatMap for
								// another workbook, or is combined with the destination format
								// otherwise. The last else runs when bwi is set, sourceFormat.梔()
								// holds and formatsRequested is true.
								if (!this.bwi || !sourceFormat.梔() || !formatsRequested)
								{
									if (formatMap == null)
									{
										if (formatsRequested)
										{
											newFormat = sourceFormat;
										}
										else
										{
											lastSourceFormat = null;
											newFormat = coj.櫅().査(this.楠(destRow, destCol), sourceFormat.桐());
										}
									}
									else if (formatsRequested)
									{
										newFormat = formatMap.桐(sourceFormat);
									}
									else
									{
										lastSourceFormat = null;
										newFormat = formatMap.査(this.楠(destRow, destCol), coj.樊().査(sourceFormat.桐()));
									}
								}
								else
								{
									newFormat = coj.櫅().査(sourceFormat);
								}
								// 滴 and 漧 are paired: the new format gets 滴 before the previous
								// currentFormat gets 漧, and the last currentFormat gets 漧 after
								// the loop.
								newFormat.滴();
								if (currentFormat != null)
								{
									currentFormat.漧();
								}
								currentFormat = newFormat;
								// With 栝 set, the format is merged with the destination's existing
								// one unless existingFormat.栌 accepts it. The merge copies
								// currentFormat, applies existingFormat, and registers the result.
								if ((options & sg_炌.mg.栝) != 0)
								{
									lastSourceFormat = null;
									sg_瞅 existingFormat = this.楠(destRow, destCol);
									if (!existingFormat.栌(currentFormat))
									{
										sg_瞅 mergedFormat = coj.櫅().栝(currentFormat);
										mergedFormat.栝(existingFormat);
										newFormat = coj.櫅().栿(mergedFormat);
										newFormat.滴();
										currentFormat.漧();
										currentFormat = newFormat;
									}
								}
							}
							cellFormat = currentFormat;
							// A format identical to the row default in bvn, or to the column
							// default in bus when the row has none, is stored as null.
							defaultFormat = this.bvn.桐(destRow);
							if (defaultFormat == null)
							{
								defaultFormat = this.bus.桐(destCol);
							}
							if (object.ReferenceEquals(cellFormat, defaultFormat))
							{
								cellFormat = null;
							}
						}
						// For a value copy, an existing source value writes itself into the
						// destination column object from 榓(destCol). A missing source goes to
						// base.査 for that single cell.
						if ((options & sg_炌.mg.栿) != 0)
						{
							if (hasSource)
							{
								sg_煘 destCells = 榓(destCol)[destCol];
								changed |= srcValue.査(srcCells, srcRow, destCells, destRow, (options & sg_炌.mg.栮) != 0, adjuster, true, formatsRequested);
							}
							else
							{
								base.査(destRow, destCol, 1, true);
							}
						}
						else if (pasteOperation)
						{
							sg_煘 destColumnCells = 概(destCol);
							bool hasDest = destColumnCells.査(destRow, ref destEntry, ref destValue);
							sg_炝.sw sourceFormula = null;
							sg_炝.sw destFormula = null;
							// Formulas are examined only when 栮 is set, which is also when
							// adjuster exists.
							if ((options & sg_炌.mg.栮) != 0)
							{
								if (hasSource && srcValue.栌())
								{
									sourceFormula = srcValue.査(source.浜()).檴();
								}
								if (hasDest && destValue.栌())
								{
									destFormula = destValue.査(浜()).檴();
								}
							}
							// In the numeric path, a missing cell or a kind-0 value counts as 0,
							// and a kind-栌 value supplies its number. Any other kind, or both
							// cells missing, stops the operation and leaves the destination
							// unchanged.
							if (sourceFormula == null && destFormula == null)
							{
								double num9 = 0.0;
								bool numeric = true;
								if (hasSource)
								{
									sg_炌.mp sourceKind = srcValue.栿();
									if (sourceKind == sg_炌.mp.栌)
									{
										num9 = srcValue.桐();
									}
									else if (sourceKind != 0)
									{
										numeric = false;
									}
								}
								else if (!hasDest)
								{
									numeric = false;
								}
								double num10 = 0.0;
								if (numeric && hasDest)
								{
									sg_炌.mp destKind = destValue.栿();
									if (destKind == sg_炌.mp.栌)
									{
										num10 = destValue.桐();
									}
									else if (destKind != 0)
									{
										numeric = false;
									}
								}
								if (numeric)
								{
									bool valueSet = false;
									// The default case divides. For example, destination 6 with
									// source 3 gives 2, and destination 6 with source 0 gives
									// Div0.
									switch (operation)
									{
									case SpreadsheetGear.PasteOperation.Add:
										num10 += num9;
										break;
									case SpreadsheetGear.PasteOperation.Multiply:
										num10 *= num9;
										break;
									case SpreadsheetGear.PasteOperation.Subtract:
										num10 -= num9;
										break;
									default:
										if (num9 != 0.0)
										{
											num10 /= num9;
										}
										else
										{
											resultValue.査(SpreadsheetGear.ValueError.Div0);
											valueSet = true;
										}
										break;
									}
									if (!valueSet)
									{
										// A magnitude above double.MaxValue (infinity) or NaN
										// fails the first test and gives Num. Magnitudes below
										// 2.2250738585072014E-308, the smallest normal double, are
										// stored as 0.
										double num11 = Math.Abs(num10);
										if (num11 <= 1.7976931348623157E+308)
										{
											if (num11 < 2.2250738585072014E-308)
											{
												resultValue.査(0.0);
											}
											else
											{
												resultValue.査(num10);
											}
										}
										else
										{
											resultValue.査(SpreadsheetGear.ValueError.Num);
										}
									}
									// The result is written through the same value copy routine
									// used for plain copies, with -1 in place of a source row.
									resultValue.査(srcCells, -1, 榓(destCol)[destCol], destRow, true, adjuster, true, formatsRequested);
								}
							}
							else
							{
								// Each operand becomes a formula node: the moved source formula, a
								// node built from a plain value, or 浭().dip for a missing cell.
								// The two nodes are combined with the operator that matches
								// operation (default again divides), and the formula is stored in
								// the cell.
								sg_炝.sw[] operands;
								if (sourceFormula != null)
								{
									bool isArray;
									sg_猁 formulaKind = srcCells.ddj.awu[srcEntry.ddq].査(樽(), out isArray);
									// sourceFormula is non-null only when 栮 is set, so adjuster
									// exists here. It moves the formula from the source cell
									// position to the destination position.
									sourceFormula = new sg_炝.耖(adjuster.査(sourceFormula, srcRow, srcCol, destRow, destCol, formulaKind, this, isArray));
								}
								else if (hasSource)
								{
									sourceFormula = srcValue.査(srcCells, coj);
								}
								else
								{
									sourceFormula = 浭().dip;
								}
								sourceFormula = 浭().栌(sourceFormula);
								if (destFormula != null)
								{
									destFormula = new sg_炝.耖(destFormula);
								}
								else if (hasDest)
								{
									destFormula = destValue.査(destColumnCells, coj);
								}
								else
								{
									destFormula = 浭().dip;
								}
								destFormula = 浭().栌(destFormula);
								// operands holds both nodes while the operator node is built, and
								// is emptied afterwards.
								operands = 浭().椋;
								operands[0] = destFormula;
								operands[1] = sourceFormula;
								switch (operation)
								{
								case SpreadsheetGear.PasteOperation.Add:
									destFormula = 浭().査(destFormula, sourceFormula, 0);
									break;
								case SpreadsheetGear.PasteOperation.Multiply:
									destFormula = 浭().栝(destFormula, sourceFormula, 0);
									break;
								case SpreadsheetGear.PasteOperation.Subtract:
									destFormula = 浭().栿(destFormula, sourceFormula, 0);
									break;
								default:
									destFormula = 浭().栌(destFormula, sourceFormula, 0);
									break;
								}
								destFormula = 浭().栌(destFormula);
								operands[0] = (operands[1] = null);
								destFormula = 浭().査(destFormula, sg_猁.査, true);
								this.査(destRow, destCol, destFormula);
								changed = true;
							}
						}
					}
					// An empty source cell lets a run of rows be handled at once. run starts at
					// the rows left in the source block, then shrinks to where 査 finds the format
					// run ends in either sheet, and to the 検 distance in either column. Example:
					// srcRowCount 10 at j 2 gives run 8; a 検 distance of 3 cuts it to 3, so j
					// advances 2 plus the loop's 1.
					if (!hasSource && (options & sg_炌.mg.桡) == 0 && srcRowCount - j > 1)
					{
						int run = srcRowCount - j;
						if ((options & sg_炌.mg.査) != 0 && !skipCell)
						{
							int srcFormatEnd = srcRow;
							source.査(ref srcFormatEnd, srcCol);
							int destFormatEnd = destRow;
							this.査(ref destFormatEnd, destCol);
							int formatRun = Math.Min(srcFormatEnd - srcRow, destFormatEnd - destRow);
							if (formatRun < run)
							{
								run = formatRun;
							}
						}
						if ((options & sg_炌.mg.栿) != 0 | pasteOperation | skipCell)
						{
							int emptyRun = Math.Min(概(destCol).検(destRow) - destRow, source.概(srcCol).検(srcRow) - srcRow);
							if (emptyRun < run)
							{
								run = emptyRun;
							}
						}
						if ((options & sg_炌.mg.査) != 0 && !skipCell)
						{
							// One call gives cellFormat to destRow through destRow + run - 1.
							this.査(destRow, destCol, destRow + run - 1, cellFormat);
						}
						j += run - 1;
						// When one run covers every destination row, no format is set, and both
						// columns lie past com and bup in both sheets, whole columns are skipped.
						// i advances by the shorter bus.桲 run, limited to the source columns left.
						if (run == destRowCount && cellFormat == null && srcCol >= source.com.Length && srcCol >= source.bup.Length && destCol >= this.com.Length && destCol >= this.bup.Length)
						{
							int srcColumnEnd = source.bus.桲(srcCol);
							int destColumnEnd = this.bus.桲(destCol);
							int columnRun = Math.Min(srcColumnEnd - srcCol, destColumnEnd - destCol);
							i += Math.Min(columnRun, srcColCount - (srcCol - srcFirstCol)) - 1;
						}
					}
					else if ((options & sg_炌.mg.査) != 0 && !skipCell)
					{
						this.査(destRow, destCol, cellFormat);
					}
				}
			}
			if (currentFormat != null)
			{
				currentFormat.漧();
			}
		}
		// Value copies and paste operations finish by passing the destination columns and whether
		// any cell changed to 桐.
		if ((options & sg_炌.mg.栿) != 0 | pasteOperation)
		{
			this.桐(destFirstCol, destLastCol, changed);
		}
	}

	/// <summary>
	/// Copies bur and buq entries for source positions srcFirst to srcLast into destFirst to
	/// destLast; the buq copy passes 104 as an extra argument.
	/// </summary>
	internal void 査(sg_炌 source, int srcFirst, int srcLast, int destFirst, int destLast)
	{
		this.bur.査(ref source.bur, srcFirst, srcLast, destFirst, destLast);
		this.buq.査(ref source.buq, srcFirst, srcLast, destFirst, destLast, 104);
	}

	/// <summary>
	/// Nothing is copied when source has no bvo. transpose comes from the caller's 桡 flag.
	/// </summary>
	internal void 査(sg_炌 source, int srcFirstRow, int srcFirstCol, int srcLastRow, int srcLastCol, int destFirstRow, int destFirstCol, int destLastRow, int destLastCol, bool transpose)
	{
		sg_湬.dl.dn rules = source.bvo;
		if (rules != null)
		{
			this.汌().査(rules, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol, transpose);
		}
	}

	internal void 査(sg_炝.潼 adjuster, sg_炌 source, int srcFirstRow, int srcFirstCol, int srcLastRow, int srcLastCol, int destFirstRow, int destFirstCol, int destLastRow, int destLastCol)
	{
		this.but.査(adjuster, source.but, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol);
	}

	internal void 栌(sg_炝.潼 adjuster, sg_炌 source, int srcFirstRow, int srcFirstCol, int srcLastRow, int srcLastCol, int destFirstRow, int destFirstCol, int destLastRow, int destLastCol)
	{
		this.buu.査(adjuster, source.buu, srcFirstRow, srcFirstCol, srcLastRow, srcLastCol, destFirstRow, destFirstCol, destLastRow, destLastCol);
	}

	/// <summary>
	/// Each bwg item whose area passes 桡 against the source block is added once per destination
	/// tile. Its area is clipped to the source block and shifted by the tile offset. A 3-row source
	/// pasted into rows 10 to 18 adds copies for tiles starting at rows 10, 13 and 16.
	/// </summary>
	internal void 栌(sg_炌 source, int srcFirstRow, int srcFirstCol, int srcLastRow, int srcLastCol, int destFirstRow, int destFirstCol, int destLastRow, int destLastCol)
	{
		for (int i = 0; i < source.bwg.栿(); i++)
		{
			sg_玫 item = source.bwg.栌(i);
			if (item.栝().桡(srcFirstRow, srcFirstCol, srcLastRow, srcLastCol))
			{
				for (int j = destFirstRow; j <= destLastRow; j += srcLastRow - srcFirstRow + 1)
				{
					for (int k = destFirstCol; k <= destLastCol; k += srcLastCol - srcFirstCol + 1)
					{
						sg_瘱 area = item.栝();
						if (area.梶() < srcFirstRow)
						{
							area.栝(srcFirstRow);
						}
						if (area.栮() < srcFirstCol)
						{
							area.査(srcFirstCol);
						}
						if (area.棇() > srcLastRow)
						{
							area.栮(srcLastRow);
						}
						if (area.栿() > srcLastCol)
						{
							area.栌(srcLastCol);
						}
						area.栝(j - srcFirstRow, k - srcFirstCol);
						this.bwg.査(item, area);
					}
				}
			}
		}
	}

	/// <summary>
	/// Folds one more candidate into a running common value. On a mismatch from 査, an empty
	/// candidate (栝 true) sets cleared. Otherwise the candidate replaces current when current is
	/// empty or this is the first position. Any other mismatch sets cleared.
	/// </summary>
	private void 査(ref sg_然 current, sg_然 candidate, ref bool cleared, bool first)
	{
		if (!current.査(ref candidate))
		{
			if (candidate.栝())
			{
				cleared = true;
				return;
			}
			if (current.栝() | first)
			{
				current = candidate;
				return;
			}
			cleared = true;
		}
	}

	/// <summary>
	/// For edges 0 to 3 of 棇(), the method first finds a value shared by the cells along the
	/// matching side of the block. It marks an edge cleared when the cells disagree. It then
	/// rewrites every column run with the top-left cell's format, given the edge values that fit
	/// the run's position.
	/// </summary>
	internal void 梃(int firstRow, int firstCol, int lastRow, int lastCol)
	{
		sg_然[] edges = null;
		sg_瞅 format = this.楠(firstRow, firstCol);
		sg_然 leftBorder = format.棇().査(0);
		sg_然 rightBorder = format.棇().査(1);
		sg_然 topBorder = format.棇().査(2);
		sg_然 bottomBorder = format.棇().査(3);
		bool clearLeft = leftBorder.栝();
		bool clearTop = topBorder.栝();
		bool clearRight = false;
		bool clearBottom = false;
		sg_然 border = default(sg_然);
		// Edge 2 is read from firstRow and edge 3 from lastRow (or firstRow when they are equal),
		// across every column.
		for (int column = firstCol; column <= lastCol; column++)
		{
			format = this.楠(firstRow, column);
			this.査(ref topBorder, format.棇().査(2), ref clearTop, column == firstCol);
			if (firstRow != lastRow)
			{
				format = this.楠(lastRow, column);
			}
			this.査(ref bottomBorder, format.棇().査(3), ref clearBottom, column == firstCol);
		}
		int row = firstRow;
		while (row <= lastRow)
		{
			int blockEnd;
			sg_瞅 blockFormat = this.査(row, lastRow, firstCol, out blockEnd);
			this.査(ref leftBorder, blockFormat.棇().査(0), ref clearLeft, row == firstRow);
			if (firstCol != lastCol)
			{
				int otherBlockEnd;
				blockFormat = this.査(row, lastRow, lastCol, out otherBlockEnd);
				if (otherBlockEnd < blockEnd)
				{
					blockEnd = otherBlockEnd;
				}
			}
			this.査(ref rightBorder, blockFormat.棇().査(1), ref clearRight, row == firstRow);
			if (row == firstRow || (blockEnd == lastRow && row < lastRow))
			{
				row++;
			}
			else
			{
				row = blockEnd + 1;
			}
		}
		// A cleared edge becomes sg_然.dcv, and an edge whose common value is empty is flagged
		// cleared as well. So allCleared means no edge keeps a value.
		if (clearLeft)
		{
			leftBorder = sg_然.dcv;
		}
		else if (leftBorder.栝())
		{
			clearLeft = true;
		}
		if (clearRight)
		{
			rightBorder = sg_然.dcv;
		}
		else if (rightBorder.栝())
		{
			clearRight = true;
		}
		if (clearTop)
		{
			topBorder = sg_然.dcv;
		}
		else if (topBorder.栝())
		{
			clearTop = true;
		}
		if (clearBottom)
		{
			bottomBorder = sg_然.dcv;
		}
		else if (bottomBorder.栝())
		{
			clearBottom = true;
		}
		bool allCleared = clearLeft && clearRight && clearTop && clearBottom;
		for (int column = firstCol; column <= lastCol; column++)
		{
			int currentRow = firstRow;
			do
			{
				format = this.楠(firstRow, firstCol);
				format.棇().梔();
				int endRow;
				sg_瞅 existingFormat = this.査(currentRow, lastRow, column, out endRow);
				// The first row is written on its own. A block reaching lastRow from above stops
				// one row short, so lastRow is written separately with edge 3.
				if (currentRow == firstRow)
				{
					endRow = firstRow;
				}
				else if (endRow == lastRow && currentRow < lastRow)
				{
					endRow--;
				}
				sg_瞅 newFormat = format;
				// When every edge is cleared and the existing format's 棇().梔() is 0, the top-left
				// format is reused. Otherwise each edge takes its value only on the matching side
				// of the block (firstCol, lastCol, firstRow, lastRow) and dcv everywhere else.
				if (!allCleared || existingFormat.棇().梔() != 0)
				{
					if (edges == null)
					{
						edges = new sg_然[4];
					}
					for (int edge = 0; edge < 4; edge++)
					{
						bool clear = true;
						switch (edge)
						{
						case 0:
							if (column == firstCol)
							{
								clear = clearLeft;
								border = leftBorder;
							}
							break;
						case 1:
							if (column == lastCol)
							{
								clear = clearRight;
								border = rightBorder;
							}
							break;
						case 2:
							if (currentRow == firstRow)
							{
								clear = clearTop;
								border = topBorder;
							}
							break;
						case 3:
							if (currentRow == lastRow)
							{
								clear = clearBottom;
								border = bottomBorder;
							}
							break;
						}
						edges[edge] = (clear ? sg_然.dcv : border);
					}
					newFormat = format.査(edges);
				}
				// A run is written only when its format object would change.
				if (!object.ReferenceEquals(existingFormat, newFormat))
				{
					this.査(currentRow, column, endRow, column, newFormat);
				}
				currentRow = endRow + 1;
			}
			while (currentRow <= lastRow);
		}
	}

	/// <summary>
	/// With direction 0, cells to the right move left by the column count. Any other direction
	/// moves cells below up by the row count. Each dependent collection is then shifted by the same
	/// offset.
	/// </summary>
	internal void 査(int firstRow, int firstCol, int lastRow, int lastCol, SpreadsheetGear.DeleteShiftDirection direction)
	{
		int colCount = lastCol - firstCol + 1;
		int rowCount = lastRow - firstRow + 1;
		int rowOffset = 0;
		int colOffset = 0;
		this.査(firstRow, firstCol, lastRow, lastCol, false);
		栿(firstRow, firstCol, lastRow, lastCol);
		桐(firstRow, firstCol, lastRow, lastCol);
		栮(firstRow, firstCol, lastRow, lastCol);
		if (direction == 0)
		{
			// The affected area extends to column 16383, since every cell to the right moves.
			this.査(firstRow, firstCol, lastRow, 16383, false, true, true);
			colOffset = -colCount;
			// For a block spanning all 1048576 rows, whole columns go. For example, with com
			// length 10 and columns 2 to 3 deleted, columns 2 to 7 take entries 4 to 9 with ddn
			// renumbered, and columns 8 and 9 get new sg_煘 objects.
			if (rowCount == 1048576)
			{
				this.bur.栿(firstCol, colCount);
				this.buq.栿(firstCol, colCount);
				this.bvf.査(false);
				this.bus.栮(firstCol, colCount);
				for (int i = 0; i < this.bvw.査(); i++)
				{
					this.bvw.栌(i).栮(firstCol, colCount);
				}
				this.bwe.栮(firstCol, colCount);
				int column;
				int remaining = this.com.Length - 1 - lastCol;
				if (remaining > 0)
				{
					for (column = firstCol; column < firstCol + remaining; column++)
					{
						sg_煘 cells = this.com[column + colCount];
						cells.ddn = column;
						this.com[column] = cells;
					}
					for (; column < this.com.Length; column++)
					{
						this.com[column] = new sg_煘(this, column);
					}
				}
				// bup entries in the deleted columns get 梃 before the array is moved with sg_沐.査.
				// Vacated tail entries are reset to one null-format run ending at row 1048575.
				for (column = firstCol; column <= lastCol && column < this.bup.Length; column++)
				{
					this.bup[column].梃();
				}
				int moveCount = this.bup.Length - (lastCol + 1);
				if (moveCount > 0)
				{
					sg_沐.査(this.bup, lastCol + 1, this.bup, firstCol, moveCount);
				}
				for (column = Math.Max(this.bup.Length - colCount, firstCol); column <= lastCol && column < this.bup.Length; column++)
				{
					this.bup[column].梃();
				}
				for (; column < this.bup.Length; column++)
				{
					this.bup[column] = default(sg_欫);
					this.bup[column].査(coj.櫅(), (sg_瞅)null, 1048575);
				}
			}
			else
			{
				// For partial height, each column's rows firstRow to lastRow are filled from the
				// column colCount to the right where 栝 finds cells. Rows left unfilled are removed
				// with 栝.
				for (int k = firstCol; k < this.com.Length; k++)
				{
					int moved = 0;
					if (k + colCount < this.com.Length)
					{
						sg_煘 sourceCells = this.com[k + colCount];
						int lastMovedRow = Math.Min(lastRow, sourceCells.梃() - 1);
						if (lastMovedRow >= firstRow && sourceCells.栝(firstRow, lastMovedRow))
						{
							moved = lastMovedRow - firstRow + 1;
							sg_煘 targetCells = this.com[k];
							targetCells.査(sourceCells, firstRow, firstRow, moved, moved, false, true, (sg_炝.潼)null, false, false, true);
							targetCells.梃(firstRow, lastMovedRow);
						}
					}
					if (moved < rowCount)
					{
						this.com[k].栝(firstRow + moved, rowCount - moved, false);
					}
				}
				// Formats shift cell by cell: each row takes the format colCount columns to the
				// right, or 機() past column 16383. bup is written only where the format differs.
				int lastFormattedColumn = Math.Max(this.bup.Length - 1, this.bus.桡());
				for (int l = firstCol; l <= lastFormattedColumn; l++)
				{
					if (l < this.bup.Length)
					{
						this.bup[l].栝(firstRow, lastRow);
					}
					for (int m = firstRow; m <= lastRow; m++)
					{
						sg_瞅 format = (l <= 16383) ? this.楠(m, l + colCount) : this.機();
						if (!object.ReferenceEquals(this.楠(m, l), format))
						{
							this.栌(l);
							this.bup[l].査(m, format);
						}
					}
				}
			}
			lastCol = 16383;
		}
		else
		{
			// The affected area extends to row 1048575, and rows move up by rowCount.
			this.査(firstRow, firstCol, 1048575, lastCol, true, false, true);
			rowOffset = -rowCount;
			// Row records shift up when the block spans all 16384 columns, or when bue is set and
			// bud.査 accepts the block.
			if (colCount == 16384 || (this.bue && this.bud.査(firstRow, firstCol, lastRow, lastCol)))
			{
				this.bvl.栿(firstRow, rowCount);
				this.bvk.栿(firstRow, rowCount);
				this.bvf.栌(false);
				this.bvn.栮(firstRow, rowCount);
			}
			if (colCount == 16384)
			{
				for (int n = 0; n < this.bvw.査(); n++)
				{
					this.bvw.栌(n).栌(firstRow, rowCount);
				}
				this.buy.栝(firstRow, rowCount);
			}
			int lastColumn = Math.Max(this.com.Length, this.bup.Length) - 1;
			lastColumn = Math.Max(lastColumn, this.bus.桡());
			if (lastColumn > lastCol)
			{
				lastColumn = lastCol;
			}
			for (int n = firstCol; n <= lastColumn; n++)
			{
				// bup shifts its runs directly when the block is full-width or bvn.梃 holds.
				// Otherwise each run takes the format rowCount rows below, or bus's column default
				// at the bottom, stored as null when it equals the row or column default.
				if (colCount == 16384 || this.bvn.梃(firstRow, 1048575))
				{
					if (n < this.bup.Length)
					{
						this.bup[n].栮(firstRow, rowCount);
					}
				}
				else
				{
					this.栌(n);
					int row = firstRow;
					while (true)
					{
						sg_瞅 belowFormat = (row + rowCount <= 1048575) ? this.楠(row + rowCount, n) : this.bus.桐(n);
						sg_瞅 defaultFormat = this.bvn.桐(row);
						if (defaultFormat == null)
						{
							defaultFormat = this.bus.桐(n);
						}
						int runEnd = row;
						this.査(ref runEnd, n);
						int runLength = runEnd - row;
						int sourceEnd = row + rowCount;
						if (sourceEnd < 1048576)
						{
							this.査(ref sourceEnd, n);
							if (runLength > sourceEnd - (row + rowCount))
							{
								runLength = sourceEnd - (row + rowCount);
							}
						}
						this.bup[n].栌(row, row + runLength - 1, object.ReferenceEquals(defaultFormat, belowFormat) ? null : belowFormat);
						if (runEnd == 1048576)
						{
							break;
						}
						row += runLength;
					}
				}
				if (n < this.com.Length)
				{
					// The number of cells removed is capped by the column's 梃() count. Example:
					// firstRow 5, lastRow 9, count 7 removes 2; a shorter column removes none.
					int removeCount = Math.Min(lastRow + 1, this.com[n].梃()) - firstRow;
					if (removeCount > 0)
					{
						this.com[n].梔(firstRow, removeCount);
					}
				}
			}
			lastRow = 1048575;
		}
		// These collections receive the extended area, but bud below gets the original block size,
		// since lastRow or lastCol was widened above.
		this.bvb.査(firstRow, firstCol, lastRow, lastCol, rowOffset, colOffset);
		this.bwg.査(firstRow, firstCol, lastRow, lastCol, rowOffset, colOffset);
		this.but.査(firstRow, firstCol, lastRow, lastCol, rowOffset, colOffset);
		this.buu.査(firstRow, firstCol, lastRow, lastCol, rowOffset, colOffset);
		if (this.bud != null)
		{
			this.bud.査(firstRow, firstCol, firstRow + rowCount - 1, firstCol + colCount - 1, rowOffset, colOffset);
		}
		new sg_炝.澍(this, firstRow, firstCol, lastRow, lastCol, rowOffset, colOffset).査();
		梶(firstRow, lastRow);
		桐(firstCol, lastCol, true);
	}

	internal bool 栌(sg_皆 value)
	{
		return coh.殢().栮(ref this.bvd, ref value);
	}

	/// <summary>
	/// Both sg_犽.桡 and any unlisted code give NA.
	/// </summary>
	internal static SpreadsheetGear.ValueError 査(sg_犽 error)
	{
		switch (error)
		{
		case sg_犽.栌:
			return SpreadsheetGear.ValueError.Div0;
		case sg_犽.桡:
			return SpreadsheetGear.ValueError.NA;
		case sg_犽.栿:
			return SpreadsheetGear.ValueError.Name;
		case sg_犽.査:
			return SpreadsheetGear.ValueError.Null;
		case sg_犽.桐:
			return SpreadsheetGear.ValueError.Num;
		case sg_犽.栮:
			return SpreadsheetGear.ValueError.Ref;
		case sg_犽.栝:
			return SpreadsheetGear.ValueError.Value;
		default:
			return SpreadsheetGear.ValueError.NA;
		}
	}

	/// <summary>
	/// bvo is skipped when absent; but and buu always receive update.
	/// </summary>
	internal void 査(sg_炝.潫 update)
	{
		if (this.bvo != null)
		{
			this.bvo.査(update);
		}
		this.but.査(update);
		this.buu.査(update);
	}

	internal void 査(out int row, out int column)
	{
		this.bwf.棘().査(out row, out column);
	}

	/// <summary>
	/// Width is the smaller of 栿(firstColumn) and, unless firstOnly is set, 栌(secondColumn). It is
	/// then clamped between 0 and metrics.梃 for the font of bus's default.
	/// </summary>
	internal int 査(sg_碷 metrics, int firstColumn, int secondColumn, bool firstOnly)
	{
		int firstWidth = this.栿(metrics, firstColumn);
		int width = Math.Min(firstOnly ? firstWidth : this.栌(metrics, secondColumn), firstWidth);
		sg_狟 font = this.bus.桐().栿();
		int fontIndex = metrics.箁(sg_础.概, font);
		int maxWidth = metrics.梃(fontIndex);
		return Math.Max(Math.Min(width, maxWidth), 0);
	}

	internal int 査(sg_碷 metrics, int value)
	{
		return metrics.梃(value + 24);
	}

	/// <summary>
	/// Column 16384, one past the last index, and columns where 検 holds give 0.
	/// </summary>
	internal int 栌(sg_碷 metrics, int column)
	{
		if (column != 16384 && !this.検(column))
		{
			return metrics.栌(this.bur.桡(column));
		}
		return 0;
	}

	/// <summary>
	/// Sums column widths a run at a time. Each step ends at the nearer end of the current bur and
	/// buq runs, and a run whose buq flags include the value 8 adds nothing. Example: bur reports
	/// columns 0 to 4 alike and buq changes after 2, so the first step adds 3 times the converted
	/// width.
	/// </summary>
	internal int 査(sg_碷 metrics, int firstColumn, int lastColumn)
	{
		int total = 0;
		int next;
		int rangeFirst;
		int rangeLast;
		int width;
		int flags;
		do
		{
			next = lastColumn + 1;
			this.bur.査(firstColumn, out rangeFirst, out rangeLast, out width);
			if (rangeLast + 1 < next)
			{
				next = rangeLast + 1;
			}
			this.buq.査(firstColumn, out rangeFirst, out rangeLast, out flags);
			if (rangeLast + 1 < next)
			{
				next = rangeLast + 1;
			}
			if ((flags & 8) == 0)
			{
				total += metrics.栌(width) * (next - firstColumn);
			}
			firstColumn = next;
		}
		while (next <= lastColumn);
		return total;
	}

	internal double 栝(sg_碷 metrics, int column)
	{
		if (column != 16384 && !this.検(column))
		{
			return metrics.栮(this.bur.桡(column));
		}
		return 0.0;
	}

	/// <summary>
	/// Unlike 栝, this does not test 検, so those columns still report their width.
	/// </summary>
	internal double 栮(sg_碷 metrics, int column)
	{
		if (column != 16384)
		{
			return metrics.栮(this.bur.桡(column));
		}
		return 0.0;
	}

	/// <summary>
	/// Uses the same run walk as the int overload, but sums raw bur widths and converts the total
	/// once with metrics.栮.
	/// </summary>
	internal double 栌(sg_碷 metrics, int firstColumn, int lastColumn)
	{
		int total = 0;
		int next;
		int rangeFirst;
		int rangeLast;
		int width;
		int flags;
		do
		{
			next = lastColumn + 1;
			this.bur.査(firstColumn, out rangeFirst, out rangeLast, out width);
			if (rangeLast + 1 < next)
			{
				next = rangeLast + 1;
			}
			this.buq.査(firstColumn, out rangeFirst, out rangeLast, out flags);
			if (rangeLast + 1 < next)
			{
				next = rangeLast + 1;
			}
			if ((flags & 8) == 0)
			{
				total += width * (next - firstColumn);
			}
			firstColumn = next;
		}
		while (next <= lastColumn);
		return metrics.栮(total);
	}

	internal string 栌(int row, int column, bool formatted)
	{
		sg_皆 text;
		this.査(row, column, formatted, out text);
		// Text with 桲() equal to 0 yields an empty string instead of text.ToString().
		if (text.桲() == 0)
		{
			return "";
		}
		return text.ToString();
	}

	internal void 査(int row, int column, bool formatted, out sg_皆 text)
	{
		this.概(column).査(row, formatted, out text);
	}

	internal void 査(sg_狰 format, double value, out sg_皆 text)
	{
		sg_狰 timeFormat = null;
		coh.ean.桐(0);
		// When format.梃() holds and sg_牨.栌 accepts the value under Date1904, built-in formats 14
		// and 19 take over. The result is 14 alone, 19 alone, or 14 followed by two spaces and 19,
		// depending on 棇, 桲 and the sg_牨 tests.
		if (format.梃() && sg_牨.栌(value, this.coj.Date1904))
		{
			if (format.棇() || sg_牨.査(value))
			{
				timeFormat = this.coj.樊().栌(19);
			}
			if (timeFormat == null || format.桲() || sg_牨.栝(value, this.coj.Date1904))
			{
				format = this.coj.樊().栌(14);
			}
			else
			{
				format = timeFormat;
				timeFormat = null;
			}
		}
		else
		{
			// Otherwise the number is written with 欉(). When format.梥() holds and value times 100
			// passes sg_桡.梃, the scaled value is written with '%', so 0.25 becomes 25 followed by
			// '%'.
			if (format.梥() && sg_桡.梃(value * 100.0))
			{
				value *= 100.0;
				coh.ean.査(value, this.欉());
				coh.ean.栮('%');
				text = coh.ean;
				return;
			}
			coh.ean.査(value, this.欉());
			text = coh.ean;
			return;
		}
		// The context from 浭().槗() is opened with 氪 and closed with 毦 around both format calls.
		sg_犛.wb context = this.浭().槗();
		context.dkn.氪();
		sg_炝.瀕 evaluation = context.dkn.棩();
		evaluation.栌(value);
		format.査(this.coj, evaluation, ref coh.eah, 10, true);
		// With two formats, the first result is saved into evaluation.ctx, two spaces are added,
		// the second format is rendered, and eah.梔.査 receives the saved text.
		if (timeFormat != null)
		{
			evaluation.ctx.桐(ref coh.eah.梔);
			evaluation.ctx.栿("  ");
			timeFormat.査(this.coj, evaluation, ref coh.eah, 10, true);
			coh.eah.梔.査(0, ref evaluation.ctx);
		}
		context.dkn.毦();
		text = coh.eah.桡();
	}

	private void 査(int firstRow, int firstColumn, int lastRow, int lastColumn, ref double sum, ref int count)
	{
		// Columns beyond com's end are never visited, so lastColumn is clamped and each remaining
		// column adds to sum and count.
		if (lastColumn >= this.com.Length)
		{
			lastColumn = this.com.Length - 1;
		}
		while (firstColumn <= lastColumn)
		{
			this.com[firstColumn].査(firstRow, lastRow, ref sum, ref count);
			firstColumn++;
		}
	}

	internal void 査(int firstRow, int firstColumn, int lastRow, int lastColumn, sg_煺 visitor)
	{
		// Same clamp as the summing overload; each column in range passes rows firstRow to lastRow
		// to visitor.
		if (lastColumn >= this.com.Length)
		{
			lastColumn = this.com.Length - 1;
		}
		while (firstColumn <= lastColumn)
		{
			this.com[firstColumn].査(firstRow, lastRow, visitor);
			firstColumn++;
		}
	}
}
