/*
 * Exposes spreadsheet formatting and data validation through the SpreadsheetGear interfaces. pq
 * edits one or more border sides of a format held by po. ps and its two subclasses edit gradient
 * fills and their colour stops, and pv reads and changes the data validation on a range. Border
 * and gradient setters read the current state, write changed parts through a sg_炌.om.po.pp editor
 * built on the owning format, and then commit; validation setters do the same through a
 * ValidationEdit, whose nx.ny replaces the range's rule on commit when it is not the original
 * object. The static pv.査 turns formula or literal text into a validation expression, both for
 * user edits and while loading.
 */
using System;
using SpreadsheetGear;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.Xml.XPath;

partial class sg_炌
{
    internal partial class om : IRange, IEnumerable, IPrintable, IHyperlinks
    {
        #region class sg_炌.om.po

        internal partial class po : sg_琀, IFormatCondition, sg_琑, IInterior, sg_珞, IFont
        {
            #region class sg_炌.om.po.pq

			internal partial class pq : IBorders, sg_玼, IBorder 
            {
                #region enum sg_炌.om.po.pq.pr

                /// <summary>
                /// Bit flags choosing which border sides a pq instance reads and writes. 栿 (0xF) is
                /// the union of the four single-side bits, so it selects every side.
                /// </summary>
                [Flags]
                internal enum pr
                {
                    査 = 0x00000001,
                    栌 = 0x00000002,
                    栝 = 0x00000004,
                    栮 = 0x00000008,
                    栿 = 0x0000000F,
                }

                #endregion

				/// <summary>
				/// Reads the colour of the side that GetColor picks and converts it with the
				/// workbook. Setting converts the Color to sg_牗 and applies it to every selected
				/// side through SetColor.
				/// </summary>
				public Color Color
                {
                    get
                    {
                        return GetColor().査(GetWorkbook(), true);
                    }
                    set 
                    {
                        SetColor(sg_牗.査(value, true));
                    }
                }

                /// <summary>
                /// ColorDefined, LineStyleDefined and WeightDefined all return IsDefined(), so the
                /// three always report the same value for a given selection.
                /// </summary>
                public bool ColorDefined 
                {
                    get 
                    {
                        return IsDefined();
                    }
                }

                /// <summary>
                /// Same path as Color, but the getter uses the colour's 栌 conversion and the setter
                /// builds the sg_牗 from an index.
                /// </summary>
                public int ColorIndex
                {
                    get 
                    {
                        return GetColor().栌(GetWorkbook(), true);
                    }
                    set 
                    {
                        SetColor(sg_牗.栌(value));
                    }
                }

                /// <summary>
                /// Always 4, whatever sides cln selects.
                /// </summary>
                public int Count
                {
                    get { return 4; }
                }

                /// <summary>
                /// The getter converts the line from GetLine with sg_然.栌. The setter updates each
                /// selected side separately and then commits once.
                /// </summary>
                public LineStyle LineStyle
                {
                    get 
                    {
                        return sg_然.栌(GetLine());
                    }
                    set 
                    {
                        // Runs clm.栮() on the format before the editor is built, in the same order
                        // SetColor and Weight use.
                        PrepareEdit();
                        sg_炌.om.po.pp editor = new sg_炌.om.po.pp(clm);
                        if (AffectsFirst())
                        {
                            // The new line keeps the side's current weight. sg_然.査(sg_焥) is the
                            // conversion the Weight getter uses to get a BorderWeight, and here it
                            // is combined with the new style.
                            sg_焥 line = sg_然.査(value, sg_然.査(editor.査().檁()));
                            // Writes only when the side is undefined or its line differs.
                            // Assigning the same style therefore leaves a defined side untouched.
                            if (!editor.査().機() || editor.査().檁() != line)
                            {
                                // Side flag 査 is written through 栌().栝. The writer names don't
                                // match the flag names, so keep this mapping when editing: 栌 goes
                                // to 査, 栝 to 栮 and 栮 to 栌.
                                editor.栌().栝(line);
                            }
                        }
                        if (AffectsSecond())
                        {
                            sg_焥 line = sg_然.査(value, sg_然.査(editor.査().樛()));
                            if (!editor.査().槹() || editor.査().樛() != line)
                            {
                                editor.栌().査(line);
                            }
                        }
                        if (AffectsThird())
                        {
                            sg_焥 line = sg_然.査(value, sg_然.査(editor.査().檴()));
                            if (!editor.査().檒() || editor.査().檴() != line)
                            {
                                editor.栌().栮(line);
                            }
                        }
                        if (AffectsFourth())
                        {
                            sg_焥 line = sg_然.査(value, sg_然.査(editor.査().橎()));
                            if (!editor.査().樬() || editor.査().橎() != line)
                            {
                                editor.栌().栌(line);
                            }
                        }
                        // Commits all side changes together with sg_璪.栌 | sg_璪.栝, the same flags
                        // SetColor and Weight pass.
                        editor.査(sg_璪.栌 | sg_璪.栝);
                    }
                }

