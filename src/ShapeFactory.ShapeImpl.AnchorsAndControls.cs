/*
 * Keeps shape geometry in step between two forms: point positions and sizes (Top2, Left2, Width2,
 * Height2), and cell anchors made of a row or column index plus an offset. For chart clients the
 * anchors are fractions scaled by ScaleX and ScaleY instead. ClientAnchor uses resolved flags as a
 * lazy cache: setters change one form and clear the flags of the other, and the Resolve methods
 * rebuild whatever is stale when it is needed. The nested helpers build on shapes: PictureGraphic
 * holds one picture shape for a header or footer slot; OverlapGroup and GroupBuilder sort option
 * buttons into groups by the group boxes that contain them; ControlFormat2 reads form-control
 * settings from the first control and writes them to all; ChildShapeCollection is an indexed,
 * doubly linked list of child shapes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SpreadsheetGear;
using SpreadsheetGear.Printing;
using SpreadsheetGear.Shapes;

#region Class - ShapeFactory

internal partial class ShapeFactory : IDrawingNode
{
	#region Class - ShapeImpl

	internal partial class ShapeImpl : IShape, IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource
	{
		#region Class - ClientAnchor

		internal partial class ClientAnchor
		{
			/// <summary>
			/// Rebuilds Top2 from the row anchor when it is stale. Chart clients use RowOffset
			/// times ScaleY. Worksheet clients add the row's start in points to the offset in
			/// points, capped at the row height. Example: a row starting at 30 pt, 15 pt tall, with
			/// a 20 pt offset gives 45. With updateVersion set, Version records the worksheet's
			/// cachedHash.
			/// </summary>
			internal void ResolveTop(bool updateVersion)
			{
				if (!this.TopResolved)
				{
					if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						this.Top2 = this.RowOffset * this.ScaleY();
						this.TopResolved = true;
						return;
					}
					// Math.Min keeps an offset larger than its row from pushing the top into the
					// following row.
					double value = this.Worksheet.GetWindowInfo().RowToPoints(this.RowIndex) + Math.Min(this.Worksheet.GetRowHeightPoints(this.RowIndex), this.RowOffsetPoints());
					if (!this.TopResolved)
					{
						this.Top2 = value;
						this.TopResolved = true;
						if (updateVersion)
							this.Version = this.Worksheet.cachedHash();
					}
				}
			}

			/// <summary>
			/// Returns true only when the top actually changes. The height is kept, so the bottom
			/// moves with the top, and EnsureHeight is asked for the new bottom edge.
			/// </summary>
			internal bool SetTop(double top)
			{
				bool result = false;
				// Height2 must be current before it is added to the new top.
				this.ResolveHeight(false);
				this.EnsureHeight(top + this.Height2);
				if (!this.TopResolved || this.Top2 != top)
				{
					this.Top2 = top;
					this.TopResolved = true;
					// Both anchors derived from Top2 go stale, so the next ResolveRowAnchor and
					// ResolveBottomAnchor recompute them from points. Version is reset to zero.
					this.RowAnchorResolved = this.BottomResolved = false;
					this.Version = 0L;
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Rebuilds Width2 from the right anchor when LeftResolved is false. That flag also
			/// stands for a current width, since SetWidth and ResolveAutoSize set it. Auto-sized
			/// text runs first and may set the flag, which skips the rest. Example for a worksheet:
			/// right column starts at 100 pt, offset 10 pt, column 48 pt wide, Left2 at 40, giving
			/// a width of 70.
			/// </summary>
			internal void ResolveWidth()
			{
				this.ResolveAutoSize();

				if (!this.LeftResolved)
				{
					if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						// Left2 has to be resolved before it is subtracted from the right edge.
						this.ResolveLeft();
						this.Width2 = this.RightColumnOffset * this.ScaleX() - this.Left2;
						this.LeftResolved = true;
						return;
					}
					Worksheet worksheet = this.Worksheet;
					double value = worksheet.GetWindowInfo().ColumnToPoints(this.RightColumnIndex) + Math.Min(worksheet.GetColumnWidthPoints(worksheet.GetWindowInfo().GetMetrics(), this.RightColumnIndex), this.RightColumnOffsetPoints());

					if (!this.LeftResolved)
					{
						this.ResolveLeft();
						this.Width2 = value - this.Left2;
						this.LeftResolved = true;
					}
				}
			}

			/// <summary>
			/// Returns true only on a change. Only the right anchor is marked stale; the left
			/// anchor and Left2 are left untouched.
			/// </summary>
			internal bool SetWidth(double width)
			{
				bool result = false;
				if (!this.LeftResolved || (this.Width2 != width))
				{
					this.Width2 = width;
					this.LeftResolved = true;
					this.RightResolved = false;
					result = true;
				}
				return result;
			}

			/// <summary>
			/// Each step is a no-op once its flag is set. The bottom anchor goes first because it
			/// resolves auto-size and Top2 on the way.
			/// </summary>
			internal void ResolveAnchors()
			{
				this.ResolveBottomAnchor(true);
				this.ResolveRowAnchor(true);
				this.ResolveColumnAnchor();
				this.ResolveRightAnchor();
			}

			/// <summary>
			/// Resolves only the anchors of the top-left corner.
			/// </summary>
			private void ResolveTopLeftAnchors()
			{
				this.ResolveRowAnchor(true);
				this.ResolveColumnAnchor();
			}

			/// <summary>
			/// Resolves only the anchors of the bottom-right corner; both steps run ResolveAutoSize
			/// first.
			/// </summary>
			private void ResolveBottomRightAnchors()
			{
				this.ResolveBottomAnchor(true);
				this.ResolveRightAnchor();
			}

			/// <summary>
			/// Inverse of ResolveTop. Chart clients divide Top2 by ScaleY, floored at 0, and use 0
			/// when the scale is not positive. For worksheets, PointsToRow gives a fractional row:
			/// the whole part is the index, and the fraction times the row height is multiplied by
			/// 12700 and rounded. Example: 4.25 on a 20 pt row gives RowIndex 4 and RowOffset
			/// 63500.
			/// </summary>
			internal void ResolveRowAnchor(bool updateVersion)
			{
				if (!this.RowAnchorResolved)
				{
					if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						this.RowOffset = Math.Max(0.0, this.ScaleY() > 0.0 ? this.Top2 / this.ScaleY() : 0.0);
					}
					else
					{
						double num = this.Worksheet.GetWindowInfo().PointsToRow(this.Top2);
						this.RowIndex = (int)num;
						this.RowOffset = Math.Round(this.Worksheet.GetRowHeightPoints(this.RowIndex) * (num - this.RowIndex) * 12700.0);
						if (updateVersion)
							this.Version = this.Worksheet.cachedHash();
					}

					this.RowAnchorResolved = true;
				}
			}

			/// <summary>
			/// Column counterpart of ResolveRowAnchor; it never updates Version. Example:
			/// PointsToColumn returns 2.5 on a 48 pt column, giving ColumnIndex 2 and ColumnOffset
			/// round(24 × 12700) = 304800.
			/// </summary>
			internal void ResolveColumnAnchor()
			{
				if (!this.ColumnAnchorResolved)
				{
					if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						this.ColumnOffset = Math.Max(0.0, this.ScaleX() > 0.0 ? this.Left2 / this.ScaleX() : 0.0);
					}
					else
					{
						double num = this.Worksheet.GetWindowInfo().PointsToColumn(this.Left2);
						this.ColumnIndex = (short)num;
						this.ColumnOffset = Math.Round(this.Worksheet.GetColumnWidthPoints(this.Worksheet.getZoomState(), this.ColumnIndex) * (num - this.ColumnIndex) * 12700.0);
					}

					this.ColumnAnchorResolved = true;
				}
			}

			/// <summary>
			/// Sizes the shape to its text only for auto-size text shapes, and only while the width
			/// or size is stale. Measured pixels are rounded after adding 0.5, so 99.2 px becomes
			/// 100 px, and then converted to points. Text-less shapes get 4 by 12 points. The
			/// result makes the right and bottom anchors stale.
			/// </summary>
			private void ResolveAutoSize()
			{
				if (!this.LeftResolved || !this.SizeResolved)
				{
					if (this.IsCalcAutoSizeText)
					{
						RenderDevice context = this.Worksheet.getZoomState();
						TextBody text = this.shape.EnsureText();
						double width, height;
						if (text.HasText)
						{
							context.MeasureTextBody(text, 0.0, out width, out height);
							width = context.PixelsToPointsX((int)Math.Round(width + 0.5));
							height = context.PixelsToPointsY((int)Math.Round(height + 0.5));
						}
						else
						{
							width = 4.0;
							height = 12.0;
						}
						// The line weight is added once to each dimension, so the border does not
						// cut into the measured text.
						double margin = this.shape.Properties.GetLine().GetWeight();
						width += margin;
						height += margin;
						this.Width2 = width;
						this.Height2 = height;
						this.LeftResolved = this.SizeResolved = true;
						this.RightResolved = this.BottomResolved = false;
					}
				}
			}

			/// <summary>
			/// Derives the bottom anchor from Top2 plus Height2. Chart clients cap the fraction at
			/// 1 but do not floor it here; Normalize clamps it later. Worksheet clients split
			/// PointsToRow into index and offset as ResolveRowAnchor does.
			/// </summary>
			private void ResolveBottomAnchor(bool updateVersion)
			{
				this.ResolveAutoSize();
				if (!this.BottomResolved)
				{
					// Passes false so that resolving the top does not also stamp Version.
					this.ResolveTop(false);

					if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						this.BottomRowOffset = this.ScaleY() > 0.0 ? Math.Min(1.0, (this.Top2 + this.Height2) / this.ScaleY()) : 0.0;
					}
					else
					{
						double num = this.Worksheet.GetWindowInfo().PointsToRow(this.Top2 + this.Height2);
						this.BottomRowIndex = (int)num;
						this.BottomRowOffset = Math.Round(this.Worksheet.GetRowHeightPoints(this.BottomRowIndex) * (num - this.BottomRowIndex) * 12700.0);
						if (updateVersion)
							this.Version = this.Worksheet.cachedHash();
					}

					this.BottomResolved = true;
				}
			}

			/// <summary>
			/// Derives the right anchor from Left2 plus Width2, with the same chart and worksheet
			/// rules as ResolveBottomAnchor, using columns and ScaleX.
			/// </summary>
			private void ResolveRightAnchor()
			{
				this.ResolveAutoSize();
				if (!this.RightResolved)
				{
					this.ResolveLeft();
					if (this.ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						this.RightColumnOffset = this.ScaleX() > 0.0 ? Math.Min(1.0, (this.Left2 + this.Width2) / this.ScaleX()) : 0.0;
					}
					else
					{
						double num = this.Worksheet.GetWindowInfo().PointsToColumn(this.Left2 + this.Width2);
						this.RightColumnIndex = (short)num;
						this.RightColumnOffset = Math.Round(this.Worksheet.GetColumnWidthPoints(this.Worksheet.getZoomState(), this.RightColumnIndex) * (num - this.RightColumnIndex) * 12700.0);
					}

					this.RightResolved = true;
				}
			}

			[Conditional("DEBUG")]
			internal void Validate()
			{
			}

			/// <summary>
			/// Resolves all four anchors, then makes sure each start lies at or before its end.
			/// Chart fractions are first clamped to 0..1, then swapped if inverted. Worksheet
			/// anchors compare index first and offset second, and swap both together. Example:
			/// RowIndex 5 offset 100 against BottomRowIndex 5 offset 50 swaps the offsets. Other
			/// client kinds are left unchanged.
			/// </summary>
			internal void Normalize()
			{
				this.ResolveAnchors();
				if (this.ColumnAnchorResolved & this.RightResolved & this.RowAnchorResolved & this.BottomResolved)
				{
					switch (this.ClientType)
					{
						case ShapeFactory.ShapeClientKind.Chart:
							this.ColumnOffset = Math.Max(0.0, Math.Min(1.0, this.ColumnOffset));
							this.RowOffset = Math.Max(0.0, Math.Min(1.0, this.RowOffset));
							this.RightColumnOffset = Math.Max(0.0, Math.Min(1.0, this.RightColumnOffset));
							this.BottomRowOffset = Math.Max(0.0, Math.Min(1.0, this.BottomRowOffset));
							if (this.RowOffset > this.BottomRowOffset)
							{
								double rowOffset = this.RowOffset;
								this.RowOffset = this.BottomRowOffset;
								this.BottomRowOffset = rowOffset;
							}
							if (this.ColumnOffset > this.RightColumnOffset)
							{
								double columnOffset = this.ColumnOffset;
								this.ColumnOffset = this.RightColumnOffset;
								this.RightColumnOffset = columnOffset;
							}
							break;
						case ShapeFactory.ShapeClientKind.Worksheet:
							if (this.RowIndex > this.BottomRowIndex || this.RowIndex == this.BottomRowIndex && this.RowOffset > this.BottomRowOffset)
							{
								int rowIndex = this.RowIndex;
								this.RowIndex = this.BottomRowIndex;
								this.BottomRowIndex = rowIndex;
								double rowOffset = this.RowOffset;
								this.RowOffset = this.BottomRowOffset;
								this.BottomRowOffset = rowOffset;
							}
							if (this.ColumnIndex > this.RightColumnIndex || this.ColumnIndex == this.RightColumnIndex && this.ColumnOffset > this.RightColumnOffset)
							{
								short columnIndex = this.ColumnIndex;
								this.ColumnIndex = this.RightColumnIndex;
								this.RightColumnIndex = columnIndex;
								double columnOffset = this.ColumnOffset;
								this.ColumnOffset = this.RightColumnOffset;
								this.RightColumnOffset = columnOffset;
							}
							break;
					}
				}
			}

			/// <summary>
			/// These accessors pass through to the owning shape; ClientAnchor keeps no copies of
			/// them.
			/// </summary>
			private ShapeCollection.ClientHandle Client
			{
				get { return this.shape.Client; }
			}

			private ShapeFactory.ShapeClientKind ClientType
			{
				get { return this.shape.ClientType; }
			}

			private bool IsCalcAutoSizeText
			{
				get { return this.shape.IsCalcAutoSizeText; }
			}

			private Worksheet Worksheet
			{
				get { return this.shape.Worksheet; }
			}
		}
		#endregion

		#region Class - PictureGraphic

		/// <summary>
		/// IGraphic for a header or footer picture slot, holding at most one picture shape at a
		/// time. HeaderFooterPosition becomes the shape's name and selects which page-setup text
		/// RemoveHeaderFooterCode edits.
		/// </summary>
		internal class PictureGraphic : IGraphic
		{
			private readonly Worksheet Worksheet2;
			private readonly string HeaderFooterPosition;
			private ShapeImpl Shape;
			/// <summary>
			/// Cached PictureFormat2 wrapper for the current shape. It is cleared whenever the
			/// shape is replaced, so it never wraps a deleted shape.
			/// </summary>
			private PictureFormat2 PictureProperties;

			/// <summary>
			/// The crop properties pass through PictureFormat, which throws
			/// InvalidOperationException when no picture has been added.
			/// </summary>
			double IGraphic.CropBottom
			{
				get { return this.PictureFormat.CropBottom; }
				set { this.PictureFormat.CropBottom = value; }
			}
			double IGraphic.CropLeft
			{
				get { return this.PictureFormat.CropLeft; }
				set { this.PictureFormat.CropLeft = value; }
			}
			double IGraphic.CropRight
			{
				get { return this.PictureFormat.CropRight; }
				set { this.PictureFormat.CropRight = value; }
			}
			double IGraphic.CropTop
			{
				get { return this.PictureFormat.CropTop; }
				set { this.PictureFormat.CropTop = value; }
			}

			/// <summary>
			/// Also throws when there is no shape, because PictureFormat checks for one first.
			/// </summary>
			internal bool HasGraphic()
			{
				return this.PictureFormat.GetBlip() != null;
			}

			/// <summary>
			/// Passing true makes Add ignore the zero sizes and use the picture's own size.
			/// </summary>
			void IGraphic.Add(string filename)
			{
				this.Add(filename, null, 0.0, 0.0, true);
			}

			void IGraphic.Add(string filename, double width, double height)
			{
				this.Add(filename, null, width, height, false);
			}

			void IGraphic.Add(byte[] bytes, double width, double height)
			{
				this.Add(null, bytes, width, height, false);
			}

			/// <summary>
			/// Creates the picture in the worksheet's chart drawing collection at zero bounds, then
			/// sizes it. With the original size, pixel dimensions become points through 72 / dpi,
			/// with a floor of 0.5; 300 px at 96 dpi gives 225 pt. Given sizes are raised to
			/// MinimumSize and the aspect lock is turned off. Assigning CurrentShape deletes any
			/// earlier picture.
			/// </summary>
			private void Add(string filename, byte[] bytes, double width, double height, bool fUseOriginalSize)
			{
				this.CheckEditable();
				ShapeImpl shapeImpl;
				if (bytes == null)
				{
					shapeImpl = this.GetShapes().CreatePicture(filename, 0.0, 0.0, 0.0, 0.0);
				}
				else
				{
					shapeImpl = this.GetShapes().CreatePicture(filename, bytes, 0.0, 0.0, 0.0, 0.0);
				}
				if (fUseOriginalSize)
				{
					double dpiX;
					double dpiY;
					this.Worksheet.getZoomState().GetImageHandler().GetPictureSize(shapeImpl.PictureFormat, out width, out height, out dpiX, out dpiY);
					width = Math.Max(width * 72.0 / dpiX, 0.5);
					height = Math.Max(height * 72.0 / dpiY, 0.5);
				}
				else
				{
					if (width < this.MinimumSize)
					{
						width = this.MinimumSize;
					}
					if (height < this.MinimumSize)
					{
						height = this.MinimumSize;
					}
					shapeImpl.LockAspectRatio = false;
				}
				shapeImpl._clientAnchor.SetBounds(0.0, 0.0, width, height);
				shapeImpl._properties.SetString(ShapeProperty.PropertyId.ShapeName, this.HeaderFooterPosition);
				this.CurrentShape = shapeImpl;
			}

			private double MinimumSize
			{
				get { return 0.75; }
			}

			/// <summary>
			/// Setting the shape to null deletes the current picture and drops the cached format.
			/// </summary>
			void IGraphic.Delete()
			{
				this.CurrentShape = null;
			}

			/// <summary>
			/// Strips every "&amp;G" code from the header or footer text that matches this slot. An
			/// unrecognised position changes nothing.
			/// </summary>
			internal void RemoveHeaderFooterCode()
			{
				switch (this.HeaderFooterPosition)
				{
					case "LH":
						this.Worksheet.GetPageSetup().LeftHeader = this.Worksheet.GetPageSetup().LeftHeader.Replace("&G", "");
						break;
					case "CH":
						this.Worksheet.GetPageSetup().CenterHeader = this.Worksheet.GetPageSetup().CenterHeader.Replace("&G", "");
						break;
					case "RH":
						this.Worksheet.GetPageSetup().RightHeader = this.Worksheet.GetPageSetup().RightHeader.Replace("&G", "");
						break;
					case "LF":
						this.Worksheet.GetPageSetup().LeftFooter = this.Worksheet.GetPageSetup().LeftFooter.Replace("&G", "");
						break;
					case "CF":
						this.Worksheet.GetPageSetup().CenterFooter = this.Worksheet.GetPageSetup().CenterFooter.Replace("&G", "");
						break;
					case "RF":
						this.Worksheet.GetPageSetup().RightFooter = this.Worksheet.GetPageSetup().RightFooter.Replace("&G", "");
						break;
				}
			}

			/// <summary>
			/// Height, Width and LockAspectRatio all throw InvalidOperationException until a
			/// picture exists.
			/// </summary>
			double IGraphic.Height
			{
				get
				{
					this.EnsureHasShape();
					return this.ShapeView.Height;
				}
				set
				{
					this.EnsureHasShape();
					this.ShapeView.Height = value;
				}
			}

			double IGraphic.Width
			{
				get
				{
					this.EnsureHasShape();
					return this.ShapeView.Width;
				}
				set
				{
					this.EnsureHasShape();
					this.ShapeView.Width = value;
				}
			}

			/// <summary>
			/// Unlike PictureFormat, returns null rather than throwing when there is no shape or no
			/// BlipId property.
			/// </summary>
			internal Blip Blip
			{
				get
				{
					if (this.HasShape)
					{
						ShapeProperty property = this.Shape._properties.Find(ShapeProperty.PropertyId.BlipId);
						if (property != null)
						{
							return property.Blip;
						}
					}
					return null;
				}
			}

			internal void CheckEditable()
			{
				this.Worksheet.CheckObjectsEditable();
			}

			internal bool HasShape
			{
				get { return this.Shape != null; }
			}

			private IShape ShapeView
			{
				get { return this.CurrentShape; }
			}

			/// <summary>
			/// Replacing the shape with a different one deletes the old shape first; assigning the
			/// same reference does nothing.
			/// </summary>
			private ShapeImpl CurrentShape
			{
				get
				{
					return this.Shape;
				}
				set
				{
					if (this.Shape != value)
					{
						if (this.Shape != null)
						{
							this.Shape.Delete();
						}
						this.Shape = value;
						this.PictureProperties = null;
					}
				}
			}

			private Worksheet Worksheet
			{
				get { return this.Worksheet2; }
			}

			bool IGraphic.LockAspectRatio
			{
				get
				{
					this.EnsureHasShape();
					return this.ShapeView.LockAspectRatio;
				}
				set
				{
					this.EnsureHasShape();
					this.ShapeView.LockAspectRatio = value;
				}
			}

			private void EnsureHasShape()
			{
				if (!this.HasShape)
				{
					throw new InvalidOperationException("No picture has been added. Use the IGraphic.Filename property.");
				}
			}

			internal PictureFormat2 PictureFormat
			{
				get
				{
					this.EnsureHasShape();
					if (this.PictureProperties == null)
					{
						this.PictureProperties = new PictureFormat2(this.CurrentShape);
					}
					return this.PictureProperties;
				}
			}

			private ShapeCollection GetShapes()
			{
				return this.Worksheet.GetChartDrawing();
			}

			/// <summary>
			/// The given shape is stored directly, bypassing the CurrentShape setter, so nothing is
			/// deleted and no format is cached.
			/// </summary>
			internal PictureGraphic(Worksheet worksheet, ShapeImpl shapeImpl, string headerFooterPosition)
			{
				this.Worksheet2 = worksheet;
				this.Shape = shapeImpl;
				this.HeaderFooterPosition = headerFooterPosition;
			}
		}
		#endregion

		#region Class - OverlapGroup

		/// <summary>
		/// One set of option buttons that act as a single choice. Anchor is the group box that
		/// contains them, if any. Active is the one checked member.
		/// </summary>
		internal class OverlapGroup : FastList<ShapeImpl>
		{
			private readonly GroupBuilder Owner;
			private ShapeImpl Anchor;
			private ShapeImpl Active;

			internal OverlapGroup(GroupBuilder owner)
			{
				this.Owner = owner;
			}

			internal ShapeImpl FirstShape
			{
				get { return this.GetItem(0); }
			}

			/// <summary>
			/// Returns 0 when no member is active; otherwise returns the index stored in the active
			/// member's object link record.
			/// </summary>
			internal int ActiveIndex
			{
				get
				{
					if (!this.HasActive)
					{
						return 0;
					}
					return this.Active.Obj.GetObjectLinkRecord(false).GetIndex();
				}
			}

			/// <summary>
			/// Takes a 1-based position. Zero or an out-of-range value clears the active member.
			/// With three members, 2 selects the second and 4 selects none.
			/// </summary>
			internal void SetActiveIndex(int index)
			{
				this.SetActive(index > 0 && index <= this.GetCount() ? this.GetItem(index - 1) : null);
			}

			/// <summary>
			/// Unchecks the old member before checking the new one, raising a Format change for
			/// each shape whose state flips. Passing null just clears the selection.
			/// </summary>
			internal void SetActive(ShapeImpl shape)
			{
				if (this.Active != shape)
				{
					ShapeImpl previous = this.Active;
					this.Active = shape;
					this.SetChecked(previous, false, true);
					this.SetChecked(this.Active, true, true);
				}
			}

			private bool HasActive
			{
				get { return this.Active != null; }
			}

			/// <summary>
			/// The first member is flagged as the group's first, and each member is given its
			/// 1-based position.
			/// </summary>
			private void AddMember(ShapeImpl shape)
			{
				int count = this.GetCount();
				ObjRecord obj = shape.Obj;
				obj.SetOptionGroup(this, count == 0, obj.GetObjectId(), count + 1);
				this.Add(shape);
			}

			/// <summary>
			/// Links each member's object link record to the next member's object id, and the last
			/// back to the first, forming a ring. Build only creates groups with at least one
			/// member, which the closing write after the loop relies on. Only the first member
			/// keeps a cell link. The first checked member becomes active and later checked ones
			/// are unchecked.
			/// </summary>
			private void Initialize()
			{
				ObjRecord first = null;
				FormulaCore.Formula2 formula = null;
				ObjRecord.ControlRecord.ObjectLinkRecord previousLink = null;
				for (int i = 0; i < this.GetCount(); i++)
				{
					ShapeImpl shape = this.GetItem(i);
					ObjRecord obj = shape.Obj;
					if (i == 0)
					{
						first = shape.Obj;
						ObjRecord.ControlRecord.FormulaRecord record = first.GetCellLinkRecord();
						if (record != null)
						{
							formula = record.GetFormula();
						}
					}
					else
					{
						// Writes this member's object id into the previous member's link record,
						// chaining the ring in list order.
						previousLink.WriteUInt16(0, (double)obj.GetObjectId());
						ObjRecord.ControlRecord.FormulaRecord record = obj.GetCellLinkRecord();
						if (record != null)
						{
							// If the first member has no formula, the first later member that has
							// one moves its cell-link record onto the first member. Every other
							// cell-link record on later members is removed.
							if (formula == null && record.GetFormula() != null)
							{
								first.ReplaceRecord(record, record.GetKind());
								obj.DetachRecord(record);
								formula = record.GetFormula();
							}
							else
							{
								obj.RemoveRecord(record);
							}
						}
					}
					if (obj.IsChecked())
					{
						if (!this.HasActive)
						{
							this.SetActive(shape);
						}
						else
						{
							this.SetChecked(shape, false, true);
						}
					}
					previousLink = obj.GetObjectLinkRecord(false);
				}
				previousLink.WriteUInt16(0, (double)first.GetObjectId());
				// With an active member, its state is written to the linked cell. Otherwise the
				// group is first read from its sources. Any exception here is caught and ignored,
				// so grouping still completes.
				try
				{
					if (this.HasActive)
					{
						first.WriteLinkedCell();
					}
					else
					{
						first.UpdateFromSources(false, true, false);
						if (!this.HasActive)
						{
							first.WriteLinkedCell();
						}
					}
				}
				catch (Exception)
				{
				}
			}

			/// <summary>
			/// Does nothing for null or when the checked state already matches. notify raises a
			/// Format change on the shape.
			/// </summary>
			private void SetChecked(ShapeImpl shape, bool value, bool notify)
			{
				if (shape != null)
				{
					ObjRecord obj = shape.Obj;
					if (obj.IsChecked() != value)
					{
						obj.SetChecked(value);
						if (notify)
						{
							shape.NotifyChanged(ShapeChange.Format);
						}
					}
				}
			}

			#region Class - GroupBuilder

			/// <summary>
			/// Builds OverlapGroups from the option buttons in one shape collection. It also serves
			/// as the comparer used to sort group boxes.
			/// </summary>
			internal class GroupBuilder : FastList<OverlapGroup>, IComparer<ShapeImpl>
			{
				private readonly ShapeCollection Context;

				internal GroupBuilder(ShapeCollection context)
				{
					this.Context = context;
				}

				/// <summary>
				/// Stops early when there are no child shapes or no option buttons. Group boxes are
				/// sorted so that inner boxes come before the boxes containing them, with unrelated
				/// boxes ordered by object id. Each box then claims the buttons inside it, so an
				/// outer box never claims buttons already taken. Leftover buttons form one final
				/// group, and every group is then initialised.
				/// </summary>
				internal void Build()
				{
					if (this.Context.GetChildShapes() == null)
					{
						return;
					}
					FastList<ShapeImpl> optionButtons = new FastList<ShapeImpl>();
					FastList<ShapeImpl> groupBoxes = new FastList<ShapeImpl>();
					this.Context.GetChildShapes().ForEach(shape =>
					{
						ObjRecord obj = shape.Obj;
						if (obj != null)
						{
							switch (obj.GetObjType())
							{
								case ObjRecord.ObjType.OptionButton:
									optionButtons.Add(shape);
									break;
								case ObjRecord.ObjType.GroupBox:
									groupBoxes.Add(shape);
									break;
							}
						}
					});
					if (optionButtons.GetCount() > 0)
					{
						if (groupBoxes.GetCount() > 0)
						{
							if (groupBoxes.GetCount() > 1)
							{
								groupBoxes.Sort(this);
							}
							for (int i = 0; i < groupBoxes.GetCount(); i++)
							{
								ShapeImpl groupBox = groupBoxes.GetItem(i);
								DoubleRectangle bounds = groupBox.Bounds;
								OverlapGroup group = null;
								int j = 0;
								int startIndex = -1;
								// Collects runs of contained buttons; when a run ends, the run is
								// removed and the scan restarts at 0. Example: [A in, B in, C out,
								// D in] adds A and B, removes them at C, rescans [C, D], adds D
								// and removes it, leaving [C].
								while (j < optionButtons.GetCount())
								{
									ShapeImpl button = optionButtons.GetItem(j);
									if (bounds.Contains(button.Bounds))
									{
										if (group == null)
										{
											group = new OverlapGroup(this);
											group.Anchor = groupBox;
										}
										group.AddMember(button);
										if (startIndex == -1)
										{
											startIndex = j;
										}
										j++;
									}
									else if (startIndex != -1)
									{
										optionButtons.RemoveRange(startIndex, j - startIndex);
										j = 0;
										startIndex = -1;
									}
									else
									{
										j++;
									}
								}
								if (startIndex != -1)
								{
									optionButtons.RemoveRange(startIndex, j - startIndex);
								}
								if (group != null)
								{
									this.AddGroup(group);
								}
							}
						}
						if (optionButtons.GetCount() > 0)
						{
							OverlapGroup remaining = new OverlapGroup(this);
							for (int k = 0; k < optionButtons.GetCount(); k++)
							{
								remaining.AddMember(optionButtons.GetItem(k));
							}
							this.AddGroup(remaining);
						}
						for (int l = 0; l < this.GetCount(); l++)
						{
							this.GetItem(l).Initialize();
						}
					}
				}

				private void AddGroup(OverlapGroup group)
				{
					this.Add(group);
				}

				/// <summary>
				/// Returns -1 when obj1 lies inside obj2 and 1 when obj2 lies inside obj1, putting
				/// inner boxes first. Otherwise the lower object id sorts first.
				/// </summary>
				int IComparer<ShapeImpl>.Compare(ShapeImpl obj1, ShapeImpl obj2)
				{
					DoubleRectangle bounds = obj1.Bounds;
					DoubleRectangle bounds2 = obj2.Bounds;
					if (bounds2.Contains(bounds))
					{
						return -1;
					}
					if (bounds.Contains(bounds2))
					{
						return 1;
					}
					if (obj1.Obj.GetObjectId() < obj2.Obj.GetObjectId())
					{
						return -1;
					}
					return 1;
				}
			}
			#endregion
		}
		#endregion

		#region Class - ControlFormat2

		/// <summary>
		/// IControlFormat over a list of form controls. Getters read only the first control.
		/// Setters apply the value to each control, then raise a single Format change on the list.
		/// Every member checks readability first, and refreshes each control from its sources
		/// unless SkipRefresh is set.
		/// </summary>
		internal class ControlFormat2 : IControlFormat
		{
			private IShapeList Controls;
			private bool SkipRefresh;

			public int DropDownLines
			{
				get
				{
					this.EnsureValid();
					// If the controls hold different values, only the first control's value is
					// reported.
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.DropLineCount();
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetDropLineCount(value);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			public string LinkedCell
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetLinkedCellFormula(false);
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetLinkedCellFormula(value, true, false);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			public string ListFillRange
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetListFillRange();
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetListFillRange(value, false);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			/// <summary>
			/// Unlike the other getters, reads the items without refreshing the control first;
			/// ListCount goes through this getter too.
			/// </summary>
			public string[] List
			{
				get
				{
					this.EnsureValid();
					return this.Controls[0]._obj.GetListItems();
				}
			}

			public int ListCount
			{
				get
				{
					return this.List.Length;
				}
			}

			public int ListIndex
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetListIndex();
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetListIndex(value);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			public double Min
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetMinValue();
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetMinValue(value);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			public double Max
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetMaxValue();
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetMaxValue(value);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			public double LargeChange
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetPageChange();
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetPageChange(value);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			public double SmallChange
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetSmallChange();
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetSmallChange(value);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			public double Value
			{
				get
				{
					this.EnsureValid();
					ObjRecord obj = this.Controls[0]._obj;
					this.RefreshControl(obj);
					return obj.GetValue(true);
				}
				set
				{
					this.EnsureValid();
					for (int i = this.Controls.Count, j = 0; j < i; j++)
					{
						ObjRecord obj = this.Controls[j]._obj;
						this.RefreshControl(obj);
						obj.SetValue(value, true);
					}
					this.Controls.NotifyChanged(ShapeChange.Format);
				}
			}

			/// <summary>
			/// Appends the same item to every control in the list.
			/// </summary>
			public void AddItem(string text)
			{
				this.EnsureValid();
				for (int i = this.Controls.Count, j = 0; j < i; j++)
				{
					ObjRecord obj = this.Controls[j]._obj;
					this.RefreshControl(obj);
					obj.AddItem(text);
				}
				this.Controls.NotifyChanged(ShapeChange.Format);
			}

			/// <summary>
			/// Inserts the item at the same index in every control.
			/// </summary>
			public void AddItem(string text, int index)
			{
				this.EnsureValid();
				for (int i = this.Controls.Count, j = 0; j < i; j++)
				{
					ObjRecord obj = this.Controls[j]._obj;
					this.RefreshControl(obj);
					obj.InsertItem(text, index);
				}
				this.Controls.NotifyChanged(ShapeChange.Format);
			}

			public void RemoveAllItems()
			{
				this.EnsureValid();
				for (int i = this.Controls.Count, j = 0; j < i; j++)
				{
					ObjRecord obj = this.Controls[j]._obj;
					this.RefreshControl(obj);
					obj.ClearItems();
				}
				this.Controls.NotifyChanged(ShapeChange.Format);
			}

			/// <summary>
			/// Removes the same range of items from every control.
			/// </summary>
			public void RemoveItem(int index, int count)
			{
				this.EnsureValid();
				for (int i = this.Controls.Count, j = 0; j < i; j++)
				{
					ObjRecord obj = this.Controls[j]._obj;
					this.RefreshControl(obj);
					obj.RemoveItems(index, count);
				}
				this.Controls.NotifyChanged(ShapeChange.Format);
			}

			internal ControlFormat2(IShapeList shapes, bool skipRefresh)
			{
				this.Controls = shapes;
				this.SkipRefresh = skipRefresh;
			}

			/// <summary>
			/// Resolves the first control's linked cell to a cell on whichever worksheet the link
			/// names, or returns null when there is no linked cell. It neither checks readability
			/// nor refreshes the control.
			/// </summary>
			internal IRange GetLinkedRange()
			{
				Worksheet worksheet;
				int row;
				int column;
				if (this.Controls[0]._obj.TryGetLinkedCell(out worksheet, out row, out column))
				{
					return worksheet.Cells[row, column];
				}
				return null;
			}

			/// <summary>
			/// Requires the control list to also implement IShapePropertySource, since the cast
			/// would otherwise throw.
			/// </summary>
			internal void EnsureValid()
			{
				((IShapePropertySource)this.Controls).CheckRead();
			}

			/// <summary>
			/// Brings the control's items and value up to date from its sources, unless SkipRefresh
			/// is set.
			/// </summary>
			private void RefreshControl(ObjRecord control)
			{
				if (!this.SkipRefresh)
				{
					control.Refresh(true, true);
				}
			}
		}
		#endregion

		#region Class - GroupItemsImpl

		/// <summary>
		/// IGroupShapes view over a ChildShapeCollection; every member calls Group.Refresh before
		/// reading.
		/// </summary>
		internal class GroupItemsImpl : IGroupShapes
		{
			private readonly ChildShapeCollection Group;

			public int Count
			{
				get
				{
					this.EnsureValid();
					return this.Group.Count;
				}
			}

			public IShapeRange Range
			{
				get
				{
					this.EnsureValid();
					return this.Group.ToShapeRange();
				}
			}

			public IShape this[int index]
			{
				get
				{
					this.EnsureValid();
					return this.Group[index];
				}
			}

			public IShape this[string name]
			{
				get
				{
					this.EnsureValid();
					return this.Group[name];
				}
			}

			internal GroupItemsImpl(ChildShapeCollection group)
			{
				this.Group = group;
			}

			internal void EnsureValid()
			{
				this.Group.Refresh();
			}
		}
		#endregion

		#region Class - ChildShapeCollection

		internal partial class ChildShapeCollection
		{
			private int Version;
			private int Revision;
			private int Count3;
			/// <summary>
			/// Number of shapes with the Deferred sort key; CopyTo subtracts it from the total to
			/// count the Normal shapes.
			/// </summary>
			private int PendingChanges;
			private int Flags;
			/// <summary>
			/// CachedIndex and CachedShape form the cursor that the int indexer starts from and
			/// updates.
			/// </summary>
			private int CachedIndex;
			private ShapeImpl Head;
			private ShapeImpl Tail;
			private ShapeImpl CachedShape;
			private ShapeImpl First;
			private int Index;
			private ShapeImpl Last;
			private ChildShapeCollection Parent;
			private ShapeCollection.ClientHandle Context;
			private CommentCollection Data;

			internal int Count
			{
				get { return this.Count3; }
			}

			internal ShapeImpl FirstShape
			{
				get { return this.First; }
			}

			internal int CurrentIndex
			{
				get { return this.Index; }
			}

			/// <summary>
			/// Walks the doubly linked list from whichever start is nearest: the cached cursor,
			/// Last, or First. A forward step of more than half the count jumps to Last; a backward
			/// step of more than half restarts at First. Example with Count 10: cursor at 8 and
			/// index 1 restarts at First, walks one step, and caches position 1.
			/// </summary>
			internal ShapeImpl this[int index]
			{
				get
				{
					ShapeImpl shape = this.CachedShape;
					int position = this.CachedIndex;
					if (shape == null)
					{
						shape = this.First;
						position = 0;
					}
					while (true)
					{
						int delta = index - position;
						if (delta > 0)
						{
							if (delta > this.Count >> 1)
							{
								shape = this.Last;
								position = this.Count - 1;
								continue;
							}
							do
							{
								shape = shape._next;
								position++;
							} while (position != index);
							break;
						}
						if (delta == 0)
						{
							return shape;
						}
						if (-delta <= this.Count >> 1)
						{
							do
							{
								shape = shape._prev;
								position--;
							} while (position != index);
							break;
						}
						shape = this.First;
						position = 0;
					}
					this.CachedShape = shape;
					this.CachedIndex = position;
					return shape;
				}
			}

			/// <summary>
			/// Sets the list capacity to the total count, then adds shapes in list order, all
			/// Normal shapes before all Deferred ones. Shapes with any other sort key are not
			/// copied, and a pass is skipped when its count is zero.
			/// </summary>
			internal void CopyTo(List<ShapeImpl> shapes)
			{
				int total = this.GetTotalCount();
				int regular = total - this.PendingChanges;
				shapes.Capacity = total;
				if (regular != 0)
				{
					for (ShapeImpl shape = this.First; shape != null; shape = shape._next)
					{
						if (this.GetSortKey(shape) == ChildSortKey.Normal)
						{
							shapes.Add(shape);
						}
					}
				}
				if (this.PendingChanges != 0)
				{
					for (ShapeImpl shape = this.First; shape != null; shape = shape._next)
					{
						if (this.GetSortKey(shape) == ChildSortKey.Deferred)
						{
							shapes.Add(shape);
						}
					}
				}
			}

			/// <summary>
			/// Linear search from First; returns the first shape whose name matches, or null.
			/// </summary>
			internal ShapeImpl this[string name]
			{
				get
				{
					for (ShapeImpl shape = this.First; shape != null; shape = shape._next)
					{
						if (shape.NameEquals(name))
						{
							return shape;
						}
					}
					return null;
				}
			}

			/// <summary>
			/// Stores itself into reference before setting any field, so the caller's field points
			/// at this instance during construction.
			/// </summary>
			internal ChildShapeCollection(ShapeCollection.ClientHandle context, ChildShapeCollection parent, ref ChildShapeCollection reference)
			{
				reference = this;
				this.Context = context;
				this.Parent = parent;
			}
		}

		#endregion
	}

	#endregion
}

#endregion
