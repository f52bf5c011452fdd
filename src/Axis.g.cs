using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// Represents a chart axis.
/// </summary>
internal abstract class sg_稾
{
    private readonly sg_稭 ehm;
    private readonly sg_稾.acl ehn;
    private readonly sg_稾.act eho;
    private readonly sg_稾.aci.acj.ack ehp;
    private sg_絮 ehq;
    private sg_稾 ehr;
    private sg_稾.acm ehs;
    private sg_稾.acm eht;
    private sg_稾.acm ehu;
    private sg_稾.acv ehv;
    private TickMark ehw;
    private TickMark ehx;
    private TickLabelPosition ehy;
    private sg_礿 ehz;
    private sg_礿 eia;
    private sg_礿 eib;
    private bool eic;
    private bool eid;
    private bool eie;
    private bool eif;
    private bool eig;
    private bool eih;

    /// <summary>
    /// Returns the major tick label text bounds.
    /// </summary>
    /// <returns>The major tick label text bounds.</returns>
    protected abstract sg_礿 眰(int A_0, int A_1);

    protected abstract void 睒(double A_0, out int A_1, out int A_2, out int A_3, out int A_4);

    protected abstract void 督(double A_0, out int A_1, out int A_2);
    protected abstract void 睴(double A_0, out int A_1, out int A_2);

    internal sg_稾(sg_稭 A_0)
    {
        ehm = A_0;
        ehn = new sg_稾.acl();
        eho = new sg_稾.act();
        ehp = new sg_稾.aci.acj.ack(this);
    }

    [SpecialName]
    internal sg_絮 檣()
    {
        return ehq;
    }

    [SpecialName]
    internal bool 檴()
    {
        return 栮().栿() == sg_脕.栝;
    }

    [SpecialName]
    internal bool 櫅()
    {
        return 栮().栿() == sg_脕.栌;
    }

    [SpecialName]
    internal sg_稾.act 櫖()
    {
        return eho;
    }

    [SpecialName]
    internal int 櫧()
    {
        return 櫖().栿();
    }

    [SpecialName]
    internal void 桡(int A_0)
    {
        櫖().栮(A_0);
    }

    [SpecialName]
    internal bool 櫸()
    {
        return eid;
    }

    [SpecialName]
    internal bool 欉()
    {
        return eih;
    }

    [SpecialName]
    internal sg_稾.aci.acj.ack 欚()
    {
        return ehp;
    }

    [SpecialName]
    internal sg_稾.acv 欫()
    {
        return ehv;
    }

    internal int 栌(double A_0)
    {
        sg_稾.acm e = 栮();
        double a = e.矫(A_0 + 1.0);
        double b = e.矫(A_0);
        int d = 査(a);
        return sg_沐.査(査(b) - d);
    }

    internal double 査(bool A_0)
    {
        return 栮().礌(A_0);
    }

    internal int 桲(int A_0)
    {
        return 栮().碷(A_0);
    }

    internal void 査(ref double A_0, ref double A_1)
    {
        栮().磻(ref A_0, ref A_1);
    }

    internal int 栝(double A_0)
    {
        double a = 栮().矼(A_0);
        return 査(a);
    }

    internal bool 栮(double A_0)
    {
        return 栮().祡(A_0);
    }

    internal bool 査(double A_0, bool A_1, bool A_2)
    {
        return 栮().礝(A_0, A_1, A_2);
    }

    internal void 査(sg_絮 A_0)
    {
        ehq = A_0;
    }

    internal void 査(sg_絿.afm.afn A_0)
    {
        SpreadsheetGear.Charts.AxisType a = ehq.get_Type();
        sg_絮.aez b = ehq.簚();
        sg_脕 d = ehq.梶();
        bool e = A_0.栌();
        eic = A_0.査();
        eid = b.桐();
        eih = ehq.棘();
        ehw = ehq.get_MajorTickMark();
        ehx = ehq.get_MinorTickMark();
        ehy = ehq.get_TickLabelPosition();
        ehr = ehm.栝(a);
        eif = false;
        eie = false;
        if (eic)
        {
            if (ehy != 0)
            {
                ehy = TickLabelPosition.NextToAxis;
            }

            if (榓())
            {
                ehw = TickMark.None;
            }

            if (楱())
            {
                ehx = TickMark.None;
            }

            ehv = null;
        }
        else
        {
            if (ehr != null)
            {
                sg_絮.aez by = ehr.檣().簚();
                bool o = by.緶() == SpreadsheetGear.Charts.AxisCrosses.Maximum;
                bool @do = by.桐();
                bool x = ehy == TickLabelPosition.Low;
                bool y = ehy == TickLabelPosition.High;
                eif = o;
                eie = o ? !x : y;
                if (@do)
                {
                    eif = !eif;
                    eie = !eie;
                    if (x)
                    {
                        ehy = TickLabelPosition.High;
                    }
                    else if (y)
                    {
                        ehy = TickLabelPosition.Low;
                    }
                }
            }

            if (ehq.get_HasTitle())
            {
                if (ehv == null)
                {
                    ehv = new sg_稾.acv(this);
                }
            }
            else
            {
                ehv = null;
            }
        }

        switch (a)
        {
            case SpreadsheetGear.Charts.AxisType.Category:
                eig = e;
                break;
            case SpreadsheetGear.Charts.AxisType.Series:
                eig = false;
                break;
            case SpreadsheetGear.Charts.AxisType.Value:
                eig = !e;
                break;
        }

        switch (d)
        {
            case sg_脕.査:
                if (a == SpreadsheetGear.Charts.AxisType.Series)
                {
                    ehs = new sg_稾.acm.acn.aco(this);
                }
                else
                {
                    ehs = new sg_稾.acm.acn.acp(this);
                }

                break;
            case sg_脕.栝:
                ehs = new sg_稾.acm.acn.acq(this);
                break;
            case sg_脕.栌:
                switch (b.者())
                {
                    case SpreadsheetGear.Charts.ScaleType.Linear:
                        ehs = new sg_稾.acm.栌.acr(this);
                        break;
                    case SpreadsheetGear.Charts.ScaleType.Logarithmic:
                        ehs = new sg_稾.acm.栌.acs(this);
                        break;
                }

                break;
        }

        ehs.査(b, d);
        eht = ehs;
        ehu = null;
    }

    internal void 欼()
    {
        if (!欉())
        {
            sg_稾 a = 檒().栌(檁());
            if (a != null && a.椋() == 椋() && a.椾() == 椾())
            {
                sg_稾.acm b = a.桐();
                if (b != ehs && b.栿() == ehs.栿())
                {
                    eht = b;
                    a.ehu = ehs;
                }
            }
        }
    }

    internal void 栌(sg_箴 A_0)
    {
        査(A_0);
        睁(A_0, A_0.査());
    }

    protected virtual void 睁(sg_箴 A_0, sg_窂 A_1)
    {
        if (A_1 > sg_窂.栌 && A_1 == sg_窂.栝 && 楏())
        {
            欫().栌(A_0);
        }
    }

    internal void 栝(sg_箴 A_0)
    {
        査(A_0);
        瞅(A_0, A_0.栌());
    }

    /// <summary>
    /// Perform axis layout.
    /// </summary>
    protected virtual void 瞅(sg_箴 A_0, sg_穱 A_1)
    {
        switch (A_1)
        {
            case sg_穱.栝:
                ehn.査(A_0, 檣(), 椋(), 椭());
                ehs.査(A_0, sg_笛.栌);
                break;
            case sg_穱.栿:
            case sg_穱.桐:
                if (!査(A_1))
                {
                    break;
                }

                ehs.瞧(A_0, sg_第.査);
                ehs.査(A_0, sg_笛.栝);
                while (!ehs.瞧(A_0, sg_第.栌))
                {
                    ehs.査(A_0, sg_笛.栝);
                }

                break;
            case sg_穱.桡:
                if (!楏())
                {
                    break;
                }

                欫().査(A_0, sg_窓.栌);
                break;
            case sg_穱.栮:
                ehs.査(A_0, sg_笛.査);
                ehp.査(A_0);
                if (楏())
                {
                    欫().査(A_0, sg_窓.査);
                }

                ehn.梥();
                break;
        }
    }

    [SpecialName]
    private sg_稭 檒()
    {
        return ehm;
    }

    [SpecialName]
    private SpreadsheetGear.Charts.AxisType 檁()
    {
        return ehq.get_Type();
    }

    [SpecialName]
    private int 橰()
    {
        return 櫖().査();
    }

    [SpecialName]
    private void 栝(int A_0)
    {
        櫖().査(A_0);
    }

    [SpecialName]
    private int 機()
    {
        return 櫖().栌();
    }

    [SpecialName]
    private int 橎()
    {
        return 櫖().栝();
    }

    [SpecialName]
    private void 栌(int A_0)
    {
        櫖().栌(A_0);
    }

    [SpecialName]
    private int 樽()
    {
        return 櫖().栮();
    }

    [SpecialName]
    private void 査(int A_0)
    {
        櫖().栝(A_0);
    }

    [SpecialName]
    private int 樬()
    {
        return 櫖().桐();
    }

    [SpecialName]
    private sg_絿 樛()
    {
        return 桲().栝();
    }

    [SpecialName]
    private sg_穠 樊()
    {
        return 桲().栮();
    }

    [SpecialName]
    private int 槹()
    {
        return ehz.栮();
    }

    [SpecialName]
    private int 槨()
    {
        return ehz.栿();
    }

    [SpecialName]
    private int 槗()
    {
        return ehz.桡();
    }

    [SpecialName]
    private int 槆()
    {
        return ehz.栝();
    }

    [SpecialName]
    private sg_臡.ahc 榵()
    {
        return 檣().栌(true);
    }

    [SpecialName]
    private bool 榤()
    {
        return 欉() && ehy != 0;
    }

    [SpecialName]
    private bool 榓()
    {
        return 檣().get_HasMajorGridlines();
    }

    [SpecialName]
    private bool 概()
    {
        return 欉() && ehw != 0;
    }

    [SpecialName]
    private bool 楱()
    {
        return 檣().get_HasMinorGridlines();
    }

    [SpecialName]
    private bool 楠()
    {
        return 欉() && ehx != 0;
    }

    [SpecialName]
    private bool 楏()
    {
        return ehv != null;
    }

    [SpecialName]
    private bool 椾()
    {
        return eic;
    }

    [SpecialName]
    private bool 椭()
    {
        return eie;
    }

    [SpecialName]
    private bool 検()
    {
        return eif;
    }

    [SpecialName]
    private bool 椋()
    {
        return eig;
    }

    [SpecialName]
    private TickMark 棺()
    {
        return ehw;
    }

    [SpecialName]
    private TickMark 棩()
    {
        return ehx;
    }

    [SpecialName]
    private int 棘()
    {
        return eia.桲();
    }

    [SpecialName]
    private int 棇()
    {
        return eia.栮();
    }

    [SpecialName]
    private int 梶()
    {
        return eia.栿();
    }

    [SpecialName]
    private int 梥()
    {
        return eia.桐();
    }

    [SpecialName]
    private int 梔()
    {
        return eia.桡();
    }

    [SpecialName]
    private int 梃()
    {
        return eia.栝();
    }

    [SpecialName]
    private sg_篖 桲()
    {
        return 檒().栿();
    }

    [SpecialName]
    private sg_稾.acl 桡()
    {
        return ehn;
    }

    [SpecialName]
    private sg_稾.acm 桐()
    {
        return ehs;
    }

    [SpecialName]
    private sg_稾.acm 栿()
    {
        return ehu;
    }

    [SpecialName]
    private sg_稾.acm 栮()
    {
        return eht;
    }

    [SpecialName]
    private sg_絮.afd 栝()
    {
        return 檣().棇();
    }

