internal partial class sg_팦 : sg_포 {
    internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍 {
        internal partial class aht {

            #region Shapes

            /// <summary>
            /// Reads one shape element through a 뽭 that holds the reader, the shape and the shape's
            /// bwk object. The callback registered through 빏 works on attributes and the one
            /// registered through 븹 works on child elements.
            /// </summary>
            internal static void 비(sg_팦.eu A_0, sg_셆 A_1) {
                // The fields must be filled before either callback is registered, because both
                // callbacks read them as soon as the reader invokes them.
                sg_팦.eu.aht.뽭 reader = new sg_팦.eu.aht.뽭{
                    gke = A_1,
                    빏 = A_0,
                    gkf = A_0.bwk
                };
                // Attributes are registered before children, so any state set from an attribute is
                // already in place when the child elements are dispatched.
                A_1.빏(new SimpleCallback(reader.비));
                A_1.븹(new SimpleCallback(reader.븹));
            }
            /// <summary>
            /// Writes a controlPr element for the shape's control object bwk. Four attributes come
            /// from boolean getters on that object, and two are written with a fixed false
            /// argument. The optional macro attribute and a nested anchor element follow, so both
            /// end up inside controlPr before it is closed.
            /// </summary>
            internal static void 븹(sg_팦.eu A_0, SpreadsheetGear.Shapes.ShapeType A_1, XmlPartWriter A_2) {
                sg_퐮 control = A_0.bwk;
                // The attribute writes must come before any child element is started, or they
                // would land on the wrong element.
                A_2.WriteStartElement("controlPr");
                A_2.빏("locked", control.빰());
                A_2.WriteFalseAttribute("defaultSize", false);
                A_2.빏("print", control.빚());
                A_2.빏("autoFill", control.뺆());
                A_2.빏("autoLine", control.빻());
                A_2.WriteFalseAttribute("autoPict", false);
                // Passing false for both flags means the macro attribute is written only when bwk
                // exists and its 빥 returns a non-null string. No empty macro is ever forced here.
                sg_팦.eu.aht.븹(A_0, false, false, A_2);
                // Writes the anchor element as a child of controlPr, which is why this call comes
                // before WriteEndElement.
                sg_팦.eu.aht.븹(A_0, A_2);
                A_2.WriteEndElement();
            }
            /// <summary>
            /// This element is consumed whole and none of its content reaches the shape.
            /// </summary>
            internal static void 븹(sg_팦.eu A_0, sg_셆 A_1) {
                ((XmlPartReader)A_1).SkipElement();
            }
            /// <summary>
            /// Writes an anchor element from the object returned by eu.빰. The two cell-tracking
            /// flags come from its 뽭 and 뽢 getters, and the object then writes its own inner
            /// content.
            /// </summary>
            internal static void 븹(sg_팦.eu A_0, XmlPartWriter A_1) {
                sg_팦.eu.ajg obj = sg_팦.eu.빰(A_0);
                A_1.WriteStartElement("anchor");
                A_1.WriteTrueAttribute("moveWithCells", obj.뽭());
                A_1.WriteTrueAttribute("sizeWithCells", obj.뽢());
                obj.븹(A_1, false);
                A_1.WriteEndElement();
            }
            /// <summary>
            /// Writes the macro attribute at most once. A_1 suppresses the control's own macro, and
            /// A_2 forces an empty macro when none was written. Example: with A_1=false, bwk
            /// non-null and 빥 returning "M", this writes macro="M" and returns. If 빥 returns null
            /// and A_2 is true, it writes macro="".
            /// </summary>
            private static void 븹(sg_팦.eu A_0, bool A_1, bool A_2, XmlPartWriter A_3) {
                if (!A_1 && A_0.bwk != null) {
                    string text = A_0.bwk.빥(A_3);
                    if (text != null) {
                        A_3.WriteAttribute("macro", text);
                        // The early return stops the empty-string fallback below from adding a
                        // second macro attribute.
                        return;
                    }
                }
                if (A_2) {
                    A_3.WriteAttribute("macro", "");
                }
            }
            #endregion

            /// <summary>
            /// Reads the attributes and children of a sp (plain shape) element. gim records the
            /// fLocksText flag.
            /// </summary>
            private sealed class ahv {
                public sg_셆 gil;

                public sg_팦.eu 빏;

                public bool gim;

                internal void 비() {
                    string a = gil.CurrentLocalName();
                    switch (a) {
                    case "macro":
                        // The macro text is handed to the object returned by 뽌 rather than stored
                        // on the shape here.
                        gil.뽌().븹(((XmlPartReader)gil).GetValue());
                        break;
                    case "fLocksText":
                        gim = ((XmlPartReader)gil).ReadBoolean();
                        break;
                    default:
                        // textlink and fPublished are accepted silently through NoOp. Any other
                        // unrecognised attribute goes to CheckAttribute.
                        if (a != "textlink" && a != "fPublished") {
                            ((XmlPartReader)gil).CheckAttribute();
                        } else {
                            ((XmlPartReader)gil).NoOp();
                        }
                        break;
                    }
                }

                /// <summary>
                /// Routes each child of sp to its reader: non-visual properties, shape properties,
                /// style and text body. Anything else goes to SkipIgnorable.
                /// </summary>
                internal void 븹() {
                    string a = gil.LocalName();
                    switch (a) {
                    case "nvSpPr":
                        sg_팦.eu.aht.뼕(빏, gil);
                        break;
                    case "spPr":
                        sg_팦.eu.aht.뻓(빏, gil);
                        break;
                    case "style":
                        sg_팦.eu.aht.뺽(빏, gil);
                        break;
                    case "txBody":
                        // Unlike the other children, txBody is read by the object returned from
                        // the shape's 빰, not by a static aht helper.
                        빏.빰().빚(gil);
                        break;
                    default:
                        ((XmlPartReader)gil).SkipIgnorable();
                        break;
                    }
                }
            }

            /// <summary>
            /// Reads nvSpPr. cNvPr goes to the same 뻿 reader used for pictures, groups and graphic
            /// frames, and cNvSpPr goes to 뻩.
            /// </summary>
            private sealed class ahw {
                public sg_셆 gin;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gin.LocalName();
                    if (a != "cNvPr") {
                        if (a != "cNvSpPr") {
                            ((XmlPartReader)gin).SkipIgnorable();
                        } else {
                            sg_팦.eu.aht.뻩(비, gin);
                        }
                    } else {
                        // cNvPr is where the shape's bwk object is created (see the id case of
                        // ahy), so later readers that use bwk depend on this element.
                        sg_팦.eu.aht.뻿(비, gin);
                    }
                }
            }

            /// <summary>
            /// Reads nvGrpSpPr for group shapes. It mirrors ahw, except that cNvGrpSpPr is routed
            /// to 뻞.
            /// </summary>
            private sealed class ahx {
                public sg_셆 gio;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gio.LocalName();
                    if (a != "cNvPr") {
                        if (a != "cNvGrpSpPr") {
                            ((XmlPartReader)gio).SkipIgnorable();
                        } else {
                            sg_팦.eu.aht.뻞(비, gio);
                        }
                    } else {
                        sg_팦.eu.aht.뻿(비, gio);
                    }
                }
            }

