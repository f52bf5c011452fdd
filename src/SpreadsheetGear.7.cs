internal partial class RowSurface : 阷.ObjectBase.ChartElementBase
{
/// <summary>
/// Returns the primary store, which holds the row's own cell layouts. EnsureCellStore replaces it
/// whenever its kind no longer matches the render mode.
/// </summary>
[System.Runtime.CompilerServices.SpecialName] internal ICellStore Primary()
{
return rcb;
}

/// <summary>
/// Returns the overflow store, which holds layouts of cells outside this row's column span whose
/// text reaches into it. It stays null until LayoutOverflow finds a visible one.
/// </summary>
[System.Runtime.CompilerServices.SpecialName] internal ICellStore Overflow()
{
return rcc;
}

[System.Runtime.CompilerServices.SpecialName] internal int EndColumn()
{
return rcg;
}

[System.Runtime.CompilerServices.SpecialName] internal int StartColumn()
{
return rcf;
}

[System.Runtime.CompilerServices.SpecialName] internal int RowIndex()
{
return rce;
}

[System.Runtime.CompilerServices.SpecialName] internal override 蚒 ElementKind()
{
return 蚒.Row;
}

internal override void 萣()
{
base.萣();
this.茘();
}

/// <summary>
/// Reset(0) empties each store but keeps the store objects for reuse. Both stores are null-checked
/// because the overflow store is created lazily and the primary store only exists after
/// EnsureCellStore.
/// </summary>
internal override void 茘()
{
if (rcb != null)
{
rcb.Reset(0);
}
if (rcc != null)
{
rcc.Reset(0);
}
}

/// <summary>
/// Each time the primary store is replaced, the overflow store is dropped too, so both stores stay
/// the same kind. If the kind already matches, both stores are kept as they are.
/// </summary>
internal void EnsureCellStore(bool richText)
{
if (richText)
{
if (!(rcb is ꞙ.RichCellStore))
{
rcb = new ꞙ.RichCellStore();
rcc = null;
}
}
else if (!(rcb is CellLayout.CellLayoutList))
{
rcb = new CellLayout.CellLayoutList();
rcc = null;
}
}

/// <summary>
/// The context calls run before the store is chosen, and rcd is cleared so NeedsRecalc starts
/// false. The primary store is then bound to the view, and its column range goes to view.qvu
/// together with endColumn.
/// </summary>
internal void Attach(꿱 view, int row, int startColumn, int endColumn)
{
RenderContext context = view.㐭();
this.葼(context);
bwl(context, false);
EnsureCellStore(context.IsCompact());
rce = row;
rcf = startColumn;
rcg = endColumn;
rcd = false;
rcb.bxf(view);
view.qvu(rcb.bxf(), rcb.Ⱞ(), endColumn);
}

/// <summary>
/// Overflow layouts are computed from the primary store's column extent before any elements are
/// removed. In non-compact mode the elements of both stores are recycled, and bwm closes the bwl
/// call made in Attach.
/// </summary>
internal void Detach(꿱 view)
{
RenderContext context = view.㐭();
rcb.ⴹ();
LayoutOverflowCells(view);
if (!context.IsCompact())
{
rcb.ⶒ().RemoveUIElements(context, 蘹.Recycle);
if (rcc != null)
{
rcc.ⶒ().RemoveUIElements(context, 蘹.Recycle);
}
}
bwm(context, false);
}

/// <summary>
/// Linear scan of the primary store comparing each entry's ⲇ() to index; an empty store gives
/// false.
/// </summary>
internal bool ContainsIndex(int index)
{
for (int i = 0; i < rcb.Ⳡ(); i++)
{
if (rcb.bxf(i).ⲇ() == index)
{
return true;
}
}
return false;
}

/// <summary>
/// Nothing is laid out when the view holds no value at (rce, column). ExtendAcrossSelection and
/// ApplyOverflow may widen the bounds copied from bounds; in compact mode the finished layout is
/// also handed to the rich store.
/// </summary>
internal void ApplyFormatting(꿱 view, SpreadsheetGear.IRange range, int column, ref 鄀 bounds)
{
SpreadsheetGear.Advanced.Cells.IValue value = view.qvo()[rce, column];
if (value != null)
{
CellLayout layout = rcb.bxf(view, column);
layout.SetPosition(rce, column);
layout.bys(bounds.ono(), bounds.onq(), bounds.ons(), bounds.onp());
layout.ApplyValueFormat(view, range, value);
ExtendAcrossSelection(view, layout);
layout.ApplyRangeFormat(view, range);
ApplyOverflow(view, layout);
if (view.㐭().IsCompact())
{
rcb.csy().qfk(view, layout, true);
}
}
}

/// <summary>
/// Offsets both stores; ShiftRows calls this with a vertical offset when it moves a surface to
/// another slot.
/// </summary>
internal override void 舍(int offsetX, int offsetY)
{
rcb.bxf(offsetX, offsetY);
if (rcc != null)
{
rcc.bxf(offsetX, offsetY);
}
}

/// <summary>
/// Empties the overflow store, then runs two passes: leftward from view.Ⳡ() against the primary
/// store's first column, and rightward from view.ⴹ() against its last column.
/// </summary>
private void LayoutOverflowCells(꿱 view)
{
if (rcc != null)
{
rcc.Reset(0);
}
LayoutOverflow(view, view.Ⳡ(), rcb.bxf(), -1);
LayoutOverflow(view, view.ⴹ(), rcb.Ⱞ(), 1);
}

/// <summary>
/// Does nothing unless view.qvb(), or when the start column equals boundary and qvc() is false.
/// Each step asks view.qvu for the next column in direction, builds a temporary layout for it, and
/// keeps a copy in the overflow store only when its text shows inside this row's span.
/// </summary>
private void LayoutOverflow(꿱 view, int column, int boundary, int direction)
{
if (!view.qvb())
{
return;
}
bool atBoundary = (column == boundary);
bool repeat = view.qvc();
if ((!atBoundary | repeat))
{
냼 sheet = view.qvk();
System.Int32 left = sheet.㨖();
System.Int32 right = sheet.㛵();
bool rich = view.㐭().IsCompact();
while (true)
{
System.Int32 next = view.qvu(rce, column, direction, atBoundary);
// view.qvu returning the same column means no further candidate, so the walk stops.
if (next == column)
{
break;
}
SpreadsheetGear.IRange cell = view.㓟()[rce, next];
SpreadsheetGear.Advanced.Cells.IValue value = view.qvo()[rce, next];
CellLayout layout = view.qvv();
// In non-rich mode, the next recycled overflow layout, if any, is passed to the new layout through
// bwk.
if ((!rich && rcc != null))
{
CellLayout recycled = rcc.ⶒ().Next();
if (recycled != null)
{
layout.bwk(recycled);
}
}
if (direction < 0)
{
layout.SetBorderDirty(true);
}
else
{
layout.SetShrinkBlocked(true);
}
layout.SetIndented(atBoundary);
layout.SetPosition(rce, next);
layout.ApplyValueFormat(view, cell, value);
if (layout.NeedsClip())
{
System.Int32 width = view.qvu(next);
layout.bys(0, StartColumn(), width, EndColumn());
ExtendAcrossSelection(view, layout);
layout.ApplyRangeFormat(view, cell);
ApplyOverflow(view, layout);
bool visible = false;
if (layout.Content())
{
// Left-side layouts are shifted by left - view.qvn() and count as visible when their right edge
// byq() passes left. Right-side layouts are moved by right + view.Ⱞ() - width and count as visible
// when their left edge is before right.
if (direction < 0)
{
layout.舍(left - view.qvn(), 0);
visible = (layout.byq() > left);
}
else
{
layout.舍(right + view.Ⱞ() - width, 0);
visible = (layout.bys() < right);
}
}
if (visible)
{
// The overflow store is created on first need, of the same kind as the current mode.
if (rcc == null)
{
RowSurface owner = this;
ICellStore created, store;
if (!rich)
{
created = new CellLayout.CellLayoutList();
store = created;
}
else
{
created = new ꞙ.RichCellStore();
store = created;
}
owner.rcc = store;
}
if (rich)
{
layout.osr(true);
ꞙ.RichCellStore richStore = rcc.csy();
richStore.qfk(view);
richStore.qfk(view, layout, false);
richStore.qfk();
}
else
{
// bwg is temporarily set to bwc() && bwd() while 椅 copies the layout, then restored.
CellLayout copy = rcc.ⶒ().Add();
bool saved = copy.bwf();
copy.bwg(copy.bwc() && copy.bwd());
copy.椅(layout);
copy.bwg(saved);
}
}
else if (layout.IsFormulaBound())
{
rcd = true;
}
}
if (!rich)
{
layout.荱();
}
// Without repeat, only one neighbour per direction is examined. With repeat, the walk continues
// from next and treats it as already at the boundary.
if (!repeat)
{
break;
}
column = next;
atBoundary = true;
}
}
}

/// <summary>
/// True only under view.qvb(), and then when qvc() holds or the view's edge columns differ from the
/// primary store's first or last column, which are the values LayoutOverflowCells compared against.
/// </summary>
private bool NeedsOverflowRefresh(꿱 view)
{
if (view.qvb())
{
if (view.qvc())
{
return true;
}
if (view.Ⳡ() != rcb.bxf())
{
return true;
}
if (view.ⴹ() != rcb.Ⱞ())
{
return true;
}
}
return false;
}

/// <summary>
/// For a layout with IsClipped2, the width is grown to cover the following same-alignment columns.
/// Example: bys 50, right 100, then two empty 30-wide columns → extendedRight 160, width 110. The
/// last covered column goes to view.qvf either way.
/// </summary>
private void ExtendAcrossSelection(꿱 view, CellLayout layout)
{
System.Int32 lastColumn;
if (layout.IsClipped2())
{
System.Int32 column = layout.IsTextFrame();
System.Int32 right = layout.byq();
System.Int32 extendedRight;
ExtendSameAlignment(view, column, right, ((閅)layout).㚜(), out lastColumn, out extendedRight);
if ((right != extendedRight))
{
layout.SetShrinkToFit(true);
layout.SetDirtyFormat(true);
layout.byr(extendedRight - layout.bys());
}
}
else
{
lastColumn = layout.IsTextFrame();
}
view.qvf(lastColumn);
}

/// <summary>
/// Only text wider than byr() is spread. Right alignment grows left, Left alignment grows right,
/// and centered text grows both ways from the middle. Fill, Justify and any other alignment keep
/// the bounds.
/// </summary>
private void ApplyOverflow(꿱 view, CellLayout layout)
{
if (!layout.TextWithoutTrailing())
{
return;
}
layout.ApplyHeight(view);
System.Int32 textWidth = (int)layout.㫈();
if ((textWidth <= layout.byr()))
{
return;
}
SpreadsheetGear.HAlign alignment = ((閅)layout).㚜();
switch (alignment)
{
default:
{
return;
}
case SpreadsheetGear.HAlign.Right:
{
layout.SetAutoSized(true);
bool ignoreValues = ((閅)layout).㗪();
System.Int32 column = layout.IsTextFrame();
System.Int32 left = layout.bys();
System.Int32 right = layout.byq();
// Example: right 200, textWidth 150 → target 50, so ExtendLeft absorbs columns until left is at
// most 50 or a column blocks.
System.Int32 target = (right - textWidth);
System.Int32 firstColumn;
System.Int32 newLeft;
ExtendLeft(view, column, left, target, ignoreValues, out firstColumn, out newLeft);
if ((left != newLeft))
{
layout.SetDirtyValue(true);
layout.bys(newLeft);
layout.byr(right - newLeft);
}
break;
}
case SpreadsheetGear.HAlign.Left:
{
layout.SetShrinkToFit(true);
bool ignoreValues = ((閅)layout).㗪();
System.Int32 column = layout.IsTextFrame();
System.Int32 left = layout.bys();
System.Int32 right = layout.byq();
System.Int32 target = (left + textWidth);
System.Int32 lastColumn;
System.Int32 newRight;
ExtendRight(view, column, right, target, ignoreValues, out lastColumn, out newRight);
if ((right != newRight))
{
layout.SetDirtyFormat(true);
layout.byr(newRight - left);
}
break;
}
case SpreadsheetGear.HAlign.Center:
case SpreadsheetGear.HAlign.CenterAcrossSelection:
{
layout.SetAutoSized(true);
layout.SetShrinkToFit(true);
bool ignoreValues = ((閅)layout).㗪();
System.Int32 column = layout.IsTextFrame();
System.Int32 left = layout.bys();
System.Int32 right = layout.byq();
// Example: left 100, right 200, textWidth 160 → middle 150, half 80, targets 70 and 230. Integer
// division drops an odd pixel.
System.Int32 middle = ((left + right) / 2);
System.Int32 half = (textWidth / 2);
System.Int32 leftTarget = (middle - half);
System.Int32 firstColumn;
System.Int32 newLeft;
ExtendLeft(view, column, left, leftTarget, ignoreValues, out firstColumn, out newLeft);
if ((left != newLeft))
{
layout.SetDirtyValue(true);
layout.SetIndex(middle);
layout.bys(newLeft);
layout.byr(right - newLeft);
}
System.Int32 rightTarget = (middle + half);
System.Int32 lastColumn;
System.Int32 newRight;
// The rightward pass starts from view.ず(), and the width is taken from bys() because the left pass
// may have moved it.
ExtendRight(view, view.ず(), right, rightTarget, ignoreValues, out lastColumn, out newRight);
if ((right != newRight))
{
layout.SetDirtyFormat(true);
layout.SetIndex(middle);
layout.byr(newRight - layout.bys());
}
break;
}
case SpreadsheetGear.HAlign.Fill:
case SpreadsheetGear.HAlign.Justify:
{
break;
}
}
}

/// <summary>
/// The right edge ont() of each group over rcf..rcg is compared with the sheet's 㛵(). The primary
/// group is checked only when it is non-null and Ⳡ() holds.
/// </summary>
private bool ExtendsBeyondView(꿱 view)
{
System.Int32 right = view.qvk().㛵();
CellGroup group = rcb.ⲇ();
if (group != null && group.Ⳡ())
{
if ((group.ⲇ(rcf, rcg).ont() > right))
{
return true;
}
}
if (rcc != null)
{
System.Int32 i;
for (i = 0; i < rcc.Ⳡ(); i++)
{
CellGroup overflowGroup = rcc.bxf(i);
if (overflowGroup.Ⳡ())
{
if ((overflowGroup.ⲇ(rcf, rcg).ont() > right))
{
return true;
}
}
}
}
return false;
}

/// <summary>
/// A set rcd answers at once. Otherwise, because of ||, the overflow store is checked only when the
/// primary store reports no change.
/// </summary>
private bool NeedsRecalc(꿱 view)
{
if (rcd)
{
return true;
}
bool changed = false;
RenderContext context = view.㐭();
bwl(context, false);
if (rcb.bxf(view, rce, rcf, rcg) || (rcc != null && rcc.bxf(view, rce, rcf, rcg)))
{
changed = true;
}
bwm(context, false);
return changed;
}

/// <summary>
/// Zero-width columns are passed without adding width. The walk stops just before a visible column
/// that has a value, a different alignment, or view.qvu(rce, column) true. Running past 16383
/// leaves column at 16384, which Min clamps.
/// </summary>
private void ExtendSameAlignment(꿱 view, int column, int right, SpreadsheetGear.HAlign alignment, out int lastColumn, out int extendedRight)
{
SpreadsheetGear.IRange cells = view.㓟();
SpreadsheetGear.Advanced.Cells.IValues values = view.qvo();
System.Int32 maxColumn = 16383;
column++;
for (; column <= maxColumn; column++)
{
System.Int32 width = view.qvu(column);
if (width > 0)
{
if (values[rce, column] != null || cells[rce, column].HorizontalAlignment != alignment || view.qvu(rce, column))
{
column--;
break;
}
right += width;
}
}
lastColumn = System.Math.Min(column, maxColumn);
extendedRight = right;
}

/// <summary>
/// Like ExtendSameAlignment, but it stops once right reaches target, and ignoreValues lets it pass
/// columns that hold values. Example: right 100, target 180, widths 50 and 50 → 200. Reaching
/// column 16383 raises newRight to at least target.
/// </summary>
private void ExtendRight(꿱 view, int column, int right, int target, bool ignoreValues, out int lastColumn, out int newRight)
{
SpreadsheetGear.Advanced.Cells.IValues values = view.qvo();
System.Int32 maxColumn = 16383;
column++;
for (; target > right && column <= maxColumn; column++)
{
System.Int32 width = view.qvu(column);
if (width > 0)
{
if ((!ignoreValues && values[rce, column] != null) || view.qvu(rce, column))
{
column--;
break;
}
right += width;
}
}
lastColumn = System.Math.Min(column, maxColumn);
newRight = right;
if (lastColumn == maxColumn)
{
newRight = System.Math.Max(newRight, target);
}
}

/// <summary>
/// Mirror of ExtendRight walking toward column 0. Running past 0 leaves column at -1, which Max
/// clamps, and newLeft is then lowered to target.
/// </summary>
private void ExtendLeft(꿱 view, int column, int left, int target, bool ignoreValues, out int firstColumn, out int newLeft)
{
SpreadsheetGear.Advanced.Cells.IValues values = view.qvo();
System.Int32 minColumn = 0;
column--;
for (; target < left && column >= minColumn; column--)
{
System.Int32 width = view.qvu(column);
if (width > 0)
{
if ((!ignoreValues && values[rce, column] != null) || view.qvu(rce, column))
{
column++;
break;
}
left -= width;
}
}
firstColumn = System.Math.Max(column, minColumn);
newLeft = left;
if (firstColumn == minColumn)
{
newLeft = System.Math.Min(newLeft, target);
}
}

/// <summary>
/// view.qvu(this) and view.qvu() bracket the painting of both stores over rcf..rcg.
/// </summary>
private void PaintCells(꿱 view)
{
RenderContext context = view.㐭();
bwe(context);
view.qvu(this);
rcb.bxf(view, rcf, rcg);
if (rcc != null)
{
rcc.bxf(view, rcf, rcg);
}
view.qvu();
}

internal partial class RowSurfaceList : 阷.UIList<RowSurface>.SurfaceList
{
internal RowSurfaceList(낣 owner)
{
rcm = owner;
}
/// <summary>
/// An empty list gives -1, as does LastRowIndex.
/// </summary>
[System.Runtime.CompilerServices.SpecialName] internal int FirstRowIndex()
{
if (Count <= 0)
{
return -1;
}
return First.RowIndex();
}

[System.Runtime.CompilerServices.SpecialName] internal int LastRowIndex()
{
if (Count <= 0)
{
return -1;
}
return Last.RowIndex();
}

/// <summary>
/// A row flagged by qwv or by NeedsRecalc is passed to sheet.rav over columns 0..16383, and a true
/// result from any call makes the method return true. invalid.qwt() runs after the loop in every
/// case.
/// </summary>
internal bool InvalidateRows(꿱 view)
{
냼 sheet = Sheet();
끊 invalid = view.qvj();
bool changed = false;
System.Int32 i;
for (i = 0; i < Count; i++)
{
RowSurface surface = this[i];
System.Int32 row = surface.RowIndex();
if (invalid.qwv(row) || surface.NeedsRecalc(view))
{
if (sheet.rav(invalid, row, 0, row, 16383, false))
{
changed = true;
}
}
}
invalid.qwt();
return changed;
}

/// <summary>
/// Because of &amp;&amp;, rav runs only when rows.rbw and NeedsOverflowRefresh both hold. Unlike
/// InvalidateRows, this does not call qwt.
/// </summary>
internal bool RefreshRows(꿱 view)
{
냼 sheet = Sheet();
끊 invalid = view.qvj();
놮 rows = invalid.qwr();
bool changed = false;
System.Int32 i;
for (i = 0; i < Count; i++)
{
RowSurface surface = this[i];
System.Int32 row = surface.RowIndex();
if (rows.rbw(row) && surface.NeedsOverflowRefresh(view) && sheet.rav(invalid, row, 0, row, 16383, false))
{
changed = true;
}
}
return changed;
}

internal override 阷 CreateUIElement()
{
return new RowSurface();
}

internal bool HasRowNeedingUpdate(꿱 view)
{
System.Int32 i;
for (i = 0; i < Count; i++)
{
if (this[i].ExtendsBeyondView(view))
{
return true;
}
}
return false;
}

/// <summary>
/// With a shift, surfaces move count slots: a negative offset moves them toward the front and
/// recycles the first count; otherwise they move toward the end and the last count are recycled.
/// Example Count 5, count 2, negative: 0←2, 1←3, 2←4, 3 and 4 null.
/// </summary>
internal void ShiftRows(꿱 view)
{
RenderContext context = view.㐭();
냼 sheet = view.qvk();
뉠 changes = sheet.rat();
SetUIElementSurface(context, false);
if (changes.rdj())
{
뉠.SurfaceNode shift = changes.rdg();
if (shift.reh())
{
System.Int32 count = shift.rem();
System.Int32 offset = shift.rek();
if (offset < 0)
{
System.Int32 index = 0;
System.Int32 removedEnd = (index + count);
System.Int32 source;
for (; index < Count; index++)
{
source = (index + count);
if (index < removedEnd)
{
AddRecyclable(this[index]);
}
if (source < Count)
{
RowSurface moved = this[source];
this[index] = moved;
moved.舍(0, offset);
}
else
{
this[index] = null;
}
}
SyncCount();
AssureItems();
}
else
{
// Here Count is synced before the loop, so it walks the new length. Example Count 5, count 2: 4←2,
// 3←1, 2←0, 1 and 0 null.
SyncCount();
System.Int32 index = (Count - 1);
System.Int32 keptEnd = (index - count);
for (; index >= 0; index--)
{
System.Int32 source = (index - count);
if (index > keptEnd)
{
AddRecyclable(this[index]);
}
if (source >= 0)
{
RowSurface moved = this[source];
this[index] = moved;
moved.舍(0, offset);
}
else
{
this[index] = null;
}
}
AssureItems();
}
}
else
{
System.Int32 index;
// Without a shift, every surface from the axis's rbo() onward is recycled and its slot cleared.
for (index = sheet.ㆾ().rbo(); index < Count; index++)
{
AddRecyclable(this[index]);
this[index] = null;
}
SyncCount();
AssureItems();
}
}
else
{
놮 changedRows = view.ㄌ();
bool all = changedRows.rbv();
System.Int32 columnCount = sheet.rae();
System.Int32 i;
for (i = 0; i < Count; i++)
{
RowSurface surface = this[i];
System.Int32 row = surface.RowIndex();
// A surface's stores are reset when every row changed, when rau is false for its row, or when rbx
// reports that row.
if (all || (!sheet.rau(row, row, 냼.ahb.None)) || changedRows.rbx(row, columnCount))
{
surface.茘();
}
}
SyncCount();
}
}

internal void ClearRows(꿱 view)
{
RenderContext context = view.㐭();
RemoveUIElements(context, 蘹.Recycle);
ResetUIElementSurface(context, false);
}

internal void PaintRows(꿱 view)
{
RenderContext context = view.㐭();
SetUIElementSurface(context, true);
System.Int32 i;
for (i = 0; i < Count; i++)
{
this[i].PaintCells(view);
}
ResetUIElementSurface(context, true);
}

[System.Runtime.CompilerServices.SpecialName] private 냼 Sheet()
{
return rcm.qye();
}

[System.Runtime.CompilerServices.SpecialName] private 녕.AxisInfo RowAxis()
{
return Sheet().ㆾ();
}

/// <summary>
/// The list length follows the row axis's rbo(); AssureItems calls in ShiftRows come after it.
/// </summary>
private void SyncCount()
{
SetCount(RowAxis().rbo());
}
}
}
