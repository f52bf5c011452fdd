/*
 * Builds an expression tree from a stream of encoded formula tokens, read in postfix order onto
 * the shared node array `鐧`, with `top` indexing its last filled slot. Operand tokens push a node,
 * unary tokens replace the top node and binary tokens pop two nodes and push one. Function tokens
 * pop their argument count, and tokens that only carry data skip their bytes and push nothing.
 * Cell and range tokens decode row and column words with relative-flag bits, widen full spans and
 * hand the values to the reference builders below. The finished root goes through the wrapping
 * helper; on failure, every node still on the array is released before the exception is rethrown.
 * The fixed-arity function helpers at the end pass their arguments through the same array.
 */
using rp;
using sg_Ҭۍ;

internal sealed partial class sg_㟗 : sg_宀
{
	/// <summary>
	/// Parses the token run that begins at `start` and returns the root node. On success exactly
	/// one operand must remain on the array; any other count, or leftover token data, triggers the
	/// same `stream.宀()` call used for unrecognized tokens.
	/// </summary>
	internal rp.tf 裷(int start, xk stream, rp.헡 definedName, bool localScope, bool relativeToBase, sg_㰉 mode, kd sheet, bool reset, bool skipMemoryData, bool wrap, bool referenceOption)
	{
		if (((xg)stream).謐)
		{
			this.裷(stream);
		}
		// The array is shared with the function helpers at the end, which put arguments into slots
		// 0 to 3 and clear them afterward.
		rp.tf[] operands = 鐧;
		int top = -1;
		// The workbook set on the scope here is reset to null on both the success path and the
		// catch path.
		sg_㟗.zd scope = 鲋();
		scope.dxi.裷(stream.陀());
		try
		{
			if (reset)
			{
				stream.ꂽ();
			}
			rp.ᬬ.詝 tokens;
			stream.裷(start, out tokens, definedName);
			// ushort.MaxValue means no space attribute is pending; a real value is consumed by the
			// next node that accepts it.
			ushort leadingSpace = ushort.MaxValue;
			ushort deferredSpace = ushort.MaxValue;
			// Remembered by the data tokens further down and passed to the three binary nodes that
			// take it (the `鍴`, `鐧` and `铚` cases).
			rp.ᬬ.親 memoryToken = rp.ᬬ.親.ꐼ;
			// `tokens.裷()` gives the remaining count, so the loop ends when the run is used up.
			do
			{
				rp.ᬬ.親 token = tokens.诃();
				rp.tf node = null;
				switch (token)
				{
				// Unary operators rebuild the top node in place, so `top` does not move.
				case rp.ᬬ.親.閍:
					node = new rp.ឩ(operands[top]);
					break;
				case rp.ᬬ.親.陀:
					node = new rp.흃(operands[top]);
					break;
				case rp.ᬬ.親.雳:
					node = new rp.왻(operands[top]);
					break;
				case rp.ᬬ.親.謐:
					// Binary operators pop one slot: the left operand ends up at `top`, the right
					// at `top + 1`, and the new node overwrites the left slot. With nodes A and B
					// at slots 0 and 1, `top` drops to 0 and slot 0 gets the combined node.
					top--;
					this.裷(top, 2);
					// When this is the last token the plain node is built; otherwise the helper
					// further down may return a node that carries a folded constant.
					node = ((tokens.裷() <= 0) ? new rp.tk(operands[top], operands[top + 1]) : this.裷(operands[top], operands[top + 1], top));
					break;
				case rp.ᬬ.親.诃:
					top--;
					this.裷(top, 2);
					node = ((tokens.裷() <= 0) ? new rp.폄(operands[top], operands[top + 1]) : 诃(operands[top], operands[top + 1], top));
					break;
				case rp.ᬬ.親.豶:
					top--;
					node = 詝(operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.贩:
					top--;
					node = this.親(operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.跜:
					top--;
					node = 謐(operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.躏:
					top--;
					this.裷(top, 2);
					node = new rp.ua(operands[top], operands[top + 1]);
					break;
				case rp.ᬬ.親.轂:
					top--;
					node = this.裷<rp.롿>(rp.ᬬ.親.轂, operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.迵:
					top--;
					node = this.裷<rp.뤲>(rp.ᬬ.親.迵, operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.邨:
					top--;
					node = this.裷<rp.맥>(rp.ᬬ.親.邨, operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.酛:
					top--;
					node = this.裷<rp.몘>(rp.ᬬ.親.酛, operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.鈎:
					top--;
					node = this.裷<rp.뭋>(rp.ᬬ.親.鈎, operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.鋁:
					top--;
					node = this.裷<rp.믾>(rp.ᬬ.親.鋁, operands[top], operands[top + 1], top);
					break;
				case rp.ᬬ.親.鍴:
					top--;
					node = new rp.뜙(memoryToken, operands[top], operands[top + 1]);
					break;
				case rp.ᬬ.親.鐧:
					top--;
					node = new rp.ퟶ(memoryToken, operands[top], operands[top + 1]);
					break;
				case rp.ᬬ.親.铚:
					top--;
					node = new rp.쪭(memoryToken, operands[top], operands[top + 1]);
					break;
				case rp.ᬬ.親.顙:
					// Pushes the shared node held in `dvi`, not a new one.
					top++;
					node = dvi;
					break;
				case rp.ᬬ.親.餌:
					tokens.裷(dur, ref dur.ent);
					top++;
					node = this.裷(ref dur.ent, stream.陀());
					break;
				case rp.ᬬ.親.馿:
					// An unreadable name token is marked on the stream and replaced by a #NAME?
					// error node. Sub-types 1, 2, 3, 6 and 7 carry 4 bytes and sub-type 10 carries
					// 13. Any other sub-type skips all remaining tokens, releases the operands
					// already on the stack and leaves the error node as the only operand.
					stream.dmu = true;
					top++;
					int skip;
					switch (tokens.親())
					{
					case 1:
					case 2:
					case 3:
					case 6:
					case 7:
						skip = 4;
						break;
					case 10:
						skip = 13;
						break;
					default:
						while (--top >= 0)
						{
							operands[top].㜤();
							operands[top].㧰(this);
						}
						top = 0;
						skip = tokens.裷();
						break;
					}
					tokens.裷(skip);
					node = this.裷(SpreadsheetGear.ValueError.Name);
					break;
				case rp.ᬬ.親.鬥:
					top++;
					// The error code is one byte, cast to `sg_㤽` and turned into an error value by
					// `kd.裷`.
					node = this.裷(kd.裷((sg_㤽)(int)tokens.親()));
					break;
				case rp.ᬬ.親.鯘:
					top++;
					node = 詝(tokens.親() != 0);
					break;
				case rp.ᬬ.親.鲋:
					top++;
					int value = tokens.豶();
					node = this.親(value);
					break;
				case rp.ᬬ.親.鴾:
					top++;
					node = tokens.裷(this);
					break;
				case rp.ᬬ.親.鷱:
				case rp.ᬬ.親.겠:
				case rp.ᬬ.親.뭏:
				{
					// The array's size is read from the stream, not from the token data, and is
					// stored minus one: stored values 2 and 0 give 3 columns and 1 row.
					int columns = stream.驲() + 1;
					int rows = stream.麤() + 1;
					rp.ᤏ array = new rp.ᤏ(rows, columns);
					for (int row = 0; row < rows; row++)
					{
						for (int column = 0; column < columns; column++)
						{
							// Values are read row by row, each column of a row in turn, straight
							// from the stream.
							array.裷(row, column, stream);
						}
					}
					array.djh = true;
					top++;
					node = new rp.tu(token, array);
					// Skips the 7 bytes the token itself carries after the array's values have
					// been read.
					tokens.裷(7);
					break;
				}
				case rp.ᬬ.親.ꀊ:
				case rp.ᬬ.親.꺹:
				case rp.ᬬ.親.뵨:
					top++;
					// The name index in the token data is 1-based; the helper reads it, and the 2
					// bytes that follow it are skipped here.
					node = 裷(stream, localScope, sheet, ref tokens, token);
					tokens.裷(2);
					break;
				case rp.ᬬ.親.ꂽ:
				case rp.ᬬ.親.꽬:
				case rp.ᬬ.親.븛:
				{
					int row = tokens.豶();
					int column = tokens.豶();
					// The column word holds flags: bit 15 marks the row as relative, bit 14 the
					// column, and the low 8 bits are the column. A word of 0xC003 gives column 3
					// with both parts relative.
					bool rowRelative = (column & 0x8000) != 0;
					bool columnRelative = (column & 0x4000) != 0;
					column &= 0xFF;
					if (rowRelative)
					{
						row = 親(relativeToBase, row, stream);
					}
					if (columnRelative)
					{
						column = 裷(relativeToBase, column, stream);
					}
					top++;
					node = this.裷(token, stream.閍(), row, rowRelative, column, columnRelative, referenceOption);
					break;
				}
				case rp.ᬬ.親.ꅰ:
				case rp.ᬬ.親.뀟:
				case rp.ᬬ.親.뻎:
				{
					int firstRow = tokens.豶();
					int lastRow = tokens.豶();
					int firstColumn = tokens.豶();
					int lastColumn = tokens.豶();
					bool firstRowRelative = (firstColumn & 0x8000) != 0;
					bool firstColumnRelative = (firstColumn & 0x4000) != 0;
					firstColumn &= 0xFF;
					bool lastRowRelative = (lastColumn & 0x8000) != 0;
					bool lastColumnRelative = (lastColumn & 0x4000) != 0;
					lastColumn &= 0xFF;
					// A range from row 0 to 65535 is stretched to end at row 1048575, and columns
					// 0 to 255 are stretched to end at 16383. This happens before relative
					// adjustment, so the checks test the stored values.
					if (firstRow == 0 && lastRow == 65535)
					{
						lastRow = 1048575;
					}
					if (firstColumn == 0 && lastColumn == 255)
					{
						lastColumn = 16383;
					}
					if (firstRowRelative)
					{
						firstRow = 親(relativeToBase, firstRow, stream);
					}
					if (firstColumnRelative)
					{
						firstColumn = 裷(relativeToBase, firstColumn, stream);
					}
					// Once the end has been stretched and `relativeToBase` is set, the end is left
					// as 1048575 (or 16383 for columns) and not shifted.
					if (lastRowRelative && (!relativeToBase || lastRow != 1048575))
					{
						lastRow = 親(relativeToBase, lastRow, stream);
					}
					if (lastColumnRelative && (!relativeToBase || lastColumn != 16383))
					{
						lastColumn = 裷(relativeToBase, lastColumn, stream);
					}
					top++;
					node = this.裷(token, stream.閍(), firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
					break;
				}
				case rp.ᬬ.親.ꈣ:
				case rp.ᬬ.親.냒:
				case rp.ᬬ.親.뾁:
					// Stores the token code raised by 3 for the later binary nodes. The extra data
					// that follows is a count read from the stream times 8 bytes: a count of 2
					// skips 16 bytes, unless `skipMemoryData` is set.
					memoryToken = token + 3;
					tokens.裷(6);
					if (!skipMemoryData)
					{
						int size = stream.麤() * 8;
						stream.雳(size);
					}
					break;
				case rp.ᬬ.親.ꋖ:
				case rp.ᬬ.親.놅:
				case rp.ᬬ.親.쀴:
					tokens.裷(6);
					break;
				case rp.ᬬ.親.ꓯ:
				case rp.ᬬ.親.뎞:
				case rp.ᬬ.親.쉍:
					tokens.裷(4);
					top++;
					node = new rp.탸(token);
					break;
				case rp.ᬬ.親.ꖢ:
				case rp.ᬬ.親.둑:
				case rp.ᬬ.親.쌀:
					tokens.裷(8);
					top++;
					node = new rp.ts(token);
					break;
				case rp.ᬬ.親.ꙕ:
				case rp.ᬬ.親.딄:
				case rp.ᬬ.親.쎳:
				{
					int row = tokens.豶();
					int column = tokens.豶();
					bool rowRelative = (column & 0x8000) != 0;
					bool columnRelative = (column & 0x4000) != 0;
					column &= 0xFF;
					if (rowRelative)
					{
						// The offset is added to the base row and wrapped to 16 bits, then the
						// base is subtracted again with 20-bit wrap. With base row 10 and stored
						// 65535: (65535 + 10) & 0xFFFF = 9, and (9 - 10) & 0xFFFFF = 1048575, so
						// an offset of -1 stays -1 in the wider space.
						row = (row + stream.铚()) & 0xFFFF;
						row = row - stream.铚() & 0xFFFFF;
					}
					if (columnRelative)
					{
						// Same idea for columns: wrap to 8 bits after adding the base column, then
						// to 14 bits after subtracting it.
						column = (column + stream.鐧()) & 0xFF;
						column = column - stream.鐧() & 0x3FFF;
					}
					top++;
					// The token code minus 8 selects the plain cell builder that also serves the
					// absolute-cell case.
					node = this.裷(token - 8, stream.閍(), row, rowRelative, column, columnRelative, referenceOption);
					break;
				}
				case rp.ᬬ.親.AreaN:
				case rp.ᬬ.親.떷:
				case rp.ᬬ.親.쑦:
				{
					int firstRow = tokens.豶();
					int lastRow = tokens.豶();
					int firstColumn = tokens.豶();
					int lastColumn = tokens.豶();
					bool firstRowRelative = (firstColumn & 0x8000) != 0;
					bool firstColumnRelative = (firstColumn & 0x4000) != 0;
					firstColumn &= 0xFF;
					bool lastRowRelative = (lastColumn & 0x8000) != 0;
					bool lastColumnRelative = (lastColumn & 0x4000) != 0;
					lastColumn &= 0xFF;
					if (firstRowRelative)
					{
						firstRow = (firstRow + stream.铚()) & 0xFFFF;
					}
					if (lastRowRelative)
					{
						lastRow = (lastRow + stream.铚()) & 0xFFFF;
					}
					if (firstColumnRelative)
					{
						firstColumn = (firstColumn + stream.鐧()) & 0xFF;
					}
					if (lastColumnRelative)
					{
						lastColumn = (lastColumn + stream.鐧()) & 0xFF;
					}
					if (firstRow == 0 && lastRow == 65535)
					{
						lastRow = 1048575;
					}
					if (firstColumn == 0 && lastColumn == 255)
					{
						lastColumn = 16383;
					}
					if (firstRowRelative)
					{
						firstRow = firstRow - stream.铚() & 0xFFFFF;
					}
					if (lastRowRelative)
					{
						lastRow = lastRow - stream.铚() & 0xFFFFF;
					}
					if (firstColumnRelative)
					{
						firstColumn = firstColumn - stream.鐧() & 0x3FFF;
					}
					if (lastColumnRelative)
					{
						lastColumn = lastColumn - stream.鐧() & 0x3FFF;
					}
					top++;
					node = this.裷(token - 8, stream.閍(), firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
					break;
				}
				case rp.ᬬ.親.ꤡ:
				case rp.ᬬ.親.럐:
				case rp.ᬬ.親.왿:
				{
					rp.횔 external = tokens.裷(stream);
					// The 1-based name index is made 0-based, and the 2 bytes after it are
					// skipped.
					int nameIndex = tokens.豶() - 1;
					tokens.裷(2);
					rp.헡 externalName = null;
					rp.uv localName = null;
					// An external name is resolved only when the external source has a name list
					// with a nonzero `鐧()`. Otherwise the index is looked up among the workbook's
					// own names, and external and local name stay mutually exclusive.
					if (external != null && external.跜().诃() != null && external.跜().诃().鐧() != 0)
					{
						if (external.跜().酛() && !external.跜().贩())
						{
							stream.宀();
						}
						externalName = external.跜().诃().裷((xg)stream, nameIndex);
					}
					else
					{
						localName = stream.陀().鯘().裷(stream.dmp.謐, nameIndex, localScope);
					}
					top++;
					node = new rp.쎯(token, external, externalName, localName);
					break;
				}
				case rp.ᬬ.親.Ref3d:
				case rp.ᬬ.親.뢃:
				case rp.ᬬ.親.윲:
				{
					rp.횔 external = tokens.裷(stream);
					int row = tokens.豶();
					int column = tokens.豶();
					bool rowRelative = (column & 0x8000) != 0;
					bool columnRelative = (column & 0x4000) != 0;
					column &= 0xFF;
					if (rowRelative)
					{
						row = 親(relativeToBase, row, stream);
					}
					if (columnRelative)
					{
						column = 裷(relativeToBase, column, stream);
					}
					top++;
					node = this.裷(token, external, row, rowRelative, column, columnRelative, referenceOption);
					break;
				}
				case rp.ᬬ.親.ꪇ:
				case rp.ᬬ.親.뤶:
				case rp.ᬬ.親.쟥:
				{
					rp.횔 external = tokens.裷(stream);
					int firstRow = tokens.豶();
					int lastRow = tokens.豶();
					int firstColumn = tokens.豶();
					int lastColumn = tokens.豶();
					bool firstRowRelative = (firstColumn & 0x8000) != 0;
					bool firstColumnRelative = (firstColumn & 0x4000) != 0;
					firstColumn &= 0xFF;
					bool lastRowRelative = (lastColumn & 0x8000) != 0;
					bool lastColumnRelative = (lastColumn & 0x4000) != 0;
					lastColumn &= 0xFF;
					if (firstRow == 0 && lastRow == 65535)
					{
						lastRow = 1048575;
					}
					if (firstColumn == 0 && lastColumn == 255)
					{
						lastColumn = 16383;
					}
					if (firstRowRelative)
					{
						firstRow = 親(relativeToBase, firstRow, stream);
					}
					if (firstColumnRelative)
					{
						firstColumn = 裷(relativeToBase, firstColumn, stream);
					}
					if (lastRowRelative && (!relativeToBase || lastRow != 1048575))
					{
						lastRow = 親(relativeToBase, lastRow, stream);
					}
					if (lastColumnRelative && (!relativeToBase || lastColumn != 16383))
					{
						lastColumn = 裷(relativeToBase, lastColumn, stream);
					}
					top++;
					node = this.裷(token, external, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
					break;
				}
				case rp.ᬬ.親.ꬺ:
				case rp.ᬬ.親.맩:
				case rp.ᬬ.親.좘:
					top++;
					// Takes the external source from the token data; the remaining 4 bytes are
					// skipped without building a reference.
					node = new rp.톫(token, tokens.裷(stream));
					tokens.裷(4);
					break;
				case rp.ᬬ.親.AreaErr3d:
				case rp.ᬬ.親.몜:
				case rp.ᬬ.親.쥋:
					top++;
					node = new rp.tt(token, tokens.裷(stream));
					tokens.裷(8);
					break;
				case rp.ᬬ.親.親:
					stream.宀();
					break;
				case rp.ᬬ.親.詝:
					stream.宀();
					break;
				case rp.ᬬ.親.鞦:
					node = new rp.었(operands[top]);
					break;
				case rp.ᬬ.親.驲:
				{
					rp.ᬬ.裷 attributeFlags = (rp.ᬬ.裷)tokens.親();
					ushort attributeData = tokens.豶();
					// The first flag skips a table of (attributeData + 1) 16-bit entries: data 3
					// skips 8 bytes. The second wraps the top node, and the third records a space
					// count.
					if ((attributeFlags & rp.ᬬ.裷.親) != 0)
					{
						tokens.裷((attributeData + 1) * 2);
					}
					else if ((attributeFlags & rp.ᬬ.裷.謐) != 0)
					{
						node = new rp.齓(rp.ᬬ.親.긆, operands[top]);
					}
					else if ((attributeFlags & rp.ᬬ.裷.诃) != 0)
					{
						if ((attributeData & 4) == 0)
						{
							leadingSpace = attributeData;
						}
						else
						{
							deferredSpace = attributeData;
						}
					}
					break;
				}
				case rp.ᬬ.親.ꎉ:
				case rp.ᬬ.親.눸:
				case rp.ᬬ.親.샧:
					tokens.裷(6);
					break;
				case rp.ᬬ.親.ꐼ:
				case rp.ᬬ.親.닫:
				case rp.ᬬ.親.솚:
					memoryToken = token;
					tokens.裷(2);
					break;
				case rp.ᬬ.親.ꞻ:
				case rp.ᬬ.親.뙪:
				case rp.ᬬ.親.씙:
					tokens.裷(2);
					break;
				case rp.ᬬ.親.ꡮ:
				case rp.ᬬ.親.뜝:
				case rp.ᬬ.親.엌:
					tokens.裷(2);
					break;
				case rp.ᬬ.親.麤:
				case rp.ᬬ.親.굓:
				case rp.ᬬ.親.밂:
				{
					// Fixed-arity functions take their argument count from the descriptor; a
					// minimum (`詝`) that differs from the maximum (`謐`) triggers `stream.宀()`.
					int functionIndex = tokens.豶();
					rp.ᤓ function = this.裷(stream, functionIndex);
					int argumentCount = function.詝;
					if (argumentCount != function.謐)
					{
						stream.宀();
					}
					// Moves `top` to the first argument, where the result is then stored. With
					// `top` 4 and three arguments, `top` becomes 2 and the arguments sit in slots
					// 2 to 4. With zero arguments and `top` 1, `top` becomes 2, which acts as a
					// push.
					top = top - argumentCount + 1;
					node = this.裷(token, functionIndex, top, argumentCount, stream.陀());
					break;
				}
				case rp.ᬬ.親.齗:
				case rp.ᬬ.親.긆:
				case rp.ᬬ.親.벵:
				{
					int argumentCount = tokens.親();
					int functionIndex = tokens.豶();
					// For index 255 the stored count includes one extra operand. The remaining
					// count is taken as the arguments, and afterward `top` drops one more slot, so
					// the result replaces that extra operand. With count 3 and `top` 4: the
					// arguments are slots 3 and 4, and the node lands in slot 2.
					if (functionIndex == 255)
					{
						argumentCount--;
					}
					top = top - argumentCount + 1;
					rp.ᤓ function = this.裷(stream, functionIndex);
					// A count outside the descriptor's minimum and maximum triggers `stream.宀()`,
					// but the node is still built.
					if (argumentCount < function.詝 || argumentCount > function.謐)
					{
						stream.宀();
					}
					node = this.裷(token, functionIndex, top, argumentCount, mode, stream.陀());
					if (functionIndex == 255)
					{
						top--;
					}
					break;
				}
				default:
					stream.宀();
					break;
				}
				// Tokens that only skip data or make the `宀()` call leave `node` null, so the
				// operand array is unchanged.
				if (node == null)
				{
					continue;
				}
				// Passes the node through `this.ꪇ.轂` unless `dvw` is set; a leading space
				// attribute then wraps the result once and is cleared.
				node = this.親(node);
				if (leadingSpace != ushort.MaxValue)
				{
					node = this.親(new rp.ty(leadingSpace, node));
					leadingSpace = ushort.MaxValue;
				}
				// A deferred space waits until a node is either a `rp.㻕` whose `ꪇ()` is false or a
				// `rp.었`. A node already wrapped for leading space is tested through its first
				// child.
				if (deferredSpace != ushort.MaxValue)
				{
					rp.tf inner = node;
					if (inner is rp.ty)
					{
						inner = inner.㭖(0);
					}
					if (inner is rp.㻕 && !inner.ꪇ() || inner is rp.었)
					{
						node = this.親(new rp.ty(deferredSpace, node));
						deferredSpace = ushort.MaxValue;
					}
				}
				operands[top] = node;
			}
			while (tokens.裷() > 0);
			// A valid run ends with no remaining data and with exactly one node, in slot 0.
			if (tokens.裷() != 0 || top != 0)
			{
				stream.宀();
			}
			this.裷(0, 1);
			rp.tf result = operands[0];
			result = this.裷(result, mode, wrap);
			scope.dxi.裷((sg_ⅷ)null);
			return result;
		}
		catch
		{
			// Releases each node still on the array, from the top down, before rethrowing;
			// `throw;` keeps the original stack trace.
			while (top >= 0)
			{
				rp.tf operand = operands[top--];
				operand.㜤();
				operand.㧰(this);
			}
			scope.dxi.裷((sg_ⅷ)null);
			throw;
		}
	}

	/// <summary>
	/// Resolves a name token. A name whose owning sheet differs from `sheet` becomes an
	/// external-style node whose code keeps the token's offset from 35, so 35 becomes 57 and 67
	/// becomes 89. Other names become a `rp.싼` bound to `sheet`.
	/// </summary>
	private static rp.tf 裷(xk stream, bool localScope, kd sheet, ref rp.ᬬ.詝 tokens, rp.ᬬ.親 token)
	{
		rp.uv name = stream.陀().鯘().裷(stream.dmp.謐, tokens.豶() - 1, localScope);
		if (name.馿() != null && (object)name.馿() != sheet)
		{
			return new rp.쎯(57 + (token - 35), stream.陀().鲋().裷(name.馿()), null, name);
		}
		return new rp.싼(token, name, sheet);
	}

	/// <summary>
	/// The `㸢` wrapper is applied first, only when both `wrap` and `dur.씙` are set. The `tv`
	/// wrapper goes outermost, whenever `node.閍()` is true and `mode` is not `詝`.
	/// </summary>
	internal rp.tf 裷(rp.tf node, sg_㰉 mode, bool wrap)
	{
		if (wrap & dur.씙)
		{
			node = this.親(new rp.㸢(node));
		}
		if (node.閍() && mode != sg_㰉.詝)
		{
			node = this.親(new rp.tv(node));
		}
		return node;
	}

	/// <summary>
	/// Looks the descriptor up in `duv`. An out-of-range index or an empty slot is reported through
	/// `stream.尳`, with the index in the message, and null is returned.
	/// </summary>
	private rp.ᤓ 裷(xk stream, int index)
	{
		rp.ᤓ function = null;
		if (index >= 0 && index < duv.Length)
		{
			function = duv[index];
		}
		if (function == null)
		{
			stream.尳($"Unable to read unsupported function {index}");
		}
		return function;
	}

	/// <summary>
	/// Passes the node through `this.ꪇ.轂` only when `dvw` is false. `詝` below always does.
	/// </summary>
	internal rp.tf 親(rp.tf node)
	{
		if (!dvw)
		{
			return this.ꪇ.轂(node);
		}
		return node;
	}

	internal rp.tf 詝(rp.tf node)
	{
		return this.ꪇ.轂(node);
	}

	/// <summary>
	/// The unshown helper may reorder the operands and extract a constant. On success, `swapped`
	/// picks `ⅷ` or `tl`, both carrying the constant; otherwise a plain `ti` is built.
	/// </summary>
	internal rp.tf 裷(rp.tf left, rp.tf right, int position)
	{
		double constant = 0.0;
		if (this.裷(ref left, ref right, position, out var swapped, out var _, ref constant))
		{
			if (!swapped)
			{
				return new rp.ⅷ(left, right, constant);
			}
			return new rp.tl(left, right, constant);
		}
		return new rp.ti(left, right);
	}

	/// <summary>
	/// A null sheet gives one of the sheet-less node types. The `뀟` token picks `tn` or `tp`, and
	/// every other token picks `tm` or `to`.
	/// </summary>
	internal rp.tf 裷(rp.ᬬ.親 token, kd sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, sg_㰉 mode)
	{
		if (sheet == null)
		{
			if (token != rp.ᬬ.親.뀟)
			{
				return new rp.tm(token, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
			}
			return new rp.tn(firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative);
		}
		if (token != rp.ᬬ.親.뀟)
		{
			return new rp.to(token, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
		}
		return new rp.tp(sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	/// <summary>
	/// Only the `뤶` token builds `tr`; every other external range builds `tq` with its token.
	/// </summary>
	internal rp.tf 裷(rp.ᬬ.親 token, rp.횔 external, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, sg_㰉 mode)
	{
		if (token != rp.ᬬ.親.뤶)
		{
			return new rp.tq(token, external, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
		}
		return new rp.tr(external, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	/// <summary>
	/// A swapped result always gives `uc`. An unswapped result gives `ud` only when the constant is
	/// nonzero, and every other outcome, including a zero constant, gives `ⵚ`.
	/// </summary>
	internal rp.tf 親(rp.tf left, rp.tf right, int position)
	{
		double constant = 0.0;
		if (this.裷(ref left, ref right, position, out var swapped, out var _, ref constant))
		{
			if (swapped)
			{
				return new rp.uc(left, right, constant);
			}
			if (constant != 0.0)
			{
				return new rp.ud(left, right, constant);
			}
		}
		return new rp.ⵚ(left, right);
	}

	/// <summary>
	/// The five-argument overload reads its arguments from the shared array starting at the given
	/// index, so each wrapper writes its arguments to slots 0 and up, then clears those slots after
	/// the call.
	/// </summary>
	internal rp.tf 裷(rp.ᬬ.親 token, int functionIndex, rp.tf argument1, sg_ⅷ workbook)
	{
		rp.tf[] operands = this.鐧;
		operands[0] = argument1;
		rp.tf result = this.裷(token, functionIndex, 0, 1, workbook);
		operands[0] = null;
		return result;
	}

	internal rp.tf 裷(rp.ᬬ.親 token, int functionIndex, rp.tf argument1, rp.tf argument2, sg_ⅷ workbook)
	{
		rp.tf[] operands = this.鐧;
		operands[0] = argument1;
		operands[1] = argument2;
		rp.tf result = this.裷(token, functionIndex, 0, 2, workbook);
		operands[0] = (operands[1] = null);
		return result;
	}

	internal rp.tf 裷(rp.ᬬ.親 token, int functionIndex, rp.tf argument1, rp.tf argument2, rp.tf argument3, sg_㰉 mode, sg_ⅷ workbook)
	{
		rp.tf[] operands = this.鐧;
		operands[0] = argument1;
		operands[1] = argument2;
		operands[2] = argument3;
		rp.tf result = this.裷(token, functionIndex, 0, 3, workbook);
		operands[0] = operands[1] = operands[2] = null;
		return result;
	}

	internal rp.tf 裷(rp.ᬬ.親 token, int functionIndex, rp.tf argument1, rp.tf argument2, rp.tf argument3, rp.tf argument4, sg_ⅷ workbook)
	{
		rp.tf[] operands = this.鐧;
		operands[0] = argument1;
		operands[1] = argument2;
		operands[2] = argument3;
		operands[3] = argument4;
		rp.tf result = this.裷(token, functionIndex, 0, 4, workbook);
		operands[0] = operands[1] = operands[2] = operands[3] = null;
		return result;
	}
}
