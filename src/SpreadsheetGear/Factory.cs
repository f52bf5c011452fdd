using System;
using System.Globalization;
using SpreadsheetGear.Internal;

namespace SpreadsheetGear
{
	/// <summary>
	/// The way in: creates workbook sets and workbooks. Each call goes through the one shared
	/// WorkbookFactory, which runs the framework check before anything is built.
	/// </summary>
	public class Factory
	{
		internal Factory()
		{
		}

		/// <summary>
		/// Returns a new workbook set with the current culture.
		/// </summary>
		public static IWorkbookSet GetWorkbookSet()
		{
			return WorkbookFactory.GetFactory().GetWorkbookSet();
		}

		public static IWorkbookSet GetWorkbookSet(CultureInfo culture)
		{
			return WorkbookFactory.GetFactory().GetWorkbookSet(culture);
		}

		/// <summary>
		/// Returns a new workbook in a new workbook set of its own.
		/// </summary>
		public static IWorkbook GetWorkbook()
		{
			return WorkbookFactory.GetFactory().GetWorkbook();
		}

		public static IWorkbook GetWorkbook(CultureInfo culture)
		{
			return WorkbookFactory.GetFactory().GetWorkbook(culture);
		}

		/// <summary>
		/// Opens the file in a new workbook set of its own.
		/// </summary>
		public static IWorkbook GetWorkbook(string fileName)
		{
			return WorkbookFactory.GetFactory().GetWorkbook(fileName);
		}

		public static IWorkbook GetWorkbook(string fileName, CultureInfo culture)
		{
			return WorkbookFactory.GetFactory().GetWorkbook(fileName, culture);
		}

		/// <summary>
		/// Refuses a runtime older than .NET Core 3.1 (PlatformInfo.IsModernRuntime).
		/// </summary>
		internal static void CheckFramework()
		{
			if (!PlatformInfo.IsModernRuntime)
			{
				throw new PlatformNotSupportedException("This library requires .NET Core 3.1 or later; this runtime is " + PlatformInfo.RuntimeVersion + ".");
			}
		}

		/// <summary>
		/// Forgets the signed licence record, so the next check finds none.
		/// </summary>
		internal static void ResetSignedLicense()
		{
			LicenseRecord.LicenseRegistry.Clear();
		}
	}
}
