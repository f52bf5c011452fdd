/*
 * Renders one spreadsheet shape and answers hit tests for it, with the drawing path chosen by
 * shape type. Arc auto shapes draw fill and outline from two separate geometries, while other auto
 * shapes and lines share one combined geometry; lines with arrowheads are redrawn on a shortened
 * canvas. Pictures go through a PictureRenderer that handles cropping, and text boxes and comments
 * go through a nested text block. Initialize creates the picture renderer, Update rebuilds text,
 * and SetBounds passes the new box to whichever sub-renderer exists. Arrowhead and comment-pointer
 * state is cached in fields and is replaced or cleared each time it is recomputed.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ShapeRenderer : ShapeBase {
	/// <summary>
	/// Created only in Initialize for picture shapes; Dispose releases it and sets it to null.
	/// </summary>
	private PictureRenderer pictureRenderer;
	/// <summary>
	/// Created lazily by UpdateText for comments and text boxes; while it exists, the shape reports
	/// framed handles.
	/// </summary>
	private CommentTextRenderer textRenderer;
	/// <summary>
	/// Set by TryGetArrowLine, which passes the previous pair back in, and reset to null when
	/// neither line end has an arrowhead.
	/// </summary>
	private Arrowhead.ArrowheadPair arrowheads;
	/// <summary>
	/// Rebuilt on each DrawCommentArrow call and cleared when the comment has no callout pointer.
	/// </summary>
	private Arrowhead commentConnector;
	private LayerInfo layer;

	/// <summary>The layer the shape sits on (Arrowhead.ArrowheadPair reads the comment anchor from it).</summary>
	internal LayerInfo Layer {
		get { return layer; }
	}

	internal ShapeRenderer(ShapeBase.ShapeCollection collection) : base(collection) {}

	internal override SelectionHandles.HandleMode GetHandleMode() {
		if (textRenderer != null) {
			return SelectionHandles.HandleMode.Framed;
		}
		return base.GetHandleMode();
	}

	/// <summary>
	/// Only picture shapes with a loaded image forward the visitor; all other shapes visit nothing.
	/// </summary>
	internal override void Visit<T>(RenderAction options, Action<T> visitor) {
		if (pictureRenderer != null) {
			GraphicRenderer image = pictureRenderer.GetImage();
			if (image != null) {
				image.Visit<T>(options, visitor);
			}
		}
	}

	/// <summary>
	/// Because the field is nulled after Release, a second Dispose skips the release.
	/// </summary>
	internal override void Dispose() {
		if (pictureRenderer != null) {
			pictureRenderer.Release();
			pictureRenderer = null;
		}
		textRenderer = null;
		base.Dispose();
	}

	internal override bool HitTest(RenderDevice device, int tolerance, int x, int y) {
		// A hidden comment that is not popped open can never be hit.
		if (GetShapeType() == ShapeType.Comment
			&& !IsVisible()
			&& ((ShapeFactory.ShapeImpl)GetShape()).PoppedUp != ShapeFactory.ShapeImpl.GroupState.Open) {
			return false;
		}
		int lineWidth = GetLineWidth();
		// The cheap rectangle test runs first, grown by the larger of tolerance and half the line
		// width; for example, tolerance 2 and line width 6 give a margin of 3. Geometry is built
		// only when the point falls inside this rectangle.
		int margin = Math.Max(tolerance, lineWidth / 2);
		IntRect bounds = GetBounds();
		bounds.Inflate(margin, margin);
		bool hit = bounds.Contains(x, y);
		if (hit) {
			// Sheet bounds are used (local is false) because x and y are compared in the same
			// space as GetBounds. Arcs ask for the closed fill form only when their fill is
			// visible.
			using (ShapeGeometry geometry = HasSeparateOutline ? CreateAutoShapeGeometry(device, IsFillVisible(), false) : CreateGeometry(device, false)) {
				// Pictures, text boxes and comments produce empty geometry, so their result stays
				// the rectangle test.
				if (!geometry.IsEmpty()) {
					bool checkOutline;
					// A hit inside a filled shape is enough. A miss falls through to the outline
					// test, so clicks on the border just outside the fill still count.
					if (IsFillVisible()) {
						hit = geometry.GetPath().Contains(x, y);
						checkOutline = !hit;
					} else {
						checkOutline = true;
					}
					if (checkOutline) {
						// The outline tolerance is the larger of line width and twice the
						// tolerance; for example, width 1 and tolerance 3 give 6.
						int outlineTolerance = Math.Max(lineWidth, tolerance * 2);
						hit = geometry.GetPath().OutlineContains(x, y, outlineTolerance);
					}
				}
			}
		}
		return hit;
	}

	internal override void Initialize(IShape shape) {
		base.Initialize(shape);
		// The drawing context builds the picture source from the picture format.
		if (GetShapeType() == ShapeType.Picture) {
			IPictureFormat pictureFormat = shape.PictureFormat;
			pictureRenderer = new PictureRenderer();
			pictureRenderer.SetSource(GetDrawingContext().CreatePictureRenderer(pictureFormat));
		}
	}

	internal override void Update(RenderContext context, ChangeFlags flags) {
		base.Update(context, flags);
		// Only comments and text boxes rebuild their text, and only when Value1 is set; other
		// flags are handled by the base class alone.
		if ((flags & ChangeFlags.Value1) != 0) { // Value1 = text changed (guess: Value2 is raised on resize, 4 = layout, 8 = rebuild)
			ShapeType shapeType = GetShapeType();
			if (shapeType == ShapeType.Comment
			    || shapeType == ShapeType.TextBox) {
				UpdateText(context);
			}
		}
	}

	internal override void DrawContent(RenderContext context) {
		// An arc's outline is not the edge of its closed fill, so fill and outline are built
		// separately, both in local bounds. The method then returns without reaching the picture
		// or text cases.
		if (HasSeparateOutline) {
			context.BeginGroup();
			using (ShapeGeometry fillGeometry = CreateAutoShapeGeometry(context.GetDevice(), true, true)) {
				context.FillPath(context.CreateOutlineFill(GetShape().Fill, fillGeometry), fillGeometry.GetPath());
			}
			using (ShapeGeometry outlineGeometry = CreateAutoShapeGeometry(context.GetDevice(), false, true)) {
				context.DrawPath(CreateLinePen(context), outlineGeometry.GetPath());
			}
			return;
		}
		using (ShapeGeometry geometry = CreateGeometry(context.GetDevice(), true)) {
			// Non-empty geometry comes only from auto shapes and lines. These are filled and
			// stroked and then return, so the switch below handles only shapes whose geometry is
			// empty.
			if (!geometry.IsEmpty()) {
				context.BeginGroup();
				RenderBrush brush = context.CreateOutlineFill(GetShape().Fill, geometry);
				RenderPen pen = CreateLinePen(context);
				if (GetShapeType() == ShapeType.Line) {
					ILineFormat lineFormat;
					if (TryGetArrowLine(out lineFormat)) {
						ShapeCanvas canvas = context.GetDevice().CreateShapeCanvas(GetShapeType());
						try {
							// The width is kept at least 1. The line is redrawn into bounds that
							// the arrowhead pair shortens by this width, and then the arrowheads
							// are filled and stroked in the line colour with round caps and joins.
							int width = Math.Max(GetLineWidth(), 1);
							IntRect lineBounds = arrowheads.GetShortenedBounds((double)width);
							context.GetDevice().DrawCanvas(canvas, lineBounds, 0d, IsFlippedHorizontally(), IsFlippedVertically());
							context.FillPathWithPen(brush, pen, canvas);
							Color color = ShapeUtilities.GetColor(lineFormat, false);
							RenderBrush arrowBrush = context.CreateSolidBrush(color, true);
							RenderPen arrowPen = context.CreateStyledPen(color, width, PenLineCap.Round, LineJoinStyle.Round, LineDashStyle.Solid);
							arrowheads.Draw(context, arrowBrush, arrowPen);
							return;
						} finally {
							// The finally block clears the canvas even on the early return above.
							canvas.Reset();
						}
					}
					context.FillPathWithPen(brush, pen, geometry.GetPath());
					return;
				}
				context.FillPathWithPen(brush, pen, geometry.GetPath());
				return;
			}
			switch (GetShapeType()) {
			case ShapeType.Picture:
				ShapeFactory.ShapeImpl.PictureFormat2 pictureFormat = GetShape().PictureFormat as ShapeFactory.ShapeImpl.PictureFormat2;
				RenderDevice device = context.GetDevice();
				// Crop amounts are scaled from source to displayed size. The source rectangle
				// starts at the negative left and top crops and spans the visible size plus both
				// crops, so the visible part lands on a destination of width by height. For
				// example, width 100 with a left crop of 10 and a right crop of 20 (scale 1) gives
				// a source starting at -10 that is 130 wide.
				if (pictureFormat.IsCropped()) {
					double width = GetShape().Width;
					double height = GetShape().Height;
					double scaleY = pictureFormat.GetVerticalScale(pictureFormat.GetSourceHeight());
					double scaleX = pictureFormat.GetHorizontalScale(pictureFormat.GetSourceWidth());
					double cropLeft = pictureFormat.CropLeft * scaleX;
					double cropTop = pictureFormat.CropTop * scaleY;
					double cropRight = pictureFormat.CropRight * scaleX;
					double cropBottom = pictureFormat.CropBottom * scaleY;
					double fullWidth = width + cropRight;
					double fullHeight = height + cropBottom;
					pictureRenderer.SetSourceRect(-device.PointsToPixelsX(cropLeft), -device.PointsToPixelsY(cropTop), device.PointsToPixelsX(fullWidth + cropLeft), device.PointsToPixelsY(fullHeight + cropTop));
					pictureRenderer.SetDestinationRect(0, 0, device.PointsToPixelsX(width), device.PointsToPixelsY(height));
				} else {
					pictureRenderer.SetCropped(false);
					// Uncropped pictures keep any existing destination rectangle; one is set only
					// when none exists yet.
					if (!pictureRenderer.HasDestinationRect()) {
						pictureRenderer.SetDestinationRect(0, 0, device.PointsToPixelsX(GetShape().Width), device.PointsToPixelsY(GetShape().Height));
					}
				}
				pictureRenderer.Draw(context, CreateFillBrush(context), CreateLinePen(context));
				return;
			case ShapeType.TextBox:
			case ShapeType.Comment:
				// The text renderer is null until UpdateText has run, and in that case nothing is
				// drawn.
				if (textRenderer != null) {
					textRenderer.Draw(context, GetCache(), CreateFillBrush(context), CreateLinePen(context));
				}
				return;
			}
		}
	}

	protected override void DrawBackground(RenderContext context) {
		if (GetShapeType() == ShapeType.Comment) {
			DrawCommentArrow(context);
		}
	}

	internal override void SetBounds(IntRect bounds) {
		base.SetBounds(bounds);
		if (pictureRenderer != null) {
			// The picture gets local bounds, while the text is laid out again using the
			// container's render context.
			pictureRenderer.SetBounds(GetLocalBounds());
		}
		if (textRenderer != null) {
			textRenderer.Layout(GetContainer().GetRenderContext());
		}
	}

	internal override void SetClipBounds(IntRect bounds) {
		ILineFormat lineFormat;
		// Arrowheads can reach past the line's box, so the clip bounds are inflated before the
		// base class stores them.
		if (GetShapeType() == ShapeType.Line
			&& TryGetArrowLine(out lineFormat)) {
			RenderContext context = GetContainer().GetRenderContext();
			arrowheads.InflateBounds(context, CreateLinePen(context), ref bounds);
		}
		base.SetClipBounds(bounds);
	}

	/// <summary>
	/// This has a side effect: it updates or clears the cached arrowhead pair. When it returns
	/// false, lineFormat comes back null.
	/// </summary>
	private bool TryGetArrowLine(out ILineFormat lineFormat) {
		lineFormat = GetShape().Line;
		if (lineFormat.BeginArrowheadStyle != ArrowheadStyle.None
		    || lineFormat.EndArrowheadStyle != ArrowheadStyle.None) {
			arrowheads = Arrowhead.ArrowheadPair.Update(this, lineFormat, arrowheads);
			return true;
		}
		lineFormat = null;
		arrowheads = null;
		return false;
	}

	internal override LayerInfo GetLayer() {
		return layer;
	}

	internal override void SetLayer(LayerInfo value) {
		layer = value;
	}

	private void UpdateText(RenderContext context) {
		// The same renderer is reused across updates, and Reset clears it each time.
		if (textRenderer == null) {
			textRenderer = new CommentTextRenderer(this);
		}
		textRenderer.Reset();
		ITextFrame textFrame = GetTextFrame();
		if (textFrame != null) {
			textRenderer.LoadTextFrame(textFrame);
			textRenderer.SetHorizontalAlignment(textFrame.HorizontalAlignment);
			textRenderer.SetVerticalAlignment(textFrame.VerticalAlignment);
			textRenderer.SetRotation(ShapeUtilities.ToTextRotation(textFrame.Orientation));
		}
		// Every text update starts from a cleared renderer, so settings from an earlier text frame
		// never carry over.
		// Readable SetStandardBox = V6 osf(text box): taken as option A, the exact box (no extra pixel,
		// TextBlock.GetPixelBounds) for a text box (guess).
		textRenderer.SetOptionA(textRenderer.GetElementKind() == UIElementKind.ShapeText);
		// The V6 copy (ShapeBase+ShapeXXX.cs, 隐) sets osf(text box), osb(true), osj(wrap), ose(wrap)
		// with wrap = !㒆(); V6 CellLayout.SetAlignmentFlags (ose, osj, osb, osd) = V1 CellTextLayout.뽔(wrap,
		// enabled) (SetOptionM, B, J, N) gives osb = J, osj = B, ose = M. osf (the standard-box flag)
		// is paired by guess (option A, above).
		textRenderer.SetOptionJ(true);
		// Options B and M both follow whether auto rotation is off, while option J is always on.
		bool upright = !textRenderer.IsAutoRotation();
		textRenderer.SetOptionB(upright);
		textRenderer.SetOptionM(upright);
		textRenderer.Layout(context);
	}

	private bool HasSeparateOutline {
		get {
			return GetShapeType() == ShapeType.AutoShape && ShapeUtilities.IsArc(GetShape().AutoShapeType);
		}
	}

	/// <summary>
	/// forFill picks the fill or the outline variant of the auto shape, and local picks local or
	/// sheet bounds.
	/// </summary>
	private ShapeGeometry CreateAutoShapeGeometry(RenderDevice device, bool forFill, bool local) {
		ShapeCanvas path = device.CreateAutoShapeCanvas(GetShape().AutoShapeType, forFill);
		IntRect bounds = local ? GetLocalBounds() : GetBounds();
		device.DrawCanvas(path, bounds, GetRotation(), IsFlippedHorizontally(), IsFlippedVertically());
		return device.CreateOutline(path, true, true);
	}

	private ShapeGeometry CreateGeometry(RenderDevice device, bool local) {
		ShapeCanvas fillPath = null;
		ShapeCanvas outlinePath = null;
		switch (GetShapeType()) {
		case ShapeType.AutoShape:
			fillPath = device.CreateAutoShapeCanvas(GetShape().AutoShapeType);
			AutoShapeType autoShapeType = GetShape().AutoShapeType;
			// A right triangle gets a second canvas of the same type for its outline, rather than
			// sharing the fill canvas.
			if (autoShapeType == AutoShapeType.RightTriangle) {
				// V1's canvas cannot copy figures; a second canvas of the same type holds the same
				// figures (guess).
				outlinePath = device.CreateAutoShapeCanvas(autoShapeType);
			} else {
				int typeNumber = (int)autoShapeType;
				// Auto-shape types numbered 33 to 38 and 53 to 58 get no outline path; every other
				// type reuses the fill canvas as its outline.
				bool arrowType = (typeNumber >= 33 && typeNumber <= 38) || (typeNumber >= 53 && typeNumber <= 58);
				if (!arrowType) {
					outlinePath = fillPath;
				}
			}
			break;
		case ShapeType.Line:
			fillPath = device.CreateShapeCanvas(GetShapeType());
			break;
		}
		IntRect bounds = local ? GetLocalBounds() : GetBounds();
		if (fillPath != null) {
			device.DrawCanvas(fillPath, bounds, GetRotation(), IsFlippedHorizontally(), IsFlippedVertically());
		}
		// A reference comparison ensures a shared canvas is drawn only once.
		if (outlinePath != null && (object)outlinePath != (object)fillPath) {
			device.DrawCanvas(outlinePath, bounds, GetRotation(), IsFlippedHorizontally(), IsFlippedVertically());
		}
		return device.CreateOutline(fillPath, outlinePath, true);
	}

	private void DrawCommentArrow(RenderContext context) {
		// Without a callout pointer the connector is cleared, so no earlier pointer is kept.
		if (Arrowhead.ArrowheadPair.HasCalloutPointer(this)) {
			if (textRenderer != null) {
				// Readable PrepareLayer(context, RenderLayer.Overlay) = V1 UIElement.RemoveUIElements
				// (the base opens the item on the context: BeginItem); the mode is a guess.
				textRenderer.RemoveUIElements(context, UIElementsMode.Paint);
			}
			context.BeginGroup();
			// When the context draws the shape on its own surface (state 셳, as RenderPass.BeginItem
			// and CellDecoration read it), the pointer is shifted back by the shape's origin; else it
			// keeps sheet coordinates (guess: readable GetLayoutDirection(this) == RightToLeft with
			// the horizontal/vertical shifts = the shape's X/Y).
			bool ownSurface = context.GetGraphicsState(this) == RenderPassState.셳;
			// When the shape draws on its own surface, the pointer is shifted by minus the shape's
			// X and Y; otherwise it is not shifted.
			commentConnector = Arrowhead.ArrowheadPair.UpdateCalloutArrowhead(this, commentConnector, ownSurface ? -GetX() : 0, ownSurface ? -GetY() : 0);
			Color color = ShapeUtilities.GetColor(GetShape().Line, true);
			RenderBrush brush = context.CreateSolidBrush(color, true);
			// The pointer uses a fixed 1-point pen in the line colour.
			RenderPen pen = context.CreateStyledPen(color, 1d, PenLineCap.Round, LineJoinStyle.Round, LineDashStyle.Solid);
			commentConnector.Draw(context, brush, pen);
		} else {
			commentConnector = null;
		}
	}

	/// <summary>
	/// A text block paired with a frame element: the frame carries the fill and border, and the
	/// text is drawn on top of it.
	/// </summary>
	private class CommentTextRenderer : TextBlock {
		private ShapeRenderer owner;

		private LayoutElement frame;

		internal CommentTextRenderer(ShapeRenderer owner) {
			this.owner = owner;
			frame = new LayoutElement();
		}

		internal override UIElementKind GetElementKind() {
			if (owner.GetShapeType() == ShapeType.Comment) {
				return UIElementKind.Comment;
			}
			return UIElementKind.ShapeText;
		}

		/// <summary>
		/// The frame takes the full local box. The text box is inset on each side by half the line
		/// weight in pixels, using integer division, so a weight that converts to 3 pixels gives an
		/// inset of 1.
		/// </summary>
		internal void Layout(RenderContext context) {
			ResetLayout();
			IntRect bounds = owner.GetLocalBounds();
			frame.SetPixelBox(bounds);
			double lineWeight = owner.GetShape().Line.Weight;
			int insetX = context.GetDevice().PointsToPixelsX(lineWeight) / 2;
			int insetY = context.GetDevice().PointsToPixelsY(lineWeight) / 2;
			bounds.Inflate(-insetX, -insetY);
			SetPixelBox(bounds);
			// For rotated text, a quarter turn swaps width and height. Other small rotations use a
			// square sized by the smaller of the column and row counts. Larger rotations keep the
			// box size.
			if (Rotation() != 0) {
				float width;
				float height;
				if (HasSmallRotation()) {
					if (IsQuarterTurn()) {
						width = bounds.GetHeight();
						height = bounds.GetWidth();
					} else {
						width = height = Math.Min(GetColumnCount(), GetRowCount());
					}
				} else {
					width = bounds.GetWidth();
					height = bounds.GetHeight();
				}
				SetTopSpread(width);
				SetTopValue(height);
			}
		}

		internal override void Draw(RenderContext context, ScanContext style, RenderBrush brush, RenderPen pen) {
			// The frame is painted first so the text lies over it. The base class gets a null
			// brush and pen so the fill and border are not painted twice.
			frame.Paint(context, brush, pen);
			base.Draw(context, style, null, null);
		}

		internal override void RemoveUIElements(RenderContext context, UIElementsMode mode) {
			// Both the frame's elements and the text's elements are removed.
			frame.RemoveUIElements(context, mode);
			base.RemoveUIElements(context, mode);
		}
	}
}
