/*
 * Keeps a list of GroupItem entries for a painted layer, each recording one shape's draw state,
 * and answers hit tests against that list. Paint clears the list and, when the collection has
 * children, asks it to refresh its shapes into this layer within the clip bounds. Shape overrides
 * of 滮 add entries through Items().AddItem().AttachShape. Hit tests walk the list from the last
 * entry to the first, so a later entry wins over an earlier one at the same point.
 */
using System.Collections.Generic;

internal class 騊 : 阷.ObjectBase
{
    #region Constructor

    internal 騊(骼.ShapeCollection owner)
    {
        owner2 = owner;
        items = new GroupItem.GroupItemList(this);
    }

    #endregion Constructor

    #region Public Methods

    internal 骼 ShapeAt(int x, int y)
    {
        return Items().FindHit(x, y);
    }

    internal void FindShapeAt(int x, int y, bool exact, out 錖 hit, out 骼 shape)
    {
        Items().FindHitDetail(x, y, exact, out hit, out shape);
    }

    internal override void Paint(RenderContext context)
    {
        bwl(context, true);
        context.颦();
        // Items from the previous paint are dropped before shapes add new ones, so hit tests
        // reflect only the latest paint.
        items.Clear();
        if (Context().ChildCount() > 0)
        {
            // 驣 and 飿 bracket the refresh; with no children neither of them runs and the list
            // stays empty.
            context.驣(Context().ResolveBounds(膴.Clip));
            Context().RefreshShapes(context, this);
            context.飿();
        }
        bwm(context, true);
    }

    internal 骼 GetRootShape()
    {
        // Returns null when no item has been added since the last Paint.
        return Items().FirstTarget();
    }

    internal GroupItem.GroupItemList Items()
    {
        return items;
    }

    internal 骼.ShapeCollection Context()
    {
        return owner2;
    }

    #endregion Public Methods

    private readonly 骼.ShapeCollection owner2;
    private readonly GroupItem.GroupItemList items;

    internal class GroupItem
    {
        internal GroupItem(GroupItemList owner)
        {
            parent = owner;
            state = new 鍯();
        }

        internal 鍯 State()
        {
            return state;
        }

        internal 骼 Shape()
        {
            return target;
        }

        internal void AttachShape(RenderContext context, 骼 shape)
        {
            target = shape;
            // Only opaque and control kinds record the extra ovd state and run its oqp step; every
            // kind then records the ovk state and calls oqo.
            if (shape.榷() == 鍯.ShapeKind.Opaque || shape.榷() == 鍯.ShapeKind.Control)
            {
                shape.ovd(context, State());
                State().oqp(context);
            }
            shape.ovk(context, State());
            State().oqo(context);
        }

        private readonly GroupItemList parent;
        private readonly 鍯 state;
        private 骼 target;

        internal class GroupItemList
        {
            internal GroupItemList(騊 owner)
            {
                owner3 = owner;
                children = new List<GroupItem>();
            }

            internal int Count()
            {
                return children.Count;
            }

            internal GroupItem AddItem()
            {
                GroupItem item = new GroupItem(this);
                children.Add(item);
                return item;
            }

            internal GroupItem FirstItem()
            {
                if (Count() <= 0)
                    return null;
                return children[0];
            }

            internal 骼 FirstTarget()
            {
                if (Count() <= 0)
                    return null;
                return FirstItem().Shape();
            }

            internal 骼 FindHit(int x, int y)
            {
                // The scan runs from the end and counts only opaque or control items; the first
                // one whose oqp(x, y) result is not onw() wins. The result is null when nothing
                // matches or the list is empty.
                int index = Count();
                while (index-- > 0)
                {
                    GroupItem item = children[index];
                    鍯 itemState = item.State();
                    鍯.ShapeKind kind = itemState.oqp();
                    if (kind == 鍯.ShapeKind.Opaque || kind == 鍯.ShapeKind.Control)
                    {
                        if (!itemState.oqp(x, y).onw())
                            return item.Shape();
                    }
                }
                return null;
            }

            internal void FindHitDetail(int x, int y, bool exact, out 錖 hit, out 骼 shape)
            {
                // If nothing matches, hit keeps the result of the last item tested, which is item
                // 0, or 錖.oqg when the list is empty; shape stays null.
                hit = 錖.oqg;
                shape = null;
                int index = Count();
                while (index-- > 0)
                {
                    GroupItem item = children[index];
                    hit = item.State().oqp(x, y, exact);
                    if (!hit.oqh())
                    {
                        shape = item.Shape();
                        return;
                    }
                }
            }

            internal void Clear()
            {
                children.Clear();
            }

            private readonly 騊 owner3;
            private readonly List<GroupItem> children;
        }
    }
}
