using System;

internal partial class sg_팦 : sg_포
{
	internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍
	{
		internal partial class aht
		{
			internal static void 뺑(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "");
				빥(shape, shapeType, writer, prefix);
				빥(shape, writer, prefix);
				writer.븹();
			}

			internal static void 뼫(eu shape, sg_셆 reader)
			{
				뾃 state = new 뾃();
				state.gkh = reader;
				state.gkh.비(sg_섄.뾤, new sg_식(state.븹));
			}

			internal static void 빥(eu shape, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "cNvCxnSpPr");
				writer.븹();
			}

			internal static void 뼠(eu shape, sg_셆 reader)
			{
				reader.뽌().빏();
				switch (reader.뾤())
				{
					case "sp":
						뽢(shape, reader);
						break;
					case "grpSp":
						뽗(shape, reader);
						break;
					case "graphicFrame":
						뺜(shape, reader);
						break;
					case "cxnSp":
						뽁(shape, reader);
						break;
					case "pic":
						뺑(shape, reader);
						break;
					default:
						reader.뻴();
						break;
				}
			}

			internal static void 뺆(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				switch (shapeType)
				{
					case SpreadsheetGear.Shapes.ShapeType.Picture:
						비(shape, shapeType, writer, prefix);
						break;
					case SpreadsheetGear.Shapes.ShapeType.Chart:
						빏(shape, shapeType, writer, prefix);
						break;
					case SpreadsheetGear.Shapes.ShapeType.Group:
						뺧(shape, shapeType, writer, prefix);
						break;
					case SpreadsheetGear.Shapes.ShapeType.Line:
						뺜(shape, shapeType, writer, prefix);
						break;
					default:
						뺲(shape, shapeType, writer, prefix);
						break;
				}
			}

			internal static void 뼕(eu shape, sg_셆 reader)
			{
				ahw state = new ahw();
				state.gin = reader;
				state.비 = shape;
				state.gin.비(new sg_식(state.븹));
			}

