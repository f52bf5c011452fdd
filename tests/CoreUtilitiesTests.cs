using Xunit;

public class CoreUtilitiesTests
{
	[Fact]
	public void DecodeSpacesStopsAtTheQuery()
	{
		// Only a %20 before the '?' is decoded, and a NUL ends the text when encoding.
		Assert.Equal("a b?c%20d", Utilities.DecodeSpaces("a%20b?c%20d"));
	}

	[Fact]
	public void EncodeSpacesEndsAtNul()
	{
		Assert.Equal("a%20b", Utilities.EncodeSpaces("a b\0c"));
	}

	[Fact]
	public void ConvertToCrLfCountsLfCrAsTwoBreaks()
	{
		Assert.Equal("a\r\n\r\nb", Utilities.ConvertToCrLf("a\n\rb"));
	}
}
