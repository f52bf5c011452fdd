internal partial class sg_湬 : sg_潼 {
    internal partial class dl : SpreadsheetGear.Shapes.IShape, sg_澍, sg_潚, sg_潼, sg_湽.fi, sg_澞 {
        // Contains helper Open XML and related functions.
        internal partial class dt {
            // Writes chart reference content as a:graphic for the specified drawing.
            internal static void 査(sg_湬.dl A_0, sg_毄 A_1) {
                A_1.栿("a", "graphic");	// Begin: a:graphic
                A_1.栿("a", "graphicData");	// Begin: a:graphicData
                A_1.栌("uri", sg_殑.avl);
                A_1.栌("c", "chart", sg_殑.avl);
                A_1.桐().WriteAttributeString("xmlns", "r", null, sg_殑.槗);

                // The relationship id written here must be the same one registered for the chart
                // part below.
                string relationshipId = A_1.桡();
                A_1.桐().WriteAttributeString("r", "id", null, relationshipId);
                A_1.桲();	// End: a:graphicData
                A_1.桲();	// End: a:graphic

                // This closes the element that was open when the method was entered.
                A_1.桲();
                // Registers the chart part in the current package.
                A_1.査(A_1.栿().楠(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart", "application/vnd.openxmlformats-officedocument.drawingml.chart+xml", relationshipId, A_0.bdt.桐);
            }
            // Reads a Drawingml fragment from an xdr:sp Open XML element.
            private sealed class du {
                public sg_殳 bfb;
                public sg_湬.dl bfc;

                public du() {
                }
                internal void 査() {
                    switch (bfb.槆() /*attribute*/) {
					default: bfb.檒(); break;
					case "macro":
						bfb.樛();	// Ignored.
						break;
					case "textlink":
						bfb.樛();	// Ignored.
						break;
					case "fLocksText":
						bfb.樛();	// Ignored.
						break;
					case "fPublished":
						bfb.樛();	// Ignored.
						break;
					}
				}

				internal void 栌() {
					switch (bfb.槗() /*element*/) {
					default:		bfb.櫖(); break;
					case "nvSpPr":	sg_湬.dl.dt.検(bfc, bfb); break;
					case "spPr":	sg_湬.dl.dt.棇(bfc, bfb); break;
					case "style":	sg_湬.dl.dt.梥(bfc, bfb); break;
					case "txBody":	bfc.檁().栝(bfb); break;
					}
                }
            }

            // Reads a Drawingml fragment from an xdr:grpSp Open XML element.
            private sealed class dv {
                public sg_殳 bfd;
                public sg_湬.dl 栌;
                public sg_炌 栝;
                public sg_湬.dl.dn 栮;
                public sg_湬.dl.eu 栿;

                public dv() {
                }
                internal void 査() {
                    string name = bfd.槗(); switch (name) {
                    default:
                        bfd.櫖(); break;
						
					// Drawing attributes --------------------------------------------------------------------
					case "nvGrpSpPr":	sg_湬.dl.dt.椋(栌, bfd); break;
					case "grpSpPr":		sg_湬.dl.dt.梶(栌, bfd); break;

                    // Draw types --------------------------------------------------------------------
                    case "sp":
					case "grpSp":
					case "graphicFrame":
					case "cxnSp":
					case "pic":
						sg_湬.dl drawing = new sg_湬.dl(栝, 栮, 栌);
						drawing.bdz = 栮.梶();

						// These flags must be set before 檣 and before the child elements are read,
						// because shape setup depends on them.
						drawing.bdy |= sg_湬.fd.栌 | sg_湬.fd.梔 | sg_湬.fd.梶;	// Important for initialization of shapes below.

						drawing.檣();
						栿.査(drawing);
						sg_湬.dl.dt.椭(drawing, bfd);
						// A drawing that reports neither state is dropped from the collection it
						// was just added to.
						if (!drawing.楱() && !drawing.椭()) {
							栿.桡(1);	// Skip Shape
						}

						break;
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:nvSpPr Open XML element.
			private sealed class dw {
				public sg_殳 bfe;
				public sg_湬.dl 栌;

				public dw() {
				}
				internal void 査() {
					switch (bfe.槗() /*element*/) {
					default:		bfe.櫖(); break;
					case "cNvPr":	sg_湬.dl.dt.棺(栌, bfe); break;
					case "cNvSpPr":	sg_湬.dl.dt.棩(栌, bfe); break;
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:nvGrpSpPr Open XML element.
			private sealed class dx {
				public sg_殳 bff;
				public sg_湬.dl 栌;

				public dx() {
				}
				internal void 査() {
					switch (bff.槗() /*element*/) {
					default:				bff.櫖(); break;
					case "cNvPr":			sg_湬.dl.dt.棺(栌, bff); break;
					case "cNvGrpSpPr":		sg_湬.dl.dt.棘(栌, bff); break;
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:cNvPr Open XML element.
			private sealed class dy {
				public sg_殳 bfg;
				public sg_湬.dl bfh;
				public dy() {
				}
				internal void 査() {
					switch (bfg.槆() /*attribute*/) {
					default:	bfg.檒(); break;
					case "id":
						bfh.beg = bfg.欼();
						// Clone depends on non-zero values.
						bfh.榓().桲(bfh.beg);

						// The auto-size object is created here, so later readers such as txBox and
						// prst expect cNvPr to have run first.
						bfh.bea = new sg_濑(bfh, sg_濑.ib.栝, bfh.榓().櫅(), (sg_濑.hr)24593);
						bfh.bdx = new sg_湛.栌(0, sg_湛.栝.椋, new byte[0], 0);
						break;
					case "name":
						bfh.beb.査(sg_溎.検.桲, bfg.殀());
						break;
					case "descr":
						bfh.beb.査(sg_溎.検.梅, bfg.殀());
						break;
					case "hidden":
						// Only a true hidden value changes visibility. False leaves the default in
						// place.
						if (bfg.欉()) {
							bfh.桐(false);
						}
						break;
					case "title":
						bfg.樛();
						break;
					}
				}

				internal void 栌() {
					string name = bfg.槗(); switch (name) {
					default:					bfg.櫖(); break;
					case "hlinkClick":	
					case "hlinkHover":	
					case "extLst":	bfg.樬();	break;
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:cNvSpPr Open XML element.
			private sealed class dz {
				public sg_殳 bfi;
				public sg_湬.dl bfj;

				public dz() {
				}
				internal void 査() {
					switch (bfi.槆() /*attribute*/) {
					default:		bfi.檒(); break;
					case "txBox":
						if (bfi.欉()) {
							bfj.bed = sg_湬.fe.略;

							if (bfj.bea != null) {
								bfj.bea.査(sg_濑.ib.桡);
							}
						}
						break;
					}
				}

				internal void 栌() {
					switch (bfi.槗() /*element*/) {
					default:		bfi.櫖(); break;
					case "spLocks":	bfi.樬(); break;
					case "extLst":	bfi.樬(); break;
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:cNvGrpSpPr Open XML element.
			private sealed class ea {
				public sg_殳 bfk;
				public ea() {
				}
				internal void 査() {
					switch (bfk.槗() /*element*/) {
					default:			bfk.櫖(); break;
					case "grpSpLocks":	bfk.樬(); break;
					case "extLst":		bfk.樬(); break;
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:grpSpPr Open XML element.
			private sealed class eb {
				public sg_殳 bfl;
				public sg_湬.dl bfm;
				public bool 栝;
				public bool 栮;

				public eb() {
				}
				internal void 査() {
					switch (bfl.槆() /*attribute*/) {
					default:		bfl.檒(); break;
					case "bwMode":
						bfl.樛();	// This isn't read.
						break;
					}
				}

				internal void 栌() {
					switch (bfl.槗() /*element*/) {
					default:		bfl.樬(); break;
					case "xfrm":	sg_湬.dl.dt.梔(bfm, bfl); break;
					case "prstGeom":
						// Text boxes and the 泶 form keep their own geometry, so the preset is
						// skipped for them.
						if (bfm.bed != sg_湬.fe.泶 && bfm.bed != sg_湬.fe.略) {
							sg_湬.dl.dt.梃(bfm, bfl);
						} else {
							bfl.樬();	// We do not read this.
						}
						break;
					case "noFill":
					case "solidFill":
					case "gradFill":
					case "blipFill":
					case "pattFill":
					case "grpFill":
						栝 = true;
						bfm.beb.栮(bfl);	// Xl12 always uses fill and line so don't need to worry about checking the value to make sure it's not none.
						break;
					case "ln":
						栮 = true;
						// A fixed 25400 height gives line gradients the same angle for every shape
						// size.
						bfm.beb.査(bfl, 25400);		// Use a fixed height so gradient angle is consistent.
						break;
					case "custGeom":
						bfm.槆();	// skrink 0x0
						bfl.樬();
						break;
					case "extLst":	bfl.樬();	break;
					}
				}
			}

			// Reads a Drawingml fragment from an p:grpSpPr Open XML element.
			private sealed class ec {
				public sg_殳 bfn;
				public sg_湬.dl bfo;

				public ec() {
				}
				internal void 査() {
					switch (bfn.槆() /*attribute*/) {
					default:		bfn.檒(); break;
					case "bwMode":
						bfn.樛();	// This isn't read.
						break;
					}
				}

				internal void 栌() {
					switch (bfn.槗() /*element*/) {
					default:		bfn.樬(); break;
					case "xfrm":	sg_湬.dl.dt.梔(bfo, bfn); break;
					case "noFill":
					case "solidFill":
					case "gradFill":
					case "blipFill":
					case "pattFill":
					case "grpFill":
						bfo.beb.栮(bfn);	// Xl12 always uses fill and line so don't need to worry about checking the value to make sure it's not none.
						break;
					case "extLst":	bfn.樬();	break;
					}
				}
			}

			// Transform: http://msdn.microsoft.com/en-us/library/aa150931(office.10).aspx
			// Reads a Drawingml fragment from an a:xfrm Open XML element.
			private sealed class ed {
				public sg_殳 bfp;
				public sg_湬.dl bfq;

				public ed() {
				}
				internal void 査() {
					switch (bfp.槆() /*attribute*/) {
					default:		bfp.檒(); break;
                    case "rot":		bfp.樛(); break;
                    case "flipH":	bfq.栮(bfp.欉()); break;
                    case "flipV":	bfq.栿(bfp.欉()); break;
                    }
				}

				internal void 栌() {
					switch (bfp.槗() /*element*/) {
					default:		bfp.樬(); break;
					// Offset and extent are read only when 検 allows it. Child offset and extent
					// are always read.
					case "off":		if (bfq.検()) { bfq.檣().査(bfp, false); } else { bfp.樬(); } break;
					case "ext":		if (bfq.検()) { bfq.檣().栌(bfp, false); } else { bfp.樬(); } break;
					case "chOff":	bfq.檣().査(bfp, true); break;
					case "chExt":	bfq.檣().栌(bfp, true); break;
					}
				}
			}

			// Reads PresetGeometry from an a:prstGeom Open XML element..
			// Transform: http://msdn.microsoft.com/en-us/library/aa150936(office.10).aspx
			private sealed class ee {
				public sg_殳 bfr;
				public sg_湬.dl bfs;

				public ee() {
				}
				internal void 査() {
					string name = bfr.槆(); switch (name) {
					default:		bfr.檒(); break;
					case "prst":
						sg_湬.fe form;
						sg_濑.ib autoSize;

						sg_湬.dl.dt.査(bfs, bfr.槹().Value, out form, out autoSize);

						bfs.bed = form;
						bfs.bea.査(autoSize);
						bfs.査(true);
						break;
					}
				}

				internal void 栌() {
					string name = bfr.槗(); switch (name) {
					default:		bfr.櫖(); break;
					case "avLst":	bfr.栝(new sg_渆(栝)); break;
					}
				}
				internal void 栝() {
					bfs.槆();	// skipping length to force to array.
					bfr.樬();	// maybe need to read adjustments, etc later, but not right now.
				}
			}

			// Reads Nonvisual Drawing Shape Locking & Non-Visual Drawing Shape Properties from an p:nvGraphicFramePr Open XML element.
			// Nonvisual Drawing Shape Locking: http://msdn.microsoft.com/en-us/library/ee944381(office.12).aspx
			// Nonvisual Drawing Shape Properties: http://msdn.microsoft.com/en-us/library/ee922674(office.12).aspx
			private sealed class ef {
				public sg_殳 bft;
				public sg_湬.dl bfu;

				public ef() {
				}
				internal void 査() {
					switch (bft.槆() /*attribute*/) {
					default:		bft.檒(); break;
					case "fPublished":	bfu.beh = bft.欉(); break;
					case "macro":		bft.樛(); break;
					}
				}

				internal void 栌() {
					if (bft.梶(sg_殑.樬)) {
						switch (bft.槗() /*element*/) {
						default:				bft.櫖(); break;
						case "nvGraphicFramePr":	sg_湬.dl.dt.栝(bfu, bft); break;
						case "xfrm":				sg_湬.dl.dt.梔(bfu, bft); break;
						}
					}
					else if (bft.梶(sg_殑.avn)) {
						switch (bft.槗() /*element*/) {
						default:		bft.栿(); break;
						case "graphic":		sg_湬.dl.dt.査(bfu, bft); break;
						}
					}
				}
			}

			// Reads a Drawingml fragment from an p:pic Open XML element.
			private sealed class eg {
				public sg_殳 bfv;
				public sg_湬.dl bfw;

				public eg() {
				}
				internal void 査() {
					switch (bfv.槆() /*attribute*/) {
					default:		bfv.檒(); break;
					case "macro":	bfv.樛(); break;
					case "fPublished":	break;	// Ignore.
					}
				}

				internal void 栌() {
					switch (bfv.槗() /*element*/) {
					default:		bfv.櫖(); break;
					case "nvPicPr":
						sg_湬.dl.dt.栿(bfw, bfv);
						bfw.bea.査(sg_濑.ib.梃);
						break;
					case "blipFill":sg_湬.dl.dt.桐(bfw, bfv); break;
					case "spPr":	sg_湬.dl.dt.棇(bfw, bfv); break;
					case "style":	sg_湬.dl.dt.梥(bfw, bfv); break;
					}
				}
			}

			// Reads a Drawingml fragment from an a:blipFill Open XML element.
			// Blip Fill: http://msdn.microsoft.com/en-us/library/ee947500(office.12).aspx
			private sealed class eh {
				public sg_殳 bfx;
				public sg_湬.dl bfy;

				public eh() {}
				internal void 査() {
					switch (bfx.槆() /*attribute*/) {
					default:		bfx.檒(); break;
					case "dpi":		bfx.樛(); break;	// This isn't read.
					case "rotWithShape": bfx.樛(); break;	// This isn't read.
					}
				}

				internal void 栌() {
					switch (bfx.槗() /*element*/) {
					default:		bfx.樬(); break;
					case "blip":	bfx.査(new sg_渆(栝)); bfx.樬(); break;
					case "srcRect":	bfx.樬(); break;	// This isn't read.
					}
				}
				internal void 栝() {
					string name = bfx.槆(); switch (name) {
					default:		bfx.檒(); break;
					case "embed":
                        System.Uri uri = bfx.栮(bfx.殀());
                        sg_湬.de image;

						// Images are shared per part URI, so each image part is decoded only once
						// per read.
						if (!bfx.梃().棩().TryGetValue(uri, out image)) {
							SpreadsheetGear.IO.Packaging.IPackagePart part = bfx.梃().査(uri);
							sg_湬.ez type;
							switch (part.ContentType) {
							// An unsupported content type abandons the picture by calling 槆.
							default:						bfy.槆(); return;	// Not supported.
							case "image/png":				type = sg_湬.ez.桡; break;
							case "image/jpeg":				type = sg_湬.ez.桐; break;
							case "image/x-emf":				type = sg_湬.ez.栝; break;
							case "image/x-wmf":				type = sg_湬.ez.栮; break;
							}

							var dc = bfx.梃().桐().栌(true).bdc;
							image = dc.棺();

							byte[] data;
							using (System.IO.Stream stream = part.GetStreamReader()) {
								data = new byte[stream.Length];
								// A single Read is trusted to fill the whole buffer of stream
								// length.
								stream.Read(data, 0, data.Length);
							}
							image.査(bfy.榓(), data, type);

							// Simplies testing and possibly improves caching when dealing with a bunch of identical images.
							image = dc.栿(image);

							bfx.梃().棩().Add(uri, image);
						}

						image.滴();
						bfy.beb.栌(new sg_溎(sg_溎.検.檹, image));
						// Blank images are dropped after the fill is assigned.
						if (image.栿()) { bfy.槆(); return; }	// Skip Blank Images
						break;

					case "link":				bfy.槆(); return;	// Not supported.

					case "cstate":	break;	// Specifies the compression state in which a linked picture is to be displayed. Ignored.
					}
				}
			}


			// Reads a Drawingml fragment from an p:nvPicPr Open XML element.
			private sealed class ei {
				public sg_殳 bfz;
				public sg_湬.dl 栌;

				public ei() {
				}
				internal void 査() {
					switch (bfz.槗() /*element*/) {
					default:		bfz.櫖(); break;
					case "cNvPr":	sg_湬.dl.dt.棺(栌, bfz); break;
					case "cNvPicPr":sg_湬.dl.dt.栮(栌, bfz); break;
					}
				}
			}

			// Most attributes are opposite in Drawingml.
			// Reads a Drawingml fragment from an p:cNvPicPr Open XML element.
			private sealed class ej {
				public sg_殳 bga;
				public sg_湬.dl bgb;

				public ej() {
				}
				internal void 査() {
					switch (bga.槆() /*attribute*/) {
					default:	bga.檒(); break;
					case "preferRelativeResize": bga.樛();	break;	// Ignore.
					}
				}

				internal void 栌() {
					switch (bga.槗() /*element*/) {
					default:		bga.櫖(); break;
					case "picLocks":	sg_湬.dl.dt.査(bgb, bga, true); break;
					case "extLst":		bga.樬(); break;
					}
				}
			}

			// Reads the locking attributes of a Drawingml locks element into lock flags.
			private sealed class ek {
				public sg_殳 bgc;
				public uint 栌;
				public uint 栝;
				public bool 栮;

				public ek() {
				}
				internal void 査() {
					switch (bgc.槆() /*attribute*/) {
					default:	bgc.檒(); break;
					// Each lock sets a pair of bits: the value in the low half and its mirror in
					// the high half, for example 0x10001.
					case "noGrp":				if (bgc.欉()) { 栌 |= 0x10001u; } break;
					case "noSelect":			if (bgc.欉()) { 栌 |= 0x200020u; } break;
					case "noRot":				if (bgc.欉()) { 栌 |= 0x1000100u; } break;
					case "noChangeAspect":		if (bgc.欉()) { 栌 |= 0x800080u; } break;
					case "noMove":				if (bgc.欉()) { 栌 |= 0x400040u; } break;
					case "noEditPoints":		if (bgc.欉()) { 栌 |= 0x80008u; } break;
					case "noAdjustHandles":		if (bgc.欉()) { 栌 |= 0x20002u; } break;
					case "noChangeArrowheads":	bgc.樛(); break;	// Ignore.
					case "noChangeShapeType":	if (bgc.欉()) { 栝 |= 0x80008u; } break;
					case "noCrop":
						// noCrop is valid only on picture locks. On other locks it is reported
						// through 栿 before being applied.
						if (!栮) {
							bgc.栿();
						}
						if (bgc.欉()) { 栌 |= 0x100010u; }
						break;
					case "noResize":	break;	// Ignore.
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:nvGraphicFramePr Open XML element.
			private sealed class el {
				public sg_殳 bgd;
				public sg_湬.dl 栌;

				public el() {
				}
				internal void 査() {
					switch (bgd.槗() /*element*/) {
					default:					bgd.櫖(); break;
					case "cNvPr":				sg_湬.dl.dt.棺(栌, bgd); break;
					case "cNvGraphicFramePr":	sg_湬.dl.dt.栌(栌, bgd); break;
					}
				}
			}

			// Reads a Drawingml fragment from an xdr:cNvGraphicFramePr Open XML element.
			private sealed class em {
				public sg_殳 bge;

				public em() {
				}
				internal void 査() {
					switch (bge.槗() /*element*/) {
					default:					bge.櫖(); break;
					case "graphicFrameLocks":	bge.樬(); break;
					case "extLst":				bge.樬(); break;
					}
				}
			}

			// Reads a chart reference from an a:graphic Open XML element.
			private sealed class en {
				public sg_殳 bgf;
				public sg_湬.dl bgg;

				public en() {
				}
				internal void 査() {
					if (bgf.槗() == "graphicData") {
						// Only chart graphicData is followed. Any other uri skips the whole
						// element.
						if (bgf.槹().GetAttribute("uri") == sg_殑.avl) {
							bgf.栌(sg_殑.avl, new sg_渆(栌));
						} else {
							bgf.樬();	// Only charts are read.
						}
					}
				}

				internal void 栌() {
					if (bgf.槗() == "chart") {
						bgf.査(new sg_渆(栝));
					}
				}

				internal void 栝() {
					switch (bgf.槆() /*attribute*/) {
					default:	bgf.檒(); break;
					case "id":
						string relationshipId = bgf.殀();
						using (sg_殳 chartReader = bgf.栝(relationshipId)) {
							// The form and auto-size mode are set before the chart object is
							// created and loaded from the related part.
							bgg.bed = sg_湬.fe.畔;
							bgg.bea.査(sg_濑.ib.桐);
							bgg.bdt = new sg_絿(bgg.榓(), bgg);
							bgg.査(true);
							bgg.bdt.桡(chartReader);
						}
						break;
					}
				}
			}
		}




		// DrawFrame
        internal partial class eo {	// Contains cell anchoring/sizing related state and functionality for a Drawing.
			private sg_湬.dl.eq bgh;	// Drawing.TwoCellAnchor
			// fields used when caching cell anchored stuff.
			private int bgi;			// Using ints instead of shorts here to consider invalid ranges.
			private double bgj;
			private short bgk;
			private double bgl;
			private int bgm;
			private double bgn;
			private short bgo;
			private double bgp;
			private sg_湬.dl bgq;
			private long bgr;
			private bool bgs;
			private bool bgt;
			private bool bgu;
			private bool bgv;
			private bool bgw;
			private bool bgx;
			private bool bgy;
			private bool bgz;
			// fields used when caching chart point stuff.
			private double bha;			// Left
			private double bhb;			// Top
			private double bhc;			// Width
			private double bhd;			// Height

			// Really creates an empty one, but to distinguish from the other constructors that create real objects and
			// to make the implementation trivial and fast we'll also initialize sized to all zero.
			internal eo(sg_湬.dl A_0) {
				bgq = A_0;
			}

			// Called on Read, "anchorData" must *not* be bounds checked since the BIFF doc may allow hiding rows/columns
			// or changing column/row size after writing a drawing object.  The only way we can guarantee the user gets
			// consistent behavior for legitimate Excel files is not to fix this up. On a new drawing or size, etc. we
			// would need to worry about this but not here.
			internal eo(sg_湛.査 A_0, sg_湬.dl A_1) {
				bgq = A_1;

				// DrawFrame.BIFFRecordsTwoCellAnchor.AnchorType, anchor type.
				bgh = (sg_湬.dl.eq)(A_0.棘() & 3);
				if (bgh == sg_湬.dl.eq.栌)
					bgh = sg_湬.dl.eq.栮;

				// This is used when converting PixelPoints back to docPoints
				sg_碷 family = 榤().檒();	// This has got to be fast since we can create so many drawing objects.

				// Column1
				bgk = (short)A_0.棘();

				// ColumnDx1
				int columnDx1 = A_0.棘();
				bgi = A_0.棘();

				// RowDy1
				int rowDy1 = A_0.棘();

				// Column2
				bgo = (short)A_0.棘();

				// ColumnDx2
				int columnDx2 = A_0.棘();
				bgm = A_0.棘();

				// RowDy2
				int rowDy2 = A_0.棘();

				// Make sure Column1 <= Column2, Row1 <= Row2.
				if ((bgi * 256d + rowDy1) > ((bgm * 256d) + rowDy2)) {
					// Row1 and Row2 are out of order.
					int t = bgi; bgi = bgm; bgm = t;
					t = rowDy1; rowDy1 = rowDy2; rowDy2 = t;

					// Something is wrong. Offset should be less than 256 or it would have
					// been max out. Fix anyway.
					if (rowDy1 >= 256) {
						bgi += rowDy1 / 256;
						rowDy1 = rowDy1 & 255;
					}
					if (rowDy2 >= 256) {
						bgm += rowDy2 / 256;
						rowDy2 = rowDy2 & 255;
					}
				}
				// Columns are compared the same way, but with 1024 sub-units per column. Column 2
				// offset 512 gives 2560.
				if ((bgk * 1024d + columnDx1) > (bgo * 1024d + columnDx2)) {
					// Column1 and Column2 are out of order.
					short t = bgk; bgk = bgo; bgo = t;
					int i = columnDx1; columnDx1 = columnDx2; columnDx2 = i;

					// Something is wrong. Offset should be less than 1024 or it would have
					// been max out. Fix anyway.
					if (columnDx1 >= 1024) {
						bgk += (short)(columnDx1 / 1024);
						columnDx1 = columnDx1 & 1023;
					}
					if (columnDx2 >= 1024) {
						bgo += (short)(columnDx2 / 1024);
						columnDx2 = columnDx2 & 1023;
					}
				}

				// Cache calculations for 1st anchor.
				bgl = 査(columnDx1, 榤().栮(family, bgk), 1024);	// Doesn't allow 100%, fine
				bgj = 査(rowDy1, 榤().梶(bgi), 256);		// Doesn't allow 100%, fine

				// Cache calculations for 2nd anchor.
				bgp = 査(columnDx2, 榤().栮(family, bgo), 1024);	// Doesn't allow 100%, fine
				bgn = 査(rowDy2, 榤().梶(bgm), 256);		// Doesn't allow 100%, fine

				// Mark all caches dirty
				bgw = bgx = bgy = bgz = true;

				// Prepare to make things much faster on next Read cloning.
				榓();
			}

			internal void 査(sg_殳 A_0) {
                double left, top;
				A_0.査(out left, out top, false);
				bha = left;
				bhb = top;
				// Left and top now come from points, so the cell caches for the first anchor stop
				// being dirty. The point values are flagged as holding data.
				bgw = bgx = false;		// Clean
				bgs = bgt = true;		// Dirty
			}
			internal void 栌(sg_殳 A_0) {
                double width, height;
				A_0.栌(out width, out height, false);
				bhc = width;
				bhd = height;
				// This is the counterpart for width and height, using the second-anchor cache
				// flags.
				bgy = bgz = false;		// Clean
				bgu = bgv = true;		// Dirty
			}
			internal void 栝(sg_殳 A_0) {	// points are documents units
				A_0.樬();
			}

			// Writes cell anchoring/sizing content for the specified drawing.
			internal void 査(sg_毄 A_0) {	// points are documents units
				A_0.栿("xdr", "clientData");	// Begin: xdr:clientData
				A_0.桲();					    // End: xdr:clientData
			}

			internal void 査(sg_殳 A_0, bool A_1) {
				if (A_1) {
					査(A_0, ref bgi, ref bgj, ref bgw, ref bgk, ref bgl, ref bgx);
				} else {
					査(A_0, ref bgm, ref bgn, ref bgy, ref bgo, ref bgp, ref bgz);
				}
			}

			// Writes cell anchoring/sizing content for the specified drawing/shape.
			// http://msdn.microsoft.com/en-us/library/bb308261(office.12).aspx.
			internal void 栌(sg_毄 A_0) {	// points are documents units
				楱();
				査(A_0, "from", bgi, bgj, bgk, bgl);
				査(A_0, "to", bgm, bgn, bgo, bgp);
			}

			// Writes cell anchoring/sizing content for the specified drawing/shape.
			internal void 栝(sg_毄 A_0) {
				A_0.栿("xdr", "pos");	// Begin: xdr:pos
				// Points convert to EMU at 12700 each and are rounded to int. For example, 72.5
				// points gives 920750.
				A_0.査("x", (int)System.Math.Round(棩() * 12700d));
				A_0.査("y", (int)System.Math.Round(棺() * 12700d));
				A_0.桲();	// End: xdr:pos

				A_0.栿("xdr", "ext");	// Begin: xdr:ext
				A_0.査("cx", (int)System.Math.Round(棘() * 12700d));
				A_0.査("cy", (int)System.Math.Round(梃() * 12700d));
				A_0.桲();	// End: xdr:ext
			}

			// Reads a "from" or "to" xdr:anchorValue from Open XML.
			private void 査(sg_殳 A_0, ref int A_1, ref double A_2, ref bool A_3, ref short A_4, ref double A_5, ref bool A_6) {
				var anchor = new sg_湬.dl.eo.ep();
				anchor.bhe = A_0;
				anchor.栮 = -1;
				anchor.栌 = -1;
				anchor.栿 = 0;
				anchor.栝 = 0;
				anchor.bhe.栌(new sg_渆(anchor.査));
				// Col and row both start at -1, so a missing col or row element is reported
				// through 栿 as required. Offsets default to 0.
				if (anchor.栮 == -1 || anchor.栌 == -1) {
					anchor.bhe.栿();	// Required
				}
				A_2 = anchor.栿;
				A_5 = anchor.栝;
				A_1 = anchor.栮;
				A_4 = anchor.栌;

                // Both cell caches are marked dirty so that positions are derived again from the
                // new anchor.
                A_3 = A_6 = true;
			}

			// Writes a "from" or "to" xdr:anchorValue for the specified drawing.
			internal void 査(sg_毄 A_0, string A_1, int A_2, double A_3, int A_4, double A_5) {
				A_0.栿("xdr", A_1);	// Begin: from or to
				A_0.栿("xdr", "col");	// Begin: col
				A_0.桐().WriteValue(A_4);
				A_0.桲();			// End: col
				A_0.栿("xdr", "colOff");	// Begin: colOff
				A_0.桐().WriteValue(A_5);
				A_0.桲();			// End: colOff
				A_0.栿("xdr", "row");	// Begin: row
				A_0.桐().WriteValue(A_2);
				A_0.桲();			// End: row
				A_0.栿("xdr", "rowOff");	// Begin: rowOff
				A_0.桐().WriteValue(A_3);
				A_0.桲();			// End: rowOff
				A_0.桲();	// End: from or to
			}

			internal static int 査(double A_0, double A_1, int A_2) {
				// This is the inverse of the overload below. 406400 EMU in a 64-point column with
				// 1024 units gives (32 / 64) * 1024 = 512.
				return (int)System.Math.Round(((A_0 * (1d / 12700d)) / A_1) * A_2);
			}
			internal static double 査(int A_0, double A_1, int A_2) {
				// Drawingml measures everything in Emus, 1 point == 12700
				return System.Math.Round((A_0 / (double)A_2) * A_1 * 12700d);
			}

			// Access to values without parsing units, and with clipping optionally.
			internal int 桐() {
				概();
				return bgk;
			}
			internal int 桡() {
				栿();
				return bgo;
			}
			internal int 桲() {
				// Clipped to the last column index of the 16384-column grid.
				return System.Math.Min(16383, 桡());
			}
			internal double 梃() { 検(); 栌(true); return bhd; }
			internal bool 査(double A_0) {
				// The bottom edge must be refreshed before comparing, because a new height moves
				// the end anchor. 栿 receives top plus height.
				栝(false); 栿(bhb + A_0);
				bool changed = false;
				if (!bgv || bhd != A_0) {
					bhd = A_0;
					changed = bgv = true;
					// Clearing 桲 (bgr) forces the next 検 call to treat the cached cell state as
					// stale.
					bgy = false; bgr = 0;
				}
				return changed;
			}

			internal bool 梔() {	// True if within the Excel 97-2003 grid.
				楱();
				// The 97-2003 grid has 65536 rows and 256 columns, so only the end anchor needs
				// checking.
				return bgm < 65536 && bgo < 256;
			}
			internal int 梥() {
				検(); 栮(true);
				return bgi;
			}
			internal int 梶() {
				検(); this.査(true);
				return bgm;
			}
			internal int 棇() {	// Previously custom events could leave sized outside of xl12 range so still clip.
				// Clipped to the last row index of the 1048576-row grid.
				return System.Math.Min(1048575, 梶());
			}
			internal double 棘() { 楠(); return bhc; }
			internal bool 栌(double A_0) {
				bool changed = false;
				if (!bgu || bhc != A_0) {
					bhc = A_0;
					changed = bgu = true;
					bgz = false;
				}
				return changed;
			}
			internal double 棩() { 楏(); return bha; }
			internal bool 栝(double A_0) {
				bool changed = false;
				楠();
				if (!bgs || bha != A_0) {
					bha = A_0;
					changed = bgs = true;
					bgx = bgz = false;
				}
				return changed;
			}
			internal double 棺() { 検(); 栝(true); return bhb; }
			internal bool 栮(double A_0) {
				bool changed = false;
				// The end row follows the top. The new bottom is top plus the current height.
				栌(false); 栿(A_0 + bhd);
				if (!bgt || bhb != A_0) {
					bhb = A_0;
					changed = bgt = true;
					bgw = bgy = false;
					bgr = 0;
				}
				return changed;
			}

			// Sets but doesn't cache (expensive) single cell range and top/left
			internal void 査(int A_0, int A_1) {
				// Single-cell anchor: the end is one row and one column past the start, and all
				// offsets are zero. Points are marked dirty and not computed here.
				bgi = A_0; bgm = A_0 + 1; bgk = (short)A_1; bgo = (short)(A_1 + 1);
				bgj = bgn = bgl = bgp = 0;
				bgs = bgt = bgu = bgv = false;
				bgw = bgy = bgx = bgz = true;
			}
			internal void 査(double A_0, double A_1, double A_2, double A_3) {	// Points are OfficeUnits
				// The bottom is pushed out first so that the anchor range covers the new size
				// before the points are stored.
				栿(A_1 + A_3);
				bha = A_0; bhb = A_1; bhc = A_2; bhd = A_3;
				bgs = bgt = bgu = bgv = true;
				bgw = bgx = bgy = bgz = false;
			}

			// Clones all values, but does not bring in parent reference.
			internal sg_湬.dl.eo 査(sg_湬.dl A_0) {
				// The parent passed in replaces bgq. 桲 (bgr) is not copied, so the clone starts
				// with a stale stamp.
				return new sg_湬.dl.eo(A_0) { bgh = bgh,
					bgi = bgi, bgj = bgj, bgm = bgm, bgn = bgn, bgk = bgk, bgl = bgl, bgo = bgo, bgp = bgp,
					bgw = bgw, bgx = bgx, bgy = bgy, bgz = bgz, bgs = bgs, bgt = bgt, bgu = bgu, bgv = bgv,
					bha = bha, bhb = bhb, bhc = bhc, bhd = bhd
				};
			}

			// Regardless of anchoring behavior type for charts and images, this returns what a user intends for any shape.
			internal sg_湬.dl.eq 椋() { return bgh; }
			internal void 査(sg_湬.dl.eq A_0) { bgh = A_0; }

			internal void 検() {
				// Nothing is recomputed when 概 on the owner reports true.
				if (bgq.概()) {
					return;
				}

				sg_炌 chartWorkbook = bgq.bej;
				bool previous = chartWorkbook.bvq;
				// The workbook flag is raised while recomputing and restored afterwards. The
				// switch has no early return, so the restore always runs.
				chartWorkbook.bvq = true;

				switch (bgh) {
				case sg_湬.dl.eq.査:	// AnchorType.MoveAndSize
					if (bgt || bgv) {
						// The stamp is taken before recomputing. Dirty flags clear only when it
						// differed from the workbook's 欚 value.
						bool stale = bgr != chartWorkbook.欚();
						this.査(false);
						栮(false);
						if (stale) {
							bgr = 0; bgt = bgv = false;
						}
					}
					break;
				case sg_湬.dl.eq.栝:	// AnchorType.Move
					if (bgt || bgy) {
						bool stale = bgr != chartWorkbook.欚();
						栌(false);
						栮(false);
						if (stale) {
							bgr = 0; bgt = bgy = false;
						}
					}
					break;
				default:
					if (bgw || bgy) {
						bool stale = bgr != chartWorkbook.欚();
						栌(false);
						栝(false);
						if (stale) {
							bgr = 0; bgw = bgy = false;
						}
					}
					break;
				}

				chartWorkbook.bvq = previous;
			}

			internal SpreadsheetGear.Shapes.Placement 椭() {
				switch (bgh) {
				default:	return SpreadsheetGear.Shapes.Placement.FreeFloating;
				case sg_湬.dl.eq.査:	return SpreadsheetGear.Shapes.Placement.MoveAndSize;
				case sg_湬.dl.eq.栝:	return SpreadsheetGear.Shapes.Placement.Move;
				}
			}

			internal void 査(SpreadsheetGear.Shapes.Placement A_0) {
				switch (A_0) {
				default: return;
				case SpreadsheetGear.Shapes.Placement.MoveAndSize:	bgh = sg_湬.dl.eq.査; break;
				case SpreadsheetGear.Shapes.Placement.Move:			bgh = sg_湬.dl.eq.栝; break;
				case SpreadsheetGear.Shapes.Placement.FreeFloating:	bgh = sg_湬.dl.eq.栮; break;
				}
			}

			internal bool 椾() {
				if (bgh == sg_湬.dl.eq.査) {
					// User wants size to depend on cells.  Check if the cells define a valid range.
					if (bgw && bgy) {
						return false;
					}
				} else if (bgq.bea != null && bgq.bea.概()) {
					return false;
				}
				return true;
			}
		}
	}
}