    [SpecialName]
    private int 栌()
    {
        switch (ehy)
        {
            case TickLabelPosition.Low:
                return 梶();
            case TickLabelPosition.High:
                return 梥();
        }

        return 橎();
    }

    [SpecialName]
    private int 査()
    {
        switch (ehy)
        {
            case TickLabelPosition.Low:
                return 棘();
            case TickLabelPosition.High:
                return 梔();
        }

        return 櫧();
    }

    private bool 査(sg_穱 A_0)
    {
        switch (A_0)
        {
            case sg_穱.栿:
                return !櫅();
            case sg_穱.桐:
                return 櫅();
        }

        return false;
    }

    private bool 査(sg_窂 A_0)
    {
        switch (A_0)
        {
            case sg_窂.栝:
                return true;
            case sg_窂.栌:
                return 櫅();
        }

        return true;
    }

    private int 査(double A_0)
    {
        int a;
        int b;
        int d;
        int e;
        if (椋())
        {
            a = 櫧();
            b = 橰();
            d = b - a;
            e = 査(d, A_0);
            if (櫸())
            {
                return a + e;
            }

            return b - e;
        }

        int o = 橎();
        int x = 樽();
        int y = x - o;
        int @as = 査(y, A_0);
        if (櫸())
        {
            return x - @as;
        }

        return o + @as;
    }

    private int 査(double A_0, double A_1)
    {
        double d = Math.Round(A_1 * A_0);
        double a = -1000000.0;
        double b = 1000000.0;
        return ((int)Math.Min(Math.Max(d, a), b));
    }

    private void 査(sg_箴 A_0)
    {
        ehz = A_0.栝().楏();
        eia = A_0.椾();
        eib = A_0.査(eia);
    }

    internal class acc : sg_稾
    {
        internal acc(sg_稭 A_0) : base(A_0)
        {
        }


        protected override sg_礿 眰(int A_0, int A_1)
        {
            int e;
            int a;
            int d;
            int b;
            if (椋())
            {
                e = base.栌();
                if (椭())
                {
                    e += A_0;
                }
                else
                {
                    e -= A_0 + A_1;
                }

                a = e;
                d = A_1;
                b = 櫧();
                e = 機();
            }
            else
            {
                b = base.査();
                if (椭())
                {
                    b -= A_0 + A_1;
                }
                else
                {
                    b += A_0;
                }

                e = A_1;
                a = 橎();
                d = 樬();
            }

            return new sg_礿(a, b, d, e);
        }

        protected override void 睁(sg_箴 A_0, sg_窂 A_1)
        {
            base.睁(A_0, A_1);
            if (A_1 <= sg_窂.栌)
            {
                if (!榤() || !査(A_1))
                {
                    return;
                }

                sg_稾.aci.acj a = ehp.査(0);
                int b = ehp.栿();
                int d = 査();
                bool e = ehy == TickLabelPosition.NextToAxis;
                int o = e ? 栌() : 0;
                int x;
                int y;
                int @as;
                int by;
                int @do;
                int id;
                int @if;
                int @in;
                int @is;
                int ns;
                if (椋())
                {
                    if (椭())
                    {
                        if (e)
                        {
                            @if = 梥();
                            @in = Math.Max(0, @if - o);
                            b -= @in;
                        }

                        A_0.栝(b);
                    }
                    else
                    {
                        if (e)
                        {
                            @is = 梶();
                            ns = Math.Max(0, o - @is);
                            b -= ns;
                        }

                        A_0.栌(b);
                    }

                    x = a.桡();
                    y = a.栮();
                    if (櫸())
                    {
                        int frd = x;
                        x = y;
                        y = frd;
                    }

                    桡().査(x, out @as, out by);
                    @do = Math.Max(0, @as - d);
                    桡().査(y, out @as, out by);
                    id = Math.Max(0, by - d);
                    A_0.栮(@do);
                    A_0.査(id);
                    return;
                }

                int on;
                int op;
                int or;
                int add;
                int and;
                int col;
                if (椭())
                {
                    if (e)
                    {
                        int fqz = 梔();
                        int fra = Math.Max(0, o - fqz);
                        b -= fra;
                    }

                    A_0.栮(b);
                }
                else
                {
                    if (e)
                    {
                        int fre = 棘();
                        int frd = Math.Max(0, fre - o);
                        b -= frd;
                    }

                    A_0.査(b);
                }

                on = a.栿();
                op = a.桲();
                if (櫸())
                {
                    int frf = on;
                    on = op;
                    op = frf;
                }

                桡().査(on, out or, out add);
                and = Math.Max(0, or - d);
                桡().査(op, out or, out add);
                col = Math.Max(0, add - d);
                A_0.栌(and);
                A_0.栝(col);
            }
        }

        protected override void 睒(double A_0, out int A_1, out int A_2, out int A_3, out int A_4)
        {
            if (椋())
            {
                A_1 = 梶();
                A_3 = 梥();
                A_2 = A_4 = 査(A_0);
                return;
            }

            A_1 = A_3 = 査(A_0);
            A_2 = 梔();
            A_4 = 棘();
        }

        protected override void 督(double A_0, out int A_1, out int A_2)
        {
            if (椋())
            {
                A_1 = base.栌();
                A_2 = 査(A_0);
                return;
            }

            A_1 = 査(A_0);
            A_2 = base.査();
        }

        protected override void 睴(double A_0, out int A_1, out int A_2)
        {
            if (椋())
            {
                A_1 = 橎();
                A_2 = 査(A_0);
                return;
            }

            A_1 = 査(A_0);
            A_2 = 櫧();
        }

        protected override void 瞅(sg_箴 A_0, sg_穱 A_1)
        {
            base.瞅(A_0, A_1);
            switch (A_1)
            {
                case sg_穱.栌:
                {
                    int a;
                    int b;
                    int d;
                    int e;
                    if (椋())
                    {
                        if (検())
                        {
                            a = d = 梥();
                        }
                        else
                        {
                            a = d = 梶();
                        }

                        b = 梔();
                        e = 棘();
                    }
                    else
                    {
                        if (検())
                        {
                            b = e = 梔();
                        }
                        else
                        {
                            b = e = 棘();
                        }

                        a = 梶();
                        d = 梥();
                    }

                    栌(a);
                    桡(b);
                    査(d);
                    栝(e);
                    break;
                }
                case sg_穱.査:
                {
                    int o = 栌();
                    int x;
                    if (椋())
                    {
                        査(x = o);
                        栌(x);
                    }
                    else
                    {
                        栝(x = o);
                        桡(x);
                    }

                    break;
                }
            }
        }

        [SpecialName]
        private sg_稾.acc 栝()
        {
            return (sg_稾.acc)ehr;
        }

        [SpecialName]
        private int 栌()
        {
            sg_稾.acc d = 栝();
            sg_稾.acm e = d.桐();
            double a = e.矉();
            double b = e.矫(a);
            return d.査(b);
        }

        private int 査()
        {
            double a = ehs.础(0);
            double b = ehs.矫(a);
            double d = ehs.矚(a);
            int o = 査(b);
            int e = 査(d);
            return sg_沐.査(o - e);
        }
    }

    internal class acd : sg_稾
    {
        internal acd(sg_稭 A_0) : base(A_0)
        {
        }


        protected override sg_礿 眰(int A_0, int A_1)
        {
            return sg_礿.efr;
        }

        protected override void 睁(sg_箴 A_0, sg_窂 A_1)
        {
        }

        protected override void 睒(double A_0, out int A_1, out int A_2, out int A_3, out int A_4)
        {
            if (椋())
            {
                A_1 = 梶() + 50;
                A_3 = 梥() - 50;
                A_2 = A_4 = 梔() + 50;
                return;
            }

            A_1 = A_3 = 梶() + 60;
            A_2 = 梔();
            A_4 = 棘() - 60;
        }

        protected override void 督(double A_0, out int A_1, out int A_2)
        {
            if (椋())
            {
                A_1 = 梶() + 50;
                A_2 = 梔() + 50;
                return;
            }

            A_1 = 梶() + 60;
            A_2 = 棘() - 60;
        }

        protected override void 睴(double A_0, out int A_1, out int A_2)
        {
            if (椋())
            {
                A_1 = 梶() + 50;
                A_2 = 梔() + 50;
                return;
            }

            A_1 = 梶() + 60;
            A_2 = 棘() - 60;
        }

        protected override void 瞅(sg_箴 A_0, sg_穱 A_1)
        {
        }
    }

    internal class ace : sg_稾
    {
        private readonly sg_稾.act.acu eii;
        private readonly sg_稾.ace.acf.acg eij;
        private readonly sg_礮[] eik;
        private readonly sg_礮[] eil;
        private sg_稾.acl eim;
        private sg_稾.ach ein;
        private float eio;
        private int eip;

        internal ace(sg_稭 A_0) : base(A_0)
        {
            eii = new sg_稾.act.acu();
            eij = new sg_稾.ace.acf.acg(this);
            eik = new sg_礮[1];
            eil = new sg_礮[2];
        }

        [SpecialName]
        internal int 梔()
        {
            return eip;
        }

        internal void 査(sg_磈 A_0, int A_1, double A_2, out int A_3, out int A_4, out int A_5, out int A_6)
        {
            double a = base.栮().矼(A_2);
            double b = 櫸() ? a - 0.2 : a + 0.2;
            int d;
            栮(d = 橎());
            栿(d);
            栌(base.査(a));
            査(base.査(b));
            査(A_0, A_1).穠(桡());
            A_3 = 栿();
            A_4 = 栌();
            A_5 = 栮();
            A_6 = 査();
        }

        protected override sg_礿 眰(int A_0, int A_1)
        {
            int e = 橎() - (A_0 + A_1);
            int a = 櫧();
            int b = A_1;
            int d = 機();
            return new sg_礿(e, a, b, d);
        }

        protected override void 睁(sg_箴 A_0, sg_窂 A_1)
        {
            base.睁(A_0, A_1);
            if (A_1 <= sg_窂.栌)
            {
                if (!査(A_1))
                {
                    return;
                }

                if (榤())
                {
                    sg_稾.aci.acj @as = ehp.査(0);
                    int a = @as.桡();
                    int b = @as.栮();
                    if (櫸())
                    {
                        int by = a;
                        a = b;
                        b = by;
                    }

                    int d;
                    int e;
                    base.桡().査(a, out d, out e);
                    A_0.栮(d);
                    base.桡().査(b, out d, out e);
                    A_0.査(e);
                }

                if (梃())
                {
                    int o = eij.査();
                    int x = eij.栝();
                    int y = eij.栌();
                    A_0.栌(x + o);
                    A_0.栝(x + o);
                    A_0.栮(y + o);
                    A_0.査(y + o);
                }
            }
        }

        protected override void 睒(double A_0, out int A_1, out int A_2, out int A_3, out int A_4)
        {
            int a;
            int b;
            睴(A_0, out a, out b);
            A_1 = A_3 = a;
            A_2 = A_4 = b;
        }

        protected override void 督(double A_0, out int A_1, out int A_2)
        {
            睴(A_0, out A_1, out A_2);
        }

        protected override void 睴(double A_0, out int A_1, out int A_2)
        {
            A_1 = 橎();
            A_2 = 査(A_0);
        }

