internal partial class sg_팦 : sg_포 {
    internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍 {
        internal partial class aht {

            #region Shapes

            /// <summary>
            /// Sets up a reader for this shape's element: the first callback handles attributes and
            /// the second handles child elements. gkf holds the control that is current when the
            /// reader is built.
            /// </summary>
            internal static void 비(sg_팦.eu A_0, sg_셆 A_1) {
                sg_팦.eu.aht.뽭 reader = new sg_팦.eu.aht.뽭{
                    gke = A_1,
                    빏 = A_0,
                    gkf = A_0.bwk
                };
                A_1.빏(new sg_식(reader.비));
                A_1.븹(new sg_식(reader.븹));
            }
            internal static void 븹(sg_팦.eu A_0, SpreadsheetGear.Shapes.ShapeType A_1, sg_셑 A_2) {
                sg_퐮 control = A_0.bwk;
                A_2.븹("controlPr");
                // defaultSize and autoPict are always written as false; the other flags come from
                // the control.
                A_2.빏("locked", control.빰());
                A_2.빏("defaultSize", false);
                A_2.빏("print", control.빚());
                A_2.빏("autoFill", control.뺆());
                A_2.빏("autoLine", control.빻());
                A_2.빏("autoPict", false);
                // Both flags are false: a macro is written only when the control has one, and an
                // empty macro attribute is never written.
                sg_팦.eu.aht.븹(A_0, false, false, A_2);
                sg_팦.eu.aht.븹(A_0, A_2);
                A_2.븹();
            }
            internal static void 븹(sg_팦.eu A_0, sg_셆 A_1) {
                ((sg_뻴)A_1).뽭();
            }
            internal static void 븹(sg_팦.eu A_0, sg_셑 A_1) {
                // The anchor element records whether the shape moves and resizes with cells, then
                // writes the position itself.
                sg_팦.eu.ajg obj = sg_팦.eu.빰(A_0);
                A_1.븹("anchor");
                A_1.비("moveWithCells", obj.뽭());
                A_1.비("sizeWithCells", obj.뽢());
                obj.븹(A_1, false);
                A_1.븹();
            }
            private static void 븹(sg_팦.eu A_0, bool A_1, bool A_2, sg_셑 A_3) {
                // A stored macro is written unless A_1 is true. The empty macro attribute is
                // written only when no macro was written and A_2 is true.
                if (!A_1 && A_0.bwk != null) {
                    string text = A_0.bwk.빥(A_3);
                    if (text != null) {
                        A_3.뺆("macro", text);
                        return;
                    }
                }
                if (A_2) {
                    A_3.뺆("macro", "");
                }
            }
            #endregion

            private sealed class ahv {
                public sg_셆 gil;

                public sg_팦.eu 빏;

                public bool gim;

                /// <summary>
                /// fLocksText is kept in gim. macro text goes to the reader context. textlink and
                /// fPublished are read past on purpose, and any other attribute goes to 뼠().
                /// </summary>
                internal void 비() {
                    string a = gil.뾯();
                    switch (a) {
                    case "macro":
                        gil.뽌().븹(((sg_뻴)gil).빻());
                        break;
                    case "fLocksText":
                        gim = ((sg_뻴)gil).뺽();
                        break;
                    default:
                        if (a != "textlink" && a != "fPublished") {
                            ((sg_뻴)gil).뼠();
                        } else {
                            ((sg_뻴)gil).뽸();
                        }
                        break;
                    }
                }

                internal void 븹() {
                    string a = gil.뾤();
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
                        // Text body content goes to the shape's text object, not to the shape
                        // properties.
                        빏.빰().빚(gil);
                        break;
                    default:
                        ((sg_뻴)gil).뻩();
                        break;
                    }
                }
            }

            private sealed class ahw {
                public sg_셆 gin;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gin.뾤();
                    if (a != "cNvPr") {
                        if (a != "cNvSpPr") {
                            ((sg_뻴)gin).뻩();
                        } else {
                            sg_팦.eu.aht.뻩(비, gin);
                        }
                    } else {
                        sg_팦.eu.aht.뻿(비, gin);
                    }
                }
            }

