/*
 * Represents a cell's interior fill as one of three kinds: a solid colour, a two-colour pattern,
 * or a multi-stop gradient. It turns that fill into a brush when painted. Each Set overload clears
 * the inherited state, records the kind and its colours, and copies four values from its sg_쪃
 * argument. Matches and TryMerge let an existing element take in a further cell whose fill and
 * position line up. The nested Cache drives this: it keeps the last two unkeyed elements and
 * extends or merges them as cells arrive, while keyed cells get one element per key, held in a
 * dictionary.
 */
using System;
using System.Collections.Generic;

using SpreadsheetGear;

#pragma warning disable 1591


/// <summary>
/// Paint element for a cell interior fill.
/// It supports solid color, two color pattern and multi-stop gradient (linear or rectangular) fills.
/// </summary>
class CellFillElement : sg_쪤
{
    // Area fill type values:
    enum AreaFillType
    {
        Area_Fill_Type_Solid_Color = 0,  // Area fill with solid color

        Area_Fill_Type_2_Color_Grad = 1,  // 2 color area fill

        Area_Fill_Type_Grad = 2  // multi-stop gradient fill
    }


    /// <summary>
    /// Selects which fields are in use: colA for solid; colA, colB and twoColorStyle for
    /// two-colour; gradientFill for gradient. Matches, TryMerge and CreateBrush all branch on it.
    /// </summary>
    AreaFillType area_fill_type;

    Color colA;
    Color colB;

    sg_퍨 twoColorStyle;

    /// <summary>
    /// Set to null by the solid and two-colour Set overloads. The gradient Matches compares it by
    /// reference, so only the same instance matches, not an equal one.
    /// </summary>
    sg_쓭.sb gradientFill;


    // Property getters.

    internal Color ColorB()
    {
        return colB;
    }


    internal Color ColorA()
    {
        return colA;
    }


    internal sg_퍨 TwoColorStyle()
    {
        return twoColorStyle;
    }


    internal bool IsGradient()
    {
        return area_fill_type == AreaFillType.Area_Fill_Type_Grad;
    }

    internal bool IsTwoColor()
    {
        return area_fill_type == AreaFillType.Area_Fill_Type_2_Color_Grad;
    }

    internal bool IsSolidColor()
    {
        return area_fill_type == AreaFillType.Area_Fill_Type_Solid_Color;
    }





    internal override sg_쥏 UIElementType
    {
        get
        {
            return sg_쥏.븹;
        }
    }


    // Helper functions to check whether the supplied cell's fill matches this instance.
    // If it does, this instance is extended to cover the cell.

    internal bool Matches(
        Color     A_0,
        ref sg_쪃          A_1)
    {
        // The kind must be solid and the three positional comparisons must hold before the colours
        // are compared. Colours are compared as the packed ARGB ints from ToArgb.
        if (
            area_fill_type == AreaFillType.Area_Fill_Type_Solid_Color && 
            base.븹() == A_1.뺆() && 
            뻓() == A_1.비() &&
            base.빥() >= A_1.뺑() &&
            colA.ToArgb() == A_0.ToArgb())
        {

            // On a match this element is extended by passing A_1.빚() minus base.비() to 빏.
            // Returning true tells the caller no new element is needed.
            빏(A_1.빚() - base.비());

            return true;
        }

        return false;
    }

    internal bool Matches(
        sg_퍨 A_0,
        Color     A_1,
        Color     A_2,
        ref sg_쪃          A_3)
    {
        // Same test as the solid overload, plus the style and both colours in their roles, so a
        // swapped pair of colours does not match.
        if (
            area_fill_type == AreaFillType.Area_Fill_Type_2_Color_Grad && 
            base.븹() == A_3.뺆() && 
            뻓() == A_3.비() &&
            base.빥() >= A_3.뺑() && 
            twoColorStyle == A_0 && 
            colA.ToArgb() == A_1.ToArgb() && 
            colB.ToArgb() == A_2.ToArgb()
            )
        {

            빏(A_3.빚() - base.비());

            return true;
        }
                
        return false;
    }

