/*
 * Keeps a shape's position in two forms: a cell form (row and column indices plus offsets) and a
 * point form (Left2, Top2, Width2, Height2). A set of resolved flags records which parts of each
 * form are current, and the Resolve calls rebuild stale parts on demand. The readers and writers
 * translate the anchor to and from DrawingML cell anchors, chart-relative points, VML anchor
 * strings and a binary drawing record. Setters and sheet edits write one form and clear the flags
 * of the other, so the next read recomputes it. The placement flags decide which parts follow the
 * cells, and row-based reads on worksheets first go through EnsureCurrent, which compares Version
 * with the sheet's cached hash.
 */
using SpreadsheetGear.Shapes;
using System;

internal partial class ShapeFactory : IDrawingNode 
{ 
	internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource 
	{ 
		internal partial class ClientAnchor 
		{ 
			/// <summary>
			/// Chart-relative form: the four offsets are fractions of the chart area. Multiplying
			/// by the area's size gives points, which are then turned into pixels. Example:
			/// ColumnOffset 0.25 and RightColumnOffset 0.75 on a 400-point-wide area give offsetX
			/// 100 and spanX 300 - 100 = 200 points.
			/// </summary>
			internal void GetPixelOffsets(RenderDevice metrics, out int left, out int top, out int width, out int height) 
			{ 
				ResolveAnchors();
				double offsetX = ColumnOffset * ScaleX();
				double offsetY = RowOffset * ScaleY();
				double spanX = RightColumnOffset * ScaleX() - offsetX;
				double spanY = BottomRowOffset * ScaleY() - offsetY;
				left = metrics.PointsToPixelsX(offsetX);
				top = metrics.PointsToPixelsY(offsetY);
				width = metrics.PointsToPixelsX(spanX);
				height = metrics.PointsToPixelsY(spanY);
			}

			/// <summary>
			/// Re-bases the anchor after whole columns or rows change. For each axis it first
			/// resolves the values that must survive, then clears the flags of the side that must
			/// be recomputed against the new layout.
			/// </summary>
			internal void Invalidate(bool columns, bool rows) 
			{ 
				// This is a bit test, so FreeFloating (3) takes this branch too. The size is kept,
				// and the near and far edges are recomputed.
				if ((flags & ShapeFactory.ShapeImpl.AnchorPlacement.DontSize) != 0)
				{
					if (columns)
					{
						ResolveColumnAnchor();
						ResolveWidth();
						leftFixed = RightResolved = false;
					}
					if (rows)
					{
						ResolveRowAnchor(false);
						ResolveHeight(false);
						TopResolved = BottomResolved = false;
					}
				}
				else
				{
					// MoveAndSize and DontMove alone keep both cell edges, so the point left, top
					// and size go stale instead.
					if (columns)
					{
						ResolveColumnAnchor();
						ResolveRightAnchor();
						leftFixed = LeftResolved = false;
					}
					if (rows)
					{
						ResolveBottomAnchor(false);
						ResolveRowAnchor(false);
						TopResolved = SizeResolved = false;
					}
				}
			}

			/// <summary>
			/// Sets only the offsets; the indices stay as they are. Marking the cell side resolved
			/// and the point side unresolved makes Left, Top, Width and Height derive from these
			/// values on their next read.
			/// </summary>
			internal void SetOffsets(double columnOffset, double rowOffset, double rightColumnOffset, double bottomRowOffset) 
			{ 
				ColumnOffset = columnOffset;
				RowOffset = rowOffset;
				RightColumnOffset = rightColumnOffset;
				BottomRowOffset = bottomRowOffset;
				RowAnchorResolved = ColumnAnchorResolved = BottomResolved = RightResolved = true;
				leftFixed = TopResolved = LeftResolved = SizeResolved = false;
			}

			/// <summary>
			/// The "from" point fills the top-left offsets and any other point fills the
			/// bottom-right ones, each marked resolved.
			/// </summary>
			internal void ReadChildAnchorPoint(StyleElementReader reader, bool isFrom) 
			{ 
				if (isFrom)
				{
					ReadPoint(reader, ref ColumnOffset, ref ColumnAnchorResolved, ref RowOffset, ref RowAnchorResolved);
				}
				else
				{
					ReadPoint(reader, ref RightColumnOffset, ref RightResolved, ref BottomRowOffset, ref BottomResolved);
				}
			}

			/// <summary>
			/// Both coordinates start at -1 as a "not seen" marker. If either one is still -1 after
			/// the children are read, the reader is told the part is corrupt, so a file value of
			/// exactly -1 is rejected the same way.
			/// </summary>
			private void ReadPoint(StyleElementReader reader, ref double x, ref bool xResolved, ref double y, ref bool yResolved) 
			{ 
				var state = new PointReader();
				state.Reader = reader;
				state.X = -1d;
				state.Y = -1d;
				state.Reader.ReadChildren(new SimpleCallback(state.ReadElement));
				if (state.X == -1d || state.Y == -1d)
				{
					state.Reader.ThrowCorrupt();
				}
				x = state.X;
				y = state.Y;
				xResolved = yResolved = true;
			}

			/// <summary>
			/// Top-left is always written as a relative point. Only MoveAndSize writes a second
			/// relative point. Other placements write the size as cdr:ext in EMUs: points times
			/// 12700, so a 72-point width becomes cx 914400.
			/// </summary>
			internal void WriteChildAnchor(XmlPartWriter writer) 
			{ 
				ResolveTopLeftAnchors();
				WriteRelativePoint(writer, "from", ColumnOffset, RowOffset);
				// Compares for equality, so any value with a flag bit set, FreeFloating included,
				// takes the extent path.
				if (GetPlacementFlags() == ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize)
				{
					ResolveBottomRightAnchors();
					WriteRelativePoint(writer, "to", RightColumnOffset, BottomRowOffset);
				}
				else
				{
					ResolveWidth();
					ResolveHeight(false);
					writer.WriteStartElement("cdr", "ext");
					writer.WriteIntAttribute("cx", (int)System.Math.Round(Width2 * 12700d));
					writer.WriteIntAttribute("cy", (int)System.Math.Round(Height2 * 12700d));
					writer.WriteEndElement();
				}
			}

			/// <summary>
			/// Each coordinate is written as a child element, rounded to five decimal places.
			/// </summary>
			private void WriteRelativePoint(XmlPartWriter writer, string name, double x, double y) 
			{ 
				writer.WriteStartElement("cdr", name);
				writer.WriteStartElement("cdr", "x");
				writer.WriteRounded(x, 5);
				writer.WriteEndElement();
				writer.WriteStartElement("cdr", "y");
				writer.WriteRounded(y, 5);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			/// <summary>
			/// Returns null when the client is not a ChartImpl. ScaleX, ScaleY and
			/// GetOffsetAdjustment dereference the result, so they need a chart client.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			private ChartImpl OwnerDrawing() 
			{ 
				return Client as ChartImpl;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double ScaleX() 
			{ 
				return OwnerDrawing().GetChartArea().GetWidth();
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double ScaleY() 
			{ 
				return OwnerDrawing().GetChartArea().GetHeight();
			}

			/// <summary>
			/// A chart sheet gets no margin adjustment. Other charts take their margins from the
			/// shape's object record; WriteBinary folds these into the chart-relative offsets.
			/// </summary>
			private void GetOffsetAdjustment(out float x, out float y) 
			{ 
				if (OwnerDrawing().IsChartSheet())
				{
					x = y = 0f;
				}
				else
				{
					ShapeFactory.GetMargins(shape.Obj, out x, out y);
				}
			}

			/// <summary>
			/// Resolves the column anchor before returning the index, so a point-based shape
			/// reports the column it currently falls in.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal int Column() 
			{ 
				ResolveColumnAnchor();
				return ColumnIndex;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int RightColumn() 
			{ 
				ResolveRightAnchor();
				return RightColumnIndex;
			}

			/// <summary>
			/// Caps the result at 16383, the last column index of a 16384-column sheet.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal int ClampedRightColumn() 
			{ 
				return System.Math.Min(16383, RightColumn());
			}

			/// <summary>
			/// EnsureCurrent runs first so that a layout change since the last height resolve
			/// clears stale values before the row anchor is rebuilt.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal int Row() 
			{ 
				EnsureCurrent();
				ResolveRowAnchor(true);
				return RowIndex;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int BottomRow() 
			{ 
				EnsureCurrent();
				ResolveBottomAnchor(true);
				return BottomRowIndex;
			}

			/// <summary>
			/// Caps the result at 1048575, the last row index of a 1048576-row sheet.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal int ClampedBottomRow() 
			{ 
				return System.Math.Min(1048575, BottomRow());
			}

			/// <summary>
			/// True unless the DontMove bit is set. FreeFloating (3) therefore reports false.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool MovesWithCells() 
			{ 
				return (flags & ShapeFactory.ShapeImpl.AnchorPlacement.DontMove) == 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool SizesWithCells() 
			{ 
				return (flags & ShapeFactory.ShapeImpl.AnchorPlacement.DontSize) == 0;
			}

			/// <summary>
			/// Runs only for worksheet clients that are not internal controls. Each case acts only
			/// if the derived side was resolved. It takes the staleness test before resolving,
			/// resolves the side that must survive, and when Version no longer matches the sheet's
			/// cached hash, resets Version to 0 and clears the derived flags so the next read
			/// recomputes them.
			/// </summary>
			internal void EnsureCurrent() 
			{ 
				if (ClientType != ShapeFactory.ShapeClientKind.Worksheet)
				{
					return;
				}
				if (shape.IsInternalControl)
				{
					return;
				}
				Worksheet worksheet = shape._worksheet;
				// The sheet's dirty flag is forced on for the duration and restored at the end, so
				// this call leaves it as it found it.
				bool wasDirty = worksheet.IsDirty;
				worksheet.IsDirty = true;
				var placement = flags;
				switch (placement)
				{
					// Cells are authoritative here, so the bottom and top rows are kept and the
					// point top and size are dropped.
					case ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize:
					{
						if (TopResolved | SizeResolved)
						{
							bool stale = !(Version == worksheet.cachedHash());
							ResolveBottomAnchor(false);
							ResolveRowAnchor(false);
							if (stale)
							{
								Version = 0L;
								TopResolved = SizeResolved = false;
							}
						}
						break;
					}
					// Keeps the height and top row; the point top and the bottom row are dropped.
					case ShapeFactory.ShapeImpl.AnchorPlacement.DontSize:
					{
						if (TopResolved | BottomResolved)
						{
							bool stale = !(Version == worksheet.cachedHash());
							ResolveHeight(false);
							ResolveRowAnchor(false);
							if (stale)
							{
								Version = 0L;
								TopResolved = BottomResolved = false;
							}
						}
						break;
					}
					// Covers DontMove and FreeFloating. Points are authoritative, so height and
					// top are kept and the row anchors are dropped.
					default:
					{
						if (RowAnchorResolved | BottomResolved)
						{
							bool stale = !(Version == worksheet.cachedHash());
							ResolveHeight(false);
							ResolveTop(false);
							if (stale)
							{
								Version = 0L;
								RowAnchorResolved = BottomResolved = false;
							}
						}
						break;
					}
				}
				worksheet.IsDirty = wasDirty;
			}

			/// <summary>
			/// Computes the shape's pixel rectangle relative to the origin cell of a pane. It reads
			/// the cell fields directly without resolving them, so they must already be current. It
			/// returns false with zero sizes when no column or no row of the span is visible; left
			/// and top are still set in that case.
			/// </summary>
			internal bool GetVisibleBounds(RenderDevice metrics, Worksheet worksheet, int originRow, int originColumn, out int left, out int top, out int width, out int height, out int clipWidth, out int clipHeight) 
			{ 
				int leftCells;
				// The cells-only part of each edge comes back through the out argument. The
				// clipping below uses it to find where the last anchored column or row ends.
				left = ColumnPixelOffset(metrics, worksheet, originColumn, (int)ColumnIndex, ColumnOffsetPoints(), out leftCells);
				int topCells;
				top = RowPixelOffset(metrics, worksheet, originRow, RowIndex, RowOffsetPoints(), out topCells);
				int rightCells;
				width = ColumnPixelOffset(metrics, worksheet, originColumn, (int)RightColumnIndex, RightColumnOffsetPoints(), out rightCells) - left;
				int bottomCells;
				height = RowPixelOffset(metrics, worksheet, originRow, BottomRowIndex, BottomRowOffsetPoints(), out bottomCells) - top;
				bool columnsVisible;
				if (ColumnIndex == RightColumnIndex)
				{
					columnsVisible = worksheet.IsColumnVisible((int)ColumnIndex);
				}
				else
				{
					columnsVisible = worksheet.AnyColumnVisible((int)ColumnIndex, (int)RightColumnIndex);
				}
				bool rowsVisible;
				if (RowIndex == BottomRowIndex)
				{
					rowsVisible = worksheet.IsRowVisible(RowIndex);
				}
				else
				{
					rowsVisible = worksheet.AnyRowVisible(RowIndex, BottomRowIndex);
				}
				if (columnsVisible & rowsVisible)
				{
					// When the shape sizes with cells, width is clipped to the right edge of the
					// right column. Example: left 10, rightCells 100, right column 64 px wide
					// gives clipWidth at most 154. The result is never negative.
					if ((flags & ShapeFactory.ShapeImpl.AnchorPlacement.DontSize) == 0)
					{
						clipWidth = System.Math.Max(System.Math.Min(width, rightCells + worksheet.GetColumnWidthPixels(metrics, (int)RightColumnIndex) - left), 0);
						clipHeight = System.Math.Max(System.Math.Min(height, bottomCells + worksheet.GetRowHeightPixels(metrics, BottomRowIndex) - top), 0);
						if (width > clipWidth)
						{
							width = clipWidth;
						}
						if (height > clipHeight)
						{
							height = clipHeight;
						}
					}
					else
					{
						// Shapes that do not size with cells take their stored point size instead
						// of the cell span.
						ResolveWidth();
						clipWidth = width = metrics.PointsToPixelsX(Width2);
						ResolveHeight(true);
						clipHeight = height = metrics.PointsToPixelsY(Height2);
					}
					return true;
				}
				width = height = clipWidth = clipHeight = 0;
				return false;
			}

			/// <summary>
			/// Signed pixel distance from the origin column's left edge to the anchor point.
			/// Example: with origin 5 and column 8, it sums the widths of columns 5 through 7. With
			/// column 3, it subtracts the widths of columns 3 and 4. The offset is then added in
			/// pixels.
			/// </summary>
			private static int ColumnPixelOffset(RenderDevice metrics, Worksheet worksheet, int origin, int column, double offset, out int cellsWidth) 
			{ 
				int cells = 0;
				if (column > origin)
				{
					cells = worksheet.GetColumnsWidthPixels(metrics, origin, column - 1);
				}
				else
				{
					if (column < origin)
					{
						cells = -worksheet.GetColumnsWidthPixels(metrics, column, origin - 1);
					}
				}
				cellsWidth = cells;
				return cells + metrics.PointsToPixelsX(offset);
			}

			/// <summary>
			/// Same as ColumnPixelOffset, but for rows and heights.
			/// </summary>
			private static int RowPixelOffset(RenderDevice metrics, Worksheet worksheet, int origin, int row, double offset, out int cellsHeight) 
			{ 
				int cells = 0;
				if (row > origin)
				{
					cells = worksheet.GetRowsHeightPixels(metrics, origin, row - 1);
				}
				else
				{
					if (row < origin)
					{
						cells = -worksheet.GetRowsHeightPixels(metrics, row, origin - 1);
					}
				}
				cellsHeight = cells;
				return cells + metrics.PointsToPixelsY(offset);
			}

			/// <summary>
			/// Turns an EMU offset into a fraction of the cell, scaled by 1024 for columns or 256
			/// for rows. Example: 254000 EMU is 20 points; in a 40-point column that is 0.5, which
			/// gives 512.
			/// </summary>
			private static int ToBiffOffset(double offset, double cellSize, int scale) 
			{ 
				return (int)System.Math.Round(offset * 7.874015748031496E-05d / cellSize * scale);
			}

			/// <summary>
			/// Inverse of ToBiffOffset, rounded to whole EMUs. Example: 512 of 1024 in a 40-point
			/// column gives 0.5 × 40 × 12700 = 254000.
			/// </summary>
			private static double FromBiffOffset(int offset, double cellSize, int scale) 
			{ 
				return System.Math.Round((double)offset / (double)scale * cellSize * 12700d);
			}

			private static void NormalizeRowOffset(ref int row, ref ushort offset) 
			{ 
				if (offset >= 256)
				{
					row += offset / 256;
					offset = (ushort)(offset % 256);
				}
			}

			private static void NormalizeColumnOffset(ref short column, ref ushort offset) 
			{ 
				if (offset >= 1024)
				{
					column = (short)(column + offset / 1024);
					offset = (ushort)(offset % 1024);
				}
			}

			/// <summary>
			/// Returns false for MoveAndSize when both row anchors are resolved, and for other
			/// placements when the shape's object is internal. Otherwise the anchor needs
			/// resolving.
			/// </summary>
			internal bool NeedsResolve() 
			{ 
				if ((short)flags == 0)
				{
					if (RowAnchorResolved & BottomResolved)
					{
						return false;
					}
				}
				else
				{
					if (shape._obj != null && shape._obj.IsInternal())
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Handles a row or column insert or delete that starts at row or column. The shape is
			/// affected only if the change starts at or before its bottom or right edge, or if that
			/// edge is unknown. A note (when useNote is set) is tested against its own cell
			/// instead. Example: a row change at 10 leaves a shape whose bottom row is 8 untouched.
			/// </summary>
			internal void InvalidateAfter(int row, int column, int lastRow, int lastColumn, bool rowsChanged, bool columnsChanged, bool useNote) 
			{ 
				bool affected = false;
				Comment note = useNote ? shape.Note : null;
				if (note == null)
				{
					if (rowsChanged)
					{
						if (!BottomResolved || row <= BottomRowIndex)
						{
							affected = true;
						}
					}
					if (columnsChanged)
					{
						if (!RightResolved || column <= RightColumnIndex)
						{
							affected = true;
						}
					}
				}
				else
				{
					if (rowsChanged && row <= note.Row || columnsChanged && column <= note.Column)
					{
						affected = true;
					}
				}
				if (affected)
				{
					// AutoFilter dropdown objects are handled as MoveAndSize and notes as
					// DontSize, whatever their stored flags say.
					var placement = flags;
					if (note == null)
					{
						ObjRecord obj = shape.Obj;
						if (obj != null && obj.GetValueSource() == ObjRecord.ValueSourceKind.AutoFilter)
						{
							placement = ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize;
						}
					}
					else
					{
						placement = ShapeFactory.ShapeImpl.AnchorPlacement.DontSize;
					}
					switch (placement)
					{
						case ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize:
						{
							if (rowsChanged)
							{
								ResolveBottomAnchor(false);
								ResolveRowAnchor(false);
								TopResolved = SizeResolved = false;
							}
							// An early return skips the column work when only rows changed.
							if (!columnsChanged)
							{
								return;
							}
							ResolveColumnAnchor();
							ResolveRightAnchor();
							leftFixed = LeftResolved = false;
							break;
						}
						case ShapeFactory.ShapeImpl.AnchorPlacement.DontSize:
						{
							if (rowsChanged)
							{
								ResolveHeight(false);
								ResolveRowAnchor(false);
								TopResolved = BottomResolved = false;
							}
							if (!columnsChanged)
							{
								return;
							}
							ResolveColumnAnchor();
							ResolveWidth();
							leftFixed = RightResolved = false;
							break;
						}
						// DontMove and FreeFloating keep their point position and size, so here it
						// is the cell anchors that are cleared.
						default:
						{
							if (rowsChanged)
							{
								ResolveHeight(false);
								ResolveTop(false);
								RowAnchorResolved = BottomResolved = false;
							}
							if (columnsChanged)
							{
								ResolveLeft();
								ResolveWidth();
								ColumnAnchorResolved = RightResolved = false;
							}
							break;
						}
					}
				}
			}

			/// <summary>
			/// Applies a cell move on this anchor's own sheet. Any other change, or a move on
			/// another sheet, is ignored.
			/// </summary>
			internal void ApplyRangeChange(FormulaCore.FormulaAdjuster change) 
			{ 
				if (change is FormulaCore.CellMoveChange move && move.GetSheet() == Worksheet)
				{
					GridRect rect;
					Comment note = shape.Note;
					// A note's anchor follows its cell. The cell is moved, and the same row and
					// column deltas are added to the anchor's top-left, each only when its guard
					// call on the new index returns true.
					if (note != null)
					{
						int noteRow = note.Row;
						int noteColumn = note.Column;
						rect = new GridRect(noteRow, noteColumn);
						if (move.MoveRect(ref rect))
						{
							int rowDelta = rect.MinRow - noteRow;
							if (関.삾(RowIndex + rowDelta))
							{
								RowIndex += rowDelta;
							}
							int columnDelta = rect.MinColumn - noteColumn;
							if (関.식(ColumnIndex + columnDelta))
							{
								ColumnIndex = (short)(ColumnIndex + columnDelta);
							}
						}
					}
					else
					{
						switch (flags)
						{
							// The whole anchored rectangle is moved. Nothing changes unless the
							// move both applies and lands somewhere new.
							case ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize:
							{
								ResolveAnchors();
								rect = new GridRect(RowIndex, ColumnIndex, BottomRowIndex, RightColumnIndex);
								bool topClipped, leftClipped, bottomClipped, rightClipped;
								if (move.MoveRect(ref rect, out topClipped, out leftClipped, out bottomClipped, out rightClipped) && !rect.IsSameAs(RowIndex, ColumnIndex, BottomRowIndex, RightColumnIndex))
								{
									RowIndex = rect.MinRow;
									ColumnIndex = (short)rect.MinColumn;
									BottomRowIndex = rect.MaxRow;
									RightColumnIndex = (short)rect.MaxColumn;
									if (topClipped)
									{
										RowOffset = 0d;
									}
									// A clipped bottom or right edge moves to the start of the
									// next cell, with offset 0, so the last remaining cell is
									// fully covered. Example: bottom clipped at row 7 becomes row
									// 8, offset 0.
									if (bottomClipped)
									{
										BottomRowIndex = BottomRowIndex + 1;
										BottomRowOffset = 0d;
									}
									if (leftClipped)
									{
										ColumnOffset = 0d;
									}
									if (rightClipped)
									{
										RightColumnIndex = (short)(RightColumnIndex + 1);
										RightColumnOffset = 0d;
									}
									if (topClipped || bottomClipped || leftClipped || rightClipped)
									{
										shape.Worksheet.GetWorkbookSet().GetChangeListener()?.SetRegistered(false);
									}
									// The point form and the cached blob are now out of date, so
									// both are dropped.
									leftFixed = TopResolved = LeftResolved = SizeResolved = false;
									shape.FlushMetroBlob();
								}
								break;
							}
							case ShapeFactory.ShapeImpl.AnchorPlacement.DontSize:
							{
								// Width and height are resolved before the move so the size
								// survives. Then only the top-left cell is moved, and the far
								// edges are recomputed later.
								ResolveWidth();
								ResolveHeight(false);
								ResolveAnchors();
								rect = new GridRect(RowIndex, ColumnIndex, RowIndex, ColumnIndex);
								if (move.MoveRect(ref rect))
								{
									if (!rect.Min.IsAt(RowIndex, ColumnIndex))
									{
										RowIndex = rect.MinRow;
										ColumnIndex = (short)rect.MinColumn;
										leftFixed = TopResolved = BottomResolved = RightResolved = false;
										shape.FlushMetroBlob();
									}
								}
								break;
							}
						}
					}
				}
			}

			/// <summary>
			/// Clamps the shifted row to 0..1048575, then clears the top and bottom point flags so
			/// they are recomputed from the new row.
			/// </summary>
			internal void OffsetRow(int delta) 
			{ 
				RowIndex += delta;
				if (RowIndex < 0)
				{
					RowIndex = 0;
				}
				else
				{
					if (RowIndex > 1048575)
					{
						RowIndex = 1048575;
					}
				}
				TopResolved = false;
				BottomResolved = false;
			}

			internal void OffsetColumn(int delta) 
			{ 
				// Clamps in int before casting to short, so a large delta cannot wrap the stored
				// column.
				int column = ColumnIndex + delta;
				if (column < 0)
				{
					column = 0;
				}
				else
				{
					if (column > 16383)
					{
						column = 16383;
					}
				}
				ColumnIndex = (short)column;
				leftFixed = false;
				RightResolved = false;
			}

			/// <summary>
			/// Anchors exactly one cell, from its top-left corner to the top-left of the next row
			/// and column, with all offsets at zero. Example: row 3, column 2 gives (3,2)-(4,3).
			/// </summary>
			internal void SetCell(int row, int column) 
			{ 
				RowIndex = row;
				BottomRowIndex = row + 1;
				ColumnIndex = (short)column;
				RightColumnIndex = (short)(column + 1);
				RowOffset = BottomRowOffset = ColumnOffset = RightColumnOffset = 0d;
				leftFixed = TopResolved = LeftResolved = SizeResolved = false;
				RowAnchorResolved = BottomResolved = ColumnAnchorResolved = RightResolved = true;
			}

			/// <summary>
			/// Offsets arrive in points and are stored times 12700 as EMUs. Example: 1.5 points is
			/// stored as 19050. The cell form becomes authoritative.
			/// </summary>
			internal void SetAnchor(short column, double columnOffset, int row, double rowOffset, short rightColumn, double rightColumnOffset, int bottomRow, double bottomRowOffset) 
			{ 
				ColumnIndex = column;
				ColumnOffset = columnOffset * 12700d;
				RowIndex = row;
				RowOffset = rowOffset * 12700d;
				RightColumnIndex = rightColumn;
				RightColumnOffset = rightColumnOffset * 12700d;
				BottomRowIndex = bottomRow;
				BottomRowOffset = bottomRowOffset * 12700d;
				RowAnchorResolved = ColumnAnchorResolved = BottomResolved = RightResolved = true;
				leftFixed = TopResolved = LeftResolved = SizeResolved = false;
			}

			/// <summary>
			/// Passes the shape's bottom edge, in points, to the client's Update before new bounds
			/// are stored.
			/// </summary>
			private void EnsureHeight(double bottom) 
			{ 
				Client.Update(bottom);
			}

			/// <summary>
			/// Both flags default to true when their attribute is absent. They are copied only when
			/// the shape has an object record, and the rest of the element is then skipped.
			/// </summary>
			internal void ReadClientData(StyleElementReader reader) 
			{ 
				var state = new SheetProtectionReader();
				state.Reader = reader;
				state.LocksWithSheet = true;
				state.PrintsWithSheet = true;
				state.Reader.ForEachAttribute(new SimpleCallback(state.ReadAttribute));
				ObjRecord obj = shape.Obj;
				if (obj != null)
				{
					obj.SetLocked(state.LocksWithSheet);
					obj.SetPrintable(state.PrintsWithSheet);
				}
				state.Reader.SkipElement();
			}

			/// <summary>
			/// With no object record, an empty clientData element is still written.
			/// </summary>
			internal void WriteClientData(XmlPartWriter writer) 
			{ 
				writer.WriteStartElement("xdr", "clientData");
				ObjRecord obj = shape.Obj;
				if (obj != null)
				{
					writer.WriteFalseAttribute("fLocksWithSheet", obj.IsLocked());
					writer.WriteFalseAttribute("fPrintsWithSheet", obj.IsPrintable());
				}
				writer.WriteEndElement();
			}

			internal void ReadCellAnchorPoint(StyleElementReader reader, bool isFrom) 
			{ 
				if (isFrom)
				{
					ReadCellPoint(reader, ref RowIndex, ref RowOffset, ref RowAnchorResolved, ref ColumnIndex, ref ColumnOffset, ref ColumnAnchorResolved);
				}
				else
				{
					ReadCellPoint(reader, ref BottomRowIndex, ref BottomRowOffset, ref BottomResolved, ref RightColumnIndex, ref RightColumnOffset, ref RightResolved);
				}
			}

			/// <summary>
			/// Row and column start at -1, so a missing row or column triggers the corrupt-part
			/// report. Missing offsets just stay 0.
			/// </summary>
			private void ReadCellPoint(StyleElementReader reader, ref int row, ref double rowOffset, ref bool rowResolved, ref short column, ref double columnOffset, ref bool columnResolved) 
			{ 
				var state = new CellAnchorReader();
				state.Reader = reader;
				state.Row = -1;
				state.Column = -1;
				state.RowOffset = 0d;
				state.ColumnOffset = 0d;
				state.Reader.ReadChildren(new SimpleCallback(state.ReadElement));
				if (state.Row == -1 || state.Column == -1)
				{
					state.Reader.ThrowCorrupt();
				}
				rowOffset = state.RowOffset;
				columnOffset = state.ColumnOffset;
				row = state.Row;
				column = state.Column;
				rowResolved = columnResolved = true;
			}

			/// <summary>
			/// Writes the from point, then the to point. qualified decides only whether the outer
			/// from/to element carries the xdr prefix; its children always do.
			/// </summary>
			internal void WriteCellAnchor(XmlPartWriter writer, bool qualified) 
			{ 
				ResolveAnchors();
				WriteCellPoint(writer, "from", RowIndex, RowOffset, ColumnIndex, ColumnOffset, qualified);
				WriteCellPoint(writer, "to", BottomRowIndex, BottomRowOffset, RightColumnIndex, RightColumnOffset, qualified);
			}

			private void WriteCellPoint(XmlPartWriter writer, string name, int row, double rowOffset, int column, double columnOffset, bool qualified) 
			{ 
				if (qualified)
				{
					writer.WriteStartElement("xdr", name);
				}
				else
				{
					writer.WriteStartElement(name);
				}
				writer.WriteStartElement("xdr", "col");
				writer.WriteNumber(column);
				writer.WriteEndElement();
				writer.WriteStartElement("xdr", "colOff");
				writer.WriteNumber(columnOffset);
				writer.WriteEndElement();
				writer.WriteStartElement("xdr", "row");
				writer.WriteNumber(row);
				writer.WriteEndElement();
				writer.WriteStartElement("xdr", "rowOff");
				writer.WriteNumber(rowOffset);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			/// <summary>
			/// Builds the eight integers of an x:Anchor value in one buffer and writes it as the
			/// element's content.
			/// </summary>
			internal void WriteVmlAnchor(VmlShapeWriter writer) 
			{ 
				ResolveAnchors();
				EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
				RenderDevice metrics = writer.GetSheet();
				// Chart clients write left, top, right and bottom as multiples of 4000 over the
				// chart-area size. The slots between them are 0, and each value is 0 when the area
				// has no size.
				if (ClientType == ShapeFactory.ShapeClientKind.Chart)
				{
					for (int i = 0; i < 8; i++)
					{
						switch (i)
						{
							case 0:
							{
								buffer.AppendInteger((int)(ScaleX() > 0d ? Left() / ScaleX() * 4000d : 0d));
								break;
							}
							case 1:
							{
								buffer.AppendInteger(0);
								break;
							}
							case 2:
							{
								buffer.AppendInteger((int)(ScaleY() > 0d ? Top() / ScaleY() * 4000d : 0d));
								break;
							}
							case 3:
							{
								buffer.AppendInteger(0);
								break;
							}
							case 4:
							{
								buffer.AppendInteger((int)(ScaleX() > 0d ? (Left() + Width()) / ScaleX() * 4000d : 0d));
								break;
							}
							case 5:
							{
								buffer.AppendInteger(0);
								break;
							}
							case 6:
							{
								buffer.AppendInteger((int)(ScaleY() > 0d ? (Top() + Height()) / ScaleY() * 4000d : 0d));
								break;
							}
							case 7:
							{
								buffer.AppendInteger(0);
								break;
							}
						}
						if (i < 7)
						{
							buffer.식(", ");
						}
					}
				}
				else
				{
					// Other clients alternate an index with its offset in pixels, in this order:
					// column, row, right column, bottom row.
					for (int i = 0; i < 8; i++)
					{
						switch (i)
						{
							case 0:
							{
								buffer.AppendInteger(ColumnIndex);
								break;
							}
							case 1:
							{
								buffer.AppendInteger(metrics.PointsToPixelsX(ColumnOffsetPoints()));
								break;
							}
							case 2:
							{
								buffer.AppendInteger(RowIndex);
								break;
							}
							case 3:
							{
								buffer.AppendInteger(metrics.PointsToPixelsY(RowOffsetPoints()));
								break;
							}
							case 4:
							{
								buffer.AppendInteger(RightColumnIndex);
								break;
							}
							case 5:
							{
								buffer.AppendInteger(metrics.PointsToPixelsX(RightColumnOffsetPoints()));
								break;
							}
							case 6:
							{
								buffer.AppendInteger(BottomRowIndex);
								break;
							}
							case 7:
							{
								buffer.AppendInteger(metrics.PointsToPixelsY(BottomRowOffsetPoints()));
								break;
							}
						}
						if (i < 7)
						{
							buffer.식(", ");
						}
					}
				}
				writer.WriteStartElement("x", "Anchor");
				writer.WriteContent(ref buffer);
				((XmlPartWriter)writer).WriteEndElement();
			}

			/// <summary>
			/// 1/12700, so these four getters turn stored EMU offsets into points.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			private double RowOffsetPoints() 
			{ 
				return RowOffset * 7.874015748031496E-05d;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double BottomRowOffsetPoints() 
			{ 
				return BottomRowOffset * 7.874015748031496E-05d;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double ColumnOffsetPoints() 
			{ 
				return ColumnOffset * 7.874015748031496E-05d;
			}

			[System.Runtime.CompilerServices.SpecialName]
			private double RightColumnOffsetPoints() 
			{ 
				return RightColumnOffset * 7.874015748031496E-05d;
			}

			/// <summary>
			/// Leaves every flag false, so the caller must set one form before any read.
			/// </summary>
			internal ClientAnchor(ShapeFactory.ShapeImpl owner) 
			{ 
				shape = owner;
			}

			/// <summary>
			/// Builds a point-based anchor. The cell indices stay at their defaults until something
			/// resolves them.
			/// </summary>
			internal ClientAnchor(ShapeFactory.ShapeImpl owner, ShapeFactory.ShapeImpl.AnchorPlacement placement, double left, double top, double width, double height) 
			{ 
				shape = owner;
				flags = placement;
				Left2 = left;
				Top2 = top;
				Width2 = width;
				Height2 = height;
				leftFixed = TopResolved = LeftResolved = SizeResolved = true;
			}

			/// <summary>
			/// Reads a binary anchor record whose layout depends on the client kind, then calls
			/// Validate.
			/// </summary>
			internal ClientAnchor(DrawingRecords.DrawingStream reader, ShapeFactory.ShapeImpl owner) 
			{ 
				shape = owner;
				var kind = ClientType;
				switch (kind)
				{
					case ShapeFactory.ShapeClientKind.Chart:
					{
						// Keeps only the low two bits as placement. Four Int32 values follow and
						// are cut to short and stored as indices.
						flags = (ShapeFactory.ShapeImpl.AnchorPlacement)(short)((short)reader.ReadUInt16() & 3);
						ColumnIndex = (short)reader.ReadInt32();
						RowIndex = (short)reader.ReadInt32();
						RightColumnIndex = (short)reader.ReadInt32();
						BottomRowIndex = (short)reader.ReadInt32();
						RightResolved = BottomResolved = ColumnAnchorResolved = RowAnchorResolved = true;
						break;
					}
					case ShapeFactory.ShapeClientKind.쀉:
					{
						// This branch reads only a pixel width and height, converts them to
						// points, and makes the shape free floating.
						flags = ShapeFactory.ShapeImpl.AnchorPlacement.FreeFloating;
						RenderDevice metrics = Worksheet.getZoomState();
						Width2 = metrics.PixelsToPointsX((int)reader.ReadUInt32());
						Height2 = metrics.PixelsToPointsY((int)reader.ReadUInt32());
						SizeResolved = LeftResolved = TopResolved = leftFixed = true;
						break;
					}
					default:
					{
						flags = (ShapeFactory.ShapeImpl.AnchorPlacement)(short)((short)reader.ReadUInt16() & 3);
						// A lone DontMove bit is widened to FreeFloating.
						if (flags == ShapeFactory.ShapeImpl.AnchorPlacement.DontMove)
						{
							flags = ShapeFactory.ShapeImpl.AnchorPlacement.FreeFloating;
						}
						RenderDevice metrics = Worksheet.getZoomState();
						ColumnIndex = (short)reader.ReadUInt16();
						int columnOffset = reader.ReadUInt16();
						RowIndex = reader.ReadUInt16();
						int rowOffset = reader.ReadUInt16();
						RightColumnIndex = (short)reader.ReadUInt16();
						int rightColumnOffset = reader.ReadUInt16();
						BottomRowIndex = reader.ReadUInt16();
						int bottomRowOffset = reader.ReadUInt16();
						// If the top edge lies below the bottom edge (compared as row × 256 +
						// offset), the two are swapped. Any offset of a whole row or more is then
						// carried into its row. Example: offset 300 adds one row and leaves 44.
						if ((double)RowIndex * 256d + (double)rowOffset > (double)BottomRowIndex * 256d + (double)bottomRowOffset)
						{
							int swap = RowIndex;
							RowIndex = BottomRowIndex;
							BottomRowIndex = swap;
							swap = rowOffset;
							rowOffset = bottomRowOffset;
							bottomRowOffset = swap;
							if (rowOffset >= 256)
							{
								RowIndex += rowOffset / 256;
								rowOffset = rowOffset & 255;
							}
							if (bottomRowOffset >= 256)
							{
								BottomRowIndex += bottomRowOffset / 256;
								bottomRowOffset = bottomRowOffset & 255;
							}
						}
						// The same repair for columns, in 1024ths.
						if ((double)ColumnIndex * 1024d + (double)columnOffset > (double)RightColumnIndex * 1024d + (double)rightColumnOffset)
						{
							short swapColumn = ColumnIndex;
							ColumnIndex = RightColumnIndex;
							RightColumnIndex = swapColumn;
							int swapOffset = columnOffset;
							columnOffset = rightColumnOffset;
							rightColumnOffset = swapOffset;
							if (columnOffset >= 1024)
							{
								ColumnIndex += (short)(columnOffset / 1024);
								columnOffset = columnOffset & 1023;
							}
							if (rightColumnOffset >= 1024)
							{
								RightColumnIndex += (short)(rightColumnOffset / 1024);
								rightColumnOffset = rightColumnOffset & 1023;
							}
						}
						// Offsets are converted from fractions of the cell into EMUs, using cell
						// sizes that include hidden rows and columns.
						ColumnOffset = FromBiffOffset(columnOffset, Worksheet.GetColumnWidthPointsIncludingHidden(metrics, (int)ColumnIndex), 1024);
						RowOffset = FromBiffOffset(rowOffset, Worksheet.GetRowHeightPointsIncludingHidden(RowIndex), 256);
						RightColumnOffset = FromBiffOffset(rightColumnOffset, Worksheet.GetColumnWidthPointsIncludingHidden(metrics, (int)RightColumnIndex), 1024);
						BottomRowOffset = FromBiffOffset(bottomRowOffset, Worksheet.GetRowHeightPointsIncludingHidden(BottomRowIndex), 256);
						RightResolved = BottomResolved = ColumnAnchorResolved = RowAnchorResolved = true;
						break;
					}
				}
				Validate();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal ShapeFactory.ShapeImpl.AnchorPlacement GetPlacementFlags() 
			{ 
				return flags;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetPlacementFlags(ShapeFactory.ShapeImpl.AnchorPlacement value) 
			{ 
				flags = value;
			}

			/// <summary>
			/// Worksheet anchors must end before row 65536 and column 256 to fit the binary format.
			/// Other clients always fit.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal bool FitsBinaryLimits() 
			{ 
				if (ClientType == ShapeFactory.ShapeClientKind.Worksheet)
				{
					ResolveAnchors();
					return BottomRowIndex < 65536 && RightColumnIndex < 256;
				}
				return true;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SpreadsheetGear.Shapes.Placement GetPlacement() 
			{ 
				// A lone DontMove value (1) falls through to FreeFloating.
				switch (flags)
				{
					case ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize:
					{
						return SpreadsheetGear.Shapes.Placement.MoveAndSize;
					}
					case ShapeFactory.ShapeImpl.AnchorPlacement.DontSize:
					{
						return SpreadsheetGear.Shapes.Placement.Move;
					}
					default:
					{
						return SpreadsheetGear.Shapes.Placement.FreeFloating;
					}
				}
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal void SetPlacement(SpreadsheetGear.Shapes.Placement value) 
			{ 
				switch (value)
				{
					case SpreadsheetGear.Shapes.Placement.MoveAndSize:
					{
						flags = ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize;
						break;
					}
					case SpreadsheetGear.Shapes.Placement.Move:
					{
						flags = ShapeFactory.ShapeImpl.AnchorPlacement.DontSize;
						break;
					}
					// FreeFloating maps to DontSize for chart clients and to FreeFloating for
					// worksheet clients. Any other client kind keeps its current flags.
					case SpreadsheetGear.Shapes.Placement.FreeFloating:
					{
						switch (ClientType)
						{
							case ShapeFactory.ShapeClientKind.Chart:
							{
								flags = ShapeFactory.ShapeImpl.AnchorPlacement.DontSize;
								break;
							}
							case ShapeFactory.ShapeClientKind.Worksheet:
							{
								flags = ShapeFactory.ShapeImpl.AnchorPlacement.FreeFloating;
								break;
							}
						}
						break;
					}
				}
			}

			/// <summary>
			/// Left and Width resolve directly. Top and Height first run EnsureCurrent, because
			/// only rows are checked against the sheet's cached hash.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal double Left() 
			{ 
				ResolveLeft();
				return Left2;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal double Top() 
			{ 
				EnsureCurrent();
				ResolveTop(true);
				return Top2;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal double Width() 
			{ 
				ResolveWidth();
				return Width2;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal double Height() 
			{ 
				EnsureCurrent();
				ResolveHeight(true);
				return Height2;
			}

			/// <summary>
			/// Acts only for auto-size text. It marks the cell far edges authoritative and clears
			/// the point flags so the size is recomputed from the cells.
			/// </summary>
			internal void ResetSize() 
			{ 
				if (IsCalcAutoSizeText)
				{
					LeftResolved = SizeResolved = false;
					BottomResolved = RightResolved = true;
				}
			}

			/// <summary>
			/// Copies every anchor field and flag to a new anchor for owner. Version is not in the
			/// list, so the copy starts with its default.
			/// </summary>
			internal ShapeFactory.ShapeImpl.ClientAnchor Clone(ShapeFactory.ShapeImpl owner) 
			{ 
				return new ShapeFactory.ShapeImpl.ClientAnchor(owner)
				{
					flags = flags, 
					RowIndex = RowIndex, 
					RowOffset = RowOffset, 
					BottomRowIndex = BottomRowIndex, 
					BottomRowOffset = BottomRowOffset, 
					ColumnIndex = ColumnIndex, 
					ColumnOffset = ColumnOffset, 
					RightColumnIndex = RightColumnIndex, 
					RightColumnOffset = RightColumnOffset, 
					RowAnchorResolved = RowAnchorResolved, 
					ColumnAnchorResolved = ColumnAnchorResolved, 
					BottomResolved = BottomResolved, 
					RightResolved = RightResolved, 
					leftFixed = leftFixed, 
					TopResolved = TopResolved, 
					LeftResolved = LeftResolved, 
					SizeResolved = SizeResolved, 
					Left2 = Left2, 
					Top2 = Top2, 
					Width2 = Width2, 
					Height2 = Height2
				};
			}

			/// <summary>
			/// Sets the point top-left from the reader and marks the top-left cell anchors stale.
			/// </summary>
			internal void ReadPosition(StyleElementReader reader) 
			{ 
				double x;
				double y;
				reader.ReadPoint(out x, out y, false);
				Left2 = x;
				Top2 = y;
				RowAnchorResolved = ColumnAnchorResolved = false;
				leftFixed = TopResolved = true;
			}

			/// <summary>
			/// Sets the point size from the reader and marks the far cell edges stale.
			/// </summary>
			internal void ReadExtent(StyleElementReader reader) 
			{ 
				double cx;
				double cy;
				reader.ReadSize(out cx, out cy, false);
				Width2 = cx;
				Height2 = cy;
				BottomResolved = RightResolved = false;
				LeftResolved = SizeResolved = true;
			}

			/// <summary>
			/// The getters resolve each value first. Points times 12700 are rounded to whole EMUs.
			/// </summary>
			internal void WriteAbsoluteAnchor(XmlPartWriter writer) 
			{ 
				writer.WriteStartElement("xdr", "pos");
				writer.WriteTruncatedAttribute("x", System.Math.Round(Left() * 12700d));
				writer.WriteTruncatedAttribute("y", System.Math.Round(Top() * 12700d));
				writer.WriteEndElement();
				writer.WriteStartElement("xdr", "ext");
				writer.WriteTruncatedAttribute("cx", System.Math.Round(Width() * 12700d));
				writer.WriteTruncatedAttribute("cy", System.Math.Round(Height() * 12700d));
				writer.WriteEndElement();
			}

			/// <summary>
			/// Writes the anchor as one ClientAnchor record, mirroring the binary constructor for
			/// each client kind.
			/// </summary>
			internal void WriteBinary(DrawingRecords.DrawingStream writer) 
			{ 
				writer.BeginRecord(DrawingRecords.RecordType.ClientAnchor, 0, 0);
				RenderDevice metrics = Worksheet.getZoomState();
				switch (ClientType)
				{
					case ShapeFactory.ShapeClientKind.Chart:
					{
						ResolveAnchors();
						writer.WriteInt16((int)(ushort)(short)flags);
						float adjustX;
						float adjustY;
						GetOffsetAdjustment(out adjustX, out adjustY);
						// Margins are scaled like the offsets, and the span grows by both margins.
						// Each written value is offset × span - margin. Example: with zero
						// margins, ColumnOffset 0.25 writes 1000.
						double marginX = ScaleX() > 0d ? adjustX / ScaleX() * 4000d : 0d;
						double marginY = ScaleY() > 0d ? adjustY / ScaleY() * 4000d : 0d;
						double spanX = 4000d + marginX * 2d;
						double spanY = 4000d + marginY * 2d;
						writer.WriteInt32((int)(ColumnOffset * spanX - marginX));
						writer.WriteInt32((int)(RowOffset * spanY - marginY));
						writer.WriteInt32((int)(RightColumnOffset * spanX - marginX));
						writer.WriteInt32((int)(BottomRowOffset * spanY - marginY));
						break;
					}
					case ShapeFactory.ShapeClientKind.쀉:
					{
						writer.WriteUInt32((uint)metrics.PointsToPixelsX(Width2));
						writer.WriteUInt32((uint)metrics.PointsToPixelsY(Height2));
						break;
					}
					default:
					{
						ResolveAnchors();
						var placement = flags;
						// An internal AutoFilter control is written as DontMove whatever its
						// stored placement.
						if (shape.IsInternalControl && shape._obj.GetValueSource() == ObjRecord.ValueSourceKind.AutoFilter)
						{
							placement = ShapeFactory.ShapeImpl.AnchorPlacement.DontMove;
						}
						writer.WriteInt16((int)(ushort)(short)placement);
						writer.WriteInt16((int)ColumnIndex);
						writer.WriteInt16(ToBiffOffset(ColumnOffset, Worksheet.GetColumnWidthPointsIncludingHidden(metrics, (int)ColumnIndex), 1024));
						writer.WriteInt16(RowIndex);
						writer.WriteInt16(ToBiffOffset(RowOffset, Worksheet.GetRowHeightPointsIncludingHidden(RowIndex), 256));
						writer.WriteInt16((int)RightColumnIndex);
						writer.WriteInt16(ToBiffOffset(RightColumnOffset, Worksheet.GetColumnWidthPointsIncludingHidden(metrics, (int)RightColumnIndex), 1024));
						writer.WriteInt16(BottomRowIndex);
						writer.WriteInt16(ToBiffOffset(BottomRowOffset, Worksheet.GetRowHeightPointsIncludingHidden(BottomRowIndex), 256));
						break;
					}
				}
				writer.EndRecord();
			}

			/// <summary>
			/// Lets the client grow to the new bottom edge before the point form is stored and the
			/// cell form is marked stale.
			/// </summary>
			internal void SetBoundsAndGrow(double left, double top, double width, double height) 
			{ 
				EnsureHeight(top + height);
				Left2 = left;
				Top2 = top;
				Width2 = width;
				Height2 = height;
				leftFixed = TopResolved = LeftResolved = SizeResolved = true;
				RowAnchorResolved = ColumnAnchorResolved = BottomResolved = RightResolved = false;
			}

			internal void SetBounds(double left, double top, double width, double height) 
			{ 
				Left2 = left;
				Top2 = top;
				Width2 = width;
				Height2 = height;
				leftFixed = TopResolved = LeftResolved = SizeResolved = true;
				RowAnchorResolved = ColumnAnchorResolved = BottomResolved = RightResolved = false;
			}

			/// <summary>
			/// Derives height only when the size is stale. For a chart, it is BottomRowOffset times
			/// the chart height minus Top2. On a worksheet, the bottom edge is the bottom row's
			/// position plus its offset, capped at that row's height. Example: a row at 150 points,
			/// 15 high, with a 20-point offset gives a bottom of 165.
			/// </summary>
			internal void ResolveHeight(bool trackVersion) 
			{ 
				ResolveAutoSize();
				if (!SizeResolved)
				{
					if (ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						ResolveTop(false);
						Height2 = BottomRowOffset * ScaleY() - Top2;
						SizeResolved = true;
					}
					else
					{
						double bottom = Worksheet.GetWindowInfo().RowToPoints(BottomRowIndex) + System.Math.Min(Worksheet.GetRowHeightPoints(BottomRowIndex), BottomRowOffsetPoints());
						if (!SizeResolved)
						{
							ResolveTop(false);
							Height2 = bottom - Top2;
							SizeResolved = true;
							// Storing the sheet hash lets EnsureCurrent detect a later layout
							// change.
							if (trackVersion)
							{
								Version = Worksheet.cachedHash();
							}
						}
					}
				}
			}

			/// <summary>
			/// Returns true when the height was unresolved or differs. The bottom edge then becomes
			/// derived, and Version is reset so EnsureCurrent treats the value as untracked.
			/// </summary>
			internal bool SetHeight(double height) 
			{ 
				bool changed = false;
				ResolveTop(false);
				EnsureHeight(Top2 + height);
				if (!SizeResolved || Height2 != height)
				{
					Height2 = height;
					SizeResolved = true;
					BottomResolved = false;
					Version = 0L;
					changed = true;
				}
				return changed;
			}

			/// <summary>
			/// A chart multiplies ColumnOffset by the chart width. A worksheet adds the column's
			/// position to its offset, capped at the column width.
			/// </summary>
			internal void ResolveLeft() 
			{ 
				if (!leftFixed)
				{
					if (ClientType == ShapeFactory.ShapeClientKind.Chart)
					{
						Left2 = ColumnOffset * ScaleX();
						leftFixed = true;
					}
					else
					{
						double left = Worksheet.GetWindowInfo().ColumnToPoints(ColumnIndex) + System.Math.Min(Worksheet.GetColumnWidthPoints(Worksheet.GetWindowInfo().GetMetrics(), (int)ColumnIndex), ColumnOffsetPoints());
						if (!leftFixed)
						{
							Left2 = left;
							leftFixed = true;
						}
					}
				}
			}

			/// <summary>
			/// Width is resolved first so it survives. A changed or unresolved left marks both
			/// column anchors stale.
			/// </summary>
			internal bool SetLeft(double left) 
			{ 
				bool changed = false;
				ResolveWidth();
				if (!leftFixed || Left2 != left)
				{
					Left2 = left;
					leftFixed = true;
					ColumnAnchorResolved = RightResolved = false;
					changed = true;
				}
				return changed;
			}

			/// <summary>Reads xdr:clientData: fLocksWithSheet into 쀉, fPrintsWithSheet into 삾.</summary>
			private sealed class SheetProtectionReader
			{
				public StyleElementReader Reader;
				public bool LocksWithSheet;
				public bool PrintsWithSheet;

				/// <summary>
				/// Any attribute other than the two flags is passed to CheckAttribute.
				/// </summary>
				internal void ReadAttribute()
				{
					switch (Reader.CurrentLocalName())
					{
						case "fLocksWithSheet":
							LocksWithSheet = Reader.ReadBoolean();
							break;

						case "fPrintsWithSheet":
							PrintsWithSheet = Reader.ReadBoolean();
							break;

						default:
							Reader.CheckAttribute();
							break;
					}
				}
			}

			/// <summary>Reads an xdr:from/xdr:to point: column 쀉, column offset 삾, row 셳, row offset 숨.</summary>
			private sealed class CellAnchorReader
			{
				public StyleElementReader Reader;
				public short Column;
				public double ColumnOffset;
				public int Row;
				public double RowOffset;

				/// <summary>
				/// Negative offsets are raised to 0, and unknown children are skipped.
				/// </summary>
				internal void ReadElement()
				{
					switch (Reader.LocalName())
					{
						case "col":
							Column = (short)Reader.ReadIntContent(0, 16384);
							break;

						case "colOff":
							ColumnOffset = Math.Max(Reader.ReadBoundedDouble(), 0.0);
							break;

						case "row":
							Row = Reader.ReadIntContent(0, 1048576);
							break;

						case "rowOff":
							RowOffset = Math.Max(Reader.ReadBoundedDouble(), 0.0);
							break;

						default:
							Reader.SkipIgnorable();
							break;
					}
				}
			}

			/// <summary>Reads a relative point (x into 쀉, y into 삾) of a chart's user-shape anchor.</summary>
			private sealed class PointReader
			{
				public StyleElementReader Reader;
				public double X;
				public double Y;

				/// <summary>
				/// Unlike the cell reader, these values are not clamped.
				/// </summary>
				internal void ReadElement()
				{
					switch (Reader.LocalName())
					{
						case "x":
							X = Reader.ReadBoundedDouble();
							break;

						case "y":
							Y = Reader.ReadBoundedDouble();
							break;

						default:
							Reader.SkipIgnorable();
							break;
					}
				}
			}
		}

		/// <summary>
		/// How a client anchor follows the cells: DontMove and DontSize are the two flag bits, and
		/// the anchor kinds are aliases of their combinations (TwoCell moves and sizes, OneCell only
		/// moves, Absolute does neither).
		/// </summary>
		[Flags]
		internal enum AnchorPlacement : short
		{
			MoveAndSize = 0,
			DontMove = 1,
			DontSize = 2,
			/// <summary>
			/// Has both flag bits set, so bit tests for DontSize or DontMove also match it.
			/// </summary>
			FreeFloating = 3,
			OneCell = 2,
			TwoCell = 0,
			Absolute = 3
		}
	}
}
