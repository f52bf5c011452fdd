/*
 * Keeps a shape's anchor in two forms, a point rectangle and a cell-plus-offset pair for each
 * corner, each guarded by its own validity flags, and rebuilds whichever form is stale on demand
 * through the Ensure methods. Row and column shifts and sheet edits clear one form or the other,
 * chosen by anchor type, so a shape either follows its cells or keeps its point position. Control
 * formats apply each setting to every shape in a set and read values from the first one. The shape
 * collection is a doubly linked list with a position cursor and leaf counts that are pushed up to
 * parent collections.
 */
using System;
using System.Collections.Generic;

namespace SpreadsheetGear.Shapes
{
	internal partial class Shapes
	{
		internal partial class Shape
		{
			internal partial class ClientAnchor
			{
				/// <summary>
				/// Decides whether a shift at (row, column) reaches this anchor, then marks one of
				/// its two forms stale so the next Ensure call rebuilds it from the other. When
				/// useComment is false, comment shapes are handled like plain shapes.
				/// </summary>
				internal void AdjustForShift(int row, int column, int rowCount, int columnCount, bool rowsShifted, bool columnsShifted, bool useComment)
				{
					bool affected = false;
					// When the shape has a comment, the comment's own cell decides whether the
					// shape is affected, not the anchor's bottom-right cell.
					CellComment comment = useComment ? bgq.GetComment() : null;
					if (comment == null)
					{
						if (rowsShifted)
						{
							// If bgy is false, the bottom row is not known, so the shape is
							// treated as affected. Otherwise only a shift at or above the bottom
							// row bgm counts.
							if (!bgy || row <= bgm)
							{
								affected = true;
							}
						}
						if (columnsShifted && (!bgz || column <= bgo))
						{
							affected = true;
						}
					}
					else if (rowsShifted && row <= comment.Row || columnsShifted && column <= comment.Column)
					{
						affected = true;
					}
					if (affected)
					{
						// A drop-down control is handled as two-cell here, so it moves with its
						// cells. A comment is handled as one-cell, so it keeps its size in points.
						AnchorType anchorType = bgh;
						if (comment == null)
						{
							IControl control = bgq.GetControl();
							if (control != null && control.GetControlType() == IControl.ControlType.DropDown)
							{
								anchorType = AnchorType.TwoCell;
							}
						}
						else
						{
							anchorType = AnchorType.OneCell;
						}
						switch (anchorType)
						{
							// Two-cell: first bring the corner cells up to date, then clear the
							// point flags bgt and bgv. Top and height are then rebuilt from the
							// shifted cells, so the shape stretches with them.
							case AnchorType.TwoCell:
								if (rowsShifted)
								{
									EnsureBottomRow(false);
									EnsureTopRow(false);
									bgt = bgv = false;
								}
								if (columnsShifted)
								{
									EnsureLeftColumn();
									EnsureRightColumn();
									bgs = bgu = false;
								}
								break;
							// One-cell: keep the height in points and the top row, then clear the
							// top point and bottom row flags. The shape moves with its top-left
							// cell but keeps its size.
							case AnchorType.OneCell:
								if (rowsShifted)
								{
									EnsureHeight(false);
									EnsureTopRow(false);
									bgt = bgy = false;
								}
								if (columnsShifted)
								{
									EnsureLeftColumn();
									EnsureWidth();
									bgs = bgz = false;
								}
								break;
							// Any other type stays at its point position. Only the cell fields
							// (bgw and bgy, or bgx and bgz) are cleared, so the cells are found
							// again from the fixed points.
							default:
								if (rowsShifted)
								{
									EnsureHeight(false);
									EnsureTop(false);
									bgw = bgy = false;
								}
								if (columnsShifted)
								{
									EnsureLeft();
									EnsureWidth();
									bgx = bgz = false;
								}
								break;
						}
					}
				}

				/// <summary>
				/// Moves the anchor cells to follow a range shift on this shape's own worksheet.
				/// Edits that are not RangeShift, or that belong to another sheet, are ignored.
				/// </summary>
				internal void OnSheetEdit(Edits.Change edit)
				{
					CellRange range;
					CellComment comment;
					Edits.RangeShift shift = edit as Edits.RangeShift;
					if (shift != null && shift.Worksheet == Worksheet)
					{
						// A comment anchor moves by the same amount as its comment cell. For
						// example, comment row 5 shifted to row 7 gives rowDelta 2, so bgi goes up
						// by 2. Each delta is applied only if the new row or column is valid.
						if ((comment = bgq.GetComment()) != null)
						{
							int row = comment.Row;
							int column = comment.Column;
							range = new CellRange(row, column);
							if (shift.Adjust(ref range))
							{
								int rowDelta = range.FirstRow - row;
								if (SheetLimits.IsValidRow(bgi + rowDelta))
								{
									bgi += rowDelta;
								}
								int columnDelta = range.FirstColumn - column;
								if (SheetLimits.IsValidColumn(bgk + columnDelta))
								{
									bgk = (short)(bgk + columnDelta);
								}
							}
							// Comment shapes return here and skip the anchor-type handling below.
							return;
						}
						switch (bgh)
						{
							case AnchorType.TwoCell:
								EnsureCells();
								range = new CellRange(bgi, bgk, bgm, bgo);
								// Only a real change is applied. When a change is applied, all
								// four point flags are cleared so positions are rebuilt from the
								// new cells, and the owning shape is told through OnAnchorChanged.
								if (shift.Adjust(ref range) && !range.Matches(bgi, bgk, bgm, bgo))
								{
									bgi = range.FirstRow;
									bgk = (short)range.FirstColumn;
									bgm = range.LastRow;
									bgo = (short)range.LastColumn;
									bgs = bgt = bgu = bgv = false;
									bgq.OnAnchorChanged();
								}
								break;
							case AnchorType.OneCell:
								// Width and height in points are fixed before the move. Because
								// the bottom-right cells are then cleared, they are rebuilt from
								// the new top-left plus the same size.
								EnsureWidth();
								EnsureHeight(false);
								EnsureCells();
								range = new CellRange(bgi, bgk, bgi, bgk);
								if (shift.Adjust(ref range) && !range.TopLeft.Matches(bgi, bgk))
								{
									bgi = range.FirstRow;
									bgk = (short)range.FirstColumn;
									bgs = bgt = bgy = bgz = false;
									bgq.OnAnchorChanged();
								}
								break;
						}
					}
				}

