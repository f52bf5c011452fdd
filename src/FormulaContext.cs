/*
 * Parses expression text into a tree of tokens by recursive descent. 铚 reads the next token where
 * an operand is expected, and 閍 reads the next token where an operator is expected. Each stores
 * the token kind in dww and its precedence level in dxb, which is -1 for tokens without a level.
 * The entry method 裷(owner, ref text, …) sets up the shared state, reads the first token and calls
 * 诃(9); 诃 recurses down to level 0 and 鞦, which handles primaries, then folds the operators of
 * each level left to right. Primaries push tokens at ++dwv in 鲋. Calls, arrays, names and
 * references are built by 雳, 陀, 裷(bool) and 顙. The context class dwk and the flags dwr, dwl and
 * dwj are saved and restored around each nested argument or operand.
 */
using System;

internal sealed partial class sg_㟗 : sg_宀
{
	internal partial struct za
	{
		/// <summary>
		/// Reads one token in operand position. dxg takes the count from dxf.閍() and dxb is reset,
		/// so only a prefix '+' or '-' gets a level, which is 3. Returns false when no operand can
		/// be read here.
		/// </summary>
		internal bool 铚()
		{
			this.dxg = this.dxf.閍();
			this.dxb = -1;
			bool leadingPlus = this.dxf.诃('+');
			int startPosition = this.dxf.迵();
			// Names and numbers are tried only when dxf.閍() counted nothing and the next character
			// is not '-'; all other cases go to the character switch.
			if (this.dxf.閍() == 0 && this.dxf.躏() != '-')
			{
				int nameStart = this.dxf.迵();
				if (this.親())
				{
					int nameEnd = this.dxf.迵();
					if (!leadingPlus)
					{
						// Kind ꬺ returns as it is, without looking for '('.
						if (this.dww != rp.ᬬ.親.ꬺ)
						{
							// A name followed by '(' starts a function call; only kinds ꀊ, ꂽ and ꤡ
							// may come before it.
							if (this.dxf.诃('('))
							{
								if (this.dww == rp.ᬬ.親.ꀊ)
								{
									if (this.詝())
									{
										return true;
									}
									// When 詝() fails, a prefixed name or a failing 裷(true) rejects
									// the call; otherwise 裷(true) has already pushed the name
									// token.
									if (this.dxc.裷() || !this.裷(true))
									{
										return false;
									}
								}
								else if (this.dww == rp.ᬬ.親.ꂽ)
								{
									// For ꂽ, the text between nameStart and nameEnd replaces dxc.謐
									// before 詝() decides.
									this.dxc.謐 = new sg_懋(ref this.dxf, nameStart, nameEnd);
									if (!this.詝())
									{
										return false;
									}
									return true;
								}
								else
								{
									if (this.dww != rp.ᬬ.親.ꤡ)
									{
										return false;
									}
									if (!this.裷(true))
									{
										return false;
									}
								}
								// An unknown function name falls back to sg_㟗.duw, so the call
								// still parses; kind 齗 then sends 鞦 into 雳.
								this.dwu = this.轂().裷(ref this.dxc.謐, sg_㟗.dvr);
								if (this.dwu == null)
								{
									this.dwu = sg_㟗.duw;
								}
								this.dww = rp.ᬬ.親.齗;
							}
							else if (this.dxc.親())
							{
								// Name text that converts through 謐.裷(out dwy) becomes literal
								// kind 鯘, which later becomes a 鯘 literal token in 鞦 or an array
								// element in 陀.
								if (this.dxc.謐.裷(out this.dwy))
								{
									this.dww = rp.ᬬ.親.鯘;
									return true;
								}
								if (this.鐧() && this.dxf.铚())
								{
									this.dww = rp.ᬬ.親.鬥;
									this.dwq = SpreadsheetGear.ValueError.Ref;
									return true;
								}
							}
						}
						return true;
					}
				}
				else if (this.dxf.裷(ref this.dwz))
				{
					this.dww = rp.ᬬ.親.鴾;
					// Example: 42 gives kind 鲋 because (ushort)42 == 42. 42.5 gives 鴾. 70000 also
					// gives 鴾, because the cast yields 4464.
					if (this.dwz == (double)((ushort)this.dwz))
					{
						this.dww = rp.ᬬ.親.鲋;
					}
					return true;
				}
			}
			// Reached with a '+' when a name follows it, when dxf.閍() counted something after it,
			// or when '-' follows. The '+' becomes a level-3 prefix operator.
			if (leadingPlus)
			{
				this.dxf.詝(startPosition);
				this.dxb = 3;
				this.dww = rp.ᬬ.親.閍;
				return true;
			}
			char c = this.dxf.躏();
			switch (c)
			{
			// Unary minus shares level 3 with '%'. Because it is pending before any operand, 诃(3)
			// passes it straight to 裷(level).
			case '-':
				this.dxf.驲();
				this.dxb = 3;
				this.dww = rp.ᬬ.親.陀;
				return true;
			case '{':
				this.dxf.驲();
				this.dww = rp.ᬬ.親.쭤;
				return true;
			case '}':
				this.dxf.驲();
				this.dww = rp.ᬬ.親.찗;
				return true;
			case '"':
				return this.裷();
			case '#':
				if (this.dxf.裷(out this.dwq))
				{
					this.dww = rp.ᬬ.親.鬥;
					return true;
				}
				return false;
			case '(':
				this.dxf.驲();
				this.dww = rp.ᬬ.親.짾;
				return true;
			case ')':
				this.dxf.驲();
				this.dww = rp.ᬬ.親.쪱;
				return true;
			case '[':
				if (this.鐧() && this.dxf.铚())
				{
					this.dww = rp.ᬬ.親.鬥;
					this.dwq = SpreadsheetGear.ValueError.Ref;
					return true;
				}
				return false;
			default:
			{
				// The separator from 謐() becomes kind 쳊. 鞦 accepts that kind as an empty argument
				// only while dwx is set. The separator from 轂() becomes 쵽, and any other character
				// fails.
				sg_嚛 separators = this.dxf.贩();
				if (c == separators.謐())
				{
					this.dxf.驲();
					this.dww = rp.ᬬ.親.쳊;
					return true;
				}
				if (c != separators.轂())
				{
					return false;
				}
				this.dxf.驲();
				this.dww = rp.ᬬ.親.쵽;
				return true;
			}
			}
		}

