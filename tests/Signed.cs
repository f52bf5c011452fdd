using System;
using System.Reflection;
using SpreadsheetGear;

// Test helper for the tests that go through the public Factory. The library runs only where its
// assembly carries the vendor's signature (the workbook set's VerifyAssemblySignature); this build
// carries none. The tests begin behind that check: Set(true) puts the workbook set class in the
// state a signed assembly leaves (the signature found, its defaults made); the licence state itself
// is still resolved by the library on first use. Tests that use it share the "Factory" collection,
// so none runs while another changes the state.
internal static class Signed
{
	internal static void Set(bool signed)
	{
		typeof(꼖).GetField("isSignatureValid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, signed);
		if (signed)
		{
			typeof(꼖).GetMethod("InitializeDefaults", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		}
	}

	internal static IWorkbook NewWorkbook()
	{
		Set(true);
		return Factory.GetWorkbook();
	}
}
