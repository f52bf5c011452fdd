using System.IO;

/// <summary>
/// The characters of a csv or text file, one at a time, with one character of look-ahead, as
/// Worksheet.CsvExporter.Import reads them.
/// </summary>
internal class CsvCharReader
{
	private readonly TextReader reader;

	internal CsvCharReader(TextReader reader)
	{
		this.reader = reader;
	}

	/// <summary>The next character, or -1 at the end.</summary>
	internal int Read()
	{
		return reader.Read();
	}

	/// <summary>The next character without taking it, or -1 at the end.</summary>
	internal int Peek()
	{
		return reader.Peek();
	}
}