                public bool LineStyleDefined 
                {
                    get 
                    {
                        return IsDefined();
                    }
                }

                /// <summary>
                /// The setter builds the theme colour from the new index and the current colour's
                /// 栮() part, as the gradient stop's ThemeColor setter also does.
                /// </summary>
                public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
                {
                    get
                    {
                        return GetColor().棇();
                    }
                    set
                    {
                        SetColor(sg_牗.査(value, GetColor().栮()));
                    }
                }

                public double TintAndShade
                {
                    get
                    {
                        return GetColor().栝();
                    }
                    set
                    {
                        // Only a colour whose kind is sg_牗.vo.栮 takes the value. It is rebuilt
                        // from its theme index 棇() and sg_牗.査(value) cast to int. For any other
                        // kind the assignment is silently ignored.
                        sg_牗 color = GetColor();
                        sg_牗.vo kind = color.梥();
                        if (kind == sg_牗.vo.栮)
                        {
                            SetColor(sg_牗.査(color.棇(), (int)sg_牗.査(value)));
                        }
                    }
                }

                /// <summary>
                /// The getter converts GetLine with sg_然.査, the overload that yields BorderWeight.
                /// </summary>
                public BorderWeight Weight
                {
                    get 
                    {
                        return sg_然.査(GetLine());
                    }
                    set 
                    {
                        PrepareEdit();
                        sg_炌.om.po.pp editor = new sg_炌.om.po.pp(clm);
                        if (AffectsFirst())
                        {
                            // Mirrors the LineStyle setter. sg_然.栌 pulls the current LineStyle
                            // (the conversion the LineStyle getter uses), so the new weight keeps
                            // each side's existing style.
                            sg_焥 line = sg_然.査(value, sg_然.栌(editor.査().檁()));
                            if (!editor.査().機() || editor.査().檁() != line)
                            {
                                editor.栌().栝(line);
                            }
                        }
                        if (AffectsSecond())
                        {
                            sg_焥 line = sg_然.査(value, sg_然.栌(editor.査().樛()));
                            if (!editor.査().槹() || editor.査().樛() != line)
                            {
                                editor.栌().査(line);
                            }
                        }
                        if (AffectsThird())
                        {
                            sg_焥 line = sg_然.査(value, sg_然.栌(editor.査().檴()));
                            if (!editor.査().檒() || editor.査().檴() != line)
                            {
                                editor.栌().栮(line);
                            }
                        }
                        if (AffectsFourth())
                        {
                            sg_焥 line = sg_然.査(value, sg_然.栌(editor.査().橎()));
                            if (!editor.査().樬() || editor.査().橎() != line)
                            {
                                editor.栌().栌(line);
                            }
                        }
                        editor.査(sg_璪.栌 | sg_璪.栝);
                    }
                }

                public bool WeightDefined 
                {
                    get 
                    {
                        return IsDefined();
                    }
                }

                /// <summary>
                /// Comes from the workbook returned by clm.栿().
                /// </summary>
                public IWorkbookSet WorkbookSet
                {
                    get 
                    {
                        return GetWorkbook().bpy;
                    }
                }

                /// <summary>
                /// The format supplies all reads and edits. sides may be any mix of pr bits, and
                /// each Affects* check tests one bit on its own.
                /// </summary>
                internal pq(om.po format, pr sides)
                {
                    clm = format;
                    cln = sides;
                }

