internal partial class sg_팦 : sg_포 {
    internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍 {
        /// <summary>
        /// Writes the default properties for an auto shape type into bwl and then rebuilds bwp from
        /// that set. Types in the same case group get identical values. Any type not listed falls
        /// to the default branch. bwp is replaced on every call, so any earlier sg_푰 on the shape
        /// is dropped. AddShape calls this after CreateShape and before raising Added.
        /// </summary>
        internal void ApplyAutoShapeDefaults(SpreadsheetGear.Shapes.AutoShapeType autoShapeType)
        {
            // Only the arc, bracket and brace group sets this to true. It is the flag later handed
            // to the new bwp.
            bool lineOnly = false;
            sg_팼.aea properties = this.bwl;
            switch (autoShapeType)
            {
                // In this method, only this group writes FillStyleBooleanProperties alongside the
                // fill and line colors. Only this group marks the shape as lineOnly.
                case SpreadsheetGear.Shapes.AutoShapeType.Arc:
                case SpreadsheetGear.Shapes.AutoShapeType.DoubleBracket:
                case SpreadsheetGear.Shapes.AutoShapeType.DoubleBrace:
                case SpreadsheetGear.Shapes.AutoShapeType.LeftBracket:
                case SpreadsheetGear.Shapes.AutoShapeType.RightBracket:
                case SpreadsheetGear.Shapes.AutoShapeType.LeftBrace:
                case SpreadsheetGear.Shapes.AutoShapeType.RightBrace:
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    properties.븹(sg_팼.뻴.FillColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.FillStyleBooleanProperties, 0x100000u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    lineOnly = true;
                    break;
                // The vertical arrows and the vertical scroll get the same text, fill and line
                // values as most groups, plus an extra TextFlow value.
                case SpreadsheetGear.Shapes.AutoShapeType.UpArrow:
                case SpreadsheetGear.Shapes.AutoShapeType.DownArrow:
                case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrow:
                case SpreadsheetGear.Shapes.AutoShapeType.VerticalScroll:
                    properties.븹(sg_팼.뻴.TextFlow, 0x5u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    properties.븹(sg_팼.뻴.FillColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    break;
                // The callout groups build on each other. Groups 1 and 2 set Adjust2 and Adjust4.
                // Group 3 adds Adjust6. Group 4 adds Adjust8 and uses 0x82C8 for Adjust4 instead
                // of 0x3F48. All of them share the same callout, fill and line values.
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout1BorderandAccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout2BorderandAccentBar:
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    properties.븹(sg_팼.뻴.Adjust2Value, 0x8F70u);
                    properties.븹(sg_팼.뻴.Adjust4Value, 0x3F48u);
                    properties.븹(sg_팼.뻴.FillColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    properties.븹(sg_팼.뻴.CalloutBooleanProperties, 0xC0004u);
                    break;
                // Same as the callout 1 and 2 group, plus Adjust6 set to the same value as
                // Adjust4.
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout3BorderandAccentBar:
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    properties.븹(sg_팼.뻴.Adjust2Value, 0x8F70u);
                    properties.븹(sg_팼.뻴.Adjust4Value, 0x3F48u);
                    properties.븹(sg_팼.뻴.Adjust6Value, 0x3F48u);
                    properties.븹(sg_팼.뻴.FillColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    properties.븹(sg_팼.뻴.CalloutBooleanProperties, 0xC0004u);
                    break;
                // Only this group writes four adjust values. Adjust4 differs here, while Adjust6
                // and Adjust8 reuse the 0x3F48 value.
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4AccentBar:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4NoBorder:
                case SpreadsheetGear.Shapes.AutoShapeType.LineCallout4BorderandAccentBar:
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    properties.븹(sg_팼.뻴.Adjust2Value, 0x8F70u);
                    properties.븹(sg_팼.뻴.Adjust4Value, 0x82C8u);
                    properties.븹(sg_팼.뻴.Adjust6Value, 0x3F48u);
                    properties.븹(sg_팼.뻴.Adjust8Value, 0x3F48u);
                    properties.븹(sg_팼.뻴.FillColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    properties.븹(sg_팼.뻴.CalloutBooleanProperties, 0xC0004u);
                    break;
                // Every other auto shape type gets protection, anchor, direction and text values
                // only. No fill or line color is written, so those keep whatever bwl already
                // holds.
                default:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x40000u);
                    properties.븹(sg_팼.뻴.AnchorText, 0x1u);
                    properties.븹(sg_팼.뻴.TextDirection, 0x2u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    break;
            }
            // A fresh sg_푰 is built after the switch. The flag goes in first and the finished
            // property set second, so every case shares this one construction path.
            this.bwp = new sg_푰();
            this.bwp.븹(lineOnly);
            this.bwp.븹(properties);
        }
        /// <summary>
        /// Only Comment and Line change anything; any other shape type returns without touching bwl
        /// or bwp. The Line branch adds to the existing set and rebuilds bwp with the flag true,
        /// like the arc group in ApplyAutoShapeDefaults. The Comment branch calls 빏 before writing
        /// and leaves bwp as it is. AddComment and AddLine are the callers shown.
        /// </summary>
        internal void ApplyShapeTypeDefaults(SpreadsheetGear.Shapes.ShapeType shapeType)
        {
            sg_팼.aea properties = this.bwl;
            if (shapeType != SpreadsheetGear.Shapes.ShapeType.Comment)
            {
                if (shapeType == SpreadsheetGear.Shapes.ShapeType.Line)
                {
                    // These are the arc group's text, fill-style and line values, without its
                    // FillColor.
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    properties.븹(sg_팼.뻴.FillStyleBooleanProperties, 0x100000u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    this.bwp = new sg_푰();
                    this.bwp.븹(true);
                    this.bwp.븹(properties);
                    return;
                }
            }
            else
            {
                // Here 빏 runs before any value is written. In ApplyFillAndLineDefaults it runs
                // after the writes. Moving it would change which of these values it sees.
                properties.빏();
                properties.븹(sg_팼.뻴.TextDirection, 0x2u);
                properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                properties.븹(sg_팼.뻴.ConnectionSiteType, 0x0u);
                properties.븹(sg_팼.뻴.FillColor, 0x8000050u);
                properties.븹(sg_팼.뻴.FillBackColor, 0x8000050u);
                properties.븹(sg_팼.뻴.FillStyleBooleanProperties, 0x100010u);
                properties.븹(sg_팼.뻴.LineColor, 0x8000051u);
                properties.븹(sg_팼.뻴.ShadowColor, 0x8000051u);
                properties.븹(sg_팼.뻴.ShadowStyleBooleanProperties, 0x30001u);
                properties.븹(sg_팼.뻴.GroupShapeBooleanProperties, 0x20002u);
                // The comment path returns without rebuilding bwp, unlike the Line path.
                return;
            }
        }
        /// <summary>
        /// Applies the text, protection and related defaults for a control kind, then always
        /// finishes with ApplyFillAndLineDefaults for the same kind and reset flag. With reset
        /// true, it first calls the one-argument 븹 overloads on the Text group and on
        /// GroupShapeBooleanProperties. A kind with no case here still reaches the fill and line
        /// step.
        /// </summary>
        internal void ApplyControlDefaults(sg_퐮.anp kind, bool reset)
        {
            sg_팼.aea properties = this.bwl;
            if (reset)
            {
                properties.븹(sg_팼.뼊.Text);
                properties.븹(sg_팼.뻴.GroupShapeBooleanProperties);
            }
            switch (kind)
            {
                // The 뺆 and 뻿 kinds write the same four values. 뻈 adds a shadow value, 뺲 adds a
                // geometry value, and 뺧 adds geometry plus, only when not resetting, shadow.
                case sg_퐮.anp.뺆:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1000100u);
                    properties.븹(sg_팼.뻴.WrapText, 0x1u);
                    properties.븹(sg_팼.뻴.TextDirection, 0x2u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x1A0008u);
                    break;
                case sg_퐮.anp.뺧:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1000100u);
                    properties.븹(sg_팼.뻴.WrapText, 0x1u);
                    properties.븹(sg_팼.뻴.TextDirection, 0x2u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x1A0008u);
                    properties.븹(sg_팼.뻴.GeometryBooleanProperties, 0x290029u);
                    // The shadow value is written only on first setup. AddFormControl always
                    // passes reset false, so new controls of this kind get it, while a reset does
                    // not.
                    if (!reset)
                    {
                        properties.븹(sg_팼.뻴.ShadowStyleBooleanProperties, 0x20000u);
                    }
                    break;
                // The 뻴 and 뼊 kinds share these values. They write no WrapText or TextDirection,
                // and their protection value differs from the other text-bearing kinds.
                // AddFloatingControlShape and AddAbsoluteControlShape write the same protection
                // and text values by hand.
                case sg_퐮.anp.뻴:
                case sg_퐮.anp.뼊:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1040004u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    properties.븹(sg_팼.뻴.ShadowStyleBooleanProperties, 0x20000u);
                    break;
                case sg_퐮.anp.뻿:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1000100u);
                    properties.븹(sg_팼.뻴.WrapText, 0x1u);
                    properties.븹(sg_팼.뻴.TextDirection, 0x2u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x1A0008u);
                    break;
                case sg_퐮.anp.뻈:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1000100u);
                    properties.븹(sg_팼.뻴.WrapText, 0x1u);
                    properties.븹(sg_팼.뻴.TextDirection, 0x2u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x1A0008u);
                    properties.븹(sg_팼.뻴.ShadowStyleBooleanProperties, 0x20000u);
                    break;
                case sg_퐮.anp.뺲:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1000100u);
                    properties.븹(sg_팼.뻴.WrapText, 0x1u);
                    properties.븹(sg_팼.뻴.TextDirection, 0x2u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x1A0008u);
                    properties.븹(sg_팼.뻴.GeometryBooleanProperties, 0x290029u);
                    break;
                // Same protection and text values as 뻴 and 뼊, but with no shadow value.
                case sg_퐮.anp.뻞:
                case sg_퐮.anp.뻩:
                    properties.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1040004u);
                    properties.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                    break;
            }
            // This runs after the switch for every kind, including kinds with no case above, so
            // fill and line defaults always follow the text defaults.
            this.ApplyFillAndLineDefaults(kind, reset);
        }
        /// <summary>
        /// bwf must be set before this is called. AddToGroup nulls bwf while the shape belongs to a
        /// group, and RemoveFromGroup restores it.
        /// </summary>
        internal void SetAnchor(int first, int second)
        {
            this.bwf.븹(first, second);
        }
        /// <summary>
        /// Returns the shape's own anchor when it has one. Otherwise it asks bwv, which AddToGroup
        /// sets to the group. For nested groups this walks upward until a shape with a non-null bwf
        /// is found, so bwv must be set whenever bwf is null.
        /// </summary>
        internal sg_팦.eu.ajg GetAnchor()
        {
            if (this.bwf != null)
            {
                return this.bwf;
            }
            return this.bwv.GetAnchor();
        }
        /// <summary>
        /// Creates bwg on first use and returns the same instance afterwards. AddToGroup calls this
        /// only for the side effect, then reads bwg directly.
        /// </summary>
        internal sg_팦.eu.ajf GetGroupAnchors()
        {
            if (this.bwg == null)
            {
                this.bwg = new sg_팦.eu.ajf();
            }
            return this.bwg;
        }
        /// <summary>
        /// Writes fill and line defaults for a control kind. For most kinds, reset first calls the
        /// one-argument 븹 on the Fill and Line groups, then the values are written, then 빏 runs.
        /// The 뺧 and 뺲 kinds do the reverse: they write only when not resetting, and a reset leaves
        /// them untouched. Kinds with no case, and reset calls for 뺧 and 뺲, never reach 빏.
        /// </summary>
        internal void ApplyFillAndLineDefaults(sg_퐮.anp kind, bool reset)
        {
            sg_팼.aea properties = this.bwl;
            switch (kind)
            {
                case sg_퐮.anp.뺆:
                    if (reset)
                    {
                        properties.븹(sg_팼.뼊.Fill);
                        properties.븹(sg_팼.뼊.Line);
                    }
                    properties.븹(sg_팼.뻴.FillColor, 0x8000043u);
                    properties.븹(sg_팼.뻴.FillBackColor, 0x8000043u);
                    properties.븹(sg_팼.뻴.FillStyleBooleanProperties, 0x110011u);
                    // 빏 follows the writes in each branch that reaches it. It ends the same
                    // branches that write values.
                    properties.빏();
                    break;
                case sg_퐮.anp.뺧:
                    // On reset nothing is written for this kind, so the Fill and Line groups are
                    // not passed to 븹 here either.
                    if (!reset)
                    {
                        properties.븹(sg_팼.뻴.FillColor, 0x8000040u);
                        properties.븹(sg_팼.뻴.FillBackColor, 0x8000041u);
                        properties.븹(sg_팼.뻴.FillStyleBooleanProperties, 0x100000u);
                        properties.븹(sg_팼.뻴.LineColor, 0x8000041u);
                        properties.븹(sg_팼.뻴.LineWidth, 0x1u);
                        properties.븹(sg_팼.뻴.LineStyleBooleanProperties, 0x80000u);
                        properties.빏();
                    }
                    break;
                case sg_퐮.anp.뻴:
                case sg_퐮.anp.뼊:
                    if (reset)
                    {
                        properties.븹(sg_팼.뼊.Fill);
                        properties.븹(sg_팼.뼊.Line);
                    }
                    // plain picks between two value pairs. For 뼊 it is true, giving FillColor
                    // 0x8000040 and FillStyle 0x100000. For 뻴 it is false, giving 0x8000041 and
                    // 0x100010. The back color, line color and line style are the same for both.
                    bool plain = kind == sg_퐮.anp.뼊;
                    properties.븹(sg_팼.뻴.FillColor, plain ? 0x8000040u : 0x8000041u);
                    properties.븹(sg_팼.뻴.FillBackColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.FillStyleBooleanProperties, plain ? 0x100000u : 0x100010u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    properties.븹(sg_팼.뻴.LineStyleBooleanProperties, 0x80008u);
                    properties.빏();
                    break;
                // This kind writes fill colors, line color and line style but no
                // FillStyleBooleanProperties, unlike its neighbours.
                case sg_퐮.anp.뻿:
                    if (reset)
                    {
                        properties.븹(sg_팼.뼊.Fill);
                        properties.븹(sg_팼.뼊.Line);
                    }
                    properties.븹(sg_팼.뻴.FillColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.FillBackColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    properties.븹(sg_팼.뻴.LineStyleBooleanProperties, 0x80008u);
                    properties.빏();
                    break;
                case sg_퐮.anp.뻈:
                    if (reset)
                    {
                        properties.븹(sg_팼.뼊.Fill);
                        properties.븹(sg_팼.뼊.Line);
                    }
                    properties.븹(sg_팼.뻴.FillColor, 0x8000040u);
                    properties.븹(sg_팼.뻴.FillBackColor, 0x8000041u);
                    properties.븹(sg_팼.뻴.FillStyleBooleanProperties, 0x100000u);
                    properties.븹(sg_팼.뻴.LineColor, 0x8000040u);
                    properties.븹(sg_팼.뻴.LineStyleBooleanProperties, 0x80008u);
                    properties.빏();
                    break;
                case sg_퐮.anp.뺲:
                    // Mirrors the 뺧 branch value for value, including LineWidth 1 and skipping
                    // everything on reset.
                    if (!reset)
                    {
                        properties.븹(sg_팼.뻴.FillColor, 0x8000040u);
                        properties.븹(sg_팼.뻴.FillBackColor, 0x8000041u);
                        properties.븹(sg_팼.뻴.FillStyleBooleanProperties, 0x100000u);
                        properties.븹(sg_팼.뻴.LineColor, 0x8000041u);
                        properties.븹(sg_팼.뻴.LineWidth, 0x1u);
                        properties.븹(sg_팼.뻴.LineStyleBooleanProperties, 0x80000u);
                        properties.빏();
                    }
                    break;
                // These kinds write no fill or line values. A reset only passes the Fill and Line
                // groups to 븹 before 빏.
                case sg_퐮.anp.뻞:
                case sg_퐮.anp.뻩:
                    if (reset)
                    {
                        properties.븹(sg_팼.뼊.Fill);
                        properties.븹(sg_팼.뼊.Line);
                    }
                    properties.빏();
                    break;
            }
        }
        /// <summary>
        /// The order here matters. bwv and the flag bit are set first, and bwg is created if
        /// missing. The current bwf is handed to bwg, the shape is registered with bwg, and only
        /// then is bwf nulled so GetAnchor falls back to the group. Nulling bwf earlier would pass
        /// null to bwg.븹 and lose the anchor.
        /// </summary>
        internal void AddToGroup(sg_팦.eu group)
        {
            this.bwv = group;
            this.bwi |= sg_팦.akn.비;
            this.GetGroupAnchors();
            this.bwg.븹(this.bwf);
            this.bwg.비(this);
            this.bwf = null;
        }
        /// <summary>
        /// Undoes AddToGroup for one child: it clears the flag bit, calls 빏 on bwg with the child,
        /// and takes an anchor back from bwg.븹. UngroupCore passes this as a callback.
        /// </summary>
        private void RemoveFromGroup(sg_팦.eu child)
        {
            child.bwi &= ~sg_팦.akn.비;
            child.bwg.빏(child);
            // This must come before bwg is set to null, since it reads through bwg.
            child.bwf = child.bwg.븹(child);
            // The child moves to this group's own parent rather than being detached. Ungrouping a
            // nested group lifts its children one level.
            child.bwv = this.bwv;
            child.bwg = null;
        }
        /// <summary>
        /// Public ungroup. 빏(false) runs first, then two guards each throw
        /// InvalidOperationException with a message from 촌().삋(). One guard rejects when 뾯() is
        /// false, and the other rejects a group that is itself a child. Only then does the work go
        /// to UngroupCore, with notify true.
        /// </summary>
        public SpreadsheetGear.Shapes.IShapeRange Ungroup()
        {
            this.빏(false);
            if (!this.뾯())
            {
                throw new System.InvalidOperationException(this.촌().삋().뽸);
            }
            if (this.get_IsChild())
            {
                throw new System.InvalidOperationException(this.촌().삋().뽢);
            }
            return this.UngroupCore(true);
        }
        /// <summary>
        /// The returned range is taken from 뿦().뺑() before RemoveFromGroup runs on the children.
        /// Then this group is passed to 뺜 on its parent's 뿦(), and 빚 receives the notify flag.
        /// Callers that must not raise notifications pass false.
        /// </summary>
        internal SpreadsheetGear.Shapes.IShapeRange UngroupCore(bool notify)
        {
            // This is captured before the callback pass because RemoveFromGroup changes each
            // child's bwv, bwf and bwg.
            sg_푥 result = this.뿦().뺑();
            this.뿦().븹(new System.Action<sg_팦.eu>(this.RemoveFromGroup));
            this.bwv.뿦().뺜(this);
            this.빚(notify);
            return result;
        }
        internal partial class ev : SpreadsheetGear.Shapes.IShapes, System.Collections.IEnumerable, SpreadsheetGear.IComments
        {
            /// <summary>
            /// This is paired with each shape id in RegisterShape.
            /// </summary>
            private int drawingId;
            private int firstShapeId;
            private int lastShapeId;
            private int shapeIdCount;
            private sg_팦.eu patriarch;
            private sg_팦 owner;
            private int changeCount;
            private sg_팦.eu.ajl.ajm lookup;
            private sg_팦.eu.ev.ew enumerationState;
            internal sg_팦.eu.ev.ahr changeTracker;
            private int version;
            /// <summary>
            /// Works entirely through shape.bww, not through an instance. The shape id from bwj
            /// goes to 빥, the count from bwk.뻞() goes to 빚, and then the id and this collection's
            /// drawingId are passed together to 뼊().븹.
            /// </summary>
            private static void RegisterShape(sg_팦.eu shape)
            {
                sg_팦.eu.ev collection = shape.bww;
                int shapeId = shape.bwj;
                int idCount = shape.bwk.뻞();
                collection.빥(shapeId);
                collection.빚(idCount);
                collection.뼊().븹(shapeId, collection.drawingId);
            }
            /// <summary>
            /// Each collection accessor here calls 뽢() before reading, so it must stay the first
            /// step.
            /// </summary>
            int SpreadsheetGear.IComments.Count
            {
                get
                {
                    this.뽢();
                    return this.뼫();
                }
            }
            /// <summary>
            /// The index must lie in 0 to 빰() minus one. For example, with three comments, index 3
            /// throws. A null comment list throws the same IndexOutOfRangeException.
            /// </summary>
            SpreadsheetGear.IComment SpreadsheetGear.IComments.this[int index]
            {
                get
                {
                    this.뽢();
                    sg_팦.eu.ajr.ajt comments = this.뼠();
                    if (comments != null && index >= 0 && index < comments.빰())
                    {
                        return comments[index];
                    }
                    throw new System.IndexOutOfRangeException("Invalid comment index.");
                }
            }
            /// <summary>
            /// Returns 뻈() itself, while IShapes.Sheet returns 뻈().쀾().
            /// </summary>
            SpreadsheetGear.ISheet SpreadsheetGear.IComments.Sheet
            {
                get
                {
                    return this.뻈();
                }
            }
            int SpreadsheetGear.Shapes.IShapes.Count
            {
                get
                {
                    this.뽢();
                    return this.뻓();
                }
            }
            /// <summary>
            /// Unlike Count, this also calls 뽌().뺆(false) before reading, as the enumerator does.
            /// Index checks match the comments indexer but use 빏() as the count.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.this[int index]
            {
                get
                {
                    this.뽢();
                    this.뽌().뺆(false);
                    sg_팦.eu.ajr shapes = this.뻩();
                    if (shapes != null && index >= 0 && index < shapes.빏())
                    {
                        return shapes.븹(index);
                    }
                    throw new System.IndexOutOfRangeException("Invalid shape index.");
                }
            }
            SpreadsheetGear.ISheet SpreadsheetGear.Shapes.IShapes.Sheet
            {
                get
                {
                    return this.뻈().쀾();
                }
            }
            /// <summary>
            /// Copies the shapes into a new list and enumerates that copy. Shapes added or removed
            /// during enumeration do not affect it. A null shape list yields an empty enumerator.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                this.뽢();
                this.뽌().뺆(false);
                System.Collections.Generic.List<sg_팦.eu> list = new System.Collections.Generic.List<sg_팦.eu>();
                sg_팦.eu.ajr shapes = this.뻩();
                if (shapes != null)
                {
                    shapes.븹(list);
                }
                return list.GetEnumerator();
            }
            /// <summary>
            /// Sizes the array to the range's count, lets the shape list fill it while counting the
            /// matches, and trims when fewer match. For example, a range of 5 with 3 matching
            /// shapes returns a 3-element array. A null shape list returns an array of length 0.
            /// </summary>
            internal sg_팦.eu[] GetShapes(sg_푥 range)
            {
                sg_팦.eu[] array = new sg_팦.eu[range.get_Count()];
                int count = 0;
                sg_팦.eu.ajr shapes = this.뻩();
                if (shapes != null)
                {
                    shapes.븹(range, array, ref count);
                }
                if (count < range.get_Count())
                {
                    sg_팦.eu[] trimmed = new sg_팦.eu[count];
                    sg_쇠.븹(array, trimmed, count);
                    array = trimmed;
                }
                return array;
            }
            /// <summary>
            /// Builds the range through 뽌(). The final true is passed as given.
            /// </summary>
            SpreadsheetGear.Shapes.IShapeRange SpreadsheetGear.Shapes.IShapes.GetShapeRange(SpreadsheetGear.Shapes.IShape[] shapes)
            {
                this.뽢();
                return new sg_푥(this.뽌(), shapes, true);
            }
            /// <summary>
            /// When 뼶() is 0 and 뽁().뾯() is false, the call is handed to the object from 뽌().뺧()
            /// and nothing is created here. Otherwise 뽗() runs, the chart shape is built, and Added
            /// is raised. AddFormControl uses the same forwarding test.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddChart(double left, double top, double width, double height)
            {
                if (this.뼶() == 0 && !this.뽁().뾯())
                {
                    return this.뽌().뺧().AddChart(left, top, width, height);
                }
                this.뽗();
                sg_팦.eu shape = this.CreateChart(left, top, width, height);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// Creates a visible host-control shape, attaches a new sg_쾶 as bwd, and calls
            /// 븹(sg_텂.븹) and then shape.비(false). It raises no Added event; AddChart does that
            /// after this returns.
            /// </summary>
            internal sg_팦.eu CreateChart(double left, double top, double width, double height)
            {
                sg_팦.eu shape = this.CreateShape(sg_팦.뻈.HostControl, sg_퐮.anp.빰, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoLine, left, top, width, height, true);
                shape.bwd = new sg_쾶(this.뻈(), shape);
                shape.bwd.븹(sg_텂.븹);
                shape.비(false);
                return shape;
            }
            /// <summary>
            /// Uses the same shape setup as CreateChart but with zero bounds and visible false, and
            /// passes chartData to 빚 instead of 븹. No Added event is raised, though CreateShape
            /// still appends the shape to the list.
            /// </summary>
            internal void LoadChart(sg_쎂 chartData)
            {
                sg_팦.eu shape = this.CreateShape(sg_팦.뻈.HostControl, sg_퐮.anp.빰, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoLine, 0.0, 0.0, 0.0, 0.0, false);
                shape.bwd = new sg_쾶(this.뻈(), shape);
                shape.bwd.빚(chartData);
                shape.비(false);
            }
            /// <summary>
            /// Calls the eleven-argument 븹 directly instead of CreateShape, so 븹(kind) is skipped.
            /// The method appends the shape to 뻩() itself, after the comment defaults are applied.
            /// The returned value is the sg_푻 comment, also stored as bwm, not the shape.
            /// </summary>
            internal SpreadsheetGear.IComment AddComment(string text, int row, int column, double left, double top, double width, double height)
            {
                sg_팦.eu shape = this.븹(sg_팦.뻈.TextBox, sg_퐮.anp.뼕, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoLine, left, top, width, height, false, false, false);
                shape.bwf.븹(SpreadsheetGear.Shapes.Placement.FreeFloating);
                string author = this.뻈().섚().샹();
                sg_푻 comment = new sg_푻(shape, text, row, column, sg_팱.akq.HorizontalLeft | sg_팱.akq.VerticalTop | sg_팱.akq.LockText, author);
                shape.bwm = comment;
                shape.ApplyShapeTypeDefaults(SpreadsheetGear.Shapes.ShapeType.Comment);
                this.뻩().뺧(shape);
                this.븹(shape, sg_왣.Added);
                return comment;
            }
            /// <summary>
            /// The shape is created with zero size. The image's pixel size and DPI are then read
            /// and converted to points as pixels times 72 over DPI, with 0.5 as the lower bound.
            /// For example, 192 pixels at 96 DPI gives 144 points, and a zero-pixel side gives 0.5.
            /// The bounds are set, 뺑(true) is called, and Added is raised last.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddPicture(string filename, double left, double top)
            {
                this.뽗();
                sg_팦.eu shape = this.븹(filename, left, top, 0.0, 0.0);
                double width;
                double height;
                double horizontalDpi;
                double verticalDpi;
                this.뻈().삷().GetImageMetrics().븹(shape.get_PictureFormat(), out width, out height, out horizontalDpi, out verticalDpi);
                width = System.Math.Max(width * 72.0 / horizontalDpi, 0.5);
                height = System.Math.Max(height * 72.0 / verticalDpi, 0.5);
                shape.bwf.븹(left, top, width, height);
                shape.뺑(true);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// The caller's size is used as given, so no image metrics are read.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddPicture(string filename, double left, double top, double width, double height)
            {
                this.뽗();
                sg_팦.eu shape = this.븹(filename, left, top, width, height);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// Same as the sized file overload, but passes the bytes through the six-argument 븹.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddPicture(byte[] imageBytes, double left, double top, double width, double height)
            {
                this.뽗();
                sg_팦.eu shape = this.븹("", imageBytes, left, top, width, height);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// The shape kind and the control kind both come from the auto shape type through the
            /// static sg_팦.븹 and sg_팦.비. Type defaults are applied after creation and before Added,
            /// so listeners see the finished properties.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddShape(SpreadsheetGear.Shapes.AutoShapeType autoShapeType, double left, double top, double width, double height)
            {
                this.뽗();
                sg_팦.eu shape = this.CreateShape(sg_팦.븹(autoShapeType), sg_팦.비(autoShapeType), sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoFill | sg_퐮.anc.AutoLine, left, top, width, height, true);
                shape.ApplyAutoShapeDefaults(autoShapeType);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// Each axis is normalised so begin is not greater than end, with any swap recorded as
            /// a flip bit. This keeps width and height from going negative. For example, (100, 50)
            /// to (20, 80) becomes x 20 to 100 with flag 빻 set, width 80 and height 30, with no Y
            /// flip.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddLine(double beginX, double beginY, double endX, double endY)
            {
                this.뽗();
                sg_팦.akn flipFlags = 0;
                if (beginX > endX)
                {
                    double temp = beginX;
                    beginX = endX;
                    endX = temp;
                    flipFlags |= sg_팦.akn.빻;
                }
                if (beginY > endY)
                {
                    double temp = beginY;
                    beginY = endY;
                    endY = temp;
                    flipFlags |= sg_팦.akn.뺆;
                }
                sg_팦.eu shape = this.CreateShape(sg_팦.뻈.Line, sg_퐮.anp.비, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoFill | sg_퐮.anc.AutoLine, beginX, beginY, endX - beginX, endY - beginY, true);
                // The flip bits are added after creation so CreateShape always receives the
                // normalised rectangle.
                shape.bwi |= flipFlags;
                shape.ApplyShapeTypeDefaults(SpreadsheetGear.Shapes.ShapeType.Line);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// Each supported control type gets its own flags, placement and optional text object,
            /// then shared control defaults with reset false, then Added. An unsupported type
            /// throws InvalidOperationException after 뽗() has run but before any shape is created.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddFormControl(SpreadsheetGear.Shapes.FormControlType formControlType, double left, double top, double width, double height)
            {
                if (this.뼶() == 0 && !this.뽁().뾯())
                {
                    return this.뽌().뺧().AddFormControl(formControlType, left, top, width, height);
                }
                this.뽗();
                sg_퐮.anp kind = sg_팦.eu.븹(formControlType);
                sg_팦.eu shape;
                switch (formControlType)
                {
                    case SpreadsheetGear.Shapes.FormControlType.CheckBox:
                    case SpreadsheetGear.Shapes.FormControlType.OptionButton:
                        shape = this.CreateShape(sg_팦.뻈.HostControl, kind, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print, left, top, width, height, true);
                        shape.bwf.븹(SpreadsheetGear.Shapes.Placement.Move);
                        shape.bwm = new sg_팱(shape, shape.get_Name());
                        shape.bwm.븹(SpreadsheetGear.HAlign.Left);
                        break;
                    case SpreadsheetGear.Shapes.FormControlType.DropDown:
                    case SpreadsheetGear.Shapes.FormControlType.ListBox:
                        {
                            // The drop-down and list box are built from flag 빻 alone, with the
                            // list box adding 빚. They get no Locked, Print or Auto flags and no
                            // text object.
                            sg_퐮.anc flags = sg_퐮.anc.빻;
                            if (formControlType == SpreadsheetGear.Shapes.FormControlType.ListBox)
                            {
                                flags |= sg_퐮.anc.빚;
                            }
                            shape = this.CreateShape(sg_팦.뻈.HostControl, kind, sg_퐮.ane.븹, flags, left, top, width, height, true);
                            shape.bwf.븹(SpreadsheetGear.Shapes.Placement.Move);
                            break;
                        }
                    // The button gets no Print flag and no explicit placement, unlike most other
                    // controls here.
                    case SpreadsheetGear.Shapes.FormControlType.ButtonControl:
                        shape = this.CreateShape(sg_팦.뻈.HostControl, kind, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.AutoLine, left, top, width, height, true);
                        shape.bwm = new sg_팱(shape, shape.get_Name());
                        break;
                    case SpreadsheetGear.Shapes.FormControlType.GroupBox:
                        shape = this.CreateShape(sg_팦.뻈.HostControl, kind, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoFill | sg_퐮.anc.AutoLine, left, top, width, height, true);
                        shape.bwf.븹(SpreadsheetGear.Shapes.Placement.Move);
                        shape.bwm = new sg_팱(shape, shape.get_Name());
                        shape.bwm.븹(SpreadsheetGear.HAlign.Left);
                        shape.bwm.븹(SpreadsheetGear.VAlign.Top);
                        break;
                    case SpreadsheetGear.Shapes.FormControlType.Label:
                        shape = this.CreateShape(sg_팦.뻈.HostControl, kind, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoLine, left, top, width, height, true);
                        shape.bwm = new sg_팱(shape, shape.get_Name());
                        shape.bwm.븹(SpreadsheetGear.HAlign.Left);
                        shape.bwm.븹(SpreadsheetGear.VAlign.Top);
                        break;
                    case SpreadsheetGear.Shapes.FormControlType.ScrollBar:
                    case SpreadsheetGear.Shapes.FormControlType.Spinner:
                        shape = this.CreateShape(sg_팦.뻈.HostControl, kind, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoFill | sg_퐮.anc.AutoLine, left, top, width, height, true);
                        // Only the scroll bar gets Move placement and the bwk.뺜() call. The
                        // spinner keeps the placement CreateShape gave it.
                        if (formControlType == SpreadsheetGear.Shapes.FormControlType.ScrollBar)
                        {
                            shape.bwf.븹(SpreadsheetGear.Shapes.Placement.Move);
                            shape.bwk.뺜();
                        }
                        break;
                    default:
                        throw new System.InvalidOperationException("Adding FormControlType." + formControlType.ToString() + " not supported.");
                }
                // Passing reset false means kind-specific first-time values, such as the 뺧 shadow
                // and fill, are written.
                shape.ApplyControlDefaults(kind, false);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// Creates an invisible 1 by 1 control shape with FreeFloating placement.
            /// AddAbsoluteControlShape differs only in its anchor kind argument and its placement.
            /// The protection and text values match the 뻴 and 뼊 case of ApplyControlDefaults, with
            /// a group value added and no shadow.
            /// </summary>
            internal sg_팦.eu AddFloatingControlShape()
            {
                sg_팦.eu shape = this.CreateShape(sg_팦.뻈.HostControl, sg_퐮.anp.뼊, sg_퐮.ane.빥, sg_퐮.anc.Locked | sg_퐮.anc.AutoFill, 1.0, 1.0, 1.0, 1.0, false);
                shape.bwf.븹(SpreadsheetGear.Shapes.Placement.FreeFloating);
                shape.bwl.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1040004u);
                shape.bwl.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                shape.bwl.븹(sg_팼.뻴.GroupShapeBooleanProperties, 0x20000u);
                shape.ApplyFillAndLineDefaults(sg_퐮.anp.뼊, false);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            internal sg_팦.eu AddAbsoluteControlShape()
            {
                sg_팦.eu shape = this.CreateShape(sg_팦.뻈.HostControl, sg_퐮.anp.뼊, sg_퐮.ane.빏, sg_퐮.anc.Locked | sg_퐮.anc.AutoFill, 1.0, 1.0, 1.0, 1.0, false);
                shape.bwf.븹(sg_팦.eu.ajo.Absolute);
                shape.bwl.븹(sg_팼.뻴.ProtectionBooleanProperties, 0x1040004u);
                shape.bwl.븹(sg_팼.뻴.TextBooleanProperties, 0x80008u);
                shape.bwl.븹(sg_팼.뻴.GroupShapeBooleanProperties, 0x20000u);
                shape.ApplyFillAndLineDefaults(sg_퐮.anp.뼊, false);
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            internal void UpdateAllShapes()
            {
                // The delegate is created once and cached in the static field gik, so repeated
                // calls reuse one instance.
                this.븹(sg_팦.eu.ev.ahs.gik ?? (sg_팦.eu.ev.ahs.gik = new System.Action<sg_팦.eu>(sg_팦.eu.ev.ahs.gij.븹)));
            }
            /// <summary>
            /// Builds a visible text box with its text object and wrap, direction, text and line
            /// values. The fill and line then depend on 뼶(). One path sets TextBox defaults and a
            /// line width from sg_팼.비(1.0). The other uses a theme Background1 fill, a Background1
            /// line color changed by a 0.5 modifier, and a line width of 0.75.
            /// </summary>
            SpreadsheetGear.Shapes.IShape SpreadsheetGear.Shapes.IShapes.AddTextBox(double left, double top, double width, double height)
            {
                this.뽗();
                sg_팦.eu shape = this.CreateShape(sg_팦.뻈.TextBox, sg_퐮.anp.빻, sg_퐮.ane.븹, sg_퐮.anc.Locked | sg_퐮.anc.Print | sg_퐮.anc.AutoFill | sg_퐮.anc.AutoLine, left, top, width, height, true);
                shape.bwm = new sg_팱(shape, null, sg_팱.akq.HorizontalLeft | sg_팱.akq.VerticalTop | sg_팱.akq.LockText);
                shape.bwl.븹(sg_팼.뻴.WrapText, 0x1u);
                shape.bwl.븹(sg_팼.뻴.TextDirection, 0x2u);
                shape.bwl.븹(sg_팼.뻴.TextBooleanProperties, 0xA0008u);
                shape.bwl.븹(sg_팼.뻴.LineColor, 0x8000040u);
                if (this.뼶() == sg_팦.akm.븹)
                {
                    shape.bwl.빥().븹(sg_팦.뻈.TextBox);
                    shape.bwl.빚().븹(sg_팦.뻈.TextBox, (int)sg_팼.비(1.0));
                }
                else
                {
                    shape.bwl.빥().빏(new sg_퍇(SpreadsheetGear.Themes.ColorSchemeIndex.Background1));
                    sg_퐣 line = shape.bwl.빚();
                    sg_퍇.alo color = new sg_퍇.alo(SpreadsheetGear.Themes.ColorSchemeIndex.Background1);
                    color.븹(new sg_퍇.alw(sg_퍇.alw.aly.뽗, 0.5f));
                    line.빚().빏(color.뻩());
                    line.븹(0.75);
                }
                this.븹(shape, sg_왣.Added);
                return shape;
            }
            /// <summary>
            /// Shared by most add paths. It always passes true and false as the last two arguments
            /// to 븹, calls 븹 with the control kind, and appends the shape to 뻩(). It raises no
            /// event; each public caller follows up with 븹(shape, sg_왣.Added).
            /// </summary>
            private sg_팦.eu CreateShape(sg_팦.뻈 shapeKind, sg_퐮.anp kind, sg_퐮.ane anchorKind, sg_퐮.anc flags, double left, double top, double width, double height, bool visible)
            {
                sg_팦.eu shape = this.븹(shapeKind, kind, anchorKind, flags, left, top, width, height, visible, true, false);
                this.븹(kind);
                this.뻩().뺧(shape);
                return shape;
            }
        }
    }
}
