using System.Collections.Generic;
using System.Linq;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using Xunit;

[Collection("Factory")]
public class FactoryDrawingTests
{
	[Fact]
	public void FormattedCellsAreDrawnWithTheirShownTextAtTheirPlaces()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = 1234.5;
		cells["A1"].NumberFormat = "#,##0.00";
		cells["B1"].Value = "Bold";
		cells["B1"].Font.Bold = true;
		cells["A3"].Value = "Third";

		// The sheet's view lays out its visible rows and columns and, on its first paint, draws the
		// cells of its whole area: each cell from its value and format, measured and drawn by its row.
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		GridView view = new GridView(worksheet, new SheetWindow(sheet, device));
		view.SetBounds(0, 0, 0, 0, 300, 100);
		view.GetLayout().UpdateLayout(device);
		view.Paint(context);
		int[] lefts = { 0, worksheet.GetColumnWidthPixels(device, 0), 0 };
		lefts[2] = lefts[1] + worksheet.GetColumnWidthPixels(device, 1);

		var texts = context.Drawn.Where(item => item.Operation == "Text").ToList();
		int height = worksheet.GetRowHeightPixels(device, 0);
		Assert.Equal(new[] { "1,234.50", "Bold", "Third" }, texts.Select(item => item.Text));
		Assert.InRange(texts[0].Bounds.GetLeft(), lefts[0], lefts[1]);
		Assert.InRange(texts[1].Bounds.GetLeft(), lefts[1], lefts[2]);
		Assert.InRange(texts[2].Bounds.GetLeft(), lefts[0], lefts[1]);
		Assert.InRange(texts[2].Bounds.GetTop(), 2 * height, 3 * height);
	}

	[Fact]
	public void TheSheetViewDrawsZerosAndFormulasAsItsWindowSays()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 0.0;
		sheet.Cells["A2"].Formula = "=1+1";

		// A new sheet's window shows zeros; with DisplayFormulas on, a formula cell shows its formula.
		Assert.Equal(new[] { "0", "2" }, DrawnTexts(sheet));
		sheet.WindowInfo.DisplayFormulas = true;
		Assert.Equal(new[] { "0", "=1+1" }, DrawnTexts(sheet));
		sheet.WindowInfo.DisplayFormulas = false;
		sheet.WindowInfo.DisplayZeros = false;
		Assert.Equal(new[] { "", "2" }, DrawnTexts(sheet));
	}

	[Fact]
	public void ANumberTooWideForItsColumnIsDrawnAsHashMarks()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 123456789;
		sheet.Cells["A1"].NumberFormat = "#,##0.00";

		// "123,456,789.00" does not fit a standard-width column: the cell shows "#" marks across it.
		Assert.Matches("^#+$", DrawnTexts(sheet).Single());
	}

	[Fact]
	public void ACellsSolidFillIsDrawnUnderItsText()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["B2"].Value = "Blue";
		sheet.Cells["B2"].Interior.Color = Colors.Blue;
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		GridView view = new GridView(worksheet, new SheetWindow(sheet, device));
		view.SetBounds(0, 0, 0, 0, 300, 100);
		view.GetLayout().UpdateLayout(device);
		view.Paint(context);

		// The fill covers B2 and the gridlines on its right and bottom, before the text is drawn.
		int width = worksheet.GetColumnWidthPixels(device, 0), height = worksheet.GetRowHeightPixels(device, 0);
		var fill = context.Drawn.Single(item => item.Color.ToArgb() == Colors.Blue.ToArgb());
		Assert.Equal(new IntRect(width, height, width + 1, height + 1), fill.Bounds);
		Assert.True(context.Drawn.IndexOf(fill) < context.Drawn.FindIndex(item => item.Text == "Blue"));
	}

	private static IEnumerable<string> DrawnTexts(IWorksheet sheet)
	{
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		GridView view = new GridView(worksheet, new SheetWindow(sheet, device));
		view.SetBounds(0, 0, 0, 0, 300, 100);
		view.GetLayout().UpdateLayout(device);
		view.Paint(context);
		return context.Drawn.Where(item => item.Operation == "Text").Select(item => item.Text).ToList();
	}

	[Fact]
	public void TheSheetViewDrawsTheShapesOnItAfterItsCells()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = "Cell";
		IShape box = sheet.Shapes.AddTextBox(20, 30, 80, 30);
		box.TextFrame.Characters.Text = "Note";
		IShape oval = sheet.Shapes.AddShape(AutoShapeType.Oval, 120, 40, 60, 40);

		// On its first paint the view lays the sheet's shapes out over its visible cells and draws
		// them after the cells, each at its place, through the host's device (a stand-in).
		Worksheet worksheet = (Worksheet)sheet;
		SystemDrawingDevice device = new SystemDrawingDevice();
		device.Initialize(worksheet, false, 100);
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		GridView view = new GridView(worksheet, new SheetWindow(sheet, device));
		view.SetBounds(0, 0, 0, 0, 400, 200);
		view.GetLayout().UpdateLayout(device);
		view.Paint(context);

		var texts = context.Drawn.Where(item => item.Operation == "Text").ToList();
		Assert.Equal(new[] { "Cell", "Note" }, texts.Select(item => item.Text));
		Assert.Equal(PixelBounds(device, box).GetLeft(), texts[1].Bounds.GetLeft());
		Assert.Equal(PixelBounds(device, box).GetTop(), texts[1].Bounds.GetTop());
		// The sheet places a shape by its cell anchor: to a pixel of its place in points.
		IntRect drawn = context.Drawn.Single(item => item.Text == "Oval").Bounds, place = PixelBounds(device, oval);
		Assert.All(new[] { drawn.GetLeft() - place.GetLeft(), drawn.GetTop() - place.GetTop(), drawn.GetWidth() - place.GetWidth(), drawn.GetHeight() - place.GetHeight() }, offset => Assert.InRange(offset, -1, 1));
	}

	[Fact]
	public void ATextBoxAndAChartOnTheSheetAreDrawnWithTheirTextTitleAndColumns()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 1.0;
		sheet.Cells["A2"].Value = 2.0;
		sheet.Cells["A3"].Value = 3.0;
		IShape box = sheet.Shapes.AddTextBox(20, 20, 80, 30);
		box.TextFrame.Characters.Text = "Note";
		IShape chartShape = sheet.Shapes.AddChart(10, 80, 300, 200);
		IChart chart = chartShape.Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		chart.ChartType = ChartType.ColumnClustered;
		chart.HasTitle = true;
		chart.ChartTitle.Text = "Totals";

		// Each shape is drawn by the off-screen shape host, placed on the sheet's pixel area.
		RenderDevice device = ((Worksheet)sheet).getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		IntRect boxBounds = PixelBounds(device, box);
		IntRect chartBounds = PixelBounds(device, chartShape);
		new ChartShapeHost(box).Render(context, new IntRect(0, 0, 2000, 2000), boxBounds);
		new ChartShapeHost(chartShape).Render(context, new IntRect(0, 0, 2000, 2000), chartBounds);

		var note = context.Drawn.Single(item => item.Text == "Note");
		Assert.Equal(boxBounds.GetLeft(), note.Bounds.GetLeft());
		Assert.Equal(boxBounds.GetTop(), note.Bounds.GetTop());
		var title = context.Drawn.Single(item => item.Text == "Totals");
		Assert.InRange(title.Bounds.GetLeft() + title.Bounds.GetWidth() / 2, chartBounds.GetLeft() + chartBounds.GetWidth() / 2 - 2, chartBounds.GetLeft() + chartBounds.GetWidth() / 2 + 2);
		Assert.InRange(title.Bounds.GetTop(), chartBounds.GetTop(), chartBounds.GetTop() + chartBounds.GetHeight() / 4);
		// The plot is drawn before the title and the legend: its three columns stand on one
		// baseline inside the chart, as tall as 1, 2 and 3; the legend's key has their colour.
		int titleIndex = context.Drawn.IndexOf(title);
		var columns = context.Drawn.Take(titleIndex).Where(item => item.Operation == "FillShape").ToList();
		var key = context.Drawn.Skip(titleIndex).Single(item => item.Operation == "FillShape");
		Assert.Equal(3, columns.Count);
		Assert.All(columns, column => Assert.Equal(key.Color, column.Color));
		Assert.NotEqual(0, key.Color.ToArgb());
		Assert.True(key.Bounds.GetHeight() > 0);
		Assert.All(columns, column => Assert.True(chartBounds.Contains(column.Bounds.GetLeft(), column.Bounds.GetTop())));
		Assert.All(columns, column => Assert.Equal(columns[0].Bounds.GetBottom(), column.Bounds.GetBottom()));
		Assert.InRange(columns[1].Bounds.GetHeight(), 2 * columns[0].Bounds.GetHeight() - 2, 2 * columns[0].Bounds.GetHeight() + 2);
		Assert.InRange(columns[2].Bounds.GetHeight(), 3 * columns[0].Bounds.GetHeight() - 2, 3 * columns[0].Bounds.GetHeight() + 2);
	}

	[Fact]
	public void AChartsPlotAreaSetByHandIsWhereItsColumnsAreDrawn()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 1.0;
		sheet.Cells["A2"].Value = 2.0;
		IShape chartShape = sheet.Shapes.AddChart(10, 80, 300, 200);
		IChart chart = chartShape.Chart;
		chart.SetSourceData(sheet.Cells["A1:A2"], RowCol.Columns);
		chart.ChartType = ChartType.ColumnClustered;
		chart.HasLegend = false;
		chart.PlotArea.Width = 100;
		chart.PlotArea.Left = 150;

		// The plot area spans from the middle of the chart to five sixths of its width; it is drawn
		// there, with its columns, and drawing leaves it as it was set.
		RenderDevice device = ((Worksheet)sheet).getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		IntRect chartBounds = PixelBounds(device, chartShape);
		new ChartShapeHost(chartShape).Render(context, new IntRect(0, 0, 2000, 2000), chartBounds);
		var columns = context.Drawn.Where(item => item.Operation == "FillShape").ToList();
		Assert.Equal(2, columns.Count);
		Assert.All(columns, column => Assert.InRange(column.Bounds.GetLeft(), chartBounds.GetLeft() + chartBounds.GetWidth() / 2, chartBounds.GetLeft() + chartBounds.GetWidth() * 5 / 6));
		Assert.All(columns, column => Assert.InRange(column.Bounds.GetLeft() + column.Bounds.GetWidth(), chartBounds.GetLeft() + chartBounds.GetWidth() / 2, chartBounds.GetLeft() + chartBounds.GetWidth() * 5 / 6));
		Assert.Equal(150, chart.PlotArea.Left, 1);
		Assert.Equal(100, chart.PlotArea.Width, 1);
	}

	[Fact]
	public void AScatterSeriesWhoseXValuesHoldNoDataIsStillDrawn()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = new object[,] { { 1.0 }, { 2.0 }, { 3.0 } };
		IShape chartShape = sheet.Shapes.AddChart(10, 80, 300, 200);
		IChart chart = chartShape.Chart;
		chart.ChartType = ChartType.XYScatter;
		ISeries series = chart.SeriesCollection.Add();
		series.Values = "=Sheet1!$A$1:$A$3";
		// Cleared X values keep neither a formula nor a cache.
		((ChartSeries2)series).GetData().GetCategoriesRef().Clear();

		RenderDevice device = ((Worksheet)sheet).getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		new ChartShapeHost(chartShape).Render(context, new IntRect(0, 0, 2000, 2000), PixelBounds(device, chartShape));
		Assert.Equal(3, context.Drawn.TakeWhile(item => item.Operation != "Text").Count(item => item.Operation == "FillPolygon"));
	}

	[Fact]
	public void ACategoryAxisOverTwoColumnsOfLabelsDrawsBothLevels()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:C4"].Value = new object[,] { { "North", "Jan", 1.0 }, { null, "Feb", 2.0 }, { "South", "Jan", 3.0 }, { null, "Feb", 4.0 } };
		IShape chartShape = sheet.Shapes.AddChart(10, 80, 400, 300);
		IChart chart = chartShape.Chart;
		chart.ChartType = ChartType.ColumnClustered;
		chart.HasLegend = false;
		ISeries series = chart.SeriesCollection.Add();
		series.Values = "=Sheet1!$C$1:$C$4";
		series.XValues = "=Sheet1!$A$1:$B$4";

		RenderDevice device = ((Worksheet)sheet).getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		new ChartShapeHost(chartShape).Render(context, new IntRect(0, 0, 2000, 2000), PixelBounds(device, chartShape));
		var texts = context.Drawn.Where(item => item.Operation == "Text").ToList();
		// The months are the inner level next to the axis; the regions are the outer level below.
		var jan = texts.First(item => item.Text == "Jan");
		var north = texts.Single(item => item.Text == "North");
		var south = texts.Single(item => item.Text == "South");
		Assert.True(north.Bounds.GetTop() > jan.Bounds.GetTop());
		Assert.True(south.Bounds.GetLeft() > north.Bounds.GetLeft());
	}

	[Fact]
	public void ARectangleAnOvalALineAndAPictureAreDrawnAtTheirPlaces()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape[] shapes =
		{
			sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50),
			sheet.Shapes.AddShape(AutoShapeType.Oval, 60, 90, 80, 40),
			sheet.Shapes.AddLine(30, 150, 130, 200),
			sheet.Shapes.AddPicture(Png(), 200, 120, 60, 45),
		};

		// The host's device (a stand-in) hands out the canvases and the picture renderer that each
		// shape's renderer draws with; each shape is drawn by the off-screen shape host.
		SystemDrawingDevice device = new SystemDrawingDevice();
		device.Initialize((Worksheet)sheet, false, 100);
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		foreach (IShape shape in shapes)
		{
			new ChartShapeHost(shape).Render(context, new IntRect(0, 0, 2000, 2000), PixelBounds(device, shape));
		}

		var drawn = context.Drawn.Where(item => item.Operation == "FillPath" || item.Text == "PictureRenderer").ToList();
		Assert.Equal(new[] { "Rectangle", "Oval", "Line", "PictureRenderer" }, drawn.Select(item => item.Text));
		Assert.Equal(shapes.Select(shape => PixelBounds(device, shape)), drawn.Select(item => item.Bounds));
	}

	private static IntRect PixelBounds(RenderDevice device, IShape shape)
	{
		return new IntRect(device.PointsToPixelsX(shape.Left), device.PointsToPixelsY(shape.Top), device.PointsToPixelsX(shape.Width), device.PointsToPixelsY(shape.Height));
	}

	[Fact]
	public void APageSetupItsPrintAreaAndItsBreaksGiveThePagesInPageOrder()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:H100"].Value = 1;
		IPageSetup setup = sheet.PageSetup;
		setup.Orientation = SpreadsheetGear.PageOrientation.Landscape;
		setup.LeftMargin = 36;
		setup.TopMargin = 54;
		setup.PrintArea = "$A$1:$H$100";
		sheet.HPageBreaks.Add(sheet.Cells["A41"]);
		sheet.HPageBreaks.Add(sheet.Cells["A21"]);
		sheet.VPageBreaks.Add(sheet.Cells["E1"]);

		// The print device gives a landscape letter page at the device's resolution; the printer
		// of the print area counts its pages, then steps through them in the sheet's page order
		// (down, then over), each page starting where the last one's rows or columns ended.
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		context.SetResolution(device.GetDpiX(), device.GetDpiY());
		IntRect paper = new IntRect(0, 0, (int)(11 * context.GetDpiX()), (int)(8.5 * context.GetDpiY()));
		PrintDocumentContext printContext = new PrintDocumentContext(context, paper, 0, 0);
		PagePrinter printer = new PagePrinter.RangePagePrinter(sheet.Names["Print_Area"].RefersToRange, printContext, false);
		printer.Paginate(context);
		var starts = new List<(int Row, int Column)>();
		printer.Reset();
		do
		{
			starts.Add((((IWorksheetViewHost)printer).GetTopRow(), ((IWorksheetViewHost)printer).GetLeftColumn()));
		}
		while (printer.RenderPage(context, true));

		// Rows 41 to 100 do not fit one page: the body holds as many whole rows as its height
		// allows (the page less the top and bottom margins).
		int body = paper.GetHeight() - (int)System.Math.Round(54 * context.GetDpiY() / 72) - (int)System.Math.Round(setup.BottomMargin * context.GetDpiY() / 72);
		int split = 40 + body / worksheet.GetRowHeightPixels(device, 0);
		string[] rows = { "1:20", "21:40", "41:" + split, split + 1 + ":100" };
		string[] expected = new[] { "A:D", "E:H" }.SelectMany(columns => rows.Select(span => columns.Split(':')[0] + span.Split(':')[0] + ":" + columns.Split(':')[1] + span.Split(':')[1])).ToArray();
		Assert.Equal(8, printer.GetPageCount());
		Assert.Equal(expected, starts.Select((start, index) => PageRange(sheet, starts, index)));
	}

	[Fact]
	public void APageOfThePrintAreaPrintsItsCellsAtTheirPlacesAndTheChartOnIt()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = "One";
		sheet.Cells["C2"].Value = 0.25;
		sheet.Cells["C2"].NumberFormat = "0%";
		IChart chart = sheet.Shapes.AddChart(20, 60, 200, 120).Chart;
		chart.SetSourceData(sheet.Cells["C1:C2"], RowCol.Columns);
		chart.HasTitle = true;
		chart.ChartTitle.Text = "Totals";
		IPageSetup setup = sheet.PageSetup;
		setup.LeftMargin = setup.TopMargin = 72;
		setup.PrintArea = "$A$1:$F$20";

		// The page's body starts at its margins (an inch): each cell is printed with its shown text
		// in its column and row (a number right-aligned), and the chart over the cells it stands on.
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		context.SetResolution(device.GetDpiX(), device.GetDpiY());
		PrintDocumentContext printContext = new PrintDocumentContext(context, new IntRect(0, 0, 816, 1056), 0, 0);
		PagePrinter printer = new PagePrinter.RangePagePrinter(sheet.Names["Print_Area"].RefersToRange, printContext, false);
		printer.Paginate(context);
		printer.Reset();
		printer.RenderPage(context);

		int inch = (int)device.GetDpiX(), width = worksheet.GetColumnWidthPixels(device, 0), height = worksheet.GetRowHeightPixels(device, 0);
		var texts = context.Drawn.Where(item => item.Operation == "Text").ToList();
		var one = texts.Single(item => item.Text == "One");
		var quarter = texts.Single(item => item.Text == "25%");
		Assert.InRange(one.Bounds.GetLeft(), inch, inch + width);
		Assert.InRange(one.Bounds.GetTop(), inch, inch + height);
		Assert.InRange(quarter.Bounds.GetRight(), inch + 2 * width, inch + 3 * width);
		Assert.InRange(quarter.Bounds.GetTop(), inch + height, inch + 2 * height);
		var title = texts.Single(item => item.Text == "Totals");
		Assert.InRange(title.Bounds.GetLeft(), inch + device.PointsToPixelsX(20), inch + device.PointsToPixelsX(220));
		Assert.InRange(title.Bounds.GetTop(), inch + device.PointsToPixelsY(60), inch + device.PointsToPixelsY(180));
	}

	[Fact]
	public void TitleColumnsArePrintedBesideTheRowsOfEachPage()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		for (int row = 0; row < 40; row++)
		{
			sheet.Cells[row, 0].Value = "A" + (row + 1);
			sheet.Cells[row, 1].Value = "B" + (row + 1);
		}
		sheet.PageSetup.PrintArea = "$A$1:$B$40";
		sheet.PageSetup.PrintTitleColumns = "$A:$A";
		sheet.HPageBreaks.Add(sheet.Cells["A21"]);

		// The second page holds rows 21 to 40: its title column repeats column A of those rows.
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		context.SetResolution(device.GetDpiX(), device.GetDpiY());
		PrintDocumentContext printContext = new PrintDocumentContext(context, new IntRect(0, 0, 816, 1056), 0, 0);
		PagePrinter printer = new PagePrinter.RangePagePrinter(sheet.Names["Print_Area"].RefersToRange, printContext, false);
		printer.Paginate(context);
		printer.Reset();
		printer.RenderPage(context);
		int second = context.Drawn.Count;
		printer.RenderPage(context);

		var texts = context.Drawn.Skip(second).Where(item => item.Operation == "Text").Select(item => item.Text).ToList();
		Assert.Equal(Enumerable.Range(21, 20).Select(row => "A" + row), texts.Where(text => text[0] == 'A'));
		Assert.Equal(Enumerable.Range(21, 20).Select(row => "B" + row), texts.Where(text => text[0] == 'B'));
	}

	[Fact]
	public void PrintedGridlinesFrameThePrintedCellsFromTheBodysCorner()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:B3"].Value = 7;
		IPageSetup setup = sheet.PageSetup;
		setup.LeftMargin = setup.TopMargin = 72;
		setup.PrintArea = "$A$1:$B$3";
		setup.PrintGridlines = true;

		// The frame runs from the body's top left (the margins, an inch) round its two columns and three rows.
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		context.SetResolution(device.GetDpiX(), device.GetDpiY());
		PagePrinter printer = new PagePrinter.RangePagePrinter(sheet.Names["Print_Area"].RefersToRange, new PrintDocumentContext(context, new IntRect(0, 0, 816, 1056), 0, 0), false);
		printer.Paginate(context);
		printer.Reset();
		printer.RenderPage(context);

		int inch = (int)device.GetDpiX(), width = worksheet.GetColumnWidthPixels(device, 0), height = worksheet.GetRowHeightPixels(device, 0);
		IntRect frame = context.Drawn.Single(item => item.Operation == "DrawBox").Bounds;
		Assert.Equal(inch, frame.GetLeft());
		Assert.Equal(inch, frame.GetTop());
		Assert.InRange(frame.GetWidth(), 2 * width, 2 * width + 1);
		Assert.InRange(frame.GetHeight(), 3 * height, 3 * height + 1);
	}

	[Fact]
	public void PrintedGridlinesAndACellsBorderAreDrawnOnTheCellEdges()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:B3"].Value = 7;
		sheet.Cells["B2"].Borders.Color = Colors.Red;
		IPageSetup setup = sheet.PageSetup;
		setup.LeftMargin = setup.TopMargin = 72;
		setup.PrintArea = "$A$1:$B$3";
		setup.PrintGridlines = true;
		Worksheet worksheet = (Worksheet)sheet;
		RenderDevice device = worksheet.getZoomState();
		SystemDrawingRenderContext context = new SystemDrawingRenderContext();
		context.Initialize(device, false, false);
		context.SetResolution(device.GetDpiX(), device.GetDpiY());
		PagePrinter printer = new PagePrinter.RangePagePrinter(sheet.Names["Print_Area"].RefersToRange, new PrintDocumentContext(context, new IntRect(0, 0, 816, 1056), 0, 0), false);
		printer.Paginate(context);
		printer.Reset();
		printer.RenderPage(context);

		// Each line is a box of its colour: grey gridlines down the column edges, B2's red border round B2.
		int inch = (int)device.GetDpiX(), width = worksheet.GetColumnWidthPixels(device, 0), height = worksheet.GetRowHeightPixels(device, 0);
		var lines = context.Drawn.Where(item => item.Text == "LayoutElement").ToList();
		var grid = lines.Where(line => line.Color.ToArgb() == ChartUtil.DefaultGrayColor.ToArgb() && line.Bounds.GetWidth() == 1);
		Assert.Equal(new[] { inch, inch + width, inch + 2 * width }, grid.Select(line => line.Bounds.GetLeft()).Distinct());
		var red = lines.Where(line => line.Color.ToArgb() == Colors.Red.ToArgb()).ToList();
		Assert.Equal(4, red.Count);
		Assert.Equal((inch + width, inch + 2 * width), (red.Min(line => line.Bounds.GetLeft()), red.Max(line => line.Bounds.GetLeft())));
		Assert.Equal((inch + height, inch + 2 * height), (red.Min(line => line.Bounds.GetTop()), red.Max(line => line.Bounds.GetTop())));
	}

	// A page ends where the next page of its strip starts, or at the print area's end (H100).
	private static string PageRange(IWorksheet sheet, List<(int Row, int Column)> starts, int index)
	{
		var start = starts[index];
		int lastRow = index + 1 < starts.Count && starts[index + 1].Column == start.Column ? starts[index + 1].Row - 1 : 99;
		int nextStrip = starts.FindIndex(other => other.Column > start.Column);
		int lastColumn = nextStrip >= 0 ? starts[nextStrip].Column - 1 : 7;
		return sheet.Cells[start.Row, start.Column, lastRow, lastColumn].GetAddress(false, false, ReferenceStyle.A1, false, null);
	}

	// The head of a 4 by 2 PNG: its signature and its header chunk.
	private static byte[] Png()
	{
		return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 4, 0, 0, 0, 2, 8, 0, 0, 0, 0, 0, 0, 0, 0 };
	}
}
