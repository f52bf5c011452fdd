/*
 * Keeps the filter state of each column in a sheet's autofilter range and tests cells against it.
 * Nested kd holds one column: its offset bws inside the range bwp of the owning kc, its button
 * flags, its criteria object bwv and the object bww that 栝 fetches or creates and that 査() places
 * on the column's header cell. Criteria come from three places: the public IFilter criteria
 * setter, sg_殳 readers that pass a callback, and records from sg_烲 that kc sends to the column
 * whose index is stored in them. Each source replaces bwv, and most then call 梥 so that 渆 runs on
 * the new criteria. 梶 applies the criteria to the data rows, and kc writes the columns back
 * through both the sg_毄 and the sg_烲 writers.
 */
using SpreadsheetGear.Advanced.Cells;
using System;
using System.Collections.Generic;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
	internal partial class kc : SpreadsheetGear.IAutoFilter
	{
		internal partial class kd : SpreadsheetGear.IFilter
		{
			/// <summary>
			/// Empty array handed to the drop-down in 査() each time the header object is set up
			/// again.
			/// </summary>
			private static readonly string[] bwx = new string[0];
			/// <summary>
			/// Owning kc: its sheet bwo and range bwp give this column's absolute position.
			/// </summary>
			private sg_炌.kc bwr;
			/// <summary>
			/// Zero-based offset of this column from the left column of bwp (bwp.栮()), so offset 2
			/// in a range starting at column 3 is sheet column 5.
			/// </summary>
			private int bws;
			/// <summary>
			/// True while the button is hidden: 桐 returns its negation, 栌(dl) sets it from the
			/// object's visibility and 査(sg_毄) writes it as hiddenButton.
			/// </summary>
			private bool bwt;
			/// <summary>
			/// Written as showButton; starts true, and a false value alone is enough for 査(sg_毄) to
			/// write this column.
			/// </summary>
			private bool bwu;
			/// <summary>
			/// Criteria of the column; null means no filter, so On is false, Criteria1 and
			/// Criteria2 are null, Operator is And and every cell passes 査(int, int).
			/// </summary>
			private sg_炌.kc.kd.ke bwv;
			/// <summary>
			/// Header object for this column; 栝 fills it on demand, 栌(dl) takes one over and 査(dl)
			/// lets it go.
			/// </summary>
			private sg_湬.dl bww;
			/// <summary>
			/// Clears bww only if it is the same object as A_0, so letting go of an object this
			/// column does not hold changes nothing.
			/// </summary>
			internal void 査(sg_湬.dl A_0)
			{
				if (this.bww == A_0)
				{
					this.bww = null;
				}
			}
			/// <summary>
			/// Takes A_0 over only while no object is held, and hides the button when A_0 is not
			/// visible; returns false and changes nothing if one is already held.
			/// </summary>
			internal bool 栌(sg_湬.dl A_0)
			{
				bool result;
				if (this.bww == null)
				{
					this.bww = A_0;
					this.bwt = !A_0.get_Visible();
					result = true;
				}
				else
				{
					result = false;
				}
				return result;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal int 栮()
			{
				return this.bws;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal void 査(int A_0)
			{
				this.bws = A_0;
			}
			/// <summary>
			/// Returns bww, asking the sheet (bwo.汌().栌()) for a new one the first time and storing
			/// it, so later calls reuse it.
			/// </summary>
			private sg_湬.dl 栝()
			{
				sg_湬.dl result;
				if (this.bww != null)
				{
					result = this.bww;
				}
				else
				{
					this.bww = this.bwr.bwo.汌().栌();
					result = this.bww;
				}
				return result;
			}
			/// <summary>
			/// Every public getter calls this on the owner before it reads bwv.
			/// </summary>
			private void 栌()
			{
				this.bwr.栝();
			}
			internal void 栿()
			{
				this.査();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 桐()
			{
				return !this.bwt;
			}
			/// <summary>
			/// Makes sure bww exists and places it at the header row bwp.梶() and column bwp.栮() +
			/// bws. If it has a drop-down, the drop-down gets the empty list and 楱(7) runs on bww;
			/// then its visibility is set to the opposite of bwt.
			/// </summary>
			private void 査()
			{
				this.栝();
				this.bww.栌(this.bwr.bwp.梶(), this.bwr.bwp.栮() + this.bws);
				sg_濑 dropDown = this.bww.梥();
				if (dropDown != null)
				{
					dropDown.査(bwx);
					this.bww.楱((sg_璻)7);
				}
				this.bww.set_Visible(this.桐());
			}
			public object Criteria1
			{
				get
				{
					this.栌();
					object result;
					if (this.bwv == null)
					{
						result = null;
					}
					else
					{
						result = this.bwv.洺();
					}
					return result;
				}
			}
			public object Criteria2
			{
				get
				{
					this.栌();
					object result;
					if (this.bwv == null)
					{
						result = null;
					}
					else
					{
						result = this.bwv.涠();
					}
					return result;
				}
			}
			public bool On
			{
				get
				{
					this.栌();
					return this.bwv != null;
				}
			}
			/// <summary>
			/// Reports And when there are no criteria, the same value it reports for an And
			/// criterion.
			/// </summary>
			SpreadsheetGear.AutoFilterOperator SpreadsheetGear.IFilter.Operator
			{
				get
				{
					this.栌();
					SpreadsheetGear.AutoFilterOperator result;
					if (this.bwv == null)
					{
						result = SpreadsheetGear.AutoFilterOperator.And;
					}
					else
					{
						result = this.bwv.洩();
					}
					return result;
				}
			}
			/// <summary>
			/// New columns have no criteria and no header object, a visible button (bwt false) and
			/// showButton true, matching the defaults 査(sg_殳) starts from.
			/// </summary>
			internal kd(sg_炌.kc A_0, int A_1)
			{
				this.bwr = A_0;
				this.bwu = true;
				this.bws = A_1;
			}
			/// <summary>
			/// Copies button flags and criteria from A_0. The criteria are rebuilt by 洘(this) so
			/// the copy points at this column, then 渆 runs on them; bws and bww stay as they were.
			/// </summary>
			internal void 査(sg_炌.kc.kd A_0)
			{
				this.bwt = A_0.bwt;
				this.bwu = A_0.bwu;
				if (A_0.bwv != null)
				{
					this.bwv = A_0.bwv.洘(this);
					this.bwv.渆();
				}
			}
			/// <summary>
			/// Tells whether the cell at row A_0, column A_1 passes this column's criteria; with no
			/// criteria it always passes. The cell is read into the holder reached through
			/// sheet.浭(). When sheet.査 gives false, 涱 decides; otherwise the value kind picks 测, 淂
			/// or 淓, and any other kind goes to 淤 with 歍().
			/// </summary>
			internal bool 査(int A_0, int A_1)
			{
				bool result;
				if (this.bwv != null)
				{
					sg_炌 sheet = this.bwr.bwo;
					sg_炝.臲 cell = sheet.浭().槗().dkn.dna;
					if (sheet.査(A_0, A_1, cell, true))
					{
						switch (cell.棩())
						{
						case sg_炝.舔.栌:
							result = this.bwv.测(A_0, A_1, cell.ctw);
							return result;
						case sg_炝.舔.栝:
							result = this.bwv.淂(A_0, A_1, cell.ctx);
							return result;
						case sg_炝.舔.栮:
							result = this.bwv.淓(A_0, A_1, cell.ctv);
							return result;
						}
						result = this.bwv.淤(A_0, A_1, cell.歍());
					}
					else
					{
						result = this.bwv.涱(A_0, A_1);
					}
				}
				else
				{
					result = true;
				}
				return result;
			}
			/// <summary>
			/// Sets both button flags first, then lets A_0 drive the callback of an ls holding the
			/// reader and this column; the callback may set criteria, which 梥 then updates.
			/// </summary>
			internal void 査(sg_殳 A_0, bool A_1, bool A_2)
			{
				sg_炌.kc.kd.ls state = new sg_炌.kc.kd.ls();
				state.bza = A_0;
				state.栌 = this;
				this.bwt = A_1;
				this.bwu = A_2;
				state.bza.栝(new sg_渆(state.査));
				this.梥();
			}
			/// <summary>
			/// Needs bwv to be set; it hands the reader straight to the criteria.
			/// </summary>
			internal void 査(sg_烲 A_0)
			{
				this.bwv.浭(A_0);
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 桲()
			{
				return this.bwv != null && this.bwv.洇();
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal sg_炌.mq.nv 梃()
			{
				sg_炌.mq.nv result;
				if (this.bwv == null)
				{
					result = sg_炌.mq.nv.査;
				}
				else
				{
					result = this.bwv.淵();
				}
				return result;
			}
			[System.Runtime.CompilerServices.SpecialName]
			internal bool 梔()
			{
				return this.bwv != null && this.bwv.渹();
			}
			/// <summary>
			/// Needs bwv to be set: writes the hidden flag as 1 or 0, then the criteria's own data.
			/// kc calls it only after 桲 returned true.
			/// </summary>
			internal void 栌(sg_烲 A_0)
			{
				A_0.榓((this.bwt ? 1 : 0));
				this.bwv.涏(A_0);
			}
			/// <summary>
			/// A column with no criteria, a visible button and showButton true writes nothing at
			/// all. Any other column writes filterColumn with colId, hiddenButton and showButton,
			/// then the criteria's own part, then closes with 桲.
			/// </summary>
			internal void 査(sg_毄 A_0)
			{
				if (this.bwv != null || this.bwt || !this.bwu)
				{
					A_0.栌("filterColumn");
					A_0.査("colId", this.bws);
					A_0.栝("hiddenButton", this.bwt);
					A_0.栌("showButton", this.bwu);
					if (this.bwv != null)
					{
						this.bwv.浾(A_0);
					}
					A_0.桲();
				}
			}
			internal void 梥()
			{
				if (this.bwv != null)
				{
					this.bwv.渆();
				}
			}
			/// <summary>
			/// Clears the criteria after calling 渗 on them; only when A_0 is true is the header
			/// object deleted and dropped too.
			/// </summary>
			internal void 査(bool A_0)
			{
				if (this.bwv != null)
				{
					this.bwv.渗();
					this.bwv = null;
				}
				if (A_0 && this.bww != null)
				{
					this.bww.Delete();
					this.bww = null;
				}
			}
			/// <summary>
			/// Each of these five readers builds its criteria bound to this column, lets it read
			/// A_0, and only then stores it in bwv, replacing any earlier criteria.
			/// </summary>
			internal void 査(sg_殳 A_0)
			{
				sg_炌.kc.kd.kf top10 = new sg_炌.kc.kd.kf(this);
				top10.査(A_0);
				this.bwv = top10;
			}
			internal void 栌(sg_殳 A_0)
			{
				sg_炌.kc.kd.kq custom = new sg_炌.kc.kd.kq(this);
				custom.査(A_0);
				this.bwv = custom;
			}
			internal void 栝(sg_殳 A_0)
			{
				sg_炌.kc.kd.ln dynamicFilter = new sg_炌.kc.kd.ln(this);
				dynamicFilter.査(A_0);
				this.bwv = dynamicFilter;
			}
			internal void 栮(sg_殳 A_0)
			{
				sg_炌.kc.kd.ks colorFilter = new sg_炌.kc.kd.ks(this);
				colorFilter.査(A_0);
				this.bwv = colorFilter;
			}
			internal void 栿(sg_殳 A_0)
			{
				sg_炌.kc.kd.lp iconFilter = new sg_炌.kc.kd.lp(this);
				iconFilter.査(A_0);
				this.bwv = iconFilter;
			}
			/// <summary>
			/// Reads two fixed condition blocks first and their string bodies after them, in the
			/// order they occur in the record. If neither condition got a comparison other than
			/// kn.栌 (for example both empty, or both ki.栌), the values become a kj list: none if
			/// first is null, or first and, when present, second. Otherwise a kq gets both
			/// conditions and the negated A_1.
			/// </summary>
			internal void 査(sg_烲 A_0, bool A_1, bool A_2, bool A_3)
			{
				int firstLength;
				bool matchBlanks = false;
				sg_炌.kc.kd.kn firstOperator;
				sg_炝.瀕 first = 査(A_0, false, out firstLength, ref matchBlanks, out firstOperator, true);
				int secondLength;
				sg_炌.kc.kd.kn secondOperator;
				sg_炝.瀕 second = 査(A_0, false, out secondLength, ref matchBlanks, out secondOperator, true);
				査(A_0, first, firstLength);
				査(A_0, second, secondLength);
				sg_炌.kc.kd.ke criteria;
				if (firstOperator == sg_炌.kc.kd.kn.栌 && secondOperator == sg_炌.kc.kd.kn.栌)
				{
					List<sg_炝.瀕> values = null;
					if (first != null)
					{
						values = new System.Collections.Generic.List<sg_炝.瀕>();
						values.Add(first);
						if (second != null)
						{
							values.Add(second);
						}
					}
					criteria = new sg_炌.kc.kd.kj(this, matchBlanks, values, null);
				}
				else
				{
					criteria = new sg_炌.kc.kd.kq(this, !A_1, first, firstOperator, second, secondOperator);
				}
				this.bwv = criteria;
			}
			/// <summary>
			/// A length of zero reads nothing. A positive length only comes from the string case of
			/// the block reader, which always creates a value, so A_1 is not null here; the next
			/// byte picks how the text is read into ctx.
			/// </summary>
			private static void 査(sg_烲 A_0, sg_炝.瀕 A_1, int A_2)
			{
				if (A_2 > 0)
				{
					A_0.査(A_2, (int)A_0.榤(), ref A_1.ctx);
					A_1.欚();
				}
			}
			/// <summary>
			/// Reads one condition block: a value-type byte, a comparison byte, then data shaped by
			/// the type. A_2 gets a string length when there is one and stays 0 otherwise. A_3
			/// becomes true for a 桡 block read with A_5 false, and that block yields no value. A_4
			/// stays kn.栌 unless a value exists and its comparison is one of the five handled
			/// below.
			/// </summary>
			private static sg_炝.瀕 査(sg_烲 A_0, bool A_1, out int A_2, ref bool A_3, out sg_炌.kc.kd.kn A_4, bool A_5)
			{
				A_2 = 0;
				sg_炌.kc.kd.kh valueType = (sg_炌.kc.kd.kh)A_0.榤();
				sg_炌.kc.kd.ki comparison = (sg_炌.kc.kd.ki)A_0.榤();
				A_4 = sg_炌.kc.kd.kn.栌;
				sg_炝.瀕 value = null;
				switch (valueType)
				{
				case sg_炌.kc.kd.kh.査:
					A_0.楏(8);
					break;
				case sg_炌.kc.kd.kh.栌:
				{
					uint rawNumber = A_0.樛();
					A_0.楏(4);
					value = new sg_炝.瀕(false);
					value.栌(sg_烡.栝.査(rawNumber));
					break;
				}
				case sg_炌.kc.kd.kh.栝:
					value = new sg_炝.瀕(false);
					if (A_0.槆())
					{
						value.栌(A_0.dbg);
					}
					break;
				// A_1 moves the four skipped bytes from before the length byte to after the three
				// bytes that follow it.
				case sg_炌.kc.kd.kh.栮:
					if (!A_1)
					{
						A_0.楏(4);
					}
					A_2 = A_0.榤();
					value = new sg_炝.瀕(false);
					A_0.楏(1);
					A_0.楏(2);
					if (A_1)
					{
						A_0.楏(4);
					}
					break;
				case sg_炌.kc.kd.kh.栿:
				{
					// The first byte is either an error code or a boolean (non-zero is true),
					// depending on the flag byte after it.
					int code = A_0.榤();
					bool isError = A_0.榤() != 0;
					value = new sg_炝.瀕(false);
					A_0.楏(6);
					if (isError)
					{
						value.栮(sg_炌.査((sg_犽)code));
					}
					else
					{
						value.栮(code != 0);
					}
					break;
				}
				case sg_炌.kc.kd.kh.桐:
				case sg_炌.kc.kd.kh.桡:
				case sg_炌.kc.kd.kh.桲:
					// Without A_5 this block only marks that blanks should match and yields no
					// value; with A_5 it yields a value set by 櫸.
					if (valueType == sg_炌.kc.kd.kh.桡 && !A_5)
					{
						A_3 = true;
						A_0.楏(8);
						break;
					}
					value = new sg_炝.瀕(false);
					value.櫸();
					A_0.楏(8);
					break;
				default:
					A_0.痾();
					break;
				}
				if (value != null)
				{
					switch (comparison)
					{
					case sg_炌.kc.kd.ki.査:
						A_4 = sg_炌.kc.kd.kn.査;
						break;
					case sg_炌.kc.kd.ki.栝:
						A_4 = sg_炌.kc.kd.kn.栝;
						break;
					case sg_炌.kc.kd.ki.栿:
						A_4 = sg_炌.kc.kd.kn.栿;
						break;
					case sg_炌.kc.kd.ki.桐:
						A_4 = sg_炌.kc.kd.kn.桐;
						break;
					case sg_炌.kc.kd.ki.栮:
						A_4 = sg_炌.kc.kd.kn.栮;
						break;
					}
				}
				return value;
			}
			/// <summary>
			/// Writes nothing unless the value is a non-empty text. The flag written is 0 when
			/// ctx.栿() is true and 1 otherwise, and the same flag is then passed on with the text.
			/// </summary>
			private static void 査(sg_烲 A_0, sg_炝.瀕 A_1)
			{
				if (A_1.檴() == sg_炝.舔.栝 && A_1.ctx.桲() > 0)
				{
					int num = A_1.ctx.栿() ? 0 : 1;
					A_0.楱(num);
					A_0.査(ref A_1.ctx, A_1.ctx.桲(), num);
				}
			}
			/// <summary>
			/// Writes one condition block: a type byte and the comparison, then data for the value
			/// kind. A_3 puts the four pad bytes of a text block after its body, matching the A_1
			/// choice in the reader. The result is true only for uncompressed text, or for empty
			/// text compared with ki.栌 or ki.栿.
			/// </summary>
			private static bool 査(sg_烲 A_0, sg_炝.瀕 A_1, sg_炌.kc.kd.ki A_2, bool A_3)
			{
				switch (A_1.檣())
				{
				case sg_炝.舔.栌:
					A_0.楱(4);
					A_0.楱((int)A_2);
					((sg_烡)A_0).査(A_1.ctw);
					break;
				case sg_炝.舔.栝:
					if (A_1.ctx.桲() != 0)
					{
						A_0.楱(6);
						A_0.楱((int)A_2);
						if (!A_3)
						{
							A_0.槆(4);
						}
						// Text longer than 252 characters is written with length 252.
						A_0.楱(System.Math.Min(A_1.ctx.桲(), 252));
						bool compressed = A_0.楏().殢().栮(ref A_1.ctx);
						A_0.楱(compressed ? 0 : 1);
						A_0.槆(2);
						if (A_3)
						{
							A_0.槆(4);
						}
						return !compressed;
					}
					// Empty text picks 14 for ki.栿, 12 for ki.栌 and 10 for any other comparison.
					// For example ki.栌 writes 12 and 5242879, then returns true.
					A_0.楱((A_2 == sg_炌.kc.kd.ki.栿) ? 14 : ((A_2 == sg_炌.kc.kd.ki.栌) ? 12 : 10));
					A_0.楱((int)A_2);
					A_0.榓((A_2 == sg_炌.kc.kd.ki.栿) ? 0 : 5242879);
					A_0.槆(4);
					return A_2 == sg_炌.kc.kd.ki.栌 || A_2 == sg_炌.kc.kd.ki.栿;
				case sg_炝.舔.栮:
					A_0.楱(8);
					A_0.楱((int)A_2);
					A_0.楱(A_1.橰() ? 1 : 0);
					A_0.楱(0);
					A_0.槆(6);
					break;
				case sg_炝.舔.栿:
					A_0.楱(8);
					A_0.楱((int)A_2);
					A_0.楱((int)sg_炌.査(A_1.歍()));
					A_0.楱(1);
					A_0.槆(6);
					break;
				default:
					A_0.槆(10);
					break;
				}
				return false;
			}
			/// <summary>
			/// bwv gets whatever kj.査 returns, which need not be the kj made here.
			/// </summary>
			internal void 桐(sg_殳 A_0)
			{
				sg_炌.kc.kd.kj valuesFilter = new sg_炌.kc.kd.kj(this);
				this.bwv = valuesFilter.査(A_0);
			}
			/// <summary>
			/// Calls 浜 on the criteria, then has the sheet apply them from the row under the header
			/// down to the last row of bwp. A range of rows 4 to 10 covers rows 5 to 10; a range
			/// that is only header row 4 gives 5 &gt; 4 and nothing is applied.
			/// </summary>
			internal void 梶()
			{
				sg_炌.kc.kd.ke criteria = this.bwv;
				if (criteria != null)
				{
					criteria.浜();
					sg_炌.kc autoFilter = this.bwr;
					sg_炌 sheet = autoFilter.bwo;
					int lastRow = autoFilter.bwp.棇();
					int column = autoFilter.bwp.栮() + this.bws;
					int firstRow = autoFilter.bwp.梶() + 1;
					if (firstRow <= lastRow)
					{
						sheet.査(firstRow, column, lastRow, criteria);
					}
				}
			}
			/// <summary>
			/// Drops the criteria but keeps the header object.
			/// </summary>
			internal void 棇()
			{
				this.査(false);
			}
			/// <summary>
			/// Unlike the sg_殳 readers, this stores the criteria in bwv before they read their
			/// data.
			/// </summary>
			internal void 査(sg_烲 A_0, bool A_1, bool A_2)
			{
				this.bwt = A_2;
				sg_炌.kc.kd.ks colorFilter = new sg_炌.kc.kd.ks(this);
				this.bwv = colorFilter;
				colorFilter.査(A_0, A_1);
				this.梥();
			}
			/// <summary>
			/// Reads one follow-on record: the reader must report kind 桲 and the record must carry
			/// type 2175 with flags 1, else 痾 runs. Then comes a single condition, read with
			/// pad-after layout, followed by its string body.
			/// </summary>
			internal sg_炝.瀕 査(sg_烲 A_0, out sg_炌.kc.kd.kn A_1, ref bool A_2, bool A_3)
			{
				A_0.桡();
				if (A_0.査() != sg_烲.uw.桲)
				{
					A_0.痾();
				}
				ushort recordType = A_0.樊();
				int flags = A_0.樊();
				A_0.楏(8);
				if ((int)recordType != 2175 || flags != 1)
				{
					A_0.痾();
				}
				int length;
				sg_炝.瀕 value = 査(A_0, true, out length, ref A_2, out A_1, A_3);
				査(A_0, value, length);
				return value;
			}
			/// <summary>
			/// Same follow-on record check as above, then year, month, day, hour, minute and
			/// second, followed by a grouping code that must lie in 0 to 5.
			/// </summary>
			internal sg_炌.kc.kd.kj.kk 栝(sg_烲 A_0)
			{
				A_0.桡();
				if (A_0.査() != sg_烲.uw.桲)
				{
					A_0.痾();
				}
				ushort recordType = A_0.樊();
				int flags = A_0.樊();
				A_0.楏(8);
				if ((int)recordType != 2175 || flags != 1)
				{
					A_0.痾();
				}
				int year = A_0.樊();
				int month = A_0.樊();
				int day = A_0.槨();
				int hour = A_0.槗();
				int minute = A_0.槗();
				int second = A_0.槗();
				A_0.楏(6);
				sg_炌.kc.kd.kj.kl grouping = (sg_炌.kc.kd.kj.kl)A_0.槨();
				if ((int)grouping < 0 || (int)grouping > 5)
				{
					A_0.痾();
				}
				return new sg_炌.kc.kd.kj.kk(grouping, year, month, day, hour, minute, second);
			}
			/// <summary>
			/// A_2 value records and A_3 date-group records follow. A blank record yields no value
			/// but sets matchBlanks, so A_2 = 3 with one blank gives a list of 2 and matchBlanks
			/// true. A list stays null when its count is zero.
			/// </summary>
			internal void 査(sg_烲 A_0, bool A_1, int A_2, int A_3)
			{
				this.bwt = A_1;
				List<sg_炝.瀕> list = null;
				List<sg_炌.kc.kd.kj.kk> list2 = null;
				bool matchBlanks = false;
				if (A_2 != 0)
				{
					list = new System.Collections.Generic.List<sg_炝.瀕>(A_2);
					for (int i = 0; i < A_2; i++)
					{
						sg_炌.kc.kd.kn comparison;
						sg_炝.瀕 value = this.査(A_0, out comparison, ref matchBlanks, false);
						if (value != null)
						{
							list.Add(value);
						}
					}
				}
				if (A_3 != 0)
				{
					list2 = new System.Collections.Generic.List<sg_炌.kc.kd.kj.kk>();
					for (int j = 0; j < A_3; j++)
					{
						list2.Add(this.栝(A_0));
					}
				}
				sg_炌.kc.kd.kj valuesFilter = new sg_炌.kc.kd.kj(this, matchBlanks, list, list2);
				this.bwv = valuesFilter;
				this.梥();
			}
			/// <summary>
			/// Reads no value when A_2 is 0, one when it is 1 and two when it is larger; blanks are
			/// read as values here because A_5 is true.
			/// </summary>
			internal void 査(sg_烲 A_0, bool A_1, int A_2, SpreadsheetGear.DynamicFilterCriteria A_3)
			{
				this.bwt = A_1;
				bool flag = false;
				sg_炝.瀕 first = null;
				sg_炝.瀕 second = null;
				if (A_2 != 0)
				{
					sg_炌.kc.kd.kn comparison;
					first = this.査(A_0, out comparison, ref flag, true);
					if (A_2 > 1)
					{
						second = this.査(A_0, out comparison, ref flag, true);
					}
				}
				this.bwv = new sg_炌.kc.kd.ln(this, A_3, first, second);
			}
			internal void 査(bool A_0, bool A_1, int A_2, double A_3)
			{
				this.bwu = true;
				this.bwv = new sg_炌.kc.kd.kf(this, A_0, A_1, A_2, A_3);
				this.梥();
			}
			/// <summary>
			/// Criteria setter behind the public API; A_3 true means the button is visible. Each
			/// operator picks its criteria type, and any other operator throws.
			/// </summary>
			internal void 査(object A_0, SpreadsheetGear.AutoFilterOperator A_1, object A_2, bool A_3)
			{
				this.bwt = !A_3;
				switch (A_1)
				{
				case SpreadsheetGear.AutoFilterOperator.Top10Items:
					this.bwv = new sg_炌.kc.kd.kf(this, true, false, A_0);
					break;
				case SpreadsheetGear.AutoFilterOperator.Top10Percent:
					this.bwv = new sg_炌.kc.kd.kf(this, true, true, A_0);
					break;
				case SpreadsheetGear.AutoFilterOperator.Bottom10Items:
					this.bwv = new sg_炌.kc.kd.kf(this, false, false, A_0);
					break;
				case SpreadsheetGear.AutoFilterOperator.Bottom10Percent:
					this.bwv = new sg_炌.kc.kd.kf(this, false, true, A_0);
					break;
				case SpreadsheetGear.AutoFilterOperator.Dynamic:
				{
					// Any other value of A_0 sends the call to kc.栌 and leaves bwv as it was.
					if (A_0 is SpreadsheetGear.DynamicFilterCriteria)
					{
						SpreadsheetGear.DynamicFilterCriteria dynamicFilterCriteria = (SpreadsheetGear.DynamicFilterCriteria)A_0;
						this.bwv = new sg_炌.kc.kd.ln(this, dynamicFilterCriteria);
					}
					else
					{
						sg_炌.kc.栌();
					}
					break;
				}
				case SpreadsheetGear.AutoFilterOperator.And:
				case SpreadsheetGear.AutoFilterOperator.Or:
				case SpreadsheetGear.AutoFilterOperator.Custom:
				{
					string text = A_0 as string;
					string text2 = A_2 as string;
					// When neither argument is a string, bwv keeps its previous criteria.
					if (text != null || text2 != null)
					{
						this.bwv = new sg_炌.kc.kd.kq(this, A_1, text, text2);
					}
					break;
				}
				case SpreadsheetGear.AutoFilterOperator.Values:
				{
					// An argument of any other type becomes null through 'as'.
					object[] array = A_0 as object[];
					System.Collections.Generic.List<SpreadsheetGear.AutoFilterDateTimeGroupItem> list = A_2 as System.Collections.Generic.List<SpreadsheetGear.AutoFilterDateTimeGroupItem>;
					this.bwv = new sg_炌.kc.kd.kj(this, false, array, list);
					break;
				}
				case SpreadsheetGear.AutoFilterOperator.CellColor:
				case SpreadsheetGear.AutoFilterOperator.FontColor:
					if (A_0 is SpreadsheetGear.Color)
					{
						SpreadsheetGear.Color color = (SpreadsheetGear.Color)A_0;
						this.bwv = new sg_炌.kc.kd.ks(this, A_1, color);
					}
					else
					{
						if (!(A_0 is sg_楏))
						{
							throw new ArgumentException("Expected criteria1 to be SpreadsheetGear.Color.");
						}
						sg_楏 colorValue = (sg_楏)A_0;
						this.bwv = new sg_炌.kc.kd.ks(this, A_1, colorValue);
					}
					break;
				case SpreadsheetGear.AutoFilterOperator.AutomaticFontColor:
					this.bwv = new sg_炌.kc.kd.ks(this, A_1, SpreadsheetGear.SystemColors.WindowText);
					break;
				case SpreadsheetGear.AutoFilterOperator.NoFill:
					this.bwv = new sg_炌.kc.kd.ks(this, A_1, SpreadsheetGear.Colors.Transparent);
					break;
				case SpreadsheetGear.AutoFilterOperator.Icon:
				case SpreadsheetGear.AutoFilterOperator.NoIcon:
					if (A_0 == null || A_0 is sg_珍)
					{
						this.bwv = new sg_炌.kc.kd.lp(this, (sg_珍)A_0);
					}
					else
					{
						throw new ArgumentException("Expected criteria1 to be SpreadsheetGear.IIcon or null for no icon.");
					}
					break;
				default:
					throw new InvalidOperationException();
				}
				this.梥();
			}
		}
		/// <summary>
		/// Writes the binary form of the autofilter only while the left column is at most 255 and
		/// the header row plus one is at most 65535. Columns that would lie past 255 are skipped.
		/// </summary>
		internal void 査(sg_烲 A_0)
		{
			if (this.bwp.栮() <= 255 && this.bwp.梶() + 1 <= 65535)
			{
				// Despite its name, this holds the left column of the range, bwp.栮().
				int lastRow = this.bwp.栮();
				for (int i = 0; i < this.bwq.Count; i++)
				{
					if (lastRow + i > 255)
					{
						break;
					}
					sg_炌.kc.kd filter = this.bwq[i];
					// The 歍 record is written at most once, as soon as one active column reports
					// 梔.
					if (filter.On && filter.梔())
					{
						A_0.査(sg_烲.uw.歍);
						A_0.梥();
						break;
					}
				}
				A_0.査(sg_烲.uw.桐);
				// Column count clamped to 255: a range from column 2 to column 300 writes 255 - 2
				// + 1 = 254.
				int num = System.Math.Min(this.bwp.栿(), 255);
				A_0.榵(num - lastRow + 1);
				A_0.梥();
				for (int j = 0; j < this.bwq.Count; j++)
				{
					if (lastRow + j > 255)
					{
						break;
					}
					sg_炌.kc.kd filter2 = this.bwq[j];
					if (filter2.On && filter2.梔())
					{
						A_0.査(sg_烲.uw.栿);
						A_0.榵(j);
						filter2.査(A_0);
						A_0.梥();
						// Filters reporting 桲 also get a 桡 record: 2174 and 1, the range bounds
						// clamped to 65535 rows and 255 columns, the column index and then the
						// filter's own data.
						if (filter2.桲())
						{
							A_0.査(sg_烲.uw.桡);
							A_0.榵(2174);
							A_0.榵(1);
							A_0.榵(this.bwp.梶());
							A_0.榵(System.Math.Min(this.bwp.棇(), 65535));
							A_0.榵(this.bwp.栮());
							A_0.榵(System.Math.Min(this.bwp.栿(), 255));
							A_0.榵(j);
							filter2.栌(A_0);
							A_0.梥();
						}
					}
				}
			}
		}
		/// <summary>
		/// Reads one column record. The index must be below the column count, else 痾 runs. In the
		/// flag word, low two bits equal to 1 mean custom, 4 means top and 8 a hidden button. Bit
		/// 16 switches to the second layout, where 32 gives top, 64 is passed on and bits 7 and up
		/// hold the count.
		/// </summary>
		internal void 栌(sg_烲 A_0)
		{
			int num = A_0.樊();
			if (num >= this.bwq.Count)
			{
				A_0.痾();
			}
			sg_炌.kc.kd filter = this.bwq[num];
			int num2 = A_0.樊();
			bool custom = (num2 & 3) == 1;
			bool top = (num2 & 4) != 0;
			bool buttonHidden = (num2 & 8) != 0;
			if ((num2 & 16) != 0)
			{
				bool isTop = (num2 & 32) != 0;
				double topValue = double.NaN;
				byte dataType = A_0.榤();
				byte comparison = A_0.榤();
				// The value is kept only for data type 4 with comparison 6 when top or 3 when
				// bottom; otherwise NaN is passed on. Flags 1328 give bits 16 and 32 and count
				// (1328 & 65408) >> 7 = 10.
				if (A_0.槆() && (int)dataType == 4 && ((comparison == 6 && isTop) || (comparison == 3 && !(isTop))))
				{
					topValue = A_0.dbg;
				}
				filter.査(isTop, (num2 & 64) != 0, (65408 & num2) >> 7, topValue);
				A_0.楏(10);
				return;
			}
			filter.査(A_0, custom, top, buttonHidden);
		}
		/// <summary>
		/// Turns a dynamic filter code into the enum. Codes 3 to 7 and any code outside 1 to 39 run
		/// 痾 and fall back to AboveAverage.
		/// </summary>
		private static SpreadsheetGear.DynamicFilterCriteria 査(sg_烲 A_0, int A_1)
		{
			SpreadsheetGear.DynamicFilterCriteria result;
			switch (A_1)
			{
			case 1:
				result = SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
				break;
			case 2:
				result = SpreadsheetGear.DynamicFilterCriteria.BelowAverage;
				break;
			case 8:
				result = SpreadsheetGear.DynamicFilterCriteria.Tomorrow;
				break;
			case 9:
				result = SpreadsheetGear.DynamicFilterCriteria.Today;
				break;
			case 10:
				result = SpreadsheetGear.DynamicFilterCriteria.Yesterday;
				break;
			case 11:
				result = SpreadsheetGear.DynamicFilterCriteria.NextWeek;
				break;
			case 12:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisWeek;
				break;
			case 13:
				result = SpreadsheetGear.DynamicFilterCriteria.LastWeek;
				break;
			case 14:
				result = SpreadsheetGear.DynamicFilterCriteria.NextMonth;
				break;
			case 15:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisMonth;
				break;
			case 16:
				result = SpreadsheetGear.DynamicFilterCriteria.LastMonth;
				break;
			case 17:
				result = SpreadsheetGear.DynamicFilterCriteria.NextQuarter;
				break;
			case 18:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisQuarter;
				break;
			case 19:
				result = SpreadsheetGear.DynamicFilterCriteria.LastQuarter;
				break;
			case 20:
				result = SpreadsheetGear.DynamicFilterCriteria.NextYear;
				break;
			case 21:
				result = SpreadsheetGear.DynamicFilterCriteria.ThisYear;
				break;
			case 22:
				result = SpreadsheetGear.DynamicFilterCriteria.LastYear;
				break;
			case 23:
				result = SpreadsheetGear.DynamicFilterCriteria.YearToDate;
				break;
			case 24:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1;
				break;
			case 25:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2;
				break;
			case 26:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3;
				break;
			case 27:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4;
				break;
			case 28:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary;
				break;
			case 29:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary;
				break;
			case 30:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch;
				break;
			case 31:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril;
				break;
			case 32:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay;
				break;
			case 33:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune;
				break;
			case 34:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly;
				break;
			case 35:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust;
				break;
			case 36:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember;
				break;
			case 37:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober;
				break;
			case 38:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember;
				break;
			case 39:
				result = SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember;
				break;
			default:
				A_0.痾();
				result = SpreadsheetGear.DynamicFilterCriteria.AboveAverage;
				break;
			}
			return result;
		}
		/// <summary>
		/// Inverse of the mapping above; values it does not know become 1.
		/// </summary>
		private static int 査(SpreadsheetGear.DynamicFilterCriteria A_0)
		{
			int result;
			switch (A_0)
			{
			case SpreadsheetGear.DynamicFilterCriteria.AboveAverage:
				result = 1;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.BelowAverage:
				result = 2;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.Tomorrow:
				result = 8;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.Today:
				result = 9;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.Yesterday:
				result = 10;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.NextWeek:
				result = 11;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.ThisWeek:
				result = 12;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.LastWeek:
				result = 13;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.NextMonth:
				result = 14;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.ThisMonth:
				result = 15;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.LastMonth:
				result = 16;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.NextQuarter:
				result = 17;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.ThisQuarter:
				result = 18;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.LastQuarter:
				result = 19;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.NextYear:
				result = 20;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.ThisYear:
				result = 21;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.LastYear:
				result = 22;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.YearToDate:
				result = 23;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter1:
				result = 24;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter2:
				result = 25;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter3:
				result = 26;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodQuarter4:
				result = 27;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJanuary:
				result = 28;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodFebruary:
				result = 29;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMarch:
				result = 30;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodApril:
				result = 31;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodMay:
				result = 32;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJune:
				result = 33;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodJuly:
				result = 34;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodAugust:
				result = 35;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodSeptember:
				result = 36;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodOctober:
				result = 37;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodNovember:
				result = 38;
				break;
			case SpreadsheetGear.DynamicFilterCriteria.AllDatesInPeriodDecember:
				result = 39;
				break;
			default:
				result = 1;
				break;
			}
			return result;
		}
		/// <summary>
		/// Of these records only type 2174 with flags 1 is handled. The stored column index chooses
		/// the filter, and the evaluation type chooses the reader: 0 reads values or, with a
		/// non-zero dynamic code, a dynamic filter; 1 and 2 read colours with false and true; 3
		/// clears the criteria and skips 8 bytes.
		/// </summary>
		internal void 栝(sg_烲 A_0)
		{
			ushort recordType = A_0.樊();
			int flags = A_0.樊();
			A_0.樊();
			A_0.樊();
			A_0.樊();
			A_0.樊();
			if (recordType == 2174 && flags == 1)
			{
				int num = A_0.樊();
				sg_炌.kc.kd filter = this.bwq[num];
				bool buttonHidden = A_0.槨() != 0;
				int evalType = A_0.槨();
				int dynamicType = A_0.槨();
				int valueCount = A_0.槨();
				int dateGroupCount = A_0.槨();
				A_0.樊();
				A_0.楏(8);
				A_0.楏(16);
				switch (evalType)
				{
				case 0:
					if (dynamicType == 0)
					{
						filter.査(A_0, buttonHidden, valueCount, dateGroupCount);
						return;
					}
					filter.査(A_0, buttonHidden, valueCount, 査(A_0, dynamicType));
					return;
				case 1:
					filter.査(A_0, false, buttonHidden);
					return;
				case 2:
					filter.査(A_0, true, buttonHidden);
					return;
				case 3:
					filter.棇();
					A_0.楏(8);
					break;
				default:
					return;
				}
			}
		}
		/// <summary>
		/// Columns in the default state write nothing, so only changed columns show up inside
		/// autoFilter.
		/// </summary>
		internal void 査(sg_毄 A_0)
		{
			A_0.栌("autoFilter");
			A_0.査("ref", ref this.bwp);
			for (int i = 0; i < this.bwq.Count; i++)
			{
				this.bwq[i].査(A_0);
			}
			A_0.桲();
		}
		/// <summary>
		/// The callback records a column index, starting at -1, and two flags defaulting to false
		/// and true. An index outside 0 to bwp.桐() - 1 makes the reader run 栿; the index, hidden
		/// flag and showButton flag are then passed on to that column.
		/// </summary>
		internal void 査(sg_殳 A_0)
		{
			sg_炌.kc.lt state = new sg_炌.kc.lt();
			state.bzb = A_0;
			state.栌 = -1;
			state.栝 = false;
			state.栮 = true;
			state.bzb.査(new sg_渆(state.査));
			if (state.栌 < 0 || state.栌 >= this.bwp.桐())
			{
				state.bzb.栿();
			}
			this.bwq[state.栌].査(state.bzb, state.栝, state.栮);
		}
	}
}