        protected override void 瞅(sg_箴 A_0, sg_穱 A_1)
        {
            base.瞅(A_0, A_1);
            switch (A_1)
            {
                case sg_穱.栝:
                {
                    sg_臡.ahc a = 榵();
                    eip = a.桡();
                    if (eip > 0)
                    {
                        eio = (float)(360.0 / eip);
                    }
                    else
                    {
                        eio = 0f;
                    }

                    sg_綡 b = 檣().桲();
                    if (b != null && b.get_HasRadarAxisLabels())
                    {
                        sg_絮 d = b.歍();
                        eim = new sg_稾.acl();
                        ein = new sg_稾.ach();
                        ein.査(d);
                        eim.査(A_0, d, true, false);
                    }
                    else
                    {
                        eim = null;
                        ein = null;
                    }

                    break;
                }
                case sg_穱.栌:
                {
                    int e;
                    base.査(e = (梶() + 梥()) / 2);
                    base.栌(e);
                    base.栝((base.梔() + 棘()) / 2);
                    桡(base.梔());
                    break;
                }
                case sg_穱.桐:
                {
                    if (!査(A_1))
                    {
                        break;
                    }

                    if (梃())
                    {
                        sg_磈 o = A_0.栿();
                        sg_粀 x = A_0.楱();
                        A_0.栮();
                        sg_灻 y = 樛().榵();
                        SpreadsheetGear.IFont @as = eim.査();
                        int by = eim.梔();
                        int @do = 0;
                        int id = 0;
                        sg_窵 @if;
                        float @in;
                        float @is;
                        査(o, eim, out @if, out @in, out @is);
                        eij.栌(梔());
                        for (int on = 0; on < 梔(); on++)
                        {
                            sg_稾.ace.acf op = eij.栮();
                            ein.査(0, on, out sg_炝.瀕 or, out sg_狰 add);
                            add.査(y, or, ref op.ehc, 10, true);
                            sg_皆 ors = op.ehc.桡();
                            string and = ors.ToString();
                            ((sg_筰)op).査(o, x, @as, and, by, @in, @is, @if);
                            if (op.ehc.栮())
                            {
                                ((sg_筰)op).査(op.ehc.査());
                            }

                            int xxx = op.欚();
                            int col = op.櫅();
                            @do = Math.Max(xxx, @do);
                            id = Math.Max(col, id);
                        }

                        int ns = (int)(機() * 0.035);
                        eij.査(ns, @do, id);
                    }
                    else
                    {
                        eij.栿();
                    }

                    break;
                }
                case sg_穱.栮:
                {
                    sg_磈 fqz = A_0.栿();
                    eii.栌(梔());
                    for (int fra = 0; fra < 梔(); fra++)
                    {
                        sg_磻 frb = 査(fqz, fra);
                        eii.栌();
                        査(frb);
                        査(frb, true);
                        査(frb, false);
                        栌(frb, true);
                        栌(frb, false);
                    }

                    if (梃())
                    {
                        eim.梥();
                    }

                    break;
                }
            }
        }

        [SpecialName]
        private bool 梃()
        {
            return ein != null;
        }

        [SpecialName]
        private sg_礮[] 桲()
        {
            return eik;
        }

        [SpecialName]
        private sg_礮[] 桡()
        {
            return eil;
        }

        [SpecialName]
        private int 桐()
        {
            return (int)Math.Round(桲()[0].査(), 2);
        }

        [SpecialName]
        private void 桐(int A_0)
        {
            桲()[0].査(A_0);
        }

        [SpecialName]
        private int 栿()
        {
            return (int)Math.Round(桡()[0].査(), 2);
        }

        [SpecialName]
        private void 栿(int A_0)
        {
            桡()[0].査(A_0);
        }

        [SpecialName]
        private int 栮()
        {
            return (int)Math.Round(桡()[1].査(), 2);
        }

        [SpecialName]
        private void 栮(int A_0)
        {
            桡()[1].査(A_0);
        }

        [SpecialName]
        private int 栝()
        {
            return (int)Math.Round(桲()[0].栌(), 2);
        }

        [SpecialName]
        private void 栝(int A_0)
        {
            桲()[0].栌(A_0);
        }

        [SpecialName]
        private int 栌()
        {
            return (int)Math.Round(桡()[0].栌(), 2);
        }

        [SpecialName]
        private void 栌(int A_0)
        {
            桡()[0].栌(A_0);
        }

        [SpecialName]
        private int 査()
        {
            return (int)Math.Round(桡()[1].栌(), 2);
        }

        [SpecialName]
        private void 査(int A_0)
        {
            桡()[1].栌(A_0);
        }

        private void 査(sg_磈 A_0, sg_稾.acl A_1, out sg_窵 A_2, out float A_3, out float A_4)
        {
            A_2 = sg_窵.栌 | sg_窵.栮;
            A_3 = base.梃() / 4;
            A_4 = 棇() / (梔() / 2 + 1);
            if (A_1.桐())
            {
                int a = A_1.梔();
                if (A_1.栿())
                {
                    A_3 = sg_硑.査(a, A_3, A_4);
                    A_3 = A_3 - A_1.梃();
                    A_4 = 0f;
                }
                else
                {
                    A_2 |= sg_窵.桡;
                    sg_硑.査(a, ref A_3, ref A_4);
                }
            }
            else if (A_1.桡())
            {
                A_2 = sg_窵.栌;
            }
            else
            {
                A_2 |= sg_窵.桡;
            }

            A_3 = Math.Max(A_3, 1f);
        }

        private sg_磻 査(sg_磈 A_0, int A_1)
        {
            float a = A_1 * eio;
            int b = 梶();
            int d = base.梔();
            sg_祐 e = new sg_祐(b, d, (橎() - b) * 2, (橰() - d) * 2);
            sg_磻 o = A_0.竆(a, e);
            o.穏(槨(), 槗());
            return o;
        }

        private void 査(sg_磻 A_0)
        {
            int a = eii.査() - 1;
            sg_稾.act @do = eii.査(a);
            栿(橎());
            栌(櫧());
            栮(橎());
            査(橰());
            A_0.穠(桡());
            int b = 栿();
            int d = 栌();
            int e = 栮();
            int o = 査();
            @do.栌(b);
            @do.栮(d);
            @do.栝(e);
            @do.査(o);
            if (梃())
            {
                栿(橎());
                栌(櫧() - eij.査());
                栮(橎());
                査(橰());
                A_0.穠(桡());
                b = 栿();
                d = 栌();
                e = 栮();
                o = 査();
                sg_祡 id = (sg_祡)eij.査(a);
                int x = id.欚();
                int y = id.櫅();
                int @as = b - x / 2;
                int by = d - y / 2;
                if (b > e)
                {
                    @as = b;
                }
                else if (e > b)
                {
                    @as = b - x;
                }
                else if (d > o)
                {
                    by = d;
                }
                else
                {
                    by = d - y;
                }

                id.桐(@as);
                id.桡(by);
            }
        }

        private void 栌(sg_磻 A_0, bool A_1)
        {
            sg_祲.aca a = A_1 ? 櫖().桡() : 櫖().梃();
            int b = a.査();
            if (b > 1 && 梔() > 1)
            {
                int d = 0;
                int e = eii.査() - 1;
                int op = 櫸() ? 0 : 1;
                int o = 櫸() ? b - 2 : b - 1;
                bool x = e == 梔() - 1;
                bool y = e > 0;
                sg_稾.act @as = eii.査(e);
                sg_祲.aca by;
                sg_祲.aca @do = null;
                sg_祲.aca id = null;
                if (A_1)
                {
                    by = @as.桡();
                    if (x)
                    {
                        @do = eii.査(0).桡();
                    }

                    if (y)
                    {
                        id = eii.査(e - 1).桡();
                    }
                }
                else
                {
                    by = @as.梃();
                    if (x)
                    {
                        @do = eii.査(0).梃();
                    }

                    if (y)
                    {
                        id = eii.査(e - 1).梃();
                    }
                }

                by.栌(b - 1);
                for (int @if = op; @if <= o; @if++)
                {
                    sg_祲 @in = a.査(@if);
                    桐(@in.栌());
                    栝(@in.栮());
                    A_0.穠(桲());
                    int @is = 桐();
                    int ns = 栝();
                    by.査(@is, ns, @is, ns);
                    if (id != null)
                    {
                        id.査(d, @is, ns);
                    }

                    if (@do != null)
                    {
                        @in = @do.査(d);
                        by.査(d, @in.栌(), @in.栮());
                    }

                    d++;
                }
            }
        }

        private void 査(sg_磻 A_0, bool A_1)
        {
            sg_祲.aca a = A_1 ? 櫖().桲() : 櫖().梔();
            int b = a.査();
            if (b > 1)
            {
                int d = eii.査() - 1;
                int @do = 櫸() ? 0 : 1;
                int e = 櫸() ? b - 2 : b - 1;
                sg_稾.act o = eii.査(d);
                sg_祲.aca x = A_1 ? o.桲() : o.梔();
                x.栌(b - 1);
                for (int y = @do; y <= e; y++)
                {
                    sg_祲 @as = a.査(y);
                    栿(@as.栌());
                    栌(@as.栮());
                    栮(@as.栝());
                    査(@as.栿());
                    A_0.穠(桡());
                    x.査(栿(), 栌(), 栮(), 査());
                }
            }
        }

        internal class acf : sg_筰
        {
            private readonly sg_稾.ace.acf.acg 査;

            internal acf(sg_稾.ace.acf.acg A_0)
            {
                査 = A_0;
            }

            [SpecialName]
            internal override sg_础 盽()
            {
                return sg_础.榤;
            }

            [DefaultMember("Item")]
            internal class acg
            {
                private readonly sg_稾.ace eiq;
                private readonly List<sg_稾.ace.acf> eir;
                private int eis;
                private int eit;
                private int eiu;

                internal acg(sg_稾.ace A_0)
                {
                    eiq = A_0;
                    eir = new List<sg_稾.ace.acf>();
                }

                [SpecialName]
                internal sg_稾.ace.acf 査(int A_0)
                {
                    return eir[A_0];
                }

                [SpecialName]
                internal int 査()
                {
                    return eiu;
                }

                [SpecialName]
                internal int 栌()
                {
                    return eit;
                }

                [SpecialName]
                internal int 栝()
                {
                    return eis;
                }

                internal sg_稾.ace.acf 栮()
                {
                    sg_稾.ace.acf a = new sg_稾.ace.acf(this);
                    eir.Add(a);
                    return a;
                }

                internal void 栿()
                {
                    eir.Clear();
                    eiu = 0;
                    eit = 0;
                    eis = 0;
                }

                internal void 査(int A_0, int A_1, int A_2)
                {
                    eiu = A_0;
                    eis = A_1;
                    eit = A_2;
                }

                internal void 栌(int A_0)
                {
                    栿();
                    eir.Capacity = A_0;
                }
            }
        }
    }

    internal class ach
    {
        private sg_炝.瀕 eiv;
        private sg_炝.瀕 栌;
        private sg_當.xv 栝;
        private sg_狰 栮;
        private bool 栿;
        private bool 桐;

        internal ach()
        {
            eiv = new sg_炝.瀕(false);
            eiv.櫸();
        }

        [SpecialName]
        internal bool 査()
        {
            return 桐;
        }

        internal void 査(sg_絮 A_0)
        {
            sg_絮.afd a = A_0.棇();
            sg_臡.ahc b = A_0.栌(true);
            sg_艘 d = b.栿();
            栝 = null;
            栌 = null;
            栿 = true;
            if (d != null)
            {
                栝 = d.槗();
                sg_聫 e = d.棇();
                if (e == sg_聫.栌)
                {
                    栿 = !a.梶().棩();
                }

                sg_肍 o = d.榓();
                if (o == sg_肍.査)
                {
                    栌 = new sg_炝.瀕(false);
                }
            }

            栮 = a.栝();
            桐 = b.棘();
        }

        internal void 査(int A_0, int A_1, out sg_炝.瀕 A_2, out sg_狰 A_3)
        {
            A_2 = eiv;
            A_3 = 栮;
            if (栝 != null)
            {
                if (栌 != null)
                {
                    A_2 = 栌;
                    栌.栌((double)(A_1 + 1));
                }
                else
                {
                    sg_炝.瀕 a;
                    if (桐)
                    {
                        a = 栝.査(A_0, A_1);
                    }
                    else
                    {
                        a = 栝.栮(A_1);
                    }

                    if (a != null && !a.樊())
                    {
                        A_2 = a;
                        if (栿)
                        {
                            A_3 = 栝.栝(A_1);
                        }
                    }
                }
            }
        }
    }