                private bool AffectsFirst()
                {
                    return ((cln & pr.査) != 0);
                }
                private bool AffectsSecond()
                {
                    return ((cln & pr.栌) != 0);
                }
                private bool AffectsThird()
                {
                    return ((cln & pr.栝) != 0);
                }
                private bool AffectsFourth()
                {
                    return ((cln & pr.栮) != 0);
                }
                /// <summary>
                /// Only exact single-side values and the 査|栌 pair are matched. Any other
                /// combination, 栿 included, falls back to the first side. Example: cln = 栝|栮 (12)
                /// returns 檁(), not 檴().
                /// </summary>
                private sg_焥 GetLine()
                {
                    sg_炌.mq.mr format = clm.桲();
                    switch (cln)
                    {
                        case pr.査: return format.檁();
                        case pr.栌: return format.樛();
                        case pr.査 | pr.栌: return format.檁();
                        case pr.栝: return format.檴();
                        case pr.栮: return format.橎();
                    }
                    return format.檁();
                }
                /// <summary>
                /// For a combined selection the result is true only when every side involved is
                /// defined. 査|栌 checks two sides; any other unmatched value, such as 栿, checks all
                /// four.
                /// </summary>
                private bool IsDefined()
                {
                    sg_炌.mq.mr format = clm.桲();
                    switch (cln)
                    {
                        case pr.査: return format.機();
                        case pr.栌: return format.槹();
                        case pr.査 | pr.栌: return format.機() & format.槹();
                        case pr.栝: return format.檒();
                        case pr.栮: return format.樬();
                    }
                    return format.機() & format.槹() & format.檒() & format.樬();
                }
                private sg_灻 GetWorkbook()
                {
                    return clm.栿();
                }
                private void PrepareEdit()
                {
                    clm.栮();
                }
                /// <summary>
                /// Uses the same side choice and fallback as GetLine, so a multi-side selection
                /// reports one side's colour.
                /// </summary>
                private sg_牗 GetColor()
                {
                    sg_炌.mq.mr format = clm.桲();
                    switch (cln)
                    {
                        case pr.査: return format.橰();
                        case pr.栌: return format.樊();
                        case pr.査 | pr.栌: return format.橰();
                        case pr.栝: return format.檣();
                        case pr.栮: return format.樽();
                    }
                    return format.橰();
                }
                /// <summary>
                /// Each selected side is written when it is undefined or when sg_牗.査 on its current
                /// colour and the new one returns true. The whole edit is then committed with the
                /// same flags the LineStyle and Weight setters use.
                /// </summary>
                private void SetColor(sg_牗 color)
                {
                    PrepareEdit();
                    sg_炌.om.po.pp editor = new sg_炌.om.po.pp(clm);
                    if (AffectsFirst())
                    {
                        if (!editor.査().機() || sg_牗.査(editor.査().橰(), color))
                        {
                            editor.栌().栝(color);
                        }
                    }
                    if (AffectsSecond())
                    {
                        if (!editor.査().槹() || sg_牗.査(editor.査().樊(), color))
                        {
                            editor.栌().査(color);
                        }
                    }
                    if (AffectsThird())
                    {
                        if (!editor.査().檒() || sg_牗.査(editor.査().檣(), color))
                        {
                            editor.栌().栮(color);
                        }
                    }
                    if (AffectsFourth())
                    {
                        if (!editor.査().樬() || sg_牗.査(editor.査().樽(), color))
                        {
                            editor.栌().栌(color);
                        }
                    }
                    editor.査(sg_璪.栌 | sg_璪.栝);
                }
            }

            #endregion

            #region abstract class sg_炌.om.po.ps

            /// <summary>
            /// Base for the owning format's gradient fill. The object acts as both the gradient and
            /// its colour-stop collection. Subclasses only name the Pattern the fill must have for
            /// any access to succeed.
            /// </summary>
            internal abstract class ps : IGradient, IColorStops
            {
                #region class sg_炌.om.po.ps.pt

                /// <summary>
                /// Handle to one stop by its index in the stop list. It holds no colour data; it
                /// reads through the owning gradient on each access and becomes unusable once
                /// Delete clears gradient.
                /// </summary>
                internal class pt : IColorStop
                {
                    private ps gradient;
                    private int index;

                    internal pt(ps owner, int stopIndex)
                    {
                        gradient = owner;
                        index = stopIndex;
                    }

                    Color IColorStop.Color
                    {
                        get
                        {
                            // GetGradient checks both the handle and the fill before the stop is
                            // read.
                            return GetGradient().栮(index);
                        }
                        set
                        {
                            // Every stop setter follows the same shape: BeginEdit validates the
                            // stop, the write happens only on a change, and editor.栝() commits.
                            sg_炌.om.po.pp editor = BeginEdit();
                            if (editor.査().欚().栮(index) != value)
                            {
                                editor.栌().欚().査(index, sg_牗.査(value));
                            }
                            editor.栝();
                        }
                    }

                    double IColorStop.Position
                    {
                        get
                        {
                            return GetGradient().栿(index);
                        }
                        set
                        {
                            // The value is passed to the static sg_狎.wm.査 before any editor is
                            // created.
                            sg_狎.wm.査(value);
                            sg_炌.om.po.pp editor = BeginEdit();
                            if (editor.査().欚().栿(index) != value)
                            {
                                // Writing a position returns an index for the stop. It replaces
                                // index, so later calls on this handle use the returned value.
                                index = editor.栌().欚().査(index, value);
                            }
                            editor.栝();
                        }
                    }

                    SpreadsheetGear.Themes.ColorSchemeIndex IColorStop.ThemeColor
                    {
                        get
                        {
                            return GetGradient().栝(index).棇();
                        }
                        set
                        {
                            sg_炌.om.po.pp editor = BeginEdit();
                            sg_牗 color = editor.査().欚().栝(index);
                            if (color.棇() != value)
                            {
                                // Keeps the current colour's 栮() part alongside the new theme
                                // index.
                                editor.栌().欚().査(index, sg_牗.査(value, color.栮()));
                            }
                            editor.栝();                        
                        }
                    }

                    double IColorStop.TintAndShade
                    {
                        get
                        {
                            return GetGradient().栝(index).栝();
                        }
                        set
                        {
                            sg_炌.om.po.pp editor = BeginEdit();
                            sg_牗 color = editor.査().欚().栝(index);
                            // Changes only colours of kind vo.栮 whose tint differs. The commit
                            // call sits inside this branch, so in other cases nothing is
                            // committed.
                            if (color.梥() == sg_牗.vo.栮 && color.栝() != value)
                            {
                                editor.栌().欚().査(index, sg_牗.査(color.棇(), (int)sg_牗.査(value)));
                                editor.栝();
                            }
                        }
                    }

