/*
 * Exposes a conditional-format rule's formatting through the cell API's interior, font and border
 * interfaces, so reads and writes on a format condition go to the worksheet's rule store. Every
 * getter fetches the current format through GetFormat, which first checks collection access and
 * confirms that the condition still exists and indexes a valid format. Every setter builds a
 * FormatEditor and compares the requested value with the editor's original format. It asks the
 * editor for a writable entry only when something differs, and ends with Commit, which interns
 * styles, registers a cloned rule if one was made, and raises a change event for the target range.
 * Border, gradient and color-stop wrappers hold only their owning object plus an edge mask or stop
 * index, so they read the format afresh on each use and start throwing once the condition or stop
 * they point to is deleted.
 */
using System;
using System.Collections;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
    internal partial class CellRange : IRange, IEnumerable, IPrintable, IFactoryChild, IHyperlinks
    {
        internal partial class FormatCondition : IFormatConditionRule, IFormatCondition, IStoredInterior, IInterior, IStoredFontColor, IFont
        {
            /// <summary>
            /// Scoped editor for one condition's format. It remembers the format as it was when
            /// created and chooses a writable entry only on the first Edit call, so a setter that
            /// changes nothing leaves the rule untouched and raises no event. Because it is a
            /// struct, the working entry cached by Edit lives only in the copy Edit was called on.
            /// Each setter therefore keeps one local editor and calls Edit and Commit on that same
            /// local.
            /// </summary>
            private struct FormatEditor
            {
                /// <summary>
                /// Condition whose format is edited; it also supplies the target range and receives
                /// the new rule when Commit takes the cloned path.
                /// </summary>
                private Worksheet.CellRange.FormatCondition formatCondition;

                /// <summary>
                /// Format as read at construction. Setters compare requested values against it, and
                /// Commit tests reference equality with it to tell an in-place edit from a cloned
                /// one.
                /// </summary>
                private Worksheet.RuleComparer.ConditionalFormat originalEntry;

                /// <summary>
                /// Stays null until the first Edit call; while it is null, Commit does nothing at
                /// all.
                /// </summary>
                private Worksheet.RuleComparer.ConditionalFormat workingEntry;

                /// <summary>
                /// Calls owner.GetFormat, so building an editor already runs the owner's access
                /// check and validity checks, and throws for a deleted or invalid condition.
                /// </summary>
                internal FormatEditor(Worksheet.CellRange.FormatCondition owner)
                {
                    formatCondition = owner;
                    originalEntry = owner.GetFormat();
                    workingEntry = null;
                }

                /// <summary>
                /// On the in-place path, Original and the working entry are the same object, so
                /// values read here after an Edit call already show that edit. The setters in this
                /// file read each property before writing it, which keeps their comparisons
                /// correct.
                /// </summary>
                internal Worksheet.RuleComparer.ConditionalFormat Original()
                {
                    return originalEntry;
                }

                /// <summary>
                /// Returns the entry that setters write to, choosing it once and caching it for
                /// every later call on this same editor value.
                /// </summary>
                internal Worksheet.RuleComparer.ConditionalFormat Edit()
                {
                    // Only the first call decides between the in-place path and the cloned path.
                    if (workingEntry == null)
                    {
                        workingEntry = originalEntry;
                        // When the owning rule's range does not contain the target range, the edit
                        // goes to a clone of that rule, which Commit later attaches to the target
                        // range. Otherwise the original entry is edited in place.
                        if (!workingEntry.Owner().ContainsRange(formatCondition.GetTargetRange()))
                        {
                            formatCondition.collection.EnsureConsistent();
                            // Clone(false) copies the owning rule, and the format at this
                            // condition's index inside the copy becomes the working entry. The
                            // original rule is not modified by this step.
                            workingEntry = workingEntry.Owner().Clone(false).GetFormat(formatCondition.conditionIndex);
                        }
                        else
                        {
                            // DetachStyle here pairs with InternStyle in Commit, which runs when
                            // the working entry is still the original object.
                            workingEntry.DetachStyle();
                        }
                    }

                    return workingEntry;
                }

                internal void Commit()
                {
                    // Non-border setters refresh with RangeChangeKind.Format. The border setters call the
                    // overload directly with RangeChangeKind.FormatAndBorders.
                    Commit(RangeChangeKind.Format);
                }

                /// <summary>
                /// Applies the edit only if Edit was called. The in-place path re-interns the
                /// single format. The cloned path registers the cloned rule for the target range
                /// and makes it this condition's rule. Either way the target range gets one
                /// OnChanged with the given change kind.
                /// </summary>
                internal void Commit(RangeChangeKind change)
                {
                    // Setters that found no difference never called Edit, so no range is prepared,
                    // no rule is replaced and no change event is raised.
                    if (workingEntry != null)
                    {
                        // Read before any rule change: the collection range while the modifying
                        // flag is clear, otherwise the current rule's own range.
                        Worksheet.CellRange range = formatCondition.GetTargetRange();
                        // Reference comparison; equality means Edit took the in-place path and no
                        // clone exists.
                        if ((object)workingEntry == (object)originalEntry)
                        {
                            workingEntry.InternStyle();
                        }
                        else
                        {
                            // Prepares the target range for a format change, with AllowFormatCells
                            // as the sheet protection flag, before any rule or resolver state is
                            // altered.
                            range.PrepareChange(false, false, true, true, SheetProtectionFlags.AllowFormatCells);
                            // Step order: the target range is first removed from the border
                            // resolver, then the clone's styles are interned and priorities
                            // assigned, then the clone is added to the resolver, and only then is
                            // the target range added to the clone.
                            range.worksheet.borderResolver.RemoveRange(range);
                            Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule = workingEntry.Owner();
                            rule.InternStyles();
                            rule.AssignPriorities(false);
                            range.worksheet.borderResolver.Add(rule);
                            rule.AddRange(range);
                            // From here on, GetFormat reads through the cloned rule, with the same
                            // conditionIndex now indexing into the clone.
                            formatCondition.condition = rule;
                        }

                        range.OnChanged(change);
                    }
                }
            }

            /// <summary>
            /// Border view over one condition's format, chosen by an edge mask. The indexer yields
            /// single-edge wrappers. A combined mask makes every setter write all selected edges
            /// through one editor and one Commit with FormatAndBorders.
            /// </summary>
            internal class ConditionalBorder : IBorders, IBorderColor, IBorder
            {
                /// <summary>
                /// Bit flags, so HasTop and the other Has methods test membership by masking; All
                /// sets all four bits.
                /// </summary>
                [Flags]
                internal enum BorderEdges
                {
                    Top = 1,
                    Left = 2,
                    Bottom = 4,
                    Right = 8,
                    All = 0xF,
                }

                private Worksheet.CellRange.FormatCondition formatCondition;

                /// <summary>
                /// Getters for color and style read only one edge. Any mask other than Left, Bottom
                /// or Right, All included, falls back to the top edge.
                /// </summary>
                private BorderEdges edge;

                public Color Color
                {
                    get
                    {
                        // For a combined mask this is the top edge's color. The setter converts
                        // the Color with the same true flag the getter passes.
                        return GetColor().GetDisplayColor(GetWorkbook(), true);
                    }

                    set
                    {
                        SetColor(ColorSpec.FromColor(value, true));
                    }
                }

                /// <summary>
                /// ColorDefined, LineStyleDefined and WeightDefined all return IsDefined. They
                /// report whether the edge exists in the format, not whether this particular
                /// attribute was set on its own.
                /// </summary>
                public bool ColorDefined
                {
                    get
                    {
                        return IsDefined();
                    }
                }

                public int ColorIndex
                {
                    get
                    {
                        return GetColor().GetColorIndex(GetWorkbook(), true);
                    }

                    set
                    {
                        SetColor(ColorSpec.FromForegroundColorIndex(value));
                    }
                }

                public int Count
                {
                    get
                    {
                        // Fixed at four, the number of edges the indexer accepts, regardless of
                        // this object's own mask.
                        return 4;
                    }
                }

                IBorder IBorders.this[BordersIndex index]
                {
                    get
                    {
                        // Each access builds a new single-edge wrapper sharing the same condition.
                        // Any BordersIndex value other than the four outer edges throws
                        // IndexOutOfRangeException.
                        return index switch
                        {
                            BordersIndex.EdgeTop => new Worksheet.CellRange.FormatCondition.ConditionalBorder(formatCondition, BorderEdges.Top),
                            BordersIndex.EdgeLeft => new Worksheet.CellRange.FormatCondition.ConditionalBorder(formatCondition, BorderEdges.Left),
                            BordersIndex.EdgeRight => new Worksheet.CellRange.FormatCondition.ConditionalBorder(formatCondition, BorderEdges.Right),
                            BordersIndex.EdgeBottom => new Worksheet.CellRange.FormatCondition.ConditionalBorder(formatCondition, BorderEdges.Bottom),
                            _ => throw new IndexOutOfRangeException("Invalid conditional format border: " + index),
                        };
                    }
                }

                public LineStyle LineStyle
                {
                    get
                    {
                        return BorderLine.ToLineStyle(GetBorderStyle());
                    }

                    set
                    {
                        // Access is checked before the editor is built; the editor's constructor
                        // also runs the condition's own validation through GetFormat.
                        CheckCollection();
                        Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(formatCondition);
                        if (HasTop())
                        {
                            // Only the line pattern changes: the new line style is combined with
                            // BorderLine.ToBorderWeight of this edge's original style, so each
                            // edge keeps its own weight.
                            BorderLineStyle top = BorderLine.FromLineStyle(value, BorderLine.ToBorderWeight(editor.Original().GetTopBorderStyle()));
                            // The edge is written only if its border is not yet defined or the
                            // resulting style differs. Repeating the current style leaves the
                            // format untouched, and Commit then raises nothing.
                            if (!editor.Original().HasTopBorder() || editor.Original().GetTopBorderStyle() != top)
                            {
                                editor.Edit().SetTopBorderStyle(top);
                            }
                        }

                        if (HasLeft())
                        {
                            BorderLineStyle left = BorderLine.FromLineStyle(value, BorderLine.ToBorderWeight(editor.Original().GetLeftBorderStyle()));
                            // The left edge's defined test is GetShowValue, the same call
                            // IsDefined and SetColor make for Left.
                            if (!editor.Original().GetShowValue() || editor.Original().GetLeftBorderStyle() != left)
                            {
                                editor.Edit().SetLeftBorderStyle(left);
                            }
                        }

                        if (HasBottom())
                        {
                            BorderLineStyle bottom = BorderLine.FromLineStyle(value, BorderLine.ToBorderWeight(editor.Original().GetBottomBorderStyle()));
                            if (!editor.Original().HasBottomBorder() || editor.Original().GetBottomBorderStyle() != bottom)
                            {
                                editor.Edit().SetBottomBorderStyle(bottom);
                            }
                        }

                        if (HasRight())
                        {
                            BorderLineStyle right = BorderLine.FromLineStyle(value, BorderLine.ToBorderWeight(editor.Original().GetRightBorderStyle()));
                            if (!editor.Original().HasRightBorder() || editor.Original().GetRightBorderStyle() != right)
                            {
                                editor.Edit().SetRightBorderStyle(right);
                            }
                        }

                        // A single Commit covers every edge changed above, so setting the style
                        // through a combined mask raises one change event.
                        editor.Commit(RangeChangeKind.FormatAndBorders);
                    }
                }

                public bool LineStyleDefined
                {
                    get
                    {
                        return IsDefined();
                    }
                }

                public ColorSchemeIndex ThemeColor
                {
                    get
                    {
                        return GetColor().GetSchemeIndex();
                    }

                    set
                    {
                        // Keeps the current scaled tint of the edge's color and replaces only the
                        // scheme index.
                        SetColor(ColorSpec.FromTheme(value, GetColor().GetScaledTint()));
                    }
                }

                public double TintAndShade
                {
                    get
                    {
                        return GetColor().GetTint();
                    }

                    set
                    {
                        ColorSpec color = GetColor();
                        // Only a theme color carries a tint here. For any other color kind the
                        // assignment is ignored without an error.
                        if (color.GetKind() == ColorSpec.ColorKind.Theme)
                        {
                            // ColorSpec.ScaleTint converts the double tint into the scaled form
                            // that FromTheme takes, cast to int.
                            SetColor(ColorSpec.FromTheme(color.GetSchemeIndex(), (int)ColorSpec.ScaleTint(value)));
                        }
                    }
                }

                public BorderWeight Weight
                {
                    get
                    {
                        return BorderLine.ToBorderWeight(GetBorderStyle());
                    }

                    set
                    {
                        CheckCollection();
                        Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(formatCondition);
                        if (HasTop())
                        {
                            // Mirror of the LineStyle setter: the new weight is combined with each
                            // edge's existing line style, taken from its original value, so only
                            // the weight changes.
                            BorderLineStyle top = BorderLine.FromBorderWeight(value, BorderLine.ToLineStyle(editor.Original().GetTopBorderStyle()));
                            if (!editor.Original().HasTopBorder() || editor.Original().GetTopBorderStyle() != top)
                            {
                                editor.Edit().SetTopBorderStyle(top);
                            }
                        }

                        if (HasLeft())
                        {
                            BorderLineStyle left = BorderLine.FromBorderWeight(value, BorderLine.ToLineStyle(editor.Original().GetLeftBorderStyle()));
                            if (!editor.Original().GetShowValue() || editor.Original().GetLeftBorderStyle() != left)
                            {
                                editor.Edit().SetLeftBorderStyle(left);
                            }
                        }

                        if (HasBottom())
                        {
                            BorderLineStyle bottom = BorderLine.FromBorderWeight(value, BorderLine.ToLineStyle(editor.Original().GetBottomBorderStyle()));
                            if (!editor.Original().HasBottomBorder() || editor.Original().GetBottomBorderStyle() != bottom)
                            {
                                editor.Edit().SetBottomBorderStyle(bottom);
                            }
                        }

                        if (HasRight())
                        {
                            BorderLineStyle right = BorderLine.FromBorderWeight(value, BorderLine.ToLineStyle(editor.Original().GetRightBorderStyle()));
                            if (!editor.Original().HasRightBorder() || editor.Original().GetRightBorderStyle() != right)
                            {
                                editor.Edit().SetRightBorderStyle(right);
                            }
                        }

                        // As with LineStyle, one Commit with FormatAndBorders covers all edges
                        // written above.
                        editor.Commit(RangeChangeKind.FormatAndBorders);
                    }
                }

                public bool WeightDefined
                {
                    get
                    {
                        return IsDefined();
                    }
                }

                public IWorkbookSet WorkbookSet
                {
                    get
                    {
                        return GetWorkbook().workbookSet;
                    }
                }

                /// <summary>
                /// Returns the selected edge's color, or the top edge's color for a combined mask.
                /// </summary>
                ColorSpec IBorderColor.bdt()
                {
                    return GetColor();
                }

                void IBorderColor.SetBorderColor(ColorSpec color)
                {
                    // Routes through SetColor, so it checks access, skips unchanged edges and
                    // commits exactly like the public color setters.
                    SetColor(color);
                }

                internal ConditionalBorder(Worksheet.CellRange.FormatCondition owner, BorderEdges borderEdge)
                {
                    formatCondition = owner;
                    edge = borderEdge;
                }

                private bool HasTop()
                {
                    // Each Has method tests one bit of the mask; for All, all four return true.
                    return (edge & BorderEdges.Top) != 0;
                }

                private bool HasLeft()
                {
                    return (edge & BorderEdges.Left) != 0;
                }

                private bool HasBottom()
                {
                    return (edge & BorderEdges.Bottom) != 0;
                }

                private bool HasRight()
                {
                    return (edge & BorderEdges.Right) != 0;
                }

                private BorderLineStyle GetBorderStyle()
                {
                    // Reads the condition's format on every call, so the result follows the latest
                    // committed rule, including a clone installed by Commit.
                    Worksheet.RuleComparer.ConditionalFormat format = formatCondition.GetFormat();
                    switch (edge)
                    {
                        case BorderEdges.Left:
                            return format.GetLeftBorderStyle();
                        case BorderEdges.Bottom:
                            return format.GetBottomBorderStyle();
                        case BorderEdges.Right:
                            return format.GetRightBorderStyle();
                        default:
                            return format.GetTopBorderStyle();
                    }
                }

                private bool IsDefined()
                {
                    Worksheet.RuleComparer.ConditionalFormat format = formatCondition.GetFormat();
                    switch (edge)
                    {
                        case BorderEdges.Top:
                            return format.HasTopBorder();
                        case BorderEdges.Left:
                            return format.GetShowValue();
                        case BorderEdges.Bottom:
                            return format.HasBottomBorder();
                        case BorderEdges.Right:
                            return format.HasRightBorder();
                        default:
                            // A combined mask counts as defined only when all four edges are
                            // defined; the non-short-circuit & evaluates every call.
                            return format.HasTopBorder() & format.GetShowValue() & format.HasBottomBorder() & format.HasRightBorder();
                    }
                }

                private Workbook GetWorkbook()
                {
                    return formatCondition.GetWorkbook();
                }

                private void CheckCollection()
                {
                    formatCondition.CheckCollection();
                }

                private ColorSpec GetColor()
                {
                    // Same edge selection as GetBorderStyle, with Top as the fallback for combined
                    // masks.
                    Worksheet.RuleComparer.ConditionalFormat format = formatCondition.GetFormat();
                    switch (edge)
                    {
                        case BorderEdges.Left:
                            return format.GetLeftBorderColor();
                        case BorderEdges.Bottom:
                            return format.GetBottomBorderColor();
                        case BorderEdges.Right:
                            return format.GetRightBorderColor();
                        default:
                            return format.GetTopBorderColor();
                    }
                }

                /// <summary>
                /// Writes the color to each selected edge that is undefined or whose color
                /// ColorSpec.AreDifferent reports as different, then commits once. If no edge needs
                /// a change, Commit does nothing.
                /// </summary>
                private void SetColor(ColorSpec color)
                {
                    CheckCollection();
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(formatCondition);
                    if (HasTop() && (!editor.Original().HasTopBorder() || ColorSpec.AreDifferent(editor.Original().GetTopBorderColor(), color)))
                    {
                        editor.Edit().SetTopBorderColor(color);
                    }

                    if (HasLeft() && (!editor.Original().GetShowValue() || ColorSpec.AreDifferent(editor.Original().GetLeftBorderColor(), color)))
                    {
                        editor.Edit().SetLeftBorderColor(color);
                    }

                    if (HasBottom() && (!editor.Original().HasBottomBorder() || ColorSpec.AreDifferent(editor.Original().GetBottomBorderColor(), color)))
                    {
                        editor.Edit().SetBottomBorderColor(color);
                    }

                    if (HasRight() && (!editor.Original().HasRightBorder() || ColorSpec.AreDifferent(editor.Original().GetRightBorderColor(), color)))
                    {
                        editor.Edit().SetRightBorderColor(color);
                    }

                    editor.Commit(RangeChangeKind.FormatAndBorders);
                }
            }

            internal abstract partial class GradientBase : IGradient, IColorStops
            {
                /// <summary>
                /// Handle to one gradient stop by its index. It reads and writes through the owning
                /// gradient's validation, so it throws once the pattern is no longer that gradient
                /// kind, the index is past the last stop, or Delete has been called on this handle.
                /// </summary>
                internal class ColorStop : IColorStop
                {
                    /// <summary>
                    /// Set to null by Delete; after that, GetFill and BeginEdit throw "Invalid
                    /// color stop".
                    /// </summary>
                    private Worksheet.CellRange.FormatCondition.GradientBase gradient;

                    /// <summary>
                    /// Position in the stop list. Only the upper bound is rechecked on use, and the
                    /// Position setter replaces it with the index SetStopPosition returns.
                    /// </summary>
                    private int stopIndex;

                    Color IColorStop.Color
                    {
                        get
                        {
                            return GetFill().GetStopRgb(stopIndex);
                        }

                        set
                        {
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            // Compares the stop's stored RGB with the new value and writes a plain
                            // color only when they differ. Commit still runs, but it does nothing
                            // if nothing was written.
                            if (editor.Original().GetGradient().GetStopRgb(stopIndex) != value)
                            {
                                editor.Edit().GetGradient().SetStopColor(stopIndex, ColorSpec.FromColor(value));
                            }

                            editor.Commit();
                        }
                    }

                    double IColorStop.Position
                    {
                        get
                        {
                            return GetFill().GetStopPosition(stopIndex);
                        }

                        set
                        {
                            // Validated before the editor is built, so a rejected position throws
                            // with the format untouched.
                            Fill.GradientFill.CheckPosition(value);
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            if (editor.Original().GetGradient().GetStopPosition(stopIndex) != value)
                            {
                                // The index SetStopPosition returns replaces the held one, so
                                // later reads and writes through this handle use that index.
                                stopIndex = editor.Edit().GetGradient().SetStopPosition(stopIndex, value);
                            }

                            editor.Commit();
                        }
                    }

                    ColorSchemeIndex IColorStop.ThemeColor
                    {
                        get
                        {
                            return GetFill().GetStopColor(stopIndex).GetSchemeIndex();
                        }

                        set
                        {
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            // The original color supplies the tint to keep when only the scheme
                            // index changes.
                            ColorSpec color = editor.Original().GetGradient().GetStopColor(stopIndex);
                            if (color.GetSchemeIndex() != value)
                            {
                                editor.Edit().GetGradient().SetStopColor(stopIndex, ColorSpec.FromTheme(value, color.GetScaledTint()));
                            }

                            editor.Commit();
                        }
                    }

                    double IColorStop.TintAndShade
                    {
                        get
                        {
                            return GetFill().GetStopColor(stopIndex).GetTint();
                        }

                        set
                        {
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            ColorSpec color = editor.Original().GetGradient().GetStopColor(stopIndex);
                            // Only a theme-colored stop takes a tint, and only when the tint
                            // differs. Commit sits inside the branch, so a skipped change never
                            // reaches it.
                            if (color.GetKind() == ColorSpec.ColorKind.Theme && color.GetTint() != value)
                            {
                                editor.Edit().GetGradient().SetStopColor(stopIndex, ColorSpec.FromTheme(color.GetSchemeIndex(), (int)ColorSpec.ScaleTint(value)));
                                editor.Commit();
                            }
                        }
                    }

                    internal ColorStop(Worksheet.CellRange.FormatCondition.GradientBase owner, int index)
                    {
                        gradient = owner;
                        stopIndex = index;
                    }

                    void IColorStop.Delete()
                    {
                        Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                        // Always calls Edit, so Commit raises a change event. The handle is then
                        // cleared, and any further use throws.
                        editor.Edit().GetGradient().RemoveStop(stopIndex);
                        editor.Commit();
                        gradient = null;
                    }

                    internal Workbook GetWorkbook()
                    {
                        return gradient.formatCondition.GetWorkbook();
                    }

                    /// <summary>
                    /// Checks the gradient kind first through the owner, then checks the index
                    /// against the current stop count.
                    /// </summary>
                    private Fill.GradientFill GetFill()
                    {
                        if (gradient == null)
                        {
                            throw new InvalidOperationException("Invalid color stop.");
                        }

                        Fill.GradientFill fill = gradient.GetFill();
                        if (stopIndex >= fill.StopCount())
                        {
                            throw new InvalidOperationException("Invalid color stop index.");
                        }

                        return fill;
                    }

                    /// <summary>
                    /// Same checks as GetFill, but made against the editor's original format, so
                    /// the checks and the later comparisons see one snapshot.
                    /// </summary>
                    private Worksheet.CellRange.FormatCondition.FormatEditor BeginEdit()
                    {
                        if (gradient == null)
                        {
                            throw new InvalidOperationException("Invalid color stop.");
                        }

                        Worksheet.CellRange.FormatCondition.FormatEditor editor = gradient.BeginEdit();
                        if (stopIndex >= editor.Original().GetGradient().StopCount())
                        {
                            throw new InvalidOperationException("Invalid color stop index.");
                        }

                        return editor;
                    }
                }

                /// <summary>
                /// Gradient wrapper that stays valid only while the format's pattern is
                /// LinearGradient; it adds the angle property.
                /// </summary>
                internal class LinearGradient2 : GradientBase, ILinearGradient, IGradient
                {
                    double ILinearGradient.Degree
                    {
                        get
                        {
                            return GetFill().GetDegree();
                        }

                        set
                        {
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            // The angle is written only when it differs from the stored degree;
                            // otherwise Commit raises nothing.
                            if (editor.Original().GetGradient().GetDegree() != value)
                            {
                                editor.Edit().GetGradient().SetDegree(value);
                            }

                            editor.Commit();
                        }
                    }

                    internal LinearGradient2(Worksheet.CellRange.FormatCondition owner)
                        : base(owner)
                    {
                    }

                    protected override Pattern GradientPattern()
                    {
                        return Pattern.LinearGradient;
                    }
                }

                internal partial class RectangularGradient : GradientBase, IRectangularGradient, IGradient
                {
                    double IRectangularGradient.RectangleBottom
                    {
                        get
                        {
                            // Reads through GetFill, so a wrapper whose pattern has since changed
                            // throws instead of returning a stale edge.
                            return GetFill().GetBottom();
                        }

                        set
                        {
                            // Checked through Fill.GradientFill.삾 before the editor is created. The
                            // left and right edges use the same check.
                            Fill.GradientFill.CheckEdge(value);
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            if (editor.Original().GetGradient().GetBottom() != value)
                            {
                                editor.Edit().GetGradient().SetBottom(value);
                            }

                            editor.Commit();
                        }
                    }

                    double IRectangularGradient.RectangleLeft
                    {
                        get
                        {
                            return GetFill().GetLeft();
                        }

                        set
                        {
                            Fill.GradientFill.CheckEdge(value);
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            if (editor.Original().GetGradient().GetLeft() != value)
                            {
                                editor.Edit().GetGradient().SetLeft(value);
                            }

                            editor.Commit();
                        }
                    }

                    double IRectangularGradient.RectangleRight
                    {
                        get
                        {
                            return GetFill().GetRight();
                        }

                        set
                        {
                            Fill.GradientFill.CheckEdge(value);
                            Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                            if (editor.Original().GetGradient().GetRight() != value)
                            {
                                editor.Edit().GetGradient().SetRight(value);
                            }

                            editor.Commit();
                        }
                    }

                    internal RectangularGradient(Worksheet.CellRange.FormatCondition owner)
                        : base(owner)
                    {
                    }
                }

                /// <summary>
                /// Owning condition. Every read goes through its GetFormat, so the wrapper holds no
                /// format state of its own.
                /// </summary>
                private Worksheet.CellRange.FormatCondition formatCondition;

                IColorStops IGradient.ColorStops
                {
                    get
                    {
                        // Called only for its validation, so a stale wrapper throws here rather
                        // than handing out a stop collection.
                        GetFill();
                        // The gradient object doubles as its own stop collection.
                        return this;
                    }
                }

                IColorStop IColorStops.this[int index]
                {
                    get
                    {
                        // Checks both bounds before creating the handle; afterwards the handle
                        // rechecks only the upper bound.
                        if (index < 0 || index >= GetFill().StopCount())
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
                        return GetFill().StopCount();
                    }
                }

                internal GradientBase(Worksheet.CellRange.FormatCondition owner)
                {
                    formatCondition = owner;
                }

                /// <summary>
                /// Pattern the format must have for this wrapper to be valid; Validate compares it
                /// with the format's current pattern on every use.
                /// </summary>
                protected abstract Pattern GradientPattern();

                IColorStop IColorStops.Add(double position)
                {
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                    // AddStop returns the new stop's index, which becomes the returned handle's
                    // index. Edit is always called, so a change event follows.
                    int stopIndex = editor.Edit().GetGradient().AddStop(position);
                    editor.Commit();
                    return CreateStop(stopIndex);
                }

                void IColorStops.Clear()
                {
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = BeginEdit();
                    // Always edits, so a change event is raised even when the gradient had no
                    // stops to clear.
                    editor.Edit().GetGradient().ClearStops();
                    editor.Commit();
                }

                private ColorStop CreateStop(int index)
                {
                    return new ColorStop(this, index);
                }

                private Fill.GradientFill GetFill()
                {
                    Worksheet.RuleComparer.ConditionalFormat format = formatCondition.GetFormat();
                    Validate(format);
                    return format.GetGradient();
                }

                private void Validate(Worksheet.RuleComparer.ConditionalFormat format)
                {
                    // Rejects the wrapper when the format has no gradient or its pattern differs.
                    // For example, a LinearGradient2 obtained earlier throws once Pattern is set
                    // to RectangularGradient.
                    if (format.GetGradient() == null || format.GetPattern() != GradientPattern())
                    {
                        throw new InvalidOperationException("Invalid gradient object.");
                    }
                }

                private Worksheet.CellRange.FormatCondition.FormatEditor BeginEdit()
                {
                    // Access and existence checks happen in the editor constructor. Validate then
                    // confirms the gradient kind on the same snapshot the setters compare against.
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(formatCondition);
                    Validate(editor.Original());
                    return editor;
                }
            }

            Color IInterior.Color
            {
                get
                {
                    Worksheet.RuleComparer.ConditionalFormat format = GetFormat();
                    // Background colors resolve against the format's settings with a false flag,
                    // while pattern colors use true. Each setter passes the matching flag to
                    // ColorSpec.FromColor.
                    return format.GetBackgroundColor().GetDisplayColor(format.GetSettings(), false);
                }

                set
                {
                    SetInteriorColor(ColorSpec.FromColor(value, false), false);
                }
            }

            bool IInterior.ColorDefined
            {
                get
                {
                    return GetFormat().HasBackgroundColor();
                }
            }

            int IInterior.ColorIndex
            {
                get
                {
                    Worksheet.RuleComparer.ConditionalFormat format = GetFormat();
                    return format.GetBackgroundColor().GetColorIndex(format.GetSettings(), false);
                }

                set
                {
                    // The background index goes through FromBackgroundColorIndex, whereas
                    // PatternColorIndex uses FromForegroundColorIndex.
                    SetInteriorColor(ColorSpec.FromBackgroundColorIndex(value), false);
                }
            }

            IGradient IInterior.Gradient
            {
                get
                {
                    // Builds a fresh wrapper on each read for the two gradient patterns and
                    // returns null for every other pattern, including no pattern.
                    return GetFormat().GetPattern() switch
                    {
                        Pattern.LinearGradient => new GradientBase.LinearGradient2(this),
                        Pattern.RectangularGradient => new GradientBase.RectangularGradient(this),
                        _ => null,
                    };
                }
            }

            bool IInterior.GradientDefined
            {
                get
                {
                    // Same test as PatternDefined: any defined pattern counts, gradient or not.
                    return GetFormat().HasPattern();
                }
            }

            Pattern IInterior.Pattern
            {
                get
                {
                    return GetFormat().GetPattern();
                }

                set
                {
                    CheckCollection();
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                    // Written only when no pattern is defined or the pattern differs. Switching to
                    // a different pattern makes gradient wrappers taken earlier throw on their
                    // next use.
                    if (!editor.Original().HasPattern() || editor.Original().GetPattern() != value)
                    {
                        editor.Edit().SetPattern(value);
                    }

                    editor.Commit();
                }
            }

            bool IInterior.PatternDefined
            {
                get
                {
                    return GetFormat().HasPattern();
                }
            }

            Color IInterior.PatternColor
            {
                get
                {
                    Worksheet.RuleComparer.ConditionalFormat format = GetFormat();
                    return format.GetPatternColor().GetDisplayColor(format.GetSettings(), true);
                }

                set
                {
                    SetInteriorColor(ColorSpec.FromColor(value, true), true);
                }
            }

            bool IInterior.PatternColorDefined
            {
                get
                {
                    return GetFormat().HasPatternColor();
                }
            }

            int IInterior.PatternColorIndex
            {
                get
                {
                    Worksheet.RuleComparer.ConditionalFormat format = GetFormat();
                    return format.GetPatternColor().GetColorIndex(format.GetSettings(), true);
                }

                set
                {
                    SetInteriorColor(ColorSpec.FromForegroundColorIndex(value), true);
                }
            }

            ColorSchemeIndex IInterior.PatternThemeColor
            {
                get
                {
                    return GetFormat().GetPatternColor().GetSchemeIndex();
                }

                set
                {
                    // Keeps the pattern color's current scaled tint and replaces only its scheme
                    // index.
                    SetInteriorColor(ColorSpec.FromTheme(value, GetFormat().GetPatternColor().GetScaledTint()), true);
                }
            }

            double IInterior.PatternTintAndShade
            {
                get
                {
                    return GetFormat().GetPatternColor().GetTint();
                }

                set
                {
                    ColorSpec color = GetFormat().GetPatternColor();
                    // Ignored unless the pattern color is a theme color.
                    if (color.GetKind() == ColorSpec.ColorKind.Theme)
                    {
                        SetInteriorColor(ColorSpec.FromTheme(color.GetSchemeIndex(), (int)ColorSpec.ScaleTint(value)), true);
                    }
                }
            }

            ColorSchemeIndex IInterior.ThemeColor
            {
                get
                {
                    return GetFormat().GetBackgroundColor().GetSchemeIndex();
                }

                set
                {
                    // Keeps the background color's current scaled tint and replaces only its
                    // scheme index.
                    SetInteriorColor(ColorSpec.FromTheme(value, GetFormat().GetBackgroundColor().GetScaledTint()), false);
                }
            }

            double IInterior.TintAndShade
            {
                get
                {
                    return GetFormat().GetBackgroundColor().GetTint();
                }

                set
                {
                    ColorSpec color = GetFormat().GetBackgroundColor();
                    // Ignored unless the background color is a theme color.
                    if (color.GetKind() == ColorSpec.ColorKind.Theme)
                    {
                        SetInteriorColor(ColorSpec.FromTheme(color.GetSchemeIndex(), (int)ColorSpec.ScaleTint(value)), false);
                    }
                }
            }

            Fill.GradientFill IStoredInterior.GetGradient()
            {
                // Returns the format's gradient object directly, without the pattern check that
                // GradientBase applies.
                return GetFormat().GetGradient();
            }

            ColorSpec IStoredInterior.bdu()
            {
                return GetFormat().GetBackgroundColor();
            }

            void IStoredInterior.bdv(ColorSpec color)
            {
                // Writes the background color through SetInteriorColor, with the same access check
                // and change test as the public setters.
                SetInteriorColor(color, false);
            }

            ColorSpec IStoredInterior.GetPatternColor()
            {
                return GetFormat().GetPatternColor();
            }

            void IStoredInterior.SetPatternColor(ColorSpec color)
            {
                SetInteriorColor(color, true);
            }

            /// <summary>
            /// Calls Edit unconditionally, so the rule may be cloned and a change event is raised
            /// even if update changes nothing. The update receives the working entry's gradient
            /// object and modifies it directly.
            /// </summary>
            void IStoredInterior.EditGradient(IGradientFillEdit update)
            {
                CheckCollection();
                Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                update.Apply(editor.Edit().GetGradient());
                editor.Commit();
            }

            /// <summary>
            /// Shared writer for background colors (patternColor false) and pattern colors (true).
            /// It writes only when the chosen color is undefined or ColorSpec.AreDifferent reports
            /// a change, then commits with the Format kind.
            /// </summary>
            private void SetInteriorColor(ColorSpec color, bool patternColor)
            {
                CheckCollection();
                Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                Worksheet.RuleComparer.ConditionalFormat original = editor.Original();
                if (patternColor)
                {
                    if (!original.HasPatternColor() || ColorSpec.AreDifferent(original.GetPatternColor(), color))
                    {
                        editor.Edit().SetPatternColor(color);
                    }
                }
                else if (!original.HasBackgroundColor() || ColorSpec.AreDifferent(original.GetBackgroundColor(), color))
                {
                    editor.Edit().SetBackgroundColor(color);
                }

                editor.Commit();
            }

            Worksheet.RuleComparer.ConditionalFormat IFormatConditionRule.GetRule()
            {
                return GetFormat();
            }

            /// <summary>
            /// Exchanges the priorities of two conditions' formats; for example, priorities 2 and 5
            /// become 5 and 2. Equal priorities leave both formats untouched and raise no event.
            /// </summary>
            void IFormatConditionRule.SwapPriority(IFormatCondition other)
            {
                Worksheet.RuleComparer.ConditionalFormat format = GetFormat();
                Worksheet.RuleComparer.ConditionalFormat otherFormat = (other as Worksheet.CellRange.FormatCondition).GetFormat();
                int priority = format.Priority();
                int otherPriority = otherFormat.Priority();
                if (priority != otherPriority)
                {
                    // The priorities are set on the formats directly, not through a FormatEditor,
                    // so no cloning or Commit takes place.
                    format.SetPriority(otherPriority);
                    otherFormat.SetPriority(priority);
                    // A grid holding both formats' ranges lets a single OnChanged cover the cells
                    // of both rules, even when those ranges are far apart.
                    AreaGrid area = new AreaGrid(16383, 1048575);
                    area.AddRange(format.Range());
                    area.AddRange(otherFormat.Range());
                    Worksheet.CellRange.Create(format.GetWorksheet(), area).OnChanged(RangeChangeKind.Format);
                }
            }

            /// <summary>
            /// ruleIndex selects the format inside rule; position is the value GetIndex reports.
            /// </summary>
            internal FormatCondition(Worksheet.CellRange.FormatConditionCollection owner, Worksheet.RuleComparer.ConditionalFormat.ConditionRule rule, int ruleIndex, int position)
            {
                collection = owner;
                condition = rule;
                conditionIndex = ruleIndex;
                index = position;
            }

            public void Delete()
            {
                // NotifyChanged reads the rule range through condition, so it must run before
                // condition is cleared. After that, every GetFormat throws "Invalid conditional
                // format".
                GetFormat().Owner().RemoveAt(conditionIndex);
                NotifyChanged();
                condition = null;
            }

            /// <summary>
            /// Runs on every GetFormat call. It checks collection access, that Delete has not
            /// cleared the condition, that the rule still has a range, and that conditionIndex is
            /// valid within it.
            /// </summary>
            internal void EnsureValid()
            {
                CheckCollection();
                if (condition == null)
                {
                    throw new InvalidOperationException("Invalid conditional format.");
                }

                condition.EnsureHasRange();
                condition.ValidateIndex(conditionIndex);
            }

            internal Worksheet.RuleComparer.ConditionalFormat GetFormat()
            {
                EnsureValid();
                return condition.GetFormat(conditionIndex);
            }

            /// <summary>
            /// Reads condition without EnsureValid, so it relies on the condition not having been
            /// deleted.
            /// </summary>
            internal Worksheet.CellRange GetRuleRange()
            {
                return condition.GetRange();
            }

            internal int GetIndex()
            {
                return index;
            }

            /// <summary>
            /// Range the editor applies changes to: the collection's range normally, or the rule's
            /// own range while SetModifying(true) is in effect.
            /// </summary>
            internal Worksheet.CellRange GetTargetRange()
            {
                if (!isModifying)
                {
                    return GetCollectionRange();
                }

                return GetRuleRange();
            }

            internal Worksheet.CellRange GetCollectionRange()
            {
                return collection.GetRange();
            }

            private Worksheet GetWorksheet()
            {
                return collection.GetWorksheet();
            }

            private Workbook GetWorkbook()
            {
                return GetWorksheet().GetWorkbook();
            }

            internal bool IsModifying()
            {
                return isModifying;
            }

            internal void SetModifying(bool value)
            {
                isModifying = value;
            }

            private void CheckCollection()
            {
                collection.CheckAccess();
            }

            /// <summary>
            /// Refreshes the rule's range rather than the collection range, with the Format kind.
            /// </summary>
            private void NotifyChanged()
            {
                GetRuleRange().OnChanged(RangeChangeKind.Format);
            }

            bool IFont.Bold
            {
                get
                {
                    return GetFormat().IsBold();
                }

                set
                {
                    CheckCollection();
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                    // Written only if bold is undefined or differs. Setting false on an undefined
                    // value therefore still defines it, as false.
                    if (!editor.Original().HasBold() || editor.Original().IsBold() != value)
                    {
                        editor.Edit().SetBold(value);
                    }

                    editor.Commit();
                }
            }

            bool IFont.BoldDefined
            {
                get
                {
                    return GetFormat().HasBold();
                }
            }

            Color IFont.Color
            {
                get
                {
                    return GetFormat().GetFontColor().GetDisplayColor(GetWorkbook(), true);
                }

                set
                {
                    SetFontColor(ColorSpec.FromColor(value, true));
                }
            }

            bool IFont.ColorDefined
            {
                get
                {
                    return GetFormat().HasFontColor();
                }
            }

            int IFont.ColorIndex
            {
                get
                {
                    return GetFormat().GetFontColor().GetColorIndex(GetWorkbook(), true);
                }

                set
                {
                    // A value of -1 maps to ColorSpec.eef; any other value is taken as a
                    // foreground color index.
                    SetFontColor((value == -1) ? ColorSpec.eef : ColorSpec.FromForegroundColorIndex(value));
                }
            }

            bool IFont.Italic
            {
                get
                {
                    return GetFormat().IsItalic();
                }

                set
                {
                    CheckCollection();
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                    // Same rule as Bold: an undefined italic is always written, even when the
                    // value matches the default reading.
                    if (!editor.Original().HasItalic() || editor.Original().IsItalic() != value)
                    {
                        editor.Edit().SetItalic(value);
                    }

                    editor.Commit();
                }
            }

            bool IFont.ItalicDefined
            {
                get
                {
                    return GetFormat().HasItalic();
                }
            }

            string IFont.Name
            {
                get
                {
                    // Name, OutlineFont, Shadow, Size, Subscript and Superscript are not stored in
                    // conditional formats. Both their getters and setters throw, and each return
                    // after ThrowUnsupported is never reached.
                    ThrowUnsupported();
                    return null;
                }

                set
                {
                    ThrowUnsupported();
                }
            }

            bool IFont.NameDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool IFont.OutlineFont
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }

                set
                {
                    ThrowUnsupported();
                }
            }

            bool IFont.OutlineFontDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool IFont.Shadow
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }

                set
                {
                    ThrowUnsupported();
                }
            }

            bool IFont.ShadowDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            double IFont.Size
            {
                get
                {
                    ThrowUnsupported();
                    return 0.0;
                }

                set
                {
                    ThrowUnsupported();
                }
            }

            bool IFont.SizeDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool IFont.Strikethrough
            {
                get
                {
                    return GetFormat().IsStrikethrough();
                }

                set
                {
                    CheckCollection();
                    Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                    // Written only if strikethrough is undefined or differs, then committed with
                    // the Format kind.
                    if (!editor.Original().HasStrikethrough() || editor.Original().IsStrikethrough() != value)
                    {
                        editor.Edit().SetStrikethrough(value);
                    }

                    editor.Commit();
                }
            }

            bool IFont.StrikethroughDefined
            {
                get
                {
                    return GetFormat().HasStrikethrough();
                }
            }

            bool IFont.Subscript
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }

                set
                {
                    ThrowUnsupported();
                }
            }

            bool IFont.SubscriptDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool IFont.Superscript
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }

                set
                {
                    ThrowUnsupported();
                }
            }

            bool IFont.SuperscriptDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            ColorSchemeIndex IFont.ThemeColor
            {
                get
                {
                    return GetFormat().GetFontColor().GetSchemeIndex();
                }

                set
                {
                    // Keeps the font color's current scaled tint and replaces only its scheme
                    // index.
                    SetFontColor(ColorSpec.FromTheme(value, GetFormat().GetFontColor().GetScaledTint()));
                }
            }

            double IFont.TintAndShade
            {
                get
                {
                    return GetFormat().GetFontColor().GetTint();
                }

                set
                {
                    ColorSpec color = GetFormat().GetFontColor();
                    // Ignored unless the font color is a theme color.
                    if (color.GetKind() == ColorSpec.ColorKind.Theme)
                    {
                        SetFontColor(ColorSpec.FromTheme(color.GetSchemeIndex(), (int)ColorSpec.ScaleTint(value)));
                    }
                }
            }

            UnderlineStyle IFont.Underline
            {
                get
                {
                    return GetFormat().GetUnderline();
                }

                set
                {
                    // Access is checked even for a value that is rejected afterwards.
                    CheckCollection();
                    // Only None, Single and Double are stored. Any other style throws
                    // InvalidOperationException without touching the format.
                    switch (value)
                    {
                        default:
                            {
                                ThrowUnsupported();
                                break;
                            }
                        case UnderlineStyle.None:
                        case UnderlineStyle.Single:
                        case UnderlineStyle.Double:
                            {
                                Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                                if (!editor.Original().HasUnderline() || editor.Original().GetUnderline() != value)
                                {
                                    editor.Edit().SetUnderline(value);
                                }

                                editor.Commit();
                                break;
                            }
                    }
                }
            }

            /// <summary>
            /// Always throws. Callers that must return a value place an unreachable return after
            /// the call, because the signature does not tell the language that this method never
            /// returns.
            /// </summary>
            private void ThrowUnsupported()
            {
                throw new InvalidOperationException("The operation is unsupported by conditional formats.");
            }

            bool IFont.UnderlineDefined
            {
                get
                {
                    return GetFormat().HasUnderline();
                }
            }

            IWorkbookSet IFont.WorkbookSet
            {
                get
                {
                    return GetWorkbook().WorkbookSet;
                }
            }

            ColorSpec IStoredFontColor.GetInternalColor()
            {
                return GetFormat().GetFontColor();
            }

            void IStoredFontColor.SetInternalColor(ColorSpec color)
            {
                // Goes through SetFontColor, so it checks access and skips the write when the
                // color is unchanged.
                SetFontColor(color);
            }

            /// <summary>
            /// Font-color writer shared by Color, ColorIndex, ThemeColor, TintAndShade and
            /// SetInternalColor. It writes only when the color is undefined or
            /// ColorSpec.AreDifferent reports a change, and commits with the Format kind.
            /// </summary>
            private void SetFontColor(ColorSpec color)
            {
                CheckCollection();
                Worksheet.CellRange.FormatCondition.FormatEditor editor = new Worksheet.CellRange.FormatCondition.FormatEditor(this);
                if (!editor.Original().HasFontColor() || ColorSpec.AreDifferent(editor.Original().GetFontColor(), color))
                {
                    editor.Edit().SetFontColor(color);
                }

                editor.Commit();
            }
        }
    }
}
