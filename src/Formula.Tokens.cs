using System;

internal partial class FormulaCore
{
	/// <summary>
	/// The stored form of a formula: the token codes, the flags of the attribute token, and the
	/// reader and writer of the token bytes.
	/// </summary>
	internal sealed class FormulaTokens
	{
		/// <summary>Flags of the attribute token (쀉.턁).</summary>
		[Flags]
		internal enum AttributeFlags
		{
			/// <summary>Jump of an IF.</summary>
			If = 2,
			/// <summary>Jump table of a CHOOSE.</summary>
			Choose = 4,
			/// <summary>Jump to the end.</summary>
			Goto = 8,
			/// <summary>SUM of one argument.</summary>
			Sum = 0x10,
			/// <summary>Spacing before the next operand or after it.</summary>
			Space = 0x40
		}

		/// <summary>
		/// Token codes. A reference-like token has three codes: the reference class (0x20 to 0x3F),
		/// the value class (+0x20) and the array class (+0x40). Codes 128 and above are not stored.
		/// </summary>
		internal enum FormulaTokenCode
		{
			뽔,
			/// <summary>Shared or array formula.</summary>
			Exp,
			/// <summary>Data table.</summary>
			Tbl,
			/// <summary>+</summary>
			Add,
			/// <summary>-</summary>
			Sub,
			/// <summary>*</summary>
			Mul,
			/// <summary>/</summary>
			Div,
			/// <summary>^</summary>
			Power,
			/// <summary>&amp;</summary>
			Concat,
			/// <summary>&lt;</summary>
			LT,
			/// <summary>&lt;=</summary>
			LE,
			/// <summary>=</summary>
			EQ,
			/// <summary>&gt;=</summary>
			GE,
			/// <summary>&gt;</summary>
			GT,
			/// <summary>&lt;&gt;</summary>
			NE,
			/// <summary>Intersection (space).</summary>
			Isect,
			/// <summary>Union (,).</summary>
			Union,
			/// <summary>Range (:).</summary>
			Range,
			/// <summary>Unary plus.</summary>
			Uplus,
			/// <summary>Unary minus.</summary>
			Uminus,
			/// <summary>%</summary>
			Percent,
			/// <summary>Parentheses.</summary>
			Paren,
			/// <summary>Missing argument.</summary>
			MissArg,
			/// <summary>Text constant.</summary>
			Str,
			/// <summary>Extended token with a one-byte tag.</summary>
			Extended,
			/// <summary>Attribute (see 뽔).</summary>
			Attr,
			/// <summary>Error constant.</summary>
			Err = 28,
			/// <summary>Logical constant.</summary>
			Bool,
			/// <summary>Integer constant.</summary>
			Int,
			/// <summary>Number constant.</summary>
			Num,
			/// <summary>Array constant.</summary>
			Array,
			/// <summary>Function with a fixed argument count.</summary>
			Func,
			/// <summary>Function with a variable argument count.</summary>
			FuncVar,
			/// <summary>Defined name.</summary>
			Name,
			/// <summary>Cell reference.</summary>
			Ref,
			Area,
			MemArea,
			MemErr,
			MemNoMem,
			MemFunc,
			RefErr,
			AreaErr,
			/// <summary>Relative cell reference.</summary>
			ᰆ,
			AreaN,
			/// <summary>MemAreaN.</summary>
			ᵰ,
			/// <summary>MemNoMemN.</summary>
			ḥ,
			/// <summary>External name.</summary>
			Ớ = 57,
			/// <summary>Cell reference on another sheet.</summary>
			ᾏ,
			Area3d,
			RefErr3d,
			AreaErr3d,
			ArrayV = 64,
			FuncV,
			FuncVarV,
			NameV,
			RefV,
			AreaV,
			MemAreaV,
			MemErrV,
			MemNoMemV,
			MemFuncV,
			RefErrV,
			AreaErrV,
			RefNV,
			AreaNV,
			/// <summary>MemAreaNV.</summary>
			ⱉ,
			MemNoMemNV,
			/// <summary>NameXV.</summary>
			ⶳ = 89,
			Ref3dV,
			Area3dV,
			RefErr3dV,
			/// <summary>AreaErr3dV.</summary>
			AreaErr3dV,
			/// <summary>ArrayA.</summary>
			ArrayA = 96,
			/// <summary>FuncA.</summary>
			FuncA,
			FuncVarA,
			NameA,
			/// <summary>RefA.</summary>
			RefA,
			/// <summary>AreaA.</summary>
			AreaA,
			/// <summary>MemAreaA.</summary>
			MemAreaA,
			/// <summary>MemErrA.</summary>
			MemErrA,
			/// <summary>MemNoMemA.</summary>
			MemNoMemA,
			/// <summary>MemFuncA.</summary>
			MemFuncA,
			/// <summary>RefErrA.</summary>
			RefErrA,
			/// <summary>AreaErrA.</summary>
			AreaErrA,
			/// <summary>RefNA.</summary>
			RefNA,
			/// <summary>AreaNA.</summary>
			AreaNA,
			/// <summary>MemAreaNA.</summary>
			MemAreaNA,
			/// <summary>MemNoMemNA.</summary>
			MemNoMemNA,
			/// <summary>NameXA.</summary>
			NameXA = 121,
			/// <summary>Ref3dA.</summary>
			Ref3dA,
			/// <summary>Area3dA.</summary>
			Area3dA,
			/// <summary>RefErr3dA.</summary>
			RefErr3dA,
			/// <summary>AreaErr3dA.</summary>
			AreaErr3dA,
			OpenParen = 128,
			CloseParen,
			OpenBrace,
			CloseBrace,
			ListSeparator,
			RowSeparator,
			䑓
		}

