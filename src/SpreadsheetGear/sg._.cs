/*
 * Reads and writes a stream of records held in the byte buffer ddc, each a two-byte type and a
 * two-byte length followed by at most 8224 payload bytes. On read, 뺆 parses the next header into
 * recordType and the payload window ddk..ddi, decrypting it through cryptor when one is set. The
 * string readers cross record boundaries by pulling in records of type qg.뽗. On write, 비(qg)
 * reserves a header, the payload is appended, and 빏() patches the length and encrypts. 얒 closes
 * the current record and opens one of the type held in continueRecordType.
 */
using System;
using SpreadsheetGear.Drawing;

using SpreadsheetGear.Shapes;
using SpreadsheetGear.Themes;

namespace SpreadsheetGear
{
	#region sg_쎂
	internal class sg_쎂 : sg_썷
	{
		#region Constructors

		/// <summary>
		/// The 8224 passed to the base is the same payload limit checked in 빥, 비(qg) and the string
		/// writers.
		/// </summary>
		internal sg_쎂() : base(8224) {}

		#endregion
		#region Instance Fields

		internal bool ddz;
		private sg_핸 cryptor;
		private sg_쌪.븹 bookContext;
		private sg_쌪.븹 altBookContext;
		private sg_쌪.븹 sheetContext;
		private sg_쌪.븹 plainContext;
		private sg_쎂.qg recordType;
		private sg_잭.ul indexMap;
		/// <summary>
		/// This is the record type 얒 opens when output is split. It starts as qg.뽗 and is changed
		/// with 븹(qg).
		/// </summary>
		private sg_쎂.qg continueRecordType = sg_쎂.qg.뽗;

		#endregion
		#region Methods

		internal qg 뻞()
		{
			return recordType;
		}

		/// <summary>
		/// Starts a new record through 얒 when fewer than size bytes remain of the 8224 allowed, so
		/// a value of that size is not split; with 뼠() at 8220, size 6 leaves 4 and forces a new
		/// record.
		/// </summary>
		internal void 빥(int size)
		{
			if (8224 - 뼠() < size)
				얒();
		}

		/// <summary>
		/// Creates the cached context on first use; on later calls it clears the bnu() link when
		/// that link's 뺽() no longer matches 뻿().
		/// </summary>
		internal sg_쌪.븹 뻓()
		{
			if (bookContext == null)
			{
				bookContext = new sg_쌪.븹(this, sg_팦.akm.빏);
				return bookContext;
			}
			if ((bookContext.bnu() != null) && (bookContext.bnu().뺽() != 뻿()))
				bookContext.bnu(null);
			return bookContext;
		}

		/// <summary>
		/// Same caching as 뻓, but for kind akm.비 with its own cache.
		/// </summary>
		internal sg_쌪.븹 뻈()
		{
			if (altBookContext == null)
			{
				altBookContext = new sg_쌪.븹(this, sg_팦.akm.비);
				return altBookContext;
			}
			if ((altBookContext.bnu() != null) && (altBookContext.bnu().뺽() != 뻿()))
				altBookContext.bnu(null);
			return altBookContext;
		}

		/// <summary>
		/// The link is cleared here when its 뻈() differs from 뼶(), not 뻿().
		/// </summary>
		internal sg_쌪.븹 뺽()
		{
			if ((sheetContext == null))
			{
				sheetContext = new sg_쌪.븹(this, sg_팦.akm.븹);
				return sheetContext;
			}
			if ((sheetContext.bnu() != null) && (sheetContext.bnu().뻈() != 뼶())) 
				sheetContext.bnu(null);
			return sheetContext;
		}

		/// <summary>
		/// Unlike the other three getters, this one never clears the link.
		/// </summary>
		internal sg_쌪.븹 뺲()
		{
			if (plainContext == null)
				plainContext = new sg_쌪.븹(this, sg_팦.akm.빏);
			return plainContext;
		}

		/// <summary>
		/// Builds a cryptor over the current payload from ddk to ddi and tells ddq whether the
		/// cryptor's 빰 is apk.븹.
		/// </summary>
		internal void 뺧()
		{
			int start = ddk;
			cryptor = new sg_핸(start, ddc, ddk, ddi - ddk, 뽗.efu, 뽗.뼕());
			if (ddq != null)
				(ddq).븹(뽗.efu, (cryptor.빰 == sg_핸.apk.븹));
		}