            /// <summary>
            /// Reads cNvPr attributes shared by every shape kind, plus its hyperlink and extension
            /// children. giq is the shape being filled.
            /// </summary>
            private sealed class ahy {
                public sg_셆 gip;

                public sg_팦.eu giq;

                internal void 비() {
                    string a = gip.CurrentLocalName();
                    switch (a) {
                    // An id attribute resets the shape. It stores the number in bwq, creates a new
                    // bwk object and a new bwh built from an empty byte array, so anything held in
                    // those two fields before is replaced.
                    case "id":
                        giq.bwq = ((XmlPartReader)gip).ReadInt();
                        giq.bwk = new sg_퐮(giq, sg_퐮.anp.빏, 0, sg_퐮.anc.웧);
                        giq.bwh = new sg_쌪.빏(0, sg_쌪.빚.뻩, new byte[0], 0);
                        // Text from 뽌().빥 is applied only when it is non-empty, and always after
                        // bwk has just been created on the line above.
                        string text = gip.뽌().빥();
                        if (text != null && text.Length > 0) {
                            giq.bwk.비(text);
                        }
                        return;
                    case "name":
                        // name and descr go into bwl under two different 뻴 keys.
                        giq.bwl.븹(sg_팼.뻴.유, ((XmlPartReader)gip).GetValue());
                        return;
                    case "descr":
                        giq.bwl.븹(sg_팼.뻴.솮, ((XmlPartReader)gip).GetValue());
                        return;
                    case "hidden":
                        // The call is made only for a true value, and it passes false. hidden="1"
                        // calls 빥(false), while hidden="0" or no hidden attribute makes no call.
                        if (((XmlPartReader)gip).ReadBoolean()) {
                            giq.빥(false);
                        }
                        return;
                    }
                    // title is accepted without being stored. Other unknown attributes go to
                    // CheckAttribute.
                    if (a != "title") {
                        ((XmlPartReader)gip).CheckAttribute();
                    } else {
                        ((XmlPartReader)gip).NoOp();
                    }
                }

                /// <summary>
                /// extLst is routed to 뻴, which reads extension entries through ahz. Both hyperlink
                /// elements are consumed whole with SkipElement, and other children go to
                /// SkipIgnorable.
                /// </summary>
                internal void 븹() {
                    string a = gip.LocalName();
                    if (a != "extLst") {
                        if (a != "hlinkClick" && a != "hlinkHover") {
                            ((XmlPartReader)gip).SkipIgnorable();
                        } else {
                            ((XmlPartReader)gip).SkipElement();
                        }
                    } else {
                        sg_팦.eu.aht.뻴(giq, gip);
                    }
                }
            }

            /// <summary>
            /// Reads the ext entries of an extLst. The uri attribute of each ext picks one of three
            /// handlers, and any other uri causes the whole ext to be skipped.
            /// </summary>
            private sealed class ahz {
                public sg_셆 gir;

                public sg_팦.eu gis;

