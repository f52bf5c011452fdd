/*
 * Lays out, paints and hit-tests the sheet tabs of a tab strip and the arrow buttons that scroll
 * them. DrawTab records a tab's sheet, picks a text colour and stores a four-point outline whose
 * sloped sides come from the metrics' slant. Paint later fills that outline and draws the text.
 * TabItemList holds the tabs, supplies glyphs to their shared text layout, and reflows, searches
 * and repaints them; its searches scan from the last item down. ScrollArrow builds a triangle,
 * plus a bar for First and Last, and asks the strip to scroll and invalidate when pressed.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract partial class TabStrip : UIElement.ObjectBase
{
	internal partial class TabItem : TextCell
	{
		internal TabItem(TabStrip.TabItem.TabItemList list)
		{
			owner = list;
			points = new IntPoint[4];
		}

		internal int MeasureWidth(MeasureContext measureContext)
		{
			// The result is the step to the next tab, not the drawn width. With width 60, indent 0
			// and slant 4, it is 60 + 0 - round(5.0) = 55.
			return GetWidth() + (int)Style().GetIndent() - (int)Math.Round(GetMetrics().GetSlant(measureContext) * 1.25);
		}

		[SpecialName]
		internal IntPoint[] GetPoints()
		{
			return points;
		}

		[SpecialName]
		internal TabStrip GetOwner()
		{
			// The owning strip is reached through the list's metrics rather than stored on the
			// tab.
			return GetMetrics().GetTabStrip();
		}

		[SpecialName]
		internal TabStrip.TabMetrics GetMetrics()
		{
			return owner.GetHost();
		}

		[SpecialName]
		internal override UIElementType GetKind()
		{
			return UIElementType.Tab;
		}

		[SpecialName]
		internal SheetView GetSheet()
		{
			return sheet;
		}

		internal bool HitTest(MeasureContext measureContext, int x, int y)
		{
			return GetOwner().HitTestTab(this, measureContext, x, y);
		}

		internal bool IsOnSheet(SpreadsheetGear.ISheet worksheet)
		{
			// Sheets are matched by worksheet Index alone.
			return GetSheet().GetWorksheet().Index == worksheet.Index;
		}

		internal int DrawTab(RenderContext context, TextLayout layout, SheetView sheetView, string text, double size, int x, int y, int height)
		{
			// This must be set before Paint, GetSheet or IsOnSheet is used, because they read it.
			sheet = sheetView;
			// Here the light-theme flag records selection. Paint then gives a selected tab the
			// ControlDark fill and the selected-tab pen, and the default window text stays.
			SetIsLightTheme(sheetView.IsSelected());
			SetCanScroll(false);
			SetCanDuplicate(false);
			SpreadsheetGear.ITab sheetTab = sheetView.GetTab();
			SpreadsheetGear.Color windowText = SpreadsheetGear.SystemColors.WindowText;
			// An unselected tab whose ColorIndex is not -2 gets black or white text to contrast
			// with its colour.
			if (!IsLightTheme() && sheetTab.ColorIndex != -2)
			{
				SpreadsheetGear.Color tabColor = sheetTab.Color;
				// The channel sum decides the text colour. For example, (200, 200, 0) sums to 400
				// and gives black text, while (100, 100, 100) sums to 300 and gives white.
				if (tabColor.R + tabColor.G + tabColor.B > 384)
				{
					windowText = SpreadsheetGear.Colors.Black;
				}
				else
				{
					windowText = SpreadsheetGear.Colors.White;
				}
			}
			SetPageInfo(text, size, UIDirection.UIVert, windowText);
			SetFont(sheetView.GetFont());
			int slant = GetMetrics().GetSlant(context.GetMeasureContext());
			int slants = slant * 2;
			RenderIfVisible(context, layout);
			// The drawn width is the text width plus one slant on each side.
			int width = (int)TextWidth() + slants;
			// The outline spans x to x + width at y and is inset by the slant at y + height. With
			// x 10, width 60 and slant 4, its x values are 10, 14, 66 and 70.
			points[0].SetX(x);
			points[0].SetY(y);
			points[1].SetX(x + slant);
			points[1].SetY(y + height);
			points[2].SetX(x + width - slant);
			points[2].SetY(y + height);
			points[3].SetX(x + width);
			points[3].SetY(y);
			Layout(x, y, width, height - 1);
			return MeasureWidth(context.GetMeasureContext());
		}

		internal override void Paint(RenderContext context, TextLayout layout)
		{
			BrushHandle fill;
			PenHandle outline;

			if (IsLightTheme())
			{
				fill = context.GetSystemBrush(SystemBrushKind.ControlDark);
				outline = context.GetPen(PenKind.SelectedTab);
			}
			else
			{
				SpreadsheetGear.ITab sheetTab = GetSheet().GetTab();
				// A ColorIndex of -2 uses the system Control brush instead of the tab colour.
				if (sheetTab.ColorIndex == -2)
				{
					fill = context.GetSystemBrush(SystemBrushKind.Control);
				}
				else
				{
					fill = context.GetBrush(sheetTab.Color, false);
				}
				outline = context.GetPen(PenKind.Tab);
			}
			base.DrawShape(context, fill, outline);
			// The shape is always drawn, and the text only when the context draws text.
			if (context.DrawsText())
			{
				base.RenderCell(context, layout);
			}
		}

		internal void ShiftBy(int offset)
		{
			// The outline points and the left edge move together, so painting and hit testing stay
			// in line.
			for (int i = 0; i < points.Length; i++)
			{
				points[i].SetX(points[i].GetX() + offset);
			}
			SetLeft(GetLeft() + offset);
		}

		internal partial class TabItemList : UIElement.UIList<TabStrip.TabItem>, ITextSource
		{
			internal TabItemList(TabStrip.TabMetrics host)
			{
				metrics = host;
				paintState = new TextLayout();
				glyphs.Initialize();
			}

			[SpecialName]
			internal TabStrip.TabMetrics GetHost()
			{
				return metrics;
			}

			[SpecialName]
			internal TextLayout GetPaintState()
			{
				return paintState;
			}

			internal override UIElement CreateUIElement()
			{
				return new TabStrip.TabItem(this);
			}

			internal bool HasHit(int x, int y)
			{
				// This tests each tab's bounds with Contains, whereas FindAt uses the strip's
				// shape-aware HitTestTab.
				for (int i = 0; i < Count; i++)
				{
					if (this[i].Contains(x, y))
					{
						return true;
					}
				}
				return false;
			}

			internal void Reflow(MeasureContext measureContext, int left, bool dropLast)
			{
				// This drops the last tab, reverses the order, then places the tabs end to end
				// from left using MeasureWidth. With left 0 and steps 55 and 40, the tabs go to 0
				// and 55.
				if (dropLast)
				{
					SetCount(Count - 1);
				}
				Reverse();
				for (int i = 0; i < Count; i++)
				{
					TabStrip.TabItem tab = this[i];
					tab.ShiftBy(left - tab.GetLeft());
					left += tab.MeasureWidth(measureContext);
				}
			}

			internal TabStrip.TabItem FindAt(MeasureContext measureContext, int x, int y)
			{
				int i = Count;
				// Scanning downward returns the highest-index match, or null if none matches.
				while (i-- > 0)
				{
					TabStrip.TabItem tab = this[i];
					if (tab.HitTest(measureContext, x, y))
					{
						return tab;
					}
				}
				return null;
			}

			internal TabStrip.TabItem FindBySheet(SpreadsheetGear.ISheet worksheet)
			{
				int i = Count;
				while (i-- > 0)
				{
					TabStrip.TabItem tab = this[i];
					if (tab.IsOnSheet(worksheet))
					{
						return tab;
					}
				}
				return null;
			}

			internal void RepaintMatching(RenderContext context, bool selected)
			{
				int i = Count;
				while (i-- > 0)
				{
					TabStrip.TabItem tab = this[i];
					// Only tabs whose light-theme flag equals selected have their text redrawn,
					// using the shared paint state.
					if (tab.IsLightTheme() == selected)
					{
						tab.RenderCell(context, GetPaintState());
					}
				}
			}

			internal override void Reset(int capacity)
			{
				// Clearing the glyphs and reattaching the shared layout to this list lets text be
				// laid out again from an empty store.
				base.Reset(capacity);
				glyphs.Clear();
				paintState.SetSource(this);
			}

			[SpecialName]
			bool ITextSource.IsSimple()
			{
				return false;
			}

			int ITextSource.AppendGlyph(ref Glyph glyph, int index, int pass)
			{
				glyphs.Add(glyph);
				// Each glyph is stored. Pass 0 returns its new index, so with 3 stored it returns
				// 3, and other passes echo the caller's index.
				if (pass != 0)
				{
					return index;
				}
				return glyphs.Count() - 1;
			}

			void ITextSource.GetGlyph(int index, out Glyph glyph)
			{
				glyph = glyphs.Get(index);
			}

			void ITextSource.GetCluster(int index, out int cluster, out double advance)
			{
				Glyph[] items = glyphs.GetItems();
				cluster = items[index].Cluster;
				advance = items[index].Advance;
			}

			void ITextSource.GetGlyphIndex(int index, out ushort glyphIndex, out double advance)
			{
				Glyph[] items = glyphs.GetItems();
				glyphIndex = items[index].GlyphIndex;
				advance = items[index].Advance;
			}

			void ITextSource.GetAdvance(int index, out double advance, out bool isLineBreak)
			{
				Glyph[] items = glyphs.GetItems();
				advance = items[index].Advance;
				isLineBreak = items[index].IsLineBreak();
			}

			/// <summary>
			/// No range tracking or substitution is provided here; Substitute always returns -1.
			/// </summary>
			void ITextSource.SetRange(int start, int length)
			{
			}

			int ITextSource.Substitute(ref int start, ref int end, Glyph[] source, int offset, int count, ref int position, int flags, int limit)
			{
				return -1;
			}
		}
	}

	internal partial class ScrollArrow : UIScrollThumb
	{
		internal ScrollArrow(TabStrip.ScrollHost scrollHost, ScrollType scrollType)
		{
			host = scrollHost;
			arrowPoints = new IntPoint[3];
			direction = scrollType;
		}

		[SpecialName]
		internal bool IsHostActive()
		{
			return host.IsEnabled();
		}

		[SpecialName]
		internal bool IsPrimaryDirection()
		{
			// First is primary only, Next is secondary only, Last is both, and other values are
			// neither.
			return direction == ScrollType.First || direction == ScrollType.Last;
		}

		[SpecialName]
		internal bool IsSecondaryDirection()
		{
			return direction == ScrollType.Next || direction == ScrollType.Last;
		}

		[SpecialName]
		internal IntPoint[] GetArrowPoints()
		{
			return arrowPoints;
		}

		[SpecialName]
		internal LinePath GetPolyline()
		{
			return polyline;
		}

		[SpecialName]
		internal ScrollType GetDirection()
		{
			return direction;
		}

		[SpecialName]
		internal override UIElementType GetKind()
		{
			return UIElementType.ScrollArrow;
		}

		internal bool TryHit(int x, int y)
		{
			// This returns true only when the pointer's inside/outside state changes the arrow's
			// active state.
			return SetActive(Contains(x, y));
		}

		internal void Draw(RenderContext context)
		{
			Render(context, ShapeStyle.Filled);
		}

		internal bool SetActive(bool active)
		{
			// A change in state clears the pressed mark and repaints the arrow's bounds at once.
			if (IsLightTheme() != active)
			{
				SetIsLightTheme(active);
				SetSelect(false);
				host.GetTabStrip().Invalidate(GetBounds(), RefreshMode.Immediately);
				return true;
			}
			return false;
		}

		internal bool TryActivate(int x, int y)
		{
			// Any press inside returns true. A successful scroll supplies the strip's dirty
			// region, and the first press also repaints the arrow's own bounds.
			if (Contains(x, y))
			{
				헹 dirty = IntRect.Empty;
				TabStrip tabStrip = host.GetTabStrip();
				if (tabStrip.GetScroller().Scroll(IsSecondaryDirection(), IsPrimaryDirection(), RefreshMode.None))
				{
					dirty = tabStrip.GetDirtyRegion();
				}
				if (!IsSelect())
				{
					SetSelect(true);
					if (dirty.뽔())
					{
						dirty = GetBounds();
					}
				}
				if (!dirty.뽔())
				{
					tabStrip.Invalidate(dirty, RefreshMode.Immediately);
				}
				return true;
			}
			return false;
		}

		internal override void Layout(int x, int y, int width, int height)
		{
			base.Layout(x, y, width, height);
			// The arrow half-height is a quarter of the width, at least 2. For x 0, y 0 and a 16
			// by 16 box, size is 4 and margin 6, giving tip 6, back 10, middle 8, top 4 and bottom
			// 12.
			int size = Math.Max(2, width * 25 / 100);
			int margin = (width - size) / 2;
			int tip = x + margin;
			int back = tip + size;
			int middle = y + height / 2;
			int top = middle - size;
			int bottom = middle + size;
			// Secondary arrows swap tip and back, so with the same numbers the tip sits at x 10
			// and points right.
			if (IsSecondaryDirection())
			{
				int swap = tip;
				tip = back;
				back = swap;
			}
			arrowPoints[0].SetX(tip);
			arrowPoints[0].SetY(middle);
			arrowPoints[1].SetX(back);
			arrowPoints[1].SetY(top);
			arrowPoints[2].SetX(back);
			arrowPoints[2].SetY(bottom);
			if (IsPrimaryDirection())
			{
				// The bar runs one pixel inside the triangle's height, beside the tip. For First
				// with tip 6 it is at x 4, and for Last with tip 10 it is at x 11.
				int barX = (IsSecondaryDirection() ? (tip + 1) : (tip - 2));
				polyline.SetLine(barX, top + 1, barX, bottom - 1);
			}
		}
	}
}
