/*
 * Reads strings out of OLE property set streams and writes the summary and document summary
 * information streams from a workbook's built-in and custom document properties. Write first lays
 * down a fixed header and a section list whose offsets are zero placeholders. It then builds each
 * section in two passes over the same properties: the first writes id and offset pairs with zero
 * offsets, and the second writes the values through WriteValue and records where each one began.
 * Afterwards it seeks back to patch the section offset, size, entry count and each relative
 * offset, so both passes must visit the same properties in the same order.
 */
using SpreadsheetGear;
using System;
using System.IO;
using System.Text;

internal class BiffPropertySetSerializer
{
	internal const string SummaryInformationName = "\u0005SummaryInformation";
	internal const string DocumentSummaryInformationName = "\u0005DocumentSummaryInformation";
	private const string UndefinedValueText = "Undefined value";
	private static readonly Guid SummaryInformationFormatId = new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9");
	private static readonly Guid DocumentSummaryInformationFormatId = new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE");
	private static readonly Guid UserDefinedPropertiesFormatId = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");
	private const int FirstSection = 0;
	private const int SecondSection = 1;
	private const ushort ByteOrderMark = ushort.MaxValue - 1; //65534
	private const ushort FormatVersion = 0;
	private const uint OsVersion = 0x00020000 | 10;
	private const ulong ClassIdLow = 0uL;
	private const ulong ClassIdHigh = 0uL;

	private enum VariantType : byte
	{
		Int16 = 2,
		Int32,

		Double = 5,

		Date = 7,
		String,

		Boolean = 11,

		Variant = 12,

		AnsiString = 30,

		FileTime = 64,
		Blob
	}

	/// <summary>
	/// Linear search of BuiltinDefinitions for an entry matching both the property id and the
	/// stream it belongs to; returns its index, or -1 when none matches.
	/// </summary>
	static int FindBuiltinDefinition(int propertyId, bool isSummaryInformation)
	{
		for (int a = 0; a < BuiltinDocumentProperties.BuiltinDefinitions.Length; a++)
			if (BuiltinDocumentProperties.BuiltinDefinitions[a].Pid == propertyId && BuiltinDocumentProperties.BuiltinDefinitions[a].InSummaryInformation == isSummaryInformation)
				return a;
		return -1;
	}

	/// <summary>
	/// Returns a string of length units read at the reader's position; encoding is resolved from
	/// codePage on first use and handed back through the ref, so later calls skip the lookup.
	/// </summary>
	internal static string ReadString(BiffRecordStream context, BinaryReader reader, int length, int codePage, ref Encoding encoding)
	{
		string result = null;
		// An int.MinValue code page is reported as corrupt data and leaves the result null.
		if (codePage == int.MinValue)
		{
			context.OnCorruptData();
		}
		else if (codePage == 1200)
		{
			// Code page 1200 stores two little-endian bytes per character, and the read is rounded
			// up to a multiple of 4, so a length of 3 reads 8 bytes.
			int byteCount = length * 2;
			while ((byteCount & 3) != 0)
				byteCount++;
			byte[] bytes = context.EnsureBufferCapacity(byteCount);
			if (reader.Read(bytes, 0, byteCount) != byteCount)
				context.OnCorruptData();
			// Trailing NUL characters are dropped from the count before the string is built.
			while (length > 0 && bytes[length * 2 - 1] == 0 && bytes[length * 2 - 2] == 0)
				length--;
			context.Document.addressBuffer.Resize(length);
			char[] chars = context.Document.addressBuffer.GetCharArray();
			// Characters go into the shared char array from index 1, matching the start index
			// passed to the string constructor.
			for (int i = 0; i < length; i++)
				chars[i + 1] = (char)(bytes[i * 2] | (bytes[i * 2 + 1] << 8));
			result = new string(chars, 1, length);
		}
		else
		{
			if (encoding == null)
			{
				try
				{
					encoding = Encoding.GetEncoding(codePage);
				}
				catch
				{
					// A code page the runtime cannot resolve falls back to ASCII.
					encoding = Encoding.ASCII;
				}
			}
			byte[] bytes = context.EnsureBufferCapacity(length);
			reader.Read(bytes, 0, length);
			// Trailing zero bytes are trimmed, so a NUL-terminated value decodes without its
			// terminator.
			while (length != 0 && bytes[length - 1] == 0)
				length--;
			result = encoding.GetString(bytes, 0, length);
		}
		return result;
	}