                /// <summary>
                /// Only ext elements are examined, and every other extLst child is consumed whole.
                /// </summary>
                internal void 빥() {
                    if (gir.LocalName() != "ext") {
                        ((XmlPartReader)gir).SkipElement();
                        return;
                    }
                    // kind is captured by the attribute callback below. It keeps the default 븹
                    // unless one of three specific uri strings matches, and the branch that
                    // follows depends on the value it holds after all attributes have been read.
                    sg_팦.eu.aht.ahu kind = sg_팦.eu.aht.ahu.븹;
                    gir.빏(new SimpleCallback(delegate() {
                        if (gir.CurrentLocalName() == "uri") {
                            string text = ((XmlPartReader)gir).GetValue();
                            if (text == "{63B3BB69-23CF-44E3-9099-C40C66FF867C}") {
                                kind = sg_팦.eu.aht.ahu.비;
                            } else if (text == "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}") {
                                kind = sg_팦.eu.aht.ahu.빏;
                            } else if (text == "{91240B29-F687-4F45-9708-019B960494DF}") {
                                kind = sg_팦.eu.aht.ahu.빚;
                            }
                            // Returning here keeps a recognised uri from also reaching NoOp.
                            // Attributes other than uri go to NoOp.
                            return;
                        }
                        ((XmlPartReader)gir).NoOp();
                    }));
                    // Each recognised kind reads the ext's children in the sg_섄.뿐 namespace with
                    // its own handler. The 비 kind goes to 빚 (compatExt), the 빏 kind goes to 비
                    // (hiddenFill), and the 빚 kind goes to 븹 (hiddenLine).
                    if (kind != sg_팦.eu.aht.ahu.비) {
                        if (kind != sg_팦.eu.aht.ahu.빏) {
                            if (kind == sg_팦.eu.aht.ahu.빚) {
                                gir.비(sg_섄.뿐, new SimpleCallback(븹));
                            } else {
                                ((XmlPartReader)gir).SkipElement();
                            }
                        } else {
                            gir.비(sg_섄.뿐, new SimpleCallback(비));
                        }
                    } else {
                        gir.비(sg_섄.뿐, new SimpleCallback(빚));
                    }
                }

                /// <summary>
                /// Accepts only a compatExt child and reads its attributes through 빏.
                /// </summary>
                internal void 빚() {
                    if (gir.LocalName() != "compatExt") {
                        ((XmlPartReader)gir).SkipElement();
                        return;
                    }
                    gir.빏(new SimpleCallback(빏));
                }

                /// <summary>
                /// Only spid is used. Its value is passed together with the shape to the
                /// two-argument 븹 on 뽌, which is a different overload from the one-argument call
                /// that takes macro text.
                /// </summary>
                internal void 빏() {
                    if (gir.CurrentLocalName() == "spid") {
                        string a = ((XmlPartReader)gir).GetValue();
                        gir.뽌().븹(a, gis);
                        return;
                    }
                    ((XmlPartReader)gir).NoOp();
                }

                /// <summary>
                /// Reads a hiddenFill element into bwl. The current bwn value is passed along, so
                /// the result depends on the shape kind already set by earlier elements.
                /// </summary>
                internal void 비() {
                    if (gir.LocalName() != "hiddenFill") {
                        ((XmlPartReader)gir).SkipElement();
                        return;
                    }
                    gis.bwl.비(gir, gis.bwn);
                }

                /// <summary>
                /// Same pattern as 비, but for hiddenLine, which is passed to bwl.븹.
                /// </summary>
                internal void 븹() {
                    if (gir.LocalName() != "hiddenLine") {
                        ((XmlPartReader)gir).SkipElement();
                        return;
                    }
                    gis.bwl.븹(gir, gis.bwn);
                }
            }

            /// <summary>
            /// Reads cNvSpPr. Only the txBox attribute changes anything, and the spLocks and extLst
            /// children are consumed whole.
            /// </summary>
            private sealed class aib {
                public sg_셆 giu;

                public sg_팦.eu giv;

                internal void 비() {
                    if (giu.CurrentLocalName() == "txBox") {
                        // txBox="1" switches bwn to 웧 and tells bwk through 븹(anp.빻). txBox="0"
                        // leaves both unchanged.
                        if (((XmlPartReader)giu).ReadBoolean()) {
                            // Because bwn is now 웧, the spPr reader (aid) will later pass a
                            // prstGeom element to SkipElement instead of letting it replace this
                            // kind.
                            giv.bwn = sg_팦.뻈.웧;
                            // bwk exists only if cNvPr carried an id (ahy), so the guard covers
                            // the case where no id was read first.
                            if (giv.bwk != null) {
                                giv.bwk.븹(sg_퐮.anp.빻);
                            }
                        }
                    } else {
                        ((XmlPartReader)giu).CheckAttribute();
                    }
                }

                internal void 븹() {
                    string a = giu.LocalName();
                    if (a != "spLocks" && a != "extLst") {
                        ((XmlPartReader)giu).SkipIgnorable();
                    } else {
                        ((XmlPartReader)giu).SkipElement();
                    }
                }
            }

            /// <summary>
            /// Reads cNvGrpSpPr children. The lock and extension elements are consumed whole and
            /// nothing from this element is stored on the shape.
            /// </summary>
            private sealed class aic {
                public sg_셆 giw;

                internal void 븹() {
                    string a = giw.LocalName();
                    if (a != "grpSpLocks" && a != "extLst") {
                        ((XmlPartReader)giw).SkipIgnorable();
                    } else {
                        ((XmlPartReader)giw).SkipElement();
                    }
                }
            }

            /// <summary>
            /// Reads spPr for plain shapes and pictures. 빏 becomes true once any fill element is
            /// seen and 빚 once a ln element is seen. bwMode is accepted without effect.
            /// </summary>
            private sealed class aid {
                public sg_셆 gix;

                public sg_팦.eu giy;

                public bool 빏;

                public bool 빚;

                internal void 비() {
                    if (gix.CurrentLocalName() == "bwMode") {
                        ((XmlPartReader)gix).NoOp();
                        return;
                    }
                    ((XmlPartReader)gix).CheckAttribute();
                }

