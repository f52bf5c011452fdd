/*
 * Converts between delimited text and worksheet cells. The reader overload splits input on the
 * delimiter, CR and LF, honours double-quoted fields, and gathers each field in the shared coh.ean
 * buffer before storing it. The stream overload walks a range, or the used range from bvy, row by
 * row. It writes each cell's formatted text, quoted when needed, puts the delimiter between
 * columns and ends every row with CR LF.
 */
using SpreadsheetGear.Advanced.Cells;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace SpreadsheetGear {
partial class Worksheet {
	internal class kb {
		private static Dictionary<char, byte> ansiCodes;

		internal static void 査(Worksheet worksheet, sg_浜 reader, char chDelimiter) {
			int maxRow = 0, maxCol = 0, curRow = 0, curCol = 0;
			sg_皆 text = worksheet.coh.ean;
			text.桐(0);
			bool hAlign = false, aLign = false;
			int cha;
			do {
				cha = reader.Read();
				if (cha == -1 || cha == 10 || cha == 13 || cha == chDelimiter) {
					// 0xfffff is the last row index and 0x3fff the last column. A non-empty field
					// on row 1048576 throws, as does anything past that row or column, while an
					// empty line just after the last row is tolerated.
					if (curRow > 0xfffff && text.桲() != 0 || (curRow > 0x100000 || curCol > 0x3fff))
						throw new IOException("File too big.");
					if (curRow > maxRow && curRow <= 0xfffff)
						maxRow = curRow;
					if (text.桲() != 0) {
						// A leading apostrophe forces text; other fields are stored as text only
						// when parsing fails.
						if (text.栿(0) == '\'')
							worksheet.査(curRow, curCol, ref text);
						else {
							bool parsedAsFormula;
							if (!worksheet.査(curRow, curCol, text, ReferenceStyle.A1, hAlign, aLign, out parsedAsFormula, false))
								worksheet.査(curRow, curCol, ref text);
						}
					}
					text.桐(0);
					hAlign = aLign = false;
					if (cha == chDelimiter && ++curCol > maxCol)
						maxCol = curCol;
					if (cha == 13 || cha == 10) {
						curRow++;
						curCol = 0;
						// CR followed by LF counts as one line break.
						if (cha == 13 && reader.栌() == 10)
							reader.Read();
					}
				} else if (cha == '"' && text.桐()) {
					do {
						cha = reader.Read();
						if (cha == -1) {
							// Setting cha to 0 lets the outer loop run once more, read -1 and
							// still store the open field.
							cha = 0;
							break;
						}
						// A doubled quote adds one quote; a single quote ends quoting, and later
						// characters up to the delimiter are appended unquoted.
						if (cha == '"') {
							if (reader.栌() == '"')
								reader.Read();
							else
								break;
						}
						// Fields are capped at 32767 characters, and CR inside quotes is dropped.
						if (text.桲() < 32767 && cha != 0 && cha != '\r') {
							sg_皆.査((char)cha, ref hAlign, ref aLign);
							text.栮((char)cha);
						}
					} while (cha != -1);
				} else if (text.桲() < 32767 && cha != 0) {
					sg_皆.査((char)cha, ref hAlign, ref aLign);
					text.栮((char)cha);
				}
			} while (cha >= 0);
		}

		/// <summary>
		/// Built once on first use and consulted only when writing without a BOM; characters
		/// missing from it become '?'.
		/// </summary>
		private static Dictionary<char, byte> AnsiCodes()
		{
			if (ansiCodes == null)
				ansiCodes = new Dictionary<char, byte>(27) {
					{'Œ', 140}, {'œ', 156}, {'Š', 138}, {'š', 154}, {'Ÿ', 159}, {'Ž', 142}, {'ž', 158}, {'ƒ', 131}, {'ˆ', 136}, {'˜', 152}, {'–', 150}, {'—', 151}, {'‘', 145}, 
					{'’', 146}, {'‚', 130}, {'“', 147}, {'”', 148}, {'„', 132}, {'†', 134}, {'‡', 135}, {'•', 149}, {'…', 133}, {'‰', 137}, {'‹', 139}, {'›', 155}, {'€', 128}, {'™', 153}
				};
			return ansiCodes;
		}

		internal static void 査(Worksheet worksheet, Worksheet.om range, Stream stream, Encoding encoding, bool writeBOM, char chDelimiter) {
			int minRow, minCol, maxRow, maxCol;
			if (range == null) {
				worksheet.汝();
				minRow = worksheet.bvy.cov.桲();
				minCol = worksheet.bvy.cov.栝();
				maxRow = worksheet.bvy.cow.桲();
				maxCol = worksheet.bvy.cow.栝();
			} else {
				minRow = range.Row;
				minCol = range.Column;
				maxRow = minRow + range.RowCount - 1;
				maxCol = minCol + range.ColumnCount - 1;
			}

			sg_犛.wb tmp = worksheet.樛().樛().槗();
			char[] aux = new char[1];   // Needed for GetBytes.
			byte[] auxByteArray = new byte[4]; // Provide up to 4 byte output.
			System.Text.Encoder enc = encoding != null ? encoding.GetEncoder() : null;

			if (writeBOM) {
				// BOM = Byte Order Marker = first 3 bytes of the UTF-8 file/stream.
				stream.WriteByte(0xef);
				stream.WriteByte(0xbb);
				stream.WriteByte(0xbf);
			} 
			// 氪 is paired with 毦 in the finally block.
			tmp.dkn.氪();
			try {
				sg_炝.瀕 vf = tmp.dkn.棩();
				do {
					int columnIndex = minCol;
					do {
						if (worksheet.査(minRow, columnIndex, vf, true)) {
							worksheet.楠(minRow, columnIndex).桐().査(worksheet.樛(), vf, ref worksheet.樽().eah, 10, worksheet.槹().DisplayZeros);
							// The cell's formatted text lands in coh.eah, and its characters are
							// read from index 1 through length.
							sg_皆 cell = worksheet.coh.eah.桡();
							char[] xw = cell.栮();
							int length = cell.桲();

							// If there are CSV delimiters, quote the string.
							bool quote = false;
							// Quoting depends on this fixed set of characters and the delimiter.
							for (int x = 1; x <= length && !quote; x++) {
								switch (xw[x]) {
									case '\x9':		// tab
									case '\xa':		// newline
									case '\xd':		// carriage return
									case '\x22':	// double-quote
									case ',':		// comma
									case '،':		// Arabic
										quote = true;
										break;
									default:
										if (xw[x] == chDelimiter)
											quote = true;
										break;
								}
							}
							// Example: the text a"b needs quoting and is written as "a""b".
							if (quote)
								stream.WriteByte(34);

							for (int c = 1; c <= length; ++c) {
								char cha = xw[c];
								// Below 128 a character is one byte, and 128 to 255 is one byte
								// only without a BOM; higher characters use AnsiCodes or the
								// encoder.
								if (cha < 128 || (cha < 256 && !writeBOM)) {
									if (cha != '"')
										stream.WriteByte((byte)cha);
									else {
										stream.WriteByte(34);
										stream.WriteByte(34);
									}
								} else {
									if (!writeBOM) {
										byte b;
										if (!AnsiCodes().TryGetValue(cha, out b))
											b = 63; // question mark
										stream.WriteByte(b);
									} else {
										// Much slower, but will include all UTF-8 characters.
										aux[0] = cha;
										// flush is false for a high surrogate, so the encoder
										// holds it until the low surrogate arrives in the next
										// call.
										int outputSize = enc.GetBytes(aux, 0, 1, auxByteArray, 0, !char.IsHighSurrogate(cha));
										stream.Write(auxByteArray, 0, outputSize);
									}
								}
							}
							if (quote)
								stream.WriteByte(34);
						}

						// The delimiter goes only between columns, and empty cells still get
						// theirs.
						if (++columnIndex > maxCol)
							break;
						stream.WriteByte((byte)chDelimiter);
					} while (true);
					stream.WriteByte(13);
					stream.WriteByte(10);

				} while (++minRow <= maxRow);
			} finally {
				tmp.dkn.毦();
			}
		}
	}
}
}
