/*
 * Keeps a worksheet's data validations and the drop-down button that lists a validation's choices
 * for the active cell. Each ny packs its type, alert style, operator and options into one bit
 * field (cez), holds two formulas, four strings and the set of cells it covers (cfg). nx keeps a
 * growable array of ny: it merges validations whose settings are equal, adjusts their areas and
 * formulas as the sheet changes, removes any whose areas end up empty, and reads, writes and
 * copies the whole set. The nested mq types hold conditional-formatting cell keys, flags and two
 * small element handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SpreadsheetGear;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
	internal partial class mq : IComparer<sg_炌.mq.mr>
	{
		internal partial class mr
		{
			internal enum ms
			{
				査,
				栌,
				栝
			}

			/// <summary>
			/// Element handler that looks for a "uri" entry holding one fixed identifier string.
			/// </summary>
			private sealed class np
			{
				public sg_炌.qr ceh;

				public sg_炌.mq.mr.no 栌;

				/// <summary>
				/// If the current name is "uri", the value read next is compared with the fixed
				/// identifier and ceh becomes qr.栝 on a match. Otherwise cef.檒 is called, and ceh
				/// keeps whatever it held before.
				/// </summary>
				internal void 査()
				{
					string name = this.栌.cef.槆();
					if (name == "uri")
					{
						name = this.栌.cef.殀();
						if (name == "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}")
						{
							this.ceh = sg_炌.qr.栝;
						}
					}
					else
					{
						this.栌.cef.檒();
					}
				}
			}
		}

		/// <summary>
		/// Key for one cell (row, column) that also carries per-cell settings and a list of mr
		/// entries.
		/// </summary>
		internal class nq : sg_獧, sg_獸<sg_炌.mq.nq>
		{
			private int row;

			private short column;

			internal bool cej;

			internal Color cek;

			internal double cel;

			internal double 桐;

			internal bool 桡;

			internal bool 桲;

			internal Icon 梃;

			/// <summary>
			/// Stays null until the first entry is added, so cells with no entries have no list.
			/// </summary>
			private sg_渨<sg_炌.mq.mr> entries;

			[System.Runtime.CompilerServices.SpecialName]
			internal int 栝()
			{
				return this.row;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int 栮()
			{
				return (int)this.column;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_渨<sg_炌.mq.mr> 栿()
			{
				return this.entries;
			}

			internal nq()
			{
			}

			internal nq(int A_0, int A_1)
			{
				this.査(A_0, A_1);
			}

			/// <summary>
			/// Creates the list with capacity 1 on first use, then appends.
			/// </summary>
			internal void 査(sg_炌.mq.mr A_0)
			{
				if (this.entries == null)
				{
					this.entries = new sg_渨<sg_炌.mq.mr>(1);
				}
				this.entries.査(A_0);
			}

			/// <summary>
			/// Puts the column above bit 20 and the row in the low 20 bits, so any row up to
			/// 1048575 cannot collide with the next column. Example: column 3, row 10 gives 3 *
			/// 1048576 + 10 = 3145738.
			/// </summary>
			public override int GetHashCode()
			{
				return (int)this.column * 1048576 + this.row;
			}

			/// <summary>
			/// Equality on row and column only; the other fields are not compared.
			/// </summary>
			public bool 狟(sg_炌.mq.nq A_0)
			{
				return this.row == A_0.row && this.column == A_0.column;
			}

			internal void 査(int A_0, int A_1)
			{
				this.row = A_0;
				this.column = (short)A_1;
			}

			internal class nr : sg_玉<sg_炌.mq.nq>.rk
			{
				/// <summary>
				/// A single key object is reused for every lookup, so a lookup allocates nothing.
				/// </summary>
				private sg_炌.mq.nq lookupKey = new sg_炌.mq.nq();

				internal nr() : base(7)
				{
				}

				/// <summary>
				/// Writes the row and column into the reused key and searches with it.
				/// </summary>
				internal sg_炌.mq.nq 査(int A_0, int A_1)
				{
					this.lookupKey.査(A_0, A_1);
					return this.桲(this.lookupKey);
				}
			}
		}

		internal struct nt
		{
			internal sg_渨<sg_炌.mq.mr> cen;

			internal sg_泃<sg_炌.mq.nq.nr> 栌;

			internal sg_炌.mq.nq.nr 栝;

			internal sg_炌.mq.nv 栮;

			internal sg_炌.mq.nv 栿;

			[Conditional("DEBUG")]
			internal void 査(int A_0, int A_1)
			{
			}

			/// <summary>
			/// True when any flag bit in 栮 is set.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 査()
			{
				return (ushort)this.栮 != 0;
			}
		}

		private sealed class nw
		{
			public sg_殳 ceo;

			public sg_炌.mq 栌;

			/// <summary>
			/// Only an element named "conditionalFormatting" is handed to the enclosing mq; any
			/// other element goes to ceo.櫖.
			/// </summary>
			internal void 査()
			{
				string name = this.ceo.槗();
				if (name == "conditionalFormatting")
				{
					this.栌.査(this.ceo);
					return;
				}
				this.ceo.櫖();
			}
		}

		/// <summary>
		/// Single-bit flags 0x1 to 0x100, plus the combined masks below.
		/// </summary>
		[Flags]
		internal enum nv : ushort
		{
			査 = 0x0,
			栌 = 0x1,
			栝 = 0x2,
			栮 = 0x4,
			栿 = 0x8,
			桐 = 0x10,
			桡 = 0x20,
			桲 = 0x40,
			梃 = 0x80,
			梔 = 0x100,
			/// <summary>
			/// 0x81 is 栌 | 梃; 0x60 is 桡 | 桲; 0x1F0 is 桐 through 梔; 0xF is the four lowest bits;
			/// 0xFFFF sets every bit.
			/// </summary>
			梥 = 0x81,
			梶 = 0x60,
			棇 = 0x1F0,
			棘 = 0xF,
			棩 = 0xFFFF
		}

		private enum nu : uint
		{
			査,
			栌,
			栝
		}
	}

	internal partial class nx
	{
		internal partial class ny
		{
			internal int cet;

			internal int ceu;

			internal int cev;

			internal bool cew;

			internal string[] cex;

			internal sg_炝.瀕[] cey;

			/// <summary>
			/// Bit field: type in bits 0-3, alert style in bits 4-6, bit 7 set by 栿(bool), bit 8
			/// read by 栿(), bit 9 inverted by 栌(), bits 18 and 19, and operator in bits 20-23.
			/// </summary>
			private uint cez;

			private string cfa;

			private string cfb;

			private string cfc;

			private string cfd;

			private sg_炝.濳 cfe;

			private sg_炝.濳 cff;

			private sg_欉 cfg;

			private sg_炌 cfh;

			private sg_炝.瀕 cfi;

			/// <summary>
			/// Starts with an empty area set sized by column limit 16383 and row limit 1048575,
			/// empty strings, and two empty formula holders.
			/// </summary>
			internal ny(sg_炌 A_0)
			{
				this.cfh = A_0;
				this.cfg = new sg_欉(16383, 1048575);
				this.cfa = (this.cfb = (this.cfc = (this.cfd = "")));
				this.cfe = new sg_炝.濳();
				this.cff = new sg_炝.濳();
			}

			/// <summary>
			/// The bit field starts at 786688 (0xC0100, bits 8, 18 and 19 set), and then type,
			/// style and operator are written into their own bits. The closing 棩 call sets bit 7
			/// when the validation is a list whose first formula is a 腈 value.
			/// </summary>
			internal ny(sg_炌 A_0, ValidationType A_1, ValidationAlertStyle A_2, ValidationOperator A_3, sg_炝.sw A_4, sg_炝.sw A_5) : this(A_0)
			{
				this.cez = 786688u;
				this.栌(A_1);
				this.栌(A_2);
				this.栌(A_3);
				sg_犛 context = A_0.浭();
				this.cfe.査(context, A_4);
				this.cff.査(context, A_5);
				this.棩();
			}

			/// <summary>
			/// Example: cez = 0x25 gives style (0x25 &gt;&gt; 4) &amp; 7 = 2 and type 0x25 &amp; 15
			/// = 5.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationAlertStyle 査()
			{
				return (ValidationAlertStyle)(this.cez >> 4 & 7u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栌(ValidationAlertStyle A_0)
			{
				// The mask 0xFFFFFF8F clears bits 4-6 before the new style is ORed in, so a value
				// above 7 would reach bit 7.
				this.cez = ((this.cez & 4294967183u) | (uint)((ushort)A_0 << 4));
			}

			/// <summary>
			/// True while bit 9 is clear; the setter below stores the inverse of its argument in
			/// that bit.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 栌()
			{
				return (this.cez & 512u) == 0u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 査(bool A_0)
			{
				if (!A_0)
				{
					this.cez |= 512u;
				}
				else
				{
					this.cez &= 4294966783u;
				}
				this.棺();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 栝()
			{
				return this.cfd;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 査(string A_0)
			{
				this.cfd = sg_略.査(A_0);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 栮()
			{
				return this.cfb;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栌(string A_0)
			{
				this.cfb = sg_略.査(A_0);
			}

			/// <summary>
			/// Text of the first formula at the given row and column, built with the editing flag
			/// false (see the formatter below).
			/// </summary>
			internal string 査(int A_0, int A_1)
			{
				return this.査(this.cfh.欉(), this.cfe.査(), A_0, A_1, false);
			}

			internal string 栌(int A_0, int A_1)
			{
				return this.査(this.cfh.欉(), this.cff.査(), A_0, A_1, false);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 栿()
			{
				return (this.cez & 256u) != 0u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栌(bool A_0)
			{
				if (A_0)
				{
					this.cez |= 256u;
					return;
				}
				this.cez &= 4294967039u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 桐()
			{
				return this.cfc;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栝(string A_0)
			{
				this.cfc = sg_略.査(A_0);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal string 桡()
			{
				return this.cfa;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栮(string A_0)
			{
				this.cfa = sg_略.査(A_0);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationOperator 桲()
			{
				// Operator is taken from bits 20-23. The setter's mask 0xFF0FFFFF clears those
				// bits before writing.
				return (ValidationOperator)(this.cez >> 20 & 15u);
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栌(ValidationOperator A_0)
			{
				this.cez = ((this.cez & 4279238655u) | (uint)((uint)A_0 << 20));
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sg_欉 梃()
			{
				return this.cfg;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 梔()
			{
				return (this.cez & 524288u) != 0u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栝(bool A_0)
			{
				if (A_0)
				{
					this.cez |= 524288u;
					return;
				}
				this.cez &= 4294443007u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 梥()
			{
				return (this.cez & 262144u) != 0u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栮(bool A_0)
			{
				if (A_0)
				{
					this.cez |= 262144u;
					return;
				}
				this.cez &= 4294705151u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void 栿(bool A_0)
			{
				if (A_0)
				{
					this.cez |= 128u;
					return;
				}
				this.cez &= 4294967167u;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ValidationType 梶()
			{
				return (ValidationType)(this.cez & 15u);
			}

			/// <summary>
			/// 棺 runs before and after the change, so the sheet is told both when a list validation
			/// stops being one and when one becomes a list.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal void 栌(ValidationType A_0)
			{
				this.棺();
				this.栝(A_0);
				this.棺();
			}

			/// <summary>
			/// Writes the low four bits only, with no notification; the mask 0xFFFFFFF0 keeps every
			/// other setting.
			/// </summary>
			internal void 栝(ValidationType A_0)
			{
				this.cez = ((this.cez & 4294967280u) | (uint)A_0);
			}

			/// <summary>
			/// nx removes a validation as soon as this turns false after an area change.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 棇()
			{
				return !this.cfg.査();
			}

			internal void 棘()
			{
				this.cev = 0;
			}

			/// <summary>
			/// The arguments come row first, but cfg takes the column first, so the pairs are
			/// swapped here and in the other area methods.
			/// </summary>
			internal void 査(int A_0, int A_1, int A_2, int A_3)
			{
				this.cfg.査(A_1, A_0, A_3, A_2);
				this.棺();
			}

			internal void 査(sg_炌.om A_0)
			{
				this.cfg.査(A_0);
				this.棺();
			}

			internal void 査(sg_炌.nx.ny A_0)
			{
				this.cfg.査(A_0.cfg);
				this.棺();
			}

			internal void 棩()
			{
				this.栿(this.梶() == ValidationType.List && this.cfe.査() is sg_炝.腈);
			}

			/// <summary>
			/// Every change to areas or type passes through here, so the sheet hears of changes
			/// that touch list validations only.
			/// </summary>
			internal void 棺()
			{
				if (this.梶() == ValidationType.List)
				{
					this.cfh.桲();
				}
			}

			internal void 栌(int A_0, int A_1, int A_2, int A_3)
			{
				this.cfg.栮(A_1, A_0, A_3, A_2);
				this.棺();
			}

			internal void 査(sg_欉 A_0)
			{
				this.cfg.桡(A_0);
				this.棺();
			}

			internal bool 栌(sg_炌.om A_0)
			{
				return this.cfg.栝(A_0);
			}

			internal bool 査(sg_瘱 A_0)
			{
				return this.cfg.栝(A_0);
			}

			internal bool 栝(int A_0, int A_1)
			{
				return this.cfg.査(A_1, A_0);
			}

			/// <summary>
			/// Copies settings from A_1. When a copier A_0 is given, each formula is rebuilt
			/// through it and its state is reset by 栝().楱() afterwards; otherwise the formula
			/// objects are shared. Areas are copied only when A_2 is true.
			/// </summary>
			internal void 査(sg_炝.潼 A_0, sg_炌.nx.ny A_1, bool A_2)
			{
				this.cez = A_1.cez;
				this.cfa = A_1.cfa;
				this.cfb = A_1.cfb;
				this.cfc = A_1.cfc;
				this.cfd = A_1.cfd;
				sg_犛 context = this.cfh.浭();
				sg_炝.sw formula = A_1.cfe.査();
				if (formula != null)
				{
					if (A_0 != null)
					{
						this.cfe.査(context, A_0.査(formula, 0, 0, 0, 0, sg_猁.栌, this.cfh, false));
						A_0.栝().楱();
					}
					else
					{
						this.cfe.査(context, formula);
					}
				}
				formula = A_1.cff.査();
				if (formula != null)
				{
					if (A_0 != null)
					{
						this.cff.査(context, A_0.査(formula, 0, 0, 0, 0, sg_猁.栌, this.cfh, false));
						A_0.栝().楱();
					}
					else
					{
						this.cff.査(context, formula);
					}
				}
				if (A_2)
				{
					this.cfg.栌(A_1.cfg);
				}
				this.棺();
			}

			/// <summary>
			/// The clone has the same settings and formulas but a fresh, empty area set; callers
			/// add areas to it themselves.
			/// </summary>
			internal sg_炌.nx.ny 椋()
			{
				sg_炌.nx.ny copy = new sg_炌.nx.ny(this.cfh);
				copy.cez = this.cez;
				copy.cfa = this.cfa;
				copy.cfb = this.cfb;
				copy.cfc = this.cfc;
				copy.cfd = this.cfd;
				sg_犛 context = this.cfh.浭();
				copy.cfe.査(context, this.cfe.査());
				copy.cff.査(context, this.cff.査());
				copy.棺();
				return copy;
			}

			/// <summary>
			/// Maps the part of A_0's areas inside the source rectangle into the target rectangle,
			/// with the same column-first swap and the grid limits 16383 and 1048575.
			/// </summary>
			internal void 査(sg_炌.nx.ny A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8)
			{
				this.cfg.査(A_0.cfg, A_2, A_1, A_4, A_3, A_6, A_5, A_8, A_7, 16383, 1048575);
				this.棺();
			}

			internal void 査(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
			{
				this.cfg = this.cfg.査(A_0, A_1, A_2, A_3, A_4, A_5);
				this.棺();
			}

			/// <summary>
			/// Compares bits, formulas (by reference) and strings but not areas. nx uses it to fold
			/// equal validations into one entry.
			/// </summary>
			internal bool 栌(sg_炌.nx.ny A_0)
			{
				return this.cez == A_0.cez && this.cfe.査() == A_0.cfe.査() && this.cff.査() == A_0.cff.査() && this.cfc.Equals(A_0.cfc) && this.cfa.Equals(A_0.cfa) && this.cfd.Equals(A_0.cfd) && this.cfb.Equals(A_0.cfb);
			}

			internal bool 査(ValidationType A_0, ValidationAlertStyle A_1, ValidationOperator A_2, sg_炝.sw A_3, sg_炝.sw A_4)
			{
				return this.梶() == A_0 && this.査() == A_1 && this.桲() == A_2 && this.cfe.査() == A_3 && this.cff.査() == A_4;
			}

			/// <summary>
			/// Updates formulas after a sheet change. If neither formula satisfies 榵, both are
			/// adjusted once and stored only if one changed, with an undo snapshot taken first.
			/// Otherwise the result can differ per cell, so the cells are walked in blocks of
			/// A_0.css rows. Any block whose adjusted formulas differ is cut out and moved into a
			/// clone.
			/// </summary>
			internal void 査(sg_炝.潫 A_0, ref sg_欉 A_1)
			{
				sg_炝.sw formula1 = this.cfe.査();
				sg_炝.sw formula2 = this.cff.査();
				sg_犛 context = this.cfh.浭();
				if (formula1 == null || !formula1.榵())
				{
					if (formula2 == null || !formula2.榵())
					{
						sg_炝.sw adjusted1 = this.査(formula1, A_0);
						sg_炝.sw adjusted2 = this.査(formula2, A_0);
						if (!(formula1 == adjusted1) || !(formula2 == adjusted2))
						{
							this.検();
							this.cfe.査(context, adjusted1);
							this.cff.査(context, adjusted2);
						}
						return;
					}
				}
				// Working copy of this validation's areas. A_1 is shared across the calls made by
				// nx's loop: the first call to need it creates it spanning 0,0 to 16383,1048575,
				// later calls pass it to remaining.栿 before walking, and each call ends by passing
				// remaining to A_1.桡.
				sg_欉 remaining = new sg_欉(16383, 1048575);
				remaining.栌(this.cfg);
				bool recorded = false;
				if (A_1 == null)
				{
					A_1 = new sg_欉(16383, 1048575);
					A_1.査(0, 0, 16383, 1048575);
				}
				else
				{
					remaining.栿(A_1);
				}
				sg_欉.ay iterator = new sg_欉.ay(remaining);
				sg_炌.nx validations = this.cfh.buu;
				while (iterator.査())
				{
					sg_瘱 area;
					iterator.査(out area);
					// Outer loop over the area's columns and inner loop over its rows, stepping by
					// css. Example: with css = 2, rows 3 to 7 give blocks starting at rows 3, 5
					// and 7.
					for (int i = area.栮(); i <= area.栿(); i++)
					{
						int num = area.梶();
						while (num <= area.棇())
						{
							// The first formula is adjusted with the rows left in the area from
							// num onward; the second with css.
							sg_炝.sw cellFormula1 = this.査(formula1, num, i, area.棇() - num + 1, A_0);
							sg_炝.sw cellFormula2 = this.査(formula2, num, i, A_0.css, A_0);
							if (!(cellFormula1 == formula1) || !(cellFormula2 == formula2))
							{
								// Only one undo snapshot is taken per call, however many blocks
								// change.
								if (!recorded)
								{
									this.検();
									recorded = true;
								}
								sg_炌.nx.ny copy = this.椋();
								copy.cfe.査(context, cellFormula1);
								copy.cff.査(context, cellFormula2);
								// The block is removed from this validation and handed to nx,
								// which merges the clone into an equal validation or appends it.
								// An appended clone is later visited by nx's own loop, because
								// that loop reads the count on every pass.
								this.栌(num, i, num + A_0.css - 1, i);
								validations.査(copy, num, i, A_0.css);
							}
							num += A_0.css;
						}
					}
				}
				A_1.桡(remaining);
			}

			/// <summary>
			/// Saves a copy of the current settings and areas to the undo history, when there is
			/// one, before a change is made.
			/// </summary>
			internal void 検()
			{
				sg_炌.om.pj history = this.cfh.coh.欚();
				if (history != null)
				{
					sg_炌.nx.ny copy = this.椋();
					copy.査(this);
					history.査(copy);
				}
			}

			/// <summary>
			/// A null formula passes through unchanged. The first overload adjusts at 0,0 with
			/// count 1; the second adjusts at the given row and column with the flag true.
			/// </summary>
			internal sg_炝.sw 査(sg_炝.sw A_0, sg_炝.潫 A_1)
			{
				if (A_0 != null)
				{
					A_0 = A_1.熜(this.cfh, 0, 0, 1, false, sg_猁.栌, A_0);
				}
				return A_0;
			}

			internal sg_炝.sw 査(sg_炝.sw A_0, int A_1, int A_2, int A_3, sg_炝.潫 A_4)
			{
				if (A_0 != null)
				{
					A_0 = A_4.熜(this.cfh, A_1, A_2, A_3, true, sg_猁.栌, A_0);
				}
				return A_0;
			}

			/// <summary>
			/// Renders a formula as text in the workbook's shared buffer ean, which is cleared
			/// first, so the result must be taken before the next call. A_4 true gives the editing
			/// form: list or custom strings quoted and A1 references. A_4 false gives display form:
			/// an '=' prefix on formulas and dates and times formatted.
			/// </summary>
			internal string 査(sg_疇 A_0, sg_炝.sw A_1, int A_2, int A_3, bool A_4)
			{
				sg_督 workbookSet = this.cfh.coh;
				workbookSet.ean.桐(0);
				if (A_1 != null)
				{
					ValidationType validationType = this.梶();
					switch (A_1.槆())
					{
					case sg_炝.濢.栌.概:
					{
						// A quoted list comes out as "a,b": index 0 holds the opening quote, which
						// is why the scan below starts at 1.
						bool flag = (validationType == ValidationType.List || validationType == ValidationType.Custom) && A_4;
						if (flag)
						{
							workbookSet.ean.栮('"');
						}
						sg_皆 text = ((sg_炝.腈)A_1).栝();
						workbookSet.ean.栌(ref text);
						if (validationType == ValidationType.List)
						{
							for (int i = 1; i < workbookSet.ean.桲(); i++)
							{
								char c = workbookSet.ean.栿(i);
								// '\0' separates list items and becomes ',' in the editing form,
								// or A_0's separator otherwise. An embedded quote gets a second
								// quote at the next position, and that position is skipped.
								if (c == '\0')
								{
									workbookSet.ean.査(i, A_4 ? ',' : A_0.栮());
								}
								else if (c == '"')
								{
									workbookSet.ean.栌(++i, '"');
								}
							}
						}
						if (flag)
						{
							workbookSet.ean.栮('"');
							return workbookSet.ean.ToString();
						}
						return workbookSet.ean.ToString();
					}
					case sg_炝.濢.栌.自:
					case sg_炝.濢.栌.原:
					{
						// A number is evaluated first. In display form a Date or Time validation
						// is formatted with the sheet's format entries 14 or 19; any other case
						// writes the number.
						double num = A_1.玚(ref workbookSet.eai.槗().dkn);
						if (!A_4)
						{
							switch (validationType)
							{
							case ValidationType.Date:
							{
								sg_皆 dateText;
								this.cfh.査(this.cfh.coj.樊().栌(14), num, out dateText);
								return dateText.ToString();
							}
							case ValidationType.Time:
							{
								sg_皆 timeText;
								this.cfh.査(this.cfh.coj.樊().栌(19), num, out timeText);
								return timeText.ToString();
							}
							}
						}
						workbookSet.ean.査(num, A_0);
						// Clearing A_1 keeps the formula rendering below from adding to the number
						// just written.
						A_1 = null;
						break;
					}
					default:
						if (!A_4)
						{
							workbookSet.ean.栮('=');
						}
						break;
					}
					if (A_1 != null)
					{
						ReferenceStyle style;
						if (A_4)
						{
							style = ReferenceStyle.A1;
						}
						else
						{
							style = workbookSet.榓();
						}
						workbookSet.eai.査(ref workbookSet.eai.槗().dkn, this.cfh, A_2, A_3, A_1, style, ref workbookSet.ean);
					}
					// An empty buffer and a null formula both give "".
					if (workbookSet.ean.桲() != 0)
					{
						return workbookSet.ean.ToString();
					}
				}
				return "";
			}

			internal void 栌(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
			{
				this.cfg = this.cfg.栌(A_0, A_1, A_2, A_3, A_4, A_5);
				this.棺();
			}

			/// <summary>
			/// False as soon as any area overlapping A_0 fails the sheet's check against this
			/// validation.
			/// </summary>
			internal bool 栌(sg_瘱 A_0)
			{
				sg_欉.ay iterator = new sg_欉.ay(this.cfg);
				while (iterator.査())
				{
					sg_瘱 area;
					iterator.査(out area);
					if (area.栮(A_0) && !this.cfh.査(area, this))
					{
						return false;
					}
				}
				return true;
			}

			internal bool 栝(int A_0, int A_1, int A_2, int A_3)
			{
				return this.cfg.栝(A_1, A_0, A_3, A_2);
			}

			internal bool 栝(sg_炌.om A_0)
			{
				return this.cfg.栿(A_0);
			}

			internal bool 栝(sg_瘱 A_0)
			{
				return this.cfg.栮(A_0);
			}

			internal bool 栮(sg_炌.om A_0)
			{
				return this.cfg.栮(A_0);
			}
		}

		/// <summary>
		/// Header values: ceq and cer are written as xWindow and yWindow, ces is the drop-down
		/// shape's index (-1 when there is none), 栿 caches that shape, 桐 counts the used entries of
		/// 桡, and 桲 is the owning sheet.
		/// </summary>
		private sg_炌.nx.oa cep;

		private int ceq;

		private int cer;

		private int ces;

		private sg_湬.dl 栿;

		private int 桐;

		private sg_炌.nx.ny[] 桡;

		private sg_炌 桲;

		internal nx(sg_炌 A_0)
		{
			this.桲 = A_0;
			this.cep = sg_炌.nx.oa.栝;
			this.ces = -1;
		}

		/// <summary>
		/// Resets each validation's cev counter.
		/// </summary>
		internal void 栌()
		{
			for (int i = 0; i < this.桐; i++)
			{
				this.桡[i].棘();
			}
		}

		/// <summary>
		/// Grows by about 1.7 times, with a floor of 3: an empty array gets 3 slots, 3 entries grow
		/// to 5, and 10 entries to 17.
		/// </summary>
		internal void 査(sg_炌.nx.ny A_0)
		{
			if (this.桡 == null || this.桐 == this.桡.Length)
			{
				sg_炌.nx.ny[] array = new sg_炌.nx.ny[System.Math.Max(3, this.桐 * 17 / 10)];
				if (this.桡 != null)
				{
					sg_沐.査(this.桡, array, this.桐);
				}
				this.桡 = array;
			}
			this.桡[this.桐++] = A_0;
		}

		/// <summary>
		/// Forgets the cached shape only when it is the one given.
		/// </summary>
		internal void 査(sg_湬.dl A_0)
		{
			if (this.栿 == A_0)
			{
				this.栿 = null;
			}
		}

		/// <summary>
		/// Accepts a shape only when its index matches ces and no shape is cached yet.
		/// </summary>
		internal bool 栌(sg_湬.dl A_0)
		{
			if (this.ces == A_0.橰() && this.栿 == null)
			{
				this.栿 = A_0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each bulk area operation below edits every validation and removes any left with no area.
		/// After a removal i is stepped back, so the entry shifted into slot i is visited next.
		/// </summary>
		internal void 査(int A_0, int A_1, int A_2, int A_3)
		{
			for (int i = 0; i < this.桐; i++)
			{
				sg_炌.nx.ny validation = this.桡[i];
				validation.栌(A_0, A_1, A_2, A_3);
				if (!validation.棇())
				{
					this.査(i);
					i--;
				}
			}
		}

		internal void 査(sg_欉 A_0)
		{
			for (int i = 0; i < this.桐; i++)
			{
				sg_炌.nx.ny validation = this.桡[i];
				validation.査(A_0);
				if (!validation.棇())
				{
					this.査(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Releases each validation from the end down through 椾 and leaves the count at zero.
		/// </summary>
		internal void 査(sg_炌 A_0)
		{
			while (this.桐 != 0)
			{
				this.桡[--this.桐].椾();
			}
		}

		/// <summary>
		/// Deep copy from another sheet's set. Each formula goes through one copier spanning the
		/// whole grid, and each area set is copied.
		/// </summary>
		internal void 査(sg_炌.nx A_0)
		{
			this.cep = A_0.cep;
			this.ceq = A_0.ceq;
			this.cer = A_0.cer;
			this.ces = A_0.ces;
			this.桡 = new sg_炌.nx.ny[A_0.桐];
			if (A_0.桐 != 0)
			{
				sg_瘱 wholeSheet = new sg_瘱(0, 0, 1048575, 16383);
				sg_炝.潼 copier = new sg_炝.潼(A_0.桲, this.桲, false, wholeSheet, wholeSheet, true, false);
				for (int i = 0; i < A_0.桐; i++)
				{
					this.桡[i] = new sg_炌.nx.ny(this.桲);
					this.桡[i].査(copier, A_0.桡[i], true);
					this.桐++;
				}
			}
		}

		/// <summary>
		/// Copies or moves the validations overlapping the source rectangle. When A_1 is this same
		/// set, each validation is edited in place. Otherwise a clone with no areas is appended and
		/// then given the mapped areas; the loop bound is fixed before the loop starts.
		/// </summary>
		internal void 査(sg_炝.潼 A_0, sg_炌.nx A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7, int A_8, int A_9)
		{
			int num = A_1.桐;
			if (num != 0)
			{
				if (A_0 == null)
				{
					A_0 = new sg_炝.潼(A_1.桲, this.桲, false, new sg_瘱(A_2, A_3, A_4, A_5), new sg_瘱(A_6, A_7, A_8, A_9), false, false);
				}
				for (int i = 0; i < num; i++)
				{
					sg_炌.nx.ny source = A_1.桡[i];
					if (source.栝(A_2, A_3, A_4, A_5))
					{
						sg_炌.nx.ny target = source;
						if (!(A_1 == this))
						{
							target = new sg_炌.nx.ny(this.桲);
							target.査(A_0, source, false);
							this.査(target);
						}
						target.査(source, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9);
					}
				}
			}
		}

		/// <summary>
		/// Releases the entry, shifts the later entries down one slot and clears the freed slot.
		/// </summary>
		internal void 査(int A_0)
		{
			this.桡[A_0].椾();
			if (A_0 + 1 < this.桐)
			{
				sg_沐.査(this.桡, A_0 + 1, this.桡, A_0, this.桐 - (A_0 + 1));
			}
			this.桡[--this.桐] = null;
		}

		internal void 査(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
		{
			for (int i = 0; i < this.桐; i++)
			{
				sg_炌.nx.ny validation = this.桡[i];
				validation.査(A_0, A_1, A_2, A_3, A_4, A_5);
				if (!validation.棇())
				{
					this.査(i);
					i--;
				}
			}
		}

		/// <summary>
		/// areas starts null and is shared by every validation's formula update, as described at
		/// ny's update method.
		/// </summary>
		internal void 査(sg_炝.潫 A_0)
		{
			sg_欉 areas = null;
			for (int i = 0; i < this.桐; i++)
			{
				sg_炌.nx.ny validation = this.桡[i];
				validation.査(A_0, ref areas);
				if (!validation.棇())
				{
					this.査(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Returns the first validation whose areas meet A_0, and A_1 tells whether its check
		/// passes. With no match it returns null and A_1 stays true.
		/// </summary>
		internal sg_炌.nx.ny 査(sg_炌.om A_0, out bool A_1)
		{
			A_1 = true;
			for (int i = 0; i < this.桐; i++)
			{
				sg_炌.nx.ny validation = this.桡[i];
				if (validation.栝(A_0))
				{
					A_1 = validation.栌(A_0);
					return validation;
				}
			}
			return null;
		}

		internal void 栌(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
		{
			for (int i = 0; i < this.桐; i++)
			{
				sg_炌.nx.ny validation = this.桡[i];
				validation.栌(A_0, A_1, A_2, A_3, A_4, A_5);
				if (!validation.棇())
				{
					this.査(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Checks every validation touching A_0 without stopping early; the result is false if any
		/// fails.
		/// </summary>
		internal bool 査(sg_炌.om A_0)
		{
			bool result = true;
			for (int i = 0; i < this.桐; i++)
			{
				sg_炌.nx.ny validation = this.桡[i];
				if (validation.栝(A_0) && !validation.栌(A_0))
				{
					result = false;
				}
			}
			return result;
		}

		internal void 査(sg_炌.nx.ny A_0, sg_炌.om A_1)
		{
			this.栌(A_0).査(A_1);
		}

		/// <summary>
		/// Adds A_3 cells down one column. Example: row 5, column 2, count 3 covers rows 5 to 7.
		/// </summary>
		internal void 査(sg_炌.nx.ny A_0, int A_1, int A_2, int A_3)
		{
			this.栌(A_0).査(A_1, A_2, A_1 + A_3 - 1, A_2);
		}

		/// <summary>
		/// Linear search for a validation with equal settings. On a match the argument is released
		/// and the existing one returned; otherwise the argument is appended. Callers must use the
		/// returned object.
		/// </summary>
		internal sg_炌.nx.ny 栌(sg_炌.nx.ny A_0)
		{
			int i = 0;
			while (true)
			{
				if (i == this.桐)
				{
					this.査(A_0);
					break;
				}
				sg_炌.nx.ny validation = this.桡[i];
				if (validation.栌(A_0))
				{
					A_0.椾();
					A_0 = validation;
					break;
				}
				i++;
			}
			return A_0;
		}

		/// <summary>
		/// Reads the header and sizes the array to the stored count. 栌(sg_烲) then fills slots
		/// without growing, so this must be read first.
		/// </summary>
		internal void 査(sg_烲 A_0)
		{
			if (A_0.楏().檴())
			{
				this.cep = (sg_炌.nx.oa)A_0.樊();
				this.ceq = A_0.槨();
				this.cer = A_0.槨();
				this.ces = A_0.槨();
				int num = A_0.槨();
				this.桡 = new sg_炌.nx.ny[num];
			}
		}

		/// <summary>
		/// When coh.檴() holds, two callbacks are registered, and 栿 is called on the reader only if
		/// no validations exist yet; otherwise 樬 is called on it.
		/// </summary>
		internal void 査(sg_殳 A_0, bool A_1)
		{
			sg_炌.nx.ob state = new sg_炌.nx.ob();
			state.cfl = A_0;
			state.cfm = this;
			state.栝 = A_1;
			if (this.桲.coh.檴())
			{
				state.cfl.査(new sg_渆(state.査));
				state.cfl.栝(new sg_渆(state.栌));
				if (this.桐 >= 1)
				{
					return;
				}
				state.cfl.栿();
				return;
			}
			else
			{
				state.cfl.樬();
			}
		}

		/// <summary>
		/// Nothing is written when the set is empty. The window attributes are written only if
		/// either is nonzero.
		/// </summary>
		internal void 査(sg_毄 A_0)
		{
			int num = this.桐;
			if (num != 0)
			{
				A_0.栌("dataValidations");
				if ((this.ceq | this.cer) != 0)
				{
					A_0.査("xWindow", this.ceq);
					A_0.査("yWindow", this.cer);
				}
				A_0.査("count", num);
				for (int i = 0; i < num; i++)
				{
					this.桡[i].査(A_0);
				}
				A_0.桲();
			}
		}

		/// <summary>
		/// Relies on the array sized by the header read.
		/// </summary>
		internal void 栌(sg_烲 A_0)
		{
			if (A_0.楏().檴())
			{
				sg_炌.nx.ny validation = new sg_炌.nx.ny(this.桲);
				validation.査(A_0);
				this.桡[this.桐++] = validation;
			}
		}

		/// <summary>
		/// Each incoming validation first claims its areas by removing them from all existing ones,
		/// which may drop emptied entries. It is then merged into an equal validation or appended,
		/// and 棺 is called.
		/// </summary>
		internal void 査(List<sg_炌.nx.ny> A_0)
		{
			int count = A_0.Count;
			for (int i = 0; i < count; i++)
			{
				sg_炌.nx.ny validation = A_0[i];
				this.査(validation.梃());
				sg_炌.nx.ny existing = this.栌(validation);
				if (existing != validation)
				{
					existing.査(validation);
				}
				existing.棺();
			}
		}

		internal void 査(sg_炌.om A_0, ref List<sg_炌.nx.ny> A_1)
		{
			for (int i = 0; i < this.桐; i++)
			{
				this.桡[i].査(A_0, ref A_1);
			}
		}

		/// <summary>
		/// Shows the drop-down button when the active cell lies in a list validation whose in-cell
		/// drop-down bit (bit 9) is clear. Otherwise it deletes the button when A_0 is true, or
		/// just hides it.
		/// </summary>
		internal void 査(bool A_0)
		{
			if (this.桐 != 0)
			{
				sg_炌.qd window = this.桲.bwf;
				IRange activeCell = window.ActiveCell;
				int row = activeCell.Row;
				int column = activeCell.Column;
				for (int i = 0; i < this.桐; i++)
				{
					sg_炌.nx.ny validation = this.桡[i];
					if (validation.栝(row, column) && validation.梶() == ValidationType.List && validation.栌())
					{
						this.査();
						double num = 19.0;
						this.栿.set_Height(num);
						double num2 = this.桲.梥(row);
						double num3 = window.RowToPoints(row);
						// The 19-point button is placed at the bottom of the row, but never higher
						// than the row top plus 1. Example: top 100 and height 15 give max(101,
						// 96) = 101; height 30 gives 111.
						this.栿.set_Top(System.Math.Max(num3 + 1.0, num3 + (num2 - num)));
						double num4 = 15.0;
						this.栿.set_Width(num4);
						// Placed 1 point to the right of the cell's right edge.
						this.栿.set_Left(window.ColumnToPoints(column + 1) + 1.0);
						sg_濑 dropDown = this.栿.梥();
						if (dropDown != null)
						{
							bool worksheetTable;
							dropDown.査(validation.査(row, column, out worksheetTable));
							dropDown.査(validation.cey);
							sg_督 workbookSet = this.桲.樽();
							dropDown.査(((IWorkbookSet)workbookSet).GetAddress(row, column, row, column, 0, 0, true, true, true, true, false, workbookSet.榓()), false);
							this.栿.楱((sg_璻)7);
						}
						this.栿.査(sg_湬.dl.ew.栌);
						return;
					}
				}
			}
			if (this.ces != -1)
			{
				if (this.栿 == null)
				{
					this.栿 = this.桲.汌().査(this.ces);
				}
				if (this.栿 != null)
				{
					if (A_0)
					{
						this.栿.Delete();
						this.栿 = null;
					}
					else
					{
						this.栿.set_Visible(false);
						this.栿.査(sg_湬.dl.ew.査);
					}
				}
				// Once the shape is gone, the index and the window values are reset together.
				if (this.栿 == null)
				{
					this.ces = -1;
					this.cer = (this.ceq = 0);
				}
			}
		}

		/// <summary>
		/// Returns the cached shape or looks it up by index. If the lookup fails, the stale index
		/// and window values are cleared.
		/// </summary>
		internal sg_湬.dl 栝()
		{
			if (this.栿 != null)
			{
				return this.栿;
			}
			if (this.ces != -1)
			{
				this.栿 = this.桲.汌().査(this.ces);
				if (this.栿 != null)
				{
					return this.栿;
				}
				this.ces = -1;
				this.cer = (this.ceq = 0);
			}
			return null;
		}

		/// <summary>
		/// Reuses the existing shape, or creates one and records its index in ces.
		/// </summary>
		private sg_湬.dl 査()
		{
			this.栝();
			if (this.栿 != null)
			{
				return this.栿;
			}
			this.栿 = this.桲.汌().査();
			this.ces = this.栿.橰();
			return this.栿;
		}

		/// <summary>
		/// For each area of A_0, validations meeting it are checked in order. When
		/// validation.査(area) is false, a failing 栌 returns false and the scan goes on to the next
		/// validation. When it is true, the sheet check decides, and the next area follows.
		/// </summary>
		internal bool 栌(sg_炌.om A_0)
		{
			int num = A_0.潫();
			for (int i = 0; i < num; i++)
			{
				sg_瘱 area = A_0.栝(i);
				for (int j = 0; j < this.桐; j++)
				{
					sg_炌.nx.ny validation = this.桡[j];
					if (validation.栝(area))
					{
						if (!validation.査(area))
						{
							if (!validation.栌(area))
							{
								return false;
							}
						}
						else
						{
							if (!this.桲.査(area, validation))
							{
								return false;
							}
							break;
						}
					}
				}
			}
			return true;
		}

		internal void 栝(sg_烲 A_0)
		{
			if (this.桐 != 0)
			{
				int num = 0;
				for (int i = 0; i < this.桐; i++)
				{
					// Counts 512-unit blocks for each validation, rounded up. Example: a size of
					// 1000 counts (1000 + 511) / 512 = 2.
					num += (this.桡[i].楏() + 512 - 1) / 512;
				}
				A_0.査(sg_烲.uw.檣);
				A_0.榵((int)this.cep);
				A_0.榓(this.ceq);
				A_0.榓(this.cer);
				A_0.榓(this.ces);
				A_0.榓(num);
				A_0.梥();
				for (int j = 0; j < this.桐; j++)
				{
					this.桡[j].栌(A_0);
				}
			}
		}

		/// <summary>
		/// Calls 楠 on each validation in order.
		/// </summary>
		internal void 栮()
		{
			for (int i = 0; i < this.桐; i++)
			{
				this.桡[i].楠();
			}
		}
	}
}
