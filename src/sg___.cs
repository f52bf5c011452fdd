/*
 * Parses formula text into a tree of nodes by recursive descent, held in the nested parser struct.
 * The entry method 븹(…) loads every input into fields, reads one operand token with 뺲, parses at
 * level 9 with 비(int), and accepts the result only if the end token follows. 뺲 reads tokens where
 * an operand is expected and 뺧 reads tokens where an operator is expected; each sets the token
 * kind in dmy and the operator level in dnd. Finished nodes are pushed onto the 뽭 array, with dmx
 * as its top index. The class fields dmm, dmt, dmn and dml are saved and restored around each
 * nested argument, parenthesis and percent.
 */
using System.Runtime.CompilerServices;

using SpreadsheetGear;

internal sealed partial class sg_쓌 : sg_윴
{
	internal partial struct ro
	{
		[SpecialName]
		internal sg_씙 뼫()
		{
			return dmm;
		}

		[SpecialName]
		internal bool 뼠()
		{
			return dmv;
		}

		[SpecialName]
		internal sg_씎 뼕()
		{
			return dmu;
		}

		[SpecialName]
		internal sg_쓌 뼊()
		{
			return dmq;
		}

		[SpecialName]
		internal int 뻿()
		{
			// Reads 비 from the function that the last call token resolved into dmw.
			return dmw.비;
		}

		[SpecialName]
		internal sg_썋.썖.비 뻴()
		{
			return dmy;
		}

		[SpecialName]
		internal sg_썀 뻩()
		{
			return 뾎;
		}

		/// <summary>
		/// Wraps the top node with the spaces counted before the most recent token, using the
		/// flagged encoding built by 빥.
		/// </summary>
		internal void 뻞()
		{
			빥(dni);
		}

		/// <summary>
		/// The count goes in the high byte and 4 in the low byte, so 3 spaces become 0x0304; 빚 and
		/// 빏 store the same 3 as 0x0300. A zero count adds no node, and the ushort cast keeps only
		/// 8 bits of the count.
		/// </summary>
		internal void 빥(int A_0)
		{
			if (A_0 != 0)
			{
				뽭[dmx] = new sg_썋.쐽((ushort)(A_0 << 8 | 4), 뽭[dmx]);
			}
		}

		internal void 뻓()
		{
			빚(dni);
		}

		internal void 빚(int A_0)
		{
			if (A_0 != 0)
			{
				뽭[dmx] = new sg_썋.쐽((ushort)(A_0 << 8), 뽭[dmx]);
			}
		}

		internal void 뻈()
		{
			빚(dni);
		}

		internal void 빏(int A_0)
		{
			if (A_0 != 0)
			{
				뽭[dmx] = new sg_썋.쐽((ushort)(A_0 << 8), 뽭[dmx]);
			}
		}

		/// <summary>
		/// True when 뼶().섏() is non-null. The '[' and #REF! cases in 뺲 and the name lookups in
		/// 븹(bool) depend on this.
		/// </summary>
		[SpecialName]
		internal bool 뺽()
		{
			return 뼶().섏() != null;
		}