                    /// <summary>
                    /// After removal gradient is set to null, so every later access on this handle
                    /// throws "Invalid color stop.". Other pt handles keep their stored index
                    /// unchanged.
                    /// </summary>
                    void IColorStop.Delete()
                    {
                        sg_炌.om.po.pp editor = BeginEdit();
                        editor.栌().欚().栌(index);
                        editor.栝();
                        gradient = null;
                    }

                    /// <summary>
                    /// Re-reads the stops through the owning gradient, which also runs Validate.
                    /// Throws when index is at or past the current count, for example index 2 with
                    /// two stops.
                    /// </summary>
                    private sg_狎.wm GetGradient()
                    {
                        if (gradient == null)
                        {
                            throw new InvalidOperationException("Invalid color stop.");
                        }
                        sg_狎.wm stops = gradient.GetGradient();
                        if (index >= stops.査())
                        {
                            throw new InvalidOperationException("Invalid color stop index.");
                        }
                        return stops;
                    }

                    /// <summary>
                    /// Same checks as GetGradient, but made against the editor's read view, so the
                    /// index is tested against the list that is about to be edited.
                    /// </summary>
                    private sg_炌.om.po.pp BeginEdit()
                    {
                        if (gradient == null)
                        {
                            throw new InvalidOperationException("Invalid color stop.");
                        }
                        sg_炌.om.po.pp editor = gradient.BeginEdit();
                        if (index >= editor.査().欚().査())
                        {
                            throw new InvalidOperationException("Invalid color stop index.");
                        }
                        return editor;
                    }
                }

                #endregion

                /// <summary>
                /// The format whose fill this gradient reads and edits.
                /// </summary>
                private om.po owner;

                /// <summary>
                /// Calls GetGradient only to run its validation, so asking for the collection on a
                /// fill without a matching gradient throws. The collection returned is this object.
                /// </summary>
                IColorStops IGradient.ColorStops
                {
                    get 
                    {
                        GetGradient();
                        return this;
                    }
                }

                /// <summary>
                /// Accepts 0 through count minus 1 and builds a new pt handle on each call, so two
                /// reads of the same index give distinct objects.
                /// </summary>
                IColorStop IColorStops.this[int index]
                {
                    get 
                    {
                        if (index < 0 || index >= GetGradient().査())
                        {
                            throw new IndexOutOfRangeException("Invalid color stop index.");
                        }
                        return CreateStop(index);
                    }
                }

                int IColorStops.Count
                {
                    get
                    {
                        return GetGradient().査();
                    }
                }

                /// <summary>
                /// 桲(position) returns the index where the new stop was placed, and the returned
                /// handle is built from that index after the commit.
                /// </summary>
                IColorStop IColorStops.Add(double position)
                {
                    om.po.pp editor = BeginEdit();
                    int index = editor.栌().欚().桲(position);
                    editor.栝();
                    return CreateStop(index);
                }

                /// <summary>
                /// Removes every stop through 梃() and commits. Existing pt handles are not told
                /// about the change.
                /// </summary>
                void IColorStops.Clear()
                {
                    om.po.pp editor = BeginEdit();
                    editor.栌().欚().梃();
                    editor.栝();
                }

                internal ps(om.po format)
                {
                    owner = format;
                }

                private pt CreateStop(int index)
                {
                    return new pt(this, index);
                }

                /// <summary>
                /// Read path without an editor: the format from owner.桲() is validated and its
                /// gradient returned.
                /// </summary>
                private sg_狎.wm GetGradient()
                {
                    mq.mr format = owner.桲();
                    Validate(format);
                    return format.欚();
                }

                /// <summary>
                /// Throws unless the format has a gradient (欚() not null) and its 氻() pattern
                /// equals the subclass's GetPattern. For example, a linear handle on a rectangular
                /// fill throws.
                /// </summary>
                private void Validate(sg_炌.mq.mr format)
                {
                    if (format.欚() == null || format.氻() != GetPattern())
                    {
                        throw new InvalidOperationException("Invalid gradient object.");
                    }
                }

                /// <summary>
                /// Validates the editor's read view 査(), so every write path checks the pattern
                /// against the state being edited.
                /// </summary>
                private sg_炌.om.po.pp BeginEdit()
                {
                    om.po.pp editor = new sg_炌.om.po.pp(owner);
                    Validate(editor.査());
                    return editor;
                }

				/// <summary>
				/// Pattern the fill must have for this handle to stay valid.
				/// </summary>
				protected abstract Pattern GetPattern();

                #region class sg_炌.om.po.ps.pu

			    /// <summary>
			    /// Linear gradient. Degree is its only extra property; it is read through 欚().栌()
			    /// and written through 欚().栝().
			    /// </summary>
			    internal class pu : ps, ILinearGradient, IGradient 
                {
                    internal pu(om.po format)
                        : base(format)
                    {
                    }