			internal static void 빻(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "");
				빥(shape, shapeType, writer, prefix);
				빚(shape, writer, prefix);
				writer.븹();
			}

			internal static void 뼊(eu shape, sg_셆 reader)
			{
				ahx state = new ahx();
				state.gio = reader;
				state.비 = shape;
				state.gio.비(new sg_식(state.븹));
			}

			internal static void 빰(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "");
				빥(shape, shapeType, writer, prefix);
				빏(shape, writer, prefix);
				writer.븹();
			}

			internal static void 뻿(eu shape, sg_셆 reader)
			{
				ahy state = new ahy();
				state.gip = reader;
				state.giq = shape;
				state.gip.빏(new sg_식(state.비));
				state.gip.비(sg_섄.뾤, new sg_식(state.븹));
				if (!state.gip.뽌().뺆())
				{
					state.giq.뽢().빏(state.giq.bwq);
				}
			}

			private static void 뻴(eu shape, sg_셆 reader)
			{
				ahz state = new ahz();
				state.gir = reader;
				state.gis = shape;
				state.gir.븹(new sg_식(state.빥));
			}

			internal static void 빥(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				bool flag = writer.빻().븹(shape);
				writer.빚(prefix, "");
				writer.빏("id", flag ? 0 : shape.bwq);
				writer.뺆("name", flag ? "" : shape.Name);
				bool flag2 = shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl;
				sg_팼.뻴 type = (sg_팼.뻴)261;
				sg_팼 properties = shape.bwl.빚(type);
				if (properties != null)
				{
					string text = properties.빥();
					if (text.Length > 0)
					{
						writer.뺆("descr", text);
					}
				}

				if (shape.쀒() || flag2)
				{
					writer.빚("", true);
				}

				if (flag2)
				{
					writer.빚("a", "extLst");
					writer.빚("a", "ext");
					writer.뺆("uri", "{63B3BB69-23CF-44E3-9099-C40C66FF867C}");
					writer.빚("a14", "compatExt");
					writer.뺆("spid", "_x0000_s" + shape.사());
					writer.븹();
					writer.븹();
					writer.븹();
				}

				writer.븹();
			}

			internal static void 뻩(eu shape, sg_셆 reader)
			{
				aib state = new aib();
				state.giu = reader;
				state.giv = shape;
				state.giu.빏(new sg_식(state.비));
				state.giu.비(sg_섄.뾤, new sg_식(state.븹));
			}

			internal static void 빚(eu shape, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "cNvSpPr");
				writer.비("txBox", shape.bwn == sg_팦.뻈.웧);
				if (writer.빻().븹(shape))
				{
					writer.빏("a", "spLocks", sg_섄.뾤);
					writer.빚("noTextEdit", true);
					writer.븹();
				}

				writer.븹();
			}

			internal static void 뻞(eu shape, sg_셆 reader)
			{
				aic state = new aic();
				state.giw = reader;
				state.giw.비(sg_섄.뾤, new sg_식(state.븹));
			}

			internal static void 빏(eu shape, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "cNvGrpSpPr");
				writer.븹();
			}

			internal static void 뻓(eu shape, sg_셆 reader)
			{
				aid state = new aid();
				state.gix = reader;
				state.giy = shape;
				state.gix.빏(new sg_식(state.비));
				state.빏 = false;
				state.빚 = false;
				state.gix.비(sg_섄.뾤, new sg_식(state.븹));
				if (!state.giy.bwl.빚(false))
				{
					if (!state.빏)
					{
						state.giy.bwl.븹(state.giy.bwn);
					}

					if (!state.빚)
					{
						state.giy.bwl.븹(state.giy.bwn, 12700);
					}
				}
			}

			internal static void 빚(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "");
				sg_팼.aea bwl = shape.bwl;
				bool flag = shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl;
				if (flag)
				{
					writer.뺆("bwMode", "auto");
				}

				븹(shape, writer, "a", sg_섄.뾤, !flag);
				writer.빏("a", "prstGeom", sg_섄.뾤);
				string text = sg_팦.비(shape.bwn);
				writer.뺆("prst", text);
				writer.빚("a", "avLst");
				writer.븹();
				writer.븹();
				if (flag)
				{
					sg_퐮.anp anp = shape.bwk.빏();
					if ((uint)((int)anp - 11) <= 1u)
					{
						bwl.븹(writer, shape.bwn);
						bwl.븹(writer, shape.bwn, 12700);
						bwl.븹(writer);
					}
					else
					{
						writer.빚("a", "noFill");
						writer.븹();
						writer.빚("a", "ln");
						writer.빚("a", "noFill");
						writer.븹();
						writer.븹();
					}
				}
				else
				{
					bwl.븹(writer, shape.bwn);
					bwl.븹(writer, shape.bwn, 12700);
					if (shapeType == default(SpreadsheetGear.Shapes.ShapeType))
					{
						bwl.븹(writer);
					}
				}

				writer.븹();
			}

			internal static void 뻈(eu shape, sg_셆 reader)
			{
				aie state = new aie();
				state.giz = reader;
				state.gja = shape;
				state.giz.빏(new sg_식(state.비));
				state.giz.비(sg_섄.뾤, new sg_식(state.븹));
			}

			internal static void 비(eu shape, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "grpSpPr");
				븹(shape, writer, "a", sg_섄.뾤, true);
				writer.븹();
			}

			internal static void 뺽(eu shape, sg_셆 reader)
			{
				shape.bwp = new sg_푰();
				shape.bwp.븹(reader);
				shape.bwp.븹(shape.bwl);
			}

			internal static void 뺲(eu shape, sg_셆 reader)
			{
				aig state = new aig();
				state.gjd = reader;
				state.gje = shape;
				state.gjd.빏(new sg_식(state.비));
				state.빏 = state.gjd.뽌();
				state.gjd.비(sg_섄.뾤, new sg_식(state.븹));
			}

			internal static void 븹(eu shape, sg_셑 writer, string prefix, string namespaceUri, bool useAnchor)
			{
				writer.빏(prefix, "xfrm", namespaceUri);
				if (shape.샂())
				{
					writer.빚("flipH", true);
				}

				if (shape.쀳())
				{
					writer.빚("flipV", true);
				}

				double num = 0.0;
				double num2 = 0.0;
				double num3 = 0.0;
				double num4 = 0.0;
				if (shape.IsChild)
				{
					num = Math.Round(shape.뺜(false) * 12700.0);
					num2 = Math.Round(shape.빻(false) * 12700.0);
					num3 = Math.Round(shape.쀇() * 12700.0);
					num4 = Math.Round(shape.샘() * 12700.0);
				}
				else if (useAnchor)
				{
					ajg anchor = shape.bwf;
					num = Math.Round(anchor.뻴() * 12700.0);
					num2 = Math.Round(anchor.뻩() * 12700.0);
					num3 = Math.Round(anchor.뻞() * 12700.0);
					num4 = Math.Round(anchor.뻓() * 12700.0);
				}

				writer.빏("a", "off", sg_섄.뾤);
				writer.븹("x", num);
				writer.븹("y", num2);
				writer.븹();
				writer.빏("a", "ext", sg_섄.뾤);
				writer.븹("cx", num3);
				writer.븹("cy", num4);
				writer.븹();
				if (shape.뾯())
				{
					writer.빚("a", "chOff");
					writer.븹("x", num);
					writer.븹("y", num2);
					writer.븹();
					writer.빚("a", "chExt");
					writer.븹("cx", num3);
					writer.븹("cy", num4);
					writer.븹();
				}

				writer.븹();
			}

			internal static void 뺧(eu shape, sg_셆 reader)
			{
				aih state = new aih();
				state.gjf = reader;
				state.gjg = shape;
				state.gjf.빏(new sg_식(state.빏));
				state.gjf.븹(new sg_식(state.비));
			}

			private static void 븹(eu shape, string name, out sg_팦.뻈 shapeKind, out sg_퐮.anp controlType)
			{
				shapeKind = sg_팦.븹(shape, name);
				switch (shapeKind)
				{
					case sg_팦.뻈.뼕:
					case sg_팦.뻈.뾙:
						controlType = sg_퐮.anp.비;
						return;
				}

				SpreadsheetGear.Shapes.AutoShapeType autoShapeType = sg_팦.빏(shapeKind);
				controlType = sg_팦.비(autoShapeType);
			}

			internal static void 빥(eu shape, sg_셑 writer)
			{
				bool flag = (shape.bwi & sg_팦.akn.븹) != 0;
				sg_팦.akm akm2;
				if (shape.뾤())
				{
					akm2 = shape.뿅();
					switch (akm2)
					{
						case 0:
							writer.빏("c", "userShapes", sg_섄.뽌);
							break;
						case sg_팦.akm.빏:
							writer.빏("xdr", "wsDr", sg_섄.쀳);
							writer.비("xmlns", "a", null, sg_섄.뾤);
							break;
					}
				}
				else
				{
					SpreadsheetGear.Shapes.ShapeType shapeType = sg_팦.eu.빥(shape);
					ajg anchor = shape.bwf;
					if (sg_팦.eu.븹(shape, shapeType) && anchor != null)
					{
						akm2 = shape.뿅();
						switch (akm2)
						{
							case 0:
								if (shape.뾯() && shape.뽭())
								{
									break;
								}

								string text;
								if (anchor.뼕() == sg_팦.eu.ajo.븹)
								{
									text = "relSizeAnchor";
								}
								else
								{
									text = "absSizeAnchor";
								}

								writer.빏("cdr", text, sg_섄.뽭);
								anchor.빏(writer);
								뺆(shape, shapeType, writer, "cdr");
								writer.븹();
								break;
							case sg_팦.akm.빏:
								{
									bool flag2 = shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl;
									if (flag2)
									{
										writer.빏("mc", "AlternateContent", sg_섄.뿱);
										writer.빏("mc", "Choice", sg_섄.뿱);
										writer.비("xmlns", "a14", null, sg_섄.뿐);
										writer.뺆("Requires", "a14");
									}

									if (shape.촌().Type == SpreadsheetGear.SheetType.Chart)
									{
										writer.빚("xdr", "absoluteAnchor");
										anchor.븹(writer);
									}
									else
									{
										writer.빚("xdr", "twoCellAnchor");
										switch (anchor.뼕())
										{
											case sg_팦.eu.ajo.빏:
												writer.뺆("editAs", "oneCell");
												break;
											case sg_팦.eu.ajo.빚:
												writer.뺆("editAs", "absolute");
												break;
										}

										anchor.븹(writer, true);
									}

									뺆(shape, shapeType, writer, "xdr");
									anchor.비(writer);
									writer.븹();
									if (flag2)
									{
										writer.븹();
										writer.빚("mc", "Fallback");
										writer.븹();
										writer.븹();
									}

									break;
								}
						}
					}
				}

				if (flag)
				{
					for (eu child = shape.bwe.뻩(); child != null; child = child.뽌())
					{
						빥(child, writer);
					}
				}

				if (shape.뾤())
				{
					writer.븹();
				}
			}

			internal static void 뺜(eu shape, sg_셆 reader)
			{
				aii state = new aii();
				state.gjh = reader;
				state.gji = shape;
				state.gjh.빏(new sg_식(state.비));
				state.gjh.븹(sg_섄.샣, new sg_식(state.븹));
			}

			internal static void 빏(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "");
				븹(shape, false, true, writer);
				string namespaceUri = (prefix == "xdr") ? sg_섄.쀳 : sg_섄.뽭;
				븹(shape, shapeType, writer, prefix, namespaceUri);
				븹(shape, writer, prefix, namespaceUri, false);
				빏(shape, writer);
				writer.븹();
			}

			internal static void 뺑(eu shape, sg_셆 reader)
			{
				aij state = new aij();
				state.gjj = reader;
				state.gjk = shape;
				state.gjk.bwn = sg_팦.뻈.셲;
				state.gjj.빏(new sg_식(state.비));
				state.gjj.븹(new sg_식(state.븹));
				if (state.gjk.bwk == null)
				{
					state.gjj.뻴();
				}
			}

			internal static void 비(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				sg_팼.aea bwl = shape.bwl;
				writer.빚(prefix, "");
				븹(shape, false, false, writer);
				븹(shape, shapeType, writer, prefix);
				writer.빚(prefix, "");
				writer.빏("a", "blip", sg_섄.뾤);
				writer.비("xmlns", "r", null, sg_섄.뿼);
				sg_팦.aha imageData = bwl.빚((sg_팼.뻴)260).뺧();
				string text = imageData.빏();
				if (text == null || (object)imageData.비() != (object)shape.뿛())
				{
					text = writer.비();
					writer.븹(imageData.빚(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", text);
					imageData.븹(text);
					imageData.븹(shape.뿛());
				}

				writer.비("r", "embed", null, text);
				writer.븹();
				writer.빏("a", "srcRect", sg_섄.뾤);
				sg_팼.뻴 type = (sg_팼.뻴)257;
				double num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.빏("b", num);
				}

				type = (sg_팼.뻴)258;
				num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.빏("l", num);
				}

				type = (sg_팼.뻴)259;
				num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.빏("r", num);
				}

				type = (sg_팼.뻴)256;
				num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.빏("t", num);
				}

				writer.븹();
				writer.빏("a", "stretch", sg_섄.뾤);
				writer.빏("a", "fillRect", sg_섄.뾤);
				writer.븹();
				writer.븹();
				writer.븹();
				빚(shape, shapeType, writer, prefix);
				writer.븹();
			}

			internal static void 뺆(eu shape, sg_셆 reader)
			{
				aik state = new aik();
				state.gjl = reader;
				state.gjm = shape;
				state.gjl.빏(new sg_식(state.빚));
				state.gjl.비(sg_섄.뾤, new sg_식(state.빏));
			}

			internal static void 빻(eu shape, sg_셆 reader)
			{
				ail state = new ail();
				state.gjn = reader;
				state.비 = shape;
				state.gjn.비(new sg_식(state.븹));
			}

			internal static void 븹(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "");
				빥(shape, shapeType, writer, prefix);
				븹(shape, writer, prefix);
				writer.븹();
			}

			internal static void 빰(eu shape, sg_셆 reader)
			{
				aim state = new aim();
				state.gjo = reader;
				state.gjp = shape;
				state.gjo.빏(new sg_식(state.비));
				state.gjo.비(sg_섄.뾤, new sg_식(state.븹));
			}

			private static void 븹(eu shape, sg_셆 reader, bool option)
			{
				ain state = new ain();
				state.gjq = reader;
				state.빚 = option;
				state.비 = 8388608u;
				state.빏 = shape.bwl.비((sg_팼.뻴)831, 0u);
				state.gjq.빏(new sg_식(state.븹));
				shape.bwl.빏((sg_팼.뻴)127, state.비);
				shape.bwl.빏((sg_팼.뻴)831, state.빏);
			}

			private static void 빚(eu shape, sg_셑 writer)
			{
				uint num = shape.bwl.비((sg_팼.뻴)127, shape.삋());
				if ((num & 1u) != 0u)
				{
					writer.빚("noGrp", true);
				}

				if ((num & 32u) != 0u)
				{
					writer.빚("noSelect", true);
				}

				if ((num & 256u) != 0u)
				{
					writer.빚("noRot", true);
				}

				if ((num & 128u) != 0u)
				{
					writer.빚("noChangeAspect", true);
				}

				if ((num & 64u) != 0u)
				{
					writer.빚("noMove", true);
				}

				if ((num & 8u) != 0u)
				{
					writer.빚("noEditPoints", true);
				}

				if ((num & 2u) != 0u)
				{
					writer.빚("noAdjustHandles", true);
				}

				if ((shape.bwl.비((sg_팼.뻴)831, 0u) & 8u) != 0u)
				{
					writer.빚("noChangeShapeType", true);
				}

				if ((num & 16u) != 0u)
				{
					writer.빚("noCrop", true);
				}
			}

			internal static void 븹(eu shape, sg_셑 writer, string prefix)
			{
				writer.빚(prefix, "cNvPicPr");
				writer.빏("a", "picLocks", sg_섄.뾤);
				빚(shape, writer);
				writer.븹();
				writer.븹();
			}

			internal static void 빥(eu shape, sg_셆 reader)
			{
				aio state = new aio();
				state.gjr = reader;
				state.비 = shape;
				if (state.gjr.뾎().AttributeCount != 0)
				{
					state.gjr.뻴();
				}

				state.gjr.븹(sg_섄.샮, new sg_식(state.븹));
			}

			internal static void 븹(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, sg_셑 writer, string prefix, string namespaceUri)
			{
				writer.빏(prefix, "nvGraphicFramePr", namespaceUri);
				빥(shape, shapeType, writer, prefix);
				븹(shape, writer, prefix, namespaceUri);
				writer.븹();
			}

			internal static void 빚(eu shape, sg_셆 reader)
			{
				aip state = new aip();
				state.gjs = reader;
				if (state.gjs.뾎().AttributeCount != 0)
				{
					state.gjs.뻴();
				}

				state.gjs.비(sg_섄.뾤, new sg_식(state.븹));
			}

			internal static void 븹(eu shape, sg_셑 writer, string prefix, string namespaceUri)
			{
				writer.빏(prefix, "cNvGraphicFramePr", namespaceUri);
				if (shape.촌().Type == SpreadsheetGear.SheetType.Chart && shape.뿅() == sg_팦.akm.빏)
				{
					writer.빏("a", "graphicFrameLocks", sg_섄.뾤);
					writer.빚("noGrp", true);
					writer.븹();
				}

				writer.븹();
			}

			internal static void 빏(eu shape, sg_셆 reader)
			{
				aiq state = new aiq();
				state.gjt = reader;
				state.비 = shape;
				state.gjt.비(sg_섄.뾤, new sg_식(state.븹));
				if (state.비.bwd == null)
				{
					state.비.촢();
				}
			}

			internal static void 빏(eu shape, sg_셑 writer)
			{
				string text = sg_섄.뽌;
				string text2 = "c";
				string text3 = writer.빥().빏();
				string relationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
				string contentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
				Action<sg_셑> action = new Action<sg_셑>(shape.bwd.빰);
				writer.빏("a", "graphic", sg_섄.뾤);
				writer.빚("a", "graphicData");
				writer.뺆("uri", text);
				writer.빏(text2, "chart", text);
				writer.비("xmlns", "r", null, sg_섄.뿼);
				string text4 = writer.비();
				writer.비("r", "id", null, text4);
				writer.븹();
				writer.븹();
				writer.븹();
				writer.븹(text3, relationshipType, contentType, text4, action);
			}

			internal static void 븹(sg_팦.eu.ev owner, eu shape, sg_셑 writer)
			{
				ais state = new ais();
				state.gjw = shape;
				if (state.gjw.뾤() || (state.gjw.bwi & sg_팦.akn.븹) != 0)
				{
					if (state.gjw.뾤())
					{
						writer.빏("mc", "AlternateContent", sg_섄.뿱);
						writer.비("xmlns", "mc", null, sg_섄.뿱);
						writer.빏("mc", "Choice", sg_섄.뿱);
						writer.뺆("Requires", "x14");
						writer.븹("controls");
					}

					for (eu child = state.gjw.bwe.뻩(); child != null; child = child.뽌())
					{
						븹(owner, child, writer);
					}

					if (state.gjw.뾤())
					{
						writer.븹();
						writer.븹();
						writer.븹();
						return;
					}
				}
				else
				{
					SpreadsheetGear.Shapes.ShapeType shapeType = sg_팦.eu.빥(state.gjw);
					if (shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl && sg_팦.eu.빚(state.gjw))
					{
						writer.빏("mc", "AlternateContent", sg_섄.뿱);
						writer.비("xmlns", "mc", null, sg_섄.뿱);
						writer.빏("mc", "Choice", sg_섄.뿱);
						writer.뺆("Requires", "x14");
						writer.븹("control");
						writer.뺆("name", state.gjw.Name);
						writer.빏("shapeId", state.gjw.bwq);
						string text = writer.비();
						writer.비("r", "id", null, text);
						writer.븹(writer.빥().빥(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp", "application/vnd.ms-excel.controlproperties+xml", text, new Action<sg_셑>(state.븹));
						븹(state.gjw, shapeType, writer);
						writer.븹();
						writer.븹();
						writer.븹();
					}
				}
			}

			internal static void 븹(eu shape, string partName, sg_셆 reader)
			{
				ait state = new ait();
				state.gjx = reader;
				state.gjy = shape;
				state.gjx = state.gjx.뺽(partName);
				using (state.gjx)
				{
					if (state.gjx.뾎().ReadToFollowing("formControlPr", sg_섄.뾺))
					{
						state.gjz = sg_퐮.anp.뼠;
						state.gjx.빏(new sg_식(state.빏));
						if (state.gjz == sg_퐮.anp.뼠)
						{
							state.gjy.촢();
							((sg_뻴)state.gjx).뽭();
						}
						else
						{
							state.빻 = state.gjy.bwk;
							state.빻.븹(state.gjz);
							state.빻.뾺();
							state.gjy.비(state.gjz, true);
							state.빻.빰(false);
							if (state.gjy.쁔())
							{
								state.gjy.bwm.빚(false);
							}

							state.빰 = state.빻.븹(sg_퐮.ano.뺜);
							if (state.빰 != null)
							{
								state.빰.븹(false);
								state.빰.비(0.0);
							}

							state.빥 = (state.빻.븹(sg_퐮.ano.뻩) as sg_퐮.anf.ank);
							if (state.빥 != null)
							{
								state.빥.븹(false);
							}

							state.빚 = -1.0;
							state.gjx.빏(new sg_식(state.비));
							if (state.빚 != -1.0)
							{
								state.빻.븹(state.빚, false);
							}

							state.gjx.비(sg_섄.뾺, new sg_식(state.븹));
						}
					}
					else
					{
						state.gjy.촢();
					}
				}
			}

			internal static void 비(eu shape, sg_셑 writer)
			{
				sg_퐮 bwk = shape.bwk;
				writer.빏().WriteStartElement("formControlPr", sg_섄.뾺);
				writer.뺆("objectType", 븹(bwk.빏()));
				bwk.빚(writer);
				writer.븹();
			}

			internal static void 븹(sg_퐮.anf.ank item, sg_셆 reader)
			{
				aiu state = new aiu();
				state.gka = reader;
				state.gkb = item;
				state.gka.비(sg_섄.뾺, new sg_식(state.비));
			}

			internal static sg_퐮.anp 빏(string objectType)
			{
				switch (objectType)
				{
					case "Button":
						return sg_퐮.anp.뺆;
					case "CheckBox":
						return sg_퐮.anp.뺧;
					case "Drop":
						return sg_퐮.anp.뼊;
					case "GBox":
						return sg_퐮.anp.뻿;
					case "Label":
						return sg_퐮.anp.뻈;
					case "List":
						return sg_퐮.anp.뻴;
					case "Radio":
						return sg_퐮.anp.뺲;
					case "Scroll":
						return sg_퐮.anp.뻩;
					case "Spin":
						return sg_퐮.anp.뻞;
					default:
						return sg_퐮.anp.뼠;
				}
			}

			internal static string 븹(sg_퐮.anp controlType)
			{
				switch (controlType)
				{
					case sg_퐮.anp.뺆:
						return "Button";
					case sg_퐮.anp.뺧:
						return "CheckBox";
					case sg_퐮.anp.뼊:
						return "Drop";
					case sg_퐮.anp.뻿:
						return "GBox";
					case sg_퐮.anp.뻈:
						return "Label";
					case sg_퐮.anp.뻴:
						return "List";
					case sg_퐮.anp.뺲:
						return "Radio";
					case sg_퐮.anp.뻩:
						return "Scroll";
					case sg_퐮.anp.뻞:
						return "Spin";
					default:
						return null;
				}
			}

			internal static SpreadsheetGear.HAlign 비(string value)
			{
				if (value == "center")
				{
					return SpreadsheetGear.HAlign.Center;
				}

				if (value == "right")
				{
					return SpreadsheetGear.HAlign.Right;
				}

				if (value == "justify")
				{
					return SpreadsheetGear.HAlign.Justify;
				}

				if (value == "distributed")
				{
					return SpreadsheetGear.HAlign.Distributed;
				}

				return SpreadsheetGear.HAlign.Left;
			}

			internal static SpreadsheetGear.VAlign 븹(string value)
			{
				if (value == "center")
				{
					return SpreadsheetGear.VAlign.Center;
				}

				if (value == "bottom")
				{
					return SpreadsheetGear.VAlign.Bottom;
				}

				if (value == "justify")
				{
					return SpreadsheetGear.VAlign.Justify;
				}

				if (value == "distributed")
				{
					return SpreadsheetGear.VAlign.Distributed;
				}

				return SpreadsheetGear.VAlign.Top;
			}
		}
	}
}