                internal void 븹() {
                    string a = gix.LocalName();
                    switch (a) {
                    // The xfrm reader 뺲 is shared with grpSpPr and graphicFrame.
                    case "xfrm":
                        sg_팦.eu.aht.뺲(giy, gix);
                        break;
                    case "prstGeom":
                        // When bwn is already 셲 or 웧 (웧 comes from txBox="1"), the preset geometry
                        // is not read, so the kind chosen earlier is kept. Otherwise 뺧 reads
                        // prstGeom through aih, which sets bwn from the prst value.
                        if (giy.bwn == sg_팦.뻈.셲 || giy.bwn == sg_팦.뻈.웧) {
                            ((XmlPartReader)gix).SkipElement();
                        } else {
                            sg_팦.eu.aht.뺧(giy, gix);
                        }
                        break;
                    case "pattFill":
                    case "gradFill":
                    case "blipFill":
                    case "noFill":
                    case "solidFill":
                    case "grpFill":
                        // All six fill element kinds share one reader, bwl.빏, which receives the
                        // current bwn.
                        빏 = true;
                        giy.bwl.빏(gix, giy.bwn);
                        break;
                    case "ln":
                        빚 = true;
                        // The line reader gets 12700 as an extra fixed argument in addition to the
                        // shape kind.
                        giy.bwl.븹(gix, giy.bwn, 12700);
                        break;
                    case "custGeom":
                        // For custom geometry, 촢 is called and the element's content is not
                        // parsed.
                        giy.촢();
                        ((XmlPartReader)gix).SkipElement();
                        break;
                    case "extLst":
                        // extLst inside spPr takes the same extension path as cNvPr's extLst,
                        // which reaches ahz.
                        sg_팦.eu.aht.뻴(giy, gix);
                        break;
                    default:
                        ((XmlPartReader)gix).SkipElement();
                        break;
                    }
                }
            }

            /// <summary>
            /// Reads grpSpPr. It handles only xfrm and fills. Unlike aid, it sets no flags and has
            /// no geometry or line handling, and every other child, extLst included, is consumed
            /// whole.
            /// </summary>
            private sealed class aie {
                public sg_셆 giz;

                public sg_팦.eu gja;

                internal void 비() {
                    if (giz.CurrentLocalName() == "bwMode") {
                        ((XmlPartReader)giz).NoOp();
                        return;
                    }
                    ((XmlPartReader)giz).CheckAttribute();
                }

                internal void 븹() {
                    string a = giz.LocalName();
                    switch (a) {
                    case "xfrm":
                        sg_팦.eu.aht.뺲(gja, giz);
                        break;
                    case "noFill":
                    case "solidFill":
                    case "gradFill":
                    case "blipFill":
                    case "pattFill":
                    case "grpFill":
                        gja.bwl.빏(giz, gja.bwn);
                        break;
                    default:
                        if (a == "extLst") {
                            ((XmlPartReader)giz).SkipElement();
                        } else {
                            ((XmlPartReader)giz).SkipElement();
                        }
                        break;
                    }
                }
            }

            /// <summary>
            /// Reads the children of a group shape. Nested shapes of any of the five listed kinds
            /// are dispatched to 뽌, and AlternateContent blocks are unpacked first.
            /// </summary>
            private sealed class aif {
                public sg_셆 gjb;

                public sg_팦.eu gjc;

                internal void 빏() {
                    string a = gjb.LocalName();
                    switch (a) {
                    case "AlternateContent":
                        // AlternateContent children are read in the sg_섄.뿱 namespace through 비,
                        // which keeps only the Choice branch.
                        gjb.비(sg_섄.뿱, new SimpleCallback(비));
                        break;
                    case "nvGrpSpPr":
                        sg_팦.eu.aht.뼊(gjc, gjb);
                        break;
                    case "grpSpPr":
                        sg_팦.eu.aht.뻈(gjc, gjb);
                        break;
                    default:
                        if (a != "sp" && a != "grpSp" && a != "cxnSp" && a != "graphicFrame" && a != "pic") {
                            ((XmlPartReader)gjb).SkipIgnorable();
                        } else {
                            sg_팦.eu.aht.뽌(gjc, gjb);
                        }
                        break;
                    }
                }

                /// <summary>
                /// Only a Choice element is processed, and its children are read in the sg_섄.쀳
                /// namespace. Every other AlternateContent child, such as the alternative branch,
                /// is consumed whole.
                /// </summary>
                internal void 비() {
                    if (gjb.LocalName() == "Choice") {
                        gjb.비(sg_섄.쀳, new SimpleCallback(븹));
                        return;
                    }
                    ((XmlPartReader)gjb).SkipElement();
                }

                internal void 븹() {
                    sg_팦.eu.aht.뽌(gjc, gjb);
                }
            }

            /// <summary>
            /// Reads an xfrm element for the shape gje, using 빏 as the source of the child offset
            /// and extent readers.
            /// </summary>
            private sealed class aig {
                public sg_셆 gjd;

                public sg_팦.eu gje;

                public sg_섏 빏;

                /// <summary>
                /// rot is read through NoOp without being applied. flipH and flipV are read as
                /// booleans and passed to 뺧 and 빰.
                /// </summary>
                internal void 비() {
                    string a = gjd.CurrentLocalName();
                    if (a != "rot") {
                        if (a != "flipH") {
                            if (a != "flipV") {
                                ((XmlPartReader)gjd).CheckAttribute();
                            } else {
                                gje.빰(((XmlPartReader)gjd).ReadBoolean());
                            }
                        } else {
                            gje.뺧(((XmlPartReader)gjd).ReadBoolean());
                        }
                    } else {
                        ((XmlPartReader)gjd).NoOp();
                    }
                }