		/// <summary>
		/// Reads one token where an operand is expected. If it meets a binary operator, it leaves
		/// dmy as a prefix operator at level 3. dni holds the spaces before the token, and dnd is
		/// -1 unless a prefix operator sets it.
		/// </summary>
		internal bool 뺲()
		{
			dni = dnh.뻓();
			dnd = -1;
			// A leading '+' is consumed here. Start is taken after it, so the text can be reread
			// from that point if the plus turns out to be a unary operator.
			bool hasPlus = dnh.뺆('+');
			int start = dnh.뼫();
			char c;
			// A name or number is tried only when the reader's 뻓 count is zero and the next
			// character is not '-'. A minus always becomes unary negation below.
			if (dnh.뻓() == 0 && dnh.뽁() != '-')
			{
				int nameStart = dnh.뼫();
				if (비())
				{
					int nameEnd = dnh.뼫();
					// With a leading plus, a parsed name falls through to the rewind at the
					// hasPlus check. For example, "+A1" is reread as unary plus applied to A1.
					if (!hasPlus)
					{
						if (dmy != sg_썋.썖.비.쁔)
						{
							// A name followed by '(' is a call. The name is resolved as a defined
							// name, a cell-style name or an external name, then looked up as a
							// function, and the token becomes 뾙.
							if (dnh.뺆('('))
							{
								if (dmy == sg_썋.썖.비.뾤)
								{
									if (빏())
									{
										return true;
									}
									if (dne.빏() || !븹(true))
									{
										return false;
									}
								}
								else if (dmy == sg_썋.썖.비.뾯)
								{
									dne.빚 = new sg_잢(ref dnh, nameStart, nameEnd);
									if (빏())
									{
										return true;
									}
									return false;
								}
								else
								{
									if (dmy != sg_썋.썖.비.쀳)
									{
										return false;
									}
									if (!븹(true))
									{
										return false;
									}
								}
								// An unknown function falls back to dku, so the call still parses
								// and gets a node.
								dmw = 뼊().븹(ref dne.빚, sg_쓌.dlr);
								if (dmw == null)
								{
									dmw = sg_쓌.dku;
								}
								dmy = sg_썋.썖.비.뾙;
							}
							else if (dne.비())
							{
								// A name that 븹(out dna) accepts becomes a 뽢 literal; 뺆 later
								// pushes it through dmq.빏(dna).
								if (dne.빚.븹(out dna))
								{
									dmy = sg_썋.썖.비.뽢;
									return true;
								}
								if (뺽() && dnh.뻞())
								{
									dmy = sg_썋.썖.비.뽗;
									dms = ValueError.Ref;
									return true;
								}
							}
						}
						return true;
					}
				}
				else if (dnh.빏(ref dnb))
				{
					dmy = sg_썋.썖.비.뽸;
					// A number whose value fits a ushort exactly, such as 7, becomes the compact 뽭
					// token. A value such as 2.5 stays a 뽸 double. Here a leading '+' is simply
					// dropped: "+5" gives 5.
					if ((double)(ushort)dnb == dnb)
					{
						dmy = sg_썋.썖.비.뽭;
					}
					return true;
				}
			}
			// A plus that did not start a number is emitted as a unary operator at level 3, so
			// 비(3) meets it as a prefix.
			if (hasPlus)
			{
				dnh.비(start);
				dnd = 3;
				dmy = sg_썋.썖.비.뻿;
				return true;
			}
			switch (c = dnh.뽁())
			{
			case '-':
				dnh.뺆();
				dnd = 3;
				dmy = sg_썋.썖.비.뼊;
				return true;
			case '(':
				dnh.뺆();
				dmy = sg_썋.썖.비.숸;
				return true;
			case ')':
				dnh.뺆();
				dmy = sg_썋.썖.비.쉃;
				return true;
			case '[':
				if (뺽() && dnh.뻞())
				{
					dmy = sg_썋.썖.비.뽗;
					dms = ValueError.Ref;
					return true;
				}
				return false;
			case '{':
				dnh.뺆();
				dmy = sg_썋.썖.비.쉎;
				return true;
			case '}':
				dnh.뺆();
				dmy = sg_썋.썖.비.쉙;
				return true;
			case '"':
				return 븹();
			case '#':
				if (dnh.븹(out dms))
				{
					dmy = sg_썋.썖.비.뽗;
					return true;
				}
				return false;
			// The list separator and the separator from 빻() get their own token kinds. Any other
			// character fails the parse.
			default:
			{
				sg_웜 separators;
				if (c == (separators = dnh.뽗()).뺽())
				{
					dnh.뺆();
					dmy = sg_썋.썖.비.쉤;
					return true;
				}
				if (c == separators.빻())
				{
					dnh.뺆();
					dmy = sg_썋.썖.비.쉯;
					return true;
				}
				return false;
			}
			}
		}

