/*
 * Serializes one worksheet as a stream of records. Each record is opened with writer.査(kind),
 * filled with fixed-width fields through 榵, 楱, 榓 and 槆, and closed with writer.梥(). Method 栮
 * writes the header records (calculation, page setup, default row settings, dimensions). It then
 * walks rows 0–65535, writing a row record followed by value, formula and style-only cell records,
 * and finishes with drawing, window, pane, selection and trailing records, ending in 栿. Chart
 * sheets return early on their own path. The per-column sharedBlocks array holds state across
 * rows, so that cells after the anchor of a block found by TryGetSharedBlock write only a
 * reference to that anchor.
 */
using System;
using SpreadsheetGear;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
	internal void 栮(sg_烲 writer)
	{
		汮();
		// One slot per column, capped at 256. Columns at or beyond this length never take the
		// value/formula path in the cell loop; only the style-only path handles them.
		sg_炌.mn[] sharedBlocks = new sg_炌.mn[Math.Min(com.Length, 256)];
		for (int index = 0; index < sharedBlocks.Length; index++)
		{
			// 栌 is the last row covered by a shared block in that column. -1 makes the test `栌 <
			// row` true from row 0 on.
			sharedBlocks[index].栌 = -1;
		}
		// Chart sheets hand the whole job to another serializer and write none of the worksheet
		// records below.
		if (((SpreadsheetGear.ISheet)this).Type == SheetType.Chart)
		{
			沐().査(writer, false);
			return;
		}
		sg_督.aaz calculation = coh.殀();
		sg_炌.qd window = bwf;
		sg_炌.oi pageSetup = 棩();
		sg_犛 formulaEncoder = 浭();
		writer.査(sg_烲.uw.椋);
		// The (short) cast keeps only the low 16 bits, sign-extended, before the field is written.
		writer.榵((int)(short)calculation.栌);
		writer.梥();
		writer.査(sg_烲.uw.棺);
		writer.榵(calculation.査());
		writer.梥();
		writer.査(sg_烲.uw.漧);
		writer.榵((int)(short)calculation.桐);
		writer.梥();
		writer.査(sg_烲.uw.沲);
		((sg_烡)writer).査(calculation.栝);
		writer.梥();
		writer.査(sg_烲.uw.橎);
		((sg_烡)writer).栌(calculation.栿);
		writer.梥();
		writer.査(sg_烲.uw.澍);
		((sg_烡)writer).査(calculation.ecg);
		writer.梥();
		writer.査(sg_烲.uw.溰);
		((sg_烡)writer).査(pageSetup.椾);
		writer.梥();
		writer.査(sg_烲.uw.溟);
		((sg_烡)writer).査(pageSetup.椭);
		writer.梥();
		writer.査(sg_烲.uw.毦);
		((sg_烡)writer).査(pageSetup.cgm);
		writer.梥();
		writer.査(sg_烲.uw.毷);
		bvf.栌(writer);
		writer.梥();
		writer.査(sg_烲.uw.樛);
		int value = 0;
		// Maps internal default-row flag bits onto bits 1, 2, 4 and 8 of the field. For example,
		// flags 栮 and 桐 set give 1 | 8 = 9.
		sg_炌.qm defaultRowFlags = (sg_炌.qm)(ushort)bvk.桐();
		if ((defaultRowFlags & sg_炌.qm.栮) != 0)
		{
			value = 1;
		}
		if ((defaultRowFlags & sg_炌.qm.栌) != 0)
		{
			value |= 2;
		}
		if ((defaultRowFlags & sg_炌.qm.栿) != 0)
		{
			value |= 4;
		}
		if ((defaultRowFlags & sg_炌.qm.桐) != 0)
		{
			value |= 8;
		}
		writer.榵(value);
		writer.榵(bvl.桐());
		writer.梥();
		writer.査(sg_烲.uw.珍);
		// Bits 16384 and 32768 come from bvs and bvt. The lower bits come from buv, the three bvf
		// flags, page setup cgo and the window check.
		value = ((bvs ? 16384 : 0) | (bvt ? 32768 : 0));
		if (buv)
		{
			value |= 1;
		}
		if (bvf.cfo)
		{
			value |= 32;
		}
		if (bvf.cfp)
		{
			value |= 64;
		}
		if (bvf.cfq)
		{
			value |= 128;
		}
		if (pageSetup.cgo)
		{
			value |= 256;
		}
		if (window.椾())
		{
			value |= 1024;
		}
		writer.榵(value);
		writer.梥();
		buy.栌(writer);
		bwe.栌(writer);
		// The page setup fills the shared buffer writer.dbh. The record is always written, but its
		// payload appears only when the buffer is non-empty. The same buffer is refilled for the
		// second record at 113.
		pageSetup.栌(ref writer.dbh);
		writer.査(sg_烲.uw.氙);
		if (writer.dbh.桲() != 0)
		{
			writer.栌(ref writer.dbh);
		}
		writer.梥();
		pageSetup.査(ref writer.dbh);
		writer.査(sg_烲.uw.殑);
		if (writer.dbh.桲() != 0)
		{
			writer.栌(ref writer.dbh);
		}
		writer.梥();
		writer.査(sg_烲.uw.氈);
		((sg_烡)writer).査(pageSetup.cgi);
		writer.梥();
		writer.査(sg_烲.uw.獖);
		((sg_烡)writer).査(pageSetup.cgj);
		writer.梥();
		writer.査(sg_烲.uw.泥);
		((sg_烡)writer).査(pageSetup.棺);
		writer.梥();
		writer.査(sg_烲.uw.潉);
		((sg_烡)writer).査(pageSetup.楱);
		writer.梥();
		writer.査(sg_烲.uw.狎);
		((sg_烡)writer).査(pageSetup.概);
		writer.梥();
		writer.査(sg_烲.uw.棘);
		((sg_烡)writer).査(pageSetup.cgh);
		writer.梥();
		if ((object)pageSetup.検 != null)
		{
			writer.査(sg_烲.uw.湽);
			writer.査(pageSetup.検);
			writer.梥();
		}
		writer.査(sg_烲.uw.濳);
		writer.榵((int)(ushort)(int)pageSetup.椋);
		writer.榵(pageSetup.榓);
		writer.榵(pageSetup.cgn);
		writer.榵((int)pageSetup.cgq);
		writer.榵((int)pageSetup.cgp);
		writer.榵((int)pageSetup.cgg);
		writer.榵((int)pageSetup.楏);
		writer.榵((int)pageSetup.楠);
		((sg_烡)writer).査(pageSetup.棩);
		((sg_烡)writer).査(pageSetup.cgs);
		writer.榵((int)pageSetup.cgl);
		writer.梥();
		// When bwi is set, three records each carry the same boolean. When it is clear, none of
		// them is written.
		if (bwi)
		{
			writer.査(sg_烲.uw.滁);
			((sg_烡)writer).査(bwi);
			writer.梥();
			writer.査(sg_烲.uw.激);
			((sg_烡)writer).査(bwi);
			writer.梥();
			writer.査(sg_烲.uw.淤);
			((sg_烡)writer).査(bwi);
			writer.梥();
		}
		// Written only when bug exists, its 栮() holds and the code it returns is nonzero.
		if (bug != (sg_眎)null && bug.栮())
		{
			ushort code = bug.栌();
			if (code != 0)
			{
				writer.査(sg_烲.uw.湛);
				writer.榵((int)code);
				writer.梥();
			}
		}
		writer.査(sg_烲.uw.樬);
		writer.榵(8);
		writer.梥();
		査((sg_毄)null, writer);
		if ((object)bud != (sg_炌.kc)null)
		{
			bud.査(writer);
		}
		writer.査(sg_烲.uw.機);
		sg_瘱 dimensions = bwc;
		// If bwc is not valid, an empty default range is used. When the 査 check against bwc fails,
		// writer.dcm is raised.
		if (!dimensions.検())
		{
			dimensions = default(sg_瘱);
		}
		if (!dimensions.査(ref bwc))
		{
			writer.dcm = true;
		}
		sg_瘱 segmentRange = bvz;
		if (!segmentRange.検())
		{
			segmentRange = default(sg_瘱);
		}
		// Rows and columns are written as first and one-past-last. For example, rows 0–9 and
		// columns 0–3 write 0, 10, 0, 4, then a zero field.
		writer.榓(dimensions.梶());
		writer.榓(dimensions.棇() + 1);
		writer.概(dimensions.栮());
		writer.概(dimensions.栿() + 1);
		writer.概(0);
		writer.梥();
		sg_烡.栝 start = default(sg_烡.栝);
		sg_烡.栝 next = default(sg_烡.栝);
		int row = 0;
		// Masking with 0xFEFF clears bit 8. Per-row flags are masked the same way at 235, so the
		// equality test at 241 ignores that bit.
		sg_炌.qm defaultFlags = (sg_炌.qm)((ushort)bvk.桐() & 0xFEFF);
		int firstColumn = dimensions.栮();
		int lastColumn = dimensions.栿();
		sg_煘.vg cursor = default(sg_煘.vg);
		sg_煘.vi formulaCell = sg_煘.vi.査();
		// Both boundaries start at the segment range's first row. When the loop reaches a
		// boundary, the helper overloads of 査 recompute the row's column span or the style column
		// map and move that boundary forward.
		int nextBoundary = segmentRange.梶();
		int nextStyleBoundary = nextBoundary;
		// First 1 > last 0 is an empty span, so rows before the first boundary recomputation have
		// no cells.
		int rowFirstColumn = 1;
		int rowLastColumn = 0;
		sg_櫸 styleColumns = default(sg_櫸);
		styleColumns.査(false, 16383);
		// Rows are capped at 65536. Any row past that is never written.
		for (; row < 65536; row++)
		{
			if (row >= nextBoundary)
			{
				査(ref firstColumn, ref lastColumn, ref nextBoundary, ref rowFirstColumn, ref rowLastColumn, row);
			}
			if (row >= nextStyleBoundary)
			{
				査(firstColumn, lastColumn, ref nextStyleBoundary, ref styleColumns, row);
			}
			int column = rowFirstColumn;
			int lastCellColumn = rowLastColumn;
			int height = bvl.桡(row);
			sg_炌.qm rowFlags = (sg_炌.qm)((ushort)bvk.桡(row) & 0xFEFF);
			sg_瞅 rowStyle = bvn.桐(row);
			// A row style is dropped if its index from 湽() exceeds 4095. It is also dropped if the
			// row has no cells, the style is bus.桐() and bus.棘() holds.
			if ((object)rowStyle != (object)null && (rowStyle.湽() > 4095 || (column > lastCellColumn && (object)rowStyle == (object)bus.桐() && bus.棘())))
			{
				rowStyle = null;
			}
			// An empty row with default flags, no style, and either the 栮 bit clear or the default
			// height is not written. The loop jumps to the row returned by sg_沐.査. The -1 offsets
			// the loop's increment.
			if (column > lastCellColumn && ((rowFlags & sg_炌.qm.栮) == 0 || height == bvl.桐()) && rowFlags == defaultFlags && (object)rowStyle == (object)null)
			{
				row = sg_沐.査(nextBoundary, bvn.桲(row), bvk.梥(row), bvl.梥(row)) - 1;
				continue;
			}
			writer.査(sg_烲.uw.潫);
			writer.榵(row);
			// A row without cells writes 0, 0 for its span. Otherwise it writes first and
			// one-past-last, e.g. cells in columns 2–5 write 2, 6.
			if (column <= lastCellColumn)
			{
				writer.榵(column);
				writer.榵(lastCellColumn + 1);
			}
			else
			{
				writer.榵(0);
				writer.榵(0);
			}
			writer.榵(height);
			writer.榓(0);
			// Keeps the low three flag bits, always sets 0x100, then maps 栝, 栌, 栮 and the presence
			// of a style onto 0x10, 0x20, 0x40 and 0x80.
			int flags = ((ushort)rowFlags & 7) | 0x100;
			if ((rowFlags & sg_炌.qm.栝) != 0)
			{
				flags |= 0x10;
			}
			if ((rowFlags & sg_炌.qm.栌) != 0)
			{
				flags |= 0x20;
			}
			if ((rowFlags & sg_炌.qm.栮) != 0)
			{
				flags |= 0x40;
			}
			if ((object)rowStyle != (object)null)
			{
				flags |= 0x80;
			}
			writer.榵(flags);
			// The second field is the style index, or 15 without a row style, plus 0x1000 and
			// 0x2000 from the 栿 and 桐 flags.
			flags = (((object)rowStyle != (object)null) ? rowStyle.湽() : 15);
			if ((rowFlags & sg_炌.qm.栿) != 0)
			{
				flags |= 0x1000;
			}
			if ((rowFlags & sg_炌.qm.桐) != 0)
			{
				flags |= 0x2000;
			}
			writer.榵(flags);
			writer.梥();
			sg_瞅 cellStyle = null;
			for (; column <= lastCellColumn; column++)
			{
				if (column < sharedBlocks.Length)
				{
					sg_煘 block = com[column];
					cursor.査(block, ref sharedBlocks[column].栝, row);
					// Cells whose cursor kind is not 栿 are written here and end with `continue`.
					// Every other column falls through to the style-only path below.
					if (cursor.栮 != sg_煘.vl.栿)
					{
						cellStyle = 楠(row, column);
						sg_炝.臲 cellValue = writer.dbj;
						// Loads the cell's value into writer.dbj (cellValue), which the later kind
						// checks read.
						block.ddh.axi[cursor.ddr].査(block, row, (sg_炝.瀕)cellValue, false);
						if (cursor.栮 == sg_煘.vl.栌)
						{
							formulaCell.査(block, ref cursor);
							writer.査(sg_烲.uw.殳);
							writer.榵(row);
							writer.榵(column);
							writer.査(cellStyle);
							bool writeString = false;
							// Encodes the cached result by its kind. Numbers are written directly.
							// The other kinds write a type field, padding and a 65535 marker. For
							// a string result, writeString is set so that a separate string record
							// follows.
							switch (formulaCell.栮())
							{
							case sg_炌.mp.栌:
								((sg_烡)writer).査(formulaCell.梥());
								break;
							case sg_炌.mp.査:
								writer.槆(8);
								break;
							case sg_炌.mp.栝:
								writer.槆(6);
								writer.榵(65535);
								writeString = true;
								break;
							case sg_炌.mp.桐:
								writer.楱(3);
								writer.槆(5);
								writer.榵(65535);
								break;
							case sg_炌.mp.栮:
								writer.榵(1);
								writer.楱(formulaCell.楏() ? 1 : 0);
								writer.槆(3);
								writer.榵(65535);
								break;
							default:
								writer.榵(2);
								writer.楱((int)査(formulaCell.椾()));
								writer.槆(3);
								writer.榵(65535);
								break;
							}
							// Bit 1 is set when 毷().檣() or 殀().棘() holds. Bit 2 is set when 歞()
							// holds.
							flags = 0;
							sg_炝.sw sharedInfo = formulaCell.毷();
							if (formulaCell.毷().檣() | formulaCell.殀().棘())
							{
								flags = 1;
							}
							if (formulaCell.歞())
							{
								flags |= 2;
							}
							sg_炝.sw.sx sharing = sharedInfo.猴();
							// Formulas that are not array or table members can join a shared
							// block. An uncovered cell tries to start one; a covered cell writes a
							// reference to the anchor.
							if (!sg_炝.sw.査(sharing))
							{
								sg_炝.濢.栮 tokens;
								sg_炝.濢.栮 extra;
								if (sharedBlocks[column].栌 < row)
								{
									int blockLastRow;
									int blockLastColumn;
									// A block is tried only when both the sharedInfo check and the
									// coj.bpz check are false. It must hold at least 6 and at most
									// 255 cells.
									if (!sharedInfo.栮(row, column) && !(coj.bpz & cellValue.機()) && TryGetSharedBlock(formulaCell, row, column, 65535, out blockLastRow, out blockLastColumn, sharedBlocks, row, 6, 255))
									{
										if (blockLastColumn > 255)
										{
											blockLastColumn = 255;
										}
										// The anchor cell writes a reference to itself with bit 8.
										// It then writes a separate block record with row range,
										// column range, cell count and the tokens encoded in
										// shared form (true).
										writer.榵(flags | 8);
										writer.槆(4);
										writer.榵(5);
										writer.楱(1);
										writer.榵(row);
										writer.榵(column);
										writer.梥();
										writer.査(sg_烲.uw.瀕);
										writer.榵(row);
										writer.榵(blockLastRow);
										writer.楱(column);
										writer.楱(blockLastColumn);
										writer.槆(1);
										// For example, rows 4–9 and columns 2–3 give 6 * 2 = 12
										// cells.
										int cellCount = (blockLastRow - row + 1) * (blockLastColumn - column + 1);
										writer.楱(cellCount);
										formulaEncoder.査(formulaCell, true, out tokens, out extra);
										writer.榵(tokens.栌());
										writer.栌(tokens.査(), 0, tokens.栌());
										if (extra.栌() != 0)
										{
											writer.栌(extra.査(), 0, extra.栌());
										}
									}
									else
									{
										writer.榵(flags);
										writer.槆(4);
										formulaEncoder.査(formulaCell, false, out tokens, out extra);
										writer.榵(tokens.栌());
										writer.栌(tokens.査(), 0, tokens.栌());
										if (extra.栌() != 0)
										{
											writer.栌(extra.査(), 0, extra.栌());
										}
									}
								}
								else
								{
									// Cells inside an existing block write only the anchor row and
									// first column stored by TryGetSharedBlock.
									writer.榵(flags | 8);
									writer.槆(4);
									writer.榵(5);
									writer.楱(1);
									writer.榵(sharedBlocks[column].査);
									writer.榵((int)sharedBlocks[column].栮);
								}
							}
							else
							{
								// When offsetAnchor is set, the range's first row and first column
								// are each raised by one. For example, a start at row 3, column 1
								// becomes row 4, column 2.
								bool offsetAnchor = (sharing & sg_炝.sw.sx.栌) != 0;
								bool isArray = (sharing & sg_炝.sw.sx.査) != 0;
								writer.榵(flags);
								writer.槆(4);
								sg_瘱 range = sharedInfo.猒();
								if (range.椾())
								{
									if (offsetAnchor)
									{
										int bound = range.梶();
										range.栝(++bound);
										bound = range.栮();
										range.査(++bound);
									}
									writer.榵(5);
									writer.楱(isArray ? 1 : 2);
									writer.榵(range.梶());
									writer.榵(range.栮());
									// Only the cell at the range's top-left corner follows its
									// formula record with the array or table definition record.
									if (formulaCell.檁() == range.梶() && formulaCell.檣() == range.栮())
									{
										writer.梥();
										if (isArray)
										{
											writer.査(sg_烲.uw.栮);
											writer.榵(range.梶());
											writer.榵(range.棇());
											writer.楱(range.栮());
											writer.楱(range.栿());
											flags = 0;
											if (sharedInfo.檣())
											{
												flags = 1;
											}
											if (formulaCell.歍())
											{
												flags |= 2;
											}
											writer.榵(flags);
											writer.槆(4);
											sg_炝.濢.栮 tokens;
											sg_炝.濢.栮 extra;
											formulaEncoder.査(formulaCell, false, out tokens, out extra);
											writer.榵(tokens.栌());
											writer.栌(tokens.査(), 0, tokens.栌());
											if (extra.栌() != 0)
											{
												writer.栌(extra.査(), 0, extra.栌());
											}
										}
										else
										{
											writer.査(sg_烲.uw.犬);
											writer.榵(range.梶());
											writer.榵(range.棇());
											writer.楱(range.栮());
											writer.楱(range.栿());
											sg_炝.膝 table = (sg_炝.膝)(object)sharedInfo;
											sg_瘠 input = table.栝();
											flags = 0;
											if (sharedInfo.檣())
											{
												flags = 1;
											}
											if (formulaCell.歞())
											{
												flags |= 2;
											}
											// 0xC is set when 桡() holds, else 4 when 桐() holds.
											// When cwt or cwu is set, the matching input cell is
											// written as 65535, 65535.
											if (table.桡())
											{
												flags |= 0xC;
											}
											else if (table.桐())
											{
												flags |= 4;
											}
											if (table.cwt)
											{
												flags |= 0x10;
											}
											if (table.cwu)
											{
												flags |= 0x20;
											}
											writer.榵(flags);
											if (!table.cwt)
											{
												writer.榵(input.桲());
												writer.榵(input.栝());
											}
											else
											{
												writer.榵(65535);
												writer.榵(65535);
											}
											input = table.栮();
											if (!table.cwu)
											{
												writer.榵(input.桲());
												writer.榵(input.栝());
											}
											else
											{
												writer.榵(65535);
												writer.榵(65535);
											}
										}
									}
								}
								else
								{
									// With an invalid range, the formula body becomes a fixed
									// token carrying the NA error.
									writer.榵(2);
									writer.楱(28);
									writer.楱((int)査(ValueError.NA));
								}
							}
							if (writeString)
							{
								writer.梥();
								writer.査(sg_烲.uw.灪);
								sg_皆 text;
								formulaCell.査(out text);
								writer.栝(ref text);
							}
						}
						else
						{
							switch (cellValue.棩())
							{
							case sg_炝.舔.栌:
								// When start.査 accepts the value, neighbouring cells whose values
								// next.査 also accepts are merged into one multi-cell record that
								// ends with its last column. A lone cell gets a single record.
								// Values start.査 rejects use another record kind.
								if (start.査(cellValue.檁()))
								{
									bool written = false;
									if (column < lastCellColumn && column + 1 < sharedBlocks.Length)
									{
										sg_煘 nextBlock = com[column + 1];
										cursor.査(nextBlock, ref sharedBlocks[column + 1].栝, row);
										if (cursor.栮 == default(sg_煘.vl) && next.査(nextBlock.ddi.awu[cursor.ddq]))
										{
											writer.査(sg_烲.uw.涏);
											writer.榵(row);
											writer.榵(column);
											// Column advances with each merged cell, so the
											// `continue` at 626 resumes after the run.
											column++;
											bool last = false;
											while (true)
											{
												writer.査(cellStyle);
												((sg_烡)writer).栌(ref start);
												if (last)
												{
													break;
												}
												start = next;
												cellStyle = 楠(row, column);
												if (column < lastCellColumn && column + 1 < sharedBlocks.Length)
												{
													sg_煘 followingBlock = com[column + 1];
													cursor.査(followingBlock, ref sharedBlocks[column + 1].栝, row);
													if (cursor.栮 == default(sg_煘.vl) && next.査(followingBlock.ddi.awu[cursor.ddq]))
													{
														column++;
														continue;
													}
												}
												last = true;
											}
											writer.榵(column);
											written = true;
										}
									}
									if (!written)
									{
										writer.査(sg_烲.uw.潚);
										writer.榵(row);
										writer.榵(column);
										writer.査(cellStyle);
										((sg_烡)writer).栌(ref start);
									}
								}
								else
								{
									writer.査(sg_烲.uw.淂);
									writer.榵(row);
									writer.榵(column);
									writer.査(cellStyle);
									((sg_烡)writer).査(ref start);
								}
								break;
							case sg_炝.舔.栝:
								writer.査(sg_烲.uw.泔);
								writer.榵(row);
								writer.榵(column);
								writer.査(cellStyle);
								((sg_烡)writer).栌((uint)writer.栿(block.ddk.awu[cursor.ddq]));
								break;
							default:
								writer.査(sg_烲.uw.棇);
								writer.榵(row);
								writer.榵(column);
								writer.査(cellStyle);
								// When 樽() holds, 橰() is written as 0 or 1 with type 0. Otherwise
								// the error code is written with type 1.
								if (writer.dbj.樽())
								{
									writer.楱(writer.dbj.橰() ? 1 : 0);
									writer.楱(0);
								}
								else
								{
									writer.楱((int)査(writer.dbj.槨()));
									writer.楱(1);
								}
								break;
							}
						}
						writer.梥();
						continue;
					}
				}
				int runEnd;
				// The style-only path returns the style for a run ending at runEnd. A null style
				// skips the run: column is set to runEnd and the loop's increment moves past it.
				if ((object)(cellStyle = 査(row, column, out runEnd, ref styleColumns)) != (object)null)
				{
					if (lastCellColumn < runEnd)
					{
						runEnd = lastCellColumn;
					}
					sg_瞅 nextStyle = null;
					int ignored;
					// A multi-style record is used when the run covers several columns, or when
					// the next column has no value but has a style. It extends while following
					// columns lack values. The final column is written after stepping back by one.
					if ((runEnd < lastCellColumn && !栮(row, runEnd + 1) && (object)(nextStyle = 栌(row, runEnd + 1, out ignored)) != (object)null) || column < runEnd)
					{
						writer.査(sg_烲.uw.浾);
						writer.榵(row);
						writer.榵(column);
						for (; column <= runEnd; column++)
						{
							writer.査(cellStyle);
						}
						while ((object)nextStyle != (object)null)
						{
							writer.査(nextStyle);
							if (++column > lastCellColumn || 栮(row, column))
							{
								break;
							}
							nextStyle = 栌(row, column, out ignored);
						}
						writer.榵(--column);
					}
					else
					{
						writer.査(sg_烲.uw.梔);
						writer.榵(row);
						writer.榵(column);
						writer.査(cellStyle);
					}
					writer.梥();
				}
				else
				{
					column = runEnd;
				}
			}
		}
		if (bvo != null && bvo.Count != 0)
		{
			sg_湬.dl.dn.dp.査(bvo, writer.栌());
			if (window.cml != null)
			{
				int count = window.cml.Count;
				writer.査(sg_烲.uw.浭);
				sg_湬.dl drawing = (sg_湬.dl)(object)window.cml[count - 1];
				((sg_烡)writer).栌(4044947456u);
				// The length covers the fields after it: the count, four padding bytes, the last
				// entry's value and one value per entry. For example, three entries give 24.
				writer.榓(12 + count * 4);
				writer.榓(count);
				writer.槆(4);
				writer.榓(drawing.梔());
				for (int j = 0; j < count; j++)
				{
					drawing = (sg_湬.dl)(object)window.cml[j];
					writer.榓(drawing.梔());
				}
				writer.梥();
			}
		}
		writer.査(sg_烲.uw.玉);
		sg_炌.qd.qe windowFlags = window.cme;
		// For the sheet whose index equals coj.bry.栌(), two extra window flag bits are set.
		if (coj.bry.栌() == ((SpreadsheetGear.ISheet)this).Index)
		{
			windowFlags |= (sg_炌.qd.qe.梔 | sg_炌.qd.qe.梥);
		}
		writer.榵((int)(ushort)windowFlags);
		writer.榵(Math.Min(window.槆(), 65535));
		writer.榵(Math.Min(window.榵(), 255));
		// Writes 64 when 棺() holds, otherwise cmf.
		writer.榵((!window.棺()) ? window.cmf : 64);
		writer.槆(2);
		writer.榵((int)window.cmg);
		writer.榵((int)window.cmm);
		writer.槆(4);
		writer.梥();
		// The extra record is written only when cmm is neither 0 nor 100, as the pair cmm, 100.
		if (window.cmm != 0 && window.cmm != 100)
		{
			writer.査(sg_烲.uw.濑);
			writer.榵((int)window.cmm);
			writer.榵(100);
			writer.梥();
		}
		int paneCount = window.Count;
		// A split record appears only when the pane count is not 1. Positions are capped at 32000.
		if (paneCount != 1)
		{
			writer.査(sg_烲.uw.渹);
			writer.榵(Math.Min(32000, window.cmh.栝));
			writer.榵(Math.Min(32000, window.cmh.栮));
			writer.榵(Math.Min(window.cmh.栌(), 65535));
			writer.榵(Math.Min(window.cmh.査(), 255));
			writer.榵((int)window.cmd.棘());
			writer.梥();
		}
		for (int k = 0; k < paneCount; k++)
		{
			sg_炌.qd.qf paneKind = window.検(k);
			sg_炌.qd.qh pane = window.栝(paneKind);
			writer.査(sg_烲.uw.濢);
			writer.楱((int)paneKind);
			sg_炌.om selection = pane.梶();
			writer.榵(Math.Min(selection.Row, 65535));
			writer.榵(Math.Min(selection.Column, 255));
			writer.榵(pane.棇());
			selection = pane.棩();
			writer.榵(selection.潫());
			for (int l = 0; l < selection.潫(); l++)
			{
				sg_瘱 area = selection.栝(l);
				int firstRow = Math.Min(area.梶(), 65535);
				int lastRow = Math.Min(area.棇(), 65535);
				// A selection spanning rows 0–65535 has its last row written as 16383.
				if (firstRow == 0 && lastRow == 65535)
				{
					lastRow = 16383;
				}
				writer.榵(firstRow);
				writer.榵(lastRow);
				writer.楱(Math.Min(area.栮(), 255));
				writer.楱(Math.Min(area.栿(), 255));
			}
			writer.梥();
		}
		// When the 栌 bit of 檣() is set, the record is written even if bux is false, and it carries
		// 0 instead of bur.桐().
		bool forceZero = (檣() & sg_炌.ql.栌) != 0;
		if (bux || forceZero)
		{
			writer.査(sg_烲.uw.灙);
			writer.榵(forceZero ? 0 : bur.桐());
			writer.梥();
		}
		bvb.査(writer);
		buu.栝(writer);
		but.栌(writer);
		bwg.栝(writer);
		if (bwh.桲() != 0)
		{
			writer.査(sg_烲.uw.瑄);
			writer.栌(ref bwh);
			writer.梥();
		}
		// The record written by 栿 always comes last.
		栿(writer);
	}

	/// <summary>
	/// Writes one trailing record unless bwj.梔() or bwj.桡() holds. Fixed header fields are followed
	/// by the value from bwj.栿(coj, false).
	/// </summary>
	internal void 栿(sg_烲 writer)
	{
		if (!(bwj.梔() | bwj.桡()))
		{
			writer.査(sg_烲.uw.瀄);
			writer.榵(2146);
			writer.槆(10);
			((sg_烡)writer).栌(20u);
			writer.榓(bwj.栿(coj, false));
			writer.梥();
		}
	}

	/// <summary>
	/// Grows a rectangle from (firstRow, firstColumn) in which every cell's formula entry
	/// references the same shared object. Rows extend down through consecutive entries and are
	/// capped by maxRow, the column's range end and maxCells. Columns extend right while every row
	/// in the span matches and no earlier block covers it. On success it records last row, anchor
	/// row and first column in each covered column's slot.
	/// </summary>
	private bool TryGetSharedBlock(sg_煘.vi formula, int firstRow, int firstColumn, int maxRow, out int lastRow, out int lastColumn, sg_炌.mn[] blocks, int anchorRow, int minCells, int maxCells)
	{
		int index = formula.桲();
		sg_煘.vj[] entries = 樽().殑();
		sg_炝.sw shared = entries[index].椋();
		int end = entries[index].den;
		// When coh.dzx is set, no block is ever formed.
		if (coh.dzx)
		{
			lastRow = firstRow;
			lastColumn = firstColumn;
			return false;
		}
		// Nothing to share when the entry ends at firstRow and the shared object's 櫅() is at most
		// 1.
		if (firstRow >= end && shared.櫅() <= 1u)
		{
			lastRow = firstRow;
			lastColumn = firstColumn;
			return false;
		}
		sg_煘 block = entries[index].dea;
		int endRow = firstRow;
		sg_煘.vn range = block.ddh.axi[blocks[firstColumn].栝];
		int limit = Math.Min(maxRow, range.査());
		// For example, firstRow 10 with maxCells 255 caps limit at 264.
		if (limit - firstRow >= maxCells)
		{
			limit = firstRow + maxCells - 1;
		}
		while (true)
		{
			// Moves endRow along while the entry after each span still references the same shared
			// object.
			endRow = Math.Min(limit, end);
			if (endRow == limit)
			{
				break;
			}
			index = block.ddj.awu[range.dey + (endRow + 1 - range.dew)].梔();
			if ((object)entries[index].椋() != (object)shared)
			{
				break;
			}
			end = entries[index].den;
		}
		int column = firstColumn;
		sg_煘.vg cursor = default(sg_煘.vg);
		// Takes the next column only if the area including it stays below maxCells. For example,
		// with 20 rows at most 12 columns (240 cells) are reached.
		for (; column + 1 < blocks.Length && ((column - firstColumn + 2) * (endRow - firstRow + 1) < maxCells); column++)
		{
			// A column already claimed by a block reaching this row stops the growth.
			if (blocks[column + 1].栌 >= firstRow)
			{
				break;
			}
			sg_煘 nextBlock = com[column + 1];
			cursor.査(nextBlock, ref blocks[column + 1].栝, firstRow);
			if (cursor.栮 != sg_煘.vl.栌)
			{
				break;
			}
			sg_煘.vn nextRange = nextBlock.ddh.axi[cursor.ddr];
			if (nextRange.査() < endRow)
			{
				break;
			}
			int next = firstRow;
			// Walks the next column's entries from firstRow. Each entry must reference the shared
			// object, and next jumps past each entry's end row.
			do
			{
				index = nextBlock.ddj.awu[nextRange.dey + (next - nextRange.dew)].梔();
				if ((object)entries[index].椋() != (object)shared)
				{
					break;
				}
				next = entries[index].den + 1;
			}
			while (next <= endRow);
			if (next <= endRow)
			{
				break;
			}
		}
		// For example, 3 rows × 2 columns = 6 meets a minCells of 6.
		if ((endRow - firstRow + 1) * (column - firstColumn + 1) >= minCells)
		{
			lastRow = endRow;
			lastColumn = column;
			// Marking every covered column makes later rows there take the reference-only branch
			// at 403.
			for (int k = firstColumn; k <= column; k++)
			{
				blocks[k].栌 = endRow;
				blocks[k].査 = anchorRow;
				blocks[k].栮 = (short)firstColumn;
			}
			return true;
		}
		lastRow = firstRow;
		lastColumn = firstColumn;
		return false;
	}
}