				/// <summary>
				/// Shifts the top row by count and clamps it to 0..1048575. For example, bgi 3 with
				/// count -5 gives -2, which becomes 0. The top point and the bottom row are then
				/// marked stale.
				/// </summary>
				internal void ShiftRows(int count)
				{
					bgi += count;
					if (bgi < 0)
					{
						bgi = 0;
					}
					else if (bgi > 1048575)
					{
						bgi = 1048575;
					}
					bgt = false;
					bgy = false;
				}

				/// <summary>
				/// Same as ShiftRows, for the left column. The result is clamped to 0..16383 before
				/// the cast to short, so the cast cannot wrap.
				/// </summary>
				internal void ShiftColumns(int count)
				{
					int column = bgk + count;
					if (column < 0)
					{
						column = 0;
					}
					else if (column > 16383)
					{
						column = 16383;
					}
					bgk = (short)column;
					bgs = false;
					bgz = false;
				}

				/// <summary>
				/// Works out the height in points as the bottom edge (the bottom row's position
				/// plus its offset, capped at that row's height) minus the top edge. It reads bgm
				/// and bgn as they are, so the bottom row cells must already be current.
				/// </summary>
				internal void EnsureHeight(bool updateRevision)
				{
					if (!bgv)
					{
						double bottom = Worksheet.WindowInfo.RowToPoints(bgm) + Math.Min(Worksheet.GetRowHeight(bgm), BottomOffsetPoints);
						if (!bgv)
						{
							EnsureTop(false);
							bhd = bottom - bhb;
							bgv = true;
							if (updateRevision)
							{
								bgr = Worksheet.RevisionNumber;
							}
						}
					}
				}

				/// <summary>
				/// Works out the left edge in points as the left column's position plus its offset.
				/// The offset is capped at the column width, so the edge never goes past that
				/// column.
				/// </summary>
				internal void EnsureLeft()
				{
					if (!bgs)
					{
						double left = Worksheet.WindowInfo.ColumnToPoints(bgk) + Math.Min(Worksheet.GetColumnWidth(Worksheet.WindowInfo.Metrics, bgk), LeftOffsetPoints);
						if (!bgs)
						{
							bha = left;
							bgs = true;
						}
					}
				}

				/// <summary>
				/// Works out the top edge in points from the top row and its offset, which is
				/// capped at the row height. When updateRevision is true, it records the worksheet
				/// revision in bgr.
				/// </summary>
				internal void EnsureTop(bool updateRevision)
				{
					if (!bgt)
					{
						double top = Worksheet.WindowInfo.RowToPoints(bgi) + Math.Min(Worksheet.GetRowHeight(bgi), TopOffsetPoints);
						if (!bgt)
						{
							bhb = top;
							bgt = true;
							if (updateRevision)
							{
								bgr = Worksheet.RevisionNumber;
							}
						}
					}
				}

				/// <summary>
				/// Works out the width in points as the right edge minus the left edge. For
				/// example, right column at 100 points, column width 48 and offset 60 gives a right
				/// edge of 148.
				/// </summary>
				internal void EnsureWidth()
				{
					if (!bgu)
					{
						double right = Worksheet.WindowInfo.ColumnToPoints(bgo) + Math.Min(Worksheet.GetColumnWidth(Worksheet.WindowInfo.Metrics, bgo), RightOffsetPoints);
						if (!bgu)
						{
							EnsureLeft();
							bhc = right - bha;
							bgu = true;
						}
					}
				}

				/// <summary>
				/// Starts with only the point form valid. The cell flags start false, so the corner
				/// cells are computed from these points on the first Ensure call.
				/// </summary>
				internal ClientAnchor(AnchorType anchorType, Shape shape, double top, double left, double width, double height)
				{
					bgh = anchorType;
					bgq = shape;
					bha = left;
					bhb = top;
					bhc = width;
					bhd = height;
					bgs = bgt = bgu = bgv = true;
				}

