using SpreadsheetGear;
using Xunit;

public class ColorIndexTests
{
	[Fact]
	public void FileIndexesRoundTripThroughThePaletteNumbering()
	{
		// File index 10 is palette 2; file indexes 64 and 65 both give -1, and 7 gives -2.
		Assert.Equal(2, ColorIndexConverter.FromFileIndex(10));
		Assert.Equal(10, ColorIndexConverter.ToForegroundIndex(2));
		Assert.Equal(-1, ColorIndexConverter.FromFileIndex(64));
		Assert.Equal(-1, ColorIndexConverter.FromFileIndex(65));
		Assert.Equal(-2, ColorIndexConverter.FromFileIndex(7));
		// Going back, -1 is 64 in front and 65 behind, and -2 is 82 behind.
		Assert.Equal(65, ColorIndexConverter.ToBackgroundIndex(-1));
		Assert.Equal(64, ColorIndexConverter.ToForegroundIndex(-1));
		Assert.Equal(82, ColorIndexConverter.ToBackgroundIndex(-2));
	}

	[Fact]
	public void ZeroStandsForNoColourInTheFile()
	{
		// A zero in the file becomes 82 and goes back to 0; 70 becomes 64.
		Assert.Equal(82, ColorIndexConverter.NormalizeIndexZeroAsNone(0));
		Assert.Equal(64, ColorIndexConverter.NormalizeIndexZeroAsNone(70));
		Assert.Equal(0, ColorIndexConverter.ToIndexWithZeroAsNone(82));
		Assert.Equal(63, ColorIndexConverter.ToIndexWithZeroAsNone(63));
		Assert.True(ColorIndexConverter.IsPaletteOrAutomatic(65));
		Assert.False(ColorIndexConverter.IsPaletteIndex(64));
	}
}