		/// <summary>
		/// Opens a qg.쁪 record, creates the cryptor with the kind chosen by ddq.bpf, lets it write
		/// the body, then closes the record; 빏() skips encryption for qg.쁪, so this record stays
		/// unencrypted even though cryptor is now set.
		/// </summary>
		internal void 븹(sg_항 settings)
		{
			비(sg_쎂.qg.쁪);
			int start = ddk;
			sg_쓌.rr rr = (ddq).쀒().뻴();
			cryptor = new sg_핸(rr.dnk.숗, ((ddq).bpf ? sg_핸.apk.븹 : sg_핸.apk.비), start, settings);
			cryptor.븹(this);
			빏();
		}

		/// <summary>
		/// Leaves state unchanged when no cryptor is set; the +4 adds the header size to 뼠().
		/// </summary>
		internal void 븹(ref sg_핸.apj state)
		{
			if (cryptor != null)
				state = cryptor.비(this.뼠() + 4);
		}

		#endregion

		/// <summary>
		/// Absolute position of the end of the current record, counting bytes already in ddm plus
		/// the buffer offset ddi.
		/// </summary>
		internal uint 뺜()
		{
			return (uint)ddm.Position + (uint)ddi;
		}

		/// <summary>
		/// The next record is accepted without 야 only in these cases: it is qg.뽗; it repeats a
		/// preceding 쇠, 쇫 or 쟙; or it is a 짞 after a 짞 whose base.빰() equals 짞 and whose byte read
		/// after 뺜(10) has bit 4 set.
		/// </summary>
		internal override void 앱()
		{
			qg previousType = 뻞();
			뺆();
			if (뻞() == qg.뽗 ||
				previousType == qg.쇠 && 뻞() == qg.쇠 ||
				previousType == qg.쇫 && 뻞() == qg.쇫 ||
				previousType == qg.쟙 && 뻞() == qg.쟙)
				return;
			if (뻞() == qg.짞 && previousType == qg.짞 && base.빰() == (ushort)qg.짞)
			{
				byte b;
				뺜(10);
				b = base.뺲();
				뺜(1);
				if ((b & 4) != 0)
					return;
			}
			야();
		}

		/// <summary>
		/// Masks off the top bit and maps the stored index onto dcr.뺆. Indexes 0 to 3 are used as
		/// they are, and 5 and above shift down by one, so 5 selects entry 4. Index 4, or any index
		/// past the list count, falls back to entry 0.
		/// </summary>
		internal sg_쓸 뺑()
		{
			int index = (int)(base.빰() & 32767);
			if (index >= 4)
			{
				if (index == 4 || index > dcr.뺆.Count)
					index = 1;
				index--;
			}
			return dcr.뺆[index];
		}

		/// <summary>
		/// base.비 is called with 4 and then with the size before each part is used, and ddg ends up
		/// past the payload. With a cryptor, the header position and size are registered first.
		/// Types 셲 and 뺧 then pass only the size, and all other types have their payload decrypted
		/// in place.
		/// </summary>
		internal void 뺆()
		{
			base.비(4);
			recordType = (qg)븹(ddc, ddg);
			int curSize = 븹(ddc, ddg + 2);
			ddg += 4;
			base.비(curSize);
			ddk = ddg;
			ddi = ddk + curSize;
			ddg = ddi;
			int dataIdx;
			if (cryptor != null)
			{
				dataIdx = ddk - 4;
				cryptor.븹(dataIdx, curSize);
				switch (recordType)
				{
					case sg_쎂.qg.셲:
					case sg_쎂.qg.뺧:
						cryptor.븹(curSize);
						break;
					case qg.뻞:
						cryptor.븹(ddc, ddk, ddi);
						break;
					default:
						cryptor.븹(ddc, ddk, ddi);
						break;
				}
			}
		}

		/// <summary>
		/// Reads, at offset into the payload, ddl via 븹, the byte ddd after it, and the format
		/// index at offset+4, then passes all three to ddp.
		/// </summary>
		internal void 빚(int offset)
		{
			offset = offset + ddk;
			ddl = 븹(ddc, offset);
			ddd = ddc[offset + 2];
			SetFormatAt(offset + 4);
			ddp.비(ddl, ddd, 뽢);
		}