            private sealed class ahx {
                public sg_셆 gio;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gio.뾤();
                    if (a != "cNvPr") {
                        if (a != "cNvGrpSpPr") {
                            ((sg_뻴)gio).뻩();
                        } else {
                            sg_팦.eu.aht.뻞(비, gio);
                        }
                    } else {
                        sg_팦.eu.aht.뻿(비, gio);
                    }
                }
            }

            private sealed class ahy {
                public sg_셆 gip;

                public sg_팦.eu giq;

                internal void 비() {
                    string a = gip.뾯();
                    switch (a) {
                    case "id":
                        giq.bwq = ((sg_뻴)gip).뺧();
                        // An id starts a new record: the control and the byte holder are rebuilt
                        // here, so any control settings read before the id are replaced. The id
                        // value is also stored in bwq.
                        giq.bwk = new sg_퐮(giq, sg_퐮.anp.빏, 0, sg_퐮.anc.웧);
                        giq.bwh = new sg_쌪.빏(0, sg_쌪.빚.뻩, new byte[0], 0);
                        string text = gip.뽌().빥();
                        // The name is only passed to the control when it is non-null and
                        // non-empty.
                        if (text != null && text.Length > 0) {
                            giq.bwk.비(text);
                        }
                        return;
                    case "name":
                        giq.bwl.븹(sg_팼.뻴.유, ((sg_뻴)gip).빻());
                        return;
                    case "descr":
                        giq.bwl.븹(sg_팼.뻴.솮, ((sg_뻴)gip).빻());
                        return;
                    case "hidden":
                        // Only hidden="1" changes visibility; hidden="0" is read and ignored, so
                        // the shape keeps its current state.
                        if (((sg_뻴)gip).뺽()) {
                            giq.빥(false);
                        }
                        return;
                    }
                    if (a != "title") {
                        ((sg_뻴)gip).뼠();
                    } else {
                        ((sg_뻴)gip).뽸();
                    }
                }

                internal void 븹() {
                    string a = gip.뾤();
                    if (a != "extLst") {
                        if (a != "hlinkClick" && a != "hlinkHover") {
                            ((sg_뻴)gip).뻩();
                        } else {
                            ((sg_뻴)gip).뽭();
                        }
                    } else {
                        sg_팦.eu.aht.뻴(giq, gip);
                    }
                }
            }

            private sealed class ahz {
                public sg_셆 gir;

                public sg_팦.eu gis;

                internal void 빥() {
                    if (gir.뾤() != "ext") {
                        ((sg_뻴)gir).뽭();
                        return;
                    }
                    // The uri attribute is read first, in its own attribute pass, so kind is set
                    // before the body of ext is chosen. An unknown uri leaves kind at 븹 and the
                    // whole ext is skipped.
                    sg_팦.eu.aht.ahu kind = sg_팦.eu.aht.ahu.븹;
                    gir.빏(new sg_식(delegate() {
                        // Only the uri attribute of ext matters here; other attributes are read
                        // past.
                        if (gir.뾯() == "uri") {
                            string text = ((sg_뻴)gir).빻();
                            if (text == "{63B3BB69-23CF-44E3-9099-C40C66FF867C}") {
                                kind = sg_팦.eu.aht.ahu.비;
                            } else if (text == "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}") {
                                kind = sg_팦.eu.aht.ahu.빏;
                            } else if (text == "{91240B29-F687-4F45-9708-019B960494DF}") {
                                kind = sg_팦.eu.aht.ahu.빚;
                            }
                            return;
                        }
                        ((sg_뻴)gir).뽸();
                    }));
                    // Each known uri has its own body reader: 비 leads to compatExt/spid, 빏 to
                    // hiddenFill and 빚 to hiddenLine. Any other kind skips the ext.
                    if (kind != sg_팦.eu.aht.ahu.비) {
                        if (kind != sg_팦.eu.aht.ahu.빏) {
                            if (kind == sg_팦.eu.aht.ahu.빚) {
                                gir.비(sg_섄.뿐, new sg_식(븹));
                            } else {
                                ((sg_뻴)gir).뽭();
                            }
                        } else {
                            gir.비(sg_섄.뿐, new sg_식(비));
                        }
                    } else {
                        gir.비(sg_섄.뿐, new sg_식(빚));
                    }
                }

                internal void 빚() {
                    if (gir.뾤() != "compatExt") {
                        ((sg_뻴)gir).뽭();
                        return;
                    }
                    gir.빏(new sg_식(빏));
                }

                internal void 빏() {
                    if (gir.뾯() == "spid") {
                        string a = ((sg_뻴)gir).빻();
                        // The spid value is linked to this shape through the reader context.
                        gir.뽌().븹(a, gis);
                        return;
                    }
                    ((sg_뻴)gir).뽸();
                }

                internal void 비() {
                    if (gir.뾤() != "hiddenFill") {
                        ((sg_뻴)gir).뽭();
                        return;
                    }
                    // Hidden fill and hidden line are read with the current kind bwn, like the
                    // visible ones.
                    gis.bwl.비(gir, gis.bwn);
                }

                internal void 븹() {
                    if (gir.뾤() != "hiddenLine") {
                        ((sg_뻴)gir).뽭();
                        return;
                    }
                    gis.bwl.븹(gir, gis.bwn);
                }
            }

            private sealed class aib {
                public sg_셆 giu;

                public sg_팦.eu giv;

                internal void 비() {
                    if (giu.뾯() == "txBox") {
                        // txBox="1" sets the kind to 웧 and marks the control as 빻, but only when a
                        // control exists. txBox="0" changes nothing.
                        if (((sg_뻴)giu).뺽()) {
                            giv.bwn = sg_팦.뻈.웧;
                            if (giv.bwk != null) {
                                giv.bwk.븹(sg_퐮.anp.빻);
                            }
                        }
                    } else {
                        ((sg_뻴)giu).뼠();
                    }
                }

                internal void 븹() {
                    string a = giu.뾤();
                    if (a != "spLocks" && a != "extLst") {
                        ((sg_뻴)giu).뻩();
                    } else {
                        ((sg_뻴)giu).뽭();
                    }
                }
            }

            private sealed class aic {
                public sg_셆 giw;

                internal void 븹() {
                    string a = giw.뾤();
                    if (a != "grpSpLocks" && a != "extLst") {
                        ((sg_뻴)giw).뻩();
                    } else {
                        ((sg_뻴)giw).뽭();
                    }
                }
            }

            private sealed class aid {
                public sg_셆 gix;

                public sg_팦.eu giy;

                public bool 빏;

                public bool 빚;

                internal void 비() {
                    if (gix.뾯() == "bwMode") {
                        ((sg_뻴)gix).뽸();
                        return;
                    }
                    ((sg_뻴)gix).뼠();
                }

                internal void 븹() {
                    string a = gix.뾤();
                    switch (a) {
                    case "xfrm":
                        sg_팦.eu.aht.뺲(giy, gix);
                        break;
                    case "prstGeom":
                        // A preset geometry is skipped when bwn is already 셲 or 웧, so a text box
                        // flagged by txBox keeps that kind and is not replaced by the preset
                        // shape.
                        if (giy.bwn == sg_팦.뻈.셲 || giy.bwn == sg_팦.뻈.웧) {
                            ((sg_뻴)gix).뽭();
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
                        // 빏 and 빚 record whether spPr set a fill or a line, so the caller can tell
                        // which ones were given explicitly.
                        빏 = true;
                        giy.bwl.빏(gix, giy.bwn);
                        break;
                    case "ln":
                        빚 = true;
                        // The line reader gets 12700 as its default width.
                        giy.bwl.븹(gix, giy.bwn, 12700);
                        break;
                    // A custom geometry cannot be kept: the shape is flagged through 촢() and the
                    // element is skipped.
                    case "custGeom":
                        giy.촢();
                        ((sg_뻴)gix).뽭();
                        break;
                    case "extLst":
                        sg_팦.eu.aht.뻴(giy, gix);
                        break;
                    default:
                        ((sg_뻴)gix).뽭();
                        break;
                    }
                }
            }

            private sealed class aie {
                public sg_셆 giz;

                public sg_팦.eu gja;

                internal void 비() {
                    if (giz.뾯() == "bwMode") {
                        ((sg_뻴)giz).뽸();
                        return;
                    }
                    ((sg_뻴)giz).뼠();
                }

                internal void 븹() {
                    string a = giz.뾤();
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
                        // Group shape properties read a transform and fills only; a line or any
                        // other element is skipped.
                        gja.bwl.빏(giz, gja.bwn);
                        break;
                    default:
                        if (a == "extLst") {
                            ((sg_뻴)giz).뽭();
                        } else {
                            ((sg_뻴)giz).뽭();
                        }
                        break;
                    }
                }
            }

            private sealed class aif {
                public sg_셆 gjb;

                public sg_팦.eu gjc;

                internal void 빏() {
                    string a = gjb.뾤();
                    switch (a) {
                    case "AlternateContent":
                        // AlternateContent inside a group is read only through its Choice branch;
                        // Fallback and other branches are skipped.
                        gjb.비(sg_섄.뿱, new sg_식(비));
                        break;
                    case "nvGrpSpPr":
                        sg_팦.eu.aht.뼊(gjc, gjb);
                        break;
                    case "grpSpPr":
                        sg_팦.eu.aht.뻈(gjc, gjb);
                        break;
                    default:
                        // Each nested shape kind (sp, grpSp, cxnSp, graphicFrame, pic) is read as
                        // a child of this group.
                        if (a != "sp" && a != "grpSp" && a != "cxnSp" && a != "graphicFrame" && a != "pic") {
                            ((sg_뻴)gjb).뻩();
                        } else {
                            sg_팦.eu.aht.뽌(gjc, gjb);
                        }
                        break;
                    }
                }

                internal void 비() {
                    if (gjb.뾤() == "Choice") {
                        gjb.비(sg_섄.쀳, new sg_식(븹));
                        return;
                    }
                    ((sg_뻴)gjb).뽭();
                }

                internal void 븹() {
                    sg_팦.eu.aht.뽌(gjc, gjb);
                }
            }

            private sealed class aig {
                public sg_셆 gjd;

                public sg_팦.eu gje;

                public sg_섏 빏;

                internal void 비() {
                    string a = gjd.뾯();
                    if (a != "rot") {
                        if (a != "flipH") {
                            if (a != "flipV") {
                                ((sg_뻴)gjd).뼠();
                            } else {
                                // flipV and flipH are read as booleans; rot is read past.
                                gje.빰(((sg_뻴)gjd).뺽());
                            }
                        } else {
                            gje.뺧(((sg_뻴)gjd).뺽());
                        }
                    } else {
                        ((sg_뻴)gjd).뽸();
                    }
                }

                internal void 븹() {
                    string a = gjd.뾤();
                    // off and ext are only applied to shapes inside a group (IsChild); for
                    // top-level shapes both are skipped here. chOff and chExt always go to the
                    // group transform from 뽌().뺽().
                    if (a != "off") {
                        if (a != "ext") {
                            if (a != "chOff") {
                                if (a != "chExt") {
                                    ((sg_뻴)gjd).뽭();
                                    return;
                                }
                                gjd.뽌().뺽().븹(gjd);
                            } else {
                                gjd.뽌().뺽().비(gjd);
                            }
                        } else if (gje.IsChild) {
                            // In a group, the group's coordinate state is saved before the child's
                            // extent is read and restored afterwards, but only when 뾯() is true;
                            // otherwise b stays null and nothing is restored.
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
                            ((sg_뻴)gjd).뽭();
                        }
                    } else if (gje.IsChild) {
                        // Same save-and-restore as for ext: when 뾯() is true the group's
                        // coordinate state is saved before this child's offset is read and put
                        // back after, so the change stays local to the child.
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
                        ((sg_뻴)gjd).뽭();
                    }
                }
            }

            private sealed class aih {
                public sg_셆 gjf;

                public sg_팦.eu gjg;

                internal void 빏() {
                    if (gjf.뾯() == "prst") {
                        sg_팦.뻈 b;
                        sg_퐮.anp anp;
                        // The prst value chooses both the kind (bwn) and the control kind. 비(true)
                        // is called only when 뺆() on the reader context is false.
                        sg_팦.eu.aht.븹(gjg, gjf.뾎().Value, out b, out anp);
                        gjg.bwn = b;
                        gjg.bwk.븹(anp);
                        if (!gjf.뽌().뺆()) {
                            gjg.비(true);
                            return;
                        }
                    } else {
                        ((sg_뻴)gjf).뼠();
                    }
                }

                internal void 비() {
                    if (gjf.뾤() != "avLst") {
                        ((sg_뻴)gjf).뻩();
                        return;
                    }
                    // Any avLst (adjust values) flags the shape through 촢() and is then skipped,
                    // the same way a custom geometry is handled.
                    gjf.븹(new sg_식(븹));
                }

                internal void 븹() {
                    gjg.촢();
                    ((sg_뻴)gjf).뽭();
                }
            }

            private sealed class aii {
                public sg_셆 gjh;

                public sg_팦.eu gji;

                internal void 비() {
                    string a = gjh.뾯();
                    if (a != "fPublished") {
                        if (a != "macro") {
                            ((sg_뻴)gjh).뼠();
                        } else {
                            gjh.뽌().븹(((sg_뻴)gjh).빻());
                        }
                    } else {
                        // fPublished is kept in bwr for graphic frames only; other shape kinds
                        // read past it.
                        gji.bwr = ((sg_뻴)gjh).뺽();
                    }
                }

                internal void 븹() {
                    // Graphic frame children are taken from the drawing namespaces (쀳 or 뽭). Under
                    // 뾤 only graphic is read; any other element there goes to 뻴().
                    if (((sg_뻴)gjh).빥(sg_섄.쀳) || ((sg_뻴)gjh).빥(sg_섄.뽭)) {
                        string a = gjh.뾤();
                        if (a != "nvGraphicFramePr") {
                            if (a != "xfrm") {
                                ((sg_뻴)gjh).뻩();
                            } else {
                                sg_팦.eu.aht.뺲(gji, gjh);
                            }
                        } else {
                            sg_팦.eu.aht.빥(gji, gjh);
                        }
                    } else if (((sg_뻴)gjh).빥(sg_섄.뾤)) {
                        if (gjh.뾤() == "graphic") {
                            sg_팦.eu.aht.빏(gji, gjh);
                        } else {
                            gjh.뻴();
                        }
                    }
                }
            }

            private sealed class aij {
                public sg_셆 gjj;

                public sg_팦.eu gjk;

                internal void 비() {
                    string a = gjj.뾯();
                    if (a == "macro") {
                        gjj.뽌().븹(((sg_뻴)gjj).빻());
                        return;
                    }
                    if (a != "fPublished") {
                        ((sg_뻴)gjj).뼠();
                        return;
                    }
                }

                internal void 븹() {
                    string a = gjj.뾤();
                    switch (a) {
                    case "nvPicPr":
                        sg_팦.eu.aht.빻(gjk, gjj);
                        // A picture's control kind is set to 뺑 after its non-visual properties are
                        // read, so it overrides anything set while reading them.
                        gjk.bwk.븹(sg_퐮.anp.뺑);
                        return;
                    case "blipFill":
                        sg_팦.eu.aht.뺆(gjk, gjj);
                        return;
                    case "spPr":
                        sg_팦.eu.aht.뻓(gjk, gjj);
                        return;
                    case "style":
                        sg_팦.eu.aht.뺽(gjk, gjj);
                        return;
                    default:
                        ((sg_뻴)gjj).뻩();
                        return;
                    }
                }
            }

            private sealed class aik {
                public sg_셆 gjl;

                public sg_팦.eu gjm;

                internal void 빚() {
                    string a = gjl.뾯();
                    switch (a) {
                    case "dpi":
                        ((sg_뻴)gjl).뽸();
                        return;
                    case "rotWithShape":
                        ((sg_뻴)gjl).뽸();
                        return;
                    default:
                        ((sg_뻴)gjl).뼠();
                        return;
                    }
                }

                internal void 빏() {
                    string a = gjl.뾤();
                    if (a == "blip") {
                        // The blip element is read for its attributes only; its children are
                        // skipped right after.
                        gjl.빏(new sg_식(비));
                        ((sg_뻴)gjl).뽭();
                        return;
                    }
                    if (a != "srcRect") {
                        ((sg_뻴)gjl).뽭();
                        return;
                    }
                    gjl.빏(new sg_식(븹));
                }

                internal void 비() {
                    string a = gjl.뾯();
                    if (a != "embed") {
                        if (a != "link") {
                            if (a != "cstate") {
                                ((sg_뻴)gjl).뼠();
                            }
                        } else {
                            gjm.촢();
                        }
                    } else {
                        // Only embed loads picture data, resolved through the relationship id into
                        // a Uri. A linked picture (link) flags the shape through 촢() instead.
                        // cstate is read past without effect.
                        System.Uri obj = gjl.뺜(((sg_뻴)gjl).빻());
                        sg_팦.eu.븹(gjm, gjl.뼶(), 0, obj);
                    }
                }

                internal void 븹() {
                    string a = gjl.뾯();
                    switch (a) {
                    case "b":
                        // Each srcRect side (b, l, r, t) is stored as a cropping value. Sides that
                        // are not present are left as they were.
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
                        ((sg_뻴)gjl).뼠();
                        return;
                    }
                }
            }

            private sealed class ail {
                public sg_셆 gjn;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gjn.뾤();
                    if (a != "cNvPr") {
                        if (a != "cNvPicPr") {
                            ((sg_뻴)gjn).뻩();
                        } else {
                            sg_팦.eu.aht.빰(비, gjn);
                        }
                    } else {
                        sg_팦.eu.aht.뻿(비, gjn);
                    }
                }
            }

            private sealed class aim {
                public sg_셆 gjo;

                public sg_팦.eu gjp;

                internal void 비() {
                    if (gjo.뾯() == "preferRelativeResize") {
                        ((sg_뻴)gjo).뽸();
                        return;
                    }
                    ((sg_뻴)gjo).뼠();
                }

                internal void 븹() {
                    string a = gjo.뾤();
                    if (a != "picLocks") {
                        if (a != "extLst") {
                            ((sg_뻴)gjo).뻩();
                            return;
                        }
                        ((sg_뻴)gjo).뽭();
                    } else {
                        // Picture locks are read with the third argument true, which lets noCrop
                        // be read directly.
                        sg_팦.eu.aht.븹(gjp, gjo, true);
                    }
                }
            }

            private sealed class ain {
                public sg_셆 gjq;

                public uint 비;

                public uint 빏;

                public bool 빚;

                internal void 븹() {
                    string a = gjq.뾯();
                    switch (a) {
                    case "noGrp":
                        // Lock flags only add bits to 비, and only when the attribute is true. A
                        // false value never clears a bit that is already set.
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 65537u;
                        }
                        return;
                    case "noSelect":
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 2097184u;
                        }
                        return;
                    case "noRot":
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 16777472u;
                        }
                        return;
                    case "noChangeAspect":
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 8388736u;
                        }
                        return;
                    case "noMove":
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 4194368u;
                        }
                        return;
                    case "noEditPoints":
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 524296u;
                        }
                        return;
                    case "noAdjustHandles":
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 131074u;
                        }
                        return;
                    case "noChangeArrowheads":
                        ((sg_뻴)gjq).뽸();
                        return;
                    case "noChangeShapeType":
                        // noChangeShapeType goes to 빏 rather than 비, so it is kept apart from the
                        // other locks.
                        if (((sg_뻴)gjq).뺽()) {
                            빏 |= 524296u;
                        }
                        return;
                    case "noCrop":
                        // noCrop is not expected on every kind of lock element; when 빚 is false it
                        // is passed to 뻴() before being read.
                        if (!빚) {
                            gjq.뻴();
                        }
                        if (((sg_뻴)gjq).뺽()) {
                            비 |= 1048592u;
                        }
                        return;
                    // noResize is accepted but neither read nor stored, because the method returns
                    // before the final fallback.
                    case "noResize":
                        return;
                    }
                    ((sg_뻴)gjq).뼠();
                }
            }

            private sealed class aio {
                public sg_셆 gjr;

                public sg_팦.eu 비;

                internal void 븹() {
                    string a = gjr.뾤();
                    if (a != "cNvPr") {
                        if (a != "cNvGraphicFramePr") {
                            ((sg_뻴)gjr).뻩();
                        } else {
                            sg_팦.eu.aht.빚(비, gjr);
                        }
                    } else {
                        sg_팦.eu.aht.뻿(비, gjr);
                    }
                }
            }

            private sealed class aip {
                public sg_셆 gjs;

                internal void 븹() {
                    string a = gjs.뾤();
                    if (a != "graphicFrameLocks") {
                        if (a != "extLst") {
                            ((sg_뻴)gjs).뻩();
                            return;
                        }
                        ((sg_뻴)gjs).뽭();
                        return;
                    } else {
                        ((sg_뻴)gjs).뽭();
                    }
                }
            }

            private sealed class aiq {
                public sg_셆 gjt;

                public sg_팦.eu 비;

                internal void 븹() {
                    if (gjt.뾤() == "graphicData") {
                        // Only graphicData with one of the two known chart uris is read; any other
                        // graphic frame content is skipped whole.
                        string attribute = gjt.뾎().GetAttribute("uri");
                        bool gju = attribute == sg_섄.뽌;
                        bool flag = attribute == sg_섄.뽗;
                        if (!gju && !flag) {
                            ((sg_뻴)gjt).뽭();
                            return;
                        }
                        string text = gju ? sg_섄.뽌 : sg_섄.뽗;
                        gjt.비(text, new sg_식(delegate() {
                            if (gjt.뾤() != "chart") {
                                return;
                            }
                            gjt.빏(new sg_식(delegate() {
                                if (gjt.뾯() == "id") {
                                    string id = ((sg_뻴)gjt).빻();
                                    // The chart part opened by the relationship id is disposed
                                    // once loading ends. Its content is loaded into the new chart
                                    // only for the 뽌 uri; for the other uri the chart object is
                                    // still created and marked, but stays empty.
                                    using (sg_셆 part = gjt.뺽(id)) {
                                        비.bwn = sg_팦.뻈.웜;
                                        비.bwk.븹(sg_퐮.anp.빰);
                                        // bwd is replaced on every chart id, so a second chart
                                        // element in the same frame replaces the first.
                                        비.bwd = new sg_쾶(비.촌(), 비);
                                        비.비(true);
                                        if (gju) {
                                            비.bwd.뺆(part);
                                        }
                                    }
                                    return;
                                }
                                ((sg_뻴)gjt).뼠();
                            }));
                        }));
                    }
                }
            }

            private sealed class ais {
                public sg_팦.eu gjw;

                internal void 븹(sg_셑 A_0) {
                    sg_팦.eu.aht.비(gjw, A_0);
                }
            }

            private sealed class ait {
                public sg_셆 gjx;

                public sg_팦.eu gjy;

                public sg_퐮.anp gjz;

                public double 빚;

                public sg_퐮.anf.ank 빥;

                public sg_퐮.anf 빰;

                public sg_퐮 빻;

                internal void 빏() {
                    string a = gjx.뾯();
                    if (a != "objectType") {
                        return;
                    }
                    // The 빏 pass only looks at objectType, which chooses the control kind; the 비
                    // pass reads the other settings and skips objectType.
                    gjz = sg_팦.eu.aht.빏(((sg_뻴)gjx).빻());
                }

                internal void 비() {
                    string a = gjx.뾯();
                    switch (a) {
                    case "checked":
                        // checked and sel both write 빚, so whichever comes later in the element
                        // wins.
                        빚 = sg_퐮.븹(((sg_뻴)gjx).빻());
                        return;
                    case "dropLines":
                        빥.빏((int)((sg_뻴)gjx).뺑());
                        return;
                    case "dx":
                        빰.뺧(((sg_뻴)gjx).뺑());
                        return;
                    case "firstButton":
                        빻.빻(((sg_뻴)gjx).뺽());
                        return;
                    case "fmlaLink":
                        // The linked cell and the list range are read as formulas through the
                        // control, not stored as plain text.
                        빻.븹(((sg_뻴)gjx).빻(), false, true);
                        return;
                    case "fmlaRange":
                        빻.비(((sg_뻴)gjx).빻(), true);
                        return;
                    case "horiz":
                        빰.븹(((sg_뻴)gjx).뺽());
                        return;
                    case "inc":
                        빰.븹((double)((sg_뻴)gjx).뺑());
                        return;
                    case "lockText":
                        gjy.빰().빚(((sg_뻴)gjx).뺽());
                        return;
                    case "max":
                        빰.빏((double)((sg_뻴)gjx).뺑());
                        return;
                    case "min":
                        빰.빥((double)((sg_뻴)gjx).뺑());
                        return;
                    case "noThreeD":
                        빻.빰(((sg_뻴)gjx).뺽());
                        return;
                    case "noThreeD2":
                        빥.븹(((sg_뻴)gjx).뺽());
                        return;
                    case "page":
                        빰.비((double)((sg_뻴)gjx).뺑());
                        return;
                    case "sel":
                        // sel is stored as its value minus one, for example sel="3" gives 2.
                        빚 = (double)(((sg_뻴)gjx).뺑() - 1u);
                        return;
                    case "seltype":
                        빥.빏(sg_퐮.anf.ank.븹(((sg_뻴)gjx).빻()));
                        return;
                    case "textHAlign":
                        gjy.빰().븹(sg_팦.eu.aht.비(((sg_뻴)gjx).빻()));
                        return;
                    case "textVAlign":
                        gjy.빰().븹(sg_팦.eu.aht.븹(((sg_뻴)gjx).빻()));
                        return;
                    case "val":
                        빰.빻((double)((sg_뻴)gjx).뺑());
                        return;
                    // Settings in this list are known but not kept; they are read past so they do
                    // not reach the 뼠() fallback.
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
                        ((sg_뻴)gjx).뽸();
                        return;
                    case "xmlns":
                        ((sg_뻴)gjx).뽸();
                        return;
                    }
                    ((sg_뻴)gjx).뼠();
                }

                internal void 븹() {
                    string a = gjx.뾤();
                    if (a != "itemLst") {
                        if (a != "extLst") {
                            ((sg_뻴)gjx).뻩();
                            return;
                        }
                        ((sg_뻴)gjx).뽭();
                    } else {
                        sg_팦.eu.aht.븹(빥, gjx);
                    }
                }
            }

            private sealed class aiu {
                public sg_셆 gka;

                public sg_퐮.anf.ank gkb;

                internal void 비() {
                    string a = gka.뾤();
                    if (a != "item") {
                        if (a != "extLst") {
                            ((sg_뻴)gka).뻩();
                            return;
                        }
                        ((sg_뻴)gka).뽭();
                    } else {
                        gka.빏(new sg_식(븹));
                    }
                }

                internal void 븹() {
                    string a = gka.뾯();
                    if (a != "val") {
                        ((sg_뻴)gka).뽸();
                        return;
                    }
                    // Each item val is added to the list in document order; an item with no val
                    // adds nothing.
                    gkb.빏(((sg_뻴)gka).빻());
                }
            }

            private sealed partial class aiv {
                public sg_셆 gkc;

                public sg_팦.eu gkd;

                internal void 비() {
                    string a = gkc.뾯();
                    if (a != "macro") {
                        if (a != "fPublished") {
                            ((sg_뻴)gkc).뼠();
                        } else {
                            ((sg_뻴)gkc).뽸();
                        }
                    } else {
                        gkc.뽌().븹(((sg_뻴)gkc).빻());
                    }
                }
            }
        }

    }

}