                    double ILinearGradient.Degree
                    {
                        get
                        {
                            return GetGradient().栌();
                        }
                        set
                        {
                            om.po.pp editor = BeginEdit();
                            if (editor.査().欚().栌() != value)
                            {
                                editor.栌().欚().栝(value);
                            }
                            editor.栝();
                        }
                    }

                    protected override Pattern GetPattern()
                    {
                        return Pattern.LinearGradient;
                    }
                }

                #endregion

                #region class sg_炌.om.po.ps.栝

			    /// <summary>
			    /// Rectangular gradient. Each edge setter passes the value to the static sg_狎.wm.栌
			    /// first, then writes through a member named differently from its getter: Bottom
			    /// reads 栝 and writes 栮, Left 栮/栿, Right 栿/桐, Top 桐/桡.
			    /// </summary>
			    internal class 栝 : ps, IRectangularGradient, IGradient 
                {
                    internal 栝(om.po format)
                        : base(format)
                    {
                    }

                    double IRectangularGradient.RectangleBottom
                    {
                        get
                        {
                            return GetGradient().栝();
                        }
                        set
                        {
                            sg_狎.wm.栌(value);
                            om.po.pp editor = BeginEdit();
                            if (editor.査().欚().栝() != value)
                            {
                                editor.栌().欚().栮(value);
                            }
                            editor.栝();
                        }
                    }

                    double IRectangularGradient.RectangleLeft
                    {
                        get
                        {
                            return GetGradient().栮();
                        }
                        set
                        {
                            sg_狎.wm.栌(value);
                            om.po.pp editor = BeginEdit();
                            if (editor.査().欚().栮() != value)
                            {
                                editor.栌().欚().栿(value);
                            }
                            editor.栝();
                        }
                    }

                    double IRectangularGradient.RectangleRight
                    {
                        get
                        {
                            return GetGradient().栿();
                        }
                        set
                        {
                            sg_狎.wm.栌(value);
                            om.po.pp editor = BeginEdit();
                            if (editor.査().欚().栿() != value)
                            {
                                editor.栌().欚().桐(value);
                            }
                            editor.栝();
                        }
                    }

                    double IRectangularGradient.RectangleTop
                    {
                        get
                        {
                            return GetGradient().桐();
                        }
                        set
                        {
                            sg_狎.wm.栌(value);
                            om.po.pp editor = BeginEdit();
                            if (editor.査().欚().桐() != value)
                            {
                                editor.栌().欚().桡(value);
                            }
                            editor.栝();
                        }
                    }

                    protected override Pattern GetPattern()
                    {
                        return Pattern.RectangularGradient;
                    }
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region class sg_炌.om.pv

        /// <summary>
        /// Data validation of one range (om). Reads go through 栮(), which throws unless the range
        /// has a single consistent rule; edits go through ValidationEdit.
        /// </summary>
        internal class pv : IValidation
        {
            #region struct sg_炌.om.pv.ValidationEdit

            /// <summary>
            /// Copy-on-write edit of the range's rule. As a struct it must be used as one local
            /// variable, because a copy would not see an editable created through another copy.
            /// </summary>
            private struct ValidationEdit
            {
                private om.pv owner;
                private nx.ny original;
                private nx.ny editable;

                /// <summary>
                /// Capturing original calls 栮(), so building an edit throws when the range has no
                /// rule or an inconsistent one.
                /// </summary>
                internal ValidationEdit(om.pv validation)
                {
                    owner = validation;
                    original = validation.栮();
                    editable = null;
                }

                internal nx.ny Original()
                {
                    return original;
                }

                /// <summary>
                /// On the first call this uses original itself when original.栮(range) returns true,
                /// and the object returned by 椋() otherwise. Later calls return that same object.
                /// </summary>
                internal nx.ny Editable()
                {
                    if (editable == null)
                    {
                        editable = original;
                        if (!editable.栮(owner.range))
                        {
                            editable = editable.椋();
                        }
                    }
                    return editable;
                }

                /// <summary>
                /// Does nothing when Editable was never called. When editable is a different
                /// object, Delete removes the old rule over every area and the edited rule is added
                /// for the range. Whenever editable exists, range.樽() runs afterwards.
                /// </summary>
                internal void Commit()
                {
                    if (editable != null)
                    {
                        om target = owner.range;
                        if (!object.ReferenceEquals(editable, original))
                        {
                            owner.Delete();
                            target.cgx.buu.査(editable, owner.range);
                        }
                        target.樽();
                    }
                }
            }

            #endregion

            /// <summary>
            /// The range whose validation is read and edited.
            /// </summary>
            private om range;

            /// <summary>
            /// Throws through 栮() when the range has no rule or an inconsistent one, like the other
            /// getters that read the rule.
            /// </summary>
            public ValidationAlertStyle AlertStyle
            {
                get 
                {
                    nx.ny validation = 栮();
                    if (validation != null)
                    {
                        return validation.査();
                    }
                    return ValidationAlertStyle.Warning;
                }
            }