		/// <summary>Reads the token bytes of one stored formula.</summary>
		internal struct TokenReader
		{
			private readonly byte[] data;

			private readonly ExternalName kind;

			private readonly int end;

			private int position;

			internal TokenReader(byte[] data, int length, int position, ExternalName kind)
			{
				this.data = data;
				// end is the end position of the read, that is the start plus the length. 식()
				// gives the bytes left.
				end = position + length;
				this.position = position;
				this.kind = kind;
			}

			internal int GetRemaining()
			{
				return end - position;
			}

			internal ExternSheetEntry ReadSheetEntry(BiffRecordStream record)
			{
				// With no 䭥 the sheet reference is a single 16-bit index. Otherwise it is two
				// values given to 䭥.
				if (kind == null)
				{
					return record.Cache.QuoteList[this.ReadUInt16()];
				}
				int first = SheetIndex(this.ReadUInt16());
				int second = SheetIndex(this.ReadUInt16());
				return kind.GetExternSheetEntry(record.Workbook, first, second);
			}

			internal byte ReadByte()
			{
				return data[position++];
			}

			/// <summary>65535 gives -1 and 65534 gives -2; any other index stays as it is.</summary>
			private static int SheetIndex(ushort value)
			{
				if (value == 65535)
				{
					return -1;
				}
				if (value == 65534)
				{
					return -2;
				}
				return value;
			}

			internal Formula2 ReadNumber(CalcEngine engine)
			{
				double value = BitConverter.ToDouble(data, position);
				position += 8;
				double magnitude = Math.Abs(value);
				// Infinity and NaN fail this test and become #NUM!. Subnormal values and zero
				// become the shared zero value.
				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return new NumberLiteral(value);
					}
					return engine.GetIntValue(0);
				}
				return engine.GetErrorValue(SpreadsheetGear.ValueError.Num);
			}

			internal void ReadString(꼖 host, ref EscapedNameBuffer text)
			{
				// The string header is a length byte and then a flag. 0 means one byte per
				// character, otherwise two bytes (UTF-16LE).
				int length = data[position];
				if (data[position + 1] == 0)
				{
					text.SetCompressed(data, position + 2, length);
					position += length + 2;
				}
				else
				{
					text.SetUnicode(data, position + 2, length);
					position += length * 2 + 2;
				}
			}

