/*
 * Keeps an ordered list of shape nodes for one sheet and drives how they are added, updated,
 * searched, hit-tested and drawn. AddShape finds or creates the node for an IShape, places it in
 * the list and advances the shared counters paa and pab and the chart and form-control flags.
 * AddShapesAsync reads change flags from the sheet context and either clears and repopulates the
 * list, repopulates and prunes it, or passes the flags to each node. RepopulateShapes resets the
 * counters and flags and exposes the context as CurrentTarget only while the sheet context call
 * runs. Lookups and hit tests return null while change bit 4 or 8 is set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SpreadsheetGear.Shapes;

internal partial class ShapeCollection : ObjectBase {
  internal ShapeCollection(饘 sheetContext) {
    ozt = sheetContext;
    ozs = new List<骼>();
    ozu = new 騊(this);
  }

  internal int ChildCount() {
    return ozs.Count;
  }

  internal 骼 this[int index] {
    get { return ozs[index]; }
  }

  /// <summary>
  /// Returns the traversal's root shape, or null while a rebuild or repopulate is in progress.
  /// </summary>
  internal 骼 FallbackShape() {
    if (!IsRebuilding())
      return ShapeTraversal().GetRootShape();
    return null;
  }

  internal 詥 ContextInfo() {
    if (CurrentTarget() == null)
      return null;
    return CurrentTarget().ojn();
  }

  internal RenderContext CurrentTarget() {
    return ozx;
  }

  internal int ShapeCount() {
    return paa;
  }

  internal int GroupBoxCount() {
    return pab;
  }

  internal bool HasChart() {
    return ozy;
  }

  internal bool HasFormControl() {
    return ozz;
  }

  internal int Left() {
    return ozw.ono();
  }

  internal int Top() {
    return ozw.onq();
  }

  internal int Right() {
    return ozw.ons();
  }

  internal int Bottom() {
    return ozw.onp();
  }

  internal int Width() {
    return ozw.ont();
  }

  internal int Height() {
    return ozw.onv();
  }

  internal 馱 SheetModel() {
    return ozt.crt();
  }

  internal 騊 ShapeTraversal() {
    return ozu;
  }

  internal 饘 SheetContext() {
    return ozt;
  }

  internal 뚌 ShapeCache() {
    if (ozv == null)
      ozv = new 뚌();
    return ozv;
  }

  /// <summary>
  /// Returns null when either 韴 check rejects the shape or no node can be made for its type;
  /// otherwise the node is anchored, marked with ovk(true) and counted.
  /// </summary>
  internal 骼 AddShape(IShape shape, 鄀 anchorFrom, 鄀 anchorTo) {
    鞛 changes = SheetContext().crj();
    ᥛ.ShapeImpl impl = (ᥛ.ShapeImpl)shape;
    if (!韴.oxm(shape))
      return null;
    if (韴.oxk(shape) && !SheetContext().crs(shape))
      return null;
    ShapeType type = shape.Type;
    // With bit 8 set the list was cleared beforehand, so no lookup is done, every shape counts as
    // new and its node is appended in arrival order.
    bool rebuilding = (changes & (鞛)8) != 0;
    骼 node = rebuilding ? null : FindShape(shape);
    bool isNew = node == null;
    if (isNew) {
      // The sheet context gets the first chance to supply a node; only if it returns null is one
      // built by shape type, and a type outside this switch leaves node null.
      node = SheetContext().crs(this, shape);
      if (node == null) {
        switch (type) {
          case ShapeType.AutoShape:
            node = new 隐(this);
            break;
          case ShapeType.Chart:
            node = new 雩(this);
            break;
          case ShapeType.Group:
            node = new 颦(this);
            break;
          case ShapeType.Comment:
          case ShapeType.Line:
          case ShapeType.Picture:
          case ShapeType.TextBox:
            node = new 隐(this);
            break;
          case ShapeType.FormControl:
            node = SheetContext().crt(this, shape);
            break;
        }
      }
    }
    if (node == null)
      return null;
    // When the implementation has no Obj, the value 30 is used as the object type.
    auu.ObjType objType = (auu.ObjType)(impl.Obj != null ? (int)impl.Obj.wxp() : 30);
    if (isNew) {
      // Group boxes go at index pab, ahead of all other nodes; other new nodes go at index paa,
      // just after the nodes already passed through AddShape in this pass.
      if (objType == auu.ObjType.GroupBox)
        ozs.Insert(pab, node);
      else if (rebuilding)
        ozs.Add(node);
      else
        ozs.Insert(paa, node);

      node.欛(shape);
      // A freshly created node receives the full change mask 15 rather than the flags read from
      // the sheet context.
      changes = (鞛)15;
    }
    node.歴(CurrentTarget(), changes);
    // Both anchors receive this collection's Left and Top through onw before the node takes them.
    anchorFrom.onw(this.Left(), this.Top());
    anchorTo.onw(this.Left(), this.Top());
    node.汿(anchorFrom);
    node.泘(anchorTo);
    // AddShapesAsync calls ovk(false) on every node before repopulating and later removes the
    // nodes whose ovr() is false.
    node.ovk(true);
    // paa counts every node handled in this pass, whether new or reused, so with 3 nodes handled
    // the next new node is inserted at index 3.
    paa++;
    if (objType == auu.ObjType.GroupBox)
      pab++;

    switch (type) {
      case ShapeType.Chart:
        ozy = true;
        break;
      case ShapeType.FormControl:
        ozz = true;
        break;
    }
    return node;
  }

  /// <summary>
  /// The change flags decide the work: bit 8 clears and repopulates, bit 4 repopulates and prunes,
  /// any other nonzero value is forwarded to each node, and zero does nothing.
  /// </summary>
  internal async Task AddShapesAsync(RenderRequest request, RenderContext context) {
    var session = context.ojw();
    var savedState = session.nmo();
    葼(context);
    bwl(context, false);
    鞛 changes = await AsyncRunner.uqy(context, request, SheetContext().crs(request));
    if (changes != 0) {
      if ((changes & (鞛)8) != 0) {
        ClearShapes(context, false);
        RepopulateShapes(context, request != null);
      } else if ((changes & (鞛)4) != 0) {
        int i;
        for (i = 0; i < ChildCount(); ++i)
          ozs[i].ovk(false);

        RepopulateShapes(context, request != null);
        // Pruning is needed only when the list holds more nodes than this pass handled; the loop
        // runs from the end so RemoveAt never shifts an index not yet visited.
        if (ChildCount() > paa) {
          int index = ChildCount();
          while ((index--) > 0) {
            骼 node = ozs[index];
            if (!node.ovr()) {
              node.橩();
              node.渼(context, (蘹)3);
              ozs.RemoveAt(index);
            }
          }
        }
      } else {
        int i;
        for (i = 0; i < ChildCount(); ++i)
          ozs[i].歴(context, changes);
      }
    }
    // Chart changes reach the nodes only when a chart was added; either set of flags being nonzero
    // is enough.
    齁 chartChanges = SheetContext().cru();
    if (chartChanges != 0 || changes != 0) {
      if (HasChart()) {
        int i;
        for (i = 0; i < ChildCount(); ++i)
          ozs[i].溕(chartChanges, changes);
      }
    }
    // Both change sets are reset with their full masks, 15 and 2047, once they have been handled.
    SheetContext().crs((鞛)15);
    SheetContext().crs((齁)2047);
    bwm(context, false);
    // Restores the session state saved at the start.
    session.nmh(savedState);
  }

  internal void ClearShapes(RenderContext context, bool notify) {
    if (context != null) {
      if (notify)
        bwl(context, false);

      context.颦();
      if (notify)
        bwm(context, false);
    }
    // Nodes are released from last to first before the list and any cache are cleared.
    int i = ChildCount();
    while ((i--) > 0) {
      骼 node = ozs[i];
      node.橩();
      node.bwe(false);
    }
    ozs.Clear();
    if (ozv != null)
      ozv.rky();
  }

  internal 骼 FindShape(IShape shape) {
    int i;
    for (i = 0; i < ChildCount(); ++i) {
      骼 node = ozs[i];
      // Matches by reference identity, not by equality.
      if ((object)node.ⴹ() == (object)shape)
        return node;
    }
    return null;
  }

  internal 骼 FindShapeById(int id) {
    int i;
    for (i = 0; i < ChildCount(); ++i) {
      骼 node = ozs[i];
      // Nodes without a shape are skipped, so they never match any id.
      if (node.ⴹ() != null && node.Ⳡ() == id)
        return node;
    }
    return null;
  }

  internal 鄀 ResolveBounds(膴 kind) {
    return SheetContext().crs(ozw, kind);
  }

  /// <summary>
  /// Searches from the last node to the first, so a later node wins over an earlier one covering
  /// the same cell.
  /// </summary>
  internal 骼 FindShapeAt(int mode, int row, int column) {
    if (!IsRebuilding() && ozw.onu(row, column)) {
      詥 info = SheetContext().crs();
      try {
        int i = ChildCount();
        while ((i--) > 0) {
          骼 node = ozs[i];
          if (node.櫂(info, mode, row, column))
            return node;
        }
      } finally {
        // Every crs() call made here is paired with crh(), even when a node's test throws.
        SheetContext().crh();
      }
    }
    return null;
  }

  internal 骼 FindShapeAtCell(int row, int column) {
    if (!IsRebuilding() && ozw.onu(row, column))
      return ShapeTraversal().oyh(row, column);
    return null;
  }

  internal void HitTestWithResult(int row, int column, bool flag, out 錖 hitKind, out 骼 hitShape) {
    if (!IsRebuilding() && ozw.onu(row, column))
      ShapeTraversal().oyh(row, column, flag, out hitKind, out hitShape);
    else {
      // Outside the bounds or during a rebuild, the result is 錖.oqg with no shape.
      hitKind = 錖.oqg;
      hitShape = null;
    }
  }

  internal bool CanAccept(骼 node) {
    return !IsRebuilding() && ozw.onw(node.ouy());
  }

  /// <summary>
  /// Nodes are drawn in list order, except in unfiltered mode the popped-up shape is held back and
  /// drawn last; if several are popped up, only the last one found is kept and drawn.
  /// </summary>
  internal override async Task 澠(RenderRequest request, RenderContext context) {
    await AsyncRunner.uqy(context, request, AddShapesAsync(request, context));
    bwl(context, true);
    int count = ChildCount();
    if (count > 0) {
      context.驣(ResolveBounds((膴)2));
      bool filtered = context.ojr();
      骼 poppedUp = null;
      for (int i = 0; i < count; i++) {
        骼 node = ozs[i];
        IShape shape = node.ⴹ();
        if (filtered) {
          // In filtered mode, only shapes accepted by crt are drawn, and popped-up handling does
          // not apply.
          if (SheetContext().crt(shape))
            await AsyncRunner.uqy(context, request, node.澠(request, context));
        } else if (((ᥛ.ShapeImpl)shape).PoppedUp != 0 && !韴.oxk(shape)) {
          poppedUp = node;
        } else {
          await AsyncRunner.uqy(context, request, node.澠(request, context));
        }
      }
      if (poppedUp != null) {
        await AsyncRunner.uqy(context, request, poppedUp.澠(request, context));
        poppedUp = null;
      }
      context.飿();
    }
    bwm(context, true);
  }

  internal void RefreshShapes(RenderContext context, 騊 traversal) {
    int i = 0;
    int j = ChildCount();
    while (i < j) {
      ozs[i].滮(context, traversal);
      i++;
    }
  }

  internal void SetBounds(int row1, int column1, int row2, int column2) {
    ozw.onp(row1);
    ozw.onr(column1);
    ozw.ont(row2);
    ozw.onu(column2);
  }

  internal bool HasDirtyShapes() {
    // Only form controls are checked, so with none present the result is false without looking at
    // the nodes.
    if (this.HasFormControl()) {
      int i = 0;
      int j = ChildCount();
      while (i < j) {
        if (ozs[i].纆())
          return true;
        i++;
      }
    }
    return false;
  }

  private bool IsRebuilding() {
    鞛 changes = SheetContext().crj();
    // Bit 8 marks a full rebuild and bit 4 a repopulate.
    return ((changes & (鞛)4) != 0 || (changes & (鞛)8) != 0);
  }

  private void RepopulateShapes(RenderContext context, bool hasRequest) {
    ozx = context;
    try {
      paa = 0;
      pab = 0;
      ozy = false;
      ozz = false;
      SheetContext().crs(hasRequest);
    } finally {
      ozx = null;
    }
  }
}