				/// <summary>
				/// Brings all four corner cells up to date from the point form. The row steps
				/// record the worksheet revision.
				/// </summary>
				internal void EnsureCells()
				{
					EnsureBottomRow(true);
					EnsureTopRow(true);
					EnsureLeftColumn();
					EnsureRightColumn();
				}

				/// <summary>
				/// PointsToRow returns a fractional row. The whole part becomes the row, and the
				/// fraction times the row height gives the offset, stored as points times 12700,
				/// rounded. For example, 4.25 with a 20-point row gives row 4 and offset 5 points,
				/// stored as 63500.
				/// </summary>
				internal void EnsureTopRow(bool updateRevision)
				{
					if (!bgw)
					{
						double row = Worksheet.WindowInfo.PointsToRow(bhb);
						bgi = (int)row;
						bgj = Math.Round(Worksheet.GetRowHeight(bgi) * (row - bgi) * 12700d);
						bgw = true;
						if (updateRevision)
						{
							bgr = Worksheet.RevisionNumber;
						}
					}
				}

				/// <summary>
				/// Same split as EnsureTopRow, for the left edge: a fractional column from
				/// PointsToColumn is divided into a column index and a rounded offset.
				/// </summary>
				internal void EnsureLeftColumn()
				{
					if (!bgx)
					{
						double column = Worksheet.WindowInfo.PointsToColumn(bha);
						bgk = (short)column;
						bgl = Math.Round(Worksheet.GetColumnWidth(Worksheet.Metrics, bgk) * (column - bgk) * 12700d);
						bgx = true;
					}
				}

				internal void UpdateWorksheet(double value)
				{
					Worksheet.Update(value);
				}

				/// <summary>
				/// Finds the bottom row from top plus height. EnsureTop runs first so that bhb is
				/// current.
				/// </summary>
				private void EnsureBottomRow(bool updateRevision)
				{
					if (!bgy)
					{
						EnsureTop(false);
						double row = Worksheet.WindowInfo.PointsToRow(bhb + bhd);
						bgm = (int)row;
						bgn = Math.Round(Worksheet.GetRowHeight(bgm) * (row - bgm) * 12700d);
						bgy = true;
						if (updateRevision)
						{
							bgr = Worksheet.RevisionNumber;
						}
					}
				}

				/// <summary>
				/// Finds the right column from left plus width. EnsureLeft runs first so that bha
				/// is current.
				/// </summary>
				private void EnsureRightColumn()
				{
					if (!bgz)
					{
						EnsureLeft();
						double column = Worksheet.WindowInfo.PointsToColumn(bha + bhc);
						bgo = (short)column;
						bgp = Math.Round(Worksheet.GetColumnWidth(Worksheet.Metrics, bgo) * (column - bgo) * 12700d);
						bgz = true;
					}
				}

				/// <summary>
				/// When all four corner cells are valid, swaps corners so that the first cell comes
				/// before the last. Offsets break ties on the same row or column. For example, top
				/// 8 and bottom 3 become top 3 and bottom 8, and their offsets are swapped with
				/// them.
				/// </summary>
				internal void Normalize()
				{
					if (bgx && bgz && bgw && bgy)
					{
						if (bgi > bgm || bgi == bgm && bgj > bgn)
						{
							int row = bgi;
							bgi = bgm;
							bgm = row;
							double rowOffset = bgj;
							bgj = bgn;
							bgn = rowOffset;
						}
						if (bgk > bgo || bgk == bgo && bgl > bgp)
						{
							short column = bgk;
							bgk = bgo;
							bgo = column;
							double columnOffset = bgl;
							bgl = bgp;
							bgp = columnOffset;
						}
					}
				}

				/// <summary>
				/// Writes the anchor as a client-anchor record. EnsureCells runs first so every
				/// cell field is current.
				/// </summary>
				internal void Write(Biff.Writer writer)
				{
					EnsureCells();
					writer.BeginRecord(Biff.RecordId.ClientAnchor, 0, 0);
					AnchorType anchorType = bgh;
					// A drop-down control is written with the Absolute type, whatever bgh holds.
					if (bgq.IsControl() && bgq.Control.GetControlType() == IControl.ControlType.DropDown)
					{
						anchorType = AnchorType.Absolute;
					}
					writer.Write((ushort)anchorType);
					// The field order is: type, left column and offset, top row and offset, right
					// column and offset, bottom row and offset. Column offsets go to ToFraction
					// with the column width in units and 1024, row offsets with the row height in
					// units and 256.
					writer.Write(bgk);
					SheetMetrics metrics = Worksheet.Metrics;
					writer.Write(ToFraction(bgl, Worksheet.GetColumnWidthInUnits(metrics, bgk), 1024));
					writer.Write(bgi);
					writer.Write(ToFraction(bgj, Worksheet.GetRowHeightInUnits(bgi), 256));
					writer.Write(bgo);
					writer.Write(ToFraction(bgp, Worksheet.GetColumnWidthInUnits(metrics, bgo), 1024));
					writer.Write(bgm);
					writer.Write(ToFraction(bgn, Worksheet.GetRowHeightInUnits(bgm), 256));
					writer.EndRecord();
				}

