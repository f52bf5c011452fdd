using System;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using Xunit;

[Collection("Factory")]
public class FactoryChartsSaveTests
{
	/// <summary>
	/// Reads the series' evaluated number cache, so a test sees the numbers the chart plots rather
	/// than its formula text. The cast holds only for series implemented by ChartSeries2.
	/// </summary>
	private static double[] Points(ISeries series)
	{
		ChartSeries.ChartCache cache = ((ChartSeries2)series).GetData().GetEvaluatedValuesRef().GetCache();
		double[] points = new double[cache.Count()];
		for (int i = 0; i < points.Length; i++)
		{
			// The out flag is discarded, so a point that is not a number still yields whatever
			// GetNumber returns.
			points[i] = cache.GetNumber(i, out _);
		}
		return points;
	}

	[Fact]
	public void AColumnAndALineChartAreChangedAndReadBack()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = 10.0;
		cells["A2"].Value = 20.0;
		cells["A3"].Value = 40.0;
		cells["B1"].Value = 3.0;
		cells["B2"].Value = 4.0;
		cells["B3"].Value = 5.0;
		IChart column = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		column.SetSourceData(cells["A1:B3"], RowCol.Columns);
		column.ChartType = ChartType.ColumnClustered;
		IChart line = sheet.Shapes.AddChart(10, 250, 300, 200).Chart;
		line.SetSourceData(cells["A1:A3"], RowCol.Columns);
		line.ChartType = ChartType.Line;
		Assert.Equal(ChartType.ColumnClustered, column.ChartType);
		// A1:B3 split by columns gives one series per column, so series 1 is column B.
		Assert.Equal(2, column.SeriesCollection.Count);
		Assert.Equal(new double[] { 3.0, 4.0, 5.0 }, Points(column.SeriesCollection[1]));

		IAxis values = column.Axes[AxisType.Value];
		Assert.True(values.MaximumScaleIsAuto);
		// With data up to 40, the automatic maximum reads 45 while no scale has been set.
		Assert.Equal(45.0, values.MaximumScale);
		values.MinimumScale = 5.0;
		values.MaximumScale = 50.0;
		Assert.Equal(5.0, values.MinimumScale);
		Assert.Equal(50.0, values.MaximumScale);
		// Setting an explicit maximum switches the automatic maximum off.
		Assert.False(values.MaximumScaleIsAuto);

		line.ChartType = ChartType.ColumnStacked;
		line.HasTitle = true;
		line.ChartTitle.Text = "Sales";
		line.SeriesCollection[0].Values = cells["B1:B3"];
		Assert.Equal(ChartType.ColumnStacked, line.ChartType);
		Assert.Equal("Sales", line.ChartTitle.Text);
		// After Values is assigned, it reads back as a sheet-qualified absolute reference.
		Assert.Equal("=Sheet1!$B$1:$B$3", (string)line.SeriesCollection[0].Values);
		Assert.Equal(new double[] { 3.0, 4.0, 5.0 }, Points(line.SeriesCollection[0]));
		cells["B2"].Value = 8.0;
		// Without this the cache still holds 4 for B2; the series refreshes only after the set is
		// calculated.
		sheet.Workbook.WorkbookSet.Calculate();
		Assert.Equal(new double[] { 3.0, 8.0, 5.0 }, Points(line.SeriesCollection[0]));
	}

	[Fact]
	public void ChartsSavedAsXlsxAreFoundOnOpening()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IRange cells = sheet.Cells;
		cells["A1"].Value = 10.0;
		cells["A2"].Value = 20.0;
		cells["A3"].Value = 40.0;
		cells["B1"].Value = 3.0;
		cells["B2"].Value = 4.0;
		cells["B3"].Value = 5.0;
		IChart column = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		column.SetSourceData(cells["A1:B3"], RowCol.Columns);
		column.ChartType = ChartType.ColumnClustered;
		column.HasTitle = true;
		column.ChartTitle.Text = "Sales";
		IChart line = sheet.Shapes.AddChart(10, 250, 300, 200).Chart;
		line.SetSourceData(cells["B1:B3"], RowCol.Columns);
		line.ChartType = ChartType.Line;
		// A unique temp name keeps tests that run at the same time from sharing a file.
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
		try
		{
			IWorksheet read = Factory.GetWorkbook(path).Worksheets[0];
			// Shapes read back in the order they were added, so index 0 is the column chart.
			Assert.Equal(2, read.Shapes.Count);
			Assert.True(read.Shapes[0].HasChart);
			IChart readColumn = read.Shapes[0].Chart;
			IChart readLine = read.Shapes[1].Chart;
			Assert.Equal(ChartType.ColumnClustered, readColumn.ChartType);
			Assert.Equal("Sales", readColumn.ChartTitle.Text);
			Assert.Equal(2, readColumn.SeriesCollection.Count);
			Assert.Equal("=Sheet1!$B$1:$B$3", (string)readColumn.SeriesCollection[1].Values);
			Assert.Equal(new double[] { 3.0, 4.0, 5.0 }, Points(readColumn.SeriesCollection[1]));
			Assert.Equal(ChartType.Line, readLine.ChartType);
			Assert.Equal(1, readLine.SeriesCollection.Count);
			Assert.Equal(new double[] { 3.0, 4.0, 5.0 }, Points(readLine.SeriesCollection[0]));
		}
		finally
		{
			File.Delete(path);
		}
	}
}