                /// <summary>
                /// off and ext are applied only when gje.IsChild is true, and otherwise the element
                /// is consumed whole. chOff and chExt are forwarded to the object reached through
                /// 뽌().뺽() regardless of IsChild.
                /// </summary>
                internal void 븹() {
                    string a = gjd.LocalName();
                    if (a != "off") {
                        if (a != "ext") {
                            if (a != "chOff") {
                                if (a != "chExt") {
                                    ((XmlPartReader)gjd).SkipElement();
                                    return;
                                }
                                gjd.뽌().뺽().븹(gjd);
                            } else {
                                gjd.뽌().뺽().비(gjd);
                            }
                        } else if (gje.IsChild) {
                            sg_섏.cf b;
                            if (gje.뾯()) {
                                b = 빏.븹();
                            } else {
                                b = null;
                            }
                            빏.뺽().븹(gje, gjd);
                            if (gje.뾯()) {
                                빏.븹(b);
                            }
                        } else {
                            ((XmlPartReader)gjd).SkipElement();
                        }
                    } else if (gje.IsChild) {
                        sg_섏.cf b;
                        if (gje.뾯()) {
                            b = 빏.븹();
                        } else {
                            b = null;
                        }
                        빏.뺽().비(gje, gjd);
                        if (gje.뾯()) {
                            빏.븹(b);
                            return;
                        }
                    } else {
                        ((XmlPartReader)gjd).SkipElement();
                    }
                }
            }

            /// <summary>
            /// Reads prstGeom. The prst attribute sets the shape kind, and adjust values inside
            /// avLst only trigger 촢.
            /// </summary>
            private sealed class aih {
                public sg_셆 gjf;

                public sg_팦.eu gjg;

                internal void 빏() {
                    if (gjf.CurrentLocalName() == "prst") {
                        sg_팦.뻈 b;
                        sg_퐮.anp anp;
                        // aht.븹 maps the preset name to a 뻈 kind and an anp value, and both are
                        // stored. bwk must already exist, which ahy ensures when cNvPr carries an
                        // id.
                        sg_팦.eu.aht.븹(gjg, gjf.GetReader().Value, out b, out anp);
                        gjg.bwn = b;
                        gjg.bwk.븹(anp);
                        // 비(true) is called only when 뽌().뺆() returns false.
                        if (!gjf.뽌().뺆()) {
                            gjg.비(true);
                            return;
                        }
                    } else {
                        ((XmlPartReader)gjf).CheckAttribute();
                    }
                }

                /// <summary>
                /// Only avLst is entered, and each of its children goes to 븹. An empty avLst calls
                /// nothing, while one or more adjust entries each call 촢.
                /// </summary>
                internal void 비() {
                    if (gjf.LocalName() != "avLst") {
                        ((XmlPartReader)gjf).SkipIgnorable();
                        return;
                    }
                    gjf.븹(new SimpleCallback(븹));
                }

                internal void 븹() {
                    gjg.촢();
                    ((XmlPartReader)gjf).SkipElement();
                }
            }

            /// <summary>
            /// Reads a graphicFrame. fPublished is stored in bwr and macro text goes to 뽌().븹.
            /// </summary>
            private sealed class aii {
                public sg_셆 gjh;

                public sg_팦.eu gji;

                internal void 비() {
                    string a = gjh.CurrentLocalName();
                    if (a != "fPublished") {
                        if (a != "macro") {
                            ((XmlPartReader)gjh).CheckAttribute();
                        } else {
                            gjh.뽌().븹(((XmlPartReader)gjh).GetValue());
                        }
                    } else {
                        gji.bwr = ((XmlPartReader)gjh).ReadBoolean();
                    }
                }

                internal void 븹() {
                    // Children in the sg_섄.쀳 or sg_섄.뽭 namespace are matched by name. In the
                    // sg_섄.뾤 namespace, only graphic is read and any other element goes to 뻴().
                    if (((XmlPartReader)gjh).IsInNamespace(sg_섄.쀳) || ((XmlPartReader)gjh).IsInNamespace(sg_섄.뽭)) {
                        string a = gjh.LocalName();
                        if (a != "nvGraphicFramePr") {
                            if (a != "xfrm") {
                                ((XmlPartReader)gjh).SkipIgnorable();
                            } else {
                                sg_팦.eu.aht.뺲(gji, gjh);
                            }
                        } else {
                            sg_팦.eu.aht.빥(gji, gjh);
                        }
                    } else if (((XmlPartReader)gjh).IsInNamespace(sg_섄.뾤)) {
                        if (gjh.LocalName() == "graphic") {
                            sg_팦.eu.aht.빏(gji, gjh);
                        } else {
                            gjh.뻴();
                        }
                    }
                }
            }

            /// <summary>
            /// Reads a pic element. macro text goes to 뽌().븹, fPublished is accepted with no call,
            /// and any other attribute goes to CheckAttribute.
            /// </summary>
            private sealed class aij {
                public sg_셆 gjj;

                public sg_팦.eu gjk;

                internal void 비() {
                    string a = gjj.CurrentLocalName();
                    if (a == "macro") {
                        gjj.뽌().븹(((XmlPartReader)gjj).GetValue());
                        return;
                    }
                    if (a != "fPublished") {
                        ((XmlPartReader)gjj).CheckAttribute();
                        return;
                    }
                }

                internal void 븹() {
                    string a = gjj.LocalName();
                    switch (a) {
                    case "nvPicPr":
                        // bwk is marked with anp.뺑 only after nvPicPr has been read, because bwk
                        // is created while reading cNvPr inside it.
                        sg_팦.eu.aht.빻(gjk, gjj);
                        gjk.bwk.븹(sg_퐮.anp.뺑);
                        return;
                    case "blipFill":
                        sg_팦.eu.aht.뺆(gjk, gjj);
                        return;
                    case "spPr":
                        // spPr and style reuse the same readers as plain shapes.
                        sg_팦.eu.aht.뻓(gjk, gjj);
                        return;
                    case "style":
                        sg_팦.eu.aht.뺽(gjk, gjj);
                        return;
                    default:
                        ((XmlPartReader)gjj).SkipIgnorable();
                        return;
                    }
                }
            }