    internal bool Matches(
        sg_쓭.sb    A_0,
        ref sg_쪃          A_1)
    {
        // A gradient extends only when it is the very same instance, is a linear gradient, and its
        // 뺜() value is exactly 90.0. Rectangular gradients, and linear ones with any other value,
        // never match, so each such cell gets an element of its own.
        if (
            area_fill_type == AreaFillType.Area_Fill_Type_Grad && 
            base.븹() == A_1.뺆() && 
            뻓() == A_1.비() &&
            base.빥() >= A_1.뺑() &&
            ReferenceEquals(gradientFill, A_0) &&
            A_0.빥() == SpreadsheetGear.Pattern.LinearGradient &&
            A_0.뺜() == 90.0
            )
        {

            빏(A_1.빚() - base.비());

            return true;
        }

        return false;
    }


    internal bool TryMerge(
        Color     A_0,
        CellFillElement A_1)
    {
        // Unlike Matches, this compares with another element: 비() and 빥() must be equal, and this
        // element's 뻓() must reach at least A_1's 븹(). On success, 빚 receives A_1.뻓() minus
        // base.븹(), so this element covers A_1 as well.
        if (
            area_fill_type == AreaFillType.Area_Fill_Type_Solid_Color && 
            base.비() == A_1.비() && 
            base.빥() == A_1.빥() &&
            뻓() >= A_1.븹() &&
            colA.ToArgb() == A_0.ToArgb()
            )
        {
            빚(A_1.뻓() - base.븹());

            return true;
        }

        return false;
    }


    internal bool TryMerge(
        sg_퍨 A_0,
        Color     A_1,
        Color     A_2,
        CellFillElement A_3)
    {
        // A two-colour merge needs the same style and both colours in the same roles. Gradients
        // have no TryMerge, so the gradient Add never merges.
        if (
            area_fill_type == AreaFillType.Area_Fill_Type_2_Color_Grad && 
            base.비() == A_3.비() && 
            base.빥() == A_3.빥() &&
            뻓() >= A_3.븹() &&
            twoColorStyle == A_0 && 
            colA.ToArgb() == A_1.ToArgb() && 
            colB.ToArgb() == A_2.ToArgb()
            )
        {
            빚(A_3.뻓() - base.븹());

            return true;
        }

        return false;
    }


    internal void Set(
        Color     A_0,
        ref sg_쪃  A_1)
    {
        // base.줍() runs first, before the new kind, colours and bounds are written.
        base.줍();

        area_fill_type = AreaFillType.Area_Fill_Type_Solid_Color;

        colA = A_0;

        // Cleared so this element does not keep a gradient reference from an earlier Set.
        gradientFill = null;

        // Every Set overload copies these four values from its sg_쪃 argument in the same order;
        // Matches and TryMerge later compare against them.
        비(A_1.뺑());
        븹(A_1.뺆());
        빏(A_1.빻());
        빚(A_1.빰());
    }


    internal void Set(
        sg_퍨 A_0,
        Color     A_1,
        Color     A_2,
        ref sg_쪃  A_3)
    {
        base.줍();

        area_fill_type = AreaFillType.Area_Fill_Type_2_Color_Grad;

        twoColorStyle = A_0;

        colA = A_1;

        colB = A_2;

        gradientFill = null;

        비(A_3.뺑());
        븹(A_3.뺆());
        빏(A_3.빻());
        빚(A_3.빰());
    }


    internal void Set(
        sg_쓭.sb A_0,
        ref sg_쪃  A_1)
    {
        base.줍();

        area_fill_type = AreaFillType.Area_Fill_Type_Grad;

        //We don't need to assign colors separately since 'gradientFill' contains the colors.

        gradientFill = A_0;

        비(A_1.뺑());
        븹(A_1.뺆());
        빏(A_1.빻());
        빚(A_1.빰());
    }



    internal void Set(
        sg_뼕      src_color,
        ref sg_쪃  A_1)
    {
        Color c0, c1;
        // Dispatches on the pattern from src_color.비(). Solid and both gradient patterns go to
        // their own overloads; every other pattern is treated as a two-colour fill.
        switch (src_color.비())
        {
            case SpreadsheetGear.Pattern.Solid:
                Set(src_color.빚(), ref A_1);
                break;

            case SpreadsheetGear.Pattern.LinearGradient:
            case SpreadsheetGear.Pattern.RectangularGradient:
                Set(src_color.빏(), ref A_1);
                break;

            default:
                c0 = src_color.빚();
                c1 = src_color.븹();
                // sg_쥚.븹 receives both colours by ref, so it may rewrite them, and it returns the
                // style to store.
                sg_퍨 type = sg_쥚.븹(
                    src_color.비(),
                    ref c0,
                    ref c1);
                // The colours are passed swapped: c1, read from src_color.븹(), becomes colA, and
                // c0, from src_color.빚(), becomes colB.
                Set(type, c1, c0, ref A_1);
                break;
        }
    }



