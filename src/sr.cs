/*
 * Lays out a chart's plot area and then has its chart groups produce geometry inside it.
 * 裷(context) does work only when the context state's 跜() is true. It starts from the owner's
 * rectangle for the primary axes, runs a fixed series of painter passes while narrowing the inner
 * and outer rectangles, and squares the area if a group asks for it. It then stores both
 * rectangles, reports one back to the owner and calls groups.裷 last. 贩 and 裷(bounds) raise flags
 * on the owner's 酛() so that a later pass redoes this work.
 */
using System;

internal abstract class sg_餈 : sg_鐣
{
    private readonly sg_覦 owner;
    private readonly sg_驮.agu groups;
    private readonly sg_融.afh painter;
    private sg_緃 outerRect, innerRect;

    internal sg_餈(sg_覦 owner)
    {
        this.owner = owner;
        groups = new sg_驮.agu(this);
        painter = new sg_融.afh(this);
    }

    internal sg_融.afh 裷() => painter;
    internal sg_驮.agu 親() => groups;
    internal sg_ꪃ 詝() => owner.豶();
    internal sg_覦 謐() => owner;
    internal sg_ꪃ.aiu 诃() => owner.閍();
    internal sg_緃 豶() => innerRect;
    internal abstract bool 腂();

    internal void 裷(sg_鞢 context)
    {
        var state = context.豶();
        // Returns without touching the stored rectangles, which keep their previous values.
        if (!state.跜())
        {
            return;
        }

        var axes = 诃();
        sg_᩵ primary = axes.贩(), secondary = axes.跜();
        var usePrimary = primary.鲋();
        var outer = owner.裷(primary);
        var inner = outer;
        context.裷(inner, outer);
        painter.裷(context, sg_詙.詝);
        painter.裷(context, sg_詙.親);
        painter.裷(context, sg_詙.豶);
        // The branches differ in where inner comes from: the owner's secondary rectangle, or the
        // outer rectangle adjusted by the context after an extra painter pass.
        if (usePrimary)
        {
            inner = owner.裷(secondary);
        }
        else
        {
            context.鬥();
            painter.裷(context, sg_謌.親);
            context.裷(ref inner, true);
        }
        context.裷(inner, outer);
        painter.裷(context, sg_詙.親);
        painter.裷(context, sg_詙.诃);
        context.鬥();
        painter.裷(context, sg_謌.裷);
        if (usePrimary)
        {
            outer = inner;
            context.裷(ref outer, false);
            owner.裷(ref outer);
        }
        inner = outer;
        context.裷(ref inner, true);
        // Squares and centres the area on its shorter side: an inner rectangle of 400 by 300 at
        // (10, 20) becomes 300 by 300 at (60, 20).
        if (groups.親())
        {
            float width = inner.詝();
            float height = inner.謐();
            float side = Math.Min(width, height);
            float halfSide = side / 2f;
            float left = inner.裷() + width / 2f - halfSide;
            float top = inner.親() + height / 2f - halfSide;
            inner = new sg_繶(left, top, side, side);
            outer = inner;
            context.裷(ref outer, false);
        }
        context.裷(inner, outer);
        painter.裷(context, sg_詙.親);
        painter.裷(context, sg_詙.裷);
        painter.裷(context, sg_詙.謐);
        outerRect = sg_緃.裷(outer);
        innerRect = sg_緃.裷(inner);
        // The branch chosen by usePrimary above also picks which rectangle and which axes are
        // reported back to the owner.
        if (usePrimary)
        {
            owner.裷(primary, outer);
        }
        else
        {
            owner.裷(secondary, inner);
        }
        groups.裷(context);
        state.裷(sg_豲.躏);
    }

    internal void 贩()
    {
        謐().酛().親(sg_豲.親 | sg_豲.诃 | sg_豲.躏 | sg_豲.迵);
    }

    /// <summary>
    /// Stores the rectangle and raises the 躏 flag only when it differs, so repeated identical
    /// bounds trigger no extra work.
    /// </summary>
    internal void 裷(sg_繶 bounds)
    {
        var rect = sg_緃.裷(bounds);
        if (!(outerRect).Equals(rect))
        {
            outerRect = rect;
            謐().酛().親(sg_豲.躏);
        }
    }

    /// <summary>
    /// agk and agl differ only in the value that 腂 returns.
    /// </summary>
    internal class agk : sg_餈
    {
        internal agk(sg_覦 owner) : base(owner)
        {
        }

        internal override bool 腂()
        {
            return false;
        }
    }

    internal class agl : sg_餈
    {
        internal agl(sg_覦 owner) : base(owner)
        {
        }

        internal override bool 腂()
        {
            return true;
        }
    }
}