            public string ErrorMessage
            {
                get
                {
                    nx.ny validation = 栮();
                    if (validation != null)
                    {
                        return validation.栝();
                    }
                    return "";
                }
                // 栝() runs range.桡() first. The value is replaced by what sg_略.査 returns, and that
                // text is both compared and stored.
                set
                {
                    栝();
                    value = sg_略.査(value);
                    ValidationEdit edit = new ValidationEdit(this);
                    if (!value.Equals(edit.Original().栝()))
                    {
                        edit.Editable().査(value);
                    }
                    edit.Commit();
                }
            }

            public string ErrorTitle
            {
                get
                {
                    nx.ny validation = 栮();
                    if (validation != null)
                    {
                        return validation.栮();
                    }
                    return "";
                }
                set
                {
                    栝();
                    value = sg_略.査(value);
                    ValidationEdit edit = new ValidationEdit(this);
                    if (!value.Equals(edit.Original().栮()))
                    {
                        edit.Editable().栌(value);
                    }
                    edit.Commit();
                }
            }

            /// <summary>
            /// Rendered by the rule's 査 using the range's Row and Column; Formula2 uses 栌 the same
            /// way.
            /// </summary>
            public string Formula1
            {
                get {
                    nx.ny validation = 栮();
                    if (validation != null)
                    {
                        return validation.査(this.Row(), this.Column());
                    }
                    return "";
                }
            }

            public string Formula2
            {
                get
                {
                    nx.ny validation = 栮();
                    if (validation != null)
                    {
                        return validation.栌(this.Row(), this.Column());
                    }
                    return "";
                }
            }

            /// <summary>
            /// Boolean setters skip sg_略.査 but otherwise follow the string setters: compare with
            /// the original and write only on a change.
            /// </summary>
            public bool IgnoreBlank
            {
                get
                {
                    nx.ny validation = 栮();
                    return validation == null || validation.栿();
                }
                set
                {
                    栝();
                    ValidationEdit edit = new ValidationEdit(this);
                    if (value != edit.Original().栿())
                    {
                        edit.Editable().栌(value);
                    }
                    edit.Commit();
                }
            }

            public bool InCellDropdown
            {
                get
                {
                    nx.ny validation = 栮();
                    return validation == null || validation.栌();
                }
                set
                {
                    栝();
                    ValidationEdit edit = new ValidationEdit(this);
                    if (value != edit.Original().栌())
                    {
                        edit.Editable().査(value);
                    }
                    edit.Commit();
                }
            }

            public string InputMessage
            {
                get
                {
                    nx.ny validation = 栮();
                    if (validation != null)
                    {
                        return validation.桐();
                    }
                    return "";
                }
                set
                {
                    栝();
                    value = sg_略.査(value);
                    ValidationEdit edit = new ValidationEdit(this);
                    if (!value.Equals(edit.Original().桐()))
                    {
                        edit.Editable().栝(value);
                    }
                    edit.Commit();
                }
            }

            public string InputTitle
            {
                get
                {
                    nx.ny validation = 栮();
                    if (validation != null)
                    {
                        return validation.桡();
                    }
                    return "";
                }
                set
                {
                    栝();
                    value = sg_略.査(value);
                    ValidationEdit edit = new ValidationEdit(this);
                    if (!value.Equals(edit.Original().桡()))
                    {
                        edit.Editable().栮(value);
                    }
                    edit.Commit();
                }
            }

            public ValidationOperator Operator
            {
                get 
				{
					nx.ny validation = 栮();
					if (validation != null)
					{
						return validation.桲();
					}
					return ValidationOperator.Default;
				}
            }

            public bool ShowError
            {
                get 
                {
                    nx.ny validation = 栮();
                    return validation == null || validation.梔();
                }
                set 
                {
                    栝();
                    ValidationEdit edit = new ValidationEdit(this);
                    if (value != edit.Original().梔())
                    {
                        edit.Editable().栝(value);
                    }
                    edit.Commit();
                }
            }

            public bool ShowInputMessage
            {
                get 
                {
                    nx.ny validation = 栮();
                    return validation == null || validation.梥();
                }
                set 
                {
                    栝();
                    ValidationEdit edit = new ValidationEdit(this);
                    if (value != edit.Original().梥())
                    {
                        edit.Editable().栮(value);
                    }
                    edit.Commit();
                }
            }

            public ValidationType Type
            {
                get 
				{
					nx.ny validation = 栮();
					if (validation != null)
					{
						return validation.梶();
					}
					return ValidationType.InputOnly;
				}
            }

            /// <summary>
            /// Runs 栝() and then delegates to the sheet's buu.栌 for this range.
            /// </summary>
            public bool Value
            {
                get
                {
                    栝();
                    return range.cgx.buu.栌(range);
                }
            }