    /// <summary>
    /// Paint the cell interior.
    /// </summary>
    /// <param name="g">painter graphics</param>
    internal override void Paint(sg_짞 g)
    {
        // The brush is built anew from the current fields on every Paint call, and null is passed
        // as the third argument.
        base.Paint(
            g,
            CreateBrush(g),
            (sg_쩗)null);
    }



    internal sg_졾 CreateBrush(sg_짞 A_0)
    {
        sg_졾 fillBrush;

        switch (area_fill_type)
        {
            case AreaFillType.Area_Fill_Type_Solid_Color:
                fillBrush = A_0.GetBrush(colA, false);
                break;

            case AreaFillType.Area_Fill_Type_2_Color_Grad:
                fillBrush = A_0.GetBrush(twoColorStyle, colA, colB);
                break;

            default:
                // Gradient kind: the stop count picks the brush. Zero stops fall back to a solid
                // SystemColors.WindowText brush, and one stop gives a solid brush of that stop's
                // colour.
                int numberOfStops = gradientFill.뺧();
                switch (numberOfStops)
                {
                    case 0:
                        fillBrush = A_0.GetBrush(SpreadsheetGear.SystemColors.WindowText, false);
                        break;

                    case 1:
                        fillBrush = A_0.GetBrush(gradientFill.비(0), false);
                        break;

                    default:

                        SpreadsheetGear.Pattern patternType = gradientFill.빥();
                        // For a rectangular gradient, colours are read from the end while
                        // positions stay in order. With three stops, stop 0 gets colour 2 with
                        // position 0, and stop 2 gets colour 0 with position 2.
                        bool reverseRectGradStops = patternType == SpreadsheetGear.Pattern.RectangularGradient;

                        sg_즲[] gradStops = new sg_즲[numberOfStops];
                        for (int stopIndex = 0; stopIndex < numberOfStops; stopIndex++)
                        {
                            Color gradStopColor = gradientFill.비(reverseRectGradStops ? (numberOfStops - stopIndex - 1) : stopIndex);
                            double relPos = gradientFill.븹(stopIndex);

                            gradStops[stopIndex] = new sg_즲(gradStopColor, (float)relPos);
                        }

                        float angle = 0f;
                        sg_푚 viewport = new sg_푚(
                                        -0.001f, -0.001f, 1.001f, 1.001f);

                        sg_쩭 sizeTransform = sg_쩭.emt;
                        sg_쩭 posTransform = sg_쩭.emt;
                        sg_즧.xx tranFlags = sg_즧.xx.비;

                        sg_풑.aoa scanMethodFlag;
                        // A linear gradient takes its angle from 뺜(). Any other pattern leaves the
                        // angle at 0 and fills the size and position transforms instead.
                        switch (patternType)
                        {
                            case SpreadsheetGear.Pattern.LinearGradient:
                                scanMethodFlag = sg_풑.aoa.븹;
                                angle = (float)gradientFill.뺜();
                                break;

                            default:
                                scanMethodFlag = sg_풑.aoa.빚;
                                double left = gradientFill.뺆();
                                double right = gradientFill.빻();
                                double top = gradientFill.빰();
                                double bottom = gradientFill.뺑();

                                // Width and height are clamped at zero, so inverted edges give an
                                // empty size. For left 0.25, right 0.75, top 0 and bottom 1, the
                                // size is 0.5 by 1 and the centre is 0.5, 0.5.
                                double width = Math.Max(0.0, (right - left));
                                double height = Math.Max(0.0, (bottom - top));
                                sizeTransform.비((float)width);
                                sizeTransform.븹((float)height);
                                posTransform.비((float)(left + width / 2));
                                posTransform.븹((float)(top + height / 2));

                                posTransform.븹(-0.5f, -0.5f);
                                // The 빥 flag is added only in this non-linear branch.
                                tranFlags |= sg_즧.xx.빥;
                                break;
                        }

                        sg_풑.aob analyticalFlag = sg_풑.aob.빥;

                        sg_즧 transform = new sg_즧(viewport, analyticalFlag, angle, tranFlags);

                        transform.비(posTransform);
                        transform.븹(sizeTransform);
                        sg_쪎 gradProps = new sg_쪎(base.빰());
                        // Anti-aliasing is on unless the graphics mode reported for this element
                        // is sg_죖.빏.
                        bool antiAliasing = A_0.GetGraphicsMode(this) != sg_죖.빏;
                        sg_쩌.ya shader_limit = new sg_쩌.ya(gradProps, true, antiAliasing);

                        fillBrush = A_0.GetBrush(scanMethodFlag, gradStops, transform, shader_limit);
                        break;
                }
                break;
        }
        return fillBrush;
    }