    internal class aci : sg_筰
    {
        private readonly sg_稾.aci.acj 査;

        internal aci(sg_稾.aci.acj A_0)
        {
            査 = A_0;
        }

        [SpecialName]
        internal override sg_础 盽()
        {
            return sg_础.榤;
        }

        [DefaultMember("Item")]
        internal class acj
        {
            private readonly sg_稾.aci.acj.ack eiw;
            private readonly List<sg_稾.aci> eix;
            private int eiy;
            private int eiz;
            private int eja;
            private int ejb;
            private int ejc;
            private sg_礿 ejd;

            internal acj(sg_稾.aci.acj.ack A_0)
            {
                eiw = A_0;
                eix = new List<sg_稾.aci>();
            }

            [SpecialName]
            internal sg_稾.aci 査(int A_0)
            {
                return eix[A_0];
            }

            [SpecialName]
            internal sg_稾 査()
            {
                return eiw.査();
            }

            [SpecialName]
            internal int 栌()
            {
                return eix.Count;
            }

            [SpecialName]
            internal sg_稾.aci 栝()
            {
                if (栌() <= 0)
                {
                    return null;
                }

                return eix[0];
            }

            [SpecialName]
            internal int 栮()
            {
                sg_稾.aci a = 栝();
                if (a == null)
                {
                    return 0;
                }

                return a.櫅();
            }

            [SpecialName]
            internal int 栿()
            {
                sg_稾.aci a = 栝();
                if (a == null)
                {
                    return 0;
                }

                return a.欚();
            }

            [SpecialName]
            internal sg_稾.aci 桐()
            {
                if (栌() <= 0)
                {
                    return null;
                }

                return eix[栌() - 1];
            }

            [SpecialName]
            internal int 桡()
            {
                sg_稾.aci a = 桐();
                if (a == null)
                {
                    return 0;
                }

                return a.櫅();
            }

            [SpecialName]
            internal int 桲()
            {
                sg_稾.aci a = 桐();
                if (a == null)
                {
                    return 0;
                }

                return a.欚();
            }

            [SpecialName]
            internal int 梃()
            {
                return eiz;
            }

            [SpecialName]
            internal int 梔()
            {
                return eiy;
            }

            [SpecialName]
            internal int 梥()
            {
                return ejc;
            }

            [SpecialName]
            internal int 梶()
            {
                return ejb + eja;
            }

            internal void 査(int A_0, int A_1, int A_2, int A_3, int A_4)
            {
                ejb = A_0;
                ejc = A_1;
                eja = A_2;
                eiy = A_3;
                eiz = A_4;
            }

            internal void 査(sg_箴 A_0)
            {
                ejd = 査().眰(ejb, ejc);
            }

            internal void 栌(int A_0)
            {
                if (A_0 < 栌())
                {
                    eix.RemoveRange(A_0, 栌() - A_0);
                }
                else if (栌() < A_0)
                {
                    eix.Capacity = A_0;
                    for (; 栌() < A_0;)
                    {
                        eix.Add(new sg_稾.aci(this));
                    }
                }
            }

            [DefaultMember("Item")]
            internal class ack
            {
                private readonly sg_稾 eje;
                private readonly List<sg_稾.aci.acj> ejf;
                private sg_礿 ejg;

                internal ack(sg_稾 A_0)
                {
                    eje = A_0;
                    ejf = new List<sg_稾.aci.acj>();
                }

                [SpecialName]
                internal sg_稾.aci.acj 査(int A_0)
                {
                    return ejf[A_0];
                }

                [SpecialName]
                internal sg_稾 査()
                {
                    return eje;
                }

                [SpecialName]
                internal int 栌()
                {
                    return ejf.Count;
                }

                [SpecialName]
                internal sg_稾.aci.acj 栝()
                {
                    return ejf[0];
                }

                [SpecialName]
                internal bool 栮()
                {
                    return 栌() > 0;
                }

                [SpecialName]
                internal int 栿()
                {
                    int a = 0;
                    for (int b = ejf.Count, d = 0; d < b; d++)
                    {
                        a += ejf[d].梥();
                    }

                    return a;
                }

                internal void 桐()
                {
                    ejf.Clear();
                }

                internal void 査(sg_箴 A_0)
                {
                    ejg = sg_礿.efr;
                    for (int a = ejf.Count, b = 0; b < a; b++)
                    {
                        sg_稾.aci.acj d = ejf[b];
                        d.査(A_0);
                        if (b == 0)
                        {
                            ejg = d.ejd;
                        }
                        else
                        {
                            ejg = sg_礿.査(ejg, d.ejd);
                        }
                    }
                }

                internal void 栌(int A_0)
                {
                    if (A_0 < 栌())
                    {
                        ejf.RemoveRange(A_0, 栌() - A_0);
                        ejf.TrimExcess();
                    }
                    else if (栌() < A_0)
                    {
                        ejf.Capacity = A_0;
                        for (; 栌() < A_0;)
                        {
                            ejf.Add(new sg_稾.aci.acj(this));
                        }
                    }
                }
            }
        }
    }

    internal class acl
    {
        private SpreadsheetGear.IFont ejh;
        private float eji;
        private float ejj;
        private int ejk;
        private bool ejl;
        private bool ejm;
        private bool ejn;
        private bool ejo;
        private bool ejp;
        private int ejq;
        private float ejr;
        private int 梶;

        [SpecialName]
        internal SpreadsheetGear.IFont 査()
        {
            return ejh;
        }

        [SpecialName]
        internal float 栌()
        {
            return ejj;
        }

        [SpecialName]
        internal double 栝()
        {
            return 査().Size;
        }

        [SpecialName]
        internal bool 栮()
        {
            return ejl;
        }

        [SpecialName]
        internal bool 栿()
        {
            return ejo;
        }

        [SpecialName]
        internal bool 桐()
        {
            return ejm;
        }

        [SpecialName]
        internal bool 桡()
        {
            return ejn;
        }

        [SpecialName]
        internal int 桲()
        {
            return 梶;
        }

        [SpecialName]
        internal float 梃()
        {
            return ejr;
        }

        [SpecialName]
        internal int 梔()
        {
            return ejk;
        }

        internal void 梥()
        {
            ejh = null;
        }

        internal void 査(int A_0, out int A_1, out int A_2)
        {
            if (栿())
            {
                if (ejp)
                {
                    A_1 = A_0 - ejq;
                    A_2 = ejq;
                }
                else
                {
                    A_1 = ejq;
                    A_2 = A_0 - ejq;
                }
            }
            else
            {
                A_1 = A_2 = A_0 / 2;
            }
        }

        internal void 査(sg_箴 A_0, sg_絮 A_1, bool A_2, bool A_3)
        {
            sg_磈 a = A_0.栿();
            sg_粀 b = A_0.楱();
            sg_絮.afd d = A_1.棇();
            sg_稾.aci e = A_0.概();
            ejh = d.get_Font();
            e.眎();
            ((sg_秘)e).査(ejh);
            ((sg_秘)e).査("000000");
            ((sg_秘)e).梔(false);
            ((sg_筰)e).査(a, b);
            ejj = e.橰();
            eji = e.機();
            int o = d.get_Orientation();
            ejl = o == int.MinValue;
            if (ejl)
            {
                o = 0;
            }

            査(o, A_2, A_3);
        }

        internal void 査(int A_0, bool A_1, bool A_2)
        {
            ejk = A_0;
            ejm = ejk != 0 && ejk >= -90 && ejk <= 90;
            ejo = ejm && ejk != -90 && ejk != 90;
            ejn = ejk == 255;
            if (ejo)
            {
                double @do = Math.Abs(ejk) * Math.PI / 180.0;
                double a = Math.Sin(@do);
                double b = Math.Cos(@do);
                double d = Math.Tan(@do);
                ejr = Math.Abs(eji * 40f / 100f);
                bool e;
                if (A_1)
                {
                    e = ejk < 0;
                    ejp = A_2 != e;
                    ejq = (int)Math.Ceiling(Math.Abs(eji * b * 50.0 / 100.0));
                    梶 = (int)Math.Abs(eji * d);
                }
                else
                {
                    bool o = ejk > 0;
                    ejp = A_2 != o;
                    ejq = (int)Math.Ceiling(Math.Abs(eji * a * 50.0 / 100.0));
                    梶 = (int)Math.Abs(eji / a);
                }
            }
        }

        public acl()
        {
        }
    }

    internal abstract class acm
    {
        private readonly sg_稾 ejs;
        private sg_絮.aez ejt;
        private sg_脕 栝;
        private double 栮;
        private sg_祲.aca eju;
        private sg_祲.aca ejv;
        private int ejw;
        private int ejx;
        private int ejy;
        private int ejz;
        private int eka;
        private int ekb;
        private int ekc;
        private int ekd;
        private int eke;
        private int ekf;
        private int 椋;
        private int 検;

        [SpecialName]
        protected abstract int 瞖();

        internal abstract bool 瞧(sg_箴 A_0, sg_第 A_1);

        internal abstract double 矉();

        internal abstract double 砯(int A_0);

        internal abstract double 矚(double A_0);

        internal abstract double 矫(double A_0);

        internal abstract double 矼(double A_0);

        internal abstract double 础(int A_0);

        protected abstract void 硑(int A_0, int A_1, out sg_炝.瀕 A_2, out sg_狰 A_3);

        protected abstract void 砍(sg_絿.afm.afn A_0, sg_臡.ahc A_1);

        protected abstract void 硢();

        internal acm(sg_稾 A_0)
        {
            ejs = A_0;
        }

        [SpecialName]
        internal sg_脕 栿()
        {
            return 栝;
        }

        internal virtual double 礌(bool A_0)
        {
            return 0.0;
        }

        internal virtual int 碷(int A_0)
        {
            return A_0;
        }

        internal virtual void 磻(ref double A_0, ref double A_1)
        {
        }

        internal virtual bool 祡(double A_0)
        {
            return true;
        }

        internal virtual bool 礝(double A_0, bool A_1, bool A_2)
        {
            return true;
        }

        internal void 査(sg_絮.aez A_0, sg_脕 A_1)
        {
            ejt = A_0;
            栝 = A_1;
        }