			internal FormulaTokenCode ReadToken()
			{
				return (FormulaTokenCode)data[position++];
			}

			internal ushort ReadUInt16()
			{
				ushort result = (ushort)(data[position] | (data[position + 1] << 8));
				position += 2;
				return result;
			}

			internal void Skip(int count)
			{
				position += count;
			}
		}

		/// <summary>Writes the token bytes of one formula into a growing buffer.</summary>
		internal struct TokenWriter
		{
			private byte[] buffer;

			private bool twoPartSheets;

			private int length;

			/// <summary>The last row and column (zero-based) that a reference may name.</summary>
			internal int MaxRow;

			internal int MaxColumn;

			internal byte[] GetBuffer()
			{
				return buffer;
			}

			internal int GetLength()
			{
				return length;
			}

			internal void Reset(bool twoPartSheets)
			{
				if (buffer == null)
				{
					buffer = new byte[128];
				}
				this.twoPartSheets = twoPartSheets;
				length = 0;
			}

			internal void WriteByte(int value)
			{
				Grow(1);
				buffer[length++] = (byte)value;
			}

			internal void WriteSheetEntry(ExternSheetEntry sheet)
			{
				// In one format a sheet reference is written as one 16-bit index, in the other as
				// two 16-bit values.
				if (!twoPartSheets)
				{
					WriteUInt16(sheet.GetIndex());
					return;
				}
				sheet.GetRecordSheetIndexes(out ushort first, out ushort second);
				WriteUInt16(first);
				WriteUInt16(second);
			}

			internal void WriteUInt16(int value)
			{
				Grow(2);
				buffer[length] = (byte)value;
				buffer[length + 1] = (byte)(value >> 8);
				length += 2;
			}

			/// <summary>Writes a number as its 8 IEEE bytes, low byte first (a tArray number value).</summary>
			internal void WriteDouble(ref double value)
			{
				long bits = BitConverter.DoubleToInt64Bits(value);
				Grow(8);
				for (int i = 0; i < 8; i++)
				{
					buffer[length++] = (byte)(bits >> (8 * i));
				}
			}

			/// <summary>
			/// Writes a BIFF8 string (a tArray text value): the character count (one byte when
			/// shortCount, else 16 bits), the option byte (1 = UTF-16 characters, 0 = one byte each)
			/// and the characters, as BiffRecordStream writes its strings.
			/// </summary>
			internal void WriteString(ref EscapedNameBuffer text, bool shortCount)
			{
				int count = text.Length();
				if (shortCount)
				{
					WriteByte(count);
				}
				else
				{
					WriteUInt16(count);
				}
				bool wide = !text.IsCompressible();
				WriteByte(wide ? 1 : 0);
				for (int i = 0; i < count; i++)
				{
					if (wide)
					{
						WriteUInt16(text.CharAt(i));
					}
					else
					{
						WriteByte(text.CharAt(i));
					}
				}
			}

			/// <summary>Writes a 16-bit value over two bytes already written, at position.</summary>
			internal void WriteUInt16At(int value, int position)
			{
				buffer[position] = (byte)value;
				buffer[position + 1] = (byte)(value >> 8);
			}

			internal void WriteToken(FormulaTokenCode token)
			{
				Grow(1);
				buffer[length++] = (byte)token;
			}

			internal void WriteZeros(int count)
			{
				Grow(count);
				int stop = length + count;
				while (length < stop)
				{
					buffer[length++] = 0;
				}
			}

			private void Grow(int count)
			{
				if (length + count > buffer.Length)
				{
					// The buffer grows by half each time, or to just what is needed if that is
					// more, and keeps the bytes written so far.
					byte[] grown = new byte[Math.Max(buffer.Length * 3 / 2, length + count)];
					Buffer.BlockCopy(buffer, 0, grown, 0, length);
					buffer = grown;
				}
			}
		}
	}
}
