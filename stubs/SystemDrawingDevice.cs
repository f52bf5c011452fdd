// Stand-in for the drawing device that the library's host makes and hands to a sheet
// (RenderDevice.Initialize(sheet, ...)) and to its render context. The library's only device, MeasuringRenderDevice
// (src/DrawingDevice.cs), measures text and has no graphics: its canvases and picture renderers
// throw. This class measures as MeasuringRenderDevice does (it derives from it) and hands out canvases that record the
// figure of their shape and the box it is drawn into (SystemDrawingRenderContext.RecordedPath, so
// the recording render context records both), and picture renderers that keep their picture and
// draw nothing themselves. Not part of the original code.
using SpreadsheetGear;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

internal class SystemDrawingDevice : MeasuringRenderDevice
{
	/// <summary>
	/// The renderer of one picture or graphic; the render context draws the picture's element.
	/// </summary>
	internal sealed class RecordedPicture : GraphicRenderer
	{
		internal object Source;
		internal override void Render() { }
	}

	internal SystemDrawingDevice() : base(RenderEnvironment.Default)
	{
	}

	private static ShapeCanvas Figure(string figure) => new SystemDrawingRenderContext.RecordedPath { Figure = figure };

	internal override GraphicRenderer CreatePictureRenderer(IPictureFormat pictureFormat) => new RecordedPicture { Source = pictureFormat };
	internal override GraphicRenderer CreateGraphicRenderer(IGraphic graphic) => new RecordedPicture { Source = graphic };
	internal override ShapeCanvas CreateCanvas() => new SystemDrawingRenderContext.RecordedPath();
	internal override ShapeCanvas CreateAutoShapeCanvas(AutoShapeType autoShapeType) => Figure(autoShapeType.ToString());
	internal override ShapeCanvas CreateAutoShapeCanvas(AutoShapeType autoShapeType, bool flip) => Figure(autoShapeType.ToString());
	internal override ShapeCanvas CreateShapeCanvas(ShapeType shapeType) => Figure(shapeType.ToString());
	internal override void DrawCanvas(ShapeCanvas canvas, IntRect bounds, double rotation, bool flipHorizontal, bool flipVertical) => canvas.AddRectangle(bounds);
}