            /// <summary>
            /// Reads blipFill. From blip it takes only the attributes, and from srcRect it takes
            /// the four crop edges.
            /// </summary>
            private sealed class aik {
                public sg_셆 gjl;

                public sg_팦.eu gjm;

                internal void 빚() {
                    string a = gjl.CurrentLocalName();
                    switch (a) {
                    case "dpi":
                        ((XmlPartReader)gjl).NoOp();
                        return;
                    case "rotWithShape":
                        ((XmlPartReader)gjl).NoOp();
                        return;
                    default:
                        ((XmlPartReader)gjl).CheckAttribute();
                        return;
                    }
                }

                internal void 빏() {
                    string a = gjl.LocalName();
                    if (a == "blip") {
                        // blip's attributes are read first, and then the element and all its
                        // children are consumed with SkipElement.
                        gjl.빏(new SimpleCallback(비));
                        ((XmlPartReader)gjl).SkipElement();
                        return;
                    }
                    if (a != "srcRect") {
                        ((XmlPartReader)gjl).SkipElement();
                        return;
                    }
                    gjl.빏(new SimpleCallback(븹));
                }

                /// <summary>
                /// embed is resolved through gjl.뺜 to a Uri and passed, together with gjl.뼶() and
                /// 0, to eu.븹. link calls 촢 instead, and cstate is accepted with no call.
                /// </summary>
                internal void 비() {
                    string a = gjl.CurrentLocalName();
                    if (a != "embed") {
                        if (a != "link") {
                            if (a != "cstate") {
                                ((XmlPartReader)gjl).CheckAttribute();
                            }
                        } else {
                            gjm.촢();
                        }
                    } else {
                        System.Uri obj = gjl.뺜(((XmlPartReader)gjl).GetValue());
                        sg_팦.eu.븹(gjm, gjl.뼶(), 0, obj);
                    }
                }

                /// <summary>
                /// Each srcRect edge is read through gjl.빏, widened to double, and stored in bwl
                /// under its own 뻴 key. For example, l maps to 폖 and t maps to 몶.
                /// </summary>
                internal void 븹() {
                    string a = gjl.CurrentLocalName();
                    switch (a) {
                    case "b":
                        gjm.bwl.븹(sg_팼.뻴.에, (double)gjl.빏());
                        return;
                    case "l":
                        gjm.bwl.븹(sg_팼.뻴.폖, (double)gjl.빏());
                        return;
                    case "r":
                        gjm.bwl.븹(sg_팼.뻴.밑, (double)gjl.빏());
                        return;
                    case "t":
                        gjm.bwl.븹(sg_팼.뻴.몶, (double)gjl.빏());
                        return;
                    default:
                        ((XmlPartReader)gjl).CheckAttribute();
                        return;
                    }
                }
            }