				internal Worksheet Worksheet => bgq.IWorksheet;

				/// <summary>
				/// Stored offsets are points times 12700, so multiplying by the reciprocal (about
				/// 7.874e-5) gives points again.
				/// </summary>
				private double TopOffsetPoints => bgj * 7.874015748031496E-05;

				private double BottomOffsetPoints => bgn * 7.874015748031496E-05;

				private double LeftOffsetPoints => bgl * 7.874015748031496E-05;

				private double RightOffsetPoints => bgp * 7.874015748031496E-05;

				/// <summary>
				/// Holds one anchor corner read from a part. Reader must be set before ReadElement
				/// is called.
				/// </summary>
				private sealed class MarkerReader
				{
					public PartReader Reader;

					public short Column;

					public double ColumnOffset;

					public int Row;

					public double RowOffset;

					/// <summary>
					/// Stores the current element in the matching field and skips any other
					/// element. Row and column go through ReadInt32 with fixed limits, and negative
					/// offsets are raised to 0.
					/// </summary>
					internal void ReadElement()
					{
						switch (Reader.LocalName)
						{
							case "col":
								Column = (short)((ElementReader)Reader).ReadInt32(0, 16384);
								return;
							case "colOff":
								ColumnOffset = Math.Max(Reader.ReadDouble(), 0d);
								return;
							case "row":
								Row = ((ElementReader)Reader).ReadInt32(0, 1048576);
								return;
							case "rowOff":
								RowOffset = Math.Max(Reader.ReadDouble(), 0d);
								return;
							default:
								Reader.Skip();
								return;
						}
					}
				}
			}

			/// <summary>
			/// Applies control settings to every shape in a set. Each getter reads the first shape
			/// (index 0), and each setter changes every shape, then marks the set dirty once.
			/// </summary>
			internal class ControlFormat : IControlFormat
			{
				private IInternalShapes m_internalShapes;

				private bool m_byValue;

				public int DropDownLines
				{
					get
					{
						CheckState();
						// Item(0) is read without checking the count, so the set is expected to
						// hold at least one shape.
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.DropDownLines;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.DropDownLines = value;
						}
						// One dirty mark is made after the loop, not one per control.
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public string LinkedCell
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.LinkedCell;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.LinkedCell = value;
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public string ListFillRange
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.ListFillRange;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.ListFillRange = value;
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public string[] List
				{
					get
					{
						CheckState();
						// Unlike the other getters, List and ListCount do not call CheckControl on
						// the first control.
						return m_internalShapes.Item(0).Control.List;
					}
				}

				public int ListCount
				{
					get
					{
						CheckState();
						return List.Length;
					}
				}

				public int ListIndex
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.ListIndex;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.ListIndex = value;
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public double Min
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.Min;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.Min = value;
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public double Max
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.Max;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.Max = value;
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public double LargeChange
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.LargeChange;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.LargeChange = value;
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public double SmallChange
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.SmallChange;
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.SmallChange = value;
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				/// <summary>
				/// m_byValue is passed to GetValue and SetValue, and it also decides whether
				/// CheckControl verifies anything.
				/// </summary>
				public double Value
				{
					get
					{
						CheckState();
						IControl first = m_internalShapes.Item(0).Control;
						CheckControl(first);
						return first.GetValue(m_byValue);
					}
					set
					{
						CheckState();

						for (int count = m_internalShapes.Count, i = 0; i < count; i++)
						{
							IControl control = m_internalShapes.Item(i).Control;
							CheckControl(control);
							control.SetValue(value, m_byValue);
						}
						m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
					}
				}

				public void AddItem(string text)
				{
					CheckState();

					for (int count = m_internalShapes.Count, i = 0; i < count; i++)
					{
						IControl control = m_internalShapes.Item(i).Control;
						CheckControl(control);
						control.AddItem(text);
					}
					m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
				}

				public void AddItem(string text, int index)
				{
					CheckState();

					for (int count = m_internalShapes.Count, i = 0; i < count; i++)
					{
						IControl control = m_internalShapes.Item(i).Control;
						CheckControl(control);
						control.AddItem(text, index);
					}
					m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
				}

				public void RemoveAllItems()
				{
					CheckState();

					for (int count = m_internalShapes.Count, i = 0; i < count; i++)
					{
						IControl control = m_internalShapes.Item(i).Control;
						CheckControl(control);
						control.RemoveAllItems();
					}
					m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
				}

				public void RemoveItem(int index, int count)
				{
					CheckState();

					for (int num = m_internalShapes.Count, i = 0; i < num; i++)
					{
						IControl control = m_internalShapes.Item(i).Control;
						CheckControl(control);
						control.RemoveItem(index, count);
					}
					m_internalShapes.DirtyOrUpdateState(DirtyType.ChartAndShapeDependentFormulaUpdateRequired);
				}

				internal ControlFormat(IInternalShapes internalShapes, bool byValue)
				{
					m_internalShapes = internalShapes;
					m_byValue = byValue;
				}

				internal void CheckState()
				{
					m_internalShapes.IWorksheet.CheckHasNotBeenDeleted();
				}

				/// <summary>
				/// Verification is done only when m_byValue is false.
				/// </summary>
				private void CheckControl(IControl control)
				{
					if (!m_byValue)
					{
						control.VerifyState();
					}
				}
			}