        internal void 査(sg_箴 A_0, sg_笛 A_1)
        {
            switch (A_1)
            {
                case sg_笛.栌:
                    this.砍(梔(), 梥());
                    break;
                case sg_笛.栝:
                    sg_稾.aci.acj.ack a = 桐().欚();
                    if (桐().榤())
                    {
                        sg_灻 b = 梃().榵();
                        sg_磈 d = A_0.栿();
                        sg_粀 e = A_0.楱();
                        sg_碷 fss = A_0.栮();
                        SpreadsheetGear.IFont o = 棩().査();
                        double x = 棩().栝();
                        bool y = this.棇();
                        double @as = 100 * x / 100.0;
                        int by = fss.桐(@as);
                        int @do = 棩().梔();
                        int id = 硳();
                        int @if = 0;
                        a.栌(id);
                        for (int @in = 0; @in < id; @in++)
                        {
                            sg_稾.aci.acj @is = a.査(@in);
                            int ns = 磈(@in);
                            int on = 磙(@in);
                            瞸(d, @in, out sg_窵 op, out float or, out float add);
                            @is.栌(ns);
                            int and = 0;
                            int col = 0;
                            for (int frd = 0; frd < ns; frd++)
                            {
                                int fre = frd * on;
                                sg_稾.aci frf = @is.査(frd);
                                硑(@in, fre, out sg_炝.瀕 frg, out sg_狰 frh);
                                frh.査(b, frg, ref frf.ehc, 10, true);
                                string fri = frf.ehc.桡().ToString();
                                ((sg_筰)frf).査(d, e, o, fri, @do, or, add, op);
                                if (frf.ehc.栮())
                                {
                                    ((sg_筰)frf).査(frf.ehc.査());
                                }

                                int fsa = frf.欚();
                                int fsb = frf.櫅();
                                and = Math.Max(fsa, and);
                                col = Math.Max(fsb, col);
                            }

                            int fsc = by;
                            if (y)
                            {
                                fsc += and;
                            }
                            else
                            {
                                fsc += col;
                            }

                            @is.査(@if, fsc, by, and, col);
                            @if += fsc;
                        }
                    }
                    else
                    {
                        a.桐();
                    }

                    break;
                case sg_笛.査:
                    sg_稾.aci.acj.ack fsd = 桐().欚();
                    bool fse = 棇();
                    bool fsf = 桐().榤();
                    bool fsg = 桐().概();
                    bool fsh = 桐().榓();
                    int fsi = 磪();
                    int fsj = 碕();
                    bool fsk;
                    int fsl;
                    this.査(A_0, fsi, true);
                    if (fsf || fsg || fsh)
                    {
                        bool fsm = 桐().椭();
                        for (int fsn = fsf ? fsd.栌() : 1, fso = 0; fso < fsn; fso++)
                        {
                            bool fsp = fso == 0 && (fsg || fsh);
                            int fsq = 0;
                            int ftq = 0;
                            sg_稾.aci.acj fsr;
                            int ftp;
                            int fst;
                            int fsu;
                            if (fsf)
                            {
                                fsr = fsd.査(fso);
                                ftp = this.磈(fso);
                                fst = this.磙(fso);
                                fsu = fsr.梶();
                            }
                            else
                            {
                                fsr = null;
                                ftp = 0;
                                fst = 1;
                                fsu = 0;
                            }

                            for (int fsv = 0; fsv < fsi; fsv++)
                            {
                                double fsw = this.础(fsv);
                                if (fsp && fsq * fsj == fsv)
                                {
                                    double fsx = 矫(fsw);
                                    this.査(fsx);
                                    fsq++;
                                }

                                if (fsf && ftq < ftp && ftq * fst == fsv)
                                {
                                    double fsy = 矚(fsw);
                                    桐().督(fsy, out int fsz, out int ft);
                                    sg_祡 fta = (sg_祡)fsr.査(ftq);
                                    int ftb = fta.欚();
                                    int ftc = fta.櫅();
                                    int ftd;
                                    int fte;
                                    if (fse)
                                    {
                                        if (fsm)
                                        {
                                            ftd = fsz + fsu;
                                        }
                                        else
                                        {
                                            ftd = fsz - (ftb + fsu);
                                        }

                                        int ftf;
                                        int ftg;
                                        棩().査(ftc, out ftf, out ftg);
                                        fte = ft - ftf;
                                    }
                                    else
                                    {
                                        if (fsm)
                                        {
                                            fte = ft - (ftc + fsu);
                                        }
                                        else
                                        {
                                            fte = ft + fsu;
                                        }

                                        int fth;
                                        int fti;
                                        棩().査(ftb, out fth, out fti);
                                        ftd = fsz - fth;
                                    }

                                    fta.桐(ftd);
                                    fta.桡(fte);
                                    ftq++;
                                }
                            }
                        }
                    }

                    bool ftj = 桐().楠();
                    fsk = 桐().楱();
                    fsl = 碄();
                    this.査(A_0, fsl, false);
                    if (ftj || fsk)
                    {
                        int ftk = 0;
                        for (int ftl = 0; ftl < fsl; ftl++)
                        {
                            if (ftk * fsj == ftl)
                            {
                                double ftm = 砯(ftl);
                                double ftn = 矫(ftm);
                                this.査(ftn);
                                ftk++;
                            }
                        }
                    }

                    this.硢();
                    break;
            }
        }

        [SpecialName]
        protected sg_稾 桐()
        {
            return ejs;
        }

        [SpecialName]
        protected sg_絮 桡()
        {
            return 桐().檣();
        }

        [SpecialName]
        protected sg_絮.aez 桲()
        {
            return ejt;
        }

        [SpecialName]
        protected sg_絿 梃()
        {
            return 棘().栝();
        }

        [SpecialName]
        protected sg_絿.afm.afn 梔()
        {
            return 桲().栮();
        }

        [SpecialName]
        protected sg_臡.ahc 梥()
        {
            return 桲().査(true);
        }

        [SpecialName]
        protected bool 梶()
        {
            return 桐().椭();
        }

        [SpecialName]
        protected bool 棇()
        {
            return 桐().椋();
        }

        [SpecialName]
        protected virtual int 硳()
        {
            return 1;
        }

        [SpecialName]
        protected virtual int 磪()
        {
            return 瞖();
        }

        [SpecialName]
        protected virtual int 碄()
        {
            return 0;
        }

        [SpecialName]
        protected sg_篖 棘()
        {
            return 桐().桲();
        }

        [SpecialName]
        protected sg_稾.acl 棩()
        {
            return 桐().桡();
        }

        [SpecialName]
        protected virtual int 碕()
        {
            return 1;
        }

        [SpecialName]
        protected sg_絮.afd 棺()
        {
            return 桐().栝();
        }

        protected virtual void 瞸(sg_磈 A_0, int A_1, out sg_窵 A_2, out float A_3, out float A_4)
        {
            A_2 = sg_窵.栌 | sg_窵.栿;
            A_3 = A_4 = 0f;
        }

        protected virtual int 磈(int A_0)
        {
            return this.磪();
        }

        protected virtual int 磙(int A_0)
        {
            return 1;
        }

        private void 査(double A_0)
        {
            if (eju != null)
            {
                桐().睴(A_0, out int a, out int b);
                int d = a - ejw;
                int e = b - ejx;
                int o = a + ejy;
                int x = b + ejz;
                if (eke != d || ekf != e || 椋 != o || 検 != x)
                {
                    eju.査(d, e, o, x);
                    eke = d;
                    ekf = e;
                    椋 = o;
                    検 = x;
                }
            }

            if (ejv != null)
            {
                桐().睒(A_0, out int y, out int @as, out int by, out int @do);
                if (eka != y || ekb != @as || ekc != by || ekd != @do)
                {
                    ejv.査(y, @as, by, @do);
                    eka = y;
                    ekb = @as;
                    ekc = by;
                    ekd = @do;
                }
            }
        }

        private void 査(sg_箴 A_0, int A_1, bool A_2)
        {
            sg_稾.act a = 桐().櫖();
            eju = null;
            ejv = null;
            ejz = 0;
            ejw = 0;
            ejy = 0;
            ejx = 0;
            eka = int.MinValue;
            ekb = int.MinValue;
            ekc = int.MinValue;
            ekd = int.MinValue;
            eke = int.MinValue;
            ekf = int.MinValue;
            椋 = int.MinValue;
            検 = int.MinValue;
            SpreadsheetGear.Charts.TickMark b;
            double d;
            if (A_2)
            {
                if (桐().概())
                {
                    eju = a.桲();
                    eju.栌(A_1);
                }
                else
                {
                    a.桲().栌();
                }

                if (桐().榓())
                {
                    ejv = a.桡();
                    ejv.栌(A_1);
                }
                else
                {
                    a.桡().栌();
                }

                b = 桐().棺();
                d = 30.0;
            }
            else
            {
                if (桐().楠())
                {
                    eju = a.梔();
                    eju.栌(A_1);
                }
                else
                {
                    a.梔().栌();
                }

                if (桐().楱())
                {
                    ejv = a.梃();
                    ejv.栌(A_1);
                }
                else
                {
                    a.梃().栌();
                }

                b = 桐().棩();
                d = 20.0;
            }

            double e = 棩().栝();
            double o = d * e / 100.0;
            int x = A_0.栮().桐(o);
            bool y = b != SpreadsheetGear.Charts.TickMark.Outside;
            bool @as = b != SpreadsheetGear.Charts.TickMark.Inside;
            if (桐().検())
            {
                bool by = y;
                y = @as;
                @as = by;
            }

            if (棇())
            {
                if (y)
                {
                    ejy = x;
                }

                if (@as)
                {
                    ejw = x;
                }
            }
            else
            {
                if (y)
                {
                    ejx = x;
                }

                if (@as)
                {
                    ejz = x;
                }
            }
        }

        internal abstract class acn : sg_稾.acm
        {
            private int ekg;
            private int ekh;
            private bool eki;
            private bool 栮;

            /// <summary>
            /// Gets the point count.
            /// </summary>
            /// <value>The point count.</value>
            [SpecialName]
            protected abstract int 砞();

            internal acn(sg_稾 A_0) : base(A_0)
            {
            }

            [SpecialName]
            protected override int 瞖()
            {
                int a = 砞();
                if (栮)
                {
                    a++;
                }

                return Math.Max(a, 2);
            }

            protected virtual void 碦(int A_0)
            {
            }

            internal override bool 瞧(sg_箴 A_0, sg_第 A_1)
            {
                switch (A_1)
                {
                    case sg_第.査:
                        碦(100);
                        break;
                    case sg_第.栌:
                        if (査() || 栌())
                        {
                            if (桐().欚().栮())
                            {
                                sg_稾.aci.acj a = 桐().欚().栝();
                                int b = a.栌();
                                if (b > 1)
                                {
                                    int d;
                                    int e;
                                    if (棇())
                                    {
                                        e = 桐().機();
                                        if (棩().栿())
                                        {
                                            d = 棩().桲();
                                        }
                                        else
                                        {
                                            d = a.梃();
                                        }
                                    }
                                    else
                                    {
                                        e = 桐().樬();
                                        if (棩().栿())
                                        {
                                            d = 棩().桲();
                                        }
                                        else
                                        {
                                            d = a.梔();
                                        }
                                    }

                                    if (e > 0 && d * b > e)
                                    {
                                        if (査())
                                        {
                                            int o = 棩().梔();
                                            if (o < 90)
                                            {
                                                o += 45;
                                                棩().査(o, 棇(), 梶());
                                                return false;
                                            }
                                        }

                                        if (栌())
                                        {
                                            if (査())
                                            {
                                                棩().査(0, 棇(), 梶());
                                            }

                                            int x = e / d;
                                            碦(x);
                                            return false;
                                        }
                                    }
                                }
                            }
                        }

                        break;
                }

                return true;
            }

            protected override void 瞸(sg_磈 A_0, int A_1, out sg_窵 A_2, out float A_3, out float A_4)
            {
                A_2 = sg_窵.栌 | sg_窵.栮;
                A_3 = A_4 = 0f;
                if (A_1 == 0)
                {
                    桐().欚().栝();
                    int b = this.磈(A_1);
                    if (b > 0)
                    {
                        bool d = 棇();
                        if (d)
                        {
                            A_3 = 桐().梃() / 2;
                            A_4 = 桐().機() / b;
                        }
                        else
                        {
                            A_3 = 桐().樬() / b;
                            A_4 = 桐().棇() / 2;
                        }

                        if (棩().桐())
                        {
                            int e = 棩().梔();
                            if (棩().栿())
                            {
                                if (d)
                                {
                                    A_4 = 桐().槹();
                                }
                                else
                                {
                                    A_3 = 桐().槆();
                                }

                                A_3 = sg_硑.査(e, A_3, A_4);
                                A_3 = A_3 - 棩().梃();
                                A_4 = 0f;
                            }
                            else
                            {
                                if (d)
                                {
                                    A_2 = A_2 | sg_窵.桐 | sg_窵.桲;
                                }
                                else
                                {
                                    A_2 = A_2 | sg_窵.桡;
                                }

                                sg_硑.査(e, ref A_3, ref A_4);
                            }
                        }
                        else if (棩().桡())
                        {
                            A_2 = sg_窵.栌;
                            if (d)
                            {
                                A_2 = A_2 | sg_窵.栿;
                            }
                        }
                        else
                        {
                            if (d)
                            {
                                A_2 |= sg_窵.桡;
                            }
                            else
                            {
                                A_2 |= sg_窵.桲;
                            }
                        }

                        A_3 = Math.Max(A_3, 1f);
                    }
                }
            }

