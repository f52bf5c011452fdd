/*
 * Checks that shapes, charts, form controls and fills built through the workbook API keep their
 * geometry and settings, both in memory and after a round trip. Each test starts from a new
 * workbook and works on its first worksheet. A round trip takes one of three paths: SavedAndOpened
 * writes a temporary .xlsx and reopens it; SaveToMemory with OpenFromMemory stays in memory; or a
 * temporary .xls file is written and deleted in a finally block. OnePixelPng, WriteChunk and
 * BigEndian build the small image that AddPicture needs. The class sits in the xUnit "Factory"
 * collection, so it does not run in parallel with other classes in that collection.
 */
using System;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using Xunit;

[Collection("Factory")]
public class FactoryShapesTests
{
	[Fact]
	public void ACommentAndATextBoxAreAddedAndReadBack()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["B2"].AddComment("Checked");
		// The comment's text is read back through its shape's text frame.
		Assert.Equal("Checked", sheet.Cells["B2"].Comment.Shape.TextFrame.Characters.Text);
		IShape box = sheet.Shapes.AddTextBox(10, 20, 100, 50);
		// The cell comment counts as a shape, so adding one text box brings the count to 2.
		Assert.Equal(2, sheet.Shapes.Count);
		// Looking a shape up by its name returns the same instance that the add call returned.
		Assert.Same(box, sheet.Shapes[box.Name]);
	}

	[Fact]
	public void ALineWithAnArrowheadAndAPictureAreAddedAndMoved()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		// AddLine takes two end points, as the bounds below show: from (10, 20) to (110, 70) gives
		// width 110 - 10 = 100 and height 70 - 20 = 50.
		IShape line = sheet.Shapes.AddLine(10, 20, 110, 70);
		Assert.Equal(ShapeType.Line, line.Type);
		line.Line.EndArrowheadStyle = ArrowheadStyle.Triangle;
		Assert.Equal(ArrowheadStyle.Triangle, line.Line.EndArrowheadStyle);
		Assert.Equal(10, line.Left, 1);
		Assert.Equal(20, line.Top, 1);
		Assert.Equal(100, line.Width, 1);
		Assert.Equal(50, line.Height, 1);

		// Unlike AddLine, AddPicture takes left, top, width and height directly, so its bounds
		// read back exactly as they were passed.
		IShape picture = sheet.Shapes.AddPicture(OnePixelPng(), 30, 40, 60, 45);
		Assert.Equal(ShapeType.Picture, picture.Type);
		Assert.Equal(30, picture.Left, 1);
		Assert.Equal(40, picture.Top, 1);
		Assert.Equal(60, picture.Width, 1);
		Assert.Equal(45, picture.Height, 1);
		Assert.Equal(2, sheet.Shapes.Count);

		// Adding 10 to Left moves the picture from 30 to 40 without stretching it, so Width stays
		// 60.
		picture.Left += 10;
		Assert.Equal(40, picture.Left, 1);
		Assert.Equal(60, picture.Width, 1);
	}

	[Fact]
	public void BoundsSetWithTheAspectRatioLockedTakeTheGivenWidthAndHeight()
	{
		IShape box = Signed.NewWorkbook().Worksheets[0].Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		((ShapeFactory.ShapeImpl)box).SetBounds(10, 20, 60, 60, true, false, false, true);
		Assert.True(box.LockAspectRatio);
		Assert.Equal(60, box.Width, 1);
		Assert.Equal(60, box.Height, 1);
	}

	[Fact]
	public void AShapeWhollyInDeletedRowsOrColumnsKeepsNoHeightOrWidth()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape box = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 100, 50, 80, 40);
		// The box spans 50 to 90 points vertically, inside the deleted rows. It collapses to zero
		// height at the top but keeps its width of 80.
		sheet.Cells["1:10"].EntireRow.Delete();
		Assert.Equal(0, box.Top, 1);
		Assert.Equal(0, box.Height, 1);
		Assert.Equal(80, box.Width, 1);
		// This shape spans 100 to 120 points horizontally, inside the columns that are deleted
		// next.
		IShape tall = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 100, 50, 20, 40);
		// The width of A:B is measured before the deletion. Those columns are untouched, so this
		// is where the collapsed shape's left edge should land.
		double left = sheet.Cells["A1:B1"].Width;
		sheet.Cells["C:D"].EntireColumn.Delete();
		Assert.Equal(left, tall.Left, 1);
		Assert.Equal(0, tall.Width, 1);
		Assert.Equal(40, tall.Height, 1);
	}

	[Fact]
	public void TwoShapesAreGroupedAndTheGroupEnclosesThem()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape first = sheet.Shapes.AddTextBox(10, 20, 100, 50);
		IShape second = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 60, 90, 80, 40);
		Assert.Equal(2, sheet.Shapes.Count);

		// The shapes are looked up again by name and passed as an array to form the range that is
		// grouped.
		IShapeRange range = sheet.Shapes.GetShapeRange(new[] { sheet.Shapes[first.Name], sheet.Shapes[second.Name] });
		IShape group = range.Group();
		Assert.Equal(ShapeType.Group, group.Type);
		// The group's bounds are the union of both shapes. Left is min(10, 60) = 10 and top is
		// min(20, 90) = 20. The right edge is max(110, 140) = 140, so width is 130. The bottom is
		// max(70, 130) = 130, so height is 110.
		Assert.Equal(10, group.Left, 1);
		Assert.Equal(20, group.Top, 1);
		Assert.Equal(130, group.Width, 1);
		Assert.Equal(110, group.Height, 1);
		// Grouping replaces the two shapes with one group in the collection.
		Assert.Equal(1, sheet.Shapes.Count);
		Assert.Same(group, sheet.Shapes[group.Name]);
	}

	[Fact]
	public void ASurfaceChartSavedAsAPackageOpensWithItsTypeAndSeries()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:C3"].Value = new object[,] { { 1.0, 4.0, 2.0 }, { 2.0, 5.0, 3.0 }, { 3.0, 6.0, 1.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		// With columns as series, the 3 x 3 block gives three series, one per column.
		chart.SetSourceData(sheet.Cells["A1:C3"], RowCol.Columns);
		chart.ChartType = ChartType.Surface;
		IChart opened = SavedAndOpened(sheet).Shapes[0].Chart;
		Assert.Equal(ChartType.Surface, opened.ChartType);
		Assert.Equal(3, opened.SeriesCollection.Count);
		// Series indexes start at zero, so series 2 is column C. Its Values read back as a formula
		// string that references C1:C3.
		Assert.Equal("=Sheet1!$C$1:$C$3", (string)opened.SeriesCollection[2].Values);
	}

	[Fact]
	public void WhereTheAxesCrossIsKeptThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = new object[,] { { 1.0 }, { 2.0 }, { 3.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		// Setting CrossesAt alone is enough: after reloading, Crosses reads Custom.
		chart.Axes[AxisType.Value].CrossesAt = 2.5;
		chart.Axes[AxisType.Category].Crosses = AxisCrosses.Maximum;
		IAxes opened = SavedAndOpened(sheet).Shapes[0].Chart.Axes;
		Assert.Equal(AxisCrosses.Custom, opened[AxisType.Value].Crosses);
		Assert.Equal(2.5, opened[AxisType.Value].CrossesAt);
		Assert.Equal(AxisCrosses.Maximum, opened[AxisType.Category].Crosses);
	}

	[Fact]
	public void AColumnChartWithALineOnASecondaryAxisKeepsItsScaleThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:B3"].Value = new object[,] { { 1.0, 40.0 }, { 2.0, 45.0 }, { 3.0, 30.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:B3"], RowCol.Columns);
		chart.ChartType = ChartType.ColumnClustered;
		// Series 1 is the column B series. It alone becomes a line on the secondary axis, while
		// series 0 stays clustered columns.
		chart.SeriesCollection[1].ChartType = ChartType.Line;
		chart.SeriesCollection[1].AxisGroup = AxisGroup.Secondary;
		chart.Axes[AxisType.Value, AxisGroup.Secondary].MaximumScale = 60;
		IChart opened = SavedAndOpened(sheet).Shapes[0].Chart;
		Assert.Equal(ChartType.Line, opened.SeriesCollection[1].ChartType);
		Assert.Equal(AxisGroup.Secondary, opened.SeriesCollection[1].AxisGroup);
		IAxis secondary = opened.Axes[AxisType.Value, AxisGroup.Secondary];
		// Only the secondary value axis gets a fixed maximum of 60. The primary value axis must
		// still be automatic after the save.
		Assert.False(secondary.MaximumScaleIsAuto);
		Assert.Equal(60, secondary.MaximumScale);
		Assert.True(opened.Axes[AxisType.Value].MaximumScaleIsAuto);
	}

	[Fact]
	public void AScatterChartWithASeriesOnASecondaryAxisKeepsItsScaleThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:C3"].Value = new object[,] { { 1.0, 40.0, 5.0 }, { 2.0, 45.0, 6.0 }, { 3.0, 30.0, 7.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:C3"], RowCol.Columns);
		chart.ChartType = ChartType.XYScatter;
		chart.SeriesCollection[1].AxisGroup = AxisGroup.Secondary;
		chart.Axes[AxisType.Value, AxisGroup.Secondary].MaximumScale = 60;
		IChart opened = SavedAndOpened(sheet).Shapes[0].Chart;
		Assert.Equal(AxisGroup.Secondary, opened.SeriesCollection[1].AxisGroup);
		IAxis secondary = opened.Axes[AxisType.Value, AxisGroup.Secondary];
		// The secondary value axis must exist again after reloading, before its scale can be
		// checked.
		Assert.NotNull(secondary);
		Assert.False(secondary.MaximumScaleIsAuto);
		Assert.Equal(60, secondary.MaximumScale);
		Assert.True(opened.Axes[AxisType.Value].MaximumScaleIsAuto);
	}

	[Fact]
	public void ASpaceFormattedApartInATextBoxIsKeptThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape box = sheet.Shapes.AddTextBox(10, 20, 200, 50);
		// In "Net Sales", characters 0 to 2 ("Net") are bold and 4 to 8 ("Sales") are italic. The
		// space at index 3 gets neither.
		box.TextFrame.Characters.Text = "Net Sales";
		box.TextFrame.GetCharacters(0, 3).Font.Bold = true;
		box.TextFrame.GetCharacters(4, 5).Font.Italic = true;
		ITextFrame opened = SavedAndOpened(sheet).Shapes[box.Name].TextFrame;
		Assert.Equal("Net Sales", opened.Characters.Text);
		Assert.True(opened.GetCharacters(0, 3).Font.Bold);
		// The space must not pick up bold from the run before it, so the runs must not be merged
		// on save or load.
		Assert.False(opened.GetCharacters(3, 1).Font.Bold);
		Assert.True(opened.GetCharacters(4, 5).Font.Italic);
	}

	[Fact]
	public void ReplacingBoldTextInATextBoxLeavesTheTextAfterItPlain()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		ITextFrame frame = sheet.Shapes.AddTextBox(10, 20, 200, 50).TextFrame;
		frame.Characters.Text = "abcdefghij";
		// Bold covers indexes 3 to 5, which is "def".
		frame.GetCharacters(3, 3).Font.Bold = true;
		// Replacing "cdefgh" (start 2, length 6) with "X" leaves "ab" + "X" + "ij" = "abXij". That
		// removes the whole bold run.
		frame.GetCharacters(2, 6).Text = "X";
		Assert.Equal("abXij", frame.Characters.Text);
		// Indexes 3 and 4 now hold "i" and "j", and they must not inherit the removed run's bold.
		Assert.False(frame.GetCharacters(3, 1).Font.Bold);
		Assert.False(frame.GetCharacters(4, 1).Font.Bold);
	}

	[Fact]
	public void OptionButtonsShareTheirLinkedCellWhichHoldsTheCheckedOnesPlace()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape first = sheet.Shapes.AddFormControl(FormControlType.OptionButton, 10, 20, 80, 20);
		IShape second = sheet.Shapes.AddFormControl(FormControlType.OptionButton, 10, 50, 80, 20);
		first.ControlFormat.LinkedCell = "$E$1";
		second.ControlFormat.Value = 1;
		// Checking the second button writes 2.0 into E1 and clears the first button's value to 0.
		Assert.Equal(2.0, sheet.Cells["E1"].Value);
		Assert.Equal(0, first.ControlFormat.Value);
		Assert.Equal("$E$1", second.ControlFormat.LinkedCell);
	}

	[Fact]
	public void ASpinnerValueAboveItsMaxIsRefusedAndTheValueKept()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IControlFormat spinner = sheet.Shapes.AddFormControl(FormControlType.Spinner, 10, 20, 20, 40).ControlFormat;
		spinner.Max = 50;
		spinner.Value = 7;
		// The out-of-range value throws, and the earlier value of 7 is kept.
		Assert.Throws<ArgumentOutOfRangeException>(() => spinner.Value = 100);
		Assert.Equal(7, spinner.Value);
	}

	[Fact]
	public void LoweringASpinnersMaxBelowItsMinPullsMinAndValueDown()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IControlFormat spinner = sheet.Shapes.AddFormControl(FormControlType.Spinner, 10, 20, 20, 40).ControlFormat;
		spinner.Min = 10;
		spinner.Value = 10;
		// Lowering Max to 5, below Min 10, pulls Min and Value down to 5 as well.
		spinner.Max = 5;
		Assert.Equal(5, spinner.Max);
		Assert.Equal(5, spinner.Min);
		Assert.Equal(5, spinner.Value);
	}

	[Fact]
	public void RaisingASpinnersMinAboveItsMaxPullsMaxAndValueUp()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IControlFormat spinner = sheet.Shapes.AddFormControl(FormControlType.Spinner, 10, 20, 20, 40).ControlFormat;
		spinner.Max = 100;
		// Raising Min to 200, above Max 100, pulls Max and the current value up to 200.
		spinner.Min = 200;
		Assert.Equal(200, spinner.Min);
		Assert.Equal(200, spinner.Max);
		Assert.Equal(200, spinner.Value);
	}

	[Fact]
	public void AHorizontalGradientReadsBackAsHorizontalBeforeAndAfterAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape shape = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		shape.Fill.TwoColorGradient(GradientStyle.HorizontalFromBottom);
		Assert.Equal(GradientStyle.HorizontalFromBottom, shape.Fill.GradientStyle);
		// The style is checked a second time after an xlsx round trip.
		Assert.Equal(GradientStyle.HorizontalFromBottom, SavedAndOpened(sheet).Shapes[shape.Name].Fill.GradientStyle);
	}

	[Fact]
	public void AMirroredPresetGradientsStopsRiseAndEndOnTheFirstColour()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape shape = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		shape.Fill.PresetGradient(GradientStyle.HorizontalFromEdges, PresetGradientType.Daybreak);
		IGradientStops stops = shape.Fill.GradientStops;
		// The mirrored Daybreak preset gives 7 stops. Positions must rise strictly, and the last
		// stop repeats the first stop's colour.
		Assert.Equal(7, stops.Count);
		for (int i = 1; i < stops.Count; i++)
			Assert.True(stops[i - 1].Position < stops[i].Position);
		Assert.Equal(stops[0].Color.RGB, stops[stops.Count - 1].Color.RGB);
	}

	[Fact]
	public void AReversedMirroredPresetGradientsStopsRiseAndStayOpaqueThroughAnXlsSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape shape = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		shape.Fill.PresetGradient(GradientStyle.HorizontalFromMiddle, PresetGradientType.Daybreak);
		// This round trip uses the xls format through memory, not the temporary .xlsx.
		IFillFormat fill = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(sheet.SaveToMemory(FileFormat.Excel8)).Worksheets[0].Shapes[0].Fill;
		IGradientStops stops = fill.GradientStops;
		Assert.Equal(7, stops.Count);
		for (int i = 1; i < stops.Count; i++)
			Assert.True(stops[i - 1].Position < stops[i].Position);
		// After the xls load the fill must stay fully opaque: transparency 0 and foreground alpha
		// 255.
		Assert.Equal(0.0, fill.Transparency);
		Assert.Equal(255, fill.ForeColor.RGB.A);
	}

	[Fact]
	public void AxisTitlesAreKeptThroughAnXlsSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = new object[,] { { 1.0 }, { 2.0 }, { 3.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		chart.Axes[AxisType.Value].HasTitle = true;
		chart.Axes[AxisType.Value].AxisTitle.Text = "Amount";
		chart.Axes[AxisType.Category].HasTitle = true;
		chart.Axes[AxisType.Category].AxisTitle.Text = "Month";
		// The "N" format gives 32 hex digits without hyphens, so each run uses a new file name.
		// The finally block deletes the file even when an assertion fails.
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
		try
		{
			sheet.SaveAs(path, FileFormat.Excel8);
			IAxes opened = Factory.GetWorkbook(path).Worksheets[0].Shapes[0].Chart.Axes;
			Assert.Equal("Amount", opened[AxisType.Value].AxisTitle.Text);
			Assert.Equal("Month", opened[AxisType.Category].AxisTitle.Text);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AnAutoShapesColoursAreOpaqueAfterAnXlsSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape shape = sheet.Shapes.AddShape(AutoShapeType.Oval, 10, 20, 100, 50);
		shape.Fill.ForeColor.RGB = Color.FromArgb(200, 10, 20);
		shape.Line.ForeColor.RGB = Color.FromArgb(0, 0, 200);
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
		try
		{
			sheet.SaveAs(path, FileFormat.Excel8);
			IShape opened = Factory.GetWorkbook(path).Worksheets[0].Shapes[shape.Name];
			// Both sides are compared through ToArgb, so alpha is part of the check along with the
			// colour channels.
			Assert.Equal(Color.FromArgb(200, 10, 20).ToArgb(), opened.Fill.ForeColor.RGB.ToArgb());
			Assert.Equal(Color.FromArgb(0, 0, 200).ToArgb(), opened.Line.ForeColor.RGB.ToArgb());
			Assert.Equal(0, opened.Fill.Transparency);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ALineCalloutAndARoundedCalloutKeepTheirTypes()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape line = sheet.Shapes.AddShape(AutoShapeType.LineCallout2, 10, 10, 50, 50);
		IShape rounded = sheet.Shapes.AddShape(AutoShapeType.RoundedRectangularCallout, 100, 10, 50, 50);
		// The line callout's type is checked in memory. The rounded callout's type is checked
		// after an in-memory xlsx round trip.
		Assert.Equal(AutoShapeType.LineCallout2, line.AutoShapeType);
		IWorksheet read = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(sheet.SaveToMemory(FileFormat.OpenXMLWorkbook)).Worksheets[0];
		Assert.Equal(AutoShapeType.RoundedRectangularCallout, read.Shapes[rounded.Name].AutoShapeType);
	}

	[Fact]
	public void ADropDownsItemsAndSelectionAreKeptThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape dropDown = sheet.Shapes.AddFormControl(FormControlType.DropDown, 10, 20, 100, 20);
		dropDown.ControlFormat.AddItem("one");
		dropDown.ControlFormat.AddItem("two");
		// Inserting "zero" at index 0 puts it ahead of the two items added first.
		dropDown.ControlFormat.AddItem("zero", 0);
		dropDown.ControlFormat.ListIndex = 2;
		IControlFormat opened = SavedAndOpened(sheet).Shapes[dropDown.Name].ControlFormat;
		Assert.Equal(new[] { "zero", "one", "two" }, opened.List);
		Assert.Equal(2, opened.ListIndex);
	}

	[Fact]
	public void AChartOpenedFromAnXlsLaysOutItsAutomaticScale()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = new object[,] { { 10.0 }, { 20.0 }, { 40.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		chart.HasLegend = true;
		chart.Legend.Position = LegendPosition.Bottom;
		// For the values 10, 20 and 40, the automatic maximum works out to 45 before any save.
		Assert.Equal(45.0, chart.Axes[AxisType.Value].MaximumScale);
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
		try
		{
			sheet.SaveAs(path, FileFormat.Excel8);
			IChart opened = Factory.GetWorkbook(path).Worksheets[0].Shapes[0].Chart;
			Assert.Equal(LegendPosition.Bottom, opened.Legend.Position);
			// After the xls load the maximum must still be automatic and must still come out at
			// 45.
			Assert.True(opened.Axes[AxisType.Value].MaximumScaleIsAuto);
			Assert.Equal(45.0, opened.Axes[AxisType.Value].MaximumScale);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AShapeInAChartIsKeptThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = new object[,] { { 10.0 }, { 20.0 }, { 40.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		// The text box is added to the chart's own shape collection, not to the worksheet's.
		chart.Shapes.AddTextBox(30, 40, 90, 30).TextFrame.Characters.Text = "Note";
		IShapes opened = SavedAndOpened(sheet).Shapes[0].Chart.Shapes;
		Assert.Equal(1, opened.Count);
		Assert.Equal(ShapeType.TextBox, opened[0].Type);
		Assert.Equal("Note", opened[0].TextFrame.Characters.Text);
		// A precision of 0 compares the values rounded to whole points.
		Assert.Equal(30, opened[0].Left, 0);
		Assert.Equal(40, opened[0].Top, 0);
		Assert.Equal(90, opened[0].Width, 0);
	}

	[Fact]
	public void ALineInAChartIsKeptThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = new object[,] { { 10.0 }, { 20.0 }, { 40.0 } };
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		// As on a worksheet, the line runs between two points, so its width is 120 - 30 = 90.
		chart.Shapes.AddLine(30, 40, 120, 70);
		IShapes opened = SavedAndOpened(sheet).Shapes[0].Chart.Shapes;
		Assert.Equal(1, opened.Count);
		Assert.Equal(ShapeType.Line, opened[0].Type);
		Assert.Equal(90, opened[0].Width, 0);
	}

	/// <summary>
	/// Saves the sheet's workbook as a temporary .xlsx, reopens it and returns only its first
	/// worksheet. The file is deleted as soon as the workbook is opened, so callers work only with
	/// the reopened workbook's data.
	/// </summary>
	private static IWorksheet SavedAndOpened(IWorksheet sheet)
	{
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			return Factory.GetWorkbook(path).Worksheets[0];
		}
		finally
		{
			File.Delete(path);
		}
	}

	// A shape whose style has a reference without a colour (an empty <a:effectRef idx="0"/>, as
	// other producers write it) is copied with its sheet: the copy keeps no colour there instead of
	// failing on the missing one.
	[Fact]
	public void AShapeWithAnEmptyStyleReferenceIsCopiedWithItsSheet()
	{
		// Only the rectangle's drawing part is edited here; the rest of the package is saved
		// unchanged.
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		byte[] package = Packages.EditPart(sheet.SaveToMemory(FileFormat.OpenXMLWorkbook), "xl/drawings/drawing1.xml", xml =>
		{
			int start = xml.IndexOf("<a:effectRef");
			// 14 is the length of "</a:effectRef>". The removal therefore runs from the opening
			// tag through the closing tag, and the empty element is inserted in its place.
			return xml.Remove(start, xml.IndexOf("</a:effectRef>") + 14 - start).Insert(start, "<a:effectRef idx=\"0\"/>");
		});
		IWorksheet read = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(package).Worksheets[0];
		// The sheet is copied after itself, and the copy must still hold the one shape.
		IWorksheet copy = (IWorksheet)read.CopyAfter(read);
		Assert.Equal(1, copy.Shapes.Count);
	}

	// A 1x1 grey PNG: signature, IHDR, IDAT (zlib stored block) and IEND, each chunk with its CRC.
	private static byte[] OnePixelPng()
	{
		var stream = new System.IO.MemoryStream();
		// Writes the fixed eight-byte PNG signature ahead of the chunks.
		stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		WriteChunk(stream, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 0, 0, 0, 0 });
		byte[] raw = { 0, 128 };
		// This is the zlib Adler-32 sum of raw. For raw = {0, 128}: a = 1, b = 1 after the first
		// byte, then a = 129, b = 130, giving (130 << 16) | 129.
		uint a = 1, b = 0;
		foreach (byte x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
		uint adler = (b << 16) | a;
		// The stored block carries raw uncompressed and is followed by the checksum, most
		// significant byte first.
		WriteChunk(stream, "IDAT", new byte[] { 0x78, 0x01, 1, 2, 0, 0xFD, 0xFF, raw[0], raw[1],
			(byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler });
		WriteChunk(stream, "IEND", new byte[0]);
		return stream.ToArray();
	}

	private static void WriteChunk(System.IO.Stream stream, string type, byte[] data)
	{
		// A chunk is its data length, its type, its data and a CRC. The CRC covers the type and
		// data but not the length.
		byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
		stream.Write(BigEndian((uint)data.Length));
		stream.Write(typeBytes);
		stream.Write(data);
		// The register starts at all ones, and the result is XORed with all ones before writing,
		// as CRC-32 requires.
		uint crc = 0xFFFFFFFF;
		foreach (byte[] part in new[] { typeBytes, data })
			foreach (byte x in part)
			{
				crc ^= x;
				// The CRC is computed bit by bit without a table: eight shift-and-XOR steps per
				// byte.
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
		stream.Write(BigEndian(crc ^ 0xFFFFFFFF));
	}

	private static byte[] BigEndian(uint value)
	{
		// Most significant byte first, the order PNG uses for lengths and CRCs.
		return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
	}
}
