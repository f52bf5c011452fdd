/*
 * Hosts a chart inside a shape. 雩 extends 骼 and keeps a single 鳒 controller built around itself,
 * and it serves most IChartHost members by forwarding to ovm() or to its own bounds and offsets.
 * Shape events are pushed into the controller: 欛 and 溕 mark its ChartDrawer state, 母 lets it
 * prepare before drawing, 汿 passes on the new size, and 滮 lets the plot area add shapes to the
 * layer. 橩 tears the controller down and sets it to null, so members that use chartHost must not
 * run after it.
 */
using System;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class 雩 : 骼, IChartHost
{
    #region Constructor

    internal 雩(骼.ShapeCollection owner) : base(owner)
    {
        chartHost = new 鳒(this);
    }

    #endregion

    #region Public Properties

    internal IChart Chart()
    {
        return ⴹ().Chart;
    }

    internal 鳒 ChartController()
    {
        return chartHost;
    }

    internal 발.ChartDataSource ChartData()
    {
        // Data is returned only when ⶒ() gives a source and its oxx check accepts the current
        // chart; otherwise the result is null, and IChartHost.crs passes that null on.
        馱 source = ⶒ();
        if (source != null && source.oxx(Chart()))
            return source.oyc().ㅥ();
        return null;
    }

    #endregion

    #region Base overrides

    internal override void 橩()
    {
        if (chartHost != null)
        {
            // The plot area is reset with null before the reference is dropped, and the base
            // teardown runs last.
            chartHost.ResetPlotArea(null);
            chartHost = null;
        }
        base.橩();
    }

    internal override bool 櫂(詥 renderer, int tolerance, int x, int y)
    {
        // ovj()/2 is integer division: a tolerance of 2 with ovj() of 9 gives a margin of max(2,
        // 4) = 4, applied to both axes through onv.
        var margin = Math.Max(tolerance, ovj()/2);
        헹 bounds = ouy();
        bounds.onv(margin, margin);
        return bounds.onu(x, y);
    }

    internal override void 欛(IShape shape)
    {
        base.欛(shape);
        // After the base has read the shape, every change kind and flag is marked, so the next
        // draw rebuilds the whole chart state.
        Drawer.psc(齁.All, 鞛.All);
    }

    internal override void 溕(齁 changes, 鞛 flags)
    {
        Drawer.psc(changes, flags);
    }

    internal override void 母(RenderContext context)
    {
        chartHost.bwe(context);
        // bwe runs first; the chart area's line weight is then converted by the renderer's oiw and
        // handed to ovk.
        ovk(context.ojn().oiw(ChartController().ChartAreaItem().Format.Line.Weight));
    }

    internal override void 滮(RenderContext context, 騊 layer)
    {
        base.滮(context, layer);
        if (chartHost.HasPlotElement())
            chartHost.PlotAreaElement().RefreshShapes(context, layer);
    }

    internal override void 汿(헹 bounds)
    {
        base.汿(bounds);
        // The base stores the bounds first; ons() is then passed as the first layout size argument
        // and onp() as the second.
        chartHost.SetLayoutSize(bounds.ons(), bounds.onp());
    }

    #endregion

    #region Private Data

    private ChartDrawer Drawer
    {
        get { return chartHost.DrawState(); }
    }

    private 鳒 chartHost;

    #endregion

    #region IChartHost

    IChart IChartHost.crr()
    {
        return Chart();
    }

    발.ChartDataSource IChartHost.crs()
    {
        return ChartData();
    }

    void IChartHost.crr(object chart)
    {
        ovm().crs(chart);
    }

    void IChartHost.crs(object chart)
    {
        ovm().crt(chart);
    }

    額 IChartHost.crr(骼.ShapeCollection shapes, IShape shape)
    {
        return ovm().crs(shapes, shape);
    }

    額 IChartHost.crs(骼.ShapeCollection shapes, IShape shape)
    {
        return ovm().crt(shapes, shape);
    }

    헹 IChartHost.crt()
    {
        return ouy();
    }

    헹 IChartHost.crr(헹 bounds, 膴 kind)
    {
        if (kind == 膴.Screen || kind == 膴.Page || kind == 膴.Clip)
        {
            // Screen, page and clip bounds come from base.Ⱞ().ResolveBounds, and ova() and ovb()
            // are subtracted from the values read by ono() and onq(); every other kind is resolved
            // by ovm().
            헹 resolved = base.Ⱞ().ResolveBounds(kind);
            resolved.onp(resolved.ono() - ova());
            resolved.onr(resolved.onq() - ovb());
            return resolved;
        }
        return ovm().crs(bounds, kind);
    }

    馱 IChartHost.cru()
    {
        return ovm().crt();
    }

    詥 IChartHost.Ⳡ()
    {
        return ovm().crs();
    }

    void IChartHost.ⴹ()
    {
        ovm().crh();
    }

    void IChartHost.crr(int index, ref int x, ref int y)
    {
        // This adds the shape's offsets, the reverse of the subtraction in crr(bounds, kind): with
        // ova() of 10, an x of 5 becomes 15. index is not used.
        x = x + ova();
        y = y + ovb();
    }

    #endregion
}