		/// <summary>
		/// Reads one token in operator position. The kind starts as 裷 with no level, so at '\0'
		/// every 诃 loop stops and the end check in the entry method passes. Levels are comparisons
		/// 9, '&amp;' 8, '+' and '-' 7, '*' and '/' 6, '^' 5, '%' 3 and ':' 0. ')' gets no level,
		/// so loops stop and callers test for kind 쪱.
		/// </summary>
		internal bool 閍()
		{
			this.dxg = this.dxf.閍();
			this.dxb = -1;
			this.dww = rp.ᬬ.親.裷;
			char c = this.dxf.躏();
			if (c == '\0')
			{
				return true;
			}
			switch (c)
			{
			case '<':
				this.dxb = 9;
				this.dww = rp.ᬬ.親.轂;
				this.dxf.驲();
				switch (this.dxf.躏())
				{
				case '=':
					this.dww = rp.ᬬ.親.迵;
					this.dxf.驲();
					break;
				case '>':
					this.dww = rp.ᬬ.親.鋁;
					this.dxf.驲();
					break;
				}
				return true;
			case '=':
				this.dxb = 9;
				this.dww = rp.ᬬ.親.邨;
				this.dxf.驲();
				return true;
			case '>':
				this.dxb = 9;
				this.dww = rp.ᬬ.親.鈎;
				this.dxf.驲();
				if (this.dxf.躏() == '=')
				{
					this.dww = rp.ᬬ.親.酛;
					this.dxf.驲();
				}
				return true;
			case '&':
				this.dxf.驲();
				this.dxb = 8;
				this.dww = rp.ᬬ.親.躏;
				return true;
			case '+':
				this.dxf.驲();
				this.dxb = 7;
				this.dww = rp.ᬬ.親.謐;
				return true;
			case '-':
				this.dxf.驲();
				this.dxb = 7;
				this.dww = rp.ᬬ.親.诃;
				return true;
			case '*':
				this.dxf.驲();
				this.dxb = 6;
				this.dww = rp.ᬬ.親.豶;
				return true;
			case '/':
				this.dxf.驲();
				this.dxb = 6;
				this.dww = rp.ᬬ.親.贩;
				return true;
			case '^':
				this.dxf.驲();
				this.dxb = 5;
				this.dww = rp.ᬬ.親.跜;
				return true;
			case '%':
				this.dxf.驲();
				this.dxb = 3;
				this.dww = rp.ᬬ.親.雳;
				return true;
			case ':':
				this.dxf.驲();
				this.dxb = 0;
				this.dww = rp.ᬬ.親.铚;
				return true;
			case ')':
				this.dxf.驲();
				this.dww = rp.ᬬ.親.쪱;
				return true;
			default:
				if (c == this.dxf.贩().謐())
				{
					// The separator's meaning depends on mode 鬥. Mode 親 leaves it unconsumed as
					// the end kind, and 裷 rejects it. 謐, set by 雳, makes it argument separator 쳊.
					// Any other mode, such as 詝 inside parentheses, makes it level-2 operator 鐧.
					switch (this.鬥)
					{
					case sg_㟗.za.zb.親:
						return true;
					case sg_㟗.za.zb.裷:
						return false;
					case sg_㟗.za.zb.謐:
						this.dww = rp.ᬬ.親.쳊;
						this.dxf.驲();
						return true;
					default:
						this.dxb = 2;
						this.dww = rp.ᬬ.親.鐧;
						this.dxf.驲();
						return true;
					}
				}
				// For any other character, a nonzero dxg has one unit spent and yields level-1
				// operator 鍴 without consuming the character; when dxg is zero the character is
				// rejected.
				if (this.dxg != 0)
				{
					this.dxg--;
					this.dxb = 1;
					this.dww = rp.ᬬ.親.鍴;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Adjusts a token's value class from context class dwk, the flags dwr, dwl and dwj, and
		/// formula type dws; contexts not listed return the class unchanged. For example, context 豶
		/// always gives 謐, and context 贩 turns 謐 into 詝 and leaves other classes alone.
		/// </summary>
		internal sg_㵯 裷(sg_㵯 valueClass, rp.tf token)
		{
			switch (this.dwk)
			{
			case sg_㲼.謐:
			case sg_㲼.轂:
			case sg_㲼.鈎:
				if (this.dwr || this.dwl)
				{
					valueClass = sg_㵯.謐;
				}
				else if (this.dwj)
				{
					if (valueClass != sg_㵯.謐)
					{
						valueClass = sg_㵯.詝;
					}
				}
				else
				{
					valueClass = sg_㵯.詝;
				}
				break;
			case sg_㲼.诃:
				if (valueClass == sg_㵯.詝 && (this.dwr || this.dwl))
				{
					valueClass = sg_㵯.謐;
				}
				break;
			case sg_㲼.酛:
				if (valueClass == sg_㵯.詝 && (this.dwr || this.dwl))
				{
					valueClass = sg_㵯.謐;
				}
				break;
			case sg_㲼.豶:
				valueClass = sg_㵯.謐;
				break;
			case sg_㲼.邨:
				if (valueClass != sg_㵯.親)
				{
					valueClass = sg_㵯.謐;
				}
				break;
			case sg_㲼.贩:
				if (valueClass == sg_㵯.謐)
				{
					valueClass = sg_㵯.詝;
				}
				break;
			case sg_㲼.裷:
			case sg_㲼.詝:
				valueClass = sg_㵯.詝;
				break;
			case sg_㲼.跜:
				if (this.dwr || this.dwl)
				{
					valueClass = sg_㵯.謐;
				}
				else if (valueClass == sg_㵯.親 || !token.閍())
				{
					valueClass = sg_㵯.詝;
				}
				break;
			case sg_㲼.躏:
				if (this.dwr || this.dwl || this.dws == sg_㰉.詝)
				{
					valueClass = sg_㵯.謐;
				}
				else if (valueClass != sg_㵯.謐)
				{
					valueClass = sg_㵯.詝;
				}
				break;
			case sg_㲼.迵:
				if (valueClass != sg_㵯.謐)
				{
					if (this.dws == sg_㰉.裷)
					{
						valueClass = sg_㵯.詝;
					}
					else
					{
						valueClass = sg_㵯.謐;
					}
				}
				break;
			case sg_㲼.鍴:
				if (valueClass != sg_㵯.親)
				{
					if (this.dwr || this.dwl)
					{
						valueClass = sg_㵯.謐;
					}
					else if (!this.dwj)
					{
						valueClass = sg_㵯.詝;
					}
				}
				break;
			}
			return valueClass;
		}

		/// <summary>
		/// Both overloads that take a kind return it unchanged; the int overloads called with saved
		/// depths are different methods.
		/// </summary>
		internal rp.ᬬ.親 詝(rp.ᬬ.親 kind)
		{
			return kind;
		}

		internal rp.ᬬ.親 謐(rp.ᬬ.親 kind)
		{
			return kind;
		}

		/// <summary>
		/// Returns true with a null reference when the pending reference has no prefix. With a
		/// prefix, it resolves the target and sheet span, builds the reference and registers it on
		/// owner.duz. Returns false only when the target does not resolve.
		/// </summary>
		internal bool 裷(out rp.횔 sheetReference)
		{
			sheetReference = null;
			if (this.dxc.裷())
			{
				rp.棅.wy first;
				rp.棅.wy last;
				rp.棅 target = this.dxc.裷(this.鷱, out first, out last);
				if (target == null)
				{
					return false;
				}
				if (first == null)
				{
					// A missing sheet span becomes target.裷(0) at both ends.
					first = (last = target.裷(0));
				}
				sheetReference = this.鷱.鲋().裷(target, first, last, false);
				this.dwo.duz.裷(sheetReference);
			}
			return true;
		}

		/// <summary>
		/// Sets every shared field, then parses. Success needs 铚, then 诃(9), then the end kind 裷,
		/// so trailing text other than a separator left in mode 親 fails. Returns the root token, or
		/// null on failure.
		/// </summary>
		internal rp.tf 裷(sg_㟗 owner, ref sg_懋 text, kd sheet, int baseRow, int baseColumn, sg_㰉 formulaType, SpreadsheetGear.ReferenceStyle referenceStyle, kd scopeSheet, sg_㟗.za.zb separatorMode, bool storedFlag, bool promoteReferences, bool referenceOption)
		{
			sg_㟗.zd context = owner.鲋();
			this.dwo = owner;
			this.dwp = context;
			this.dxf = text;
			this.麤 = sheet;
			this.鷱 = sheet.cfl;
			this.dxe = baseRow;
			this.dwm = baseColumn;
			this.dws = formulaType;
			this.dwt = referenceOption;
			this.dxd = referenceStyle;
			this.dwn = scopeSheet;
			this.dxa = promoteReferences;
			this.鬥 = separatorMode;
			this.鯘 = storedFlag;
			context.dxi.裷(sheet);
			this.dwx = false;
			// The top-level context class is the formula type cast directly.
			this.dwk = (sg_㲼)formulaType;
			this.dwr = (this.dwl = (this.dwj = false));
			this.dwv = -1;
			this.鲋 = owner.鐧;
			rp.tf result = null;
			if (this.铚() && this.诃(9) && this.dww == rp.ᬬ.親.裷)
			{
				result = this.鲋[0];
				// A root binary '-' or '+' is rebuilt as rp.폄 or rp.tk from its two operands;
				// every other root gets its class fixed by rp.tf.裷.
				switch (result.鯘())
				{
				case rp.ᬬ.親.诃:
					this.鲋[0] = new rp.폄(result.㭖(0), result.㭖(1));
					break;
				case rp.ᬬ.親.謐:
					this.鲋[0] = new rp.tk(result.㭖(0), result.㭖(1));
					break;
				default:
					rp.tf.裷(ref this, ref this.鲋[0]);
					break;
				}
				owner.裷(0, 1);
				result = this.鲋[0];
			}
			this.dwo = null;
			// Slots are cleared up to the first empty one before the array is released. On failure
			// owner.顙() runs; on success the caller's text receives the advanced cursor.
			for (int i = 0; i < this.鲋.Length; i++)
			{
				if (this.鲋[i] == null)
				{
					break;
				}
				this.鲋[i] = null;
			}
			this.鲋 = null;
			if (result == null)
			{
				owner.顙();
			}
			else
			{
				text = this.dxf;
			}
			context.dxi.裷((kd)null);
			this.dwp = null;
			return result;
		}

		/// <summary>
		/// Parses an array constant after 铚 has consumed '{'. Elements may be numbers, strings, 鯘
		/// literals, errors, or numbers after a sign. The first row fixes the width, and each later
		/// row must match it. Example: "{1,2;3,4}" sets columns to 2 at the first comma, the ';'
		/// checks 2 == 2, and '}' closes with column 2, giving a 2×2 matrix.
		/// </summary>
		internal bool 陀()
		{
			// The scratch matrix comes from dwp.dxi, starts at 1×1 and is grown through 謐(columns,
			// rows).
			this.dwp.dxi.딄();
			rp.ᤏ values = this.dwp.dxi.鋁().裷(1, 1);
			this.dwp.dxi.눸();
			int savedDepth = this.dxg;
			int columns = 1;
			int row = 0;
			int column = 0;
			char c;
			while (true)
			{
				rp.ᵅ cell = values.親(column, row);
				if (!this.铚())
				{
					return false;
				}
				switch (this.dww)
				{
				case rp.ᬬ.親.鴾:
				case rp.ᬬ.親.鲋:
					cell.親(this.dwz);
					break;
				case rp.ᬬ.親.餌:
					this.鴾.詝(ref cell.dfe);
					cell.dfi();
					break;
				case rp.ᬬ.親.閍:
					if (!this.dxf.裷(ref cell.dfd))
					{
						return false;
					}
					cell.ꤡ();
					break;
				// A '-' must be followed directly by a number, which is stored negated.
				case rp.ᬬ.親.陀:
					if (!this.dxf.裷(ref cell.dfd))
					{
						return false;
					}
					cell.dfd = -cell.dfd;
					cell.ꤡ();
					break;
				case rp.ᬬ.親.鯘:
					cell.謐(this.dwy);
					break;
				case rp.ᬬ.親.鬥:
					cell.謐(this.dwq);
					break;
				default:
					return false;
				}
				column++;
				this.dxf.馿();
				c = this.dxf.躏();
				if (c == this.dxf.贩().親())
				{
					this.dxf.驲();
					// In the first row, each column separator widens the scratch matrix to
					// column+1. In later rows, a separator is allowed only while column < columns.
					if (row == 0)
					{
						values.謐(columns = column + 1, 1);
						continue;
					}
					if (column != columns)
					{
						continue;
					}
					return false;
				}
				if (c != this.dxf.贩().詝())
				{
					break;
				}
				this.dxf.驲();
				if (column != columns)
				{
					return false;
				}
				row++;
				values.謐(columns, row + 1);
				column = 0;
			}
			// Any other character ends the loop; it must be '}' after a full row. The method
			// returns without reading the next operator, because 鞦 calls 閍 afterwards.
			if (c == '}' && column == columns)
			{
				this.dxf.驲();
				rp.ᤏ arrayValues = new rp.ᤏ(row + 1, columns);
				arrayValues.詝(values);
				arrayValues.djh = true;
				this.鲋[++this.dwv] = new rp.tu(rp.ᬬ.親.뭏, arrayValues);
				this.詝(savedDepth);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resolves the current name into either a defined name, a reference, or a reference plus
		/// an external-name entry, registering new objects on owner.duz. Pushes rp.쎯 when a
		/// reference was built and rp.싼 otherwise.
		/// </summary>
		internal bool 裷(bool allowLookup)
		{
			rp.횔 reference = null;
			rp.uv definedName = null;
			rp.헡 externalName = null;
			bool hasExternal = this.豶().餌() != null;
			if (this.dww == rp.ᬬ.親.ꀊ)
			{
				kd sheet = this.麤;
				rp.uv.uw names = sheet.cfl.鯘();
				// Without a prefix, a name scoped to sheet dwn is searched first, then the
				// workbook-level name.
				if (this.dwn != null)
				{
					definedName = names.裷(ref this.dxc.謐, this.dwn, true);
				}
				if (definedName == null)
				{
					definedName = names.裷(ref this.dxc.謐, (kd)null, false);
					if (definedName == null)
					{
						if (!this.dxc.謐.裷(this.豶()))
						{
							return false;
						}
						rp.rr lookup = null;
						// allowLookup is true only on the function-call path. There, an unprefixed
						// name found by 轂().裷 either becomes a defined name built from its text or
						// an external name linked to lookup.親().
						if (allowLookup && !this.dxc.裷() && (lookup = this.轂().裷(ref this.dxc.謐, false)) != null)
						{
							if (lookup.謐)
							{
								string text = lookup.親();
								sg_愘 buffer = new sg_愘(6 + text.Length);
								buffer.豶("");
								buffer.诃(text);
								this.dxc.謐 = new sg_懋(this.豶().꽬(), buffer);
								definedName = names.裷(ref this.dxc.謐, (kd)null, false);
								if (definedName == null)
								{
									definedName = names.鍴();
									// A newly created name gets the Name error value as its
									// formula.
									rp.tf formula = this.dwo.詝((rp.tf)this.轂().裷(SpreadsheetGear.ValueError.Name));
									definedName.裷(buffer, (kd)null, formula, false, false, (string)null, 0);
									definedName.鷱();
									this.dwo.duz.裷(definedName);
								}
							}
							else
							{
								this.裷(ref reference, ref externalName, default(sg_懋), lookup.親());
							}
						}
						else if (this.dxc.謐.裷(""))
						{
							this.裷(ref reference, ref externalName, this.dxc.謐, (string)null);
						}
						else
						{
							definedName = names.鍴();
							definedName.裷(ref this.dxc.謐, this.dxc.裷() ? sheet : null, true, true, (string)null, 0);
							this.dwo.duz.裷(definedName);
						}
					}
				}
				else if (this.dxa && !hasExternal)
				{
					reference = sheet.cfl.鲋().裷(sheet);
					this.dww = rp.ᬬ.親.ꤡ;
				}
			}
			else
			{
				rp.棅.wy first;
				rp.棅.wy last;
				rp.棅 target = this.dxc.裷(this.鷱, out first, out last);
				if (target == null)
				{
					return false;
				}
				// A prefix spanning more than one sheet is rejected.
				if (first != last)
				{
					return false;
				}
				sg_ⅷ workbook = target.鍴();
				if (workbook != null)
				{
					// The scope is the prefix sheet; without one, and with no external context, it
					// is dwn if that sheet belongs to the same workbook.
					kd scope = (first != null) ? first.轂() : null;
					if (scope == null && !hasExternal)
					{
						scope = this.dwn;
						if (scope != null && scope.cfl != workbook)
						{
							scope = null;
						}
					}
					rp.uv.uw names = workbook.鯘();
					if (scope != null)
					{
						definedName = names.裷(ref this.dxc.謐, scope, false);
						// A sheet-scoped hit is dropped when 驲() is null, there is no external
						// context and target.酛() is false.
						if (definedName != null && definedName.驲() == null && !hasExternal && !target.酛())
						{
							definedName = null;
						}
					}
					if (definedName == null)
					{
						if (first == null || !hasExternal)
						{
							definedName = names.裷(ref this.dxc.謐, (kd)null, false);
						}
						if (definedName == null)
						{
							if (target.酛())
							{
								definedName = names.裷(this.dxc.謐, (first != null) ? first.轂() : null, true);
								this.dwo.duz.裷(definedName);
							}
							else if (first == null)
							{
								first = target.裷(0);
								if (first.轂() != null)
								{
									definedName = names.裷(ref this.dxc.謐, first.轂(), false);
									if (definedName == null)
									{
										first = null;
									}
								}
							}
						}
					}
				}
				if (definedName != null)
				{
					kd nameScope = definedName.馿();
					if (nameScope != null)
					{
						first = target.裷(nameScope.Index);
					}
					else
					{
						first = null;
					}
					// A name belonging to this workbook 鷱 gives a reference to its scope sheet. A
					// name from another workbook gives a sheetless reference plus an external-name
					// entry, and definedName is cleared so the token carries only that entry.
					if (definedName.탼() == this.鷱)
					{
						reference = this.鷱.鲋().裷(target, first, first, false);
						this.dwo.duz.裷(reference);
					}
					else
					{
						reference = this.鷱.鲋().裷(target, (rp.棅.wy)null, (rp.棅.wy)null, false);
						this.dwo.duz.裷(reference);
						sg_懋 nameText = new sg_懋(this.dxf.贩(), definedName.餌());
						externalName = reference.跜().雳().裷((nameScope != null) ? nameScope.Index : -1, nameText, (string)null, (rp.tf)null, definedName, 0);
						this.dwo.duz.裷(externalName);
						definedName = null;
					}
				}
				else
				{
					// With no defined name, the name text must pass validation before a sheetless
					// reference and an external name at first.贩() or -1 are made.
					if (!this.dxc.謐.裷(this.豶()))
					{
						return false;
					}
					reference = this.鷱.鲋().裷(target, (rp.棅.wy)null, (rp.棅.wy)null, false);
					externalName = target.雳().裷((first != null) ? first.贩() : -1, this.dxc.謐, (string)null, (rp.tf)null, (rp.uv)null, 0);
					this.dwo.duz.裷(externalName);
				}
			}
			if (reference != null)
			{
				this.鲋[++this.dwv] = new rp.쎯(this.dww, reference, externalName, definedName);
				return true;
			}
			this.鲋[++this.dwv] = new rp.싼(this.dww, definedName, this.dwn);
			return true;
		}

		/// <summary>
		/// Builds a reference through 鷱.鲋().裷(true). It reuses the external name matching dxc.謐 at
		/// index -1, or creates one from nameText and linkName with the Ref error as its formula.
		/// Both objects are registered, and the kind becomes ꤡ.
		/// </summary>
		private void 裷(ref rp.횔 reference, ref rp.헡 externalName, sg_懋 nameText, string linkName)
		{
			sg_㟗 owner = this.轂();
			reference = this.鷱.鲋().裷(true);
			owner.duz.裷(reference);
			rp.헡.si externalNames = reference.跜().雳();
			externalName = externalNames.裷(-1, this.dxc.謐);
			if (externalName == null)
			{
				rp.tf formula = owner.詝((rp.tf)this.轂().裷(SpreadsheetGear.ValueError.Ref));
				externalName = externalNames.裷(-1, nameText, linkName, formula, (rp.uv)null, 0);
			}
			owner.duz.裷(externalName);
			this.dww = rp.ᬬ.親.ꤡ;
		}

		/// <summary>
		/// Parses the argument list of function dwu after '('. Setting dwx lets 鞦 push the
		/// placeholder dvi for empty arguments, and mode 謐 makes the separator split arguments.
		/// Ends by calling 閍, so the next operator is pending.
		/// </summary>
		internal bool 雳()
		{
			rp.ᤓ function = this.dwu;
			bool savedDwr = this.dwr;
			bool savedDwl = this.dwl;
			bool savedDwj = this.dwj;
			rp.ᬬ.親 kind = this.dww;
			bool savedDwx = this.dwx;
			sg_㟗.za.zb savedSeparatorMode = this.鬥;
			int savedDepth = this.dxg;
			this.dwx = true;
			this.鬥 = sg_㟗.za.zb.謐;
			if (function.诃 == sg_㲼.謐)
			{
				// The kind is offset by 32 or 64 according to the function's class 诃.
				kind += 32;
			}
			else if (function.诃 == sg_㲼.豶)
			{
				kind += 64;
			}
			rp.tf token;
			if (function.謐 == 0)
			{
				// A function whose maximum count 謐 is zero needs ')' immediately.
				if (!this.閍() || this.dww != rp.ᬬ.親.쪱)
				{
					this.dwx = savedDwx;
					this.鬥 = savedSeparatorMode;
					return false;
				}
				token = this.dwo.裷(kind, (int)function.czf, ++this.dwv, 0, this.鷱);
			}
			else
			{
				if (!this.铚())
				{
					this.dwx = savedDwx;
					this.鬥 = savedSeparatorMode;
					return false;
				}
				int argumentCount = 0;
				while (true)
				{
					if (this.dww == rp.ᬬ.親.쪱)
					{
						if (argumentCount < function.詝)
						{
							return false;
						}
						this.dwv -= argumentCount - 1;
						if ((kind & rp.ᬬ.親.親) != 0)
						{
							token = this.dwo.裷(kind, (int)function.czf, this.dwv, argumentCount, this.鷱);
						}
						else
						{
							if (function.czf == 1 || function.czf == 100 || function == sg_㟗.duw)
							{
								kind = rp.ᬬ.親.齗;
							}
							token = this.dwo.裷(kind, (int)function.czf, this.dwv, argumentCount, this.dws, this.鷱);
							// For id 255 the token lands one slot lower, in the entry just before
							// the first argument.
							if (function.czf == 255)
							{
								this.dwv--;
							}
						}
						break;
					}
					sg_㲼 outerClass = this.dwk;
					// Each argument takes its context class from function.裷(argumentCount). A 謐
					// argument inside a 鈎 context keeps 鈎.
					this.dwk = function.裷(argumentCount);
					if (outerClass == sg_㲼.鈎 && this.dwk == sg_㲼.謐)
					{
						this.dwk = sg_㲼.鈎;
					}
					if (function.czf == 101 || function.czf == 102 || function.czf == 8 || function.czf == 9)
					{
						this.dwr = (this.dwl = (this.dwj = false));
					}
					else if (function.czf == 29 || function.czf == 125)
					{
						this.dwr = (this.dwl = (this.dwj = false));
					}
					else if (function.czf == 1 || function.czf == 100 || function == sg_㟗.duw)
					{
						this.dwr = (this.dwl = false);
						this.dwj = true;
					}
					else if (function.czf == 78)
					{
						if (outerClass != sg_㲼.跜 && outerClass != sg_㲼.躏)
						{
							this.dwl = false;
						}
						if (outerClass != sg_㲼.邨)
						{
							this.dwj = false;
						}
					}
					else if (function.czf == 83)
					{
						if (this.dws == sg_㰉.詝)
						{
							this.dwk = sg_㲼.豶;
						}
					}
					else if (function.czf == 148)
					{
						if (outerClass != sg_㲼.跜 && outerClass != sg_㲼.躏)
						{
							this.dwl = false;
						}
						else if (this.dwl)
						{
							this.dwr = true;
						}
						if (outerClass != sg_㲼.躏 && outerClass != sg_㲼.迵 && outerClass != sg_㲼.跜)
						{
							this.dwj = false;
						}
					}
					// After the id-specific resets, the formula type sets one flag from the
					// argument's class.
					switch (this.dws)
					{
					case sg_㰉.裷:
						if (this.dwk == sg_㲼.豶)
						{
							this.dwr = true;
						}
						else if (this.dwk == sg_㲼.邨)
						{
							this.dwl = true;
						}
						else if (this.dwk == sg_㲼.迵 || this.dwk == sg_㲼.酛 || this.dwk == sg_㲼.跜 || this.dwk == sg_㲼.躏)
						{
							this.dwj = true;
						}
						break;
					case sg_㰉.詝:
						if (this.dwk == sg_㲼.豶)
						{
							this.dwr = true;
						}
						else if (this.dwk == sg_㲼.诃 || this.dwk == sg_㲼.邨 || this.dwk == sg_㲼.酛 || this.dwk == sg_㲼.跜 || this.dwk == sg_㲼.躏)
						{
							this.dwl = true;
						}
						else if (this.dwk == sg_㲼.迵)
						{
							this.dwj = true;
						}
						break;
					default:
						if (this.dwk == sg_㲼.诃 || this.dwk == sg_㲼.豶 || this.dwk == sg_㲼.酛 || this.dwk == sg_㲼.邨 || this.dwk == sg_㲼.跜 || this.dwk == sg_㲼.躏 || this.dwk == sg_㲼.迵 || (function.诃 == sg_㲼.謐 && this.dwk != sg_㲼.鈎) || function.诃 == sg_㲼.豶)
						{
							this.dwr = true;
						}
						break;
					}
					// Each argument is parsed at the full level 9, and its class is fixed by
					// rp.tf.裷. The outer context and flags are then restored before the next
					// argument.
					if (!this.诃(9))
					{
						return false;
					}
					rp.tf.裷(ref this, ref this.鲋[this.dwv]);
					this.dwk = outerClass;
					this.dwr = savedDwr;
					this.dwl = savedDwl;
					this.dwj = savedDwj;
					argumentCount++;
					if (this.dww == rp.ᬬ.親.쳊)
					{
						// A separator after the maximum count fails. A separator directly followed
						// by ')' records a trailing empty argument.
						if (argumentCount == function.謐 || !this.铚())
						{
							return false;
						}
						if (this.dww == rp.ᬬ.親.쪱)
						{
							this.鲋[++this.dwv] = this.dwo.dvi;
							argumentCount++;
						}
					}
					else if (this.dww != rp.ᬬ.親.쪱)
					{
						return false;
					}
				}
			}
			this.鲋[this.dwv] = token;
			this.dwx = savedDwx;
			this.鬥 = savedSeparatorMode;
			this.詝(savedDepth);
			this.鈎();
			return this.閍();
		}

		/// <summary>
		/// Parses one primary from the current token, pushes its token and, in most cases, reads
		/// the following operator through 閍.
		/// </summary>
		internal bool 鞦()
		{
			switch (this.dww)
			{
			case rp.ᬬ.親.쭤:
				return this.陀() && this.閍();
			case rp.ᬬ.親.齗:
			case rp.ᬬ.親.麤:
				// Nested calls are limited to 65 through 驲, and nested parentheses to 256 through
				// 馿; deeper input fails.
				if (this.驲 >= 65)
				{
					return false;
				}
				this.驲 += 1;
				bool result = this.雳();
				this.驲 -= 1;
				return result;
			case rp.ᬬ.親.鲋:
				this.鲋[++this.dwv] = this.dwo.親((int)this.dwz);
				this.鋁();
				return this.閍();
			case rp.ᬬ.親.鴾:
				this.鲋[++this.dwv] = new rp.씕(this.dwz);
				this.鋁();
				return this.閍();
			case rp.ᬬ.親.鯘:
				this.鲋[++this.dwv] = this.dwo.詝(this.dwy);
				this.鋁();
				return this.閍();
			case rp.ᬬ.親.鬥:
				// Only the Ref error gets its own token kind ꓯ; other errors go through dwo.裷.
				this.鲋[++this.dwv] = ((this.dwq != SpreadsheetGear.ValueError.Ref) ? this.dwo.裷(this.dwq) : new rp.탸(rp.ᬬ.親.ꓯ));
				this.鋁();
				return this.閍();
			case rp.ᬬ.親.ꂽ:
			case rp.ᬬ.親.ꅰ:
			case (rp.ᬬ.親)58:
			case rp.ᬬ.親.ꪇ:
			case rp.ᬬ.親.ꬺ:
				if (this.顙())
				{
					this.鋁();
					return this.閍();
				}
				return false;
			case rp.ᬬ.親.짾:
			{
				bool savedDwx = this.dwx;
				sg_㟗.za.zb savedSeparatorMode = this.鬥;
				int savedDepth = this.dxg;
				// Inside parentheses, empty arguments are off and mode 詝 makes the separator
				// operator 鐧. The inner result is wrapped in rp.었.
				this.dwx = false;
				this.鬥 = sg_㟗.za.zb.詝;
				if (this.馿 < 256)
				{
					this.馿 += 1;
					bool parsed = this.铚() && this.诃(9) && this.dww == rp.ᬬ.親.쪱;
					this.馿 -= 1;
					this.dwx = savedDwx;
					this.鬥 = savedSeparatorMode;
					if (parsed)
					{
						this.鲋[this.dwv] = new rp.었(this.鲋[this.dwv]);
						this.謐(savedDepth);
						this.鈎();
						return this.閍();
					}
				}
				return false;
			}
			case rp.ᬬ.親.쪱:
			case rp.ᬬ.親.쳊:
				// Without dwx, ')' or a separator here fails. With it, the placeholder is pushed
				// and 閍 is skipped, because that ')' or separator is still the token 雳 must see.
				if (!this.dwx)
				{
					return false;
				}
				this.鲋[++this.dwv] = this.dwo.dvi;
				this.鋁();
				return true;
			case rp.ᬬ.親.츰:
				this.謐();
				this.鋁();
				return this.閍();
			case rp.ᬬ.親.ꀊ:
			case rp.ᬬ.親.ꤡ:
				if (!this.裷(false))
				{
					return false;
				}
				this.鋁();
				return this.閍();
			case rp.ᬬ.親.餌:
				this.鲋[++this.dwv] = this.dwo.裷(ref this.鴾, this.鷱);
				this.鋁();
				return this.閍();
			default:
				return false;
			}
		}

		/// <summary>
		/// Pushes a cell, area or sheet-only reference token built from dxc.豶 and the sheet
		/// reference from 裷(out).
		/// </summary>
		internal bool 顙()
		{
			rp.횔 sheetReference;
			if (!this.裷(out sheetReference))
			{
				return false;
			}
			if (this.dww != rp.ᬬ.親.ꬺ)
			{
				int firstRow = this.dxc.豶.邨();
				int firstColumn = this.dxc.豶.謐();
				// A flagged row or column is stored as an offset from base dxe or dwm, wrapped by
				// the mask. Example: row 3 with base 5 gives (3-5) & 1048575 = 1048574, wrapping
				// modulo 2^20; columns wrap modulo 2^14.
				if (this.dxc.豶.cjr.贩())
				{
					firstRow = (firstRow - this.dxe & 1048575);
				}
				if (this.dxc.豶.cjr.謐())
				{
					firstColumn = (firstColumn - this.dwm & 16383);
				}
				if (this.dww == rp.ᬬ.親.ꂽ)
				{
					// Kinds ꂽ and ꅰ are built on sheet 麤; kind 58 and the other area kinds use
					// sheetReference.
					this.鲋[++this.dwv] = this.dwo.裷(rp.ᬬ.親.ꂽ, this.麤, firstRow, this.dxc.豶.cjr.贩(), firstColumn, this.dxc.豶.cjr.謐(), this.dwt);
				}
				else if (this.dww == (rp.ᬬ.親)58)
				{
					this.鲋[++this.dwv] = this.dwo.裷(this.dww, sheetReference, firstRow, this.dxc.豶.cjr.贩(), firstColumn, this.dxc.豶.cjr.謐(), this.dwt);
				}
				else
				{
					int lastRow = this.dxc.豶.酛();
					int lastColumn = this.dxc.豶.诃();
					if (this.dxc.豶.cjs.贩())
					{
						lastRow = (lastRow - this.dxe & 1048575);
					}
					if (this.dxc.豶.cjs.謐())
					{
						lastColumn = (lastColumn - this.dwm & 16383);
					}
					this.鲋[++this.dwv] = ((this.dww == rp.ᬬ.親.ꅰ) ? this.dwo.裷(this.dww, this.麤, firstRow, this.dxc.豶.cjr.贩(), firstColumn, this.dxc.豶.cjr.謐(), lastRow, this.dxc.豶.cjs.贩(), lastColumn, this.dxc.豶.cjs.謐(), this.dws) : this.dwo.裷(this.dww, sheetReference, firstRow, this.dxc.豶.cjr.贩(), firstColumn, this.dxc.豶.cjr.謐(), lastRow, this.dxc.豶.cjs.贩(), lastColumn, this.dxc.豶.cjs.謐(), this.dws));
				}
			}
			else
			{
				// Kind ꬺ carries only the sheet reference.
				this.鲋[++this.dwv] = new rp.톫(this.dww, sheetReference);
			}
			return true;
		}

		internal bool 餌()
		{
			// The non-short-circuit & calls ꐼ on both the top entry and the one after it.
			return this.鲋[this.dwv].ꐼ() & this.鲋[this.dwv + 1].ꐼ();
		}

		/// <summary>
		/// Sets the operand context for an operator. ':', 鍴 and 鐧 give context 诃, and other kinds
		/// give 轂; both cases also OR dxa into dwr. When dwk is already 鈎 and the kind is not one
		/// of the three, nothing changes.
		/// </summary>
		private void 親(rp.ᬬ.親 kind)
		{
			if (kind != rp.ᬬ.親.铚 && kind != rp.ᬬ.親.鍴 && kind != rp.ᬬ.親.鐧)
			{
				if (this.dwk != sg_㲼.鈎)
				{
					this.dwr |= this.dxa;
					this.dwk = sg_㲼.轂;
				}
				return;
			}
			this.dwr |= this.dxa;
			this.dwk = sg_㲼.诃;
		}

		/// <summary>
		/// Parses one operand at a precedence level, where a lower level binds tighter; 铚 must
		/// already have read the current token. Example: "1+2*3" reaches 鞦 for 1, and 閍 reads '+'.
		/// Level 7 then reads 2 through 诃(6), which folds "*3" first, and 裷('+') combines last.
		/// </summary>
		internal bool 诃(int level)
		{
			// An operator already pending at this level before any operand, such as a prefix at
			// level 3, goes to 裷(level).
			if (this.dxb == level)
			{
				return this.裷(level);
			}
			if (level == 0)
			{
				if (!this.鞦())
				{
					return false;
				}
			}
			else if (!this.诃(level - 1))
			{
				return false;
			}
			while (this.dxb == level)
			{
				// '%' is postfix: it wraps the last operand and reads the next operator without
				// another operand.
				if (this.dww == rp.ᬬ.親.雳)
				{
					this.诃();
					if (!this.閍())
					{
						return false;
					}
				}
				else
				{
					// A binary operator reads its right operand at level-1 and combines it. The
					// loop makes operators of the same level associate to the left.
					rp.ᬬ.親 operatorKind = this.dww;
					int savedDepth = this.dxg;
					if (!this.铚())
					{
						return false;
					}
					if (level == 0)
					{
						if (!this.鞦())
						{
							return false;
						}
					}
					else if (!this.诃(level - 1))
					{
						return false;
					}
					if (!this.裷(operatorKind))
					{
						return false;
					}
					this.詝(savedDepth);
				}
			}
			return true;
		}

		/// <summary>
		/// Fixes the class of the top operand in the context 親 derives from dww, restores the saved
		/// context, then wraps the operand in rp.왻.
		/// </summary>
		private void 诃()
		{
			sg_㲼 savedClass = this.dwk;
			bool savedDwr = this.dwr;
			this.親(this.dww);
			rp.tf.裷(ref this, ref this.鲋[this.dwv]);
			this.dwr = savedDwr;
			this.dwk = savedClass;
			this.鲋[this.dwv] = new rp.왻(this.鲋[this.dwv]);
			this.鋁();
		}
	}
}
