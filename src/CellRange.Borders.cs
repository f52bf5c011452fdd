/*
 * Reads and writes border formatting for a cell range that may hold several areas.
 * BorderCollection keeps a summary of the eight border edges and rebuilds it whenever the sheet's
 * cached hash changes. To do that, Refresh walks each area column by column, skipping rows where
 * the format does not change, and CollectCell merges each cell's lines into the shared summary and
 * the per-edge values, along with any stronger facing lines of outside neighbours. Each setter
 * builds a BorderFormat that selects edges and one attribute, and Apply then walks the range with
 * a CellCursor, rewriting only the edges that change. CellCursor steps through the sheet, column,
 * row and cell formats of each area in turn, and writes pooled copies back as it moves;
 * RangeEnumerator2 walks cell fonts and then text font runs for font edits.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal partial class Worksheet
{
	internal partial class CellRange
	{
		internal sealed partial class MultiAreaRange : CellRange
		{
			/// <summary>
			/// Callers in this file read area 0 from range.area and take only the later entries
			/// from this array.
			/// </summary>
			internal override GridRect[] GetAreas()
			{
				return areas;
			}

			internal override int GetAreaCount()
			{
				return areas.Length;
			}
		}

		/// <summary>
		/// Exposes each area of the owning range as its own range; the indexer delegates to GetArea
		/// and Count to GetAreaCount.
		/// </summary>
		private sealed class RangeAreaCollection : IAreas, System.Collections.IEnumerable
		{
			private CellRange range;

			public IRange this[int index]
			{
				get
				{
					return range.GetArea(index);
				}
			}

			public IWorkbookSet WorkbookSet => range.GetWorkbookSet();

			public int Count => range.GetAreaCount();

			public System.Collections.IEnumerator GetEnumerator()
			{
				GridRect[] areas = range.GetAreas();
				// When GetAreas returns null, the range is treated as a single area, so the array
				// has length 1 and only range.area is used.
				CellRange[] ranges = new CellRange[areas?.Length ?? 1];
				for (int i = 0; i < ranges.Length; i++)
				{
					// Slot 0 always comes from range.area and the other slots from areas[i], so a
					// two-area range yields its main area followed by areas[1].
					ranges[i] = new CellRange(range.worksheet, (i == 0) ? range.area : areas[i]);
				}
				return ranges.GetEnumerator();
			}

			internal RangeAreaCollection(CellRange owner)
			{
				range = owner;
			}
		}

		/// <summary>
		/// Cached summary of the border lines over a range, built lazily in Refresh. The
		/// collection-level fields describe every outer line merged through Merge, and each Border
		/// holds the same kind of summary for one edge index.
		/// </summary>
		internal sealed class BorderCollection : IBorders
		{
			/// <summary>
			/// Stays false until the first line is merged after a Refresh; the first merge copies
			/// values, and later merges can only clear the Defined flags.
			/// </summary>
			internal bool isLoaded;

			/// <summary>
			/// Eight Border objects, indexed by casting BordersIndex to int and created in the
			/// constructor.
			/// </summary>
			private readonly Border[] edges;

			private ColorSpec color;

			private bool colorDefined;

			private LineStyle lineStyle;

			private bool lineStyleDefined;

			/// <summary>
			/// The sheet's cachedHash at the last rebuild; Refresh compares it to the current hash
			/// to skip work.
			/// </summary>
			private long stamp;

			private readonly CellRange range;

			private BorderWeight weight;

			private bool weightDefined;

			internal bool SameAs(BorderCollection other)
			{
				// Both sides are refreshed first, so current sheet values are compared: the
				// summary first, then each of the eight edges in index order.
				Refresh();
				other.Refresh();
				if (ColorSpec.AreDifferent(color, other.color) || colorDefined != other.colorDefined || lineStyle != other.lineStyle || lineStyleDefined != other.lineStyleDefined || weight != other.weight || weightDefined != other.weightDefined)
				{
					return false;
				}
				for (int i = 0; i < edges.Length; i++)
				{
					if (!edges[i].SameAs(other.edges[i]))
					{
						return false;
					}
				}
				return true;
			}

			public IBorder this[BordersIndex index]
			{
				get
				{
					// The indexer does not refresh; the returned Border refreshes itself on each
					// property read.
					return edges[(int)index];
				}
			}

			public int Count
			{
				get
				{
					// After a refresh, counts the edges that received at least one line, giving a
					// value from 0 to 8.
					Refresh();
					int num = 0;
					for (int i = 0; i < edges.Length; i++)
					{
						if (edges[i].hasValue)
						{
							num++;
						}
					}
					return num;
				}
			}

			public IWorkbookSet WorkbookSet => range.GetWorkbookSet();

			public Color Color
			{
				get
				{
					Refresh();
					// When merged lines differ, ColorDefined turns false, but the color returned
					// is still the one from the first merged line.
					return color.GetDisplayColor(range.worksheet.ckd, true);
				}
				set
				{
					// Each collection setter checks access, selects the four outer edges and both
					// inside edges (but not the diagonals), and applies just this one attribute
					// across the range.
					BeginEdit();
					var format = default(BorderFormat);
					format.SelectAll();
					format.Set(ColorSpec.FromColor(value, true));
					format.Apply(range);
				}
			}

			public bool ColorDefined
			{
				get
				{
					Refresh();
					return colorDefined;
				}
			}

			public int ColorIndex
			{
				get
				{
					Refresh();
					return color.GetColorIndex(range.worksheet.ckd, true);
				}
				set
				{
					BeginEdit();
					var format = default(BorderFormat);
					format.SelectAll();
					format.Set(ColorSpec.FromBackgroundColorIndex(value));
					format.Apply(range);
				}
			}

			public LineStyle LineStyle
			{
				get
				{
					Refresh();
					return lineStyle;
				}
				set
				{
					BeginEdit();
					var format = default(BorderFormat);
					format.SelectAll();
					format.Set(value);
					format.Apply(range);
				}
			}

			public bool LineStyleDefined
			{
				get
				{
					Refresh();
					return lineStyleDefined;
				}
			}

			public ColorSchemeIndex ThemeColor
			{
				get
				{
					Refresh();
					return color.GetSchemeIndex();
				}
				set
				{
					BeginEdit();
					var format = default(BorderFormat);
					format.SelectAll();
					format.Set(value);
					format.Apply(range);
				}
			}

			public double TintAndShade
			{
				get
				{
					Refresh();
					return color.GetTint();
				}
				set
				{
					BeginEdit();
					var format = default(BorderFormat);
					format.SelectAll();
					format.Set(ColorSpec.ScaleTint(value));
					format.Apply(range);
				}
			}

			public BorderWeight Weight
			{
				get
				{
					Refresh();
					return weight;
				}
				set
				{
					BeginEdit();
					var format = default(BorderFormat);
					format.SelectAll();
					format.Set(value);
					format.Apply(range);
				}
			}

			public bool WeightDefined
			{
				get
				{
					Refresh();
					return weightDefined;
				}
			}

			internal BorderCollection(CellRange owner)
			{
				range = owner;
				// One Border is created per BordersIndex value 0..7; the indexer and CollectCell
				// rely on array slot i holding index i.
				edges = new Border[8];
				for (int i = 0; i < 8; i++)
				{
					edges[i] = new Border(this, (BordersIndex)i);
				}
			}

			private void Merge(BorderLine line)
			{
				// The first line after a reset copies color, style and weight and marks them
				// defined. Later lines clear colorDefined on a color mismatch, and clear both
				// lineStyleDefined and weightDefined when style or weight differ. For example,
				// thin black followed by thin red keeps style and weight defined but leaves the
				// color undefined. No flag turns back on until the next Refresh.
				if (isLoaded)
				{
					if (ColorSpec.AreDifferent(color, line.LineColor))
					{
						colorDefined = false;
					}
					if (lineStyle != line.LineStyle || weight != line.Weight)
					{
						lineStyleDefined = (weightDefined = false);
					}
					return;
				}
				color = line.LineColor;
				colorDefined = true;
				lineStyle = line.LineStyle;
				lineStyleDefined = true;
				weight = line.Weight;
				weightDefined = true;
				isLoaded = true;
			}

			private void MergeEdge(BorderLine line, BordersIndex index)
			{
				edges[(int)index].Merge(line);
			}

			private void CollectCell(CellFormat format, GridRect area, int row, int column)
			{
				// Only cells on the area's boundary feed the shared summary. Each side goes to an
				// outer edge when the cell touches that boundary and to InsideHorizontal or
				// InsideVertical otherwise. In a 3x3 area, the centre cell sends top and bottom to
				// InsideHorizontal and left and right to InsideVertical, and merges nothing into
				// the summary. The diagonals always go to their own edges.
				CellBorderSet borders = format.Borders();
				BorderLine top = borders[BordersIndex.EdgeTop];
				BorderLine left = borders[BordersIndex.EdgeLeft];
				BorderLine bottom = borders[BordersIndex.EdgeBottom];
				BorderLine right = borders[BordersIndex.EdgeRight];
				BorderLine diagonalDown = borders[BordersIndex.DiagonalDown];
				BorderLine diagonalUp = borders[BordersIndex.DiagonalUp];
				var topIndex = BordersIndex.InsideHorizontal;
				var bottomIndex = BordersIndex.InsideHorizontal;
				var leftIndex = BordersIndex.InsideVertical;
				var rightIndex = BordersIndex.InsideVertical;
				if (row == area.MinRow)
				{
					// The cell's own top line is merged first. The bottom line of the cell above
					// can then replace it; row 0 has no cell above.
					Merge(top);
					if (row > 0)
					{
						MergeNeighbor(ref top, row - 1, column, BordersIndex.EdgeBottom);
					}
					topIndex = BordersIndex.EdgeTop;
				}
				if (row == area.MaxRow)
				{
					Merge(bottom);
					// The cell below is read only while row is below 1048575, so row + 1 never
					// passes that bound; 16383 bounds the column the same way.
					if (row < 1048575)
					{
						MergeNeighbor(ref bottom, row + 1, column, BordersIndex.EdgeTop);
					}
					bottomIndex = BordersIndex.EdgeBottom;
				}
				if (column == area.MinColumn)
				{
					Merge(left);
					if (column > 0)
					{
						MergeNeighbor(ref left, row, column - 1, BordersIndex.EdgeRight);
					}
					leftIndex = BordersIndex.EdgeLeft;
				}
				if (column == area.MaxColumn)
				{
					Merge(right);
					if (column < 16383)
					{
						MergeNeighbor(ref right, row, column + 1, BordersIndex.EdgeLeft);
					}
					rightIndex = BordersIndex.EdgeRight;
				}
				// MergeEdge runs after the neighbour checks, so each boundary edge records the
				// line that won the comparison, which is not always the cell's own.
				MergeEdge(top, topIndex);
				MergeEdge(left, leftIndex);
				MergeEdge(right, rightIndex);
				MergeEdge(bottom, bottomIndex);
				MergeEdge(diagonalDown, BordersIndex.DiagonalDown);
				MergeEdge(diagonalUp, BordersIndex.DiagonalUp);
			}

			private void Refresh()
			{
				// The rebuild is skipped while the sheet's cachedHash matches stamp. Otherwise all
				// merged state is cleared and every area is walked column by column. In each
				// column the first row is visited, then the rows reached by NextFormatChange, and
				// finally the last row. If NextFormatChange moves row 1 to 4 and row 4 past 9, a
				// 0..9 column visits rows 0, 1, 4 and 9.
				Worksheet sheet = range.worksheet;
				long num = sheet.cachedHash();
				if (stamp == num)
				{
					return;
				}
				sheet.lockWorkbook();
				isLoaded = false;
				for (int i = 0; i < edges.Length; i++)
				{
					edges[i].hasValue = false;
				}
				sheet.ckd.GetCellFormats();
				int areaCount = range.GetAreaCount();
				for (int i = 0; i < areaCount; i++)
				{
					GridRect area = ((i != 0) ? range.GetAreas()[i] : range.area);
					int lastColumn = area.MaxColumn, firstColumn = area.MinColumn;
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						int row = area.MinRow;
						int lastRow = area.MaxRow;
						CellFormat format = sheet.GetFormat(row, column);
						CollectCell(format, area, row, column);
						// A single-row area stops after its first row. Otherwise the last row is
						// always collected on its own, because only that row contributes the
						// EdgeBottom lines.
						if (++row <= lastRow)
						{
							while (row < lastRow)
							{
								format = sheet.GetFormat(row, column);
								CollectCell(format, area, row, column);
								int nextRow = row;
								sheet.NextFormatChange(ref nextRow, column);
								// In the first column, a format change in the column to its left
								// also ends the step, because that column's right borders feed the
								// left edge through MergeNeighbor. The last column checks its
								// right neighbour the same way.
								if (column == area.MinColumn && column != 0)
								{
									int leftRow = row;
									sheet.NextFormatChange(ref leftRow, column - 1);
									if (leftRow < nextRow)
									{
										nextRow = leftRow;
									}
								}
								if (column == area.MaxColumn && column != 16383)
								{
									int rightRow = row;
									sheet.NextFormatChange(ref rightRow, column + 1);
									if (rightRow < nextRow)
									{
										nextRow = rightRow;
									}
								}
								row = nextRow;
							}
							format = sheet.GetFormat(lastRow, column);
							CollectCell(format, area, lastRow, column);
						}
					}
					// The stamp is rewritten after each area, so the final value records the hash
					// once all areas are read.
					stamp = sheet.cachedHash();
				}
			}

			private void BeginEdit()
			{
				range.CheckAccess();
			}

			private void MergeNeighbor(ref BorderLine line, int row, int column, BordersIndex index)
			{
				// Reads the facing border of the adjacent cell. When Compare ranks it above the
				// cell's own line, it replaces line through the ref and is merged into the
				// summary. A tie keeps the cell's own line.
				CellRange owner = range;
				CellFormat format = owner.worksheet.GetFormat(row, column);
				BorderLine neighbor = format.Borders()[index];
				int order = neighbor.Compare(false, line, false, owner.worksheet.ckd);
				if (order > 0)
				{
					line = neighbor;
					Merge(line);
				}
			}

			/// <summary>
			/// Summary of one edge. Its fields mirror the collection's, with hasValue in place of
			/// isLoaded. Getters refresh the whole owning collection, and setters select only this
			/// edge's index.
			/// </summary>
			private sealed class Border : IBorderColor, IBorder
			{
				internal bool hasValue;

				private readonly BorderCollection borders;

				private ColorSpec color;

				private bool colorDefined;

				private BordersIndex index;

				private LineStyle lineStyle;

				private bool lineStyleDefined;

				private BorderWeight weight;

				private bool weightDefined;

				internal bool SameAs(Border other)
				{
					// hasValue is compared too, so an edge that received no line never matches one
					// that did.
					return hasValue == other.hasValue && ColorSpec.AreEqual(color, other.color) && colorDefined == other.colorDefined && lineStyle == other.lineStyle && lineStyleDefined == other.lineStyleDefined && weight == other.weight && weightDefined == other.weightDefined;
				}

				public IWorkbookSet WorkbookSet => borders.WorkbookSet;

				public Color Color
				{
					get
					{
						Refresh();
						return color.GetDisplayColor(borders.range.worksheet.ckd, true);
					}
					set
					{
						BeginEdit();
						var format = default(BorderFormat);
						format.Select(index);
						format.Set(ColorSpec.FromColor(value, true));
						format.Apply(borders.range);
					}
				}

				public bool ColorDefined
				{
					get
					{
						Refresh();
						return colorDefined;
					}
				}

				public int ColorIndex
				{
					get
					{
						Refresh();
						return color.GetColorIndex(borders.range.worksheet.ckd, true);
					}
					set
					{
						BeginEdit();
						var format = default(BorderFormat);
						format.Select(index);
						format.Set(ColorSpec.FromBackgroundColorIndex(value));
						format.Apply(borders.range);
					}
				}

				public LineStyle LineStyle
				{
					get
					{
						Refresh();
						return lineStyle;
					}
					set
					{
						BeginEdit();
						var format = default(BorderFormat);
						format.Select(index);
						format.Set(value);
						format.Apply(borders.range);
					}
				}

				public bool LineStyleDefined
				{
					get
					{
						Refresh();
						return lineStyleDefined;
					}
				}

				public ColorSchemeIndex ThemeColor
				{
					get
					{
						Refresh();
						return color.GetSchemeIndex();
					}
					set
					{
						BeginEdit();
						var format = default(BorderFormat);
						format.Select(index);
						format.Set(value);
						format.Apply(borders.range);
					}
				}

				public double TintAndShade
				{
					get
					{
						Refresh();
						return color.GetTint();
					}
					set
					{
						BeginEdit();
						var format = default(BorderFormat);
						format.Select(index);
						format.Set(ColorSpec.ScaleTint(value));
						format.Apply(borders.range);
					}
				}

				public BorderWeight Weight
				{
					get
					{
						Refresh();
						return weight;
					}
					set
					{
						BeginEdit();
						var format = default(BorderFormat);
						format.Select(index);
						format.Set(value);
						format.Apply(borders.range);
					}
				}

				public bool WeightDefined
				{
					get
					{
						Refresh();
						return weightDefined;
					}
				}

				internal Border(BorderCollection owner, BordersIndex edgeIndex)
				{
					borders = owner;
					index = edgeIndex;
				}

				internal void Merge(BorderLine line)
				{
					// Follows the same rule as BorderCollection.Merge, keyed on hasValue, which
					// Refresh clears for every edge before a rebuild.
					if (hasValue)
					{
						if (ColorSpec.AreDifferent(color, line.LineColor))
						{
							colorDefined = false;
						}
						if (lineStyle != line.LineStyle || weight != line.Weight)
						{
							lineStyleDefined = (weightDefined = false);
						}
						return;
					}
					color = line.LineColor;
					colorDefined = true;
					lineStyle = line.LineStyle;
					lineStyleDefined = true;
					weight = line.Weight;
					weightDefined = true;
					hasValue = true;
				}

				private void Refresh()
				{
					borders.Refresh();
				}

				internal void BeginEdit()
				{
					borders.BeginEdit();
				}

				ColorSpec IBorderColor.bdt()
				{
					// Returns the stored ColorSpec itself, not a display color or index.
					Refresh();
					return color;
				}

				void IBorderColor.SetBorderColor(ColorSpec value)
				{
					// Applies a ColorSpec to this edge only, through the same BorderFormat path
					// the other setters use.
					BeginEdit();
					var format = default(BorderFormat);
					format.Select(index);
					format.Set(value);
					format.Apply(borders.range);
				}
			}
		}

		/// <summary>
		/// One pending edit: the edges to touch, and the one attribute to change together with its
		/// Set flag. It is filled by Select or SelectAll and one Set call, and Apply then runs
		/// once. The edge field is scratch space for the line being rewritten.
		/// </summary>
		private struct BorderFormat
		{
			private BorderLine edge;

			private ColorSpec color;

			private bool colorSet;

			private bool diagonalDown;

			private bool diagonalUp;

			private bool edgeBottom;

			private bool edgeLeft;

			private bool edgeRight;

			private bool edgeTop;

			private bool insideHorizontal;

			private bool insideVertical;

			private LineStyle lineStyle;

			private bool lineStyleSet;

			private ColorSchemeIndex themeColor;

			private bool themeColorSet;

			private short tint;

			private bool tintSet;

			private BorderWeight weight;

			private bool weightSet;

			internal void SelectAll()
			{
				// The diagonals are left unselected; they can only be chosen through Select.
				edgeBottom = (edgeLeft = (edgeRight = (edgeTop = (insideHorizontal = (insideVertical = true)))));
			}

			internal void Select(BordersIndex index)
			{
				switch (index)
				{
				case BordersIndex.DiagonalDown:
					diagonalDown = true;
					break;
				case BordersIndex.DiagonalUp:
					diagonalUp = true;
					break;
				case BordersIndex.EdgeBottom:
					edgeBottom = true;
					break;
				case BordersIndex.EdgeLeft:
					edgeLeft = true;
					break;
				case BordersIndex.EdgeRight:
					edgeRight = true;
					break;
				case BordersIndex.EdgeTop:
					edgeTop = true;
					break;
				case BordersIndex.InsideHorizontal:
					insideHorizontal = true;
					break;
				case BordersIndex.InsideVertical:
					insideVertical = true;
					break;
				}
			}

			internal void Apply(CellRange range)
			{
				// Sheet protection is checked with AllowFormatCells before anything is written.
				// The cursor runs in all-cells mode, so boundary rows and columns are visited on
				// their own.
				range.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
				CellCursor cursor = new CellCursor(range, true);
				while (cursor.GetCurrentCell() != null)
				{
					int column = cursor.GetColumnIndex();
					int row = cursor.GetColumn();
					// Left and right sides apply only when the row lies in the area, top and
					// bottom only when the column does, and the diagonals only inside the area. A
					// cell in a single-column area gets both left and right.
					if (cursor.Area.ContainsRow(row))
					{
						if (column <= cursor.Area.MinColumn)
						{
							// When the area spans all columns, its boundary columns use the
							// insideVertical setting instead of edgeLeft or edgeRight. Areas
							// spanning all rows treat insideHorizontal the same way.
							if (cursor.GetRowOnEdge() ? insideVertical : edgeLeft)
							{
								ApplyEdge(ref cursor, BordersIndex.EdgeLeft);
							}
						}
						else if (column <= cursor.Area.MaxColumn && insideVertical)
						{
							ApplyEdge(ref cursor, BordersIndex.EdgeLeft);
						}
						if (column >= cursor.Area.MaxColumn)
						{
							if (cursor.GetRowOnEdge() ? insideVertical : edgeRight)
							{
								ApplyEdge(ref cursor, BordersIndex.EdgeRight);
							}
						}
						else if (column >= cursor.Area.MinColumn && insideVertical)
						{
							ApplyEdge(ref cursor, BordersIndex.EdgeRight);
						}
					}
					if (cursor.Area.ContainsColumn(column))
					{
						if (row <= cursor.Area.MinRow)
						{
							if (cursor.GetContinuesBeyondArea() ? insideHorizontal : edgeTop)
							{
								ApplyEdge(ref cursor, BordersIndex.EdgeTop);
							}
						}
						else if (row <= cursor.Area.MaxRow && insideHorizontal)
						{
							ApplyEdge(ref cursor, BordersIndex.EdgeTop);
						}
						if (row >= cursor.Area.MaxRow)
						{
							if (cursor.GetContinuesBeyondArea() ? insideHorizontal : edgeBottom)
							{
								ApplyEdge(ref cursor, BordersIndex.EdgeBottom);
							}
						}
						else if (row >= cursor.Area.MinRow && insideHorizontal)
						{
							ApplyEdge(ref cursor, BordersIndex.EdgeBottom);
						}
					}
					if (cursor.Area.Contains(row, column))
					{
						if (diagonalDown)
						{
							ApplyEdge(ref cursor, BordersIndex.DiagonalDown);
						}
						if (diagonalUp)
						{
							ApplyEdge(ref cursor, BordersIndex.DiagonalUp);
						}
					}
					cursor.MoveNext();
				}
				// OnChanged fires once, after the whole walk.
				range.OnChanged(RangeChangeKind.FormatAndBorders);
			}

			internal void Set(ColorSpec value)
			{
				color = value;
				colorSet = true;
			}

			internal void Set(LineStyle value)
			{
				lineStyle = value;
				lineStyleSet = true;
			}

			internal void Set(ColorSchemeIndex value)
			{
				themeColor = value;
				// Both the theme color and the tint also set colorSet, so UpdateEdge takes its
				// color branch for them.
				colorSet = (themeColorSet = true);
			}

			internal void Set(short value)
			{
				tint = value;
				colorSet = (tintSet = true);
			}

			internal void Set(BorderWeight value)
			{
				weight = value;
				weightSet = true;
			}

			private bool UpdateEdge()
			{
				// Changes the scratch edge for the one attribute that was set, and reports whether
				// the result differs from the line read. A theme color keeps the line's existing
				// tint, and a tint keeps its scheme index. An empty color removes the line, and a
				// color set on a None line makes it Thin; for example, red on an unset edge
				// becomes a thin red line. A style or weight is rebuilt from the other half of the
				// line. A visible line with an empty color gets ResetColor, and a None line is
				// cleared.
				var previous = edge;
				if (colorSet)
				{
					if (themeColorSet)
					{
						color = ColorSpec.FromTheme(themeColor, edge.LineColor.GetScaledTint());
					}
					else if (tintSet)
					{
						color = ColorSpec.FromTheme(edge.LineColor.GetSchemeIndex(), tint);
					}
					edge.LineColor = color;
					if (color.IsEmpty())
					{
						edge.Style = BorderLineStyle.None;
					}
					else if (edge.Style == BorderLineStyle.None)
					{
						edge.Style = BorderLineStyle.Thin;
					}
				}
				else
				{
					if (lineStyleSet)
					{
						edge.Style = BorderLine.FromLineStyle(lineStyle, edge.Weight);
					}
					else
					{
						edge.Style = BorderLine.FromBorderWeight(weight, edge.LineStyle);
					}
					if (edge.Style != BorderLineStyle.None)
					{
						if (edge.LineColor.IsEmpty())
						{
							edge.ResetColor();
						}
					}
					else
					{
						edge.Clear();
					}
				}
				return !previous.IsSameAs(ref edge);
			}

			private void ApplyEdge(ref CellCursor cursor, BordersIndex index)
			{
				// Reads the current cell's line at this index. An editable copy is made only when
				// UpdateEdge reports a change, so cells that stay the same are never copied. The
				// copy is cached on the cursor until it moves on.
				edge = cursor.GetCurrentCell().Borders()[index];
				if (UpdateEdge())
				{
					CellFormat cell = cursor.GetEditableCell();
					cell.SetBorder(index, edge);
					cell.SetApplyBorder(true);
				}
			}
		}

		/// <summary>
		/// Walks the targets of a font edit. When a whole cell is the owner, or a character range
		/// starts at 0, the cell cursor runs first over cell formats. After that, if source is set,
		/// the stored cells of the range are scanned and a FontRunEditor is opened on each cell
		/// TryLoadTextCell accepts. As in CellCursor, column holds the row and row holds the
		/// column.
		/// </summary>
		private struct RangeEnumerator2
		{
			private CellFormatAccess.CharacterRange.FontRunEditor textRunReader;

			private bool usesCellCursor;

			private CellCursor cellCursor;

			private CellFormatAccess source;

			private int column;

			private int row;

			private int areaIndex;

			private GridRect currentArea;

			internal RangeEnumerator2(CellFormatAccess.CharactersFont font)
			{
				RangeBase owner = font.GetOwner();
				var access = owner as CellFormatAccess;
				var characters = owner as CellFormatAccess.CharacterRange;
				source = access;
				CellRange range = owner.GetRange();
				// The range is checked for AllowFormatCells before the walk begins. The cursor is
				// made with allCells false, so runs are not split at boundary rows.
				range.PrepareChange(false, false, false, true, SheetProtectionFlags.AllowFormatCells);
				usesCellCursor = false;
				cellCursor = default(CellCursor);
				textRunReader = default(CellFormatAccess.CharacterRange.FontRunEditor);
				currentArea = default(GridRect);
				column = (row = (areaIndex = 0));
				// A character range that does not start at 0 skips the cell cursor and edits only
				// its own runs.
				if (access != null || characters.GetStart() == 0)
				{
					usesCellCursor = true;
					cellCursor = new CellCursor(range, false);
				}
				if (characters != null)
				{
					textRunReader = new CellFormatAccess.CharacterRange.FontRunEditor(characters);
				}
			}

			internal FontRecord GetFont()
			{
				if (usesCellCursor)
				{
					return cellCursor.GetCurrentCell().Font();
				}
				return textRunReader.GetCurrentFont();
			}

			internal bool HasOwnFont()
			{
				// Outside the cell phase, every run counts as having its own font.
				if (!usesCellCursor)
				{
					return true;
				}
				return cellCursor.GetCurrentCell().ApplyFont();
			}

			internal FontRecord GetEditableFont()
			{
				if (!usesCellCursor)
				{
					return textRunReader.BeginEdit();
				}
				return cellCursor.GetEditableFont();
			}

			internal void MarkChanged()
			{
				// In the cell phase, the pending cell copy is flagged as applying its font. The
				// trailing-font call runs only for a character range (source null) that has a
				// pending font. Outside the cell phase, the run edit is committed.
				if (usesCellCursor)
				{
					if (cellCursor.GetCellCache() != null)
					{
						cellCursor.GetCellCache().SetApplyFont(true);
					}
					if (source == null && cellCursor.GetFormatCache() != null)
					{
						textRunReader.AddTrailingFont(cellCursor.GetCurrentCell().Font());
					}
				}
				else
				{
					textRunReader.ApplyEditedFont();
				}
			}

			internal void MoveNext()
			{
				// The cell cursor is stepped first. When it ends, the walk switches to text runs
				// and resets to the first area with column one row above its start, so the
				// ++column pre-increment begins at MinRow.
				if (usesCellCursor)
				{
					cellCursor.MoveNext();
					if (cellCursor.GetCurrentCell() != null)
					{
						return;
					}
					usesCellCursor = false;
					if (source != null)
					{
						areaIndex = 0;
						currentArea = source.GetRange().area;
						column = currentArea.MinRow - 1;
						row = currentArea.MinColumn;
					}
				}
				if (source != null)
				{
					// When the current run reader is exhausted, rows are scanned down the current
					// column, then the walk moves to the next column and the next area. It returns
					// with no current font once the areas run out.
					textRunReader.MoveNext();
					if (textRunReader.GetCurrentFont() != null)
					{
						return;
					}
					while (true)
					{
						Worksheet sheet = source.GetRange().worksheet;
						if (row < sheet.ckf.Length)
						{
							// The scan stops at the smaller of the area's last row and
							// GetRowLimit() - 1 for that column.
							int last = Math.Min(currentArea.MaxRow, sheet.ckf[row].GetRowLimit() - 1);
							while (++column <= last)
							{
								if (TryLoadTextCell())
								{
									return;
								}
							}
						}
						else
						{
							// A column index past sheet.ckf has nothing to scan, so row jumps to
							// the area's last column and the increment below moves on to the next
							// area.
							row = currentArea.MaxColumn;
						}
						if (++row > currentArea.MaxColumn)
						{
							areaIndex++;
							GridRect[] areas = source.GetRange().GetAreas();
							// Null areas means a single-area range, so the walk ends after area 0.
							if (areas == null || areaIndex == areas.Length)
							{
								return;
							}
							currentArea = areas[areaIndex];
							row = currentArea.MinColumn;
						}
						column = currentArea.MinRow - 1;
					}
				}
				textRunReader.MoveNext();
			}

			internal bool TryLoadTextCell()
			{
				// Returns false when nothing is stored at the position or the record's HasFormulas
				// flag is false. Otherwise it opens a character range over the cell's full length,
				// starting at 0, and replaces the run reader.
				CellColumn.ItemRef item = default(CellColumn.ItemRef);
				Worksheet sheet = source.GetRange().worksheet;
				if (!((CellTable)sheet).TryGetItem(column, row, ref item))
				{
					return false;
				}
				int index = item.GetLocalIndex();
				if (!item.GetRecords()[index].HasFormulas)
				{
					return false;
				}
				CellRange cell = new CellRange(sheet, column, row);
				CellFormatAccess.CharacterRange characters = (CellFormatAccess.CharacterRange)cell.GetCharacters(0, item.GetLength());
				textRunReader = new CellFormatAccess.CharacterRange.FontRunEditor(characters);
				return true;
			}
		}

		private partial struct CellCursor
		{
			/// <summary>
			/// The area being walked; Apply reads it to test positions.
			/// </summary>
			internal GridRect Area;

			/// <summary>
			/// Set true by Apply and false by RangeEnumerator2; the splitting rules in MoveNext
			/// read it.
			/// </summary>
			private bool useAllCells;

			private int columnIndex;

			private int column;

			private WriteStep phase;

			/// <summary>
			/// Holds Area.SpansAllColumns, set in Start; continuesBeyondArea below holds
			/// Area.SpansAllRows.
			/// </summary>
			private bool rowOnEdge;

			private bool continuesBeyondArea;

			/// <summary>
			/// Records whether the current column wrote anything, which decides whether runs of
			/// identical unstored columns may be skipped.
			/// </summary>
			private bool hasWritten;

			/// <summary>
			/// Pending editable copies are created on demand and folded in and cleared by MoveNext.
			/// </summary>
			private FontRecord formatCache;

			private CellFormat cellCache;

			private readonly CellRange owner;

			private AreaEnumerator rowEnumerator;

			private readonly int rowCount;

			private CellFormat currentCell;

			private readonly CellFormat.CellFormatCollection cellFactory;

			internal CellCursor(CellRange range, bool allCells)
			{
				// Every field is assigned before Start, which loads the first area so
				// GetCurrentCell is valid right after construction; for an empty range it is null
				// at once.
				rowEnumerator = new AreaEnumerator(range);
				owner = range;
				rowCount = range.GetAreaCount();
				useAllCells = allCells;
				columnIndex = (column = 0);
				rowOnEdge = (continuesBeyondArea = false);
				hasWritten = false;
				phase = WriteStep.Cells;
				Area = default(GridRect);
				formatCache = null;
				cellCache = null;
				currentCell = null;
				cellFactory = range.worksheet.ckd.GetCellFormats();
				Start();
			}

			internal bool GetUseAllCells()
			{
				return useAllCells;
			}

			internal int GetColumnIndex()
			{
				return columnIndex;
			}

			internal int GetColumn()
			{
				return column;
			}

			internal WriteStep GetPhase()
			{
				return phase;
			}

			internal bool GetContinuesBeyondArea()
			{
				return continuesBeyondArea;
			}

			internal bool GetRowOnEdge()
			{
				return rowOnEdge;
			}

			internal CellFormat GetCellCache()
			{
				return cellCache;
			}

			internal FontRecord GetFormatCache()
			{
				return formatCache;
			}

			internal Worksheet GetWorksheet()
			{
				return owner.worksheet;
			}

			internal CellFormat GetCurrentCell()
			{
				return currentCell;
			}

			internal void ApplyRowFormat()
			{
				// Runs only for areas that span all columns but not all rows. A column with its
				// own block entry at this row is left alone. Otherwise, a row format that differs
				// from the current cell forces an editable copy, so the next MoveNext treats the
				// cell as pending.
				if (!GetRowOnEdge() || GetContinuesBeyondArea())
				{
					return;
				}
				if (GetColumnIndex() < GetWorksheet().cellBlocks.Length)
				{
					CellFormat blockFormat = GetWorksheet().cellBlocks[GetColumnIndex()].Get(GetColumn());
					if (blockFormat != null)
					{
						return;
					}
				}
				CellFormat rowFormat = GetWorksheet().ckd.rowFormats.Get(GetColumn());
				if (rowFormat != null && rowFormat != currentCell)
				{
					GetEditableCell();
				}
			}

			internal FontRecord GetEditableFont()
			{
				// Repeated calls return the same copy until MoveNext folds it into the cell
				// format.
				if (formatCache != null)
				{
					return formatCache;
				}
				return formatCache = owner.worksheet.ckd.GetFonts().CreateCopy(currentCell.Font());
			}

			internal CellFormat GetEditableCell()
			{
				if (cellCache != null)
				{
					return cellCache;
				}
				return cellCache = cellFactory.CreateCopy(currentCell);
			}

			internal void LoadCurrentCell()
			{
				// Lookup for the row phase. It takes the stored entry for the row from
				// cellFormats. If there is none, areas not spanning all rows fall back to
				// columnStyles.Get(16383), and others move column forward to the next stored
				// entry; if no entry exists, currentCell stays null and the callers switch to the
				// cell phase.
				Worksheet sheet = owner.worksheet;
				currentCell = sheet.cellFormats.Get(column);
				if (currentCell != null)
				{
					return;
				}
				if (!continuesBeyondArea)
				{
					currentCell = sheet.columnStyles.Get(16383);
					return;
				}
				if (sheet.cellFormats.MoveNext(ref column))
				{
					currentCell = sheet.cellFormats.Get(column);
				}
			}

			/// <summary>
			/// Writes the edited copy of the current cell back (interned), then advances. Here
			/// columnIndex is the column and column the row (as in Apply). A run of cells sharing
			/// one format is written in one step; at the end of an area the next area starts.
			/// </summary>
			internal void MoveNext()
			{
				Worksheet sheet = owner.worksheet;
				// A font edit is merged into the cell format before the write and is then
				// dropped, so each font is applied only once.
				if (formatCache != null)
				{
					GetEditableCell().SetFont(sheet.ckd.GetFonts().Intern(formatCache));
					cellCache.SetApplyFont(true);
					formatCache = null;
				}
				// A cell format is passed through the pool before it is stored.
				if (cellCache != null)
				{
					// Interning comes first because the checks below compare with ReferenceEquals;
					// an equal but separate copy would never match its base.
					cellCache = cellFactory.Intern(cellCache);
				}
				int last;
				switch (phase)
				{
					case WriteStep.Cells:
					{
						int first, end;
						CellFormat baseFormat;
						CellFormat blockFormat = null;
						sheet.cellFormats.TryGetRun(column, out first, out end, out baseFormat);
						// The run written in one step is the narrowest of the row-format run, the
						// cell block's own run and the area-cell run, so one format applies over
						// the whole span.
						last = System.Math.Min(end, Area.MaxRow);
						if (columnIndex < sheet.cellBlocks.Length)
						{
							sheet.cellBlocks[columnIndex].TryGetRun(column, out first, out end, out blockFormat);
							if (end < last)
							{
								last = end;
							}
						}
						if (rowOnEdge)
						{
							sheet.ckd.rowFormats.TryGetRun(column, out first, out end, out baseFormat);
							if (end < last)
							{
								last = end;
							}
						}
						// Without a row-format entry, the column style is the base format a cell
						// would inherit.
						if (baseFormat == null)
						{
							baseFormat = sheet.columnStyles.Get(columnIndex);
						}
						// While this flag is set, a run of several rows is cut so that the first
						// row is written alone and the run stops one row before the last row. For
						// example, with bounds 2..10, a run 2..8 becomes 2..2 and a run 5..10
						// becomes 5..9.
						if (useAllCells && last > column)
						{
							if (column <= Area.MinRow)
							{
								last = column;
							}
							else if (last >= Area.MaxRow)
							{
								last = System.Math.Max(column, Area.MaxRow - 1);
							}
						}
						// A pending format is only written when it differs from the underlying
						// base format. If it equals the base and the block holds its own entry,
						// that entry is cleared instead, so the cell falls back to the base.
						if (cellCache != null)
						{
							if (!ReferenceEquals(cellCache, baseFormat))
							{
								sheet.EnsureColumn(columnIndex);
								sheet.cellBlocks[columnIndex].SetRange(column, last, cellCache);
								sheet.PromoteTrailingFormat(ref sheet.cellBlocks[columnIndex], columnIndex);
								hasWritten = true;
							}
							else if (blockFormat != null)
							{
								sheet.cellBlocks[columnIndex].ClearRange(column, last);
								hasWritten = true;
							}
							cellCache = null;
						}
						else if (ReferenceEquals(blockFormat, baseFormat))
						{
							// No edit is pending, but the block entry is the very object the cell
							// would inherit, so it is removed as redundant.
							sheet.cellBlocks[columnIndex].ClearRange(column, last);
							hasWritten = true;
						}
						column = last + 1;
						// Past the last row of the area the walk moves to the next column;
						// otherwise it goes on down the same column from the row after the run.
						if (column <= Area.MaxRow)
						{
							currentCell = sheet.GetFormat(column, columnIndex);
							ApplyRowFormat();
							return;
						}
						columnIndex++;
						if (columnIndex <= Area.MaxColumn)
						{
							bool pastEnd = false;
							// If nothing was written in the previous column, that column lies
							// beyond the stored blocks, and it shares its column style with this
							// one, the whole run of identical columns is skipped in one step.
							if (!hasWritten && columnIndex - 1 >= sheet.cellBlocks.Length && ReferenceEquals(sheet.columnStyles.Get(columnIndex - 1), sheet.columnStyles.Get(columnIndex)))
							{
								int next = sheet.columnStyles.NextChange(columnIndex);
								if (useAllCells)
								{
									// While this flag is set, a skipped run is cut short so that
									// the first column, and the column before the last, are still
									// visited one at a time.
									if (columnIndex <= Area.MinColumn + 1)
									{
										next = columnIndex;
									}
									else if (next >= Area.MaxColumn - 1)
									{
										next = System.Math.Max(columnIndex, Area.MaxColumn - 1);
									}
								}
								// The jump may land past the last column of the area; pastEnd
								// then sends the cursor on to the next area.
								columnIndex = next;
								pastEnd = next > Area.MaxColumn;
							}
							if (!pastEnd)
							{
								hasWritten = false;
								column = Area.MinRow;
								currentCell = sheet.GetFormat(column, columnIndex);
								ApplyRowFormat();
								return;
							}
						}
						// Area-wide row formats gathered during this pass are folded back into the
						// row formats over the area's rows, and the scratch store is then cleared.
						if (rowOnEdge)
						{
							sheet.cellFormats.CopyRepeated(ref sheet.ckd.rowFormats, Area.MinRow, Area.MaxRow, Area.MinRow, Area.MaxRow);
							sheet.ckd.rowFormats.Reset();
						}
						Start();
						return;
					}
					case WriteStep.Rows:
						// The row-format phase steps over runs of rows that share one stored
						// format. A run ends one row before the index returned for the next
						// change.
						last = sheet.cellFormats.NextChange(column) - 1;
						if (useAllCells && last > column)
						{
							if (column <= Area.MinRow)
							{
								last = column;
							}
							else if (last >= Area.MaxRow)
							{
								last = System.Math.Max(column, Area.MaxRow - 1);
							}
						}
						if (cellCache == null)
						{
							cellCache = sheet.cellFormats.Get(column);
						}
						if (cellCache != null)
						{
							// The row format is only recorded in the area-cell store when the
							// column styles are not all that format.
							if (!sheet.HasUniformColumnStyle(cellCache))
							{
								sheet.ckd.rowFormats.SetRange(column, last, cellCache);
							}
							cellCache = null;
						}
						column = last + 1;
						if (column <= Area.MaxRow)
						{
							LoadCurrentCell();
							if (currentCell != null)
							{
								return;
							}
						}
						// Once the rows are done, the cell phase starts at the first row of the
						// area's current column.
						phase = WriteStep.Cells;
						column = Area.MinRow;
						currentCell = sheet.GetFormat(column, columnIndex);
						ApplyRowFormat();
						return;
					case WriteStep.Columns:
						// The column run is capped at the area's last column, so later areas never
						// get formats written to columns outside this area.
						last = System.Math.Min(sheet.columnStyles.NextChange(columnIndex) - 1, Area.MaxColumn);
						if (useAllCells && last > columnIndex)
						{
							if (columnIndex <= Area.MinColumn)
							{
								last = columnIndex;
							}
							else if (last >= Area.MaxColumn)
							{
								last = System.Math.Max(columnIndex, Area.MaxColumn - 1);
							}
						}
						if (cellCache != null)
						{
							sheet.columnStyles.SetRange(columnIndex, last, cellCache);
							cellCache = null;
						}
						columnIndex = last + 1;
						if (columnIndex <= Area.MaxColumn)
						{
							currentCell = sheet.columnStyles.Get(columnIndex);
							return;
						}
						// After the columns, the cursor goes back to the first column of the area
						// and on to the row-format phase, or straight to the cell phase when the
						// area does not span all columns.
						columnIndex = Area.MinColumn;
						if (rowOnEdge)
						{
							phase = WriteStep.Rows;
							LoadCurrentCell();
							if (currentCell != null)
							{
								return;
							}
						}
						phase = WriteStep.Cells;
						// Here column still holds Area.MinRow, set by Start, since the column
						// phase never changes it.
						currentCell = sheet.GetFormat(column, columnIndex);
						return;
					// Sheet phase: the sheet-wide format is written once, and then the column
					// phase begins.
					default:
						// Sheet phase: the sheet-wide default is written once, and the column
						// phase then begins at the area's first column.
						if (cellCache != null)
						{
							sheet.columnStyles.SetDefault(cellCache);
							cellCache = null;
						}
						phase = WriteStep.Columns;
						currentCell = owner.worksheet.columnStyles.Get(columnIndex);
						return;
				}
			}

			/// <summary>
			/// Takes the next area's bounds and picks the starting phase; called first by the
			/// constructor. Areas spanning all rows start at the sheet phase when they also span
			/// all columns, and at the column-style phase otherwise; other areas try the
			/// row-format phase first, then the cell phase. When no area is left, currentCell is
			/// null, which marks the end.
			/// </summary>
			private void Start()
			{
				if (rowEnumerator.NextArea(out Area))
				{
					rowOnEdge = Area.SpansAllColumns;
					continuesBeyondArea = Area.SpansAllRows;
					column = Area.MinRow;
					columnIndex = Area.MinColumn;
					if (continuesBeyondArea)
					{
						if (rowOnEdge)
						{
							phase = WriteStep.Sheet;
							currentCell = owner.worksheet.columnStyles.GetDefault();
							return;
						}
						phase = WriteStep.Columns;
						currentCell = owner.worksheet.columnStyles.Get(columnIndex);
						return;
					}
					if (rowOnEdge)
					{
						phase = WriteStep.Rows;
						LoadCurrentCell();
						if (currentCell != null)
						{
							return;
						}
					}
					phase = WriteStep.Cells;
					currentCell = owner.worksheet.GetFormat(column, columnIndex);
					ApplyRowFormat();
					return;
				}
				currentCell = null;
			}

			/// <summary>
			/// The order follows the walk: the sheet format, then column styles, then row
			/// formats, then single cells.
			/// </summary>
			internal enum WriteStep
			{
				Sheet,
				Columns,
				Rows,
				Cells
			}
		}
	}
}
