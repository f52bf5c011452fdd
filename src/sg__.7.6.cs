/*
 * Rewrites formula tokens when cells move from region 읎 on sheet 욇 to region 쩪 on sheet 즣, and
 * provides a byte reader and writer for token streams, a one-token holder and a tagged value type
 * for custom functions. 岗 acts as the visitor that 顲 calls on each token. 猢 and 珩 set its origin
 * row and column and a run length dja; each reference handler then resolves relative offsets
 * against that origin, moves references that fall in 읎 by 쓹 rows and djo columns, and turns
 * references into 쩪 into new tokens of other kinds. While doing so, handlers shrink dja so one
 * rewritten token stays valid for every formula in the run. 戈 stores one of several value kinds in
 * one byte tag and converts to what its callers need.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;

internal partial class sg_桀
{
	internal partial class 岗 : 婂
	{
		/// <summary>
		/// Handles one run of formulas that share a block, starting at the entry A_0 points to. dja
		/// starts as the rows left in that block, e.g. origin row 10 and block end row 14 give 5,
		/// and the visit below may lower it.
		/// </summary>
		internal override void 猢(ref sg_烍.yk A_0)
		{
			sg_杹.na[] entries = A_0.Ἦ();
			int entryIndex = A_0.dzb();
			this.쯸 = 죜 = A_0.Ↄ();
			this.쬱 = 정 = A_0.dze();
			엀 = A_0.dzt();
			sg_烍.yl[] blocks = 엀.䈩();
			int blockIndex = entries[entryIndex].쬱();
			dja = blocks[blockIndex].ean - this.쯸 + 1;
			sg_烍.yk saved = A_0;
			// The formula sits on the destination sheet inside 쩪. If its row is in 쩪, the origin
			// shifts back by the move offset, so relative references resolve as they did before
			// the move, and 첿 marks this state. Otherwise the run is cut so it stops before 쩪
			// begins.
			if (object.ReferenceEquals(this.엀, this.즣) && this.쩪.욇(this.쯸, this.쬱) && this.쩪.읎(this.쬱))
			{
				if (this.쩪.정(this.쯸))
				{
					if (dja > this.쩪.춆() - this.쯸 + 1)
					{
						dja = this.쩪.춆() - this.쯸 + 1;
					}
					죜 -= 쓹;
					정 -= djo;
					this.첿 = true;
				}
				else if (dja > this.쩪.첿() - this.쯸)
				{
					dja = this.쩪.첿() - this.쯸;
				}
			}
			// djb and djc must be set before 顲 runs, since the reference handlers pass them into
			// every token they build.
			sg_桀.ur formula = blocks[blockIndex].킢();
			djb = sg_杹.na.쐲(formula, out djc);
			sg_桀.ur adjusted = formula.顲(this);
			// saved takes the run's last offset and block index here, before the rewrite below
			// replaces blocks, and A_0 takes it back at the end.
			saved.읎(dja - 1);
			saved.쓹(blockIndex);
			if (!object.ReferenceEquals(adjusted, formula))
			{
				// The original formula is handed to 엀.ckj only when the formula was not inside the
				// destination region.
				if (!this.첿)
				{
					엀.ckj.쐲(엀, 죜, 정, dja, formula);
				}
				entries[entryIndex].쐲(엀.ckj, entries, entryIndex, this.쯸, dja, adjusted);
				// Blocks and the entry's block index are fetched again because the replacement
				// above can change them.
				blocks = 엀.䈩();
				blockIndex = entries[entryIndex].쬱();
				sg_ꐛ owner = blocks[blockIndex].켔();
				if (owner.즣())
				{
					for (int i = 0; i < dja; i++)
					{
						entries[entryIndex + i].ᠯ();
					}
				}
				owner.쐲(A_0, dja);
				blockIndex = entries[entryIndex].쬱();
				엀().쐲(blockIndex);
			}
			// 첿 is cleared so the next run or a 珩 call starts without the shifted origin.
			this.첿 = false;
			A_0.쐲(ref saved);
		}

		/// <summary>
		/// Single-formula entry point: the same origin set-up as 猢, but the origin is shifted only
		/// when A_4 is set, and 첿 is left untouched.
		/// </summary>
		internal override sg_桀.ur 珩(sg_杹 A_0, int A_1, int A_2, int A_3, bool A_4, sg_荵 A_5, sg_桀.ur A_6)
		{
			엀 = A_0;
			this.쯸 = (죜 = A_1);
			this.쬱 = (정 = A_2);
			dja = A_3;
			djb = A_5;
			if (object.ReferenceEquals(A_0, this.즣) && this.쩪.욇(A_1, A_2) && A_4)
			{
				죜 -= 쓹;
				정 -= djo;
			}
			return A_6.顲(this);
		}

		internal override sg_桀.ur 氣(sg_桀.杹 A_0)
		{
			return 쐲(A_0, 엀, null);
		}

		internal override sg_桀.ur 泪(sg_桀.檕 A_0)
		{
			sg_桀.奻 a = A_0.엀();
			return 쐲((sg_桀.杹)A_0, a.쯸(), a);
		}

		internal override sg_桀.ur 涱(sg_桀.漿 A_0)
		{
			// dof is stamped with djh after the rewrite, so a token shared by several formulas is
			// rewritten once per pass.
			if (A_0.dof != djh && A_0.蝘(this.쯸, this.쬱))
			{
				sg_桀.ur original = A_0.荵(0);
				sg_桀.ur updated = original.顲(this);
				// 绋 runs on the new child before 臧 releases the old one, the same order 恺 uses
				// when it swaps its token.
				updated.绋();
				original.臧(죜());
				A_0.萼(0, updated);
				A_0.dof = djh;
			}
			return A_0;
		}

		internal override sg_桀.ur 瀆(sg_桀.抗 A_0)
		{
			return 쐲(A_0, 엀, null);
		}

		internal override sg_桀.ur 烍(sg_桀.杁 A_0)
		{
			sg_桀.奻 a = A_0.엀();
			return 쐲((sg_桀.抗)A_0, a.쯸(), a);
		}

		/// <summary>
		/// Rewrites a single-cell reference. A_2 is the token's explicit sheet reference, or null
		/// when the reference uses the formula's own sheet.
		/// </summary>
		private sg_桀.ur 쐲(sg_桀.抗 A_0, sg_杹 A_1, sg_桀.奻 A_2)
		{
			if (object.ReferenceEquals(A_1, 욇) || object.ReferenceEquals(A_1, this.즣) || this.첿)
			{
				sg_杹 sheet = A_1;
				// With a shifted origin and no explicit sheet, the reference is treated as lying
				// on the source sheet.
				if (object.Equals(null, A_2) && this.첿)
				{
					sheet = 욇;
				}
				int row = A_0.즣();
				bool rowRelative = A_0.dpz;
				if (rowRelative)
				{
					// Relative rows are stored as offsets in 20 bits, so adding wraps. Example:
					// stored 0xFFFFF plus origin 10 gives 0x100009, masked to row 9. Columns use
					// 14 bits in the same way.
					row = row + 죜 & 0xFFFFF;
				}
				int column = A_0.읎();
				bool columnRelative = A_0.엀;
				if (columnRelative)
				{
					column = column + 정 & 0x3FFF;
				}
				bool moved = false;
				// A reference into 읎 moves with the cells. Because a relative reference moves down
				// with each formula in the run, dja is cut where it would cross 읎's last row, or
				// reach 읎's first row from above. Example: first row 20, referenced row 17, dja 10
				// gives dja 3.
				if (object.ReferenceEquals(sheet, 욇) && 읎.읎(column) && row <= 읎.춆())
				{
					if (row >= 읎.첿())
					{
						moved = true;
						if (rowRelative && dja > 읎.춆() - row + 1)
						{
							dja = 읎.춆() - row + 1;
						}
						sheet = this.즣;
						row += 쓹;
						column += djo;
					}
					else if (rowRelative && dja > 읎.첿() - row)
					{
						dja = 읎.첿() - row;
					}
				}
				// A reference into 쩪 that was not moved there by the step above is replaced by a
				// new token of kind dlk (sheet-qualified) or dlb, built from dnn().
				if (!moved && object.ReferenceEquals(sheet, this.즣) && this.쩪.읎(column) && row <= this.쩪.춆())
				{
					if (row >= this.쩪.첿())
					{
						if (rowRelative && dja > this.쩪.춆() - row + 1)
						{
							dja = this.쩪.춆() - row + 1;
						}
						if (A_2 != null)
						{
							return 쓹(new sg_桀.榖(sg_桀.ur.쐲(sg_桀.徳.쓹.dlk, A_0.dnn()), A_2));
						}
						return 쓹(new sg_桀.棏(sg_桀.ur.쐲(sg_桀.徳.쓹.dlb, A_0.dnn())));
					}
					if (rowRelative && dja > this.쩪.첿() - row)
					{
						dja = this.쩪.첿() - row;
					}
				}
				// Offsets are rebuilt from the formula's true position 쯸, not the shifted origin.
				// Example: 쯸 10, 쓹 5, origin 5, offset +2 gives row 7, moved to 12, stored again
				// as +2.
				if (rowRelative)
				{
					row = row - this.쯸 & 0xFFFFF;
				}
				if (columnRelative)
				{
					column = column - this.쬱 & 0x3FFF;
				}
				sg_桀.徳.쓹 tokenKind = A_0.ᠯ();
				sg_桀.奻 sheetReference = A_2;
				// When the sheet changed and the token had no sheet reference, one is looked up
				// for the new sheet and the kind is raised by 22 to the sheet-carrying form.
				if (!object.ReferenceEquals(A_1, sheet))
				{
					if (object.Equals(null, A_2))
					{
						sheetReference = this.즣.ckl.cel().쐲(sheet);
						tokenKind += 22;
					}
					else
					{
						sheetReference = this.즣.ckl.cel().쐲(this.즣);
					}
				}
				// A new token is built only if something changed, so an untouched token is
				// returned as the same object, which 猢 tests by reference.
				if (row != A_0.즣() || column != A_0.읎() || !object.ReferenceEquals(sheetReference, A_2))
				{
					if (object.Equals(null, sheetReference))
					{
						return 쓹(엀().쐲(tokenKind, this.즣, row, rowRelative, column, columnRelative, djc));
					}
					return 쓹(엀().쐲(tokenKind, sheetReference, row, rowRelative, column, columnRelative, djc));
				}
			}
			return A_0;
		}

		/// <summary>
		/// Area version of the cell rewrite: each row and column end is resolved on its own, and
		/// dja is cut for each relative row end.
		/// </summary>
		private sg_桀.ur 쐲(sg_桀.杹 A_0, sg_杹 A_1, sg_桀.奻 A_2)
		{
			if (object.ReferenceEquals(A_1, 욇) || object.ReferenceEquals(A_1, this.즣))
			{
				sg_杹 sheet = A_1;
				if (object.Equals(null, A_2) && this.첿)
				{
					sheet = 욇;
				}
				int firstRow = A_0.쬱();
				bool firstRowRelative = A_0.첿();
				if (firstRowRelative)
				{
					firstRow = firstRow + 죜 & 0xFFFFF;
					if (object.ReferenceEquals(sheet, 욇) && firstRow <= 읎.춆())
					{
						if (firstRow >= 읎.첿())
						{
							if (dja > 읎.춆() - firstRow + 1)
							{
								dja = 읎.춆() - firstRow + 1;
							}
						}
						else if (dja > 읎.첿() - firstRow)
						{
							dja = 읎.첿() - firstRow;
						}
					}
				}
				int lastRow = A_0.춆();
				bool lastRowRelative = A_0.칍();
				if (lastRowRelative)
				{
					lastRow = lastRow + 죜 & 0xFFFFF;
					if (object.ReferenceEquals(sheet, 욇) && lastRow <= 읎.춆())
					{
						if (lastRow >= 읎.첿())
						{
							if (dja > 읎.춆() - lastRow + 1)
							{
								dja = 읎.춆() - lastRow + 1;
							}
						}
						else if (dja > 읎.첿() - lastRow)
						{
							dja = 읎.첿() - lastRow;
						}
					}
				}
				int firstColumn = A_0.욇();
				bool firstColumnRelative = A_0.읎();
				if (firstColumnRelative)
				{
					firstColumn = firstColumn + 정 & 0x3FFF;
				}
				int lastColumn = A_0.정();
				bool lastColumnRelative = A_0.죜();
				if (lastColumnRelative)
				{
					lastColumn = lastColumn + 정 & 0x3FFF;
				}
				// The whole area moves only when both row ends and both column ends are inside 읎.
				// Moving only one column end or one row end needs 욇 and 즣 to be the same sheet and
				// the other offset to be zero, and must keep the first end at or before the last.
				if (object.ReferenceEquals(sheet, 욇) && 읎.죜(firstRow, firstColumn, lastRow, lastColumn))
				{
					if (읎.정(firstRow, lastRow))
					{
						if (읎.읎(firstColumn))
						{
							if (읎.읎(lastColumn))
							{
								sheet = this.즣;
								firstRow += 쓹;
								lastRow += 쓹;
								firstColumn += djo;
								lastColumn += djo;
							}
							else if (object.ReferenceEquals(sheet, this.즣) && 쓹 == 0 && firstColumn + djo <= lastColumn)
							{
								firstColumn += djo;
							}
						}
						else if (object.ReferenceEquals(sheet, this.즣) && 읎.읎(lastColumn) && 쓹 == 0 && lastColumn + djo >= firstColumn)
						{
							lastColumn += djo;
						}
					}
					else if (object.ReferenceEquals(sheet, this.즣) && 읎.읎(firstColumn, lastColumn))
					{
						if (읎.정(firstRow))
						{
							if (djo == 0 && firstRow + 쓹 <= lastRow)
							{
								firstRow += 쓹;
							}
						}
						else if (읎.정(lastRow) && djo == 0 && lastRow + 쓹 >= firstRow)
						{
							lastRow += 쓹;
						}
					}
				}
				else if (object.ReferenceEquals(sheet, this.즣) && this.쩪.엀(firstRow, firstColumn, lastRow, lastColumn))
				{
					if (A_2 != null)
					{
						return 쓹(new sg_桀.泪(sg_桀.ur.쐲(sg_桀.徳.쓹.dll, A_0.dnn()), A_2));
					}
					return 쓹(new sg_桀.氣(sg_桀.ur.쐲(sg_桀.徳.쓹.dlc, A_0.dnn())));
				}
				if (firstRowRelative)
				{
					if (object.ReferenceEquals(sheet, this.즣) && firstRow <= this.쩪.춆())
					{
						if (firstRow >= this.쩪.첿())
						{
							if (dja > this.쩪.춆() - firstRow + 1)
							{
								dja = this.쩪.춆() - firstRow + 1;
							}
						}
						else if (dja > this.쩪.첿() - firstRow)
						{
							dja = this.쩪.첿() - firstRow;
						}
					}
					firstRow = firstRow - this.쯸 & 0xFFFFF;
				}
				if (lastRowRelative)
				{
					if (object.ReferenceEquals(sheet, this.즣) && lastRow <= this.쩪.춆())
					{
						if (lastRow >= this.쩪.첿())
						{
							if (dja > this.쩪.춆() - lastRow + 1)
							{
								dja = this.쩪.춆() - lastRow + 1;
							}
						}
						else if (dja > this.쩪.첿() - lastRow)
						{
							dja = this.쩪.첿() - lastRow;
						}
					}
					lastRow = lastRow - this.쯸 & 0xFFFFF;
				}
				if (firstColumnRelative)
				{
					firstColumn = firstColumn - this.쬱 & 0x3FFF;
				}
				if (lastColumnRelative)
				{
					lastColumn = lastColumn - this.쬱 & 0x3FFF;
				}
				sg_桀.徳.쓹 tokenKind = A_0.ᠯ();
				sg_桀.奻 sheetReference = A_2;
				if (!object.ReferenceEquals(A_1, sheet))
				{
					if (object.Equals(null, A_2))
					{
						sheetReference = this.즣.ckl.cel().쐲(sheet);
						tokenKind += 22;
					}
					else
					{
						sheetReference = this.즣.ckl.cel().쐲(this.즣);
					}
				}
				if (firstRow != A_0.쬱() || firstColumn != A_0.욇() || lastRow != A_0.춆() || lastColumn != A_0.정() || !object.ReferenceEquals(sheetReference, A_2))
				{
					if (object.Equals(null, sheetReference))
					{
						// Area tokens receive djb, while cell tokens receive djc.
						return 쓹(엀().쐲(tokenKind, this.즣, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, djb));
					}
					return 쓹(엀().쐲(tokenKind, sheetReference, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, djb));
				}
			}
			return A_0;
		}
	}

	/// <summary>
	/// Two instances are equal only when both dku and dkv are the same objects, so the hash
	/// combines the hashes of both.
	/// </summary>
	internal sealed class 廬 : sg_蠟, sg_裦<廬>
	{
		private sg_桀.ur dku;

		private sg_杹 dkv;

		public override int GetHashCode()
		{
			return sg_詴.쐲(dkv.쐲(), dku.쐲());
		}

		internal bool 쐲(sg_桀.廬 A_0)
		{
			if (object.ReferenceEquals(dku, A_0.dku))
			{
				return object.ReferenceEquals(dkv, A_0.dkv);
			}
			return false;
		}

		bool sg_裦<廬>.芮(sg_桀.廬 A_0)
		{
			return 쐲(A_0);
		}
	}

	internal sealed class 徳
	{
		/// <summary>
		/// Forward-only reader: dlz is the cursor and dly the end offset, so the constructor takes
		/// a length A_1 and a start A_2.
		/// </summary>
		internal struct 엀
		{
			private readonly byte[] dlw;

			private readonly 墴 dlx;

			private readonly int dly;

			private int dlz;

			internal 엀(byte[] A_0, int A_1, int A_2, 墴 A_3)
			{
				dlw = A_0;
				dly = A_2 + A_1;
				dlz = A_2;
				dlx = A_3;
			}

			internal int 쐲()
			{
				return dly - dlz;
			}

			/// <summary>
			/// Without dlx a sheet reference is one 16-bit index into A_0.duw.첿. With dlx it is two
			/// values, each read through dma.
			/// </summary>
			internal sg_桀.奻 쐲(sg_氣 A_0)
			{
				if (dlx == null)
				{
					return A_0.duw.첿.쐲(정());
				}
				int firstValue = dma();
				int secondValue = dma();
				return dlx.쐲(A_0.틷(), firstValue, secondValue);
			}

			internal byte 쓹()
			{
				return dlw[dlz++];
			}

			internal int dma()
			{
				return 쮈.xq.쐲(정());
			}

			internal sg_桀.ur 쐲(sg_羒 A_0)
			{
				// BitConverter uses the machine byte order. Zero and subnormal values give
				// A_0.ees. Infinity and NaN fail the MaxValue test, since NaN compares false, and
				// give #NUM.
				double value = BitConverter.ToDouble(dlw, dlz);
				dlz += 8;
				double magnitude = Math.Abs(value);
				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return new 官(value);
					}
					return A_0.ees;
				}
				return A_0.쐲(SpreadsheetGear.ValueError.Num);
			}

			internal short 욇()
			{
				short result = (short)(dlw[dlz] | (dlw[dlz + 1] << 8));
				dlz += 2;
				return result;
			}

			/// <summary>
			/// Header is a one-byte length and a flag byte. Flag 0 means one byte per character,
			/// otherwise two, so "abc" with flag 1 advances 2 + 6 bytes.
			/// </summary>
			internal void 쐲(sg_뛃 A_0, ref sg_겨 A_1)
			{
				int length = dlw[dlz];
				if (dlw[dlz + 1] == 0)
				{
					A_1.욇(dlw, dlz + 2, length);
					dlz += length + 2;
				}
				else
				{
					A_1.엀(dlw, dlz + 2, length);
					dlz += length * 2 + 2;
				}
			}

			internal sg_桀.徳.쓹 읎()
			{
				return (sg_桀.徳.쓹)dlw[dlz++];
			}

			internal ushort 정()
			{
				ushort result = (ushort)(dlw[dlz] | (dlw[dlz + 1] << 8));
				dlz += 2;
				return result;
			}

			internal void 쐲(int A_0)
			{
				dlz += A_0;
			}
		}

		/// <summary>
		/// Growable little-endian writer. dmd is the write position, and dmc chooses whether sheet
		/// references are written as one or two 16-bit values.
		/// </summary>
		internal struct 욇
		{
			private byte[] dmb;

			private bool dmc;

			private int dmd;

			internal int dme;

			internal short dmf;

			internal byte[] 쐲()
			{
				return dmb;
			}

			internal int 쓹()
			{
				return dmd;
			}

			/// <summary>
			/// Must be called before writing. It allocates a 128-byte buffer only the first time
			/// and otherwise reuses it, resetting the position to zero.
			/// </summary>
			internal void 쐲(bool A_0)
			{
				if (dmb == null)
				{
					dmb = new byte[128];
				}
				dmc = A_0;
				dmd = 0;
			}

			internal void 쓹(int A_0)
			{
				쐲(1);
				dmb[dmd++] = (byte)A_0;
			}

			internal void 쐲(sg_桀.奻 A_0)
			{
				if (!dmc)
				{
					dmg(A_0.你());
					return;
				}
				A_0.쐲(out ushort first, out ushort second);
				dmg(first);
				dmg(second);
			}

			internal void 엀(int A_0)
			{
				this.쐲(2);
				dmb[dmd] = (byte)A_0;
				dmb[dmd + 1] = (byte)(A_0 >> 8);
				dmd += 2;
			}

			internal void 쐲(ref double A_0)
			{
				// The 64-bit pattern is written low half first, giving a little-endian double.
				ulong bits = (ulong)sg_죜.쩪(A_0);
				this.쐲((uint)bits);
				this.쐲((uint)(bits >> 32));
			}

			internal void dmg(int A_0)
			{
				this.쐲(2);
				dmb[dmd] = (byte)A_0;
				dmb[dmd + 1] = (byte)(A_0 >> 8);
				dmd += 2;
			}

			/// <summary>
			/// Patches two bytes at an earlier offset A_1 without a capacity check and without
			/// moving dmd, so A_1 + 1 must already lie inside the buffer.
			/// </summary>
			internal void 쐲(int A_0, int A_1)
			{
				dmb[A_1] = (byte)A_0;
				dmb[A_1 + 1] = (byte)(A_0 >> 8);
			}

			internal void 쐲(uint A_0)
			{
				this.쐲(4);
				dmb[dmd] = (byte)A_0;
				dmb[dmd + 1] = (byte)(A_0 >> 8);
				dmb[dmd + 2] = (byte)(A_0 >> 16);
				dmb[dmd + 3] = (byte)(A_0 >> 24);
				dmd += 4;
			}

			/// <summary>
			/// A_1 selects a one-byte length header, otherwise two bytes; the flag byte follows.
			/// Flag 0, chosen when 읎() is true, stores the low byte of each character.
			/// </summary>
			internal void 쐲(ref sg_겨 A_0, bool A_1)
			{
				int length = A_0.즣();
				int unicodeFlag = (A_0.읎() ? 0 : 1);
				if (A_1)
				{
					this.쐲(2);
					dmb[dmd++] = (byte)length;
				}
				else
				{
					this.쐲(3);
					dmb[dmd++] = (byte)length;
					dmb[dmd++] = (byte)(length >> 8);
				}
				dmb[dmd++] = (byte)unicodeFlag;
				if (unicodeFlag == 0)
				{
					this.쐲(length);
					for (int i = 0; i < length; i++)
					{
						dmb[dmd + i] = (byte)A_0.읎(i);
					}
					dmd += length;
					return;
				}
				this.쐲(length * 2);
				for (int j = 0; j < length; j++)
				{
					char character = A_0.읎(j);
					dmb[dmd] = (byte)character;
					dmb[dmd + 1] = (byte)(character >> 8);
					dmd += 2;
				}
			}

			internal void 쐲(sg_桀.徳.쓹 A_0)
			{
				this.쐲(1);
				dmb[dmd++] = (byte)A_0;
			}

			internal void 쐲(sg_桀.徳.쐲 A_0)
			{
				this.쐲(1);
				dmb[dmd++] = (byte)A_0;
			}

			/// <summary>
			/// Zero-filling is explicit because the buffer is reused after a reset and still holds
			/// old bytes.
			/// </summary>
			internal void 읎(int A_0)
			{
				this.쐲(A_0);
				int end = dmd + A_0;
				while (dmd < end)
				{
					dmb[dmd++] = 0;
				}
			}

			/// <summary>
			/// Grows to the larger of 1.5 times the size and the needed size. Example: size 128,
			/// dmd 120, need 16 gives 192. Only the first dmd bytes are copied.
			/// </summary>
			private void 쐲(int A_0)
			{
				if (dmd + A_0 > dmb.Length)
				{
					byte[] grown = new byte[Math.Max(dmb.Length * 3 / 2, dmd + A_0)];
					sg_㣕.쐲(dmb, grown, dmd);
					dmb = grown;
				}
			}
		}

		[Flags]
		internal enum 쐲
		{
			쐲 = 2,
			쓹 = 4,
			엀 = 8,
			욇 = 0x10,
			읎 = 0x40
		}

		/// <summary>
		/// Token kinds are read from one byte and written as one byte, so every value must stay
		/// below 256.
		/// </summary>
		internal enum 쓹
		{
			쐲,
			쓹,
			엀,
			욇,
			읎,
			정,
			죜,
			즣,
			쩪,
			쬱,
			쯸,
			첿,
			춆,
			칍,
			켔,
			쿛,
			킢,
			텩,
			툰,
			틷,
			펾,
			풅,
			핌,
			혓,
			훚,
			힡,
			ᝨ = 28,
			ᠯ,
			dkw,
			ᦽ,
			dkx,
			ᭋ,
			ᰒ,
			dky,
			ᶠ,
			ṧ,
			Ἦ,
			dkz,
			dla,
			Ↄ,
			dlb,
			dlc,
			dld,
			dle,
			dlf,
			dlg,
			dlh = 57,
			dli,
			dlj,
			dlk,
			dll,
			dlm = 64,
			dln,
			ⱥ,
			dlo,
			dlp,
			dlq,
			dlr,
			え,
			ㄏ,
			dls,
			dlt,
			dlu,
			㐫,
			㓲,
			㖹,
			㚀,
			㝇 = 89,
			㠎,
			㣕,
			㦜,
			㩣,
			㬪 = 96,
			㯱,
			㲸,
			㵿,
			㹆,
			㼍,
			㿔,
			䂛,
			䅢,
			䈩,
			䋰,
			䎷,
			䑾,
			䕅,
			䘌,
			䛓,
			䞚 = 121,
			䡡,
			䤨,
			䧯,
			䪶,
			䭽 = 128,
			䱄,
			䴋,
			dlv,
			亙,
			你,
			倧
		}
	}

	internal sealed class 恺
	{
		private sg_桀.ur dmh;

		internal 恺()
		{
		}

		/// <summary>
		/// 绋 on the new token runs before 臧 on the old one, so passing the token already held does
		/// not release it before it is retained.
		/// </summary>
		internal void 쐲(sg_羒 A_0, sg_桀.ur A_1)
		{
			if (A_1 != null)
			{
				A_1.绋();
			}
			dmh?.臧(A_0);
			dmh = A_1;
		}

		internal void 쐲(sg_뛃 A_0)
		{
			if (dmh != null && dmh.틷())
			{
				dmh.鞫(A_0.fab);
			}
		}

		internal sg_桀.ur 쐲()
		{
			return dmh;
		}
	}

	internal partial class 戈 : IValue
	{
		internal bool dmi;

		internal double dmj;

		internal sg_겨 dmk;

		private byte dml;

		private byte dmm;

		private readonly bool 정;

		/// <summary>
		/// The setter rejects any error value that sg_齱.쐲 does not accept by throwing, leaving the
		/// current value unchanged.
		/// </summary>
		ValueError IValue.Error
		{
			get
			{
				return dnb();
			}
			set
			{
				if (sg_齱.쐲(value))
				{
					읎(value);
					쐲(玱.읎);
					return;
				}
				throw new InvalidOperationException("Invalid ValueError");
			}
		}

		bool IValue.IsEmpty => dmr() == 玱.쐲;

		bool IValue.IsError => dmr() == 玱.읎;

		bool IValue.IsNumber => dmr() == 玱.쓹;

		bool IValue.IsLogical => dmr() == 玱.욇;

		bool IValue.IsText => dmr() == 玱.엀;

		bool IValue.Logical
		{
			get
			{
				return dmi;
			}
			set
			{
				dmi = value;
				쐲(玱.욇);
			}
		}

		double IValue.Number
		{
			get
			{
				return dmj;
			}
			set
			{
				// Values below the smallest normal double, including zero and subnormals, are
				// stored as 0.0. Infinity and NaN become #NUM instead of a number.
				double magnitude = Math.Abs(value);
				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						dmj = value;
						쐲(玱.쓹);
					}
					else
					{
						dmj = 0.0;
						쐲(玱.쓹);
					}
				}
				else
				{
					읎(ValueError.Num);
					쐲(玱.읎);
				}
			}
		}

		string IValue.Text
		{
			get
			{
				return dmk.ToString();
			}
			set
			{
				// Null text or text longer than 32767 characters becomes #VALUE.
				if (value != null && value.Length <= 32767)
				{
					dmk.정(value);
					쐲(玱.엀);
				}
				else
				{
					읎(ValueError.Value);
					쐲(玱.읎);
				}
			}
		}

		/// <summary>
		/// The cast assumes 玱's numeric values match those of ValueType.
		/// </summary>
		SpreadsheetGear.CustomFunctions.ValueType IValue.Type => (SpreadsheetGear.CustomFunctions.ValueType)dmr();

		public virtual void SetArray(double[,] numbers)
		{
			throw new InvalidOperationException();
		}

		public virtual void SetArray(object[,] values)
		{
			throw new InvalidOperationException();
		}

		void IValue.SetEmpty()
		{
			쐲(玱.쐲);
		}

		internal 戈(bool A_0)
		{
			정 = A_0;
			dmk = new sg_겨(0);
		}

		internal ValueError ᦽ()
		{
			return dnb();
		}

		internal void 욇(ValueError A_0)
		{
			읎(A_0);
			쐲(玱.읎);
		}

		internal bool dmn()
		{
			return 정;
		}

		internal bool ᭋ()
		{
			return dmr() == 玱.쐲;
		}

		internal bool ᰒ()
		{
			return dmr() == 玱.읎;
		}

		internal bool dmo()
		{
			return dmr() == 玱.쓹;
		}

		internal bool ᶠ()
		{
			return dmr() == 玱.욇;
		}

		/// <summary>
		/// True for every kind whose value is at most 玱.읎, so it depends on 玱's numeric order.
		/// </summary>
		internal bool ṧ()
		{
			return dmr() <= 玱.읎;
		}

		internal bool Ἦ()
		{
			return dmr() == 玱.엀;
		}

		internal void 엀(int A_0)
		{
			if (sg_烍.쓹(A_0))
			{
				욇(sg_烍.욇(A_0));
			}
			else
			{
				욇(sg_烍.엀(A_0));
			}
		}

		internal void 엀(ref sg_羒.zf A_0, int A_1)
		{
			if (sg_烍.쓹(A_1))
			{
				욇(sg_烍.욇(A_1));
			}
			else
			{
				쓹(ref A_0, sg_烍.엀(A_1));
			}
		}

		internal bool dmp()
		{
			return dmi;
		}

		internal void 욇(bool A_0)
		{
			dmi = A_0;
			쐲(玱.욇);
		}

		internal double dmq()
		{
			return dmj;
		}

		internal void 쓹(double A_0)
		{
			dmj = A_0;
			쐲(玱.쓹);
		}

		internal sg_겨 Ↄ()
		{
			return dmk;
		}

		internal 玱 dmr()
		{
			return (玱)dmm;
		}

		internal void 쐲(玱 A_0)
		{
			dmm = (byte)A_0;
		}

		internal 玱 dms()
		{
			return dmr();
		}

		/// <summary>
		/// Copies kind and payload from A_0; any kind not listed goes through dmv().
		/// </summary>
		internal void 쐲(戈 A_0)
		{
			switch (A_0.dms())
			{
			case 玱.쓹:
				쓹(A_0.dmq());
				break;
			case 玱.욇:
				욇(A_0.dmp());
				break;
			case 玱.엀:
				엀(ref A_0.dmk);
				break;
			case 玱.읎:
				욇(A_0.ᦽ());
				break;
			default:
				dmv();
				break;
			}
		}

		internal void ᦽ(ref sg_羒.zf A_0)
		{
			if (dms() == 玱.쓹)
			{
				A_0.툰(dmj);
				return;
			}
			// An error is reported to A_0 and the code does not return, so it goes on to the
			// checks below. When ejg.읎() is true, the error also reaches ekv().
			if (dms() == 玱.읎)
			{
				A_0.쐲(this.ᦽ());
			}
			if (A_0.ejg.읎())
			{
				if (dms() == 玱.욇)
				{
					if (dmp())
					{
						A_0.툰(1.0);
					}
					else
					{
						A_0.ekv();
					}
				}
				else if (dms() != 玱.쐲)
				{
					A_0.ekv();
				}
			}
			else if (dms() == 玱.욇)
			{
				A_0.쓹(dmp());
			}
		}

		internal void dmn(ref sg_羒.zf A_0)
		{
			switch (dms())
			{
			case 玱.쓹:
				A_0.ejg.욇(dmj);
				break;
			case 玱.엀:
				A_0.ejg.죜(1);
				break;
			case 玱.욇:
				A_0.ejg.쯸();
				break;
			case 玱.읎:
				A_0.ejg.쐲(ref A_0, this.ᦽ());
				break;
			}
		}

		/// <summary>
		/// Numbers and text go to A_1. Errors go to both A_0 and A_1, logicals are #VALUE for both,
		/// and empty counts as 0.0.
		/// </summary>
		internal void 쐲(ref sg_羒.zf A_0, ref sg_桀.tj A_1)
		{
			if (dms() == 玱.쓹)
			{
				A_1.쐲(dmj);
				return;
			}
			if (dms() == 玱.엀)
			{
				A_1.쐲(ref A_0, this.Ↄ());
				return;
			}
			if (dms() == 玱.읎)
			{
				A_0.쐲(this.ᦽ());
				A_1.쐲(this.ᦽ());
				return;
			}
			if (dms() == 玱.욇)
			{
				A_0.쐲(ValueError.Value);
				A_1.쐲(ValueError.Value);
				return;
			}
			if (dms() == 玱.쐲)
			{
				A_1.쐲(0.0);
			}
		}

		internal void dmt()
		{
			if (this.ᭋ())
			{
				dna();
			}
		}

		/// <summary>
		/// Equal only when the kinds match and the payloads match; two empty values are always
		/// equal.
		/// </summary>
		internal bool 쓹(戈 A_0)
		{
			if (dms() == A_0.dms())
			{
				switch (dmr())
				{
				case 玱.쓹:
					return dmj == A_0.dmj;
				case 玱.욇:
					return dmi == A_0.dmi;
				case 玱.엀:
					return dmk.죜(ref A_0.dmk);
				case 玱.읎:
					return dnb() == A_0.dnb();
				default:
					return true;
				}
			}
			return false;
		}

		internal int dmu()
		{
			switch (dms())
			{
			case 玱.쓹:
				return sg_詴.쐲((int)dmr(), ref dmj);
			case 玱.욇:
				return sg_詴.쐲((int)dmr(), dmi ? 1 : 0);
			case 玱.엀:
				return sg_詴.쐲((int)dmr(), dmk.GetHashCode());
			case 玱.읎:
				return sg_詴.쐲((int)dmr(), (int)dnb());
			default:
				return sg_詴.쐲(0, 7);
			}
		}

		internal int ᭋ(ref sg_羒.zf A_0)
		{
			return A_0.쿛(dmo(ref A_0));
		}

		/// <summary>
		/// Out-of-range results record #VALUE and return the lower bound. Example: bounds 1 to 3,
		/// value 5 gives 1.
		/// </summary>
		internal int 욇(ref sg_羒.zf A_0, int A_1, int A_2)
		{
			int value = A_0.쐲(dmo(ref A_0), A_1, A_2);
			if (value >= A_1 && value <= A_2)
			{
				return value;
			}
			A_0.쐲(ValueError.Value);
			return A_1;
		}

		/// <summary>
		/// Empty returns the default A_3 without any range check.
		/// </summary>
		internal int 쐲(ref sg_羒.zf A_0, int A_1, int A_2, int A_3)
		{
			if (dms() == 玱.쐲)
			{
				return A_3;
			}
			return 욇(ref A_0, A_1, A_2);
		}

		internal bool ᰒ(ref sg_羒.zf A_0)
		{
			// Kinds not listed are converted by 텩 and checked again, so the loop ends only once 텩
			// leaves a listed kind.
			while (true)
			{
				switch (dms())
				{
				case 玱.쓹:
					return dmj != 0.0;
				case 玱.욇:
					return dmi;
				case 玱.엀:
					return A_0.쓹(ref dmk);
				case 玱.읎:
					A_0.쐲(this.ᦽ());
					return false;
				case 玱.쐲:
					return false;
				default:
					((爣)this).텩(ref A_0);
					continue;
				}
			}
		}

		internal bool 읎(ref sg_羒.zf A_0, bool A_1)
		{
			if (dms() == 玱.쐲)
			{
				return A_1;
			}
			return this.ᰒ(ref A_0);
		}

		internal void 엀(ref sg_羒.zf A_0, ref double A_1)
		{
			if (dms() == 玱.쓹)
			{
				A_1 = dmj;
				return;
			}
			// Non-numbers give 0.0. Errors are always reported, and other kinds raise #VALUE only
			// when A_0.ejm is set.
			A_1 = 0.0;
			if (dms() == 玱.읎)
			{
				A_0.쐲(this.ᦽ());
			}
			else if (A_0.ejm)
			{
				A_0.쐲(ValueError.Value);
			}
		}
	}
}