            /// <summary>
            /// Reads nvPicPr. cNvPr goes to the shared 뻿 reader and cNvPicPr goes to 빰.
            /// </summary>
            private sealed class ail {
                public sg_셆 gjn;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gjn.LocalName();
                    if (a != "cNvPr") {
                        if (a != "cNvPicPr") {
                            ((XmlPartReader)gjn).SkipIgnorable();
                        } else {
                            sg_팦.eu.aht.빰(비, gjn);
                        }
                    } else {
                        sg_팦.eu.aht.뻿(비, gjn);
                    }
                }
            }

            /// <summary>
            /// Reads cNvPicPr. preferRelativeResize is accepted without effect, and picLocks is
            /// read by aht.븹 with true as the third argument.
            /// </summary>
            private sealed class aim {
                public sg_셆 gjo;

                public sg_팦.eu gjp;

                internal void 비() {
                    if (gjo.CurrentLocalName() == "preferRelativeResize") {
                        ((XmlPartReader)gjo).NoOp();
                        return;
                    }
                    ((XmlPartReader)gjo).CheckAttribute();
                }

                internal void 븹() {
                    string a = gjo.LocalName();
                    if (a != "picLocks") {
                        if (a != "extLst") {
                            ((XmlPartReader)gjo).SkipIgnorable();
                            return;
                        }
                        ((XmlPartReader)gjo).SkipElement();
                    } else {
                        sg_팦.eu.aht.븹(gjp, gjo, true);
                    }
                }
            }

            /// <summary>
            /// Collects lock attributes into the bit masks 비 and 빏. Each true lock ORs a fixed
            /// constant into a mask, and a false value leaves the masks unchanged.
            /// </summary>
            private sealed class ain {
                public sg_셆 gjq;

                public uint 비;

                public uint 빏;

                public bool 빚;

                /// <summary>
                /// Because OR is idempotent, a repeated attribute cannot change the result. For
                /// example, noGrp="1" and noMove="1" leave 비 equal to 65537u | 4194368u, and
                /// noGrp="0" adds nothing.
                /// </summary>
                internal void 븹() {
                    string a = gjq.CurrentLocalName();
                    switch (a) {
                    case "noGrp":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 65537u;
                        }
                        return;
                    case "noSelect":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 2097184u;
                        }
                        return;
                    case "noRot":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 16777472u;
                        }
                        return;
                    case "noChangeAspect":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 8388736u;
                        }
                        return;
                    case "noMove":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 4194368u;
                        }
                        return;
                    case "noEditPoints":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 524296u;
                        }
                        return;
                    case "noAdjustHandles":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 131074u;
                        }
                        return;
                    case "noChangeArrowheads":
                        ((XmlPartReader)gjq).NoOp();
                        return;
                    // noChangeShapeType goes into 빏 rather than 비, using the same constant as
                    // noEditPoints.
                    case "noChangeShapeType":
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            빏 |= 524296u;
                        }
                        return;
                    case "noCrop":
                        // When 빚 is false, gjq.뻴() is called before the value is read. The boolean
                        // is still read, and it still sets 비 when true.
                        if (!빚) {
                            gjq.뻴();
                        }
                        if (((XmlPartReader)gjq).ReadBoolean()) {
                            비 |= 1048592u;
                        }
                        return;
                    // noResize returns with no call at all, and noChangeArrowheads gets NoOp.
                    // Neither one changes a mask.
                    case "noResize":
                        return;
                    }
                    ((XmlPartReader)gjq).CheckAttribute();
                }
            }

            /// <summary>
            /// Reads nvGraphicFramePr. cNvPr goes to the shared 뻿 reader and cNvGraphicFramePr goes
            /// to 빚.
            /// </summary>
            private sealed class aio {
                public sg_셆 gjr;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gjr.LocalName();
                    if (a != "cNvPr") {
                        if (a != "cNvGraphicFramePr") {
                            ((XmlPartReader)gjr).SkipIgnorable();
                        } else {
                            sg_팦.eu.aht.빚(비, gjr);
                        }
                    } else {
                        sg_팦.eu.aht.뻿(비, gjr);
                    }
                }
            }

            /// <summary>
            /// Reads cNvGraphicFramePr children. graphicFrameLocks and extLst are consumed whole,
            /// so no lock state is kept for graphic frames.
            /// </summary>
            private sealed class aip {
                public sg_셆 gjs;

                internal void 븹() {
                    string a = gjs.LocalName();
                    if (a != "graphicFrameLocks") {
                        if (a != "extLst") {
                            ((XmlPartReader)gjs).SkipIgnorable();
                            return;
                        }
                        ((XmlPartReader)gjs).SkipElement();
                        return;
                    } else {
                        ((XmlPartReader)gjs).SkipElement();
                    }
                }
            }

            private sealed class aiq {
                public sg_셆 gjt;

                public sg_팦.eu 비;

                /// <summary>
                /// Only a graphicData element whose uri equals sg_섄.뽌 or sg_섄.뽗 is processed, and
                /// any other graphicData is consumed whole.
                /// </summary>
                internal void 븹() {
                    if (gjt.LocalName() == "graphicData") {
                        string attribute = gjt.GetReader().GetAttribute("uri");
                        bool gju = attribute == sg_섄.뽌;
                        bool flag = attribute == sg_섄.뽗;
                        if (!gju && !flag) {
                            ((XmlPartReader)gjt).SkipElement();
                            return;
                        }
                        // The matched uri also serves as the namespace in which graphicData's
                        // children are read.
                        string text = gju ? sg_섄.뽌 : sg_섄.뽗;
                        gjt.비(text, new SimpleCallback(delegate() {
                            if (gjt.LocalName() != "chart") {
                                return;
                            }
                            gjt.빏(new SimpleCallback(delegate() {
                                // The id attribute of chart opens the related part. The using
                                // block disposes it once the shape is set up.
                                if (gjt.CurrentLocalName() == "id") {
                                    string id = ((XmlPartReader)gjt).GetValue();
                                    using (sg_셆 part = gjt.뺽(id)) {
                                        // Sets the chart kind in bwn and in bwk, creates a new
                                        // sg_쾶 in bwd from 촌() and the shape, and calls 비(true).
                                        // These steps run for both uri values.
                                        비.bwn = sg_팦.뻈.웜;
                                        비.bwk.븹(sg_퐮.anp.빰);
                                        비.bwd = new sg_쾶(비.촌(), 비);
                                        비.비(true);
                                        // Only the 뽌 uri loads the part's content into bwd. With 뽗
                                        // the shape is set up but the part is opened without being
                                        // read.
                                        if (gju) {
                                            비.bwd.뺆(part);
                                        }
                                    }
                                    return;
                                }
                                ((XmlPartReader)gjt).CheckAttribute();
                            }));
                        }));
                    }
                }
            }

            /// <summary>
            /// Holds a shape so that aht.비 can be passed where a method taking only the writer is
            /// expected.
            /// </summary>
            private sealed class ais {
                public sg_팦.eu gjw;

                internal void 븹(XmlPartWriter A_0) {
                    sg_팦.eu.aht.비(gjw, A_0);
                }
            }

            /// <summary>
            /// Reads a form control's properties in two attribute passes plus an itemLst child. gjz
            /// holds the object type, and 빚 holds a checked or selected value. 빥, 빰 and 빻 receive
            /// the remaining settings.
            /// </summary>
            private sealed class ait {
                public sg_셆 gjx;

                public sg_팦.eu gjy;

                public sg_퐮.anp gjz;

                public double 빚;

                public sg_퐮.anf.ank 빥;

                public sg_퐮.anf 빰;

                public sg_퐮 빻;

                /// <summary>
                /// The first pass reads only objectType, through aht.빏. objectType is also listed
                /// under NoOp in 비, so the second pass accepts it without sending it to
                /// CheckAttribute.
                /// </summary>
                internal void 빏() {
                    string a = gjx.CurrentLocalName();
                    if (a != "objectType") {
                        return;
                    }
                    gjz = sg_팦.eu.aht.빏(((XmlPartReader)gjx).GetValue());
                }

                internal void 비() {
                    string a = gjx.CurrentLocalName();
                    switch (a) {
                    case "checked":
                        // checked and sel both write 빚, so whichever of the two comes last in
                        // attribute order wins.
                        빚 = sg_퐮.븹(((XmlPartReader)gjx).GetValue());
                        return;
                    case "dropLines":
                        // dropLines is read as unsigned and cast to int before being passed to
                        // 빥.빏.
                        빥.빏((int)((XmlPartReader)gjx).ReadUInt());
                        return;
                    case "dx":
                        빰.뺧(((XmlPartReader)gjx).ReadUInt());
                        return;
                    case "firstButton":
                        빻.빻(((XmlPartReader)gjx).ReadBoolean());
                        return;
                    case "fmlaLink":
                        빻.븹(((XmlPartReader)gjx).GetValue(), false, true);
                        return;
                    case "fmlaRange":
                        빻.비(((XmlPartReader)gjx).GetValue(), true);
                        return;
                    case "horiz":
                        빰.븹(((XmlPartReader)gjx).ReadBoolean());
                        return;
                    case "inc":
                        // inc, max, min, page and val are each read as unsigned integers and
                        // widened to double before being stored on 빰.
                        빰.븹((double)((XmlPartReader)gjx).ReadUInt());
                        return;
                    case "lockText":
                        gjy.빰().빚(((XmlPartReader)gjx).ReadBoolean());
                        return;
                    case "max":
                        빰.빏((double)((XmlPartReader)gjx).ReadUInt());
                        return;
                    case "min":
                        빰.빥((double)((XmlPartReader)gjx).ReadUInt());
                        return;
                    case "noThreeD":
                        빻.빰(((XmlPartReader)gjx).ReadBoolean());
                        return;
                    case "noThreeD2":
                        빥.븹(((XmlPartReader)gjx).ReadBoolean());
                        return;
                    case "page":
                        빰.비((double)((XmlPartReader)gjx).ReadUInt());
                        return;
                    case "sel":
                        // sel is one-based and is stored zero-based. For example, sel="3" gives 빚
                        // = 2.0.
                        빚 = (double)(((XmlPartReader)gjx).ReadUInt() - 1u);
                        return;
                    case "seltype":
                        빥.빏(sg_퐮.anf.ank.븹(((XmlPartReader)gjx).GetValue()));
                        return;
                    case "textHAlign":
                        // Horizontal and vertical alignment are parsed by different aht overloads
                        // (비 and 븹), and both results go to 븹 on the object returned by gjy.빰().
                        gjy.빰().븹(sg_팦.eu.aht.비(((XmlPartReader)gjx).GetValue()));
                        return;
                    case "textVAlign":
                        gjy.빰().븹(sg_팦.eu.aht.븹(((XmlPartReader)gjx).GetValue()));
                        return;
                    case "val":
                        빰.빻((double)((XmlPartReader)gjx).ReadUInt());
                        return;
                    // These attributes, and xmlns below, are accepted through NoOp without storing
                    // anything. Any name not listed goes to CheckAttribute.
                    case "colored":
                    case "editVal":
                    case "fmlaGroup":
                    case "dropStyle":
                    case "justLastX":
                    case "multiLine":
                    case "verticalBar":
                    case "fmlaTxbx":
                    case "multiSel":
                    case "widthMin":
                    case "objectType":
                    case "passwordEdit":
                        ((XmlPartReader)gjx).NoOp();
                        return;
                    case "xmlns":
                        ((XmlPartReader)gjx).NoOp();
                        return;
                    }
                    ((XmlPartReader)gjx).CheckAttribute();
                }

                /// <summary>
                /// itemLst is read into 빥 through aht.븹, and extLst is consumed whole.
                /// </summary>
                internal void 븹() {
                    string a = gjx.LocalName();
                    if (a != "itemLst") {
                        if (a != "extLst") {
                            ((XmlPartReader)gjx).SkipIgnorable();
                            return;
                        }
                        ((XmlPartReader)gjx).SkipElement();
                    } else {
                        sg_팦.eu.aht.븹(빥, gjx);
                    }
                }
            }

            /// <summary>
            /// Reads itemLst children. The val of each item is passed in document order to gkb.빏,
            /// and other item attributes get NoOp.
            /// </summary>
            private sealed class aiu {
                public sg_셆 gka;

                public sg_퐮.anf.ank gkb;

                internal void 비() {
                    string a = gka.LocalName();
                    if (a != "item") {
                        if (a != "extLst") {
                            ((XmlPartReader)gka).SkipIgnorable();
                            return;
                        }
                        ((XmlPartReader)gka).SkipElement();
                    } else {
                        gka.빏(new SimpleCallback(븹));
                    }
                }

                internal void 븹() {
                    string a = gka.CurrentLocalName();
                    if (a != "val") {
                        ((XmlPartReader)gka).NoOp();
                        return;
                    }
                    gkb.빏(((XmlPartReader)gka).GetValue());
                }
            }

            private sealed partial class aiv {
                /// <summary>
                /// Reads macro text into 뽌().븹 and accepts fPublished through NoOp. Other
                /// attributes go to CheckAttribute.
                /// </summary>
                public sg_셆 gkc;

                public sg_팦.eu gkd;

                internal void 비() {
                    string a = gkc.CurrentLocalName();
                    if (a != "macro") {
                        if (a != "fPublished") {
                            ((XmlPartReader)gkc).CheckAttribute();
                        } else {
                            ((XmlPartReader)gkc).NoOp();
                        }
                    } else {
                        gkc.뽌().븹(((XmlPartReader)gkc).GetValue());
                    }
                }
            }
        }

    }

}
