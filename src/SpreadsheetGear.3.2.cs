/*
 * Keeps a shape's position in two linked forms and converts between them only when asked. One form
 * is a from/to cell anchor: row and column indexes plus offsets stored at 12700 units per point.
 * The other is left, top, width and height in points. Validity flags say which form of each edge
 * is current: glh, gli, glj and glk cover left, top, width and height; gll, glm, gln and glo cover
 * the from row, from column, to row and to column. Getters rebuild a stale value from the valid
 * form. The owner's akm mode decides whether anchors are cell indexes or fractions of the parent
 * size, and the placement in gkw decides which form survives sheet changes.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class sg_팦 : sg_포 {
	internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍 {
		internal partial class ajg {
			/// <summary>
			/// Runs before top or height is read in cell mode. If the sheet's 삀() value no longer
			/// matches the stamp in glg, the points cached under the old stamp are dropped so the
			/// next read rebuilds them from the anchors.
			/// </summary>
			internal void 뽗()
			{
				if (this.빏() != sg_팦.akm.빏)
				{
					return;
				}
				if (this.glf.촁())
				{
					return;
				}
				sg_썀 result = this.glf.bwu;
				bool buj = result.buj;
				// buj is forced true while anchors and points are brought up to date, and the
				// earlier value is put back at the end.
				result.buj = true;
				switch (this.gkw)
				{
				// MoveAndSize: rows are authoritative, so both row anchors are computed before top
				// and height may be dropped.
				case sg_팦.eu.ajo.븹:
					if (!this.gli && !this.glk)
					{
						break;
					}
					{
						bool flag2 = this.glg != result.삀();
						this.븹(false);
						this.비(false);
						if (flag2)
						{
							this.glg = 0L;
							this.gli = (this.glk = false);
						}
						break;
					}
				// Move: from row and height are the kept values, so top and to row are the ones
				// that follow.
				case sg_팦.eu.ajo.빏:
					if (!this.gli && !this.gln)
					{
						break;
					}
					{
						bool flag2 = this.glg != result.삀();
						this.빚(false);
						this.비(false);
						if (flag2)
						{
							this.glg = 0L;
							this.gli = (this.gln = false);
						}
						break;
					}
				// Free placement: top and height stay in points, and on a stale stamp both row
				// anchors are dropped instead.
				default:
					if (!this.gll && !this.gln)
					{
						break;
					}
					{
						bool flag2 = this.glg != result.삀();
						this.빚(false);
						this.빏(false);
						if (flag2)
						{
							this.glg = 0L;
							this.gll = (this.gln = false);
						}
						break;
					}
				}
				result.buj = buj;
			}

			/// <summary>
			/// Builds a pixel rectangle relative to origin row A_2 and column A_3. A_4/A_5 get
			/// left/top, A_6/A_7 width/height and A_8/A_9 the clipped width/height. If A_1 rejects
			/// the spanned columns or rows, every size is zero and the result is false.
			/// </summary>
			internal bool 븹(sg_즽 A_0, sg_썀 A_1, int A_2, int A_3, out int A_4, out int A_5, out int A_6, out int A_7, out int A_8, out int A_9)
			{
				int obj;
				// The obj values keep only the cell-distance part, without the offset, for the
				// clipping below.
				A_4 = 비(A_0, A_1, A_3, this.gkz, this.뼫(), out obj);
				int obj2;
				A_5 = 븹(A_0, A_1, A_2, this.gkx, this.뽁(), out obj2);
				int obj3;
				A_6 = 비(A_0, A_1, A_3, this.gld, this.뼠(), out obj3) - A_4;
				int obj4;
				A_7 = 븹(A_0, A_1, A_2, this.glb, this.뼶(), out obj4) - A_5;
				bool flag = ((this.gkz == this.gld) ? A_1.빻((int)this.gkz) : A_1.빰((int)this.gkz, (int)this.gld));
				bool flag2 = ((this.gkx == this.glb) ? A_1.빥(this.gkx) : A_1.빥(this.gkx, this.glb));
				if (flag && flag2)
				{
					// With the 빏 bit of gkw clear, the size stops at the far edge of the to cell.
					// For example, width 120, obj3 100, A_1.빚 15 and left 5 give min(120, 110) =
					// 110.
					if ((this.gkw & sg_팦.eu.ajo.빏) == 0)
					{
						A_8 = Math.Max(Math.Min(A_6, obj3 + A_1.빚(A_0, (int)this.gld) - A_4), 0);
						A_9 = Math.Max(Math.Min(A_7, obj4 + A_1.븹(A_0, this.glb) - A_5), 0);
						if (A_6 > A_8)
						{
							A_6 = A_8;
						}
						if (A_7 > A_9)
						{
							A_7 = A_9;
						}
					}
					else
					{
						// Otherwise the size comes from the stored points, which 뺲 and 빚(true)
						// make current first.
						this.뺲();
						A_8 = (A_6 = A_0.비(this.glr));
						this.빚(true);
						A_9 = (A_7 = A_0.븹(this.gls));
					}
					return true;
				}
				A_6 = (A_7 = (A_8 = (A_9 = 0)));
				return false;
			}

			/// <summary>
			/// Returns the summed pixel widths of the columns between A_2 and A_3, negated when A_3
			/// lies before A_2, plus the offset A_4 converted by A_0.비. A_2=2 and A_3=5 sum columns
			/// 2 to 4.
			/// </summary>
			private static int 비(sg_즽 A_0, sg_썀 A_1, int A_2, int A_3, double A_4, out int A_5)
			{
				int num = 0;
				if (A_3 > A_2)
				{
					num = A_1.빏(A_0, A_2, A_3 - 1);
				}
				else if (A_3 < A_2)
				{
					num = -A_1.빏(A_0, A_3, A_2 - 1);
				}
				A_5 = num;
				return num + A_0.비(A_4);
			}

			/// <summary>
			/// Same as the column version, but for rows, using A_1.븹 and A_0.븹.
			/// </summary>
			private static int 븹(sg_즽 A_0, sg_썀 A_1, int A_2, int A_3, double A_4, out int A_5)
			{
				int num = 0;
				if (A_3 > A_2)
				{
					num = A_1.븹(A_0, A_2, A_3 - 1);
				}
				else if (A_3 < A_2)
				{
					num = -A_1.븹(A_0, A_3, A_2 - 1);
				}
				A_5 = num;
				return num + A_0.븹(A_4);
			}

			/// <summary>
			/// Turns an offset in 12700ths of a point into a fraction of cell size A_1 (points)
			/// scaled to A_2. An offset of 127000 in a 40-point cell at scale 1024 gives 10/40*1024
			/// = 256.
			/// </summary>
			private static int 븹(double A_0, double A_1, int A_2)
			{
				return (int)Math.Round(A_0 * 7.874015748031496E-05 / A_1 * (double)A_2);
			}

			/// <summary>
			/// Inverse of the conversion above: 256/1024*40*12700 = 127000.
			/// </summary>
			private static double 븹(int A_0, double A_1, int A_2)
			{
				return Math.Round((double)A_0 / (double)A_2 * A_1 * 12700.0);
			}

			/// <summary>
			/// Returns false when gkw is zero and both row anchors are current, or when gkw is
			/// nonzero and bwk exists and reports 뻓(); otherwise true.
			/// </summary>
			internal bool 뽌()
			{
				if ((short)this.gkw == 0)
				{
					if (this.gll && this.gln)
					{
						return false;
					}
				}
				else if (this.glf.bwk != null && this.glf.bwk.뻓())
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Prepares for a row (A_4) and/or column (A_5) change at row A_0 or column A_1. It
			/// freezes the form that should survive and invalidates the other, so the other is
			/// rebuilt after the change. With A_6 set and a pane from 섄(), the pane's cell is the
			/// reference instead.
			/// </summary>
			internal void 븹(int A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5, bool A_6)
			{
				bool flag = false;
				sg_푻 pane = ((!A_6) ? null : this.glf.섄());
				if (pane == null)
				{
					// A change below the to row leaves the shape alone, unless the to row is not
					// yet computed.
					if (A_4 && (!this.gln || A_0 <= this.glb))
					{
						flag = true;
					}
					if (A_5 && (!this.glo || A_1 <= this.gld))
					{
						flag = true;
					}
				}
				else if ((A_4 && A_0 <= pane.빚()) || (A_5 && A_1 <= pane.빰()))
				{
					flag = true;
				}
				if (!flag)
				{
					return;
				}
				sg_팦.eu.ajo ajo = this.gkw;
				if (pane == null)
				{
					sg_퐮 props = this.glf.쁟();
					// Props mode ane.빏 forces MoveAndSize handling whatever gkw holds.
					if (props != null && props.뺧() == sg_퐮.ane.빏)
					{
						ajo = sg_팦.eu.ajo.븹;
					}
				}
				else
				{
					// A shape that has a pane is handled as Move.
					ajo = sg_팦.eu.ajo.빏;
				}
				switch (ajo)
				{
				// MoveAndSize: anchors are made current and kept; top/height (rows) or left/width
				// (columns) are rebuilt later.
				case sg_팦.eu.ajo.븹:
					if (A_4)
					{
						this.븹(false);
						this.비(false);
						this.gli = (this.glk = false);
					}
					if (A_5)
					{
						this.뺆();
						this.빰();
						this.glh = (this.glj = false);
					}
					return;
				// Move: the from anchor and the size are kept, while the top-left points and the
				// to anchor are dropped.
				case sg_팦.eu.ajo.빏:
					if (A_4)
					{
						this.빚(false);
						this.비(false);
						this.gli = (this.gln = false);
					}
					if (A_5)
					{
						this.뺆();
						this.뺲();
						this.glh = (this.glo = false);
					}
					return;
				}
				// Free placement: points are kept and anchors dropped.
				if (A_4)
				{
					this.빚(false);
					this.빏(false);
					this.gll = (this.gln = false);
				}
				if (A_5)
				{
					this.뺽();
					this.뺲();
					this.glm = (this.glo = false);
				}
			}

			/// <summary>
			/// Applies a 쌟 range change that concerns this shape's sheet. When a pane exists, gkx
			/// and gkz move by as far as the pane cell moved, but only where sg_웆 accepts the new
			/// index.
			/// </summary>
			internal void 븹(sg_썋.쌉 A_0)
			{
				sg_읠 inRange;
				sg_푻 pane;
				sg_썋.쌟 change = A_0 as sg_썋.쌟;
				if (change != null && change.븹() == this.븹())
				{
					int fromRow;
					int fromColumn;
					if ((pane = this.glf.섄()) != null)
					{
						fromRow = pane.빚();
						fromColumn = pane.빰();
						inRange = new sg_읠(fromRow, fromColumn);
						if (change.븹(ref inRange))
						{
							int num = inRange.뺽() - fromRow;
							if (sg_웆.빏(this.gkx + num))
							{
								this.gkx += num;
							}
							int num2 = inRange.뼕() - fromColumn;
							if (sg_웆.빥(this.gkz + num2))
							{
								this.gkz = (short)(this.gkz + (short)num2);
							}
						}
						return;
					}
					// Free placement is not affected by the change.
					switch (this.gkw)
					{
					case sg_팦.eu.ajo.븹:
					{
						this.뺧();
						inRange = new sg_읠(this.gkx, this.gkz, this.glb, this.gld);
						// Takes effect only when the change actually alters the anchored range.
						if (change.븹(ref inRange, out var topClipped, out var leftClipped, out var bottomClipped, out var rightClipped) && !inRange.빚(this.gkx, this.gkz, this.glb, this.gld))
						{
							this.gkx = inRange.뺽();
							this.gkz = (short)inRange.뼕();
							this.glb = inRange.뺲();
							this.gld = (short)inRange.뼊();
							// A clipped edge was cut by the change, so its offset resets to 0. A
							// clipped bottom or right edge also moves one cell on, so the shape
							// ends at the start of the cell past the surviving range.
							if (topClipped)
							{
								this.gky = 0.0;
							}
							if (bottomClipped)
							{
								this.glb++;
								this.glc = 0.0;
							}
							if (leftClipped)
							{
								this.gla = 0.0;
							}
							if (rightClipped)
							{
								this.gld++;
								this.gle = 0.0;
							}
							if (topClipped || bottomClipped || leftClipped || rightClipped)
							{
								sg_썀.js.kn kn = this.glf.촌().섚().뾙();
								if (kn != null)
								{
									kn.븹(false);
								}
							}
							// Points are dropped so they are rebuilt from the new anchors.
							this.glh = (this.gli = (this.glj = (this.glk = false)));
							this.glf.섏();
						}
						break;
					}
					case sg_팦.eu.ajo.빏:
						// Width, height and anchors are made current before the from cell moves,
						// because the to anchor and top-left points are rebuilt from them
						// afterwards.
						this.뺲();
						this.빚(false);
						this.뺧();
						inRange = new sg_읠(this.gkx, this.gkz, this.gkx, this.gkz);
						if (change.븹(ref inRange) && !inRange.cbm.빏(this.gkx, this.gkz))
						{
							this.gkx = inRange.뺽();
							this.gkz = (short)inRange.뼕();
							this.glh = (this.gli = (this.gln = (this.glo = false)));
							this.glf.섏();
						}
						break;
					}
				}
			}

			/// <summary>
			/// Shifts the from row by A_0, clamped to 0..1048575, the xlsx row range; for example,
			/// row 3 shifted by -10 gives 0. Top and to row become stale.
			/// </summary>
			internal void 비(int A_0)
			{
				this.gkx += A_0;
				if (this.gkx < 0)
				{
					this.gkx = 0;
				}
				else if (this.gkx > 1048575)
				{
					this.gkx = 1048575;
				}
				this.gli = false;
				this.gln = false;
			}

			/// <summary>
			/// Shifts the from column, clamped to 0..16383; left and to column become stale.
			/// </summary>
			internal void 븹(int A_0)
			{
				int num = this.gkz + A_0;
				if (num < 0)
				{
					num = 0;
				}
				else if (num > 16383)
				{
					num = 16383;
				}
				this.gkz = (short)num;
				this.glh = false;
				this.glo = false;
			}

			/// <summary>
			/// Anchors the shape to exactly one cell: to = from + 1, zero offsets, anchors valid,
			/// points stale.
			/// </summary>
			internal void 븹(int A_0, int A_1)
			{
				this.gkx = A_0;
				this.glb = A_0 + 1;
				this.gkz = (short)A_1;
				this.gld = (short)(A_1 + 1);
				this.gky = (this.glc = (this.gla = (this.gle = 0.0)));
				this.glh = (this.gli = (this.glj = (this.glk = false)));
				this.gll = (this.gln = (this.glm = (this.glo = true)));
			}

			/// <summary>
			/// Offsets arrive in points and are stored ×12700.
			/// </summary>
			internal void 븹(short A_0, double A_1, int A_2, double A_3, short A_4, double A_5, int A_6, double A_7)
			{
				this.gkz = A_0;
				this.gla = A_1 * 12700.0;
				this.gkx = A_2;
				this.gky = A_3 * 12700.0;
				this.gld = A_4;
				this.gle = A_5 * 12700.0;
				this.glb = A_6;
				this.glc = A_7 * 12700.0;
				this.gll = (this.glm = (this.gln = (this.glo = true)));
				this.glh = (this.gli = (this.glj = (this.glk = false)));
			}

			/// <summary>
			/// Hands a bottom edge (top + height) to 빚().뺆.
			/// </summary>
			private void 빥(double A_0)
			{
				this.빚().뺆(A_0);
			}

			/// <summary>
			/// Reads xdr:clientData. Both flags start true and only the attribute callback changes
			/// them; the rest of the element is skipped.
			/// </summary>
			internal void 빏(sg_셆 A_0)
			{
				sg_팦.eu.ajg.ajh ajh = new sg_팦.eu.ajg.ajh();
				ajh.glt = A_0;
				ajh.비 = true;
				ajh.빏 = true;
				ajh.glt.빏(new SimpleCallback(ajh.븹));
				sg_퐮 obj = this.glf.쁟();
				if (obj != null)
				{
					obj.빏(ajh.비);
					obj.비(ajh.빏);
				}
				((XmlPartReader)ajh.glt).SkipElement();
			}

			internal void 비(XmlPartWriter A_0)
			{
				A_0.WriteStartElement("xdr", "clientData");
				sg_퐮 props = this.glf.쁟();
				if (props != null)
				{
					A_0.빏("fLocksWithSheet", props.빰());
					A_0.빏("fPrintsWithSheet", props.빚());
				}
				A_0.WriteEndElement();
			}

			/// <summary>
			/// A_1 true reads the from marker; false reads the to marker.
			/// </summary>
			internal void 븹(sg_셆 A_0, bool A_1)
			{
				if (A_1)
				{
					this.븹(A_0, ref this.gkx, ref this.gky, ref this.gll, ref this.gkz, ref this.gla, ref this.glm);
				}
				else
				{
					this.븹(A_0, ref this.glb, ref this.glc, ref this.gln, ref this.gld, ref this.gle, ref this.glo);
				}
			}

			/// <summary>
			/// -1 marks a row or column that was not seen; if either is missing, the reader's 뻴()
			/// is called before the values are stored. Offsets default to 0.
			/// </summary>
			private void 븹(sg_셆 A_0, ref int A_1, ref double A_2, ref bool A_3, ref short A_4, ref double A_5, ref bool A_6)
			{
				sg_팦.eu.ajg.aji aji = new sg_팦.eu.ajg.aji();
				aji.glu = A_0;
				aji.빚 = -1;
				aji.비 = -1;
				aji.빥 = 0.0;
				aji.빏 = 0.0;
				aji.glu.비(new SimpleCallback(aji.븹));
				if (aji.빚 == -1 || aji.비 == -1)
				{
					aji.glu.뻴();
				}
				A_2 = aji.빥;
				A_5 = aji.빏;
				A_1 = aji.빚;
				A_4 = aji.비;
				A_3 = (A_6 = true);
			}

			/// <summary>
			/// Anchors are made current first; A_1 chooses whether the marker element carries the
			/// xdr prefix.
			/// </summary>
			internal void 븹(XmlPartWriter A_0, bool A_1)
			{
				this.뺧();
				this.븹(A_0, "from", this.gkx, this.gky, this.gkz, this.gla, A_1);
				this.븹(A_0, "to", this.glb, this.glc, this.gld, this.gle, A_1);
			}

			private void 븹(XmlPartWriter A_0, string A_1, int A_2, double A_3, int A_4, double A_5, bool A_6)
			{
				if (A_6)
				{
					A_0.WriteStartElement("xdr", A_1);
				}
				else
				{
					A_0.WriteStartElement(A_1);
				}
				// Children are written as col, colOff, row, rowOff, the sequence the xdr marker
				// schema uses.
				A_0.WriteStartElement("xdr", "col");
				A_0.WriteNumber(A_4);
				A_0.WriteEndElement();
				A_0.WriteStartElement("xdr", "colOff");
				A_0.WriteNumber(A_5);
				A_0.WriteEndElement();
				A_0.WriteStartElement("xdr", "row");
				A_0.WriteNumber(A_2);
				A_0.WriteEndElement();
				A_0.WriteStartElement("xdr", "rowOff");
				A_0.WriteNumber(A_3);
				A_0.WriteEndElement();
				A_0.WriteEndElement();
			}

			/// <summary>
			/// Writes VML x:Anchor as eight comma-separated integers. In mode 0 each edge is a
			/// fraction of 뿅()/뾺() scaled to 4000, with zero in the offset slots; for example, left
			/// 50 on width 200 gives 1000. Otherwise it writes from col, pixel offset, row, pixel
			/// offset, then the same for to.
			/// </summary>
			internal void 븹(sg_섻 A_0)
			{
				this.뺧();
				sg_잗 a_ = sg_잗.dzn;
				sg_즽 metrics = A_0.빚();
				if ((int)this.빏() == 0)
				{
					for (int i = 0; i < 8; i++)
					{
						switch (i)
						{
						case 0:
							a_.뺧((this.뿅() > 0.0) ? ((int)((double)this.뻴() / this.뿅() * 4000.0)) : 0);
							break;
						case 1:
							a_.뺧(0);
							break;
						case 2:
							a_.뺧((this.뾺() > 0.0) ? ((int)((double)this.뻩() / this.뾺() * 4000.0)) : 0);
							break;
						case 3:
							a_.뺧(0);
							break;
						case 4:
							a_.뺧((this.뿅() > 0.0) ? ((int)((this.뻴() + this.뻞()) / this.뿅() * 4000.0)) : 0);
							break;
						case 5:
							a_.뺧(0);
							break;
						case 6:
							a_.뺧((this.뾺() > 0.0) ? ((int)((this.뻩() + this.뻓()) / this.뾺() * 4000.0)) : 0);
							break;
						case 7:
							a_.뺧(0);
							break;
						}
						if (i < 7)
						{
							a_.빰(", ");
						}
					}
				}
				else
				{
					for (int j = 0; j < 8; j++)
					{
						switch (j)
						{
						case 0:
							a_.뺧((int)this.gkz);
							break;
						case 1:
							a_.뺧(metrics.비(this.뼫()));
							break;
						case 2:
							a_.뺧(this.gkx);
							break;
						case 3:
							a_.뺧(metrics.븹(this.뽁()));
							break;
						case 4:
							a_.뺧((int)this.gld);
							break;
						case 5:
							a_.뺧(metrics.비(this.뼠()));
							break;
						case 6:
							a_.뺧(this.glb);
							break;
						case 7:
							a_.뺧(metrics.븹(this.뼶()));
							break;
						}
						if (j < 7)
						{
							a_.빰(", ");
						}
					}
				}
				// The element opens only after the text is built, then takes the text and closes.
				A_0.빚("x", "Anchor");
				A_0.비(ref a_);
				((XmlPartWriter)A_0).WriteEndElement();
			}

			/// <summary>
			/// Converts a stored offset from 12700ths back to points; the next three accessors do
			/// the same for the other offsets.
			/// </summary>
			[SpecialName]
			private double 뽁()
			{
				return this.gky * 7.874015748031496E-05;
			}

			[SpecialName]
			private double 뼶()
			{
				return this.glc * 7.874015748031496E-05;
			}

			[SpecialName]
			private double 뼫()
			{
				return this.gla * 7.874015748031496E-05;
			}

			[SpecialName]
			private double 뼠()
			{
				return this.gle * 7.874015748031496E-05;
			}

			internal ajg(sg_팦.eu A_0)
			{
				this.glf = A_0;
			}

			/// <summary>
			/// Only the points are given, so they are valid and the anchors are not.
			/// </summary>
			internal ajg(sg_팦.eu A_0, sg_팦.eu.ajo A_1, double A_2, double A_3, double A_4, double A_5)
			{
				this.glf = A_0;
				this.gkw = A_1;
				this.glp = A_2;
				this.glq = A_3;
				this.glr = A_4;
				this.gls = A_5;
				this.glh = (this.gli = (this.glj = (this.glk = true)));
			}

			/// <summary>
			/// Reads a binary anchor whose layout depends on the owner's akm mode; the result is
			/// normalized by 빥() at the end.
			/// </summary>
			internal ajg(sg_쌪.븹 A_0, sg_팦.eu A_1)
			{
				this.glf = A_1;
				sg_팦.akm akm = this.빏();
				switch (akm)
				{
				// Placement is in the low two bits, followed by four indexes with no offsets.
				case sg_팦.akm.븹:
					this.gkw = (sg_팦.eu.ajo)(A_0.빥() & 3);
					this.gkz = (short)A_0.빻();
					this.gkx = (short)A_0.빻();
					this.gld = (short)A_0.빻();
					this.glb = (short)A_0.빻();
					this.gll = (this.glm = (this.gln = (this.glo = true)));
					break;
				// Size-only form: free placement, with width and height converted by the sheet
				// metrics.
				case sg_팦.akm.비:
					this.gkw = sg_팦.eu.ajo.빚;
					this.glr = this.븹().삷().빏((int)A_0.빚());
					this.gls = this.븹().삷().비((int)A_0.빚());
					this.glh = (this.gli = (this.glj = (this.glk = true)));
					break;
				default:
				{
					// A stored ajo.비 is read back as ajo.빚.
					this.gkw = (sg_팦.eu.ajo)(A_0.빥() & 3);
					if (this.gkw == sg_팦.eu.ajo.비)
					{
						this.gkw = sg_팦.eu.ajo.빚;
					}
					sg_즽 metrics = this.븹().삷();
					this.gkz = (short)A_0.빥();
					int num = A_0.빥();
					this.gkx = A_0.빥();
					int num2 = A_0.빥();
					this.gld = (short)A_0.빥();
					int num3 = A_0.빥();
					this.glb = A_0.빥();
					int num4 = A_0.빥();
					// Orders rows as row*256 + offset (256ths of a row). If reversed, from and to
					// swap and offsets of 256 or more carry into whole rows: 300 becomes +1 row
					// with 44.
					if ((double)this.gkx * 256.0 + (double)num2 > (double)this.glb * 256.0 + (double)num4)
					{
						int num5 = this.gkx;
						this.gkx = this.glb;
						this.glb = num5;
						num5 = num2;
						num2 = num4;
						num4 = num5;
						if (num2 >= 256)
						{
							this.gkx += num2 / 256;
							num2 &= 0xFF;
						}
						if (num4 >= 256)
						{
							this.glb += num4 / 256;
							num4 &= 0xFF;
						}
					}
					// Same check for columns, where offsets are 1024ths of a column.
					if ((double)this.gkz * 1024.0 + (double)num > (double)this.gld * 1024.0 + (double)num3)
					{
						short num6 = this.gkz;
						this.gkz = this.gld;
						this.gld = num6;
						int num7 = num;
						num = num3;
						num3 = num7;
						if (num >= 1024)
						{
							this.gkz += (short)(num / 1024);
							num &= 0x3FF;
						}
						if (num3 >= 1024)
						{
							this.gld += (short)(num3 / 1024);
							num3 &= 0x3FF;
						}
					}
					// Fractional offsets become 12700ths using each cell's size.
					this.gla = sg_팦.eu.ajg.븹(num, this.븹().비(metrics, (int)this.gkz), 1024);
					this.gky = sg_팦.eu.ajg.븹(num2, this.븹().뻈(this.gkx), 256);
					this.gle = sg_팦.eu.ajg.븹(num3, this.븹().비(metrics, (int)this.gld), 1024);
					this.glc = sg_팦.eu.ajg.븹(num4, this.븹().뻈(this.glb), 256);
					this.gll = (this.glm = (this.gln = (this.glo = true)));
					break;
				}
				}
				this.빥();
			}

			[SpecialName]
			internal sg_팦.eu.ajo 뼕()
			{
				return this.gkw;
			}

			[SpecialName]
			internal void 븹(sg_팦.eu.ajo A_0)
			{
				this.gkw = A_0;
			}

			/// <summary>
			/// In cell mode, true only if the to row is below 65536 and the to column below 256,
			/// the xls grid; other modes always return true.
			/// </summary>
			[SpecialName]
			internal bool 뼊()
			{
				if (this.빏() == sg_팦.akm.빏)
				{
					this.뺧();
					return this.glb < 65536 && this.gld < 256;
				}
				return true;
			}

			[SpecialName]
			internal SpreadsheetGear.Shapes.Placement 뻿()
			{
				return this.gkw switch
				{
					sg_팦.eu.ajo.븹 => SpreadsheetGear.Shapes.Placement.MoveAndSize, 
					sg_팦.eu.ajo.빏 => SpreadsheetGear.Shapes.Placement.Move, 
					_ => SpreadsheetGear.Shapes.Placement.FreeFloating, 
				};
			}

			/// <summary>
			/// FreeFloating depends on the mode: akm.븹 stores ajo.빏 and akm.빏 stores ajo.빚; any
			/// other mode leaves gkw unchanged.
			/// </summary>
			[SpecialName]
			internal void 븹(SpreadsheetGear.Shapes.Placement A_0)
			{
				switch (A_0)
				{
				case SpreadsheetGear.Shapes.Placement.MoveAndSize:
					this.gkw = sg_팦.eu.ajo.븹;
					break;
				case SpreadsheetGear.Shapes.Placement.Move:
					this.gkw = sg_팦.eu.ajo.빏;
					break;
				case SpreadsheetGear.Shapes.Placement.FreeFloating:
					switch (this.빏())
					{
					case sg_팦.akm.븹:
						this.gkw = sg_팦.eu.ajo.빏;
						break;
					case sg_팦.akm.빏:
						this.gkw = sg_팦.eu.ajo.빚;
						break;
					}
					break;
				}
			}

			/// <summary>
			/// Each getter makes its value current first; the top and height getters also check the
			/// stamp via 뽗 and record a new one.
			/// </summary>
			[SpecialName]
			internal double 뻴()
			{
				this.뺽();
				return this.glp;
			}

			[SpecialName]
			internal double 뻩()
			{
				this.뽗();
				this.빏(true);
				return this.glq;
			}

			[SpecialName]
			internal double 뻞()
			{
				this.뺲();
				return this.glr;
			}

			[SpecialName]
			internal double 뻓()
			{
				this.뽗();
				this.빚(true);
				return this.gls;
			}

			/// <summary>
			/// When 비() holds, size is rebuilt from the anchors: width and height go stale and the
			/// to anchors are treated as valid.
			/// </summary>
			internal void 뻈()
			{
				if (this.비())
				{
					this.glj = (this.glk = false);
					this.gln = (this.glo = true);
				}
			}

			/// <summary>
			/// Copies every anchor, point and flag field to a new instance for owner A_0; glg is
			/// not among the copied fields.
			/// </summary>
			internal sg_팦.eu.ajg 븹(sg_팦.eu A_0)
			{
				return new sg_팦.eu.ajg(A_0)
				{
					gkw = this.gkw,
					gkx = this.gkx,
					gky = this.gky,
					glb = this.glb,
					glc = this.glc,
					gkz = this.gkz,
					gla = this.gla,
					gld = this.gld,
					gle = this.gle,
					gll = this.gll,
					glm = this.glm,
					gln = this.gln,
					glo = this.glo,
					glh = this.glh,
					gli = this.gli,
					glj = this.glj,
					glk = this.glk,
					glp = this.glp,
					glq = this.glq,
					glr = this.glr,
					gls = this.gls
				};
			}

			/// <summary>
			/// Reads pos: left and top become valid and the from anchors stale.
			/// </summary>
			internal void 비(sg_셆 A_0)
			{
				A_0.비(out var left, out var top, false);
				this.glp = left;
				this.glq = top;
				this.gll = (this.glm = false);
				this.glh = (this.gli = true);
			}

			/// <summary>
			/// Reads ext: width and height become valid and the to anchors stale.
			/// </summary>
			internal void 븹(sg_셆 A_0)
			{
				A_0.븹(out var width, out var height, false);
				this.glr = width;
				this.gls = height;
				this.gln = (this.glo = false);
				this.glj = (this.glk = true);
			}

			/// <summary>
			/// Points are written ×12700, rounded; each getter may recompute its value first.
			/// </summary>
			internal void 븹(XmlPartWriter A_0)
			{
				A_0.WriteStartElement("xdr", "pos");
				A_0.WriteTruncatedAttribute("x", Math.Round(this.뻴() * 12700.0));
				A_0.WriteTruncatedAttribute("y", Math.Round(this.뻩() * 12700.0));
				A_0.WriteEndElement();
				A_0.WriteStartElement("xdr", "ext");
				A_0.WriteTruncatedAttribute("cx", Math.Round(this.뻞() * 12700.0));
				A_0.WriteTruncatedAttribute("cy", Math.Round(this.뻓() * 12700.0));
				A_0.WriteEndElement();
			}

			/// <summary>
			/// Writes the binary record in the same per-mode layout the reading constructor
			/// expects.
			/// </summary>
			internal void 븹(sg_쌪.븹 A_0)
			{
				A_0.bnu(sg_쌪.빚.뻞, 0, 0);
				sg_즽 metrics = this.븹().삷();
				switch (this.빏())
				{
				case sg_팦.akm.븹:
				{
					this.뺧();
					A_0.빏((int)(ushort)(short)this.gkw);
					this.븹(out var marginX, out var marginY);
					// Margins widen the 4000 scale. With 뿅()=400 and marginX 10, num is 100 and
					// the scale 4200, so gla 0.5 is written as 2000.
					double num = ((this.뿅() > 0.0) ? ((double)marginX / this.뿅() * 4000.0) : 0.0);
					double num2 = ((this.뾺() > 0.0) ? ((double)marginY / this.뾺() * 4000.0) : 0.0);
					double num3 = 4000.0 + num * 2.0;
					double num4 = 4000.0 + num2 * 2.0;
					A_0.빚((int)((double)this.gla * num3 - num));
					A_0.빚((int)((double)this.gky * num4 - num2));
					A_0.빚((int)((double)this.gle * num3 - num));
					A_0.빚((int)((double)this.glc * num4 - num2));
					break;
				}
				case sg_팦.akm.비:
					A_0.bnu((uint)metrics.비(this.glr));
					A_0.bnu((uint)metrics.븹(this.gls));
					break;
				default:
				{
					this.뺧();
					sg_팦.eu.ajo ajo = this.gkw;
					// When the owner reports 촁() and bwk is in mode ane.빏, the placement is
					// written as ajo.비.
					if (this.glf.촁() && this.glf.bwk.뺧() == sg_퐮.ane.빏)
					{
						ajo = sg_팦.eu.ajo.비;
					}
					A_0.빏((int)(ushort)(short)ajo);
					A_0.빏((int)this.gkz);
					A_0.빏(sg_팦.eu.ajg.븹(this.gla, this.븹().비(metrics, (int)this.gkz), 1024));
					A_0.빏(this.gkx);
					A_0.빏(sg_팦.eu.ajg.븹(this.gky, this.븹().뻈(this.gkx), 256));
					A_0.빏((int)this.gld);
					A_0.빏(sg_팦.eu.ajg.븹(this.gle, this.븹().비(metrics, (int)this.gld), 1024));
					A_0.빏(this.glb);
					A_0.빏(sg_팦.eu.ajg.븹(this.glc, this.븹().뻈(this.glb), 256));
					break;
				}
				}
				A_0.뺑();
			}

			/// <summary>
			/// Sets all four point values and makes the anchors stale; this overload also passes
			/// the bottom edge to 빥.
			/// </summary>
			internal void 비(double A_0, double A_1, double A_2, double A_3)
			{
				this.빥(A_1 + A_3);
				this.glp = A_0;
				this.glq = A_1;
				this.glr = A_2;
				this.gls = A_3;
				this.glh = (this.gli = (this.glj = (this.glk = true)));
				this.gll = (this.glm = (this.gln = (this.glo = false)));
			}

			internal void 븹(double A_0, double A_1, double A_2, double A_3)
			{
				this.glp = A_0;
				this.glq = A_1;
				this.glr = A_2;
				this.gls = A_3;
				this.glh = (this.gli = (this.glj = (this.glk = true)));
				this.gll = (this.glm = (this.gln = (this.glo = false)));
			}

			/// <summary>
			/// Height is the to row's position plus its offset (capped at the row height) minus
			/// top; fractional mode uses glc*뾺() - top. A_0 records the current stamp.
			/// </summary>
			internal void 빚(bool A_0)
			{
				this.빻();
				if (this.glk)
				{
					return;
				}
				if (this.빏() == sg_팦.akm.븹)
				{
					this.빏(false);
					this.gls = (double)this.glc * this.뾺() - this.glq;
					this.glk = true;
					return;
				}
				double num = this.븹().섻().RowToPoints(this.glb) + Math.Min(this.븹().뻓(this.glb), this.뼶());
				if (!this.glk)
				{
					this.빏(false);
					this.gls = num - this.glq;
					this.glk = true;
					if (A_0)
					{
						this.glg = this.븹().삀();
					}
				}
			}

			/// <summary>
			/// Returns true only when height changed or was stale; the to row goes stale and the
			/// stamp resets.
			/// </summary>
			internal bool 빚(double A_0)
			{
				this.빏(false);
				this.빥(this.glq + A_0);
				bool result = false;
				if (!this.glk || this.gls != A_0)
				{
					this.gls = A_0;
					this.glk = true;
					this.gln = false;
					this.glg = 0L;
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Left comes from the from column's position plus its offset, capped at the column
			/// width; fractional mode uses gla*뿅().
			/// </summary>
			internal void 뺽()
			{
				if (this.glh)
				{
					return;
				}
				if (this.빏() == sg_팦.akm.븹)
				{
					this.glp = this.gla * this.뿅();
					this.glh = true;
					return;
				}
				double num = this.븹().섻().ColumnToPoints(this.gkz) + Math.Min(this.븹().빏(this.븹().섻().빥(), (int)this.gkz), this.뼫());
				if (!this.glh)
				{
					this.glp = num;
					this.glh = true;
				}
			}

			/// <summary>
			/// Width is made current first so the to column can be rebuilt from left + width; both
			/// column anchors go stale.
			/// </summary>
			internal bool 빏(double A_0)
			{
				bool result = false;
				this.뺲();
				if (!this.glh || this.glp != A_0)
				{
					this.glp = A_0;
					this.glh = true;
					this.glm = (this.glo = false);
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Top comes from the from row, mirroring the left computation.
			/// </summary>
			internal void 빏(bool A_0)
			{
				if (this.gli)
				{
					return;
				}
				if (this.빏() == sg_팦.akm.븹)
				{
					this.glq = this.gky * this.뾺();
					this.gli = true;
					return;
				}
				double num = this.븹().섻().RowToPoints(this.gkx) + Math.Min(this.븹().뻓(this.gkx), this.뽁());
				if (!this.gli)
				{
					this.glq = num;
					this.gli = true;
					if (A_0)
					{
						this.glg = this.븹().삀();
					}
				}
			}

			/// <summary>
			/// Height is made current first; both row anchors go stale and the stamp resets.
			/// </summary>
			internal bool 비(double A_0)
			{
				bool result = false;
				this.빚(false);
				this.빥(A_0 + this.gls);
				if (!this.gli || this.glq != A_0)
				{
					this.glq = A_0;
					this.gli = true;
					this.gll = (this.gln = false);
					this.glg = 0L;
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Width is the to column's edge minus left.
			/// </summary>
			internal void 뺲()
			{
				this.빻();
				if (this.glj)
				{
					return;
				}
				if (this.빏() == sg_팦.akm.븹)
				{
					this.뺽();
					this.glr = (double)this.gle * this.뿅() - this.glp;
					this.glj = true;
					return;
				}
				double num = this.븹().섻().ColumnToPoints(this.gld) + Math.Min(this.븹().빏(this.븹().섻().빥(), (int)this.gld), this.뼠());
				if (!this.glj)
				{
					this.뺽();
					this.glr = num - this.glp;
					this.glj = true;
				}
			}

			/// <summary>
			/// Only the to column goes stale; left is not touched.
			/// </summary>
			internal bool 븹(double A_0)
			{
				bool result = false;
				if (!this.glj || this.glr != A_0)
				{
					this.glr = A_0;
					this.glj = true;
					this.glo = false;
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Derives all four anchors from the points; each step returns at once if its anchor is
			/// already valid.
			/// </summary>
			internal void 뺧()
			{
				this.븹(true);
				this.비(true);
				this.뺆();
				this.빰();
			}

			private void 뺜()
			{
				this.비(true);
				this.뺆();
			}

			private void 뺑()
			{
				this.븹(true);
				this.빰();
			}

			/// <summary>
			/// PointsToRow gives a fractional row: 5.25 means row 5, with an offset of a quarter of
			/// its height ×12700. Fractional mode stores top/뾺(), never below 0.
			/// </summary>
			internal void 비(bool A_0)
			{
				if (!this.gll)
				{
					if (this.빏() == sg_팦.akm.븹)
					{
						this.gky = Math.Max(0.0, (this.뾺() > 0.0) ? (this.glq / this.뾺()) : 0.0);
					}
					else
					{
						double num = this.븹().섻().PointsToRow(this.glq);
						this.gkx = (int)num;
						this.gky = Math.Round((double)this.븹().뻓(this.gkx) * (num - (double)this.gkx) * 12700.0);
						if (A_0)
						{
							this.glg = this.븹().삀();
						}
					}
					this.gll = true;
				}
			}

			/// <summary>
			/// Same as the row derivation, for the from column using left.
			/// </summary>
			internal void 뺆()
			{
				if (!this.glm)
				{
					if (this.빏() == sg_팦.akm.븹)
					{
						this.gla = Math.Max(0.0, (this.뿅() > 0.0) ? (this.glp / this.뿅()) : 0.0);
					}
					else
					{
						double num = this.븹().섻().PointsToColumn(this.glp);
						this.gkz = (short)num;
						this.gla = Math.Round((double)this.븹().빏(this.븹().삷(), (int)this.gkz) * (num - (double)(int)this.gkz) * 12700.0);
					}
					this.glm = true;
				}
			}

			/// <summary>
			/// When 비() holds and size is stale, it fills in a default size: taken from the owner's
			/// metrics if 뻓(), otherwise 4 by 12. Each dimension then gets 쳠().빚().빏() added.
			/// </summary>
			private void 빻()
			{
				if (this.glj && this.glk)
				{
					return;
				}
				if (this.비())
				{
					sg_즽 metrics = this.븹().삷();
					sg_팱 owner = this.glf.빰();
					double num;
					double num2;
					if (owner.뻓())
					{
						metrics.븹(owner, 0.0, out num, out num2);
						num = metrics.빏((int)Math.Round(num + 0.5));
						num2 = metrics.비((int)Math.Round(num2 + 0.5));
					}
					else
					{
						num = 4.0;
						num2 = 12.0;
					}
					double a_ = this.glf.쳠().빚().빏();
					num += a_;
					num2 += a_;
					this.glr = num;
					this.gls = num2;
					this.glj = (this.glk = true);
					this.glo = (this.gln = false);
				}
			}

			/// <summary>
			/// The to row comes from top + height; in fractional mode it is capped at 1.
			/// </summary>
			private void 븹(bool A_0)
			{
				this.빻();
				if (!this.gln)
				{
					this.빏(false);
					if (this.빏() == sg_팦.akm.븹)
					{
						this.glc = ((this.뾺() > 0.0) ? Math.Min(1.0, (this.glq + this.gls) / this.뾺()) : 0.0);
					}
					else
					{
						double num = this.븹().섻().PointsToRow(this.glq + this.gls);
						this.glb = (int)num;
						this.glc = Math.Round((double)this.븹().뻓(this.glb) * (num - (double)this.glb) * 12700.0);
						if (A_0)
						{
							this.glg = this.븹().삀();
						}
					}
					this.gln = true;
				}
			}

			/// <summary>
			/// The to column comes from left + width; in fractional mode it is capped at 1.
			/// </summary>
			private void 빰()
			{
				this.빻();
				if (!this.glo)
				{
					this.뺽();
					if (this.빏() == sg_팦.akm.븹)
					{
						this.gle = ((this.뿅() > 0.0) ? Math.Min(1.0, (this.glp + this.glr) / this.뿅()) : 0.0);
					}
					else
					{
						double num = this.븹().섻().PointsToColumn(this.glp + this.glr);
						this.gld = (short)num;
						this.gle = Math.Round((double)this.븹().빏(this.븹().삷(), (int)this.gld) * (num - (double)(int)this.gld) * 12700.0);
					}
					this.glo = true;
				}
			}

			/// <summary>
			/// Once every anchor is valid, fractional values are clamped to 0..1 and swapped so
			/// start ≤ end. Cell anchors swap from and to when rows, or equal rows with a larger
			/// offset, are reversed; columns are handled the same way.
			/// </summary>
			internal void 빥()
			{
				this.뻈();
				if (!this.glm || !this.glo || !this.gll || !this.gln)
				{
					return;
				}
				switch (this.빏())
				{
				case sg_팦.akm.븹:
					this.gla = Math.Max(0.0, Math.Min(1.0, this.gla));
					this.gky = Math.Max(0.0, Math.Min(1.0, this.gky));
					this.gle = Math.Max(0.0, Math.Min(1.0, this.gle));
					this.glc = Math.Max(0.0, Math.Min(1.0, this.glc));
					if (this.gky > this.glc)
					{
						double num = this.gky;
						this.gky = this.glc;
						this.glc = num;
					}
					if (this.gla > this.gle)
					{
						double num = this.gla;
						this.gla = this.gle;
						this.gle = num;
					}
					break;
				case sg_팦.akm.빏:
					if (this.gkx > this.glb || (this.gkx == this.glb && this.gky > this.glc))
					{
						int gkx = this.gkx;
						this.gkx = this.glb;
						this.glb = gkx;
						double gky = this.gky;
						this.gky = this.glc;
						this.glc = gky;
					}
					if (this.gkz > this.gld || (this.gkz == this.gld && this.gla > this.gle))
					{
						short gkz = this.gkz;
						this.gkz = this.gld;
						this.gld = gkz;
						double gla = this.gla;
						this.gla = this.gle;
						this.gle = gla;
					}
					break;
				}
			}

			/// <summary>
			/// These accessors forward to the owner: the object 뿛(), the akm mode, the 뺧() flag and
			/// the sheet 촌().
			/// </summary>
			[SpecialName]
			private sg_팦.eu.ev.ew 빚()
			{
				return this.glf.뿛();
			}

			[SpecialName]
			private sg_팦.akm 빏()
			{
				return this.glf.뿅();
			}

			[SpecialName]
			private bool 비()
			{
				return this.glf.뺧();
			}

			[SpecialName]
			private sg_썀 븹()
			{
				return this.glf.촌();
			}
		}
	}
}