            internal override double 矉()
            {
                switch (ejt.緶())
                {
                    case SpreadsheetGear.Charts.AxisCrosses.Custom:
                        base.栮 = ejt.縘();
                        base.栮 = Math.Max(base.栮, 1.0);
                        base.栮 = Math.Min(base.栮, 栝() + 1);
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                        base.栮 = 栝() + 1;
                        break;
                    default:
                        base.栮 = 1.0;
                        break;
                }

                return base.栮 - 1.0;
            }

            internal override double 矚(double A_0)
            {
                if (栮)
                {
                    A_0 = A_0 + 0.5;
                }

                return A_0 / 栝();
            }

            internal override double 矫(double A_0)
            {
                return A_0 / 栝();
            }

            internal override double 矼(double A_0)
            {
                return 矚(A_0);
            }

            protected override void 砍(sg_絿.afm.afn A_0, sg_臡.ahc A_1)
            {
                ekg = ejt.粳();
                eki = ejt.粑();
                ekh = eki ? 1 : ejt.籯();
                栮 = true;
            }

            [SpecialName]
            private int 栝()
            {
                return 瞖() - 1;
            }

            [SpecialName]
            private bool 栌()
            {
                return eki;
            }

            [SpecialName]
            private bool 査()
            {
                return 棩().栮() && !棇();
            }

            internal class aco : sg_稾.acm.acn
            {
                private sg_狰 査;

                internal aco(sg_稾 A_0) : base(A_0)
                {
                }

                [SpecialName]
                protected override int 砞()
                {
                    return 2;
                }

                internal override bool 瞧(sg_箴 A_0, sg_第 A_1)
                {
                    return true;
                }

                internal override double 砯(int A_0)
                {
                    return 0.0;
                }

                internal override double 础(int A_0)
                {
                    return A_0;
                }

                protected override void 硑(int A_0, int A_1, out sg_炝.瀕 A_2, out sg_狰 A_3)
                {
                    A_2 = new sg_炝.瀕(false);
                    A_2.栌((double)(A_1 + 1));
                    A_3 = 査;
                }

                protected override void 砍(sg_絿.afm.afn A_0, sg_臡.ahc A_1)
                {
                    base.砍(A_0, A_1);
                    査 = 棺().栝();
                }

                protected override void 硢()
                {
                }
            }

            internal class acp : sg_稾.acm.acn
            {
                private readonly sg_稾.ach ekj;
                private int 栌;
                private int 栝;

                internal acp(sg_稾 A_0) : base(A_0)
                {
                    ekj = new sg_稾.ach();
                }

                [SpecialName]
                protected override int 砞()
                {
                    return 栝;
                }

                [SpecialName]
                protected override int 硳()
                {
                    return this.栌;
                }

                [SpecialName]
                protected override int 碄()
                {
                    return base.栝() * 2 + 1;
                }

                [SpecialName]
                protected override int 碕()
                {
                    return ekg;
                }

                protected override void 碦(int A_0)
                {
                    A_0 = Math.Max(A_0, 1);
                    while (磈(0) > A_0)
                    {
                        int a = 査() / A_0;
                        if (ekh >= a)
                        {
                            ekh++;
                        }
                        else
                        {
                            ekh = a;
                        }
                    }
                }

                internal override int 碷(int A_0)
                {
                    return Math.Min(A_0, 栝);
                }

                protected override int 磈(int A_0)
                {
                    int a = 査();
                    if (A_0 == 0 && ekh > 1)
                    {
                        int b = a / ekh;
                        if ((b - 1) * ekh + ekh < a)
                        {
                            b++;
                        }

                        a = b;
                    }

                    return a;
                }

                protected override int 磙(int A_0)
                {
                    if (A_0 == 0)
                    {
                        return ekh;
                    }

                    return 1;
                }

                internal override double 砯(int A_0)
                {
                    return A_0 / 2 + A_0 % 2 * 0.5;
                }

                internal override double 础(int A_0)
                {
                    return A_0;
                }

                protected override void 硑(int A_0, int A_1, out sg_炝.瀕 A_2, out sg_狰 A_3)
                {
                    ekj.査(A_0, A_1, out A_2, out A_3);
                }

                protected override void 砍(sg_絿.afm.afn A_0, sg_臡.ahc A_1)
                {
                    base.砍(A_0, A_1);
                    ekj.査(桡());
                    this.栌 = 1;
                    if (ekj.査())
                    {
                        ekg = 1;
                        ekh = 1;
                    }

                    if (A_0.栿() && A_1.椋())
                    {
                        栮 = ejt.緔();
                    }

                    栝 = A_1.桡();
                }

                protected override void 硢()
                {
                    ((sg_絮.aez.afa.afb)ejt).査(ekh, 棩().梔(), ((sg_稾.acm)this).栮);
                }

                [SpecialName]
                private int 査()
                {
                    int a = 瞖();
                    if (栮)
                    {
                        a--;
                    }

                    return a;
                }
            }

            internal class acq : sg_稾.acm.acn
            {
                private readonly List<sg_炝.瀕> ekk;
                private sg_臲 ekl;
                private sg_狰 ekm;
                private TimeUnit 栮;
                private TimeUnit 栿;
                private int 桐;
                private int 桡;
                private bool 桲;

                internal acq(sg_稾 A_0) : base(A_0)
                {
                    ekk = new List<sg_炝.瀕>();
                }

                [SpecialName]
                protected override int 砞()
                {
                    return ekl.栝();
                }

                [SpecialName]
                protected override int 磪()
                {
                    return ekk.Count;
                }

                protected override void 碦(int A_0)
                {
                    A_0 = Math.Max(A_0, 1);
                    while (磪() == 0 || 桲 && 磪() > A_0)
                    {
                        if (桲)
                        {
                            if (磪() > A_0)
                            {
                                switch (栮)
                                {
                                    case TimeUnit.Days:
                                        switch (桐)
                                        {
                                            case 1:
                                                桐++;
                                                break;
                                            case 2:
                                                桐 = 7;
                                                break;
                                            case 7:
                                            case 14:
                                                桐 += 7;
                                                break;
                                            default:
                                                桐 = 1;
                                                栮++;
                                                break;
                                        }

                                        break;
                                    case TimeUnit.Months:
                                        if (桐 < 11)
                                        {
                                            桐++;
                                        }
                                        else
                                        {
                                            桐 = 1;
                                            栮++;
                                        }

                                        break;
                                    case TimeUnit.Years:
                                        桐++;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            桐 = 桡;
                            栮 = 栿;
                        }

                        ekl.査(ekk, 栮, 桐);
                    }
                }

                internal override bool 瞧(sg_箴 A_0, sg_第 A_1)
                {
                    if (A_1 == sg_第.査)
                    {
                        桐 = 1;
                        栮 = 栝();
                        ekk.Clear();
                    }

                    return base.瞧(A_0, A_1);
                }

                internal override double 矉()
                {
                    SpreadsheetGear.Charts.AxisCrosses a = ejt.緶();
                    switch (a)
                    {
                        case SpreadsheetGear.Charts.AxisCrosses.Custom:
                            ((sg_稾.acm)this).栮 = ejt.縘();
                            break;
                        case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                            ((sg_稾.acm)this).栮 = 栌();
                            break;
                        default:
                            ((sg_稾.acm)this).栮 = 査();
                            break;
                    }

                    double b = 査(((sg_稾.acm)this).栮);
                    if (a == SpreadsheetGear.Charts.AxisCrosses.Maximum)
                    {
                        b++;
                    }

                    b = Math.Max(b, 0.0);
                    b = Math.Min(b, base.栝());
                    return b;
                }

                internal override double 砯(int A_0)
                {
                    return 0.0;
                }

                internal override double 础(int A_0)
                {
                    double a = ekk[A_0].檁();
                    return 査(a);
                }

                protected override void 硑(int A_0, int A_1, out sg_炝.瀕 A_2, out sg_狰 A_3)
                {
                    A_2 = ekk[A_1];
                    A_3 = ekm;
                }

                protected override void 砍(sg_絿.afm.afn A_0, sg_臡.ahc A_1)
                {
                    base.砍(A_0, A_1);
                    ekm = 棺().栝();
                    ekl = A_1.梥();
                    桲 = ejt.縺();
                    桡 = (int)ejt.縩();
                    栿 = ejt.繜();
                    ekh = 1;
                    ekg = 1;
                    eki = 桲;
                    if (A_0.栿() && A_1.椋())
                    {
                        base.栮 = ejt.緔();
                    }
                }

                protected override void 硢()
                {
                    ((sg_絮.aez.afa.afb)ejt).査(査(), 栌(), 桐, ((sg_稾.acm)this).栮, 栮, 栝());
                }

                [SpecialName]
                private TimeUnit 栝()
                {
                    return ekl.栌();
                }

                [SpecialName]
                private double 栌()
                {
                    return ekl.桡();
                }

                [SpecialName]
                private double 査()
                {
                    return ekl.桲();
                }

                private double 査(double A_0)
                {
                    return ekl.査(A_0);
                }
            }
        }

        internal abstract class 栌 : sg_稾.acm
        {
            private readonly List<sg_炝.瀕> ekn;
            private readonly List<double> eko;
            private sg_膮 ekp;
            private sg_狰 ekq;
            private double ekr;
            private double 桐;
            private double 桡;
            private double 桲;
            private double 梃;
            private double 梔;
            private double 梥;
            private double 梶;
            private double 棇;
            private double 棘;
            private bool 棩;
            private bool 棺;
            private bool 椋;
            private bool 検;
            private int 椭;
            private double 椾;

            [SpecialName]
            protected abstract int 礮();

            protected abstract int 礿(int A_0);

            protected abstract void 祐();

            internal 栌(sg_稾 A_0) : base(A_0)
            {
                ekn = new List<sg_炝.瀕>();
                eko = new List<double>();
            }

            [SpecialName]
            protected override int 碄()
            {
                return eko.Count;
            }

            [SpecialName]
            protected override int 瞖()
            {
                return ekn.Count;
            }

            internal override bool 瞧(sg_箴 A_0, sg_第 A_1)
            {
                switch (A_1)
                {
                    case sg_第.査:
                        椭 = 1;
                        祐();
                        break;
                    case sg_第.栌:
                        if (椋)
                        {
                            if (base.桐().欚().栮())
                            {
                                sg_稾.aci.acj a = base.桐().欚().栝();
                                int b = a.栌();
                                if (椭 < 礮())
                                {
                                    int d;
                                    int e;
                                    int o = (int)base.棩().栌();
                                    if (base.棇())
                                    {
                                        e = base.桐().機();
                                        int x = a.梃();
                                        if (base.棩().桐())
                                        {
                                            if (base.棩().栿())
                                            {
                                                d = base.棩().桲();
                                            }
                                            else
                                            {
                                                d = Math.Max(x, o);
                                            }
                                        }
                                        else
                                        {
                                            if (!base.桐().椾())
                                            {
                                                e -= x;
                                            }

                                            d = x;
                                        }
                                    }
                                    else
                                    {
                                        e = base.桐().樬();
                                        int y = a.梔();
                                        if (base.棩().桐())
                                        {
                                            if (base.棩().栿())
                                            {
                                                d = base.棩().桲();
                                            }
                                            else
                                            {
                                                e -= y;
                                                d = y;
                                            }
                                        }
                                        else
                                        {
                                            d = Math.Max(y, o);
                                        }
                                    }

                                    if (e > 0 && d * b > e)
                                    {
                                        椭 = 礿(椭);
                                        祐();
                                        return false;
                                    }
                                }
                            }
                        }

                        break;
                }

                return true;
            }