			/// <summary>
			/// Holds two integer rectangles, a cell-relative one and an absolute one. The plain
			/// getters read the first, and the Absolute getters read the second.
			/// </summary>
			internal class Anchor
			{
				private IntRect m_twoCellAnchor;

				private IntRect m_twoCellAbsoluteAnchor;

				internal int Height => m_twoCellAnchor.Height;

				internal int Bottom => m_twoCellAnchor.Bottom;

				internal int Width => m_twoCellAnchor.Width;

				internal int Right => m_twoCellAnchor.Right;

				internal int Left => m_twoCellAnchor.Left;

				internal int Top => m_twoCellAnchor.Top;

				internal int AbsoluteHeight => m_twoCellAbsoluteAnchor.Height;

				internal int AbsoluteBottom => m_twoCellAbsoluteAnchor.Bottom;

				internal int AbsoluteWidth => m_twoCellAbsoluteAnchor.Width;

				internal int AbsoluteRight => m_twoCellAbsoluteAnchor.Right;

				internal int AbsoluteLeft => m_twoCellAbsoluteAnchor.Left;

				internal int AbsoluteTop => m_twoCellAbsoluteAnchor.Top;

				internal void CopyFrom(Anchor other)
				{
					m_twoCellAnchor = other.m_twoCellAnchor;
					m_twoCellAbsoluteAnchor = other.m_twoCellAbsoluteAnchor;
				}

				/// <summary>
				/// Fills only the left and top of the rectangle chosen by absolute. The doubles are
				/// cut to int by the cast, not rounded.
				/// </summary>
				internal void ReadFrom(PartReader reader, bool absolute)
				{
					double left, top;
					reader.ReadFromPosition(out left, out top, true);
					if (absolute)
					{
						m_twoCellAbsoluteAnchor.Left = (int)left;
						m_twoCellAbsoluteAnchor.Top = (int)top;
						return;
					}
					m_twoCellAnchor.Left = (int)left;
					m_twoCellAnchor.Top = (int)top;
				}

				/// <summary>
				/// Fills right and bottom, to pair with ReadFrom. Both must run to complete a
				/// rectangle.
				/// </summary>
				internal void ReadTo(PartReader reader, bool absolute)
				{
					double right, bottom;
					reader.ReadToPosition(out right, out bottom, true);
					if (absolute)
					{
						m_twoCellAbsoluteAnchor.Right = (int)right;
						m_twoCellAbsoluteAnchor.Bottom = (int)bottom;
						return;
					}
					m_twoCellAnchor.Right = (int)right;
					m_twoCellAnchor.Bottom = (int)bottom;
				}

				internal void Init(int left, int top, int right, int bottom)
				{
					m_twoCellAnchor = new IntRect(left, top, right, bottom);
				}

				internal void InitAbsolute(int left, int top, int right, int bottom)
				{
					m_twoCellAbsoluteAnchor = new IntRect(left, top, right, bottom);
				}
			}

			/// <summary>
			/// A flat, read-only view over a collection and all its nested groups. Each access
			/// first checks that the worksheet has not been deleted.
			/// </summary>
			internal class ShapeGroup : IGroupShapes
			{
				private readonly ShapeCollection m_shapeCollection;

				public int Count
				{
					get
					{
						CheckState();
						return m_shapeCollection.TotalCount;
					}
				}

				public IShape this[int index]
				{
					get
					{
						CheckState();
						return m_shapeCollection.GetGroupItem(index);
					}
				}

				public IShape this[string index]
				{
					get
					{
						CheckState();
						return m_shapeCollection.FindGroupItem(index);
					}
				}

				internal ShapeGroup(ShapeCollection shapeCollection)
				{
					m_shapeCollection = shapeCollection;
				}

				internal void CheckState()
				{
					m_shapeCollection.CheckState();
				}
			}

			internal partial class ShapeCollection
			{
				/// <summary>
				/// Number of direct children in the list.
				/// </summary>
				private int m_count;

				/// <summary>
				/// m_currentPosition and m_currentShape form a cursor pointing at the last shape
				/// reached. Append, the name indexer and Position move it, and IndexOf uses it as a
				/// shortcut.
				/// </summary>
				private int m_currentPosition;

				private Shape m_currentShape;

				private Shape m_firstShape;

				/// <summary>
				/// Number of leaf shapes, counting the leaves inside nested groups. Changes are
				/// passed up through m_parent.
				/// </summary>
				private int m_totalCount;

				private int m_visibleCount;

				private Shape m_lastShape;

				private ShapeCollection m_parent;

				private Worksheet m_worksheet;

				internal int Count => m_count;

				internal int TotalCount => m_totalCount;

				internal int VisibleCount => m_visibleCount;

				/// <summary>
				/// Checks index against the direct child count, then positions the cursor there and
				/// returns the shape.
				/// </summary>
				internal Shape this[int index]
				{
					get
					{
						if (index < 0 || index >= Count)
						{
							throw new IndexOutOfRangeException("Invalid shape index.");
						}
						Position(index);
						return m_currentShape;
					}
				}

