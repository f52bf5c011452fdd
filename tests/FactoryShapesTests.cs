using System;
using SpreadsheetGear;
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
		Assert.Equal("Checked", sheet.Cells["B2"].Comment.Shape.TextFrame.Characters.Text);
		IShape box = sheet.Shapes.AddTextBox(10, 20, 100, 50);
		Assert.Equal(2, sheet.Shapes.Count);
		Assert.Same(box, sheet.Shapes[box.Name]);
	}
}