	/// <summary>
	/// Writes a typed property value to the stream.
	/// </summary>
	private static void WriteValue(BiffRecordStream context, BinaryWriter writer, object value, Encoding encoding)
	{
		// Strings are encoded with the given encoding, NUL-terminated and zero-padded to a
		// multiple of 4, and the written count includes the padding; "ab" in UTF-8 gives 2 bytes,
		// a NUL and one pad byte, so the count is 4.
		if (value is string text)
		{
			var buffer = context.EnsureBufferCapacity(encoding.GetMaxByteCount(text.Length));
			int numWritten = encoding.GetBytes(text, 0, text.Length, buffer, 0);
			buffer[numWritten++] = 0;
			// Each type tag is written as a 4-byte int, so the value after it starts 4-byte
			// aligned.
			writer.Write((int)VariantType.AnsiString);
			while ((numWritten & 3) != 0)
				buffer[numWritten++] = 0;
			writer.Write(numWritten);
			writer.Write(buffer, 0, numWritten);

			return;
		}

		if (value is bool boolVal)
		{
			writer.Write((int)VariantType.Boolean);
			// True is stored as 65535 and false as 0, in a 4-byte field.
			writer.Write(boolVal ? 65535 : 0);
			return;
		}

		if (value is int intValue)
		{
			writer.Write((int)VariantType.Int32);
			writer.Write(intValue);
			return;
		}

		if (value is double doubleValue)
		{
			writer.Write((int)VariantType.Double);
			writer.Write(doubleValue);
			return;
		}

		if (value is DateTime dateTimeVal)
		{
			writer.Write((int)VariantType.FileTime);
			// Stored as a FileTime: the DateTime's ticks less a fixed offset, as a 64-bit value. A
			// value of any other type writes no bytes.
			writer.Write(dateTimeVal.Ticks - 504911232000000000L);
		}
	}
	/// <summary>
	/// Writes one property set to stream and disposes the stream; isSummaryInformation selects the
	/// summary stream, otherwise the document summary stream, which may add a user-defined section.
	/// </summary>
	internal static void Write(BiffRecordStream context, Stream stream, bool isSummaryInformation)
	{
		using (stream)
		using (BinaryWriter a_write = new BinaryWriter(stream))
		{
			Workbook a_workbookParts = context.Workbook;

			a_write.Write(ByteOrderMark);
			a_write.Write(FormatVersion);
			a_write.Write(OsVersion);
			// The class id is 16 zero bytes, written as two zero ulongs.
			a_write.Write(ClassIdLow);
			a_write.Write(ClassIdHigh);
			// The summary stream's first section always holds built-in properties; the document
			// summary stream's first section does so only when it has built-in properties to
			// write.
			bool indSum = isSummaryInformation || a_workbookParts.GetBuiltinDocumentProperties().HasProperties(false);
			// There are two sections only for a document summary stream with both built-in and
			// loaded custom properties; with custom properties alone, its single section is the
			// user-defined one.
			var numSets = (uint)((!isSummaryInformation && a_workbookParts.GetCustomDocumentProperties().LoadedCount != 0) & indSum ? 2 : 1);
			a_write.Write(numSets);
			long summaryInfoPos = 0L, docSumInfoPos = 0L;
			for (int a_setNum = 0; a_setNum < numSets; a_setNum++)
			{
				if (a_setNum == 0 & indSum)
				{
					a_write.Write(isSummaryInformation ? SummaryInformationFormatId.ToByteArray() : DocumentSummaryInformationFormatId.ToByteArray());
					// Records where this section's offset placeholder sits so it can be patched
					// once the section is written.
					summaryInfoPos = stream.Position;
				}
				else
				{
					a_write.Write(UserDefinedPropertiesFormatId.ToByteArray());
					docSumInfoPos = stream.Position;
				}
				a_write.Write(0u);
			}
			var encoding = Encoding.UTF8;
			StructList<uint> offsets = default;
			offsets.Initialize();
			for (int a_setNum = 0; a_setNum < numSets; a_setNum++)
			{
				bool indSumCase = a_setNum == 0 & indSum;
				offsets.Clear();
				// Section start; the two zero ints are placeholders for its byte size and entry
				// count.
				uint absoluteBlockPos = (uint)stream.Position;
				a_write.Write(0);
				a_write.Write(0);

				// Pass 0 writes the id and offset table with zero offsets; pass 1 writes the
				// values in the same order while offsets records each value's absolute position.
				for (int pass = 0; pass < 2; pass++)
				{

					if (!indSumCase)
					{
						if (pass == 0)
						{
							// User-defined sections begin with the dictionary entry, id 0, which
							// maps each custom property id to its name.
							a_write.Write(0);
							a_write.Write(0);
						}
						else
						{
							offsets.Add((uint)stream.Position);
							// Placeholder for the dictionary's entry count, patched after the
							// section is done.
							a_write.Write(0);
							FormatWin arrayOfDocProps = context.Workbook.GetCustomDocumentProperties();
							for (int i = 0; i < arrayOfDocProps.LoadedCount; i++)
							{
								// Custom ids start at 2 so they clash with neither the dictionary
								// (0) nor the code page (1); each name is written after its byte
								// count, which includes a trailing NUL.
								a_write.Write(i + 2);
								var documentProperty = arrayOfDocProps[i].GetName();
								var documentPropertyBytes = context.EnsureBufferCapacity(encoding.GetMaxByteCount(documentProperty.Length));
								int numWritten = encoding.GetBytes(documentProperty, 0, documentProperty.Length, documentPropertyBytes, 0);
								documentPropertyBytes[numWritten++] = 0;
								a_write.Write(numWritten);
								a_write.Write(documentPropertyBytes, 0, numWritten);
							}
						}
					}

					if (pass == 0)
                    {
						// Id 1 holds the code page, written in pass 1 as a 2-byte type tag, 2 pad
						// bytes, the code page of the UTF-8 encoding used for all strings, and 2
						// more pad bytes.
						a_write.Write(1);
						a_write.Write(0);
					}
                    else
                    {
						offsets.Add((uint)stream.Position);
						a_write.Write((ushort)2);
						a_write.Write((ushort)0);
						a_write.Write((ushort)encoding.CodePage);
						a_write.Write((ushort)0);
					}

					if (indSumCase)
					{
						ref var arrayOfSIPs = ref a_workbookParts.GetBuiltinDocumentProperties().GetProperties();
						for (int i = 0; i < arrayOfSIPs.GetCount(); i++)
						{
							DocumentProperty property = arrayOfSIPs.GetItem(i);
							// Null properties and properties without a value are skipped in both
							// passes, keeping the table and the value list aligned.
							if (property != null && property.GetValue() is object theobj)
							{
								ref var definition = ref BuiltinDocumentProperties.BuiltinDefinitions[property.GetIndex()];
								// Only built-in properties that belong to this stream are written.
								if (definition.InSummaryInformation == isSummaryInformation)
								{
									if (pass == 0)
									{
										a_write.Write((uint)definition.Pid);
										a_write.Write(0);
									}
									else
									{
										offsets.Add((uint)stream.Position);
										// The built-in property at index 6 is written in its
										// string form.
										if (property.GetIndex() == 6)
										{
											theobj = theobj.ToString();
										}
										WriteValue(context, a_write, theobj, encoding);

									}
								}
							}
						}
					}
					else
					{
						FormatWin arrayOfDocProps = a_workbookParts.GetCustomDocumentProperties();
						for (int i = 0; i < arrayOfDocProps.LoadedCount; i++)
						{
							CustomDocumentProperty submain = arrayOfDocProps[i];
							if (pass == 0)
							{
								// These ids match the ones given to the same names in the
								// dictionary.
								a_write.Write(i + 2);
								a_write.Write(0);
							}
							else
							{
								offsets.Add((uint)stream.Position);
								WriteValue(context, a_write, submain.GetValue(), encoding);
							}
						}
					}
				}

				var pos2 = stream.Position;
				// Patches the section list entry with this section's absolute start.
				stream.Position = indSumCase ? summaryInfoPos : docSumInfoPos;
				a_write.Write(absoluteBlockPos);
				stream.Position = absoluteBlockPos;
				uint blockSize = (uint)(pos2 - absoluteBlockPos);
				stream.Position = absoluteBlockPos;
				a_write.Write(blockSize);
				a_write.Write(offsets.GetCount());

				for (int i = 0; i < offsets.GetCount(); i++)
				{
					// Each table entry is 8 bytes and follows the 8-byte size and count header,
					// and its offset is the entry's second half; entry 1 of a section starting at
					// 48 has its offset at 68, and a value at absolute 100 is stored there as 52.
					stream.Position = absoluteBlockPos + 8 + i * 8 + 4;
					a_write.Write(offsets.GetItem(i) - absoluteBlockPos);
				}

				if (!indSumCase)
				{
					// The dictionary count excludes the dictionary and code page entries, so three
					// custom properties give 5 offsets and a count of 3.
					stream.Position = offsets.GetItem(0);
					a_write.Write(offsets.GetCount() - 2);
				}

				// Returns to the section end so the next section follows it.
				stream.Position = pos2;
			}
		}
	}
}