    /// <summary>
    /// Creates fill elements and reuses them for neighbouring cells with the same fill.
    /// </summary>
    internal class Cache : sg_쬨.w<CellFillElement>.xr.xs
    {
        /// <summary>
        /// current is the element the next unkeyed cell may extend; previous holds the one before
        /// it, for TryMerge.
        /// </summary>
        CellFillElement current;
        CellFillElement previous;

        /// <summary>
        /// Holds one element per key for keyed cells. A key already present makes later keyed Add
        /// calls for it do nothing.
        /// </summary>
        Dictionary<sg_쪃, CellFillElement> keyedFills;


        internal Cache()
        {
            keyedFills = new Dictionary<sg_쪃, CellFillElement>();
        }




        internal void Add(
            Color     A_0,
            ref sg_쪃      A_1,
            bool      A_2)
        {
            if (A_2)
            {
                CellFillElement testRef = CreateKeyedFill(ref A_1);
                testRef?.Set(A_0, ref A_1);
            }

            else
            {
                // A cell that current cannot absorb starts a new element, and the old current
                // moves to previous.
                if (current == null || !current.Matches(A_0, ref A_1))
                {
                    previous = current;

                    current = 빻();

                    current.Set(A_0, ref A_1);
                }

                if (previous != null)
                {
                    // If previous can take in current, current points to previous so the next cell
                    // extends the merged element.
                    if (previous.TryMerge(A_0, current))
                    {
                        //Discard newly instantiated one and reuse previous.

                        current = previous;
                        비(뺲() - 1);
                    }
                }
            }
        }


        internal void Add(
            sg_퍨      A_0,
            Color          A_1,
            Color          A_2,
            ref sg_쪃       A_3,
            bool           A_4)
        {
            if (A_4)
            {
                CellFillElement testRef = CreateKeyedFill(ref A_3);
                testRef?.Set(A_0, A_1, A_2, ref A_3);
            }

            else
            {
                // Same flow as the solid Add: extend current if it matches, otherwise start a new
                // element and shift the old one to previous.
                if (current == null || !current.Matches(A_0, A_1, A_2, ref A_3))
                {
                    previous = current;

                    current = 빻();

                    current.Set(A_0, A_1, A_2, ref A_3);
                }

                if (previous != null)
                {
                    if (previous.TryMerge(A_0, A_1, A_2, current))
                    {
                        //Discard newly instantiated one and reuse previous.

                        current = previous;
                        비(뺲() - 1);
                    }
                }
            }
        }



        internal void Add(
            sg_쓭.sb     A_0,
            ref sg_쪃      A_1,
            bool               A_2)
        {
            if (A_2)
            {
                CellFillElement testRef = CreateKeyedFill(ref A_1);
                testRef?.Set(A_0, ref A_1);
            }

            else
            {
                // Gradient cells are only extended into current, never merged with previous,
                // because there is no gradient TryMerge.
                if (current == null || !current.Matches(A_0, ref A_1))
                {
                    previous = current;

                    current = 빻();

                    current.Set(A_0, ref A_1);
                }
            }
        }


        internal override sg_쬨 CreateUIElement()
        {
            return new CellFillElement();
        }


        internal override void 였(sg_짞 g)
        {
            base.였(g);
            // Keyed elements last only until this override runs after the base call; current and
            // previous are left untouched here.
            keyedFills.Clear();
        }

        internal override void 빏(int A_0)
        {
            base.빏(A_0);
            keyedFills.Clear();
            // Dropping current and previous keeps later cells from extending elements that existed
            // before this call.
            current = null;
            previous = null;
        }


        CellFillElement CreateKeyedFill(ref sg_쪃 A_0)
        {
            // Returns null for a key already seen, which the Add callers skip with ?., so the
            // first fill stored for a key stays.
            if (keyedFills.ContainsKey(A_0))
                return null;

            CellFillElement paintInfo = 빻();
            keyedFills.Add(A_0, paintInfo);
            // Clearing current and previous makes the next unkeyed cell start a new element rather
            // than extend one from before this keyed cell.
            current = null;
            previous = null;
            return paintInfo;
        }

    }

}
