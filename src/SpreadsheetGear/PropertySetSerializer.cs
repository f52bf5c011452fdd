/*
 * Reads and writes single property values, each written as a four-byte type tag followed by its
 * data. ReadString decodes strings by code page and stores the resolved Encoding in its ref
 * parameter so later calls reuse it. FindPropertyIndex looks properties up in the shared sg_쒫.dkc
 * table.
 */
using System;
using System.IO;
using System.Text;

namespace SpreadsheetGear
{
	internal class PropertySetSerializer
	{
		static readonly Guid SummaryInformationFormatId = new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9");
		static readonly Guid DocumentSummaryInformationFormatId = new Guid("D5CDD502-2E9C-101B-9397-08002B2CF9AE");
		static readonly Guid UserDefinedPropertiesFormatId = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");

		private enum PropertyType : byte
		{
			Int16 = 2,
			Int32 = 3,
			Double = 5,
			Date = 7,
			BStr = 8,
			Bool = 11,
			Variant = 12,
			LpStr = 30,
			FileTime = 64,
			Blob = 65,
		}

		static int FindPropertyIndex(int propertyId, bool isUserDefined)
		{
			// The first entry that matches both the id and the user-defined flag wins; -1 means
			// nothing matched.
			for (int i = 0; i < sg_쒫.dkc.Length; i++)
			{
				if (sg_쒫.dkc[i].빏 == propertyId &&
					sg_쒫.dkc[i].빚 == isUserDefined)
				{
					return i;
				}
			}
			return -1;
		}

		internal static string ReadString(sg_쎂 context, BinaryReader reader, int length, int codePage, ref Encoding encoding)
		{
			string text = null;
			// An int.MinValue code page is not decoded: context.야() is called, and null is
			// returned if that call returns.
			if (codePage == int.MinValue)
			{
				context.야();
			}
			else if (codePage == 1200)
			{
				// Code page 1200 uses two bytes per character, padded to a multiple of four, so a
				// length of 5 reads 12 bytes.
				int i = length * 2;
				while ((i & 3) != 0)
				{
					i++;
				}
				byte[] array = context.뼫(i);
				if (reader.Read(array, 0, i) != i)
				{
					context.야();
				}
				// Trailing zero characters, such as a terminator, are dropped from the result.
				while (length > 0 && array[length * 2 - 1] == 0 && array[length * 2 - 2] == 0)
				{
					length--;
				}
				context.뻩().efc.뺲(length);
				char[] charArray = context.뻩().efc.뼫();
				for (int j = 0; j < length; j++)
				{
					// Little-endian byte pairs are stored from index 1, which matches the offset
					// passed to the string constructor.
					charArray[j + 1] = (char)(array[j * 2] | ((uint)array[j * 2 + 1] << 8));
				}
				text = new string(charArray, 1, length);
			}
			else
			{
				// An unsupported code page falls back to ASCII.
				if (encoding == null)
				{
					try
					{
						encoding = Encoding.GetEncoding(codePage);
					}
					catch
					{
						encoding = Encoding.ASCII;
					}
				}
				byte[] array2 = context.뼫(length);
				reader.Read(array2, 0, length);
				while (length != 0 && array2[length - 1] == 0)
				{
					length--;
				}
				text = encoding.GetString(array2, 0, length);
			}
			return text;
		}

		/// <summary>
		/// Values of any other type, including null, write nothing, not even a tag.
		/// </summary>
		static void WriteValue(sg_쎂 context, BinaryWriter writer, object value, Encoding encoding)
		{
			string text = value as string;
			if (text != null)
			{
				byte[] array = context.뼫(encoding.GetMaxByteCount(text.Length));
				int bytes = encoding.GetBytes(text, 0, text.Length, array, 0);
				// The written count includes the zero terminator and the padding, so 3 encoded
				// bytes become 4 and 4 become 8.
				array[bytes++] = 0;
				writer.Write((int)PropertyType.LpStr);
				while ((bytes & 3) != 0)
				{
					array[bytes++] = 0;
				}
				writer.Write(bytes);
				writer.Write(array, 0, bytes);
			}
			else if (value is bool)
			{
				bool a1 = (bool)value;
				writer.Write((int)PropertyType.Bool);
				// True is stored as 65535 in a four-byte field.
				writer.Write(a1 ? 65535 : 0);
			}
			else if (value is int)
			{
				int num = (int)value;
				writer.Write((int)PropertyType.Int32);
				writer.Write(num);
			}
			else if (value is double)
			{
				double number = (double)value;
				writer.Write((int)PropertyType.Double);
				writer.Write(number);
			}
			else if (value is DateTime)
			{
				DateTime dateTime = (DateTime)value;
				writer.Write((int)PropertyType.FileTime);
				writer.Write(dateTime.Ticks - 504911232000000000L);
			}
		}
	}
}
