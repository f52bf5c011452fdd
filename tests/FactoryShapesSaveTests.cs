/*
 * Saves shapes, comments, form controls and charts to .xlsx or .xls files or to memory, opens them
 * again, and checks that type, place, size, text and formatting come back as set. Some tests
 * change shapes in memory instead: scaling about an edge, moving a group member, and inserting and
 * deleting rows and columns. Others edit the saved package's XML or the .xls bytes before opening,
 * so the reader meets content that differs from what the save wrote. AssertShape does the geometry
 * checks, and Png, Chunk and BigEndian build a small picture for AddPicture. Files go to the temp
 * folder under random names and are deleted in finally blocks.
 */
using System;
using System.IO;
using System.IO.Compression;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one at a time, so these never run in parallel with other
/// tests marked Factory.
/// </summary>
[Collection("Factory")]
public class FactoryShapesSaveTests
{
	[Fact]
	public void ShapesSavedAsAPackageOpenWithTheirTypePlaceAndText()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		// Only the names are kept, because the opened workbook holds different objects and its
		// shapes are looked up by name.
		string rectangle = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50).Name;
		IShape line = sheet.Shapes.AddLine(30, 100, 130, 150);
		line.Line.EndArrowheadStyle = ArrowheadStyle.Triangle;
		IShape box = sheet.Shapes.AddTextBox(150, 30, 120, 40);
		box.TextFrame.Characters.Text = "Saved text";
		string picture = sheet.Shapes.AddPicture(Png(), 200, 120, 60, 45).Name;
		// A fresh GUID name keeps tests from sharing a file, and the finally block removes the
		// file even when an assertion fails.
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IShapes shapes = Factory.GetWorkbook(path).Worksheets[0].Shapes;
			Assert.Equal(4, shapes.Count);
			AssertShape(shapes[rectangle], ShapeType.AutoShape, 10, 20, 100, 50);
			Assert.Equal(AutoShapeType.Rectangle, shapes[rectangle].AutoShapeType);
			// The line's end points (30,100) and (130,150) give its box: left 30, top 100, width
			// 100 and height 50.
			AssertShape(shapes[line.Name], ShapeType.Line, 30, 100, 100, 50);
			Assert.Equal(ArrowheadStyle.Triangle, shapes[line.Name].Line.EndArrowheadStyle);
			AssertShape(shapes[box.Name], ShapeType.TextBox, 150, 30, 120, 40);
			Assert.Equal("Saved text", shapes[box.Name].TextFrame.Characters.Text);
			// The opened text box must be filled and carry a 0.75-point line, compared to two
			// decimals.
			Assert.True(shapes[box.Name].Fill.Visible);
			Assert.Equal(0.75, shapes[box.Name].Line.Weight, 2);
			AssertShape(shapes[picture], ShapeType.Picture, 200, 120, 60, 45);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ShapesScaledAboutAnEdgeOrTheirPictureReadBackTheirNewSize()
	{
		IShapes shapes = Signed.NewWorkbook().Worksheets[0].Shapes;
		IShape rectangle = shapes.AddShape(AutoShapeType.Rectangle, 40, 20, 100, 50);
		// Scaling from the middle keeps the centre fixed. Width 100 becomes 150, so the left edge
		// moves back by 25, from 40 to 15.
		rectangle.ScaleWidth(1.5, false, ScaleFrom.Middle);
		// Scaling from the bottom right keeps the bottom at 70. Height 50 becomes 25, so the top
		// moves from 20 to 45.
		rectangle.ScaleHeight(0.5, false, ScaleFrom.BottomRight);
		AssertShape(rectangle, ShapeType.AutoShape, 15, 45, 150, 25);
		// 4 x 2 pixels at 96 dpi are 3 x 1.5 points: twenty times the picture's own size.
		IShape picture = shapes.AddPicture(Png(), 200, 120, 10, 10);
		picture.LockAspectRatio = true;
		// The scale is taken relative to the picture's own size, not the 10 by 10 box it was
		// placed in, so the height becomes 30. The locked aspect ratio makes the width 60, and
		// TopLeft holds the corner at (200,120).
		picture.ScaleHeight(20, true, ScaleFrom.TopLeft);
		AssertShape(picture, ShapeType.Picture, 200, 120, 60, 30);
	}

	[Fact]
	public void AGroupMemberMovedAndScaledLeavesItsSiblingsAndTheGroupEnclosesThem()
	{
		IShapes shapes = Signed.NewWorkbook().Worksheets[0].Shapes;
		IShape first = shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		IShape second = shapes.AddShape(AutoShapeType.Oval, 60, 90, 80, 40);
		IShape group = shapes.GetShapeRange(new[] { first, second }).Group();
		IShape member = group.GroupItems[0];
		// Only the first member moves and widens, and the second must keep its place.
		member.Left = 30;
		member.ScaleWidth(1.5, false, ScaleFrom.TopLeft);
		AssertShape(member, ShapeType.AutoShape, 30, 20, 150, 50);
		AssertShape(group.GroupItems[1], ShapeType.AutoShape, 60, 90, 80, 40);
		// The group's bounds follow its members. Left is 30 and top is 20; right is max(30+150,
		// 60+80) = 180 and bottom is max(20+50, 90+40) = 130, giving 150 by 110.
		AssertShape(group, ShapeType.Group, 30, 20, 150, 110);
	}

	[Fact]
	public void ACommentAndShapesMoveWithTheirCellsWhenRowsAndColumnsAreInsertedOrDeleted()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["B2"].AddComment("note");
		IShape box = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 40, 50, 20);
		IShape top = sheet.Shapes.AddShape(AutoShapeType.Oval, 200, 5, 50, 30);
		// A1's height and width are read before the insertions, because every shift below equals
		// one row height or one column width.
		double rowHeight = sheet.Cells["A1"].Height;
		double columnWidth = sheet.Cells["A1"].Width;
		sheet.Cells["A1"].EntireRow.Insert();
		sheet.Cells["A1"].EntireColumn.Insert();
		// The comment travels with its cell from B2 to C3, one row down and one column right.
		Assert.Null(sheet.Cells["B2"].Comment);
		Assert.Equal("note", sheet.Cells["C3"].Comment.Shape.TextFrame.Characters.Text);
		// The box lies below row 1 and right of column A, so it shifts by exactly one column width
		// and one row height.
		AssertShape(box, ShapeType.AutoShape, 10 + columnWidth, 40 + rowHeight, 50, 20);
		// The oval's top lies in the deleted row: it is clipped to the row's place.
		sheet.Cells["A2"].EntireRow.Delete();
		// After the insertion the oval sits in row 2. Deleting that row clips its top to
		// rowHeight, and its bottom at 35 + rowHeight moves up one row to 35. With rows of 15
		// points, for example, the oval spans 20 to 50 before and 15 to 35 after.
		AssertShape(top, ShapeType.AutoShape, 200 + columnWidth, rowHeight, 50, 35 - rowHeight);
		// The box lay wholly below the deleted row, so it moves up one row height, back to top 40,
		// and keeps its column offset.
		AssertShape(box, ShapeType.AutoShape, 10 + columnWidth, 40, 50, 20);
	}

	[Fact]
	public void AGroupSavedAsAPackageOpensWithItsMembers()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape first = sheet.Shapes.AddTextBox(10, 20, 100, 50);
		IShape second = sheet.Shapes.AddShape(AutoShapeType.Oval, 60, 90, 80, 40);
		sheet.Shapes.GetShapeRange(new[] { first, second }).Group();
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IShapes shapes = Factory.GetWorkbook(path).Worksheets[0].Shapes;
			Assert.Equal(1, shapes.Count);
			// The group's box encloses both members. From (10,20), right is max(110, 140) = 140
			// and bottom is max(70, 130) = 130, so the group measures 130 by 110.
			AssertShape(shapes[0], ShapeType.Group, 10, 20, 130, 110);
			IGroupShapes members = shapes[0].GroupItems;
			Assert.Equal(2, members.Count);
			// Members come back in the order they were passed to GetShapeRange, each with its own
			// box.
			AssertShape(members[0], ShapeType.TextBox, 10, 20, 100, 50);
			AssertShape(members[1], ShapeType.AutoShape, 60, 90, 80, 40);
			Assert.Equal(AutoShapeType.Oval, members[1].AutoShapeType);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ACommentSavedAsAPackageOpensWithItsTextAndCell()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["C3"].AddComment("Checked twice");
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IWorksheet opened = Factory.GetWorkbook(path).Worksheets[0];
			Assert.Equal(1, opened.Shapes.Count);
			Assert.Equal(ShapeType.Comment, opened.Shapes[0].Type);
			// An empty B3 shows that the comment stayed on C3 and not on a neighbouring cell.
			Assert.Null(opened.Cells["B3"].Comment);
			Assert.Equal("Checked twice", opened.Cells["C3"].Comment.Shape.TextFrame.Characters.Text);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ACommentsShapeNameSurvivesAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		string name = sheet.Cells["B2"].AddComment("hi").Shape.Name;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			// The name given to the comment's shape when it was added must be the name found after
			// opening.
			Assert.Equal(name, Factory.GetWorkbook(path).Worksheets[0].Cells["B2"].Comment.Shape.Name);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AShapesNameFlipsVisibilityAndPlacementSurviveAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		// Drawing from (130,150) back to (30,100) sets both flips, while the box stays at left 30,
		// top 100, 100 by 50.
		IShape line = sheet.Shapes.AddLine(130, 150, 30, 100);
		Assert.True(line.HorizontalFlip);
		Assert.True(line.VerticalFlip);
		IShape box = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		box.Name = "Box A";
		box.Visible = false;
		box.Placement = Placement.FreeFloating;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IShapes shapes = Factory.GetWorkbook(path).Worksheets[0].Shapes;
			IShape openedLine = shapes[line.Name];
			AssertShape(openedLine, ShapeType.Line, 30, 100, 100, 50);
			Assert.True(openedLine.HorizontalFlip);
			Assert.True(openedLine.VerticalFlip);
			IShape openedBox = shapes["Box A"];
			AssertShape(openedBox, ShapeType.AutoShape, 10, 20, 100, 50);
			Assert.False(openedBox.Visible);
			Assert.Equal(Placement.FreeFloating, openedBox.Placement);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AHiddenShapeAndTheTextFramesOfATextBoxAndACommentSurviveASave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape hidden = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		hidden.Visible = false;
		IShape box = sheet.Shapes.AddTextBox(150, 30, 120, 40);
		box.TextFrame.Orientation = TextOrientation.Upward;
		box.TextFrame.MarginLeft = 12;
		box.TextFrame.AutoSize = true;
		sheet.Cells["B2"].AddComment("Note").Shape.TextFrame.MarginLeft = 11;
		// The same sheet is saved once as .xls and once as .xlsx; each file is opened, checked and
		// deleted before the next.
		foreach (string extension in new[] { ".xls", ".xlsx" })
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
			try
			{
				sheet.SaveAs(path, extension == ".xls" ? FileFormat.Excel8 : FileFormat.OpenXMLWorkbook);
				IWorksheet opened = Factory.GetWorkbook(path).Worksheets[0];
				Assert.False(opened.Shapes[hidden.Name].Visible);
				ITextFrame frame = opened.Shapes[box.Name].TextFrame;
				Assert.Equal(TextOrientation.Upward, frame.Orientation);
				Assert.Equal(12, frame.MarginLeft, 1);
				Assert.True(frame.AutoSize);
				Assert.Equal(11, opened.Cells["B2"].Comment.Shape.TextFrame.MarginLeft, 1);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}

	[Fact]
	public void FormControlsSavedAsAPackageOpenWithTheirTypeLinkAndValue()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape check = sheet.Shapes.AddFormControl(FormControlType.CheckBox, 10, 20, 100, 20);
		check.ControlFormat.LinkedCell = "$A$1";
		check.ControlFormat.Value = 1;
		IShape spinner = sheet.Shapes.AddFormControl(FormControlType.Spinner, 150, 20, 20, 40);
		spinner.ControlFormat.Max = 50;
		spinner.ControlFormat.Value = 7;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IShapes shapes = Factory.GetWorkbook(path).Worksheets[0].Shapes;
			// Only the two controls are in the opened sheet. Each is found by its name and keeps
			// its type, box, link, maximum and value.
			Assert.Equal(2, shapes.Count);
			AssertShape(shapes[check.Name], ShapeType.FormControl, 10, 20, 100, 20);
			Assert.Equal(FormControlType.CheckBox, shapes[check.Name].FormControlType);
			Assert.Equal("$A$1", shapes[check.Name].ControlFormat.LinkedCell);
			Assert.Equal(1, shapes[check.Name].ControlFormat.Value);
			AssertShape(shapes[spinner.Name], ShapeType.FormControl, 150, 20, 20, 40);
			Assert.Equal(FormControlType.Spinner, shapes[spinner.Name].FormControlType);
			Assert.Equal(50, shapes[spinner.Name].ControlFormat.Max);
			Assert.Equal(7, shapes[spinner.Name].ControlFormat.Value);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ASpinnerHoldingOneKeepsItsValueThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape spinner = sheet.Shapes.AddFormControl(FormControlType.Spinner, 150, 20, 20, 40);
		// Value 1 is checked on its own, apart from the value 7 of the previous test.
		spinner.ControlFormat.Value = 1;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IShapes shapes = Factory.GetWorkbook(path).Worksheets[0].Shapes;
			Assert.Equal(1, shapes[spinner.Name].ControlFormat.Value);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AFormControlsTextMarginSurvivesAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape button = sheet.Shapes.AddFormControl(FormControlType.ButtonControl, 150, 20, 80, 30);
		button.TextFrame.MarginLeft = 9;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			Assert.Equal(9, Factory.GetWorkbook(path).Worksheets[0].Shapes[button.Name].TextFrame.MarginLeft, 1);
		}
		finally
		{
			File.Delete(path);
		}
	}

	/// <summary>
	/// An xls holding a button captioned "Hello World" whose first formatting run starts at
	/// "World", so "Hello " has no run font, as another writer's file may hold it.
	/// </summary>
	private static IWorkbook OpenXlsButtonWithTextBeforeItsFirstRun()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Shapes.AddFormControl(FormControlType.ButtonControl, 150, 20, 80, 30).TextFrame.Characters.Text = "Hello World";
		byte[] xls = sheet.Workbook.SaveToMemory(FileFormat.Excel8);
		// The text object's runs follow its text in a 16-byte Continue record, led by the first
		// run's character index.
		byte[] runs = { (byte)'d', 0x3C, 0, 0x10, 0 };
		// AsSpan().IndexOf finds the first place the byte pattern occurs in the saved file, and
		// the assertion stops the test if the pattern is not there.
		int at = xls.AsSpan().IndexOf(runs);
		Assert.True(at >= 0);
		// The byte after the pattern is the first run's character index. Setting it to 6, the
		// length of "Hello ", makes the first run start at "World".
		xls[at + runs.Length] = 6;
		return Factory.GetWorkbookSet().Workbooks.OpenFromMemory(xls);
	}

	[Fact]
	public void AButtonWithTextBeforeItsFirstRunSavesAsAPackageWithItsText()
	{
		IWorkbook opened = OpenXlsButtonWithTextBeforeItsFirstRun();
		// The text before the first run must still be read in full.
		Assert.Equal("Hello World", opened.Worksheets[0].Shapes[0].TextFrame.Characters.Text);
		// Saving the opened workbook as .xlsx and opening it again checks that the same text is
		// written to the package.
		IWorkbook read = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(opened.SaveToMemory(FileFormat.OpenXMLWorkbook));
		Assert.Equal("Hello World", read.Worksheets[0].Shapes[0].TextFrame.Characters.Text);
	}

	[Fact]
	public void AButtonsLegacyDrawingKeepsTheTextBeforeItsFirstRun()
	{
		// This is the same edited workbook as above, but its package is inspected directly instead
		// of being opened again.
		byte[] package = OpenXlsButtonWithTextBeforeItsFirstRun().SaveToMemory(FileFormat.OpenXMLWorkbook);
		using (ZipArchive zip = new ZipArchive(new MemoryStream(package)))
		{
			System.Xml.XmlDocument vml = new System.Xml.XmlDocument();
			// The button's caption is read from the sheet's VML drawing part, and its first div
			// element must hold the whole text.
			vml.Load(zip.GetEntry("xl/drawings/vmlDrawing1.vml").Open());
			Assert.Equal("Hello World", vml.GetElementsByTagName("div")[0].InnerText);
		}
	}

	[Fact]
	public void AnOpenedShapeKeepsItsThemeStyleAndSavesAgain()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		string name = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50).Name;
		string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		string second = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			// After the first save and open, the rectangle's fill refers to theme colour Accent1.
			// A second save of the opened workbook must keep both that reference and the box.
			sheet.SaveAs(first, FileFormat.OpenXMLWorkbook);
			IWorksheet opened = Factory.GetWorkbook(first).Worksheets[0];
			Assert.Equal(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1, opened.Shapes[name].Fill.ForeColor.ThemeColor);
			opened.SaveAs(second, FileFormat.OpenXMLWorkbook);
			IShape again = Factory.GetWorkbook(second).Worksheets[0].Shapes[name];
			AssertShape(again, ShapeType.AutoShape, 10, 20, 100, 50);
			Assert.Equal(SpreadsheetGear.Themes.ColorSchemeIndex.Accent1, again.Fill.ForeColor.ThemeColor);
		}
		finally
		{
			File.Delete(first);
			File.Delete(second);
		}
	}

	[Fact]
	public void AShapeFilledWithThePresetLightGoldenrodYellowOpensWithThatColour()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		IShape shape = sheet.Shapes.AddShape(AutoShapeType.Rectangle, 10, 20, 100, 50);
		// An unusual RGB value makes its hex form 010203 easy to find and replace in the drawing
		// XML.
		shape.Fill.ForeColor.RGB = Color.FromArgb(1, 2, 3);
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			// EditPart rewrites one part of the saved package through the lambda, and the result
			// overwrites the file before it is opened.
			File.WriteAllBytes(path, Packages.EditPart(File.ReadAllBytes(path), "xl/drawings/drawing1.xml", xml =>
			{
				Assert.Contains("<a:srgbClr val=\"010203\"", xml);
				// Replacing the sRGB colour with a preset colour element means the opened fill can
				// only come from the preset name, asserted below as (250,250,210).
				return xml.Replace("<a:srgbClr val=\"010203\"", "<a:prstClr val=\"ltGoldenrodYellow\"");
			}));
			IShape opened = Factory.GetWorkbook(path).Worksheets[0].Shapes[0];
			Assert.Equal(Color.FromArgb(250, 250, 210), opened.Fill.ForeColor.RGB);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ACommentsFillAndLineSurviveAPackageSaveAndItsDefaultLookIsANewOnes()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		// The plain comment is never changed, so its fill, line colour and weight serve as the
		// reference for a default comment after opening.
		IShape plain = sheet.Cells["B2"].AddComment("plain").Shape;
		IShape red = sheet.Cells["C3"].AddComment("red").Shape;
		red.Fill.ForeColor.RGB = Color.FromArgb(255, 0, 0);
		red.Line.ForeColor.RGB = Color.FromArgb(0, 0, 255);
		// An unfilled comment checks that a hidden fill stays hidden after opening instead of
		// taking the default look.
		sheet.Cells["D4"].AddComment("unfilled").Shape.Fill.Visible = false;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IRange cells = Factory.GetWorkbook(path).Worksheets[0].Cells;
			IShape opened = cells["B2"].Comment.Shape;
			Assert.True(opened.Fill.Visible);
			Assert.Equal(plain.Fill.ForeColor.RGB, opened.Fill.ForeColor.RGB);
			Assert.Equal(plain.Line.ForeColor.RGB, opened.Line.ForeColor.RGB);
			Assert.Equal(plain.Line.Weight, opened.Line.Weight, 2);
			Assert.Equal(Color.FromArgb(255, 0, 0), cells["C3"].Comment.Shape.Fill.ForeColor.RGB);
			Assert.Equal(Color.FromArgb(0, 0, 255), cells["C3"].Comment.Shape.Line.ForeColor.RGB);
			Assert.False(cells["D4"].Comment.Shape.Fill.Visible);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void DataLabelsKeepTheirFontAndOrientationThroughAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = 5;
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		chart.SeriesCollection[0].HasDataLabels = true;
		IDataLabels labels = chart.SeriesCollection[0].DataLabels;
		labels.Font.Bold = true;
		labels.Orientation = 90;
		// Setting the font and orientation must leave AutoText on, and the same flag is checked
		// again after opening.
		Assert.True(labels.AutoText);
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IDataLabels opened = Factory.GetWorkbook(path).Worksheets[0].Shapes[0].Chart.SeriesCollection[0].DataLabels;
			Assert.True(opened.Font.Bold);
			Assert.Equal(90, opened.Orientation);
			Assert.True(opened.AutoText);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AChartTitlesOrientationIsSavedInSixtyThousandthsOfADegree()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1:A3"].Value = 5;
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A3"], RowCol.Columns);
		chart.HasTitle = true;
		chart.ChartTitle.Text = "Sales";
		chart.ChartTitle.Orientation = 45;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			// The chart part is read raw to check the stored angle. 45 degrees times 60000 is
			// 2,700,000, written with a negative sign, while the opened title still reports 45.
			using (ZipArchive zip = ZipFile.OpenRead(path))
			using (StreamReader part = new StreamReader(zip.GetEntry("xl/charts/chart1.xml").Open()))
				Assert.Contains("rot=\"-2700000\"", part.ReadToEnd());
			Assert.Equal(45, Factory.GetWorkbook(path).Worksheets[0].Shapes[0].Chart.ChartTitle.Orientation);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void ACommentsLineWeightSurvivesAPackageSave()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["B2"].AddComment("note").Shape.Line.Weight = 2;
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			Assert.Equal(2, Factory.GetWorkbook(path).Worksheets[0].Cells["B2"].Comment.Shape.Line.Weight, 2);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AProtectedSheetWithAChartOpensFromAPackage()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["A1"].Value = 1.0;
		sheet.Cells["A2"].Value = 2.0;
		IChart chart = sheet.Shapes.AddChart(10, 20, 300, 200).Chart;
		chart.SetSourceData(sheet.Cells["A1:A2"], RowCol.Columns);
		chart.HasTitle = true;
		chart.ChartTitle.Text = "Sales";
		// The sheet is protected before saving. The opened sheet must still be protected and keep
		// its chart title and legend.
		sheet.Protect("pw");
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
		try
		{
			// The legend and the title each carry an overlay flag, read while the sheet is protected.
			sheet.SaveAs(path, FileFormat.OpenXMLWorkbook);
			IWorksheet opened = Factory.GetWorkbook(path).Worksheets[0];
			Assert.True(opened.ProtectContents);
			IChart read = opened.Shapes[0].Chart;
			Assert.Equal("Sales", read.ChartTitle.Text);
			Assert.True(read.HasLegend);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Fact]
	public void AVmlShapeWithNeitherIdNorSpidIsDroppedAndTheOtherCommentsOpen()
	{
		IWorksheet sheet = Signed.NewWorkbook().Worksheets[0];
		sheet.Cells["B2"].AddComment("Kept");
		sheet.Cells["C3"].AddComment("Nameless");
		// EditPart strips the id attribute from the matched VML shape, and the assertion inside
		// first makes sure that id was present.
		byte[] package = Packages.EditPart(sheet.SaveToMemory(FileFormat.OpenXMLWorkbook), "xl/drawings/vmlDrawing1.vml", xml =>
		{
			Assert.Contains("<v:shape id=\"_x0000_s1026\"", xml);
			return xml.Replace("<v:shape id=\"_x0000_s1026\"", "<v:shape");
		});
		IWorksheet opened = Factory.GetWorkbookSet().Workbooks.OpenFromMemory(package).Worksheets[0];
		// Opening must get past the shape left without an id, and the B2 comment must still read
		// "Kept".
		Assert.Equal("Kept", opened.Cells["B2"].Comment.Shape.TextFrame.Characters.Text);
	}

	/// <summary>
	/// The shape type must match exactly, while left, top, width and height are compared to one
	/// decimal place, so small rounding differences pass.
	/// </summary>
	private static void AssertShape(IShape shape, ShapeType type, double left, double top, double width, double height)
	{
		Assert.Equal(type, shape.Type);
		Assert.Equal(left, shape.Left, 1);
		Assert.Equal(top, shape.Top, 1);
		Assert.Equal(width, shape.Width, 1);
		Assert.Equal(height, shape.Height, 1);
	}

	// A 4x2 grey PNG: signature, IHDR, IDAT (zlib) and IEND, each chunk with its CRC.
	private static byte[] Png()
	{
		// The pixel rows are compressed into this stream. Disposing the ZLibStream at the end of
		// the using flushes the compressed data, and leaveOpen true keeps pixels usable for
		// ToArray.
		var pixels = new MemoryStream();
		using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			zlib.Write(new byte[] { 0, 128, 128, 128, 128, 0, 64, 64, 64, 64 });
		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		// IHDR comes first and IEND last, with the data chunk between them.
		Chunk(png, "IHDR", new byte[] { 0, 0, 0, 4, 0, 0, 0, 2, 8, 0, 0, 0, 0 });
		Chunk(png, "IDAT", pixels.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	private static void Chunk(Stream png, string type, byte[] data)
	{
		// The CRC covers the chunk type and data but not the length, so the type and data are
		// joined in body first.
		byte[] body = new byte[4 + data.Length];
		System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
		data.CopyTo(body, 4);
		// This is the CRC-32 that PNG uses: start with all bits set, fold in each byte bit by bit
		// with the reflected polynomial 0xEDB88320, then invert at the end.
		uint crc = 0xFFFFFFFF;
		foreach (byte x in body)
		{
			crc ^= x;
			for (int k = 0; k < 8; k++)
				crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
		}
		// Each chunk is written as its length, then type plus data, then CRC; the length and CRC
		// are four big-endian bytes each.
		png.Write(BigEndian((uint)data.Length));
		png.Write(body);
		png.Write(BigEndian(crc ^ 0xFFFFFFFF));
	}

	private static byte[] BigEndian(uint value)
	{
		// The most significant byte comes first; for example, 13 becomes 0, 0, 0, 13.
		return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
	}
}