            internal override double 矉()
            {
                switch (ejt.緶())
                {
                    case SpreadsheetGear.Charts.AxisCrosses.Custom:
                        base.栮 = 祲(ejt.縘());
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Maximum:
                        base.栮 = 梶;
                        break;
                    case SpreadsheetGear.Charts.AxisCrosses.Minimum:
                        base.栮 = 梥;
                        break;
                    default:
                        base.栮 = 0.0;
                        break;
                }

                if (base.栮 < 梥)
                {
                    base.栮 = 梥;
                }
                else if (base.栮 > 梶)
                {
                    base.栮 = 梶;
                }

                return base.栮;
            }

            internal override double 砯(int A_0)
            {
                return eko[A_0];
            }

            internal override double 矚(double A_0)
            {
                return 査(A_0);
            }

            internal override double 矫(double A_0)
            {
                return 査(A_0);
            }

            internal override double 矼(double A_0)
            {
                return 査(A_0);
            }

            internal override double 础(int A_0)
            {
                return ekn[A_0].檁();
            }

            internal override void 磻(ref double A_0, ref double A_1)
            {
                A_0 = Math.Max(A_0, this.禃(梥));
                A_1 = Math.Min(A_1, this.禃(梶));
            }

            internal override double 礌(bool A_0)
            {
                if (A_0)
                {
                    if (梥 > 0.0)
                    {
                        return 梥;
                    }

                    return Math.Min(0.0, 梶);
                }

                return base.栮;
            }

            internal override bool 礝(double A_0, bool A_1, bool A_2)
            {
                return 査(A_0, A_1, A_2);
            }

            protected override void 硑(int A_0, int A_1, out sg_炝.瀕 A_2, out sg_狰 A_3)
            {
                A_2 = ekn[A_1];
                A_3 = ekq;
            }

            protected override void 砍(sg_絿.afm.afn A_0, sg_臡.ahc A_1)
            {
                sg_稾.acm a = base.桐().栿();
                sg_臡.ahc b = a != null ? a.梥() : null;
                SpreadsheetGear.Charts.AxisType d = ejt.栌();
                switch (d)
                {
                    case SpreadsheetGear.Charts.AxisType.Category:
                        ekr = A_1.桲();
                        桐 = A_1.桐();
                        if (b != null && b.梶())
                        {
                            ekr = Math.Min(ekr, b.桲());
                            桐 = Math.Max(桐, b.桐());
                        }

                        break;
                    case SpreadsheetGear.Charts.AxisType.Value:
                        ekr = A_1.梔();
                        桐 = A_1.梃();
                        if (b != null && b.梶())
                        {
                            ekr = Math.Min(ekr, b.梔());
                            桐 = Math.Max(桐, b.梃());
                        }

                        break;
                    default:
                        ekr = 桐 = 0.0;
                        break;
                }

                ekq = base.棺().栝();
                棩 = ejt.绂();
                棺 = ejt.纏();
                椋 = ejt.縺();
                検 = ejt.绵();
                桡 = ejt.纱();
                桲 = ejt.繾();
                梃 = ejt.縩();
                梔 = ejt.绤();
                椾 = A_1.栌() * 0.165 / 100.0;
                ekp = A_0.桲();
            }

            protected virtual double 祲(double A_0)
            {
                return A_0;
            }

            protected virtual double 禃(double A_0)
            {
                return A_0;
            }

            protected override void 硢()
            {
                ((sg_絮.aez.afc)ejt).査(禃(梥), 禃(梶), 禃(棇), 禃(棘), 禃(((sg_稾.acm)this).栮));
            }

            [SpecialName]
            private double 栮()
            {
                return 梶 - 梥;
            }

            private void 栿(double A_0)
            {
                sg_炝.瀕 a = new sg_炝.瀕(false);
                a.栌(A_0);
                ekn.Add(a);
            }

            private void 栮(double A_0)
            {
                eko.Add(A_0);
            }

            private void 栝()
            {
                eks();
                double a;
                double b;
                for (a = 梥; a <= 梶; a = b)
                {
                    栿(a);
                    b = 栝(a);
                    if (!(b > a))
                    {
                        break;
                    }
                }
            }

            private void 査(ref double A_0, ref double A_1, ref double A_2, ref double A_3, bool A_4)
            {
                if (!sg_桡.梃(A_0) || !sg_桡.梃(A_1) || !sg_桡.梃(A_1 - A_0) || !sg_桡.梃(A_2) || !sg_桡.梃(A_3))
                {
                    A_0 = 0.0;
                    A_1 = 1.0;
                    A_2 = A_4 ? 1.0 : 0.2;
                    A_3 = A_2;
                }
            }

            private void eks()
            {
                ekn.Clear();
            }

            private void 査()
            {
                eko.Clear();
            }

            private double 栝(double A_0)
            {
                double a = A_0 + 棇;
                if (sg_桡.梃(a))
                {
                    return sg_桡.査(a);
                }

                return A_0;
            }

            private double eks(double A_0)
            {
                double a = A_0 + 棘;
                if (sg_桡.梃(a))
                {
                    return sg_桡.査(a);
                }

                return A_0;
            }

            private bool 査(double A_0, bool A_1, bool A_2)
            {
                A_0 = sg_桡.査(A_0);
                return (!A_1 || A_0 >= 梥) && (!A_2 || A_0 <= 梶);
            }

            private double 査(double A_0)
            {
                return (A_0 - 梥) / this.栮();
            }

            internal class acr : sg_稾.acm.栌
            {
                internal acr(sg_稾 A_0) : base(A_0)
                {
                }

                protected override int 礮()
                {
                    return 10;
                }

                protected override int 礿(int A_0)
                {
                    return 10 / (10 / (A_0 + 1));
                }

                protected override void 祐()
                {
                    double a = 棩 ? ekr : 桡;
                    double b = 棺 ? 桐 : 桲;
                    bool d = b < a;
                    if (d)
                    {
                        double fsv = b;
                        b = a;
                        a = fsv;
                    }

                    double e;
                    double o;
                    if (棩 || 棺)
                    {
                        bool x = a < 0.0 && b < 0.0;
                        bool y = a > 0.0 && b > 0.0;
                        bool fsx = a == 0.0 && b == 0.0;
                        double @as = Math.Abs(b - a);
                        double by = Math.Max(Math.Abs(a), Math.Abs(b));
                        double @do = Math.Max(@as, by);
                        bool id = ekp == sg_膮.査;
                        double @if = a;
                        double @in = b;
                        if (fsx)
                        {
                            if (棺)
                            {
                                @in = 1.0;
                            }

                            if (棩)
                            {
                                if (棺)
                                {
                                    if (id)
                                    {
                                        @if = -椾;
                                    }
                                }
                                else
                                {
                                    @if = -1.0;
                                }
                            }
                        }
                        else if ((y || x) && !d && @as > 0.0 && @as <= by / 6.0)
                        {
                            if (x)
                            {
                                @if = Math.Abs(b);
                                @in = Math.Abs(a);
                            }

                            if (id)
                            {
                                @if -= @as * 椾;
                            }

                            @if = 査(@if, @in, false);
                            if (id)
                            {
                                @in += @as * 椾;
                            }

                            @in = 査(@if, @in, true);
                            if (x)
                            {
                                double fsy = @in;
                                @in = -@if;
                                @if = -fsy;
                            }
                        }
                        else
                        {
                            if (id)
                            {
                                @if -= @do * 椾;
                            }

                            if (@if < 0.0)
                            {
                                @if = -this.査(@if - @do, @if, true);
                            }
                            else
                            {
                                @if = 0.0;
                            }

                            if (id)
                            {
                                @in += @do * 椾;
                            }

                            if (@in > 0.0)
                            {
                                @in = this.査(@in - @do, @in, true);
                            }
                            else
                            {
                                @in = 0.0;
                            }
                        }

                        if (棩)
                        {
                            a = @if;
                        }

                        if (棺)
                        {
                            b = @in;
                        }
                    }

                    if (椋)
                    {
                        double @is = sg_桡.桡(Math.Abs(b - a)) / sg_桡.桡(10.0);
                        e = sg_桡.査(10.0, @is - (int)@is);
                        e *= 椭;
                        if (e <= 0.1)
                        {
                            e = 0.01;
                        }
                        else if (e <= 0.2)
                        {
                            e = 0.02;
                        }
                        else if (e <= 0.5)
                        {
                            e = 0.05;
                        }
                        else if (e <= 1.0)
                        {
                            e = 0.1;
                        }
                        else if (e <= 2.0)
                        {
                            e = 0.2;
                        }
                        else if (e <= 5.0)
                        {
                            e = 0.5;
                        }
                        else if (e <= 10.0)
                        {
                            e = 1.0;
                        }
                        else if (e <= 20.0)
                        {
                            e = 2.0;
                        }
                        else if (e <= 50.0)
                        {
                            e = 5.0;
                        }
                        else
                        {
                            e = 10.0;
                        }

                        e *= sg_桡.査(10.0, (int)@is);
                    }
                    else
                    {
                        e = 梃;
                    }

                    if (検)
                    {
                        o = e * 20.0 / 100.0;
                    }
                    else
                    {
                        o = 梔;
                    }

                    if (椋 && !検 && e < o)
                    {
                        e = o;
                    }

                    査(ref a, ref b, ref e, ref o, false);
                    if (棩)
                    {
                        a = e * (long)Math.Floor(a / e);
                    }
                    else
                    {
                        a = 桡;
                    }

                    if (棺)
                    {
                        b = e * (long)Math.Ceiling(b / e);
                    }
                    else
                    {
                        b = 桲;
                    }

                    梥 = sg_桡.査(a);
                    梶 = sg_桡.査(b);
                    棇 = sg_桡.査(e);
                    棘 = sg_桡.査(o);
                    if (棩 && !棺)
                    {
                        int ns = (int)((梶 - 梥) / 棇 + 0.5);
                        ns = Math.Max(ns, 1);
                        double on = sg_桡.査(梶 - ns * 棇);
                        if (on > ekr)
                        {
                            on = sg_桡.査(梶 - (ns = ns + 1) * 棇);
                        }

                        梥 = on;
                    }
                    else if (棺 && !棩)
                    {
                        int op = (int)((梶 - 梥) / 棇 + 0.5);
                        op = Math.Max(op, 1);
                        double or = sg_桡.査(梥 + op * 棇);
                        if (or < 桐)
                        {
                            or = sg_桡.査(梥 + (op = op + 1) * 棇);
                        }

                        梶 = or;
                    }

                    this.査(ref 棇);
                    this.査(ref 棘);
                    if (梥 >= 梶 || 椋 && 梥 >= 栝(梥) || 検 && 梥 >= eks(梥))
                    {
                        double add = Math.Abs(梶 * 0.0017);
                        double and = 梥 - add;
                        double col = 梶 + add;
                        棇 = sg_桡.査(Math.Abs(col - and));
                        棘 = 棇;
                        梥 = sg_桡.査(梥 - 棇 / 2.0);
                        梶 = 栝(梥);
                    }

                    査(ref 梥, ref 梶, ref 棇, ref 棘, false);
                    栝();
                    this.査();
                }

                private void 査()
                {
                    base.査();
                    if (((sg_稾.acm)this).桐().楠() || ((sg_稾.acm)this).桐().楱())
                    {
                        double a = 梥;
                        double b;
                        for (a = 梥; a <= 梶; a = b)
                        {
                            栮(a);
                            b = eks(a);
                            if (!(b > a))
                            {
                                break;
                            }
                        }
                    }
                }

