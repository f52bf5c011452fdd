using System;
using System.IO;
using System.IO.Compression;

// Test helper: rewrites one part of a saved xlsx package, as another producer might have written it.
internal static class Packages
{
	internal static byte[] EditPart(byte[] package, string part, Func<string, string> edit)
	{
		MemoryStream stream = new MemoryStream();
		stream.Write(package, 0, package.Length);
		using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Update, true))
		{
			ZipArchiveEntry entry = zip.GetEntry(part);
			string xml;
			using (StreamReader reader = new StreamReader(entry.Open()))
			{
				xml = reader.ReadToEnd();
			}
			entry.Delete();
			using (StreamWriter writer = new StreamWriter(zip.CreateEntry(part).Open()))
			{
				writer.Write(edit(xml));
			}
		}
		return stream.ToArray();
	}
}