		/// <summary>
		/// When 뼫() is true, returns 3 header bytes plus the character bytes. Otherwise only a zero
		/// length is accepted, and 2 is returned.
		/// </summary>
		internal int 빏(ref sg_잗 text)
		{
			int length = base.빰();
			if (뼫())
			{
				int flags = base.뺲();
				return 3 + 빏(length, flags, ref text);
			}
			if (length != 0)
				야();
			return 2;
		}

		/// <summary>
		/// Reads count characters, one byte each for flags 0 and two otherwise. When the payload
		/// runs out, it loads the next record, which must be type 뽗 and non-empty; if this[0] is 0
		/// or 1, that value becomes the new flags before 뺜(1). The return uses the starting width
		/// only: 10 characters with flags 1 give 20.
		/// </summary>
		internal int 빏(int count, int flags, ref sg_잗 text)
		{
			int chunk = 0;
			int byteCount = (flags == 0) ? count : count * 2;
			bool fContinue = false;
			while (true)
			{
				if (flags == 0)
				{
					chunk = Math.Min(count, ddi - ddk);
					if (fContinue)
						text.빏(ddc, ddk, chunk);
					else
						text.븹(ddc, ddk, chunk);
					ddk += chunk;
				}
				else
				{
					chunk = Math.Min(count, ((ddi - ddk) >> 1));
					if (fContinue)
						text.빚(ddc, ddk, chunk);
					else
						text.비(ddc, ddk, chunk);
					ddk += chunk << 1;
				}
				count -= chunk;
				if (count == 0)
					break;
				뺆();
				if (뻞() != qg.뽗 || 뽁() == 0)
					야();
				int option = this[0];
				if (option <= 1)
				{
					flags = option;
					뺜(1);
				}
				fContinue = true;
			}
			return byteCount;
		}

		/// <summary>
		/// Works like 빏(int,int,ref) but clears text first, tests only bit 0 of flags, always takes
		/// new flags from base.뺲() after a split, and returns nothing.
		/// </summary>
		internal void 비(int count, int flags, ref sg_잗 text)
		{
			text.뺲(0);
			text.뺆(count);
			bool fContinue = false;
			int chunk;
			while (true)
			{
				if ((flags & 1) == 0)
				{
					chunk = Math.Min(count, ddi - ddk);
					if (!fContinue)
						text.븹(ddc, ddk, chunk);
					else
						text.빏(ddc, ddk, chunk);
					ddk += chunk;
					count -= chunk;
					if (count == 0) 
						break;
				}
				else
				{
					chunk = Math.Min(count, ((ddi - ddk) >> 1));
					if (!fContinue)
						text.비(ddc, ddk, chunk);
					else
						text.빚(ddc, ddk, chunk);
					ddk += chunk << 1;
					count -= chunk;
					if (count == 0)
						break;
				}
				뺆();
				if (뻞() != qg.뽗)
					야();
				flags = base.뺲();
				fContinue = true;
			}
		}

		internal void 븹(sg_잭 reader, ref bool flag)
		{
			ddn = reader.븹(this, ref flag);
		}
		
		internal int 빻()
		{
			return sg_썋.퐂.px.븹(base.빰());
		}

		/// <summary>
		/// Returns null when count is 0. Any position above maxPosition goes to 야, and a run is
		/// kept only when its font differs from the previous one; fonts A, A, B give two runs, the
		/// array is trimmed, and count becomes 2.
		/// </summary>
		internal sg_잗.ug[] 븹(ref int count, int maxPosition)
		{
			sg_잗.ug[] runs = null;
			if (count != 0)
			{
				runs = new sg_잗.ug[count];
				sg_쓸 lastFont = null;
				int runCount = 0;
				for (int i = 0; i < count; i++)
				{
					ushort position = (ushort)base.빰();
					sg_쓸 font = 뺑();
					if (position > maxPosition)
						야();
					if (font != lastFont)
					{
						runs[runCount++].븹(position, font);
						lastFont = font;
					}
				}
				if (runCount != count)
				{
					sg_잗.ug[] trimmed = new sg_잗.ug[runCount];
					sg_쇠.븹(runs, trimmed, runCount);
					runs = trimmed;
					count = runCount;
				}
			}
			return runs;
		}

