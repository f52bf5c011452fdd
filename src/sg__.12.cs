internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	internal partial class js : SpreadsheetGear.IRange, System.Collections.IEnumerable, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.IHyperlinks
	{
		internal sealed partial class kf : sg_썀.js.ke
		{
			/// <summary>
			/// cjt and most of the bool, enum and reference fields after it come in value/flag
			/// pairs, such as cjt/cju, cjx/cjy, cke/ckf and 뾙/뾤. The value is copied from the first
			/// cell merged, and the flag stays true only while every later cell matches that value.
			/// </summary>
			private bool cjt;

			private bool cju;

			private sg_썀.js.jw cjv;

			private sg_썀.js.kf.ki cjw;

			private bool cjx;

			private bool cjy;

			/// <summary>
			/// True once at least one cell has been merged in the current rebuild. 븹() clears it.
			/// 븹(cell, type) copies values while it is false and compares against them once it is
			/// true.
			/// </summary>
			private bool cjz;

			/// <summary>
			/// cka/ckb and ckc/ckd are set by the rebuild loop, not the per-cell merge. ckc records
			/// whether the first cell was of type 비, and cka whether its 쎮() passed sg_썋.od.븹. ckb
			/// and ckd stay true only while later cells agree.
			/// </summary>
			private bool cka;

			private bool ckb;

			private bool ckc;

			private bool ckd;

			private SpreadsheetGear.HAlign cke;

			private bool ckf;

			private byte ckg;

			private bool ckh;

			private sg_썀.js.kf.kj cki;

			private bool ckj;

			private bool ckk;

			/// <summary>
			/// The sheet's 삀() value taken at the end of the last rebuild. 뻿() compares it with the
			/// current value to decide whether the cache is stale.
			/// </summary>
			private long ckl;

			/// <summary>
			/// A fresh token for each rebuild. A cell that already carries it is skipped, so a cell
			/// reached twice in one pass, for example through overlapping areas, is merged only
			/// once.
			/// </summary>
			private object ckm;

			private sg_씃 ckn;

			private bool cko;

			/// <summary>
			/// Text built lazily from ckn. It is reset to null whenever the first cell sets ckn.
			/// </summary>
			private string ckp;

			private int ckq;

			private bool ckr;

			private char cks;

			private bool ckt;

			/// <summary>
			/// The range this aggregate describes. It is shared with the lazily created jw, ki and
			/// kj helpers.
			/// </summary>
			private readonly sg_썀.js cku;

			private bool ckv;

			private bool ckw;

			private sg_잸 ckx;

			private bool cky;

			private SpreadsheetGear.VAlign 뾙;

			private bool 뾤;

			private bool 뾯;

			private bool 뾺;

			internal kf(sg_썀.js A_0)
			{
				cku = A_0;
			}

			/// <summary>
			/// Nearly every getter below calls 섥() first, so it returns the value merged over the
			/// range as it stands now, not as it stood when this object was made.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뾎()
			{
				섥();
				return cjt;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뾃()
			{
				섥();
				return cju;
			}

			/// <summary>
			/// Created on first use and kept. Unlike most getters, it does not refresh the cache.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal sg_썀.js.jw 뽸()
			{
				if (cjv == null)
				{
					cjv = new sg_썀.js.jw(cku);
				}
				return cjv;
			}

			/// <summary>
			/// The font facade is also created by the first merge, so it is never null while cjz is
			/// true, and the compare branch of the merge relies on that.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.IFont 뽭()
			{
				if (cjw == null)
				{
					cjw = new sg_썀.js.kf.ki(this);
				}
				return cjw;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뽢()
			{
				섥();
				return cjx;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뽗()
			{
				섥();
				return cjy;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뽌()
			{
				섥();
				return cka;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뽁()
			{
				섥();
				return ckb;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뼶()
			{
				섥();
				return ckd;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.HAlign 뼫()
			{
				섥();
				return cke;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뼠()
			{
				섥();
				return ckf;
			}

			/// <summary>
			/// Stored as a byte by the merge and widened back to int here.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal int 뼕()
			{
				섥();
				return ckg;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.IInterior 뼊()
			{
				if (cki == null)
				{
					cki = new sg_썀.js.kf.kj(cku.cil.bvi, this);
				}
				return cki;
			}

			/// <summary>
			/// True when no change has bumped the sheet's 삀() counter since the last rebuild.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뻿()
			{
				return ckl == cku.cil.삀();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뻴()
			{
				섥();
				return ckj;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뻩()
			{
				섥();
				return ckk;
			}

			/// <summary>
			/// The text is rendered into the sheet's shared buffer, which is first truncated to
			/// length 0, so leftovers from other users of bvg cannot leak in. The result is cached
			/// in ckp until the next first-cell merge.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal string 뻞()
			{
				섥();
				if (ckp == null)
				{
					sg_졇 buffer = cku.cil.bvg;
					buffer.efc.뺲(0);
					ckn.븹(ref buffer.efc, false);
					ckp = buffer.efc.ToString();
				}
				return ckp;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_씃 뻓()
			{
				섥();
				return ckn;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뻈()
			{
				섥();
				return cko;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int 뺽()
			{
				섥();
				return ckq;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뺲()
			{
				섥();
				return ckr;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal char 뺧()
			{
				섥();
				return cks;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뺜()
			{
				섥();
				return ckt;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override sg_썀.js 섚()
			{
				return cku;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뺑()
			{
				섥();
				return ckv;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뺆()
			{
				섥();
				return ckw;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_잸 빻()
			{
				섥();
				return ckx;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 빰()
			{
				섥();
				return cky;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.VAlign 빥()
			{
				섥();
				return 뾙;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 빚()
			{
				섥();
				return 뾤;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 빏()
			{
				섥();
				return 뾯;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 비()
			{
				섥();
				return 뾺;
			}

			/// <summary>
			/// Rebuilds the whole aggregate only when the version stamp no longer matches the
			/// sheet.
			/// </summary>
			internal override void 섥()
			{
				if (!뻿())
				{
					븹();
				}
			}

			/// <summary>
			/// Merges one cell into the aggregate. On the first cell it copies every value and sets
			/// every flag to true. On later cells it clears the flag of each value that differs
			/// from this cell, and hands the font and interior to cjw.비 and cki.비 to merge in the
			/// same way.
			/// </summary>
			private void 븹(sg_졝 A_0, sg_쏏.qw A_1)
			{
				// Already merged during this rebuild, so it is skipped.
				if (A_0.뺧() == ckm)
				{
					return;
				}
				A_0.븹(ckm);
				sg_쌵 workbook = cku.cil.bvi;
				// The prefix character is a quote only for type 빏 cells whose 뽌() is true, and
				// '\0' otherwise. Two cells disagree on cks if only one of them qualifies.
				char prefix = '\0';
				if (A_0.뽌() && A_1 == sg_쏏.qw.빏)
				{
					prefix = '\'';
				}
				if (cjz)
				{
					if (cjt != A_0.뿐())
					{
						cju = false;
					}
					if (cjx != A_0.뾯())
					{
						cjy = false;
					}
					if (cke != A_0.뾃())
					{
						ckf = false;
					}
					if (ckg != A_0.뽸())
					{
						ckh = false;
					}
					if (ckj != A_0.뾎())
					{
						ckk = false;
					}
					// The ckn and ckx values are compared by reference, so two distinct but equal
					// objects count as different.
					if (!object.ReferenceEquals(ckn, A_0.뾺()))
					{
						cko = false;
					}
					if (ckq != A_0.뽗())
					{
						ckr = false;
					}
					if (cks != prefix)
					{
						ckt = false;
					}
					if (ckv != A_0.뼶())
					{
						ckw = false;
					}
					if (!object.ReferenceEquals(ckx, A_0.비()))
					{
						cky = false;
					}
					if (뾙 != A_0.뺜())
					{
						뾤 = false;
					}
					if (뾯 != A_0.뺆())
					{
						뾺 = false;
					}
					cjw.비(A_0.뿅());
					cki.비(A_0);
					return;
				}
				cjt = A_0.뿐();
				cju = true;
				cjx = A_0.뾯();
				cjy = true;
				cke = A_0.뾃();
				ckf = true;
				ckg = (byte)A_0.뽸();
				ckh = true;
				ckj = A_0.뾎();
				ckk = true;
				ckn = A_0.뾺();
				// Invalidates the cached text because ckn has just been replaced.
				ckp = null;
				cko = true;
				ckq = A_0.뽗();
				ckr = true;
				cks = prefix;
				ckt = true;
				ckv = A_0.뼶();
				ckw = true;
				ckx = A_0.비();
				cky = true;
				뾙 = A_0.뺜();
				뾤 = true;
				뾯 = A_0.뺆();
				뾺 = true;
				if (cjw == null)
				{
					cjw = new sg_썀.js.kf.ki(this);
				}
				cjw.븹(A_0.뿅());
				if (cki == null)
				{
					cki = new sg_썀.js.kf.kj(workbook, this);
				}
				cki.븹(A_0);
				cjz = true;
			}

			/// <summary>
			/// Full rebuild. It walks every area of the range column by column and row by row,
			/// merges each cell, and records the sheet version so that 섥() can skip later rebuilds
			/// until the sheet changes.
			/// </summary>
			private void 븹()
			{
				sg_썀 sheet = cku.cil;
				sheet.삡();
				// A new token makes every cell count as unvisited for this pass.
				ckm = new object();
				sheet.bvi.뾤();
				cjz = false;
				// The flags start out true and are only ever cleared during the pass.
				ckb = ckd = true;
				int areaCount = cku.샹();
				sg_읠 area;
				sg_쏏[] columns = sheet.bvk;
				sg_쏏 column = null;
				// The highest column index stored in either bvk or bth. For example, with 5
				// entries in bvk and 8 in bth it is 7. Columns above it are skipped in spans once
				// a blank has been seen.
				int lastColumn = System.Math.Max(columns.Length, sheet.bth.Length) - 1;
				bool hasBlank = false;
				sg_쏏.qq cursor = default(sg_쏏.qq);
				for (int areaIndex = 0; areaIndex < areaCount; areaIndex++)
				{
					// Area 0 is read from cin, and later areas from 샮().
					area = ((areaIndex != 0) ? cku.샮()[areaIndex] : cku.cin);
					int col = area.뼕();
					int lastRow;
					while (true)
					{
						// lastRow is the last stored row of this column, clamped to the area's
						// last row. It stays -1 when the column has no storage, so every row of
						// that column is treated as blank.
						lastRow = -1;
						if (col < columns.Length)
						{
							column = columns[col];
							lastRow = column.빥() - 1;
							if (lastRow > area.뺲())
							{
								lastRow = area.뺲();
							}
						}
						int row = area.뺽();
						while (row <= area.뺲())
						{
							sg_졝 cell = sheet.뺽(row, col);
							sg_잗.ug[] runs = null;
							sg_쏏.qw cellType = sg_쏏.qw.빥;
							bool wasInitialized;
							if (row <= lastRow)
							{
								sg_썋.od formula;
								sg_잭 table;
								int index;
								// The cursor classifies the cell and is reused between rows, so it
								// keeps its position within the column's blocks.
								switch (cellType = cursor.빏(column, row).비(ref cursor))
								{
								case sg_쏏.qw.비:
									formula = column.dfc.bhw[cursor.dfj].뺜(sheet.섚());
									if (cjz)
									{
										// The result of 쎮() is compared with the first cell's, and
										// a type 비 cell clears ckd if the first cell was not of
										// that type.
										if ((sg_썋.od.븹(formula.쎮()) ? true : false) != cka)
										{
											ckb = false;
										}
										if (!ckc)
										{
											ckd = false;
										}
									}
									else
									{
										cka = (sg_썋.od.븹(formula.쎮()) ? true : false);
										ckc = true;
									}
									break;
								case sg_쏏.qw.빏:
									table = sheet.bvh;
									index = column.dfe[cursor.dfj];
									runs = table[index].빥()[sg_잭.뺲(index)].븹(table, index);
									break;
								case sg_쏏.qw.빥:
									hasBlank = true;
									break;
								}
							}
							else
							{
								hasBlank = true;
							}
							// Any cell not of type 비 clears ckb if the first cell's cka was true
							// and clears ckd if the first cell was of type 비. If it is the first
							// cell, it sets both cka and ckc to false.
							if (cellType != sg_쏏.qw.비)
							{
								if (cjz)
								{
									if (cka)
									{
										ckb = false;
									}
									if (ckc)
									{
										ckd = false;
									}
								}
								else
								{
									ckc = (cka = false);
								}
							}
							// Captured before the merge, because the merge sets cjz and the run
							// handling below needs to know whether this was the first cell.
							wasInitialized = cjz;
							븹(cell, cellType);
							if (runs != null)
							{
								for (int j = 0; j < runs.Length; j++)
								{
									// For the very first cell, a run starting at position 0 resets
									// the font aggregate with that run's font instead of merging
									// into it. Every other run is merged.
									if (wasInitialized || runs[j].븹() > 0)
									{
										cjw.비(runs[j].비());
									}
									else
									{
										cjw.븹(runs[j].비());
									}
								}
							}
							// Rows are stepped one by one up to the last stored row, or while no
							// blank has been met. After that, sheet.븹 moves row forward in place.
							if (row < lastRow || !hasBlank)
							{
								row++;
								continue;
							}
							sheet.븹(ref row, col);
						}
						// The area's last column ends the loop even if a skip would go further.
						if (col == area.뼊())
						{
							break;
						}
						if (col <= lastColumn || !hasBlank)
						{
							col++;
							continue;
						}
						// Past the stored columns, btk gives the end of the span containing col,
						// and the walk resumes after it. For example, an end of 20 makes the next
						// column 21, and the loop stops if 21 is beyond the area.
						sheet.btk.븹(col, out var _, out var end, out var _);
						col = end + 1;
						if (col > area.뼊())
						{
							break;
						}
					}
					// Stamped inside the area loop, so after the last area it holds the sheet
					// version seen at the end of the pass.
					ckl = sheet.삀();
				}
			}

			/// <summary>
			/// A span of characters in one cell of the range, starting at clb and at most clc long.
			/// It reads and edits the cell's shared-string text and its font runs.
			/// </summary>
			internal sealed class kg : sg_썀.js.ke, SpreadsheetGear.ICharacters
			{
				private readonly sg_썀.js ckz;

				private readonly sg_썀.js.kf.ki cla;

				private readonly int clb;

				private readonly int clc;

				/// <summary>
				/// The sheet version at the last font refresh in 섥().
				/// </summary>
				private long 빥;

				public SpreadsheetGear.IWorkbookSet WorkbookSet => ckz.뾙();

				/// <summary>
				/// The span is clipped to the text. For example, with text length 10, clb 3 and clc
				/// 20 the count is min(20, 10 − 3) = 7. When clb is at or past the end, when 븹()
				/// reports hidden, or when the cell has no string index, the count is 0.
				/// </summary>
				public int Count
				{
					get
					{
						비();
						if (!븹())
						{
							int index = 빚();
							if (index != -1)
							{
								sg_잭.uk entry = ckz.cil.bvh[index];
								int length = entry.빥()[sg_잭.뺲(index)].빏(entry);
								if (clb < length)
								{
									return System.Math.Min(clc, length - clb);
								}
							}
						}
						return 0;
					}
				}

				public SpreadsheetGear.IFont Font => cla;

				/// <summary>
				/// Throws if the cell has no string index. It returns an empty string when the span
				/// starts at or past the end, or when 븹() reports hidden.
				/// </summary>
				public string Text
				{
					get
					{
						비();
						if (!븹())
						{
							int index = 빚();
							if (index == -1)
							{
								throw new System.InvalidOperationException("Cell must be a text cell.");
							}
							ckz.cil.bvh.비(index, ref ckz.뾙().efc);
							int length = ckz.뾙().efc.뻿();
							if (clb < length)
							{
								return ckz.뾙().efc.븹(clb, System.Math.Min(clc, length - clb));
							}
						}
						return "";
					}
					// Replaces the span with the new text, with null treated as an empty string.
					// Font runs before the span are kept, runs after it are shifted by the change
					// in length, and runs inside the replaced part survive only if they still fall
					// inside the inserted text.
					set
					{
						비();
						ckz.븹(false, false, false, true, sg_윿.븹);
						if (value == null)
						{
							value = "";
						}
						int index = 빚();
						if (index == -1)
						{
							throw new System.InvalidOperationException();
						}
						sg_잗 text = sg_잗.dzn;
						sg_잭 table = ckz.cil.bvh;
						sg_잭.uk entry = table[index];
						int slot = sg_잭.뺲(index);
						entry.빥()[slot].비(entry, ref text);
						sg_잗.ug[] runs = entry.빥()[slot].븹(table, index);
						// For example, with text length 10, clb 2, clc 3 and a value of "X", start
						// is 2, removed is 3, inserted is 1, and the new length passed to sg_웆.뺲
						// is 8.
						int start = System.Math.Min(clb, text.뻿());
						int removed = System.Math.Min(clc, text.뻿() - start);
						int inserted = value.Length;
						sg_웆.뺲(text.뻿() - removed + inserted);
						sg_졇 buffer = ckz.cil.bvg;
						buffer.efc.비(ref text, 0, start);
						buffer.efc.빰(value);
						buffer.efc.빏(ref text, start + removed, text.뻿() - (start + removed));
						int runCount = 0;
						if (runs != null)
						{
							runCount = runs.Length;
							// When the lengths match, every run position is still valid and the
							// array is written back unchanged.
							if (inserted != removed)
							{
								for (int i = 0; i < runs.Length; i++)
								{
									// Runs before the first one at or after start are copied
									// unchanged, and the rest are rebuilt from index i onward.
									if (runs[i].븹() >= start)
									{
										sg_잗.ug[] newRuns = new sg_잗.ug[runs.Length];
										sg_쇠.븹((System.Array)runs, (System.Array)newRuns, i);
										int count = i;
										int next;
										do
										{
											sg_잗.ug run = runs[i];
											// With the example above, a run at 2 is kept at 2, a
											// run at 3 is dropped because 3 is not below 2 + 1,
											// and a run at 7 moves to 7 − 2 = 5.
											if (run.븹() < start + removed)
											{
												if (run.븹() < start + inserted)
												{
													newRuns[count++] = new sg_잗.ug(run.븹(), run.비());
												}
											}
											else
											{
												// A shifted position of 0 is only possible when the
												// edit starts at 0. In that case the run is not
												// stored; instead its font is applied to the cell
												// itself through a ka helper, and only when it
												// differs from the cell's current font.
												int position = run.븹() - (removed - inserted);
												if (position != 0)
												{
													newRuns[count++] = new sg_잗.ug(position, run.비());
												}
												else
												{
													sg_썀.js.ka range = new sg_썀.js.ka(섚(), false);
													if (!object.ReferenceEquals(range.빻().뿅(), run.비()))
													{
														range.빚().븹(run.비());
														range.뺜().뺽(true);
														range.비();
													}
												}
											}
											next = i + 1;
											i = next;
										}
										while (next < runs.Length);
										runs = newRuns;
										runCount = count;
										break;
									}
								}
							}
						}
						// Only the first runCount entries of runs are written together with the
						// new text.
						븹(ref buffer.efc, runs, runCount);
						ckz.븹(sg_왘.비);
					}
				}

				/// <summary>
				/// Removes the span's characters by setting its text to an empty string.
				/// </summary>
				public void Delete()
				{
					Text = "";
				}

				/// <summary>
				/// Replaces the span with text, exactly like setting Text.
				/// </summary>
				public void Insert(string text)
				{
					Text = text;
				}

				internal kg(sg_썀.js A_0, int A_1, int A_2)
				{
					ckz = A_0;
					clb = A_1;
					clc = A_2;
					cla = new sg_썀.js.kf.ki(this);
				}

				/// <summary>
				/// Returns the cell's shared-string index. It returns -1 when the block holding the
				/// row is not of type 빏 or when the row lies beyond the block's count.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				internal int 빚()
				{
					sg_쏏 column = ((sg_쏚)ckz.cil)[ckz.Column];
					int index = column.뺜(ckz.Row);
					sg_쏏.qy block = column.dfa.bik[index];
					if (block.dgs == sg_쏏.qw.빏)
					{
						int offset = ckz.Row - block.dgp;
						if (offset < block.dgq)
						{
							return column.dfe.bhw[block.dgr + offset];
						}
					}
					return -1;
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal override sg_썀.js 섚()
				{
					return ckz;
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal int 빏()
				{
					return clb;
				}

				/// <summary>
				/// Rebuilds the font aggregate from the run or runs covering the span. For example,
				/// with runs at 0, 5 and 9, clb 6 and clc 2, run 0 is skipped because the next run
				/// starts at 5, not after 6, run 1 supplies the font, and run 2 stops the loop
				/// because the span ends at 8.
				/// </summary>
				internal override void 섥()
				{
					sg_썀 sheet = ckz.cil;
					if (빥 == sheet.삀())
					{
						return;
					}
					sg_잗.ug[] runs = (븹() ? null : sheet.븹(ckz.Row, ckz.Column));
					bool found = false;
					// When there are no runs, or when the span starts before the first run, the
					// cell's own font is the starting font.
					if (runs == null || clb < runs[0].븹())
					{
						cla.븹(sheet.뻞(ckz.Row, ckz.Column));
						found = true;
					}
					if (runs != null)
					{
						for (int i = 0; i < runs.Length; i++)
						{
							if (clb + clc <= runs[i].븹())
							{
								break;
							}
							if (i + 1 == runs.Length || clb < runs[i + 1].븹())
							{
								sg_쓸 font = runs[i].비();
								if (found)
								{
									cla.비(font);
									continue;
								}
								cla.븹(font);
								found = true;
							}
						}
					}
					빥 = sheet.삀();
				}

				internal void 비()
				{
					ckz.뺑();
				}

				internal void 븹(ref sg_잗 A_0, sg_잗.ug[] A_1, int A_2)
				{
					ckz.cil.븹(ckz.Row, ckz.Column, ref A_0, A_1, A_2);
				}

				/// <summary>
				/// True only when the sheet's 솈() holds and the range's FormulaHidden is set.
				/// Readers then see no characters.
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				private bool 븹()
				{
					if (!ckz.cil.솈())
					{
						return false;
					}
					return ckz.FormulaHidden;
				}

				/// <summary>
				/// A cursor over the span's font segments, used to edit fonts one segment at a
				/// time. It works on a private copy of the runs and writes them back to the cell in
				/// 빚().
				/// </summary>
				internal struct kh
				{
					private int cld;

					private sg_썀.js.kf.kg cle;

					private int clf;

					private int clg;

					private int clh;

					private sg_쓸 cli;

					private sg_쓸 빻;

					private sg_잗.ug[] 뺆;

					private readonly sg_썀.js 뺑;

					private int 뺜;

					private sg_잗.ug[] 뺧;

					private sg_잗 뺲;

					/// <summary>
					/// Loads the text, the runs and the cell font, clamps the end clh to the text
					/// length, and positions clg at the run covering clf. If clf comes before the
					/// first run, clg is 0 and cli stays the cell font. If no run starts after clf,
					/// clg ends at 뺜.
					/// </summary>
					internal kh(sg_썀.js.kf.kg A_0)
					{
						cle = A_0;
						뺑 = A_0.ckz;
						clf = A_0.clb;
						clh = A_0.clb + A_0.clc;
						뺜 = 0;
						빻 = (cli = null);
						뺆 = (뺧 = null);
						뺲 = sg_잗.dzn;
						cld = A_0.빚();
						if (cld != -1)
						{
							sg_잭 table = 뺑.cil.bvh;
							sg_잭.uk entry = table[cld];
							int slot = sg_잭.뺲(cld);
							entry.빥()[slot].비(entry, ref 뺲);
							뺧 = entry.빥()[slot].븹(table, cld);
							if (뺧 != null)
							{
								뺜 = 뺧.Length;
							}
							cli = 뺑.cil.뺽(뺑.Row, 뺑.Column).뿅();
						}
						if (clh > 뺲.뻿())
						{
							clh = 뺲.뻿();
						}
						clg = 0;
						while (clg < 뺜)
						{
							if (뺧[clg].븹() <= clf)
							{
								cli = 뺧[clg].비();
								if (뺧[clg].븹() == clf)
								{
									break;
								}
							}
							else
							{
								if (clg == 0)
								{
									break;
								}
								clg--;
								break;
							}
							clg++;
						}
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal sg_썀 빰()
					{
						return 뺑.cil;
					}

					[System.Runtime.CompilerServices.SpecialName]
					internal sg_쓸 빥()
					{
						return cli;
					}

					/// <summary>
					/// Writes pending edits back. Adjacent runs with the same font are merged, and
					/// each dropped duplicate's font gets 빏(). For example, the fonts A, A, B
					/// become A, B with a count of 2. The runs are then stored, and each kept font
					/// gets 빏() as well.
					/// </summary>
					internal void 빚()
					{
						if (뺆 != null)
						{
							int last = 0;
							for (int i = 1; i < 뺆.Length; i++)
							{
								sg_쓸 font = 뺆[last].비();
								if (!object.ReferenceEquals(font, 뺆[i].비()))
								{
									뺆[++last] = 뺆[i];
									continue;
								}
								((sg_옡<sg_쓸, sg_쓸.sj>)font).빏();
							}
							int count = last + 1;
							cle.븹(ref 뺲, 뺆, count);
							for (int j = 0; j < count; j++)
							{
								((sg_옡<sg_쓸, sg_쓸.sj>)뺆[j].비()).빏();
							}
							뺆 = null;
						}
					}

					/// <summary>
					/// Pins font A_0 on the text after the span with a run at clh, but only when no
					/// run covers that point: either there are no runs and text remains after clh,
					/// or the first run starts after clh.
					/// </summary>
					internal void 븹(sg_쓸 A_0)
					{
						if (뺜 == 0)
						{
							if (clh < 뺲.뻿())
							{
								뺧 = (뺆 = new sg_잗.ug[뺜 = 1]);
								뺧[0].븹(clh, A_0);
								((sg_옡<sg_쓸, sg_쓸.sj>)A_0).빻();
							}
						}
						else if (뺧[0].븹() > clh)
						{
							뺆 = new sg_잗.ug[뺜 + 1];
							sg_쇠.븹((System.Array)뺧, 0, (System.Array)뺆, 1, 뺜);
							뺧 = 뺆;
							뺧[0].븹(clh, A_0);
							뺜++;
							for (int i = 0; i < 뺜; i++)
							{
								((sg_옡<sg_쓸, sg_쓸.sj>)뺧[i].비()).빻();
							}
						}
					}

					/// <summary>
					/// Commits the font edited since 비(), from clf up to end. It reuses a
					/// neighbouring run of the same font where possible, and otherwise inserts a
					/// run at clf and one at end to restore cli. The loop body runs at most once,
					/// because every path ends in break.
					/// </summary>
					internal void 빏()
					{
						int end = clh;
						while (빻 != null)
						{
							빻 = 뺑.cil.bvi.쀨().빏(빻);
							if (clg < 뺜)
							{
								if (뺧[clg].븹() < clf)
								{
									clg++;
									if (clg < 뺜 && object.ReferenceEquals(뺧[clg].비(), 빻))
									{
										뺧[clg].븹(clf);
										end = ((뺜 > clg + 1) ? 뺧[clg + 1].븹() : 뺲.뻿());
									}
									else
									{
										뺆 = new sg_잗.ug[뺜 + 1];
										sg_쇠.븹((System.Array)뺧, (System.Array)뺆, clg);
										뺆[clg].븹(clf, 빻);
										((sg_옡<sg_쓸, sg_쓸.sj>)빻).빻();
										if (clg < 뺜)
										{
											sg_쇠.븹((System.Array)뺧, clg, (System.Array)뺆, clg + 1, 뺜 - clg);
										}
										뺜++;
										뺧 = 뺆;
									}
								}
								else if (뺧[clg].븹() > clf)
								{
									// extra is 1 when the edited segment ends before the first
									// run, so a run at end is needed to return to the previous
									// font cli.
									int extra = ((end < 뺧[clg].븹()) ? 1 : 0);
									if (object.ReferenceEquals(뺧[0].비(), 빻) && extra == 0)
									{
										뺧[0].븹(clf);
										end = ((뺜 > 1) ? 뺧[1].븹() : 뺲.뻿());
									}
									else
									{
										뺆 = new sg_잗.ug[뺜 + 1 + extra];
										뺆[0].븹(clf, 빻);
										((sg_옡<sg_쓸, sg_쓸.sj>)빻).빻();
										if (extra != 0)
										{
											뺆[1].븹(end, cli);
											((sg_옡<sg_쓸, sg_쓸.sj>)cli).빻();
										}
										sg_쇠.븹((System.Array)뺧, 0, (System.Array)뺆, 1 + extra, 뺜);
										뺜 += 1 + extra;
										뺧 = 뺆;
									}
								}
							}
							// Past the last run, the segment is appended, and a restoring run is
							// added when text remains after end. clg is set to the new count, so
							// the following 븹() finishes the walk.
							if (clg == 뺜)
							{
								int extra = ((end < 뺲.뻿()) ? 1 : 0);
								뺆 = new sg_잗.ug[뺜 + 1 + extra];
								if (뺧 != null)
								{
									sg_쇠.븹((System.Array)뺧, (System.Array)뺆, 뺜);
								}
								뺧 = 뺆;
								뺧[뺜].븹(clf, 빻);
								((sg_옡<sg_쓸, sg_쓸.sj>)빻).빻();
								if (extra != 0)
								{
									뺧[뺜 + 1].븹(end, cli);
									((sg_옡<sg_쓸, sg_쓸.sj>)cli).빻();
								}
								뺜 += 1 + extra;
								clg = 뺜;
								break;
							}
							// When the segment ends before the next run, or before the end of the
							// text, a run at end with cli is inserted to split the current run.
							if ((clg + 1 < 뺜 && 뺧[clg + 1].븹() > end) || (clg + 1 == 뺜 && end < 뺲.뻿()))
							{
								뺆 = new sg_잗.ug[뺜 + 1];
								sg_쇠.븹((System.Array)뺧, (System.Array)뺆, clg + 1);
								sg_쇠.븹((System.Array)뺧, clg + 1, (System.Array)뺆, clg + 2, 뺜 - clg - 1);
								뺧 = 뺆;
								뺧[clg + 1].븹(end);
								뺧[clg + 1].븹(cli);
								((sg_옡<sg_쓸, sg_쓸.sj>)cli).빻();
								뺜++;
							}
							((sg_옡<sg_쓸, sg_쓸.sj>)빻).빻();
							((sg_옡<sg_쓸, sg_쓸.sj>)뺧[clg].비()).빏();
							뺧[clg].븹(빻);
							break;
						}
						빻 = null;
					}

					/// <summary>
					/// Starts editing the current segment. The run array is copied once, with 빻()
					/// on each font, and an editable font derived from cli is returned and stored
					/// until 빏() commits it.
					/// </summary>
					internal sg_쓸 비()
					{
						if (뺜 != 0 && 뺆 == null)
						{
							뺆 = new sg_잗.ug[뺜];
							for (int i = 0; i < 뺜; i++)
							{
								뺆[i] = 뺧[i];
								((sg_옡<sg_쓸, sg_쓸.sj>)뺆[i].비()).빻();
							}
							뺧 = 뺆;
						}
						return 빻 = 뺑.cil.bvi.쀨().빥(cli);
					}

					/// <summary>
					/// Moves to the next segment. A cursor that started before the first run steps
					/// to run 0 first. When the next start reaches clh or no runs remain, the edits
					/// are committed and cli becomes null to signal the end.
					/// </summary>
					internal void 븹()
					{
						if (clf == 0 && 뺜 != 0 && 뺧[0].븹() != 0)
						{
							clf = 뺧[0].븹();
							if (clf < clh)
							{
								cli = 뺧[0].비();
								return;
							}
						}
						int next = ++clg;
						if (next < 뺜)
						{
							clf = 뺧[clg].븹();
							if (clf < clh)
							{
								cli = 뺧[clg].비();
								return;
							}
						}
						빚();
						cli = null;
					}
				}
			}

			internal sealed partial class ki : sg_얨, SpreadsheetGear.IFont
			{
				/// <summary>
				/// Like kf, the fields are value/flag pairs, for example clj is the bold value and
				/// clk says whether all cells agree on it. They are public to the rest of the
				/// assembly, so they can be read directly.
				/// </summary>
				internal bool clj;

				internal bool clk;

				internal sg_쑴 cll;

				internal bool clm;

				internal int cln;

				internal bool clo;

				internal bool clp;

				internal bool 뺆;

				internal string 뺑;

				internal bool 뺜;

				internal bool 뺧;

				internal bool 뺲;

				internal bool 뺽;

				internal bool 뻈;

				internal bool 뻓;

				internal bool 뻞;

				internal bool 뻩;

				internal bool 뻴;

				internal bool 뻿;

				internal bool 뼊;

				internal SpreadsheetGear.UnderlineStyle 뼕;

				internal bool 뼠;

				/// <summary>
				/// The owner, a range-level aggregate or a character span, whose 섚() leads back to
				/// the range and workbook.
				/// </summary>
				private sg_썀.js.ke 뼫;

				/// <summary>
				/// Both sides are refreshed before comparing. Only the listed fields take part,
				/// with the colour compared through sg_쑴.비.
				/// </summary>
				internal bool 븹(sg_썀.js.kf.ki A_0)
				{
					빚();
					A_0.빚();
					if (clj == A_0.clj && clk == A_0.clk && sg_쑴.비(cll, A_0.cll) && clm == A_0.clm && cln == A_0.cln && clo == A_0.clo && clp == A_0.clp && 뺆 == A_0.뺆 && 뺑 == A_0.뺑 && 뺜 == A_0.뺜 && 뺧 == A_0.뺧 && 뺽 == A_0.뺽 && 뻈 == A_0.뻈 && 뻓 == A_0.뻓 && 뻞 == A_0.뻞 && 뻩 == A_0.뻩 && 뻴 == A_0.뻴 && 뻿 == A_0.뻿 && 뼊 == A_0.뼊 && 뼕 == A_0.뼕)
					{
						return 뼠 == A_0.뼠;
					}
					return false;
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal sg_썀.js.ke 빻()
				{
					return 뼫;
				}

				[System.Runtime.CompilerServices.SpecialName]
				internal sg_쌵 빰()
				{
					return 뼫.섚().cil.bvi;
				}

				public SpreadsheetGear.IWorkbookSet WorkbookSet => 뼫.섚().뾙();

				public bool Bold
				{
					get
					{
						빚();
						return clj;
					}
					// Walks every font the iterator yields and writes the value only where it
					// differs, or where 빥() is false. The follow-up 븹() runs only if something was
					// written.
					set
					{
						빏();
						sg_썀.js.jz iterator = new sg_썀.js.jz(this);
						bool changed = false;
						while (iterator.빰() != null)
						{
							if (iterator.빰().쀝() != value || !iterator.빥())
							{
								iterator.빚().뼶(value);
								iterator.빏();
								changed = true;
							}
							iterator.비();
						}
						if (changed)
						{
							븹();
						}
					}
				}

				public bool BoldDefined
				{
					get
					{
						빚();
						return clk;
					}
				}

				[System.Runtime.CompilerServices.SpecialName]
				public sg_쑴 빥()
				{
					빚();
					return cll;
				}

				/// <summary>
				/// Uses the same loop as Bold, with sg_쑴.븹 on the existing and new colour deciding
				/// whether a cell is written. Any write is followed by 비().
				/// </summary>
				[System.Runtime.CompilerServices.SpecialName]
				public void 빰(sg_쑴 A_0)
				{
					빏();
					sg_썀.js.jz iterator = new sg_썀.js.jz(this);
					bool changed = false;
					while (iterator.빰() != null)
					{
						if (sg_쑴.븹(iterator.빰().뿐(), A_0) || !iterator.빥())
						{
							iterator.빚().븹(A_0);
							iterator.빏();
							changed = true;
						}
						iterator.비();
					}
					if (changed)
					{
						비();
					}
				}

				/// <summary>
				/// Resolved against the workbook through 빰().
				/// </summary>
				public SpreadsheetGear.Color Color
				{
					get
					{
						return 빥().빥(빰(), true);
					}
					set
					{
						빏();
						빰(sg_쑴.븹(value, true));
					}
				}

				public bool ColorDefined
				{
					get
					{
						빚();
						return clm;
					}
				}

				/// <summary>
				/// The index is turned into a colour once with sg_쑴.비 before the loop.
				/// </summary>
				public int ColorIndex
				{
					get
					{
						빚();
						return cll.빚(빰(), true);
					}
					set
					{
						빏();
						sg_썀.js.jz iterator = new sg_썀.js.jz(this);
						sg_쑴 color = sg_쑴.비(value);
						bool changed = false;
						while (iterator.빰() != null)
						{
							if (sg_쑴.븹(iterator.빰().뿐(), color) || !iterator.빥())
							{
								iterator.빚().븹(color);
								iterator.빏();
								changed = true;
							}
							iterator.비();
						}
						if (changed)
						{
							비();
						}
					}
				}

				public bool Italic
				{
					get
					{
						빚();
						return clp;
					}
					set
					{
						빏();
						sg_썀.js.jz iterator = new sg_썀.js.jz(this);
						bool changed = false;
						while (iterator.빰() != null)
						{
							if (iterator.빰().뿱() != value || !iterator.빥())
							{
								iterator.빚().뼫(value);
								iterator.빏();
								changed = true;
							}
							iterator.비();
						}
						if (changed)
						{
							븹();
						}
					}
				}

				public bool ItalicDefined
				{
					get
					{
						빚();
						return 뺆;
					}
				}

				public string Name
				{
					get
					{
						빚();
						return 뺑;
					}
					// The value is checked by sg_웆.비 before any cell is touched. Existing names
					// are compared through the workbook's boi.뼕() comparer rather than ==.
					set
					{
						빏();
						sg_웆.비(value);
						sg_썀.js.jz iterator = new sg_썀.js.jz(this);
						bool changed = false;
						while (iterator.빰() != null)
						{
							if (!빰().boi.뼕().븹(iterator.빰().뿦(), value) || !iterator.빥())
							{
								iterator.빚().븹(value);
								iterator.빏();
								changed = true;
							}
							iterator.비();
						}
						if (changed)
						{
							븹();
						}
					}
				}

				public bool NameDefined
				{
					get
					{
						빚();
						return 뺜;
					}
				}

				public bool OutlineFont
				{
					get
					{
						빚();
						return 뺧;
					}
					// Uses the same loop as Bold, but an actual change is followed by 비() rather
					// than 븹().
					set
					{
						빏();
						sg_썀.js.jz iterator = new sg_썀.js.jz(this);
						bool changed = false;
						while (iterator.빰() != null)
						{
							if (iterator.빰().뿛() != value || !iterator.빥())
							{
								iterator.빚().뼠(value);
								iterator.빏();
								changed = true;
							}
							iterator.비();
						}
						if (changed)
						{
							비();
						}
					}
				}

				public bool OutlineFontDefined
				{
					get
					{
						빚();
						return 뺲;
					}
				}
			}
		}
	}
}