				internal void GetAll(List<Shape> shapes)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shapes.Add(shape);
					}
				}

				/// <summary>
				/// Searches direct children in order using the cursor. As a side effect, the cursor
				/// is left on the match, or on the last shape if none matches.
				/// </summary>
				internal Shape this[string name]
				{
					get
					{
						if (_MoveFirst())
						{
							do
							{
								if (m_currentShape.HasName(name))
								{
									return m_currentShape;
								}
							}
							while (_MoveNext());
						}
						return null;
					}
				}

				/// <summary>
				/// Sets the caller's reference through owner before anything else, so the new
				/// collection can be reached through it from the start, as Clone relies on.
				/// </summary>
				internal ShapeCollection(Worksheet worksheet, ShapeCollection parent, ref ShapeCollection owner)
				{
					owner = this;
					m_worksheet = worksheet;
					m_parent = parent;
				}

				internal Worksheet Worksheet => m_worksheet;

				/// <summary>
				/// Reads a note record: row, column, options and object id as 16-bit values, then
				/// an author string if any bytes remain. It attaches them to the comment shape with
				/// that object id.
				/// </summary>
				internal void ReadNote(RecordReader reader)
				{
					int row = reader.ReadUInt16();
					int column = reader.ReadUInt16();
					CellComment.Options options = (CellComment.Options)reader.ReadUInt16();
					int objectId = reader.ReadUInt16();
					// The shared buffer is cleared so the author string does not carry text from
					// an earlier record.
					reader.Buffer.SetLength(0);
					string author = "";
					Shape shape;
					if (reader.BytesLeft() != 0)
					{
						int length = reader.ReadUInt16();
						int stringOptions = reader.ReadByte();
						reader.ReadString(length, stringOptions, ref reader.Buffer);
						author = reader.Buffer.ToString();
					}
					// Searches backward from the last shape for a shape with the same object id
					// whose drawing object is a CellComment. If none is found, the record is
					// ignored.
					shape = m_lastShape;
					while (shape != null && (shape.GetObjectId() != objectId || !(shape.DrawingObject is CellComment)))
					{
						shape = shape.GetPreviousInOrder();
					}
					if (shape != null)
					{
						CellComment comment = shape.DrawingObject as CellComment;
						if (!SheetLimits.IsValidCell(row, column) || comment == null)
						{
							reader.ReportBadRecord();
						}
						comment.Init(row, column, options, author);
					}
				}

				/// <summary>
				/// Links the shape at the tail and points the cursor at it, at the old count. A
				/// group adds its leaf total; for example, a group of 3 leaves raises TotalCount by
				/// 3.
				/// </summary>
				internal void Append(Shape shape)
				{
					if (m_firstShape != null)
					{
						m_lastShape.baseNext = shape;
						shape.baseBack = m_lastShape;
						m_lastShape = shape;
					}
					else
					{
						m_lastShape = (m_firstShape = shape);
					}
					m_currentPosition = m_count;
					m_currentShape = shape;
					m_count++;
					_StepCacheCount(shape.ChildShapes == null ? 1 : shape.ChildShapes.TotalCount);
				}

				internal void Insert(Shape shape, int index)
				{
					Shape nextToInsert = m_firstShape;
					// This loop decrements index toward zero, so it stops at the shape at that
					// index. An index past the end walks to the end of the list and inserts at the tail.
					for (; index != 0 && nextToInsert != null; index--, nextToInsert = nextToInsert.baseNext)
					{
					}
					m_count++;
					_StepCacheCount(shape.ChildShapes == null ? 1 : shape.ChildShapes.TotalCount);
					_Insert(shape, nextToInsert);
				}

				/// <summary>
				/// Swaps the shape with the one after it by inserting it before the shape two steps
				/// ahead. For example, moving B in A B C D gives A C B D. If there is nothing two
				/// steps ahead, it goes to the tail.
				/// </summary>
				internal void MoveForward(Shape shape)
				{
					if (shape.baseNext != null)
					{
						Shape nextToInsert = shape.baseNext.baseNext;
						_Remove(shape);
						_Insert(shape, nextToInsert);
					}
				}

				/// <summary>
				/// Moves the shape to the end of the list. Inserting before null places it at the
				/// tail.
				/// </summary>
				internal void MoveToFront(Shape shape)
				{
					if (shape.baseNext != null)
					{
						_Remove(shape);
						_Insert(shape, null);
					}
				}

				internal void CheckState()
				{
					Worksheet.CheckHasNotBeenDeleted();
				}

				/// <summary>
				/// Adds matches in list order, starting at count. result must have room for every
				/// match.
				/// </summary>
				internal void Collect(IShapeFilter filter, Shape[] result, ref int count)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						if (filter.Matches(shape))
						{
							result[count++] = shape;
						}
					}
				}

				/// <summary>
				/// Uses the cursor if it points at this shape. Otherwise it counts the shape's
				/// predecessors, which does not move the cursor.
				/// </summary>
				internal int IndexOf(Shape shape)
				{
					if (shape == m_currentShape)
					{
						return m_currentPosition;
					}
					int index = 0;
					while ((shape = shape.baseBack) != null)
					{
						index++;
					}
					return index;
				}