                private double 査(double A_0, double A_1, bool A_2)
                {
                    double a = 0.05;
                    double b = 0.5;
                    double d;
                    switch (ekp)
                    {
                        case sg_膮.査:
                            d = 0.0;
                            break;
                        case sg_膮.栌:
                        case sg_膮.栝:
                            d = A_2 ? 0.0 : b;
                            break;
                        case sg_膮.栮:
                            d = a;
                            break;
                        default:
                            d = A_2 ? a : b;
                            break;
                    }

                    double e = Math.Abs(A_1 - A_0) * d;
                    if (!A_2)
                    {
                        return Math.Abs(A_0) - e;
                    }

                    return Math.Abs(A_1) + e;
                }

                private void 査(ref double A_0)
                {
                    double a = 梶 - 梥;
                    if (a / A_0 + 0.5 > 500.0)
                    {
                        A_0 = sg_桡.査(a / 500.0);
                    }
                }
            }

            internal class acs : sg_稾.acm.栌
            {
                private readonly sg_炝.瀕 ekt;
                private double 栌;

                internal acs(sg_稾 A_0) : base(A_0)
                {
                    ekt = new sg_炝.瀕(false);
                }

                internal override double 礌(bool A_0)
                {
                    double a = A_0 ? 梥 : ((sg_稾.acm)this).栮;
                    return 禃(a);
                }

                protected override int 礮()
                {
                    return 100;
                }

                protected override int 礿(int A_0)
                {
                    return A_0 + 1;
                }

                internal override double 矼(double A_0)
                {
                    return 査(祲(A_0));
                }

                internal override bool 祡(double A_0)
                {
                    return A_0 > 0.0;
                }

                internal override bool 礝(double A_0, bool A_1, bool A_2)
                {
                    return 査(祲(A_0), A_1, A_2);
                }

                protected override void 硑(int A_0, int A_1, out sg_炝.瀕 A_2, out sg_狰 A_3)
                {
                    base.硑(A_0, A_1, out A_2, out A_3);
                    ekt.栌(禃(A_2.檁()));
                    A_2 = ekt;
                }

                protected override void 砍(sg_絿.afm.afn A_0, sg_臡.ahc A_1)
                {
                    base.砍(A_0, A_1);
                    this.栌 = ejt.翣();
                }

                protected override void 祐()
                {
                    double a = 祲(棩 ? ekr : 桡);
                    double b = 祲(棺 ? 桐 : 桲);
                    if (b < a)
                    {
                        double @if = b;
                        b = a;
                        a = @if;
                    }

                    if (棩)
                    {
                        a = (int)Math.Floor(a);
                        a = Math.Min(0.0, a);
                    }

                    if (棺)
                    {
                        b = (int)Math.Ceiling(b);
                        b = Math.Max(0.0, b);
                    }

                    double d;
                    if (椋)
                    {
                        d = 椭;
                        if (a + d > b)
                        {
                            d = Math.Max((int)(b - a), 1);
                        }
                    }
                    else
                    {
                        d = Math.Max(梃, this.栌);
                        d = 祲(d);
                    }

                    double e;
                    if (棺 && ekp == sg_膮.査)
                    {
                        double o = Math.Abs(b - a);
                        o = Math.Max(o, 1.0);
                        double x = 禃(b);
                        double y = (桐 - b + o * 椾) * x;
                        b = 祲(y);
                    }

                    梥 = sg_桡.査(a);
                    梶 = sg_桡.査(b);
                    棇 = sg_桡.査(d);
                    if (梥 >= 梶)
                    {
                        梥 = 0.0;
                        梶 = 1.0;
                        棇 = 1.0;
                    }

                    if (検)
                    {
                        e = 棇;
                    }
                    else
                    {
                        e = Math.Max(梔, this.栌);
                        e = 祲(e);
                    }

                    棘 = sg_桡.査(e);
                    査(ref 梥, ref 梶, ref 棇, ref 棘, true);
                    栝();
                    this.査();
                }

                protected override double 祲(double A_0)
                {
                    if (A_0 > 0.0)
                    {
                        return sg_膿.栌(A_0, this.栌);
                    }

                    return 0.0;
                }

                protected override double 禃(double A_0)
                {
                    return sg_膿.査(this.栌, A_0);
                }

                private void 査()
                {
                    base.査();
                    if (((sg_稾.acm)this).桐().楠() || ((sg_稾.acm)this).桐().楱())
                    {
                        int a = ekn.Count - 1;
                        double id = 禃(棘);
                        double b = 禃(棇);
                        double d = sg_桡.査(id / b);
                        for (int e = 0; e < a; e++)
                        {
                            double o = ekn[e].檁();
                            double x;
                            int y = eko.Count;
                            if (y > 0)
                            {
                                x = eko[y - 1];
                            }
                            else
                            {
                                x = o;
                            }

                            int @as = (int)this.栌;
                            for (int by = 1; by <= @as; by++)
                            {
                                double @do = x + 祲(d * by);
                                @do = sg_桡.査(@do);
                                if (@do >= o && @do <= 梶)
                                {
                                    栮(@do);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    internal class act
    {
        private readonly sg_祲.aca eku;
        private readonly sg_祲.aca ekv;
        private readonly sg_祲.aca ekw;
        private readonly sg_祲.aca ekx;
        private sg_祲 eky;

        internal act()
        {
            eku = new sg_祲.aca();
            ekv = new sg_祲.aca();
            ekw = new sg_祲.aca();
            ekx = new sg_祲.aca();
        }

        [SpecialName]
        internal int 査()
        {
            return eky.栿();
        }

        [SpecialName]
        internal void 査(int A_0)
        {
            eky.栮(A_0);
        }

        [SpecialName]
        internal int 栌()
        {
            return sg_沐.査(査() - 栿());
        }

        [SpecialName]
        internal int 栝()
        {
            return eky.栌();
        }

        [SpecialName]
        internal void 栌(int A_0)
        {
            eky.査(A_0);
        }

        [SpecialName]
        internal int 栮()
        {
            return eky.栝();
        }

        [SpecialName]
        internal void 栝(int A_0)
        {
            eky.栌(A_0);
        }

        [SpecialName]
        internal int 栿()
        {
            return eky.栮();
        }

        [SpecialName]
        internal void 栮(int A_0)
        {
            eky.栝(A_0);
        }

        [SpecialName]
        internal int 桐()
        {
            return sg_沐.査(栮() - 栝());
        }

        [SpecialName]
        internal sg_祲.aca 桡()
        {
            return ekw;
        }

        [SpecialName]
        internal sg_祲.aca 桲()
        {
            return eku;
        }

        [SpecialName]
        internal sg_祲.aca 梃()
        {
            return ekx;
        }

        [SpecialName]
        internal sg_祲.aca 梔()
        {
            return ekv;
        }

        [DefaultMember("Item")]
        internal class acu
        {
            private List<sg_稾.act> ekz;

            internal acu()
            {
                ekz = new List<sg_稾.act>();
            }

            [SpecialName]
            internal sg_稾.act 査(int A_0)
            {
                return ekz[A_0];
            }

            [SpecialName]
            internal int 査()
            {
                return ekz.Count;
            }

            internal sg_稾.act 栌()
            {
                sg_稾.act a = new sg_稾.act();
                ekz.Add(a);
                return a;
            }

            internal void 栝()
            {
                ekz.Clear();
            }

            internal void 栌(int A_0)
            {
                栝();
                ekz.Capacity = A_0;
            }
        }
    }

    internal class acv : sg_筰
    {
        private readonly sg_稾 ela;

        internal acv(sg_稾 A_0)
        {
            ela = A_0;
        }

        [SpecialName]
        internal override sg_础 盽()
        {
            return sg_础.榓;
        }

        internal void 栌(sg_箴 A_0)
        {
            sg_絮.afe e = this.桐();
            e.棇().檒();
            if (e.get_IncludeInLayout())
            {
                int a = this.査(A_0);
                int b;
                if (this.栌())
                {
                    b = a + this.欚();
                    if (this.栝())
                    {
                        A_0.栝(b);
                    }
                    else
                    {
                        A_0.栌(b);
                    }
                }
                else
                {
                    int d = a + this.櫅();
                    if (this.栝())
                    {
                        A_0.栮(d);
                    }
                    else
                    {
                        A_0.査(d);
                    }
                }
            }
        }

        internal void 査(sg_箴 A_0, sg_窓 A_1)
        {
            switch (A_1)
            {
                case sg_窓.査:
                    sg_穠 a = this.栿();
                    sg_篖 b = this.査();
                    sg_礿 d = A_0.楏();
                    sg_礿 e = A_0.椾();
                    sg_絮.afe o = this.桐();
                    sg_舥 x = o.棇();
                    x.檒();
                    float y = this.欚();
                    float @as = this.櫅();
                    sg_祐 by;
                    if (x.楱())
                    {
                        bool @do = o.get_IncludeInLayout() || !b.栿().桡().楱();
                        float id = @do ? this.査(A_0) : 0.0f;
                        float @if;
                        float @in;
                        float @is;
                        float ns;
                        if (this.栌())
                        {
                            bool @false;
                            float @long;
                            if (this.栝())
                            {
                                @false = @do;
                                @long = d.桐();
                            }
                            else
                            {
                                @false = !@do;
                                @long = d.栿();
                            }

                            if (@false)
                            {
                                @in = @long + id;
                            }
                            else
                            {
                                @in = @long - y - id;
                            }

                            @if = e.桡() + (e.栮() - @as) / 2f;
                        }
                        else
                        {
                            bool on;
                            float op;
                            if (this.栝())
                            {
                                on = !@do;
                                op = d.桡();
                            }
                            else
                            {
                                on = @do;
                                op = d.桲();
                            }

                            if (on)
                            {
                                @if = op + id;
                            }
                            else
                            {
                                @if = op - @as - id;
                            }

                            @in = e.栿() + (e.栝() - y) / 2f;
                        }

                        @is = @in + y;
                        ns = @if + @as;
                        by = sg_祐.査(@in, @if, @is, ns);
                        a.査(x, by);
                    }
                    else
                    {
                        by = a.査(x);
                        by.栝(y);
                        by.栮(@as);
                    }

                    a.査(ref by);
                    ((sg_祡)this).査(by);
                    break;
                case sg_窓.栌:
                    sg_磈 or = A_0.栿();
                    sg_粀 add = A_0.楱();
                    sg_絮.afe and = this.桐();
                    int col = and.get_Orientation();
                    bool frd = this.栌();
                    int fre = A_0.栌(frd);
                    int frf = A_0.査(frd);
                    SpreadsheetGear.Shapes.ITextFrame frg = and.楱();
                    this.査(or, add, frg, col, fre, frf, sg_窵.桡);
                    break;
            }
        }

        [SpecialName]
        private sg_絮 梃()
        {
            return this.桲().檣();
        }

        [SpecialName]
        private sg_稾 桲()
        {
            return ela;
        }

        [SpecialName]
        private SpreadsheetGear.Charts.IAxisTitle 桡()
        {
            return this.梃().get_AxisTitle();
        }

        [SpecialName]
        private sg_絮.afe 桐()
        {
            return (sg_絮.afe)this.桡();
        }

        [SpecialName]
        private sg_穠 栿()
        {
            return this.桲().樊();
        }

        [SpecialName]
        private bool 栮()
        {
            return this.桲().椭();
        }

        [SpecialName]
        private bool 栝()
        {
            return this.桲().検();
        }

        [SpecialName]
        private bool 栌()
        {
            return this.桲().椋();
        }

        [SpecialName]
        private sg_篖 査()
        {
            return this.桲().桲();
        }

        private int 査(sg_箴 A_0)
        {
            if (this.桲().榤() && this.栝() == this.栮())
            {
                return A_0.梔();
            }

            return 0;
        }
    }
}