		/// <summary>
		/// Reads one token where an operator is expected and sets its level in dnd. Lower levels
		/// bind tighter: ':' is 0, an intersection space 1, union 2, '%' 3, '^' 5, '*' and '/' 6,
		/// '+' and '-' 7, '&amp;' 8, comparisons 9. When the input is at '\0', dmy stays at the end
		/// token 븹.
		/// </summary>
		internal bool 뺧()
		{
			dni = dnh.뻓();
			dnd = -1;
			dmy = sg_썋.썖.비.븹;
			char c = dnh.뽁();
			if (c == '\0')
			{
				return true;
			}
			switch (c)
			{
			// After '<', the next character may turn the token into "<=" or "<>".
			case '<':
				dnd = 9;
				dmy = sg_썋.썖.비.뺜;
				dnh.뺆();
				switch (dnh.뽁())
				{
				case '=':
					dmy = sg_썋.썖.비.뺧;
					dnh.뺆();
					break;
				case '>':
					dmy = sg_썋.썖.비.뻓;
					dnh.뺆();
					break;
				}
				return true;
			case '=':
				dnd = 9;
				dmy = sg_썋.썖.비.뺲;
				dnh.뺆();
				return true;
			case '>':
				dnd = 9;
				dmy = sg_썋.썖.비.뻈;
				dnh.뺆();
				if (dnh.뽁() == '=')
				{
					dmy = sg_썋.썖.비.뺽;
					dnh.뺆();
				}
				return true;
			case '&':
				dnh.뺆();
				dnd = 8;
				dmy = sg_썋.썖.비.뺑;
				return true;
			case '+':
				dnh.뺆();
				dnd = 7;
				dmy = sg_썋.썖.비.빚;
				return true;
			case '-':
				dnh.뺆();
				dnd = 7;
				dmy = sg_썋.썖.비.빥;
				return true;
			case '*':
				dnh.뺆();
				dnd = 6;
				dmy = sg_썋.썖.비.빰;
				return true;
			case '/':
				dnh.뺆();
				dnd = 6;
				dmy = sg_썋.썖.비.빻;
				return true;
			case '^':
				dnh.뺆();
				dnd = 5;
				dmy = sg_썋.썖.비.뺆;
				return true;
			case '%':
				dnh.뺆();
				dnd = 3;
				dmy = sg_썋.썖.비.뼕;
				return true;
			case ':':
				dnh.뺆();
				dnd = 0;
				dmy = sg_썋.썖.비.뻴;
				return true;
			case ')':
				dnh.뺆();
				dmy = sg_썋.썖.비.쉃;
				return true;
			default:
				// What the list separator means depends on the mode in 뽗. In mode 븹 it fails. In
				// mode 빚, set for function arguments, it separates arguments. In mode 비 it ends
				// the expression without being consumed. In any other mode, such as 빏 inside
				// parentheses, it is the union operator at level 2.
				if (c == dnh.뽗().뺽())
				{
					switch (뽗)
					{
					case rp.븹:
						return false;
					case rp.빚:
						dmy = sg_썋.썖.비.쉤;
						dnh.뺆();
						return true;
					case rp.비:
						break;
					default:
						dnd = 2;
						dmy = sg_썋.썖.비.뻩;
						dnh.뺆();
						return true;
					}
					return true;
				}
				// Spaces before a token that is not an operator count as an intersection operator.
				// One space is used up as the operator and the rest stay in dni as whitespace.
				if (dni != 0)
				{
					dni--;
					dnd = 1;
					dmy = sg_썋.썖.비.뻞;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns the class for a node, chosen from the current class dmm. In most cases, setting
		/// dmt or dmn pushes the result to 빚. dml keeps an existing 빚 in some cases, and the
		/// formula argument is consulted only for class 뺆.
		/// </summary>
		internal sg_씤 븹(sg_씤 A_0, sg_썋.od A_1)
		{
			switch (dmm)
			{
			case sg_씙.뻈:
			case sg_씙.빚:
			case sg_씙.뺜:
				if (dmt | dmn)
				{
					A_0 = sg_씤.빚;
				}
				else if (dml)
				{
					if (A_0 != sg_씤.빚)
					{
						A_0 = sg_씤.빏;
					}
				}
				else
				{
					A_0 = sg_씤.빏;
				}
				break;
			case sg_씙.빥:
				if (A_0 == sg_씤.빏 && dmt | dmn)
				{
					A_0 = sg_씤.빚;
				}
				break;
			case sg_씙.뺽:
				if (A_0 == sg_씤.빏 && dmt | dmn)
				{
					A_0 = sg_씤.빚;
				}
				break;
			case sg_씙.빰:
				A_0 = sg_씤.빚;
				break;
			case sg_씙.뺲:
				if (A_0 != sg_씤.비)
				{
					A_0 = sg_씤.빚;
				}
				break;
			case sg_씙.빻:
				if (A_0 == sg_씤.빚)
				{
					A_0 = sg_씤.빏;
				}
				break;
			case sg_씙.븹:
			case sg_씙.빏:
				A_0 = sg_씤.빏;
				break;
			case sg_씙.뺆:
				if (dmt | dmn)
				{
					A_0 = sg_씤.빚;
				}
				else if (A_0 == sg_씤.비 || !A_1.뾯())
				{
					A_0 = sg_씤.빏;
				}
				break;
			case sg_씙.뺑:
				if (dmt | dmn || dmu == sg_씎.빏)
				{
					A_0 = sg_씤.빚;
				}
				else if (A_0 != sg_씤.빚)
				{
					A_0 = sg_씤.빏;
				}
				break;
			case sg_씙.뺧:
				if (A_0 != sg_씤.빚)
				{
					if (dmu == sg_씎.비)
					{
						A_0 = sg_씤.빏;
					}
					else
					{
						A_0 = sg_씤.빚;
					}
				}
				break;
			case sg_씙.뻞:
				if (A_0 != sg_씤.비)
				{
					if (dmt | dmn)
					{
						A_0 = sg_씤.빚;
					}
					else if (!dml)
					{
						A_0 = sg_씤.빏;
					}
				}
				break;
			}
			return A_0;
		}

		/// <summary>
		/// Returns its argument unchanged, as 빏 below does.
		/// </summary>
		internal sg_썋.썖.비 빚(sg_썋.썖.비 A_0)
		{
			return A_0;
		}

		internal sg_썋.썖.비 빏(sg_썋.썖.비 A_0)
		{
			return A_0;
		}

		/// <summary>
		/// Only when dne.빏() is true does this build a book node. It defaults both workbook bounds
		/// to the first entry when none was given, and registers the node in dmq.dkx. Otherwise it
		/// leaves the output null and still succeeds.
		/// </summary>
		internal bool 븹(out sg_썋.싾 A_0)
		{
			A_0 = null;
			if (dne.빏())
			{
				if (!dne.븹(뾃))
				{
					return false;
				}
				if (dne.뺜 == null)
				{
					dne.뺜 = (dne.뺧 = dne.뺑[0]);
				}
				A_0 = 뾃.쀾().븹(dne.뺑, dne.뺜, dne.뺧, false);
				dmq.dkx.븹(A_0);
			}
			return true;
		}

		/// <summary>
		/// Parses a whole formula. On success the reader state in dnh is written back to A_1 and
		/// the root node is returned. On failure it returns null and calls A_0.뼶().
		/// </summary>
		internal sg_썋.od 븹(sg_쓌 A_0, ref sg_잢 A_1, sg_썀 A_2, int A_3, int A_4, sg_씎 A_5, ReferenceStyle A_6, sg_썀 A_7, rp A_8, bool A_9, bool A_10, bool A_11)
		{
			rr context = A_0.뻴();
			dmq = A_0;
			dmr = context;
			dnh = A_1;
			뾎 = A_2;
			뾃 = A_2.bvi;
			dng = A_3;
			dmo = A_4;
			dmu = A_5;
			dmv = A_11;
			dnf = A_6;
			dmp = A_7;
			dnc = A_10;
			뽗 = A_8;
			뽢 = A_9;
			// The sheet is set on the shared context only while parsing runs; it is cleared again
			// before the method returns.
			context.dnk.븹(A_2);
			dmz = false;
			dmm = (sg_씙)A_5;
			dmt = dmn = (dml = false);
			// dmx of -1 marks the node stack as empty. The first push uses ++dmx and lands in slot
			// 0.
			dmx = -1;
			뽭 = A_0.dlc;
			sg_썋.od root = null;
			// The parse counts only if the whole text was used up, meaning 뺧 reached the end
			// token.
			if (뺲() && 비(9) && dmy == sg_썋.썖.비.븹)
			{
				root = 뽭[0];
				// A top-level binary '+' or '-' root is rebuilt from its two children as a 쎣 or 캮
				// node. Any other root gets its class set through od.븹.
				switch (root.뽌())
				{
				case sg_썋.썖.비.빚:
					뽭[0] = new sg_썋.쎣(root[0], root[1]);
					break;
				case sg_썋.썖.비.빥:
					뽭[0] = new sg_썋.캮(root[0], root[1]);
					break;
				default:
					sg_썋.od.븹(ref this, ref 뽭[0]);
					break;
				}
				A_0.븹(0, 1);
				root = 뽭[0];
			}
			dmq = null;
			// The shared stack array belongs to A_0. It is cleared up to the first null slot and
			// then let go, so no nodes stay reachable from it after the parse.
			for (int i = 0; i < 뽭.Length && 뽭[i] != null; i++)
			{
				뽭[i] = null;
			}
			뽭 = null;
			if (root == null)
			{
				A_0.뼶();
			}
			else
			{
				A_1 = dnh;
			}
			context.dnk.븹((sg_썀)null);
			dmr = null;
			return root;
		}

		/// <summary>
		/// Resolves the name in dne.빚 and pushes one name node. For token 뾤 it searches sheet scope
		/// (dmp), then workbook scope, and otherwise creates a name. For other tokens it resolves
		/// through the external book list. A_0 allows a name that is unknown but allowed to be
		/// looked up as a function.
		/// </summary>
		internal bool 븹(bool A_0)
		{
			sg_썋.싾 book = null;
			sg_썋.켲 definedName = null;
			sg_썋.싳 externalName = null;
			bool hasContext = 뼶().섏() != null;
			if (dmy == sg_썋.썖.비.뾤)
			{
				sg_썀 sheet = 뾎;
				sg_썋.켲.pb names = sheet.bvi.쁉();
				if (dmp != null)
				{
					definedName = names.븹(ref dne.빚, dmp, true);
				}
				if (definedName == null)
				{
					definedName = names.븹(ref dne.빚, null, false);
					if (definedName == null)
					{
						if (!dne.빚.븹(뼶()))
						{
							return false;
						}
						sg_썋.ms function = null;
						// A function matched by name is either given a local defined name built
						// from the function's text or registered as an external name with a #REF!
						// formula. Either way, a later parse finds the same entry again.
						if (A_0 && !dne.빏() && (function = 뼊().븹(ref dne.빚, false)) != null)
						{
							if (function.빚)
							{
								string text = ((sg_썋.쌵)function).븹();
								sg_잗 builder = new sg_잗(6 + text.Length);
								builder.빥("");
								builder.빰(text);
								dne.빚 = new sg_잢(뼶().뼕(), builder);
								definedName = names.븹(ref dne.빚, null, false);
								if (definedName == null)
								{
									// If the built name does not exist yet, it is created with a
									// #NAME? error formula and recorded in dmq.dkx.
									definedName = ((sg_옡<sg_썋.켲, sg_썋.켲.pb>.nj)names).븹();
									sg_썋.od errorFormula = dmq.빏(뼊().븹(ValueError.Name));
									definedName.븹(builder, null, errorFormula, false, false, null, 0);
									definedName.뺲();
									dmq.dkx.븹(definedName);
								}
							}
							else
							{
								븹(ref book, ref externalName, default(sg_잢), ((sg_썋.쌵)function).븹());
							}
						}
						else if (dne.빚.빰(""))
						{
							븹(ref book, ref externalName, dne.빚, null);
						}
						else
						{
							// An allowed name with no definition is created here. It is scoped to
							// the sheet when dne.빏() is true, and to the workbook otherwise.
							definedName = ((sg_옡<sg_썋.켲, sg_썋.켲.pb>.nj)names).븹();
							definedName.븹(ref dne.빚, dne.빏() ? sheet : null, true, true, null, 0);
							dmq.dkx.븹(definedName);
						}
					}
				}
				else if (dnc && !hasContext)
				{
					book = sheet.bvi.쀾().븹(sheet);
					dmy = sg_썋.썖.비.쀳;
				}
			}
			else
			{
				if (!dne.븹(뾃))
				{
					return false;
				}
				sg_썋.퐂 books = dne.뺑;
				sg_썋.퐂.px workbook = dne.뺜;
				// Only a single workbook is accepted; a span of workbooks fails.
				if (workbook != dne.뺧)
				{
					return false;
				}
				sg_쌵 target = books.뺑();
				if (target != null)
				{
					sg_썀 sheet = workbook?.빚();
					if (sheet == null && !hasContext)
					{
						sheet = dmp;
						if (sheet != null && sheet.bvi != target)
						{
							sheet = null;
						}
					}
					sg_썋.켲.pb names = target.쁉();
					if (sheet != null)
					{
						definedName = names.븹(ref dne.빚, sheet, false);
						// A sheet-level name that 뻴() reports as null is dropped when there is no
						// context and books.뺲() is false.
						if (definedName != null && definedName.뻴() == null && !hasContext && !books.뺲())
						{
							definedName = null;
						}
					}
					if (definedName == null)
					{
						if (workbook == null || !hasContext)
						{
							definedName = names.븹(ref dne.빚, null, false);
						}
						if (definedName == null)
						{
							if (books.뺲())
							{
								definedName = names.븹(dne.빚, workbook?.빚(), true);
								dmq.dkx.븹(definedName);
							}
							else if (workbook == null)
							{
								workbook = books[0];
								if (workbook.빚() != null)
								{
									definedName = names.븹(ref dne.빚, workbook.빚(), false);
									if (definedName == null)
									{
										workbook = null;
									}
								}
							}
						}
					}
				}
				if (definedName != null)
				{
					// A name from another workbook becomes an external name that points at the
					// found definition, and definedName is cleared. That makes the push below
					// build a book node.
					sg_썀 nameSheet = definedName.뻿();
					if (nameSheet != null)
					{
						workbook = books[nameSheet.Index];
					}
					else
					{
						workbook = null;
					}
					if (((sg_옡<sg_썋.켲, sg_썋.켲.pb>)definedName).뺑() == 뾃)
					{
						book = 뾃.쀾().븹(books, workbook, workbook, false);
						dmq.dkx.븹(book);
					}
					else
					{
						book = 뾃.쀾().븹(books, null, null, false);
						dmq.dkx.븹(book);
						sg_잢 nameText = new sg_잢(dnh.뽗(), definedName.뼊());
						externalName = book.뺜().빚().븹(nameSheet != null ? nameSheet.Index : -1, nameText, null, null, definedName, 0);
						dmq.dkx.븹(externalName);
						definedName = null;
					}
				}
				else
				{
					if (!dne.빚.븹(뼶()))
					{
						return false;
					}
					book = 뾃.쀾().븹(books, null, null, false);
					externalName = books.빚().븹((workbook != null) ? workbook.빻() : (-1), dne.빚, null, null, null, 0);
					dmq.dkx.븹(externalName);
				}
			}
			// A name with a book becomes a 춱 node that keeps both the external and the defined
			// name. A purely local name becomes a 춦 node.
			if (book != null)
			{
				뽭[++dmx] = new sg_썋.춱(dmy, book, externalName, definedName);
			}
			else
			{
				뽭[++dmx] = new sg_썋.춦(dmy, definedName, dmp);
			}
			return true;
		}

		/// <summary>
		/// Adds the book to dmq.dkx and looks up, under index -1, the external name given by dne.빚
		/// rather than A_2. If none exists, it creates one with a #REF! formula. The token then
		/// becomes 쀳.
		/// </summary>
		private void 븹(ref sg_썋.싾 A_0, ref sg_썋.싳 A_1, sg_잢 A_2, string A_3)
		{
			sg_쓌 owner = 뼊();
			A_0 = 뾃.쀾().븹(true);
			owner.dkx.븹(A_0);
			sg_썋.싳.ni names = A_0.뺜().빚();
			A_1 = names[-1, dne.빚];
			if (A_1 == null)
			{
				sg_썋.od errorFormula = owner.빏(뼊().븹(ValueError.Ref));
				A_1 = names.븹(-1, A_2, A_3, errorFormula, null, 0);
			}
			owner.dkx.븹(A_1);
			dmy = sg_썋.썖.비.쀳;
		}

		/// <summary>
		/// Parses the arguments of the call in dmw and replaces the call token with a single
		/// function node. dmz is set so that an empty argument becomes dmq.dli, and 뽗 is set so
		/// that the list separator splits arguments. Both are restored on every path that returns
		/// early.
		/// </summary>
		internal bool 뺑()
		{
			sg_썋.쌵 function = dmw;
			bool savedDmt = dmt;
			bool savedDmn = dmn;
			bool savedDml = dml;
			sg_썋.썖.비 code = dmy;
			bool savedNested = dmz;
			rp savedMode = 뽗;
			int savedSpaces = dni;
			dmz = true;
			뽗 = rp.빚;
			if (function.빥 == sg_씙.빚)
			{
				code += 32;
			}
			else if (function.빥 == sg_씙.빰)
			{
				code += 64;
			}
			sg_썋.od result;
			// A function whose 빚 count is zero must be followed straight away by ')'.
			if (function.빚 == 0)
			{
				if (!뺧() || dmy != sg_썋.썖.비.쉃)
				{
					dmz = savedNested;
					뽗 = savedMode;
					return false;
				}
				result = dmq.븹(code, (int)function.비, ++dmx, 0, 뾃);
			}
			else
			{
				if (!뺲())
				{
					dmz = savedNested;
					뽗 = savedMode;
					return false;
				}
				int count = 0;
				while (true)
				{
					if (dmy == sg_썋.썖.비.쉃)
					{
						if (count < function.빏)
						{
							return false;
						}
						// Moves dmx back to the first argument's slot. For example, three
						// arguments at slots 5–7 give dmx = 7 - 2 = 5. With no arguments, dmx 4
						// becomes 5, the empty slot for the result.
						dmx -= count - 1;
						if ((code & sg_썋.썖.비.비) != 0)
						{
							result = dmq.븹(code, (int)function.비, dmx, count, 뾃);
						}
						else
						{
							if (function.비 == 1 || function.비 == 100 || function == sg_쓌.dku)
							{
								code = sg_썋.썖.비.뾙;
							}
							result = dmq.븹(code, (int)function.비, dmx, count, dmu, 뾃);
							if (function.비 == 255)
							{
								dmx--;
							}
						}
						break;
					}
					sg_씙 outerClass = dmm;
					// Each argument gets the class that the function gives its position in the
					// list. The function's id and the outer class then adjust the flags, and the
					// flags are restored once the argument is parsed.
					dmm = function.븹(count);
					if (outerClass == sg_씙.뻈 && dmm == sg_씙.빚)
					{
						dmm = sg_씙.뻈;
					}
					if (function.비 == 101 || function.비 == 102 || function.비 == 8 || function.비 == 9)
					{
						dmt = (dmn = false);
						dml = false;
					}
					else if (function.비 == 29 || function.비 == 125)
					{
						dmt = (dmn = false);
						dml = false;
					}
					else if (function.비 == 1 || function.비 == 100 || function == sg_쓌.dku)
					{
						dmt = (dmn = false);
						dml = true;
					}
					else if (function.비 == 78)
					{
						if (outerClass != sg_씙.뺆 && outerClass != sg_씙.뺑)
						{
							dmn = false;
						}
						if (outerClass != sg_씙.뺲)
						{
							dml = false;
						}
					}
					else if (function.비 == 83)
					{
						if (dmu == sg_씎.빏)
						{
							dmm = sg_씙.빰;
						}
					}
					else if (function.비 == 148)
					{
						if (outerClass != sg_씙.뺆 && outerClass != sg_씙.뺑)
						{
							dmn = false;
						}
						else if (dmn)
						{
							dmt = true;
						}
						if (outerClass != sg_씙.뺑 && outerClass != sg_씙.뺧 && outerClass != sg_씙.뺆)
						{
							dml = false;
						}
					}
					switch (dmu)
					{
					case sg_씎.븹:
						if (dmm == sg_씙.빰)
						{
							dmt = true;
						}
						else if (dmm == sg_씙.뺲)
						{
							dmn = true;
						}
						else if (dmm == sg_씙.뺧 || dmm == sg_씙.뺽 || dmm == sg_씙.뺆 || dmm == sg_씙.뺑)
						{
							dml = true;
						}
						break;
					case sg_씎.빏:
						if (dmm == sg_씙.빰)
						{
							dmt = true;
						}
						else if (dmm == sg_씙.빥 || dmm == sg_씙.뺲 || dmm == sg_씙.뺽 || dmm == sg_씙.뺆 || dmm == sg_씙.뺑)
						{
							dmn = true;
						}
						else if (dmm == sg_씙.뺧)
						{
							dml = true;
						}
						break;
					default:
						if (dmm == sg_씙.빥 || dmm == sg_씙.빰 || dmm == sg_씙.뺽 || dmm == sg_씙.뺲 || dmm == sg_씙.뺆 || dmm == sg_씙.뺑 || dmm == sg_씙.뺧 || (function.빥 == sg_씙.빚 && dmm != sg_씙.뻈) || function.빥 == sg_씙.빰)
						{
							dmt = true;
						}
						break;
					}
					if (!비(9))
					{
						return false;
					}
					// Sets the class of the argument that was just parsed, using the flags that
					// apply to this argument.
					sg_썋.od.븹(ref this, ref 뽭[dmx]);
					dmm = outerClass;
					dmt = savedDmt;
					dmn = savedDmn;
					dml = savedDml;
					count++;
					if (dmy == sg_썋.썖.비.쉤)
					{
						// A separator past the 빚 count fails the call. A separator right before
						// ')' records one more empty argument.
						if (count == function.빚 || !뺲())
						{
							return false;
						}
						if (dmy == sg_썋.썖.비.쉃)
						{
							뽭[++dmx] = dmq.dli;
							count++;
						}
					}
					else if (dmy != sg_썋.썖.비.쉃)
					{
						return false;
					}
				}
			}
			뽭[dmx] = result;
			dmz = savedNested;
			뽗 = savedMode;
			// The spaces before the function name and before ')' are attached, and then the next
			// operator is read.
			빚(savedSpaces);
			뻞();
			return 뺧();
		}

		/// <summary>
		/// Parses one primary operand, pushes its node, and reads the following operator. Calls
		/// nest at most 65 deep and parentheses at most 256 deep; past either limit the parse fails
		/// instead of recursing further.
		/// </summary>
		internal bool 뺆()
		{
			sg_썋.썖.비 token = dmy;
			switch (token)
			{
			case sg_썋.썖.비.쉎:
				return 뺜() && 뺧();
			case sg_썋.썖.비.뽢:
				뽭[++dmx] = dmq.빏(dna);
				break;
			case sg_썋.썖.비.뽗:
			{
				sg_썋.od error;
				if (dms != ValueError.Ref)
				{
					error = dmq.븹(dms);
				}
				else
				{
					error = new sg_썋.캂(sg_썋.썖.비.뿱);
				}
				뽭[++dmx] = error;
				break;
			}
			case sg_썋.썖.비.뾎:
			case sg_썋.썖.비.뾙:
			{
				bool result = false;
				if (뽌 < 65)
				{
					뽌 += 1;
					result = 뺑();
					뽌 -= 1;
				}
				return result;
			}
			case sg_썋.썖.비.뽭:
				뽭[++dmx] = dmq.븹((int)dnb);
				break;
			case sg_썋.썖.비.뽸:
				뽭[++dmx] = new sg_썋.췇(dnb);
				break;
			case sg_썋.썖.비.뾯:
			case sg_썋.썖.비.뾺:
			case sg_썋.썖.비.쀾:
			case sg_썋.썖.비.쁉:
			case sg_썋.썖.비.쁔:
				if (!빻())
				{
					return false;
				}
				break;
			case sg_썋.썖.비.뾤:
			case sg_썋.썖.비.쀳:
				if (!븹(false))
				{
					return false;
				}
				break;
			case sg_썋.썖.비.뼶:
				뽭[++dmx] = dmq.븹(ref 뽸, 뾃);
				break;
			// Inside parentheses dmz is cleared, so an empty operand fails. 뽗 becomes 빏, so a list
			// separator there acts as union. The inner node is wrapped in a 췒 node.
			case sg_썋.썖.비.숸:
			{
				bool savedNested = dmz;
				rp savedMode = 뽗;
				int savedSpaces = dni;
				dmz = false;
				뽗 = rp.빏;
				if (뽁 < 256)
				{
					뽁 += 1;
					bool closed = 뺲() && 비(9) && dmy == sg_썋.썖.비.쉃;
					뽁 -= 1;
					dmz = savedNested;
					뽗 = savedMode;
					if (closed)
					{
						뽭[dmx] = new sg_썋.췒(뽭[dmx]);
						빏(savedSpaces);
						뻞();
						return 뺧();
					}
				}
				return false;
			}
			// ')' or a separator in operand position is allowed only inside function arguments,
			// where it becomes the empty argument dmq.dli.
			case sg_썋.썖.비.쉃:
			case sg_썋.썖.비.쉤:
				if (dmz)
				{
					뽭[++dmx] = dmq.dli;
					뻓();
					return true;
				}
				return false;
			case sg_썋.썖.비.쉺:
				빚();
				break;
			default:
				return false;
			}
			뻓();
			return 뺧();
		}

		/// <summary>
		/// Pushes a cell, area or book reference node for the reference parsed into dne.빰.
		/// </summary>
		internal bool 빻()
		{
			sg_썋.싾 book;
			if (!븹(out book))
			{
				return false;
			}
			if (dmy != sg_썋.썖.비.쁔)
			{
				int row = dne.빰.뺽();
				int column = dne.빰.뼕();
				// Relative coordinates are stored as wrapped offsets from the base cell dng and
				// dmo, using 20 bits for rows and 14 bits for columns. For example, row 3 with
				// base 5 gives (3 - 5) & 1048575 = 1048574, meaning -2.
				if (dne.빰.cbm.빚())
				{
					row = (row - dng & 1048575);
				}
				if (dne.빰.cbm.빻())
				{
					column = (column - dmo & 16383);
				}
				if (dmy == sg_썋.썖.비.뾯)
				{
					뽭[++dmx] = dmq.븹(sg_썋.썖.비.뾯, 뾎, row, dne.빰.cbm.빚(), column, dne.빰.cbm.빻(), dmv);
				}
				else if (dmy == sg_썋.썖.비.쀾)
				{
					뽭[++dmx] = dmq.븹(dmy, book, row, dne.빰.cbm.빚(), column, dne.빰.cbm.빻(), dmv);
				}
				else
				{
					int lastRow = dne.빰.뺲();
					int lastColumn = dne.빰.뼊();
					if (dne.빰.cbn.빚())
					{
						lastRow = (lastRow - dng & 1048575);
					}
					if (dne.빰.cbn.빻())
					{
						lastColumn = (lastColumn - dmo & 16383);
					}
					뽭[++dmx] = ((dmy == sg_썋.썖.비.뾺) ? dmq.븹(dmy, 뾎, row, dne.빰.cbm.빚(), column, dne.빰.cbm.빻(), lastRow, dne.빰.cbn.빚(), lastColumn, dne.빰.cbn.빻(), dmu) : dmq.븹(dmy, book, row, dne.빰.cbm.빚(), column, dne.빰.cbm.빻(), lastRow, dne.빰.cbn.빚(), lastColumn, dne.빰.cbn.빻(), dmu));
				}
			}
			else
			{
				뽭[++dmx] = new sg_썋.캍(dmy, book);
			}
			return true;
		}

		/// <summary>
		/// Calls 뺽 on both the top node and the slot above it. The '&amp;' runs both calls.
		/// </summary>
		internal bool 빰()
		{
			return 뽭[dmx].뺽() & 뽭[dmx + 1].뺽();
		}

		/// <summary>
		/// For range, union and intersection operands it sets class 빥. For other tokens it sets 뺜,
		/// unless the class is already 뻈. In both cases dnc is folded into dmt.
		/// </summary>
		private void 비(sg_썋.썖.비 A_0)
		{
			if (A_0 == sg_썋.썖.비.뻞 || A_0 == sg_썋.썖.비.뻩 || A_0 == sg_썋.썖.비.뻴)
			{
				dmt |= dnc;
				dmm = sg_씙.빥;
			}
			else
			{
				if (dmm == sg_씙.뻈)
				{
					return;
				}
				dmt |= dnc;
				dmm = sg_씙.뺜;
			}
		}

		/// <summary>
		/// Parses an expression at level A_0 by climbing down to 0, where 뺆 reads primaries. If the
		/// current token is already an operator at this level before any operand, it is a prefix
		/// and goes to 븹. Left operands combine repeatedly while operators at this level keep
		/// coming.
		/// </summary>
		internal bool 비(int A_0)
		{
			if (dnd == A_0)
			{
				return 븹(A_0);
			}
			if ((A_0 == 0) ? !뺆() : (!비(A_0 - 1)))
			{
				return false;
			}
			while (dnd == A_0)
			{
				bool nested = dmz;
				// dmz is cleared for each right operand, so an empty operand in it is not taken as
				// a missing argument.
				dmz = false;
				if (dmy == sg_썋.썖.비.뼕)
				{
					빥();
					if (!뺧())
					{
						return false;
					}
				}
				else
				{
					sg_썋.썖.비 op = dmy;
					int spaces = dni;
					if (!뺲() || !((A_0 == 0) ? 뺆() : 비(A_0 - 1)))
					{
						return false;
					}
					if (!븹(op))
					{
						return false;
					}
					빚(spaces);
				}
				dmz = nested;
			}
			return true;
		}

		/// <summary>
		/// Applies postfix '%'. The operand's class is set through 비(dmy) with the saved class and
		/// dmt restored afterwards, then the operand is wrapped in a 췝 node and its preceding
		/// spaces are attached.
		/// </summary>
		private void 빥()
		{
			sg_씙 savedClass = dmm;
			bool savedDmt = dmt;
			비(dmy);
			sg_썋.od.븹(ref this, ref 뽭[dmx]);
			dmt = savedDmt;
			dmm = savedClass;
			뽭[dmx] = new sg_썋.췝(뽭[dmx]);
			뻓();
		}
	}
}