				/// <summary>
				/// Inserts the shape before its previous one. For example, moving B in A B C gives
				/// B A C.
				/// </summary>
				internal void MoveBackward(Shape shape)
				{
					if (shape.baseBack != null)
					{
						Shape nextToInsert = shape.baseBack;
						_Remove(shape);
						_Insert(shape, nextToInsert);
					}
				}

				/// <summary>
				/// Moves the shape to the head of the list.
				/// </summary>
				internal void MoveToBack(Shape shape)
				{
					if (shape.baseBack != null)
					{
						_Remove(shape);
						_Insert(shape, m_firstShape);
					}
				}

				/// <summary>
				/// Builds a copy on the target worksheet. Control shapes are skipped, so the copy
				/// can hold fewer shapes than the source.
				/// </summary>
				internal ShapeCollection Clone(CopyContext context, ShapeCollection parent, Shape parentShape, ref ShapeCollection result)
				{
					new ShapeCollection(context.TargetWorksheet, parent, ref result);
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						if (!shape.IsControl())
						{
							result.Append(shape.Copy(context.TargetWorksheet, context, parentShape, false));
						}
					}
					return result;
				}

				/// <summary>
				/// Copies each comment shape whose cell lies inside the range. index counts every
				/// shape, comment or not, so each CommentClone records the source's position in the
				/// list. copies is created only when the first match is found.
				/// </summary>
				internal void CopyCommentsInRange(int firstRow, int firstColumn, int lastRow, int lastColumn, ref List<CommentClone> copies)
				{
					int index = 0;
					Shape shape = m_firstShape;
					while (shape != null)
					{
						CellComment comment = shape.GetComment();
						if (comment != null)
						{
							int row = comment.Row;
							int column = comment.Column;
							if (firstRow <= row && row <= lastRow && firstColumn <= column && column <= lastColumn)
							{
								Shape copy = shape.Copy(Worksheet, null, null, false);
								copy.GetComment();
								if (copies == null)
								{
									copies = new List<CommentClone>();
								}
								copies.Add(new CommentClone(shape, copy, index));
							}
						}
						shape = shape.baseNext;
						index++;
					}
				}

				/// <summary>
				/// Repeats one source comment across the destination. Rows step by rowStep and
				/// columns by columnStep until past the last row or column. For example, a 2-row
				/// source with its comment on row 3 of 2..3, pasted to rows 10..15, lands on rows
				/// 11, 13 and 15.
				/// </summary>
				internal void PasteComment(CopyContext context, Shape parentShape, Shape source, CellComment sourceComment, int rowStep, int columnStep, int row, int column, int destinationFirstRow, int destinationFirstColumn, int destinationLastRow, int destinationLastColumn)
				{
					int startColumn = column;
					ShapeCollection target = context.TargetShapes;
					for (; row <= destinationLastRow; row += rowStep)
					{
						int rowOffset = row - sourceComment.Row;
						for (; column <= destinationLastColumn; column += columnStep)
						{
							Shape copy = source.Copy(context.TargetWorksheet, context, parentShape, true);
							copy.PrepareComment(false);
							CellComment comment = copy.GetComment();
							comment.Row = comment.Row + rowOffset;
							int columnOffset = column - sourceComment.Column;
							comment.Column = comment.Column + columnOffset;
							double top, left, width, height;
							// The new copy takes its position from the default comment bounds for
							// its new cell. Its width and height come from the source when the
							// source has AnchorData.
							copy.IWorksheet.GetCommentBounds(comment.Row, comment.Column, out top, out left, out width, out height);
							if (source.AnchorData != null)
							{
								width = source.AnchorData.GetWidth();
								height = source.AnchorData.GetHeight();
							}
							copy.AnchorData.SetBounds(top, left, width, height);
							target.Append(copy);
							copy.DirtyOrUpdateState(DirtyType.ShapeAdded);
						}
						// Resets the column to its start value for the next row.
						column = startColumn;
					}
				}

				internal void PasteComments(CopyContext context, Shape parentShape, int firstRow, int firstColumn, int lastRow, int lastColumn, int destinationFirstRow, int destinationFirstColumn, int destinationLastRow, int destinationLastColumn, bool transpose)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						CellComment comment = shape.GetComment();
						if (comment != null)
						{
							int row = comment.Row;
							int column = comment.Column;
							if (firstRow <= row && row <= lastRow && firstColumn <= column && column <= lastColumn)
							{
								if (!transpose)
								{
									PasteComment(context, parentShape, shape, comment, lastRow - firstRow + 1, lastColumn - firstColumn + 1, destinationFirstRow + row - firstRow, destinationFirstColumn + column - firstColumn, destinationFirstRow, destinationFirstColumn, destinationLastRow, destinationLastColumn);
								}
								else
								{
									// When transposing, rows and columns swap places: the row step
									// becomes the source column count, and the destination row
									// comes from the comment's column offset.
									PasteComment(context, parentShape, shape, comment, lastColumn - firstColumn + 1, lastRow - firstRow + 1, destinationFirstRow + column - firstColumn, destinationFirstColumn + row - firstRow, destinationFirstRow, destinationFirstColumn, destinationLastRow, destinationLastColumn);
								}
							}
						}
					}
				}

				internal void DeleteAll()
				{
					// The next link is read before each call, so the walk goes on even if the call
					// unlinks the shape.
					Shape shape = m_firstShape;
					Shape next;
					for (; shape != null; shape = next)
					{
						next = shape.baseNext;
						shape.Delete();
					}
				}

				/// <summary>
				/// Asks each direct child in turn and returns the first shape found, or null.
				/// </summary>
				internal Shape FindByObjectId(int id)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						Shape found = shape.FindByObjectId(id);
						if (found != null)
						{
							return found;
						}
					}
					return null;
				}

				internal Shape FindByShapeId(int id)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						Shape found = shape.FindByShapeId(id);
						if (found != null)
						{
							return found;
						}
					}
					return null;
				}

				internal void OnSheetEdit(Edits.Change edit)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.OnSheetEdit(edit);
					}
				}

				internal void RefreshAll()
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.Refresh();
					}
				}

				internal void ResetAll()
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.Reset();
					}
				}

				internal void ForEach(Action<Shape> action)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.ForEach(action);
					}
				}

				internal IComment GetComment(int row, int column)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						IComment comment = shape.GetComment(row, column);
						if (comment != null)
						{
							return comment;
						}
					}
					return null;
				}

				internal bool AnyInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						if (shape.IsInRange(firstRow, firstColumn, lastRow, lastColumn))
						{
							return true;
						}
					}
					return false;
				}

				internal void RemoveInRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
				{
					Shape shape = m_firstShape;
					Shape next;
					for (; shape != null; shape = next)
					{
						next = shape.baseNext;
						shape.RemoveInRange(firstRow, firstColumn, lastRow, lastColumn);
					}
				}

				internal void CollectComments(ref CellRange range, ref Dictionary<CellKey, CellComment> comments, bool flag)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.CollectComments(ref range, ref comments, flag);
					}
				}

				internal void ExtendRange(ref CellRange range)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.ExtendRange(ref range);
					}
				}

				internal void GetBounds(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.GetBounds(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn);
					}
				}

				internal bool HasPendingUpdate()
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						if (shape.HasPendingUpdate())
						{
							return true;
						}
					}
					return false;
				}

				internal void AdjustForShift(int row, int column, int rowCount, int columnCount, bool rowsShifted, bool columnsShifted, bool useComment)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						shape.AdjustForShift(row, column, rowCount, columnCount, rowsShifted, columnsShifted, useComment);
					}
				}

				/// <summary>
				/// Turns a flat leaf index into a shape, going into groups. For example, in [A, G
				/// with 3 leaves, B], index 4 gives 3 after A, 0 after G, and so B. The bound check
				/// against m_totalCount means the loop reaches a shape.
				/// </summary>
				internal Shape GetGroupItem(int index)
				{
					if (index >= 0 && index < m_totalCount)
					{
						Shape shape = m_firstShape;
						while (true)
						{
							if (shape.ChildShapes == null)
							{
								if (index == 0)
								{
									return shape;
								}
								index--;
							}
							else
							{
								if (index < shape.ChildShapes.m_totalCount)
								{
									return shape.ChildShapes.GetGroupItem(index);
								}
								index -= shape.ChildShapes.m_totalCount;
							}
							shape = shape.baseNext;
						}
					}
					throw new ArgumentOutOfRangeException("Invalid group shape index.");
				}

				/// <summary>
				/// Searches depth first. A group is only searched through its children and is never
				/// matched by its own name.
				/// </summary>
				internal Shape FindGroupItem(string name)
				{
					for (Shape shape = m_firstShape; shape != null; shape = shape.baseNext)
					{
						if (shape.ChildShapes == null)
						{
							if (shape.HasName(name))
							{
								return shape;
							}
						}
						else
						{
							Shape found = shape.ChildShapes.FindGroupItem(name);
							if (found != null)
							{
								return found;
							}
						}
					}
					return null;
				}

				/// <summary>
				/// Places the cursor on the first shape. For an empty list, it sets the cursor to
				/// null and position -1.
				/// </summary>
				private bool _MoveFirst()
				{
					if (Count != 0)
					{
						m_currentShape = m_firstShape;
						m_currentPosition = 0;
						return true;
					}
					m_currentShape = null;
					m_currentPosition = -1;
					return false;
				}

				/// <summary>
				/// Adds amount to this collection's leaf total and to every ancestor's, so group
				/// totals stay consistent up to the root.
				/// </summary>
				internal void _StepCacheCount(int amount)
				{
					m_totalCount += amount;
					if (m_parent != null)
					{
						m_parent._StepCacheCount(amount);
					}
				}

				internal void _StepCacheVisibleCount(int amount)
				{
					m_visibleCount += amount;
					if (m_parent != null)
					{
						m_parent._StepCacheVisibleCount(amount);
					}
				}

				/// <summary>
				/// Advances the cursor only while the next position is below Count. The cursor is
				/// left unchanged at the end.
				/// </summary>
				private bool _MoveNext()
				{
					if (m_currentPosition + 1 < Count)
					{
						m_currentPosition++;
						m_currentShape = m_currentShape.baseNext;
						return true;
					}
					return false;
				}
			}
		}
	}
}