		internal void 빏(int offset)
		{
			SetFormatAt(offset + ddk);
		}

		/// <summary>
		/// The index is read low byte first. It falls back to ddq.비() when the entry's 뾤() is true
		/// or its 빏().빚() chain is null.
		/// </summary>
		private void SetFormatAt(int offset)
		{
			ushort formatIndex = (ushort)(ddc[offset] | (ddc[offset + 1] << 8));
			뽢 = dcr.뺜[formatIndex];
			if (뽢.뾤() || (뽢.빏() == null) || (뽢.빏().빚() == null))
				뽢 = ddq.비();
		}

		/// <summary>
		/// Passes bits 16–23 first and bits 0–7 last.
		/// </summary>
		internal sg_쑴 빰()
		{
			int rgb = base.뺆();
			return sg_쑴.븹((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255);
		}

		/// <summary>
		/// Kind 빏 unpacks value low byte first, the reverse of 빰(). Kind 빚 treats value as a color
		/// scheme index, adjusted by sg_쁉 and combined with the tint. Any other kind calls 야 and
		/// still returns dif.
		/// </summary>
		internal sg_쑴 빥()
		{
			sg_쑴.ra kind = (sg_쑴.ra)(byte)base.빰();
			int tint = base.뺑();
			int value = base.뺆();
			뺜(8);
			switch (kind)
			{
				case sg_쑴.ra.븹: return sg_쑴.dif;
				case sg_쑴.ra.비: return sg_쑴.빏(value);
				case sg_쑴.ra.빏: return sg_쑴.븹(value & 255, (value >> 8) & 255, (value >> 16) & 255);
				case sg_쑴.ra.빚:
					ColorSchemeIndex colorSchemeIndex = (ColorSchemeIndex)value;
					sg_쁉.븹(ref colorSchemeIndex);
					return sg_쑴.븹(colorSchemeIndex, tint);
				default:
					야();
					return sg_쑴.dif;
			}
		}

		/// <summary>
		/// Writes the type low byte first and leaves two bytes for the length that 빏() fills. When
		/// a header plus a full payload would pass 16384, base.비() runs first; ddk 8200 gives
		/// 16428. Setting ddi to ddk marks an empty payload.
		/// </summary>
		internal void 비(qg type)
		{
			if (ddk + (8224 + sizeof(ushort)*2) > 16384)
				base.비();
			ddc[ddk] = (byte)type;
			ddc[ddk + 1] = (byte)((int)type >> 8);
			ddk += sizeof(ushort)*2;
			ddi = ddk;
		}

		internal override void 야()
		{
			뻩().쀒();
		}

		internal override void 얇(string message)
		{
			뻩().비(message);
		}

		internal qg 빚()
		{
			return continueRecordType;
		}

		internal void 븹(qg type)
		{
			continueRecordType = type;
		}

		/// <summary>
		/// For 짞, the new record gets the same prefix that 앱 checks when reading, written before
		/// the payload resumes.
		/// </summary>
		internal override void 얒()
		{
			빏();
			비(빚());
			if (빚() == sg_쎂.qg.짞)
			{
				base.빚((int)sg_쎂.qg.짞);
				base.빏(10);
				뺆(6);
				base.빏(1);
			}
		}

		/// <summary>
		/// Bytes below the stream's current position are written into ddm and the position is
		/// restored; the rest is copied into ddc at position minus that position. With the stream
		/// at 100, position 98 and count 4, two bytes go to ddm and two to ddc[0..1].
		/// </summary>
		internal void 븹(byte[] buffer, int offset, int count, uint position)
		{
			int streamPosition = (int)ddm.Position;
			if (position < streamPosition)
			{
				int written = Math.Min(count, streamPosition - (int)position);
				ddm.Position = position;
				ddm.Write(buffer, offset, written);
				ddm.Position = streamPosition;
				count -= written;
				if (count == 0)
					return;
				offset += written;
				position += (uint)written;
			}
			sg_쇠.븹(buffer, offset, ddc, (int)(position - streamPosition), count);
		}

		internal void 븹(sg_썷.qc kind)
		{
			비(sg_쎂.qg.뺧);
			base.빚(1536);
			base.빚((int)kind);
			base.븹((uint)130883497);
			base.븹((uint)65737);
			base.븹((uint)1030);
			빏();
		}

		/// <summary>
		/// The inverse of 뺑: indexes 4 and up are written one higher, so 4 itself is never written.
		/// </summary>
		internal void 븹(sg_쓸 font)
		{
			int index = ((sg_옡<sg_쓸, sg_쓸.sj>)font).뻈();
			base.빚((index >= 4) ? (index + 1) : index);
		}

		/// <summary>
		/// Closes the open record by writing the length ddi − ddk into the two bytes before ddk.
		/// With a cryptor, 쁪 is left as is, 셲 and 뺧 pass only the length, and other types have
		/// their payload encrypted. Moving ddk to ddi lets the next 비(qg) start after this record.
		/// </summary>
		internal void 빏()
		{
			int length = ddi - ddk;
			ddc[ddk - 2] = (byte)length;
			ddc[ddk - 1] = (byte)(length >> 8);
			if (cryptor != null)
			{
				qg type = (qg)(ddc[ddk - 4] | (ddc[ddk - 3] << 8));
				switch (type)
				{
					case sg_쎂.qg.쁪:
						break;
					case sg_쎂.qg.셲:
					case sg_쎂.qg.뺧:
						cryptor.븹(ddj + ddk - 4, length);
						cryptor.븹(length);
						break;
					default:
						cryptor.븹(ddj + ddk - 4, length);
						cryptor.비(ddc, ddk, ddi);
						break;
				}
			}
			ddk = ddi;
		}

		/// <summary>
		/// 얒 runs first when fewer than 3 bytes remain, so the header stays in one record. The
		/// flags value is 1 when text.뼠() is false.
		/// </summary>
		internal int 비(ref sg_잗 text)
		{
			int length = text.뻿();
			if (8224 - 뼠() < 3)
				얒();
			base.빚(length);
			int flags = (!text.뼠() ? 1 : 0);
			뺆(flags);
			return 3 + 븹(ref text, length, flags);
		}

		/// <summary>
		/// Returns count bytes for flags 0, twice count otherwise.
		/// </summary>
		internal int 븹(ref sg_잗 text, int count, int flags)
		{
			int i;
			if (flags == 0)
			{
				for (i = 0; i < count; i++)
					뺆(text[i]);
				return count;
			}
			for (i = 0; i < count; i++)
				base.빚(text[i]);
			return count * sizeof(char);
		}

		/// <summary>
		/// A flags value of -1 makes the loop pick the width of the first chunk itself.
		/// </summary>
		internal void 븹(ref sg_잗 text)
		{
			int length = text.뻿();
			base.빚(length);
			븹(length, -1, ref text);
		}

		/// <summary>
		/// Writes chunks until the 8224 limit, then splits with 얒. After each split, or at the
		/// start when flags is negative, the next width is 1 when text.빻(index, chunk) is false. It
		/// is written ahead of the chunk, with one byte held back for it.
		/// </summary>
		internal void 븹(int count, int flags, ref sg_잗 text)
		{
			int index = 0;
			while (true)
			{
				int chunk;
				if (flags >= 0)
				{
					int written;
					if ((flags & 1) == 0)
					{
						written = Math.Min(count, 8224 - (ddi - ddk));
						for (int end = index + written; index < end; index++)
							뺆(text[index]);
					}
					else
					{
						written = Math.Min(count, ((8224 - (ddi - ddk)) >> 1));
						for (int end = index + written; index < end; index++)
							base.빚(text[index]);
					}
					count -= written;
					if (count == 0)
						break;
					얒();
				}
				chunk = Math.Min(count, 8224 - (ddi - ddk) - 1);
				flags = ((!text.빻(index, chunk)) ? 1 : 0);
				뺆(flags & 1);
			}
		}

		/// <summary>
		/// Patches a two-byte value, low byte first, at an absolute position in ddm or ddc, using
		/// ddo as scratch.
		/// </summary>
		internal void 븹(uint position, int value)
		{
			ddo[0] = (byte)value;
			ddo[1] = (byte)(value >> 8);
			븹(ddo, 0, 2, position);
		}

		internal void 븹(uint position, uint value)
		{
			ddo[0] = (byte)value;
			ddo[1] = (byte)(value >> 8);
			ddo[2] = (byte)(value >> 16);
			ddo[3] = (byte)(value >> 24);
			븹(ddo, 0, 4, position);
		}

		/// <summary>
		/// With a cryptor, a position before the current record's start (뺜() − 뼠()) has its bytes
		/// passed through cryptor with state before being written.
		/// </summary>
		internal void 븹(ref sg_핸.apj state, uint position, uint value)
		{
			ddo[0] = (byte)value;
			ddo[1] = (byte)(value >> 8);
			ddo[2] = (byte)(value >> 16);
			ddo[3] = (byte)(value >> 24);
			if (cryptor != null)
			{
				if (position < 뺜() - 뼠())
					cryptor.븹(ref state, ddo, 0, 4);
			}
			븹(ddo, 0, 4, position);
		}

		internal void 븹(sg_졝 style)
		{
			base.빚(((sg_옡<sg_졝, sg_졝.xc>)style).뻈());
		}

		internal void 비()
		{
			비(sg_쎂.qg.윞);
			빏();
		}

		internal void 븹()
		{
			비(sg_쎂.qg.잢);
			빏();
		}

		internal void 븹(sg_잭.ul map)
		{
			indexMap = map;
		}

		/// <summary>
		/// indexMap must first be set with 븹(sg_잭.ul); while it is null, this throws.
		/// </summary>
		internal int 븹(int index)
		{
			return indexMap.븹(index);
		}

		/// <summary>
		/// These are the type codes used in record headers. 뼠 and 뼫 share 66, and 슐 and 쑞 share
		/// 220, so each pair compares equal.
		/// </summary>
		internal enum qg
		{
			븹 = 34,
			비 = 135,
			빏 = 194,
			빚 = 545,
			빥 = 158,
			빰 = 157,
			빻 = 2174,
			뺆 = 2175,
			뺑 = 64,
			뺜 = 513,
			뺧 = 2057,
			뺲 = 218,
			뺽 = 2147,
			뻈 = 517,
			뻓 = 41,
			뻞 = 133,
			뻩 = 12,
			뻴 = 13,
			뻿 = 433,
			뼊 = 4188,
			뼕 = 432,
			뼠 = 66,
			뼫 = 66,
			뼶 = 125,
			뽁 = 2188,
			뽌 = 2203,
			뽗 = 60,
			뽢 = 169,
			뽭 = 140,
			뽸 = 90,
			뾃 = 215,
			뾎 = 80,
			뾙 = 437,
			뾤 = 82,
			뾯 = 81,
			뾺 = 549,
			뿅 = 85,
			뿐 = 195,
			뿛 = 16,
			뿦 = 512,
			뿱 = 184,
			뿼 = 353,
			쀇 = 446,
			쀒 = 434,
			쀝 = 136,
			쀨 = 10,
			쀳 = 22,
			쀾 = 35,
			쁉 = 23,
			쁔 = 255,
			쁟 = 2151,
			쁪 = 47,
			쁵 = 91,
			삀 = 421,
			삋 = 155,
			삖 = 156,
			삡 = 154,
			사 = 2211,
			삷 = 49,
			샂 = 21,
			샍 = 1054,
			샘 = 6,
			샣 = 1030,
			샮 = 171,
			샹 = 130,
			섄 = 128,
			섏 = 131,
			섚 = 20,
			섥 = 141,
			섰 = 440,
			섻 = 2048,
			셆 = 27,
			셑 = 127,
			셜 = 523,
			셧 = 226,
			셲 = 225,
			셽 = 17,
			솈 = 516,
			솓 = 253,
			솞 = 38,
			솩 = 149,
			솴 = 148,
			솿 = 152,
			쇊 = 229,
			쇕 = 193,
			쇠 = 236,
			쇫 = 235,
			쇶 = 237,
			숁 = 2202,
			숌 = 190,
			숗 = 189,
			숢 = 24,
			숭 = 28,
			숸 = 515,
			쉃 = 93,
			쉎 = 99,
			쉙 = 211,
			쉤 = 445,
			쉯 = 222,
			쉺 = 146,
			슅 = 65,
			슐 = 220,
			슛 = 19,
			슦 = 239,
			슱 = 77,
			슼 = 2187,
			싇 = 14,
			싒 = 43,
			식 = 42,
			싨 = 18,
			싳 = 431,
			싾 = 444,
			쌉 = 429,
			쌔 = 185,
			쌟 = 449,
			쌪 = 15,
			쌵 = 439,
			썀 = 39,
			썋 = 638,
			썖 = 520,
			썡 = 214,
			썬 = 95,
			썷 = 175,
			쎂 = 174,
			쎍 = 221,
			쎘 = 160,
			쎣 = 29,
			쎮 = 161,
			쎹 = 2146,
			쏄 = 1212,
			쏏 = 144,
			쏚 = 150,
			쏥 = 252,
			쏰 = 153,
			쏻 = 519,
			쐆 = 659,
			쐑 = 2194,
			쐜 = 145,
			쐧 = 430,
			쐲 = 198,
			쐽 = 290,
			쑈 = 197,
			쑓 = 241,
			쑞 = 220,
			쑩 = 443,
			쑴 = 242,
			쑿 = 251,
			쒊 = 259,
			쒕 = 249,
			쒠 = 213,
			쒫 = 180,
			쒶 = 181,
			쓁 = 246,
			쓌 = 248,
			쓗 = 182,
			쓢 = 240,
			쓭 = 205,
			쓸 = 247,
			씃 = 208,
			씎 = 210,
			씙 = 209,
			씤 = 177,
			씯 = 256,
			씺 = 178,
			악 = 176,
			앐 = 227,
			앛 = 317,
			앦 = 234,
			앱 = 566,
			야 = 2190,
			얇 = 96,
			얒 = 2198,
			얝 = 40,
			얨 = 438,
			얳 = 223,
			얾 = 94,
			엉 = 425,
			엔 = 426,
			엟 = 427,
			엪 = 352,
			엵 = 132,
			였 = 26,
			옋 = 61,
			옖 = 574,
			옡 = 25,
			올 = 92,
			옷 = 134,
			왂 = 129,
			왍 = 89,
			왘 = 224,
			왣 = 2172,
			왮 = 2173,
			왹 = 448,
			욄 = 354,
			욏 = 442,
			욚 = 4177,
			욥 = 4176,
			우 = 4122,
			욻 = 4106,
			웆 = 4108,
			웑 = 4194,
			웜 = 4166,
			웧 = 4125,
			웲 = 4129,
			웽 = 4161,
			윈 = 4119,
			윓 = 4191,
			윞 = 4147,
			윩 = 4193,
			윴 = 4199,
			윿 = 4128,
			읊 = 4098,
			읕 = 4116,
			읠 = 4130,
			읫 = 4124,
			읶 = 4195,
			잁 = 4102,
			잌 = 4132,
			잗 = 4157,
			잢 = 4148,
			잭 = 4192,
			잸 = 4200,
			쟃 = 4134,
			쟎 = 4146,
			쟙 = 4198,
			쟤 = 4174,
			쟯 = 4117,
			쟺 = 4163,
			젅 = 4120,
			점 = 4103,
			젛 = 4105,
			젦 = 4135,
			젱 = 51,
			젼 = 4156,
			졇 = 4121,
			졒 = 4107,
			졝 = 4149,
			졨 = 4196,
			졳 = 4175,
			졾 = 4158,
			좉 = 4160,
			좔 = 4168,
			좟 = 4123,
			좪 = 4187,
			좵 = 4171,
			죀 = 4189,
			죋 = 4099,
			죖 = 4118,
			죡 = 4109,
			죬 = 4170,
			죷 = 4165,
			줂 = 4164,
			줍 = 4197,
			줘 = 4159,
			줣 = 4133,
			줮 = 4154,
			줹 = 4126,
			쥄 = 4097,
			쥏 = 4127,
			쥚 = 2049,
			쥥 = 2128,
			쥰 = 2129,
			쥻 = 2130,
			즆 = 2131,
			즑 = 2132,
			즜 = 2133,
			즧 = 2134,
			즲 = 2135,
			즽 = 2136,
			질 = 2137,
			짓 = 2138,
			짞 = 2150,
			짩 = 2154,
			짴 = 2155,
			짿 = 2204,
			쨊 = 2205,
			쨕 = 2206,
			쨠 = 2212,
			쨫 = 2213,
			쨶 = 2214,
			쩁 = 2215,
			쩌 = 2249,
			쩗 = 2250,
			쩢 = 2251
		}
	}
	#endregion
}