            /// <summary>
            /// Refuses when any rule is found, consistent or not. Both formulas are parsed with
            /// loading false, so the type and operator rules are enforced before the new nx.ny is
            /// registered and 樽() runs.
            /// </summary>
            public void Add(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
            {
                栝();
                bool consistent;
                nx.ny validation = range.cgx.buu.査(range, out consistent);
                if (validation != null)
                {
                    throw new InvalidOperationException("Data validation already exists.");
                }
                // Declared outside the try so finally can pass each parsed expression to 狎 with
                // sheet.浭(), both on success and when a later step throws.
                sg_炝.sw first = null;
                sg_炝.sw second = null;
                sg_炌 sheet = range.cgx;
                try
                {
                    int row = range.Row;
                    int column = range.Column;
                    sg_疇 context = sheet.欉();
                    first = 査(sheet, row, column, type, op, formula1, 1, false, context);
                    second = 査(sheet, row, column, type, op, formula2, 2, false, context);
                    validation = new nx.ny(range.cgx, type, alertStyle, op, first, second);
                    range.cgx.buu.査(validation, range);
                    range.樽();
                }
                finally
                {
                    if (first != null)
                    {
                        first.狎(sheet.浭());
                    }
                    if (second != null)
                    {
                        second.狎(sheet.浭());
                    }
                }
            }

            /// <summary>
            /// The ValidationEdit is built before parsing, so a missing or inconsistent rule is
            /// reported before any formula error. Editable is used only when Original().査 with the
            /// new settings returns false.
            /// </summary>
            public void Modify(ValidationType type, ValidationAlertStyle alertStyle, ValidationOperator op, string formula1, string formula2)
            {
                this.栝();
                ValidationEdit edit = new ValidationEdit(this);
                this.栮();
                sg_炝.sw first = null;
                sg_炝.sw second = null;
                sg_炌 sheet = range.cgx;
                try
                {
                    int row = range.Row;
                    int column = range.Column;
                    sg_疇 context = sheet.欉();
                    first = 査(sheet, row, column, type, op, formula1, 1, false, context);
                    second = 査(sheet, row, column, type, op, formula2, 2, false, context);
                    if (!edit.Original().査(type, alertStyle, op, first, second))
                    {
                        edit.Editable().栌(type, alertStyle, op, first, second);
                    }
                    edit.Commit();
                }
                finally
                {
                    if (first != null)
                    {
                        first.狎(sheet.浭());
                    }
                    if (second != null)
                    {
                        second.狎(sheet.浭());
                    }
                }
            }

            /// <summary>
            /// Builds the expression for one validation formula; formulaIndex 1 or 2 picks which
            /// rule applies. loading skips the argument checks, picks A1 style when coj.汮() is
            /// false, and lets parse failures fall through to literal handling. Returns null for
            /// null or empty text.
            /// </summary>
            internal static sg_炝.sw 査(sg_炌 sheet, int row, int column, ValidationType type, ValidationOperator op, string formula, int formulaIndex, bool loading, sg_疇 context)
            {
                bool isList = false;
                bool allowsFormula = true;
                bool allowsSecondFormula = false;
                // InputOnly allows no formula; List and Custom allow only the first. Other types
                // accept a second only with Between or NotBetween. Example: WholeNumber with
                // GreaterThan and formula2 "5" throws "requires only one formula".
                switch (type)
                {
                    case ValidationType.InputOnly:
                        allowsFormula = false;
                        break;
                    case ValidationType.List:
                        isList = true;
                        break;
                    case ValidationType.Custom:
                        break;
                    default:
                        switch (op)
                        {
                            case ValidationOperator.Between:
                            case ValidationOperator.NotBetween:
                                allowsSecondFormula = true;
                                break;
                        }
                        break;
                }
                // Null or empty text skips every check and returns null, so an unused formula2 is
                // always accepted.
                if (formula != null && formula.Length != 0)
                {
                    if (!loading)
                    {
                        if (formulaIndex == 1)
                        {
                            if (!allowsFormula)
                            {
                                throw new ArgumentException("Data validation requires no formulas.");
                            }
                        }
                        else if (!allowsSecondFormula)
                        {
                            throw new ArgumentException("Data validation requires only one formula.");
                        }
                    }
                    sg_督 book = sheet.coh;
                    sg_犛 parser = book.eai;
                    sg_炝.sw expression = null;
                    // Text starting with '=' is parsed as a formula. While loading, all text is
                    // tried this way first.
                    if (formula[0] == '=' || loading)
                    {
                        ReferenceStyle style;
                        if (loading && !sheet.coj.汮())
                        {
                            style = ReferenceStyle.A1;
                        }
                        else
                        {
                            style = book.榓();
                        }
                        // Lists are parsed with kind sg_猁.栌 and everything else with sg_猁.査.
                        expression = parser.査(context, formula, sheet, row, column, isList ? sg_猁.栌 : sg_猁.査, style, sheet, sg_犛.vy.vz.査, true, false, false, false);
                        if (expression != null)
                        {
                            expression.犊();
                            parser.楱();
                            // A list formula that parses to a sg_炝.腈 is parsed again. Its 栝() text
                            // goes into the shared book.eao buffer, the first expression is passed
                            // to 狎, and the buffer is parsed into the returned expression.
                            if (isList)
                            {
                                sg_炝.腈 list = expression as sg_炝.腈;
                                if (list != null)
                                {
                                    book.eao.査(list.栝());
                                    expression.狎(parser);
                                    book.eao.査(context.栮(), '\0');
                                    expression = parser.栌(parser.査(ref sheet.coh.eao, sheet.coj));
                                    expression.犊();
                                }
                            }
                            return expression;
                        }
                        // Outside loading, a failed parse throws. While loading, the text
                        // continues to the literal path below.
                        if (!loading)
                        {
                            throw new ArgumentException("Invalid data validation formula.");
                        }
                    }
                    // Literal path: the whole text is placed in book.eao, which both the parser
                    // and the scanner below read.
                    book.eao.桐(formula);
                    if (isList)
                    {
                        // List literals longer than 255, as reported by eao.桲(), throw. A
                        // 300-character list fails, while "Yes,No" goes on.
                        if (book.eao.桲() > 255)
                        {
                            throw new InvalidOperationException(string.Format("Data Validation lists are limited to {0} characters.", 255));
                        }
                        book.eao.査(context.栮(), '\0');
                        expression = parser.栌(parser.査(ref sheet.coh.eao, sheet.coj));
                    }
                    else
                    {
                        // Tries number, then a date or time value read with the workbook's
                        // Date1904 flag, then a boolean (only when 榵() also holds), and finally
                        // falls back to text. The first match wins, so order matters.
                        sg_皗 scanner = new sg_皗(context, book.eao);
                        scanner.楏();
                        scanner.梥();
                        double number = 0.0;
                        int kind = 0;
                        bool boolean;
                        if (scanner.査(ref number, false, false) != sg_皗.ym.棇)
                        {
                            expression = parser.栌(parser.査(number));
                        }
                        else if (scanner.査(ref number, ref kind, sheet.coj.Date1904, -1, false))
                        {
                            expression = parser.栌(parser.査(number));
                        }
                        else if (scanner.査(out boolean) && scanner.榵())
                        {
                            expression = parser.栝(boolean);
                        }
                        else
                        {
                            expression = parser.栌(parser.査(ref sheet.coh.eao, sheet.coj));
                        }
                    }
                    // 犊() runs on every returned expression, as on the formula path.
                    expression.犊();
                    return expression;
                }
                return null;
            }

            /// <summary>
            /// Clears validation over each area's four sg_瘱 coordinates, then calls 樽() once.
            /// ValidationEdit.Commit relies on this to remove the old rule before adding the edited
            /// one.
            /// </summary>
            public void Delete()
            {
                this.栝();
                for (int i = 0; i < range.潫(); i++)
                {
                    sg_瘱 area = range.栝(i);
                    range.cgx.桐(area.梶(), area.栮(), area.棇(), area.栿());
                }
                range.樽();
            }

            internal pv(om target)
            {
                range = target;
            }

            /// <summary>
            /// Runs range.桡(); every public edit and Value call starts with it.
            /// </summary>
            internal void 栝()
            {
                range.桡();
            }

            /// <summary>
            /// Looks up the range's rule after range.桡(). Throws when there is none, or when the
            /// cells do not share one consistent rule, so callers never receive null.
            /// </summary>
            internal nx.ny 栮()
            {
                om target = range;
                target.桡();
                bool consistent;
                nx.ny validation = target.cgx.buu.査(target, out consistent);
                if (validation == null)
                {
                    throw new InvalidOperationException("Range does not contain data validation.");
                }
                if (!consistent)
                {
                    throw new InvalidOperationException("Range does not contain consistent data validation.");
                }
                return validation;
            }

            private int Column()
            {
                return range.Column;
            }

            private int Row()
            {
                return range.Row;
            }
        }
        #endregion

        #region enum sg_炌.om.oq

        /// <summary>
        /// Two combinable flag bits.
        /// </summary>
        [Flags]
        internal enum oq
        {
            査 = 0x00000001,
            栌 = 0x00000002,
        }
        #endregion
    }

    #region struct sg_炌.pz

    internal partial struct pz
    {
        #region class sg_炌.pz.qa

        [DefaultMember("Item")]
        internal partial class qa : IComparer<pz>
        {
            /// <summary>
            /// Each thread reads its own qb through 査(), so comparisons running on different
            /// threads don't share that object.
            /// </summary>
            private ThreadLocal<qb> clz;
            private sg_炌 栌;
            private sg_瘱 栝;
            private pz[] 栮;
            private SortOrientation 栿;
            private bool 桐;
            private SortKey[] 桡;

            private qb 査()
            {
                return this.clz.Value;
            }
        }
        #endregion

        /// <summary>
        /// Index of the item this entry stands for; 査() reads it and 査(int) replaces it.
        /// </summary>
        private int cly;
        internal pz(int index, qa comparer)
        {
            cly = index;
        }

        internal int 査()
        {
            return cly;
        }

        internal void 査(int index)
        {
            cly = index;
        }
    }
    #endregion
}
