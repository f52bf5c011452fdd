/*
 * Turns formula text into a stack of parse nodes, one token at a time. The entry method binds the
 * text, sheet, base cell and options onto the struct, then reads one operand with 킢. It then
 * parses the expression with 핌, which relies on 욇 (called here but not defined) to alternate 펾 for
 * operands and 텩 for operators. Nodes are pushed into the array ᝨ at index egv. The class fields
 * egk, egr, egl and egj are saved and restored around each function argument and bracketed group.
 */
using sg_桀;

internal sealed partial class sg_羒 : ka
{
	internal partial struct zb
	{
		internal bool 킢()
		{
			// ehg holds whatever 툰 returns at the cursor; 텩 later spends it one at a time as
			// intersection operators, and 툰/틷/펾 pass it to 쓹 or 엀.
			this.ehg = this.ehf.툰();
			this.ehb = -1;
			// A leading '+' is consumed here; if the text after it is not a number, the cursor is
			// rewound to plusPosition and a unary-plus token is returned instead.
			bool hasPlus = this.ehf.읎('+');
			int plusPosition = this.ehf.쯸();
			// Identifier and number scanning is tried only when 툰 returned zero and the next
			// character is not '-'; otherwise the punctuation switch below decides.
			if (this.ehf.툰() == 0 && this.ehf.쩪() != '-')
			{
				int start = this.ehf.쯸();
				if (this.쓹())
				{
					int end = this.ehf.쯸();
					if (!hasPlus)
					{
						if (this.egw != sg_桀.徳.쓹.qTj)
						{
							// A name followed by '(' is a call: each branch resolves the callee,
							// and an unknown callee falls back to eeh before the token becomes the
							// call token ᰒ.
							if (this.ehf.읎('('))
							{
								if (this.egw == sg_桀.徳.쓹.shI)
								{
									if (this.엀())
									{
										return true;
									}
									if (this.ehc.쐲() || !this.쐲(true))
									{
										return false;
									}
								}
								else if (this.egw == sg_桀.徳.쓹.ᶠ)
								{
									// Here the scanned span from start to end becomes the callee
									// text, because a cell-like token followed by '(' is read as a
									// function name.
									this.ehc.욇 = new sg_굯(ref this.ehf, start, end);
									if (this.엀())
									{
										return true;
									}
									return false;
								}
								else if (this.egw == sg_桀.徳.쓹.hԶ)
								{
									if (!this.쐲(true))
									{
										return false;
									}
								}
								else
								{
									return false;
								}
								this.egu = this.쩪().쐲(ref this.ehc.욇, sg_羒.efc);
								if (this.egu == null)
								{
									this.egu = sg_羒.eeh;
								}
								this.egw = sg_桀.徳.쓹.ᰒ;
							}
							else if (this.ehc.쓹())
							{
								// A bare identifier that converts into egy yields the ᠯ token; the
								// same path in 툰 stores egy through cell.욇.
								if (this.ehc.욇.쐲(out this.egy))
								{
									this.egw = sg_桀.徳.쓹.ᠯ;
									return true;
								}
								// A scanned identifier followed by what 쿛 and 텩 accept is reported
								// as a #REF! error literal instead of a reference.
								if (this.쿛() && this.ehf.텩())
								{
									this.egw = sg_桀.徳.쓹.ᝨ;
									this.egq = SpreadsheetGear.ValueError.Ref;
									return true;
								}
							}
						}
						return true;
					}
				}
				else if (this.ehf.쐲(ref this.egz))
				{
					this.egw = sg_桀.徳.쓹.ᦽ;
					// The number is exact in ushort range only if the round trip keeps it. For
					// example, 3 gives shL, while 3.5 or 70000 give ᦽ.
					if ((double)((ushort)this.egz) == this.egz)
					{
						this.egw = sg_桀.徳.쓹.shL;
					}
					return true;
				}
			}
			if (hasPlus)
			{
				this.ehf.엀(plusPosition);
				this.ehb = 1;
				this.egw = sg_桀.徳.쓹.툰;
				return true;
			}
			// Reached when nothing was scanned or the scan gave no token; a single punctuation
			// character is classified here.
			char c = this.ehf.쩪();
			switch (c)
			{
			case '-':
				this.ehf.힡();
				this.ehb = 1;
				this.egw = sg_桀.徳.쓹.틷;
				return true;
			case '{':
				this.ehf.힡();
				this.egw = sg_桀.徳.쓹.䴋;
				return true;
			case '}':
				this.ehf.힡();
				this.egw = sg_桀.徳.쓹.쐵;
				return true;
			case '"':
				return this.쐲();
			case '#':
				if (this.ehf.쐲(out this.egq))
				{
					this.egw = sg_桀.徳.쓹.ᝨ;
					return true;
				}
				return false;
			case '(':
				this.ehf.힡();
				this.egw = sg_桀.徳.쓹.䭽;
				return true;
			case ')':
				this.ehf.힡();
				this.egw = sg_桀.徳.쓹.䱄;
				return true;
			case '[':
				if (this.쿛() && this.ehf.텩())
				{
					this.egw = sg_桀.徳.쓹.ᝨ;
					this.egq = SpreadsheetGear.ValueError.Ref;
					return true;
				}
				return false;
			default:
				// The locale's two separators from 죜() are compared at run time, so they cannot be
				// case labels.
				if (c == this.ehf.죜().욇())
				{
					this.ehf.힡();
					this.egw = sg_桀.徳.쓹.亙;
					return true;
				}
				if (c == this.ehf.죜().쬱())
				{
					this.ehf.힡();
					this.egw = sg_桀.徳.쓹.你;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Reads the token after an operand and stores its precedence in ehb, where a smaller value
		/// binds tighter: ':' 0, '%' 1, '^' 3, '*' '/' 4, '+' '-' 5, '&amp;' 6, comparisons 7.
		/// </summary>
		internal bool 텩()
		{
			this.ehg = this.ehf.툰();
			this.ehb = -1;
			// When no operator follows, egw stays at the end token 쐲. That is also what a '\0'
			// terminator returns.
			this.egw = sg_桀.徳.쓹.쐲;
			char c = this.ehf.쩪();
			if (c == '\0')
			{
				return true;
			}
			switch (c)
			{
			// The one-character '<' is upgraded to "<=" or "<>" by peeking at the next character.
			case '<':
				this.ehb = 7;
				this.egw = sg_桀.徳.쓹.쬱;
				this.ehf.힡();
				switch (this.ehf.쩪())
				{
				case '=':
					this.egw = sg_桀.徳.쓹.쯸;
					this.ehf.힡();
					break;
				case '>':
					this.egw = sg_桀.徳.쓹.켔;
					this.ehf.힡();
					break;
				}
				return true;
			case '=':
				this.ehb = 7;
				this.egw = sg_桀.徳.쓹.첿;
				this.ehf.힡();
				return true;
			case '>':
				this.ehb = 7;
				this.egw = sg_桀.徳.쓹.칍;
				this.ehf.힡();
				if (this.ehf.쩪() == '=')
				{
					this.egw = sg_桀.徳.쓹.춆;
					this.ehf.힡();
				}
				return true;
			case '&':
				this.ehf.힡();
				this.ehb = 6;
				this.egw = sg_桀.徳.쓹.쩪;
				return true;
			case '+':
				this.ehf.힡();
				this.ehb = 5;
				this.egw = sg_桀.徳.쓹.욇;
				return true;
			case '-':
				this.ehf.힡();
				this.ehb = 5;
				this.egw = sg_桀.徳.쓹.읎;
				return true;
			case '*':
				this.ehf.힡();
				this.ehb = 4;
				this.egw = sg_桀.徳.쓹.정;
				return true;
			case '/':
				this.ehf.힡();
				this.ehb = 4;
				this.egw = sg_桀.徳.쓹.죜;
				return true;
			case '^':
				this.ehf.힡();
				this.ehb = 3;
				this.egw = sg_桀.徳.쓹.즣;
				return true;
			case '%':
				this.ehf.힡();
				this.ehb = 1;
				this.egw = sg_桀.徳.쓹.펾;
				return true;
			case ':':
				this.ehf.힡();
				this.ehb = 0;
				this.egw = sg_桀.徳.쓹.텩;
				return true;
			case ')':
				this.ehf.힡();
				this.egw = sg_桀.徳.쓹.䱄;
				return true;
			default:
				// The meaning of a list separator depends on 훚. Mode 쓹 stops the expression, 쐲
				// rejects it, 욇 (function arguments) makes it an argument separator, and any other
				// mode makes it a union operator with precedence 0.
				if (c == this.ehf.죜().욇())
				{
					switch (this.훚)
					{
					case sg_羒.zb.zc.쓹:
						return true;
					case sg_羒.zb.zc.쐲:
						return false;
					case sg_羒.zb.zc.욇:
						this.egw = sg_桀.徳.쓹.亙;
						this.ehf.힡();
						return true;
					default:
						this.ehb = 0;
						this.egw = sg_桀.徳.쓹.킢;
						this.ehf.힡();
						return true;
					}
				}
				// With no operator character present, one pending space from ehg is spent as an
				// intersection operator. Two spaces allow two intersections before this returns
				// false.
				if (this.ehg != 0)
				{
					this.ehg--;
					this.ehb = 0;
					this.egw = sg_桀.徳.쓹.쿛;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Maps an operand class A_0 to the class needed by the current context egk and the flags
		/// egr, egl and egj. It returns either A_0 or 엀/욇. For example, with egk 죜 an incoming 욇
		/// becomes 엀, and any other class passes through.
		/// </summary>
		internal sg_蔃 쐲(sg_蔃 A_0, sg_桀.ur A_1)
		{
			switch (this.egk)
			{
			case sg_萼.쬱:
			case sg_萼.칍:
				if (!this.egr && !this.egl)
				{
					if (this.egj)
					{
						if (A_0 != sg_蔃.욇)
						{
							A_0 = sg_蔃.엀;
						}
					}
					else
					{
						A_0 = sg_蔃.엀;
					}
				}
				else
				{
					A_0 = sg_蔃.욇;
				}
				break;
			case sg_萼.정:
				break;
			case sg_萼.첿:
				if (A_0 != sg_蔃.쓹)
				{
					A_0 = sg_蔃.욇;
				}
				break;
			case sg_萼.죜:
				if (A_0 == sg_蔃.욇)
				{
					A_0 = sg_蔃.엀;
				}
				break;
			case sg_萼.쐲:
			case sg_萼.엀:
				A_0 = sg_蔃.엀;
				break;
			case sg_萼.즣:
				if (this.egr || this.egl)
				{
					A_0 = sg_蔃.욇;
				}
				else if (A_0 == sg_蔃.쓹 || !A_1.툰())
				{
					A_0 = sg_蔃.엀;
				}
				break;
			case sg_萼.쩪:
				if (this.egr || this.egl || this.egs == sg_荵.엀)
				{
					A_0 = sg_蔃.욇;
				}
				else if (A_0 != sg_蔃.욇)
				{
					A_0 = sg_蔃.엀;
				}
				break;
			case sg_萼.쯸:
				if (A_0 != sg_蔃.욇)
				{
					if (this.egs == sg_荵.쐲)
					{
						A_0 = sg_蔃.엀;
					}
					else
					{
						A_0 = sg_蔃.욇;
					}
				}
				break;
			case sg_萼.쿛:
				if (A_0 != sg_蔃.쓹)
				{
					if (this.egr || this.egl)
					{
						A_0 = sg_蔃.욇;
					}
					else if (!this.egj)
					{
						A_0 = sg_蔃.엀;
					}
				}
				break;
			case sg_萼.욇:
			case sg_萼.읎:
			case sg_萼.춆:
			default:
				if (this.egr || this.egl)
				{
					A_0 = sg_蔃.욇;
				}
				break;
			}
			return A_0;
		}

		internal sg_桀.徳.쓹 쓹(sg_桀.徳.쓹 A_0)
		{
			return A_0;
		}

		internal sg_桀.徳.쓹 엀(sg_桀.徳.쓹 A_0)
		{
			return A_0;
		}

		/// <summary>
		/// Resolves the workbook and sheet prefix of a reference. It returns false only when a
		/// prefix exists but its workbook cannot be found. An unprefixed reference returns true
		/// with A_0 null.
		/// </summary>
		internal bool 쐲(out sg_桀.奻 A_0)
		{
			A_0 = null;
			if (this.ehc.쐲())
			{
				sg_桀.쮈.xq a;
				sg_桀.쮈.xq b;
				sg_桀.쮈 workbook = this.ehc.쐲(this.ehh, out a, out b);
				if (workbook == null)
				{
					return false;
				}
				if (a == null)
				{
					// A workbook prefix with no sheet uses the workbook's sheet 0 as both ends.
					a = (b = workbook.쐲(0));
				}
				A_0 = this.ehh.cel().쐲(workbook, a, b, false);
				this.ego.eek.쐲(A_0);
			}
			return true;
		}

		/// <summary>
		/// Entry point. It stores all context on this struct and reads one operand, then parses
		/// with precedence 7. Success requires egw to be 0 afterwards, so trailing text fails. On
		/// success it returns the root node and writes the advanced cursor back into A_1.
		/// </summary>
		internal sg_桀.ur 쐲(sg_羒 A_0, ref sg_굯 A_1, sg_杹 A_2, int A_3, int A_4, sg_荵 A_5, SpreadsheetGear.ReferenceStyle A_6, sg_杹 A_7, sg_羒.zb.zc A_8, bool A_9, bool A_10, bool A_11)
		{
			sg_羒.ze state = A_0.efx();
			this.ego = A_0;
			this.egp = state;
			this.ehf = A_1;
			this.ᦽ = A_2;
			this.ehh = A_2.ckl;
			this.ehe = A_3;
			this.egm = A_4;
			this.egs = A_5;
			this.egt = A_11;
			this.ehd = A_6;
			this.egn = A_7;
			this.eha = A_10;
			this.훚 = A_8;
			this.힡 = A_9;
			state.ehj.쐲(A_2);
			this.egx = false;
			// The starting expected class is the reference mode A_5 cast across enums, so the two
			// enums must keep matching values.
			this.egk = (sg_萼)A_5;
			this.egl = (this.egr = (this.egj = false));
			this.egv = -1;
			this.ᝨ = A_0.킢;
			sg_桀.ur result = null;
			if (this.킢() && this.핌() && this.egw == 0)
			{
				result = this.ᝨ[0];
				switch (result.ᠯ())
				{
				case sg_桀.徳.쓹.욇:
					// A top-level binary '+' or '-' is rebuilt as a dedicated node from its two
					// children; other roots get the usual class adjustment.
					this.ᝨ[0] = new sg_桀.攤(result.荵(0), result.荵(1));
					break;
				case sg_桀.徳.쓹.읎:
					this.ᝨ[0] = new sg_桀.毫(result.荵(0), result.荵(1));
					break;
				default:
					sg_桀.ur.쐲(ref this, ref this.ᝨ[0]);
					break;
				}
				A_0.쐲(0, 1);
				result = this.ᝨ[0];
			}
			this.ego = null;
			// The cleanup stops at the first null slot. It relies on the node array being null
			// after the last used entry.
			for (int i = 0; this.ᝨ[i] != null; i++)
			{
				this.ᝨ[i] = null;
			}
			this.ᝨ = null;
			if (result == null)
			{
				A_0.핌();
			}
			else
			{
				// The cursor is copied back only on success; on failure A_0.핌() runs and the
				// caller's position stays untouched.
				A_1 = this.ehf;
			}
			state.ehj.쐲((sg_杹)null);
			this.egp = null;
			return result;
		}

		/// <summary>
		/// Parses an array constant after '{'. Values are collected in the shared scratch matrix
		/// from egp.ehj, between the 㐫 and ㄏ calls, and the matrix grows as separators arrive.
		/// </summary>
		internal bool 툰()
		{
			this.egp.ehj.㐫();
			sg_桀.狪 values = this.egp.ehj.켔().쐲(1, 1);
			this.egp.ehj.ㄏ();
			int spaces = this.ehg;
			int columns = 1;
			int row = 0;
			int column = 0;
			char c;
			while (true)
			{
				// Only literals are allowed: numbers, strings, ᠯ values, errors, and '+'/'-'
				// followed by a number, which is negated for '-'. Any other token fails.
				sg_桀.戈 cell = values.쓹(column, row);
				if (!this.킢())
				{
					return false;
				}
				switch (this.egw)
				{
				case sg_桀.徳.쓹.shL:
				case sg_桀.徳.쓹.ᦽ:
					cell.쓹(this.egz);
					break;
				case sg_桀.徳.쓹.혓:
					this.ᠯ.엀(ref cell.dmk);
					cell.dmy();
					break;
				case sg_桀.徳.쓹.ᠯ:
					cell.욇(this.egy);
					break;
				case sg_桀.徳.쓹.ᝨ:
					cell.욇(this.egq);
					break;
				case sg_桀.徳.쓹.툰:
					if (!this.ehf.쐲(ref cell.dmj))
					{
						return false;
					}
					cell.dmx();
					break;
				case sg_桀.徳.쓹.틷:
					if (!this.ehf.쐲(ref cell.dmj))
					{
						return false;
					}
					cell.dmj = -cell.dmj;
					cell.dmx();
					break;
				default:
					return false;
				}
				column++;
				this.ehf.훚();
				c = this.ehf.쩪();
				// The first row's column separators set the width. For {1,2;3,4}, row 0 gives
				// columns 2, then ';' checks column==2 and starts row 1. There ',' continues while
				// column≠2, and '}' accepts with 2==2.
				if (c == this.ehf.죜().쓹())
				{
					this.ehf.힡();
					if (row == 0)
					{
						values.욇(columns = column + 1, 1);
						continue;
					}
					if (column != columns)
					{
						continue;
					}
					return false;
				}
				// The row separator requires a full row; a short row such as {1,2;3} fails at '}'
				// because column 1 is not columns 2.
				if (c != this.ehf.죜().엀())
				{
					break;
				}
				this.ehf.힡();
				if (column != columns)
				{
					return false;
				}
				values.욇(columns, ++row + 1);
				column = 0;
			}
			// The scratch values are copied into a new exact-size array node before it is pushed.
			if (c == '}' && column == columns)
			{
				this.ehf.힡();
				sg_桀.狪 array = new sg_桀.狪(row + 1, columns);
				array.엀(values);
				array.drl = true;
				this.ᝨ[++this.egv] = new sg_桀.涱(sg_桀.徳.쓹.㬪, array);
				this.쓹(spaces);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resolves a name token and pushes a name node. Unqualified names (shI) are looked up
		/// sheet-scoped in egn, then workbook-scoped, and unknown ones become placeholder entries.
		/// Prefixed names search the target workbook and may become external names. With A_0 true,
		/// an unknown unqualified name may also be resolved through a lookup on this.쩪().
		/// </summary>
		internal bool 쐲(bool A_0)
		{
			sg_桀.奻 a = null;
			sg_桀.瑸 name = null;
			sg_桀.墴 externalName = null;
			bool isQualified = this.읎().혓() != null;
			if (this.egw == sg_桀.徳.쓹.shI)
			{
				sg_杹 sheet = this.ᦽ;
				sg_桀.瑸.wk names = sheet.ckl.ᠯ();
				// A sheet-scoped definition on egn takes priority over a workbook-level name with
				// the same text.
				if (this.egn != null)
				{
					name = names.쐲(ref this.ehc.욇, this.egn, true);
				}
				if (name == null)
				{
					name = names.쐲(ref this.ehc.욇, (sg_杹)null, false);
					if (name == null)
					{
						if (!this.ehc.욇.쐲(this.읎()))
						{
							return false;
						}
						sg_桀.si nameInfo = null;
						if (A_0 && !this.ehc.쐲())
						{
							nameInfo = this.쩪().쐲(ref this.ehc.욇, false);
						}
						if (nameInfo != null)
						{
							if (nameInfo.욇)
							{
								string text = nameInfo.쓹();
								sg_겨 builder = new sg_겨(6 + text.Length);
								builder.정("");
								builder.읎(text);
								this.ehc.욇 = new sg_굯(this.읎().ⱥ(), builder);
								name = names.쐲(ref this.ehc.욇, (sg_杹)null, false);
								if (name == null)
								{
									name = names.쿛();
									sg_桀.ur ur = this.ego.엀((sg_桀.ur)this.쩪().쐲(SpreadsheetGear.ValueError.Name));
									name.쐲(builder, (sg_杹)null, ur, false, false);
									name.ᭋ();
									this.ego.eek.쐲(name);
								}
							}
							else
							{
								this.쐲(ref a, ref externalName, default(sg_굯), nameInfo.쓹());
							}
						}
						else if (this.ehc.욇.쐲(""))
						{
							this.쐲(ref a, ref externalName, this.ehc.욇, null);
						}
						else
						{
							// An unknown but valid name gets an undefined entry registered in
							// ego.eek, so it is still collected with the other entries the parse
							// registers there.
							name = names.쿛();
							name.쐲(ref this.ehc.욇, this.ehc.쐲() ? sheet : null, true, true);
							this.ego.eek.쐲(name);
						}
					}
				}
				else if (this.eha && !isQualified)
				{
					a = sheet.ckl.cel().쐲(sheet);
					this.egw = sg_桀.徳.쓹.hԶ;
				}
			}
			else
			{
				sg_桀.쮈.xq first;
				sg_桀.쮈.xq last;
				sg_桀.쮈 workbook = this.ehc.쐲(this.ehh, out first, out last);
				if (workbook == null)
				{
					return false;
				}
				// A name cannot be qualified by a multi-sheet range, so first must equal last.
				if (first != last)
				{
					return false;
				}
				sg_暲 book = workbook.쿛();
				if (book != null)
				{
					sg_杹 sheet = (first != null) ? first.쬱() : null;
					if (sheet == null && !isQualified)
					{
						sheet = this.egn;
						if (sheet != null && sheet.ckl != book)
						{
							sheet = null;
						}
					}
					sg_桀.瑸.wk names = book.ᠯ();
					if (sheet != null)
					{
						name = names.쐲(ref this.ehc.욇, sheet, false);
						// A sheet-level hit is discarded for an unqualified lookup unless its ᝨ()
						// is set or the workbook's 춆() holds.
						if (name != null && name.ᝨ() == null && !isQualified && !workbook.춆())
						{
							name = null;
						}
					}
					if (name == null)
					{
						if (first == null || !isQualified)
						{
							name = names.쐲(ref this.ehc.욇, (sg_杹)null, false);
						}
						if (name == null)
						{
							if (workbook.춆())
							{
								name = names.쐲(this.ehc.욇, (first != null) ? first.쬱() : null, true);
								this.ego.eek.쐲(name);
							}
							else if (first == null)
							{
								first = workbook.쐲(0);
								if (first.쬱() != null)
								{
									name = names.쐲(ref this.ehc.욇, first.쬱(), false);
									if (name == null)
									{
										first = null;
									}
								}
							}
						}
					}
				}
				if (name != null)
				{
					sg_杹 nameSheet = name.힡();
					if (nameSheet != null)
					{
						first = workbook.쐲(nameSheet.Index);
					}
					else
					{
						first = null;
					}
					// A name owned by the formula's own workbook is referenced directly. A name
					// from another workbook is wrapped as an external name, and name is cleared so
					// 娊 carries the external form.
					if (name.千() == this.ehh)
					{
						a = this.ehh.cel().쐲(workbook, first, first, false);
						this.ego.eek.쐲(a);
					}
					else
					{
						a = this.ehh.cel().쐲(workbook, null, null, false);
						this.ego.eek.쐲(a);
						sg_굯 nameText = new sg_굯(this.ehf.죜(), name.훚());
						externalName = a.즣().펾().쐲((nameSheet != null) ? nameSheet.Index : -1, nameText, null, null, name, 0);
						this.ego.eek.쐲(externalName);
						name = null;
					}
				}
				else
				{
					// When no name was found, the text must still be a valid name before an
					// external entry is created for it.
					if (!this.ehc.욇.쐲(this.읎()))
					{
						return false;
					}
					a = this.ehh.cel().쐲(workbook, null, null, false);
					externalName = workbook.펾().쐲((first != null) ? first.죜() : -1, this.ehc.욇, null, null, null, 0);
					this.ego.eek.쐲(externalName);
				}
			}
			// Without a workbook reference the node is a local 奃. Otherwise 娊 carries the
			// reference and any external name.
			if (a == null)
			{
				this.ᝨ[++this.egv] = new sg_桀.奃(this.egw, name, this.egn);
			}
			else
			{
				this.ᝨ[++this.egv] = new sg_桀.娊(this.egw, a, externalName, name);
			}
			return true;
		}

		/// <summary>
		/// Creates a reference with cel().쐲(true) and finds or adds its external name at index -1.
		/// A new entry gets a #REF! formula. The token becomes hԶ.
		/// </summary>
		private void 쐲(ref sg_桀.奻 A_0, ref sg_桀.墴 A_1, sg_굯 A_2, string A_3)
		{
			sg_羒 parser = this.쩪();
			A_0 = this.ehh.cel().쐲(true);
			parser.eek.쐲(A_0);
			sg_桀.墴.tw tw = A_0.즣().펾();
			A_1 = tw.쐲(-1, this.ehc.욇);
			if (A_1 == null)
			{
				sg_桀.ur ur = parser.엀((sg_桀.ur)this.쩪().쐲(SpreadsheetGear.ValueError.Ref));
				A_1 = tw.쐲(-1, A_2, A_3, ur, (sg_桀.瑸)null, 0);
			}
			parser.eek.쐲(A_1);
			this.egw = sg_桀.徳.쓹.hԶ;
		}

		/// <summary>
		/// Parses a call's argument list after '('. The ᰒ/ᭋ token is offset by 32 or 64 from
		/// function.읎. Empty arguments are allowed (egx) and the list separator means "next
		/// argument" (mode 욇).
		/// </summary>
		internal bool 틷()
		{
			sg_桀.嵞 function = this.egu;
			bool savedR = this.egr;
			bool savedL = this.egl;
			bool savedJ = this.egj;
			sg_桀.徳.쓹 token = this.egw;
			bool savedX = this.egx;
			sg_羒.zb.zc savedMode = this.훚;
			int spaces = this.ehg;
			this.egx = true;
			this.훚 = sg_羒.zb.zc.욇;
			if (function.읎 == sg_萼.욇)
			{
				token += 32;
			}
			else if (function.읎 == sg_萼.정)
			{
				token += 64;
			}
			sg_桀.ur result;
			// A function with no argument slots must see ')' at once; its node then takes a fresh
			// stack slot.
			if (function.욇 == 0)
			{
				if (!this.텩() || this.egw != sg_桀.徳.쓹.䱄)
				{
					this.egx = savedX;
					this.훚 = savedMode;
					return false;
				}
				result = this.ego.쐲(token, (int)function.dfo, ++this.egv, 0, this.ehh);
			}
			else
			{
				if (!this.킢())
				{
					this.egx = savedX;
					this.훚 = savedMode;
					return false;
				}
				int argumentCount = 0;
				while (this.egw != sg_桀.徳.쓹.䱄)
				{
					sg_萼 outerClass = this.egk;
					// Each argument gets the class the function declares for that position. An
					// argument declared 욇 keeps 칍 when the outer context is 칍.
					this.egk = function.쐲(argumentCount);
					if (outerClass == sg_萼.칍 && this.egk == sg_萼.욇)
					{
						this.egk = sg_萼.칍;
					}
					if (function.dfo == 101 || function.dfo == 102 || function.dfo == 8 || function.dfo == 9 || function.dfo == 29 || function.dfo == 125)
					{
						this.egr = this.egl = this.egj = false;
					}
					else if (function.dfo == 1 || function.dfo == 100 || function == sg_羒.eeh)
					{
						this.egr = this.egl = false;
						this.egj = true;
					}
					else if (function.dfo == 78)
					{
						if (outerClass != sg_萼.즣 && outerClass != sg_萼.쩪)
						{
							this.egl = false;
						}
						if (outerClass != sg_萼.첿)
						{
							this.egj = false;
						}
					}
					else if (function.dfo == 83)
					{
						if (this.egs == sg_荵.엀)
						{
							this.egk = sg_萼.정;
						}
					}
					else if (function.dfo == 148)
					{
						if (outerClass != sg_萼.즣 && outerClass != sg_萼.쩪)
						{
							this.egl = false;
						}
						else if (this.egl)
						{
							this.egr = true;
						}
						if (outerClass != sg_萼.쩪 && outerClass != sg_萼.쯸 && outerClass != sg_萼.즣)
						{
							this.egj = false;
						}
					}
					// The reference mode egs decides which of egr, egl and egj the argument's
					// class sets. They are restored after the argument is parsed.
					switch (this.egs)
					{
					case sg_荵.쐲:
						if (this.egk == sg_萼.정)
						{
							this.egr = true;
						}
						else if (this.egk == sg_萼.첿)
						{
							this.egl = true;
						}
						else if (this.egk == sg_萼.쯸 || this.egk == sg_萼.춆 || this.egk == sg_萼.즣 || this.egk == sg_萼.쩪)
						{
							this.egj = true;
						}
						break;
					case sg_荵.엀:
						if (this.egk == sg_萼.정)
						{
							this.egr = true;
						}
						else if (this.egk == sg_萼.읎 || this.egk == sg_萼.첿 || this.egk == sg_萼.춆 || this.egk == sg_萼.즣 || this.egk == sg_萼.쩪)
						{
							this.egl = true;
						}
						else if (this.egk == sg_萼.쯸)
						{
							this.egj = true;
						}
						break;
					default:
						if (this.egk == sg_萼.읎 || this.egk == sg_萼.정 || this.egk == sg_萼.춆 || this.egk == sg_萼.첿 || this.egk == sg_萼.즣 || this.egk == sg_萼.쩪 || this.egk == sg_萼.쯸 || (function.읎 == sg_萼.욇 && this.egk != sg_萼.칍) || function.읎 == sg_萼.정)
						{
							this.egr = true;
						}
						break;
					}
					if (!this.핌())
					{
						return false;
					}
					sg_桀.ur.쐲(ref this, ref this.ᝨ[this.egv]);
					this.egk = outerClass;
					this.egr = savedR;
					this.egl = savedL;
					this.egj = savedJ;
					argumentCount++;
					if (this.egw == sg_桀.徳.쓹.亙)
					{
						// Too many arguments fails. So does a trailing separator at the end of the
						// text; ",)" pushes the missing-argument node eet and counts it.
						if (argumentCount == function.욇 || !this.킢())
						{
							return false;
						}
						if (this.egw == sg_桀.徳.쓹.䱄)
						{
							this.ᝨ[++this.egv] = this.ego.eet;
							argumentCount++;
						}
					}
					else if (this.egw != sg_桀.徳.쓹.䱄)
					{
						return false;
					}
				}
				if (argumentCount < function.엀)
				{
					return false;
				}
				// This moves egv back to the first argument's slot so the call node replaces its
				// arguments. For example, three arguments in slots 4–6 give 6 − 2 = 4.
				this.egv -= argumentCount - 1;
				if ((token & sg_桀.徳.쓹.쓹) != 0)
				{
					result = this.ego.쐲(token, (int)function.dfo, this.egv, argumentCount, this.ehh);
				}
				else
				{
					if (function.dfo == 1 || function.dfo == 100 || function == sg_羒.eeh)
					{
						token = sg_桀.徳.쓹.ᰒ;
					}
					result = this.ego.쐲(token, (int)function.dfo, this.egv, argumentCount, this.egs, this.ehh);
					// For id 255 the result also covers the slot below the first argument, so the
					// top drops one more.
					if (function.dfo == 255)
					{
						this.egv--;
					}
				}
			}
			this.ᝨ[this.egv] = result;
			this.egx = savedX;
			this.훚 = savedMode;
			this.쓹(spaces);
			this.춆();
			return this.텩();
		}

		/// <summary>
		/// Pushes the node for the current operand token and then reads the next operator with 텩.
		/// The only exception is a missing argument, where the current token is already the
		/// delimiter.
		/// </summary>
		internal bool 펾()
		{
			switch (this.egw)
			{
			case sg_桀.徳.쓹.䴋:
				return this.툰() && this.텩();
			case sg_桀.徳.쓹.ᠯ:
				this.ᝨ[++this.egv] = this.ego.엀(this.egy);
				this.칍();
				return this.텩();
			case sg_桀.徳.쓹.ᝨ:
			{
				int index = ++this.egv;
				sg_桀.ur error;
				if (this.egq != SpreadsheetGear.ValueError.Ref)
				{
					error = this.ego.쐲(this.egq);
				}
				else
				{
					// #REF! gets its own node type here; other errors come from ego.쐲.
					error = new sg_桀.棏(sg_桀.徳.쓹.qT8);
				}
				this.ᝨ[index] = error;
				this.칍();
				return this.텩();
			}
			case sg_桀.徳.쓹.ᭋ:
			case sg_桀.徳.쓹.ᰒ:
				return this.틷();
			case sg_桀.徳.쓹.shL:
				this.ᝨ[++this.egv] = this.ego.쓹((int)this.egz);
				this.칍();
				return this.텩();
			case sg_桀.徳.쓹.ᦽ:
				this.ᝨ[++this.egv] = new sg_桀.官(this.egz);
				this.칍();
				return this.텩();
			case sg_桀.徳.쓹.ᶠ:
			case sg_桀.徳.쓹.ṧ:
			case sg_桀.徳.쓹.qa9:
			case sg_桀.徳.쓹.qTh:
			case sg_桀.徳.쓹.qTj:
				if (!this.풅())
				{
					return false;
				}
				this.칍();
				return this.텩();
			case sg_桀.徳.쓹.shI:
			case sg_桀.徳.쓹.hԶ:
				if (!this.쐲(false))
				{
					return false;
				}
				this.칍();
				return this.텩();
			case sg_桀.徳.쓹.혓:
				this.ᝨ[++this.egv] = this.ego.쐲(ref this.ᠯ, this.ehh);
				this.칍();
				return this.텩();
			// Inside parentheses empty arguments are off and 훚 is 엀. The inner expression must end
			// at ')' and is wrapped in 屟, and both settings are restored afterwards.
			case sg_桀.徳.쓹.䭽:
			{
				bool savedX = this.egx;
				sg_羒.zb.zc savedMode = this.훚;
				int spaces = this.ehg;
				this.egx = false;
				this.훚 = sg_羒.zb.zc.엀;
				bool parsed = this.킢() && this.핌() && this.egw == sg_桀.徳.쓹.䱄;
				this.egx = savedX;
				this.훚 = savedMode;
				if (parsed)
				{
					this.ᝨ[this.egv] = new sg_桀.屟(this.ᝨ[this.egv]);
					this.엀(spaces);
					this.춆();
					return this.텩();
				}
				return false;
			}
			case sg_桀.徳.쓹.䱄:
			case sg_桀.徳.쓹.亙:
				// An empty operand is legal only while parsing function arguments.
				if (this.egx)
				{
					this.ᝨ[++this.egv] = this.ego.eet;
					this.칍();
					return true;
				}
				return false;
			case sg_桀.徳.쓹.倧:
				this.욇();
				this.칍();
				return this.텩();
			default:
				return false;
			}
		}

		/// <summary>
		/// Builds a cell or area node. Flagged row and column parts are stored relative to the base
		/// cell, wrapped by masks of 2^20−1 and 2^14−1. For example, row 3 with base row 5 gives
		/// (3−5)&amp;1048575 = 1048574.
		/// </summary>
		internal bool 풅()
		{
			sg_桀.奻 a;
			if (!this.쐲(out a))
			{
				return false;
			}
			if (this.egw != sg_桀.徳.쓹.qTj)
			{
				int row = this.ehc.정.첿();
				int column = this.ehc.정.욇();
				if (this.ehc.정.cow.죜())
				{
					row = row - this.ehe & 1048575;
				}
				if (this.ehc.정.cow.욇())
				{
					column = column - this.egm & 16383;
				}
				// ᶠ and ṧ are references on the current sheet ᦽ. qa9 and other areas use the
				// resolved prefix a, and qTj stores only a.
				if (this.egw == sg_桀.徳.쓹.ᶠ)
				{
					this.ᝨ[++this.egv] = this.ego.쐲(sg_桀.徳.쓹.ᶠ, this.ᦽ, row, this.ehc.정.cow.죜(), column, this.ehc.정.cow.욇(), this.egt);
				}
				else if (this.egw == sg_桀.徳.쓹.qa9)
				{
					this.ᝨ[++this.egv] = this.ego.쐲(this.egw, a, row, this.ehc.정.cow.죜(), column, this.ehc.정.cow.욇(), this.egt);
				}
				else
				{
					int lastRow = this.ehc.정.춆();
					int lastColumn = this.ehc.정.읎();
					if (this.ehc.정.cox.죜())
					{
						lastRow = lastRow - this.ehe & 1048575;
					}
					if (this.ehc.정.cox.욇())
					{
						lastColumn = lastColumn - this.egm & 16383;
					}
					int index = ++this.egv;
					if (this.egw == sg_桀.徳.쓹.ṧ)
					{
						this.ᝨ[index] = this.ego.쐲(this.egw, this.ᦽ, row, this.ehc.정.cow.죜(), column, this.ehc.정.cow.욇(), lastRow, this.ehc.정.cox.죜(), lastColumn, this.ehc.정.cox.욇(), this.egs);
					}
					else
					{
						this.ᝨ[index] = this.ego.쐲(this.egw, a, row, this.ehc.정.cow.죜(), column, this.ehc.정.cow.욇(), lastRow, this.ehc.정.cox.죜(), lastColumn, this.ehc.정.cox.욇(), this.egs);
					}
				}
			}
			else
			{
				this.ᝨ[++this.egv] = new sg_桀.榖(this.egw, a);
			}
			return true;
		}

		/// <summary>
		/// Parses a full expression at the loosest precedence, 7, so every operator is accepted.
		/// </summary>
		internal bool 핌()
		{
			return this.욇(7);
		}

		internal bool 혓()
		{
			// The non-short-circuit '&' makes dnk() run on both top slots even when the first
			// returns false.
			return this.ᝨ[this.egv].dnk() & this.ᝨ[this.egv + 1].dnk();
		}

		/// <summary>
		/// Sets the class for an operand of operator A_0. The unsigned subtraction tests for the
		/// three values starting at 쿛: those get 읎, and any other token gets 쬱 unless egk is 칍.
		/// Both paths merge eha into egr.
		/// </summary>
		private void 쐲(sg_桀.徳.쓹 A_0)
		{
			if ((uint)(A_0 - sg_桀.徳.쓹.쿛) > 2u)
			{
				if (this.egk != sg_萼.칍)
				{
					this.egr |= this.eha;
					this.egk = sg_萼.쬱;
				}
			}
			else
			{
				this.egr |= this.eha;
				this.egk = sg_萼.읎;
			}
		}
	}
}
