/*
 * Reads and writes the drawing XML for shapes: the non-visual properties, transforms, geometry,
 * pictures, chart frames, and form-control parts and their properties. Each writer opens an
 * element, fills it from the shape's fields and property bag (bwl), and closes it. The top-level
 * writer 빥(shape, writer) picks the container and anchor element and then calls 뺆, which sends
 * each shape type to its own writer. Each reader makes a small state object holding the reader and
 * shape, then passes one of its callbacks to the reader; some readers fill in defaults afterwards
 * for values the callbacks did not set.
 */
using System;

internal partial class sg_팦 : sg_포
{
	internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍
	{
		internal partial class aht
		{
			internal static void 뺑(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				// Wraps the shared non-visual drawing properties and an empty connector-properties
				// element in one parent element.
				writer.WriteStartElement(prefix, "");
				빥(shape, shapeType, writer, prefix);
				빥(shape, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void 뼫(eu shape, sg_셆 reader)
			{
				// Only the reader is stored in the state; the shape argument is not passed to the
				// callback.
				뾃 state = new 뾃();
				state.gkh = reader;
				state.gkh.비(sg_섄.뾤, new SimpleCallback(state.븹));
			}

			internal static void 빥(eu shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "cNvCxnSpPr");
				writer.WriteEndElement();
			}

			internal static void 뼠(eu shape, sg_셆 reader)
			{
				// The local name must be read only after this reader call, so the switch sees the
				// current element.
				reader.뽌().빏();
				switch (reader.LocalName())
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
					// Element names other than the five listed are handed to the reader's 뻴 and
					// not parsed into the shape.
					default:
						reader.뻴();
						break;
				}
			}

			internal static void 뺆(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				// Shape types without a case of their own, including FormControl, fall through to
				// the shape writer 뺲.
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
				state.gin.비(new SimpleCallback(state.븹));
			}

			internal static void 빻(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				// Same layout as 뺑, but the second child is the shape-specific element from 빚,
				// which carries the txBox flag and text-edit lock.
				writer.WriteStartElement(prefix, "");
				빥(shape, shapeType, writer, prefix);
				빚(shape, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void 뼊(eu shape, sg_셆 reader)
			{
				ahx state = new ahx();
				state.gio = reader;
				state.비 = shape;
				state.gio.비(new SimpleCallback(state.븹));
			}

			internal static void 빰(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "");
				빥(shape, shapeType, writer, prefix);
				빏(shape, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void 뻿(eu shape, sg_셆 reader)
			{
				ahy state = new ahy();
				state.gip = reader;
				state.giq = shape;
				// Two callbacks are registered in turn, the second scoped to the DrawingML
				// namespace sg_섄.뾤; the check afterwards runs only once both have been handed
				// over.
				state.gip.빏(new SimpleCallback(state.비));
				state.gip.비(sg_섄.뾤, new SimpleCallback(state.븹));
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
				state.gir.븹(new SimpleCallback(state.빥));
			}

			internal static void 빥(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				// The package-data test decides whether this shape is written with id 0 and an
				// empty name instead of its own id (bwq) and Name.
				bool flag = writer.GetPackageData().븹(shape);
				writer.WriteStartElement(prefix, "");
				writer.빏("id", flag ? 0 : shape.bwq);
				writer.WriteAttribute("name", flag ? "" : shape.Name);
				bool flag2 = shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl;
				// The description comes from the property bag and is written only when it exists
				// and is a non-empty string.
				sg_팼.뻴 type = (sg_팼.뻴)261;
				sg_팼 properties = shape.bwl.빚(type);
				if (properties != null)
				{
					string text = properties.빥();
					if (text.Length > 0)
					{
						writer.WriteAttribute("descr", text);
					}
				}

				// The same boolean attribute is forced to true for every form control, whatever 쀒
				// returns.
				if (shape.쀒() || flag2)
				{
					writer.WriteBoolAttribute("", true);
				}

				// Form controls also get an extension list whose compatExt element holds a spid
				// made by appending the shape's 사() value to the fixed "_x0000_s" prefix.
				if (flag2)
				{
					writer.WriteStartElement("a", "extLst");
					writer.WriteStartElement("a", "ext");
					writer.WriteAttribute("uri", "{63B3BB69-23CF-44E3-9099-C40C66FF867C}");
					writer.WriteStartElement("a14", "compatExt");
					writer.WriteAttribute("spid", "_x0000_s" + shape.사());
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			internal static void 뻩(eu shape, sg_셆 reader)
			{
				aib state = new aib();
				state.giu = reader;
				state.giv = shape;
				state.giu.빏(new SimpleCallback(state.비));
				state.giu.비(sg_섄.뾤, new SimpleCallback(state.븹));
			}

			internal static void 빚(eu shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "cNvSpPr");
				// WriteTrueAttribute is given true only when the shape kind bwn equals 웧.
				writer.WriteTrueAttribute("txBox", shape.bwn == sg_팦.뻈.웧);
				// Shapes flagged by the package data also get a spLocks child with noTextEdit set,
				// the same test that blanks the id and name in 빥.
				if (writer.GetPackageData().븹(shape))
				{
					writer.빏("a", "spLocks", sg_섄.뾤);
					writer.WriteBoolAttribute("noTextEdit", true);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			internal static void 뻞(eu shape, sg_셆 reader)
			{
				aic state = new aic();
				state.giw = reader;
				state.giw.비(sg_섄.뾤, new SimpleCallback(state.븹));
			}

			internal static void 빏(eu shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "cNvGrpSpPr");
				writer.WriteEndElement();
			}

			internal static void 뻓(eu shape, sg_셆 reader)
			{
				aid state = new aid();
				state.gix = reader;
				state.giy = shape;
				state.gix.빏(new SimpleCallback(state.비));
				// Both flags start false and the callbacks may set them; any left false after
				// parsing get a default below.
				state.빏 = false;
				state.빚 = false;
				state.gix.비(sg_섄.뾤, new SimpleCallback(state.븹));
				// Defaults are applied only when bwl.빚(false) returns false. They mirror the two
				// calls the writer makes in 빚, including the 12700 argument.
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

			internal static void 빚(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "");
				sg_팼.aea bwl = shape.bwl;
				// Form controls get bwMode="auto" and a transform written without the anchor
				// (useAnchor false); other shapes pass true and may take their offsets from the
				// anchor.
				bool flag = shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl;
				if (flag)
				{
					writer.WriteAttribute("bwMode", "auto");
				}

				븹(shape, writer, "a", sg_섄.뾤, !flag);
				writer.빏("a", "prstGeom", sg_섄.뾤);
				// The preset geometry name comes from the shape kind; avLst is always written
				// empty.
				string text = sg_팦.비(shape.bwn);
				writer.WriteAttribute("prst", text);
				writer.WriteStartElement("a", "avLst");
				writer.WriteEndElement();
				writer.WriteEndElement();
				if (flag)
				{
					sg_퐮.anp anp = shape.bwk.빏();
					// Subtracting 11 and comparing as unsigned accepts only 11 and 12: 11 gives 0
					// and 12 gives 1, while 10 wraps to a huge value and fails. Those two control
					// types write their properties; all other form controls get noFill for both
					// fill and line.
					if ((uint)((int)anp - 11) <= 1u)
					{
						bwl.븹(writer, shape.bwn);
						bwl.븹(writer, shape.bwn, 12700);
						bwl.븹(writer);
					}
					else
					{
						writer.WriteStartElement("a", "noFill");
						writer.WriteEndElement();
						writer.WriteStartElement("a", "ln");
						writer.WriteStartElement("a", "noFill");
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
				}
				else
				{
					bwl.븹(writer, shape.bwn);
					bwl.븹(writer, shape.bwn, 12700);
					// Only the default shape type gets the third property-bag write.
					if (shapeType == default(SpreadsheetGear.Shapes.ShapeType))
					{
						bwl.븹(writer);
					}
				}

				writer.WriteEndElement();
			}

			internal static void 뻈(eu shape, sg_셆 reader)
			{
				aie state = new aie();
				state.giz = reader;
				state.gja = shape;
				state.giz.빏(new SimpleCallback(state.비));
				state.giz.비(sg_섄.뾤, new SimpleCallback(state.븹));
			}

			internal static void 비(eu shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "grpSpPr");
				븹(shape, writer, "a", sg_섄.뾤, true);
				writer.WriteEndElement();
			}

			internal static void 뺽(eu shape, sg_셆 reader)
			{
				// The new object must read the XML first; only then is it applied to the property
				// bag.
				shape.bwp = new sg_푰();
				shape.bwp.븹(reader);
				shape.bwp.븹(shape.bwl);
			}

			internal static void 뺲(eu shape, sg_셆 reader)
			{
				aig state = new aig();
				state.gjd = reader;
				state.gje = shape;
				state.gjd.빏(new SimpleCallback(state.비));
				// The reader's 뽌() result is taken after the first callback is registered and
				// before the second, so the second callback sees that value.
				state.빏 = state.gjd.뽌();
				state.gjd.비(sg_섄.뾤, new SimpleCallback(state.븹));
			}

			internal static void 븹(eu shape, XmlPartWriter writer, string prefix, string namespaceUri, bool useAnchor)
			{
				// Positions are in points and multiplied by 12700 to give EMUs, then rounded. For
				// example, 1.5 points becomes 19050.
				writer.WriteStartElement(prefix, "xfrm", namespaceUri);
				if (shape.샂())
				{
					writer.WriteBoolAttribute("flipH", true);
				}

				if (shape.쀳())
				{
					writer.WriteBoolAttribute("flipV", true);
				}

				double num = 0.0;
				double num2 = 0.0;
				double num3 = 0.0;
				double num4 = 0.0;
				// A child shape uses its own offset and size; a top-level shape uses its anchor's
				// values only when useAnchor is true. Otherwise all four stay 0.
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
				writer.WriteTruncatedAttribute("x", num);
				writer.WriteTruncatedAttribute("y", num2);
				writer.WriteEndElement();
				writer.빏("a", "ext", sg_섄.뾤);
				writer.WriteTruncatedAttribute("cx", num3);
				writer.WriteTruncatedAttribute("cy", num4);
				writer.WriteEndElement();
				// When 뾯() holds, chOff and chExt repeat exactly the off/ext values, so the child
				// coordinate space matches the shape's own box.
				if (shape.뾯())
				{
					writer.WriteStartElement("a", "chOff");
					writer.WriteTruncatedAttribute("x", num);
					writer.WriteTruncatedAttribute("y", num2);
					writer.WriteEndElement();
					writer.WriteStartElement("a", "chExt");
					writer.WriteTruncatedAttribute("cx", num3);
					writer.WriteTruncatedAttribute("cy", num4);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			internal static void 뺧(eu shape, sg_셆 reader)
			{
				aih state = new aih();
				state.gjf = reader;
				state.gjg = shape;
				state.gjf.빏(new SimpleCallback(state.빏));
				state.gjf.븹(new SimpleCallback(state.비));
			}

			private static void 븹(eu shape, string name, out sg_팦.뻈 shapeKind, out sg_퐮.anp controlType)
			{
				// Kinds 뼕 and 뾙 skip the auto-shape lookup and always get control type 비; every
				// other kind is mapped through its AutoShapeType.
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

			internal static void 빥(eu shape, XmlPartWriter writer)
			{
				// The group flag is read up front; children are visited at the end whether or not
				// this shape is the container.
				bool flag = (shape.bwi & sg_팦.akn.븹) != 0;
				sg_팦.akm akm2;
				// The container case opens userShapes or wsDr, depending on 뿅(); the matching
				// close is the final WriteEndElement, after any children.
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
							writer.WriteAttribute("xmlns", "a", null, sg_섄.뾤);
							break;
					}
				}
				else
				{
					SpreadsheetGear.Shapes.ShapeType shapeType = sg_팦.eu.빥(shape);
					ajg anchor = shape.bwf;
					// Nothing is written at anchor level unless 븹 accepts the shape type and an
					// anchor exists.
					if (sg_팦.eu.븹(shape, shapeType) && anchor != null)
					{
						akm2 = shape.뿅();
						switch (akm2)
						{
							case 0:
								// With 뿅() equal to 0, a shape for which both 뾯() and 뽭() hold
								// writes no anchor element here.
								if (shape.뾯() && shape.뽭())
								{
									break;
								}

								string text;
								// Only anchor mode 븹 uses relSizeAnchor; all other modes use
								// absSizeAnchor.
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
								writer.WriteEndElement();
								break;
							case sg_팦.akm.빏:
								{
									bool flag2 = shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl;
									// Form controls are wrapped in mc:AlternateContent/mc:Choice
									// requiring a14, with an empty mc:Fallback closed after the
									// anchor.
									if (flag2)
									{
										writer.빏("mc", "AlternateContent", sg_섄.뿱);
										writer.빏("mc", "Choice", sg_섄.뿱);
										writer.WriteAttribute("xmlns", "a14", null, sg_섄.뿐);
										writer.WriteAttribute("Requires", "a14");
									}

									// On chart sheets the shape uses an absoluteAnchor; on other
									// sheets it uses a twoCellAnchor, with editAs set only for
									// modes 빏 (oneCell) and 빚 (absolute).
									if (shape.촌().Type == SpreadsheetGear.SheetType.Chart)
									{
										writer.WriteStartElement("xdr", "absoluteAnchor");
										anchor.븹(writer);
									}
									else
									{
										writer.WriteStartElement("xdr", "twoCellAnchor");
										switch (anchor.뼕())
										{
											case sg_팦.eu.ajo.빏:
												writer.WriteAttribute("editAs", "oneCell");
												break;
											case sg_팦.eu.ajo.빚:
												writer.WriteAttribute("editAs", "absolute");
												break;
										}

										anchor.븹(writer, true);
									}

									뺆(shape, shapeType, writer, "xdr");
									// The anchor's trailing content is written after the shape
									// body and before the anchor element closes.
									anchor.비(writer);
									writer.WriteEndElement();
									if (flag2)
									{
										writer.WriteEndElement();
										writer.WriteStartElement("mc", "Fallback");
										writer.WriteEndElement();
										writer.WriteEndElement();
									}

									break;
								}
						}
					}
				}

				if (flag)
				{
					// Children are walked from bwe.뻩() through each child's 뽌() until null, in
					// sibling order.
					for (eu child = shape.bwe.뻩(); child != null; child = child.뽌())
					{
						빥(child, writer);
					}
				}

				if (shape.뾤())
				{
					writer.WriteEndElement();
				}
			}

			internal static void 뺜(eu shape, sg_셆 reader)
			{
				aii state = new aii();
				state.gjh = reader;
				state.gji = shape;
				state.gjh.빏(new SimpleCallback(state.비));
				state.gjh.븹(sg_섄.샣, new SimpleCallback(state.븹));
			}

			internal static void 빏(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "");
				븹(shape, false, true, writer);
				// The transform namespace follows the prefix: "xdr" selects sg_섄.쀳 and any other
				// prefix selects sg_섄.뽭.
				string namespaceUri = (prefix == "xdr") ? sg_섄.쀳 : sg_섄.뽭;
				븹(shape, shapeType, writer, prefix, namespaceUri);
				// A graphic frame's transform is written with useAnchor false, so a top-level
				// frame writes zero offset and size.
				븹(shape, writer, prefix, namespaceUri, false);
				빏(shape, writer);
				writer.WriteEndElement();
			}

			internal static void 뺑(eu shape, sg_셆 reader)
			{
				aij state = new aij();
				state.gjj = reader;
				state.gjk = shape;
				// The shape kind is set to 셲 before parsing, so callbacks see a picture kind from
				// the start.
				state.gjk.bwn = sg_팦.뻈.셲;
				state.gjj.빏(new SimpleCallback(state.비));
				state.gjj.븹(new SimpleCallback(state.븹));
				// If no control object (bwk) was set while parsing, the reader's 뻴 is called, the
				// same call 뼠 makes for elements it does not parse.
				if (state.gjk.bwk == null)
				{
					state.gjj.뻴();
				}
			}

			internal static void 비(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				sg_팼.aea bwl = shape.bwl;
				writer.WriteStartElement(prefix, "");
				븹(shape, false, false, writer);
				븹(shape, shapeType, writer, prefix);
				writer.WriteStartElement(prefix, "");
				writer.빏("a", "blip", sg_섄.뾤);
				writer.WriteAttribute("xmlns", "r", null, sg_섄.뿼);
				// Image data comes from a property-bag entry; its cached relationship id is reused
				// only when one exists and its stored owner is the same reference as shape.뿛().
				sg_팦.aha imageData = bwl.빚((sg_팼.뻴)260).뺧();
				string text = imageData.빏();
				if (text == null || (object)imageData.비() != (object)shape.뿛())
				{
					// Otherwise a new relationship id is reserved, the image relationship is
					// created, and the id and owner are cached so later writes for the same owner
					// reuse them.
					text = writer.NextRelationshipId();
					writer.CreateRelationship(imageData.빚(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", text);
					imageData.븹(text);
					imageData.븹(shape.뿛());
				}

				writer.WriteAttribute("r", "embed", null, text);
				writer.WriteEndElement();
				writer.빏("a", "srcRect", sg_섄.뾤);
				sg_팼.뻴 type = (sg_팼.뻴)257;
				// The four crop edges are read from the property bag and each is written as a
				// percentage only when non-zero. They are written in the order bottom, left,
				// right, top.
				double num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.WritePercentageAttribute("b", num);
				}

				type = (sg_팼.뻴)258;
				num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.WritePercentageAttribute("l", num);
				}

				type = (sg_팼.뻴)259;
				num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.WritePercentageAttribute("r", num);
				}

				type = (sg_팼.뻴)256;
				num = bwl.빏(type);
				if (num != 0.0)
				{
					writer.WritePercentageAttribute("t", num);
				}

				writer.WriteEndElement();
				writer.빏("a", "stretch", sg_섄.뾤);
				writer.빏("a", "fillRect", sg_섄.뾤);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				// The picture's shape properties are written after blipFill, using the same 빚
				// writer as ordinary shapes.
				빚(shape, shapeType, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void 뺆(eu shape, sg_셆 reader)
			{
				aik state = new aik();
				state.gjl = reader;
				state.gjm = shape;
				state.gjl.빏(new SimpleCallback(state.빚));
				state.gjl.비(sg_섄.뾤, new SimpleCallback(state.빏));
			}

			internal static void 빻(eu shape, sg_셆 reader)
			{
				ail state = new ail();
				state.gjn = reader;
				state.비 = shape;
				state.gjn.비(new SimpleCallback(state.븹));
			}

			internal static void 븹(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "");
				빥(shape, shapeType, writer, prefix);
				븹(shape, writer, prefix);
				writer.WriteEndElement();
			}

			internal static void 빰(eu shape, sg_셆 reader)
			{
				aim state = new aim();
				state.gjo = reader;
				state.gjp = shape;
				state.gjo.빏(new SimpleCallback(state.비));
				state.gjo.비(sg_섄.뾤, new SimpleCallback(state.븹));
			}

			private static void 븹(eu shape, sg_셆 reader, bool option)
			{
				ain state = new ain();
				state.gjq = reader;
				state.빚 = option;
				// The lock flags start from a fixed initial value and the second entry from its
				// current stored value (0 if absent). Both are stored back after the callback
				// runs, so bits not touched by the XML keep these starting values.
				state.비 = 8388608u;
				state.빏 = shape.bwl.비((sg_팼.뻴)831, 0u);
				state.gjq.빏(new SimpleCallback(state.븹));
				shape.bwl.빏((sg_팼.뻴)127, state.비);
				shape.bwl.빏((sg_팼.뻴)831, state.빏);
			}

			private static void 빚(eu shape, XmlPartWriter writer)
			{
				// Each bit of the stored lock value (defaulting to shape.삋()) maps to one
				// attribute: 1 noGrp, 32 noSelect, 256 noRot, 128 noChangeAspect, 64 noMove, 8
				// noEditPoints, 2 noAdjustHandles, 16 noCrop.
				uint num = shape.bwl.비((sg_팼.뻴)127, shape.삋());
				if ((num & 1u) != 0u)
				{
					writer.WriteBoolAttribute("noGrp", true);
				}

				if ((num & 32u) != 0u)
				{
					writer.WriteBoolAttribute("noSelect", true);
				}

				if ((num & 256u) != 0u)
				{
					writer.WriteBoolAttribute("noRot", true);
				}

				if ((num & 128u) != 0u)
				{
					writer.WriteBoolAttribute("noChangeAspect", true);
				}

				if ((num & 64u) != 0u)
				{
					writer.WriteBoolAttribute("noMove", true);
				}

				if ((num & 8u) != 0u)
				{
					writer.WriteBoolAttribute("noEditPoints", true);
				}

				if ((num & 2u) != 0u)
				{
					writer.WriteBoolAttribute("noAdjustHandles", true);
				}

				// noChangeShapeType comes from bit 8 of a separate property-bag entry, not from
				// the main lock value.
				if ((shape.bwl.비((sg_팼.뻴)831, 0u) & 8u) != 0u)
				{
					writer.WriteBoolAttribute("noChangeShapeType", true);
				}

				if ((num & 16u) != 0u)
				{
					writer.WriteBoolAttribute("noCrop", true);
				}
			}

			internal static void 븹(eu shape, XmlPartWriter writer, string prefix)
			{
				writer.WriteStartElement(prefix, "cNvPicPr");
				writer.빏("a", "picLocks", sg_섄.뾤);
				빚(shape, writer);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}

			internal static void 빥(eu shape, sg_셆 reader)
			{
				aio state = new aio();
				state.gjr = reader;
				state.비 = shape;
				// If the element has any attributes, the reader's 뻴 is called before the child
				// callback is registered.
				if (state.gjr.GetReader().AttributeCount != 0)
				{
					state.gjr.뻴();
				}

				state.gjr.븹(sg_섄.샮, new SimpleCallback(state.븹));
			}

			internal static void 븹(eu shape, SpreadsheetGear.Shapes.ShapeType shapeType, XmlPartWriter writer, string prefix, string namespaceUri)
			{
				writer.WriteStartElement(prefix, "nvGraphicFramePr", namespaceUri);
				빥(shape, shapeType, writer, prefix);
				븹(shape, writer, prefix, namespaceUri);
				writer.WriteEndElement();
			}

			internal static void 빚(eu shape, sg_셆 reader)
			{
				aip state = new aip();
				state.gjs = reader;
				if (state.gjs.GetReader().AttributeCount != 0)
				{
					state.gjs.뻴();
				}

				state.gjs.비(sg_섄.뾤, new SimpleCallback(state.븹));
			}

			internal static void 븹(eu shape, XmlPartWriter writer, string prefix, string namespaceUri)
			{
				writer.WriteStartElement(prefix, "cNvGraphicFramePr", namespaceUri);
				// The graphicFrameLocks element with noGrp is written only on a chart sheet whose
				// container mode is 빏.
				if (shape.촌().Type == SpreadsheetGear.SheetType.Chart && shape.뿅() == sg_팦.akm.빏)
				{
					writer.빏("a", "graphicFrameLocks", sg_섄.뾤);
					writer.WriteBoolAttribute("noGrp", true);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			internal static void 빏(eu shape, sg_셆 reader)
			{
				aiq state = new aiq();
				state.gjt = reader;
				state.비 = shape;
				state.gjt.비(sg_섄.뾤, new SimpleCallback(state.븹));
				// If parsing leaves no chart object (bwd) on the shape, the shape's 촢() is called.
				if (state.비.bwd == null)
				{
					state.비.촢();
				}
			}

			internal static void 빏(eu shape, XmlPartWriter writer)
			{
				string text = sg_섄.뽌;
				string text2 = "c";
				string text3 = writer.GetPackageWriter().빏();
				string relationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
				string contentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
				Action<XmlPartWriter> action = new Action<XmlPartWriter>(shape.bwd.빰);
				writer.빏("a", "graphic", sg_섄.뾤);
				writer.WriteStartElement("a", "graphicData");
				writer.WriteAttribute("uri", text);
				writer.WriteStartElement(text2, "chart", text);
				writer.WriteAttribute("xmlns", "r", null, sg_섄.뿼);
				// The relationship id is reserved and written into c:chart before WritePart
				// creates the chart part under that same id, using the chart's own writer method
				// as the delegate.
				string text4 = writer.NextRelationshipId();
				writer.WriteAttribute("r", "id", null, text4);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WritePart(text3, relationshipType, contentType, text4, action);
			}

			internal static void 븹(sg_팦.eu.ev owner, eu shape, XmlPartWriter writer)
			{
				ais state = new ais();
				state.gjw = shape;
				// Container and group shapes write no control themselves. The container wraps all
				// descendants in one AlternateContent/Choice/controls block and returns after
				// closing its three elements, while a nested group only recurses.
				if (state.gjw.뾤() || (state.gjw.bwi & sg_팦.akn.븹) != 0)
				{
					if (state.gjw.뾤())
					{
						writer.빏("mc", "AlternateContent", sg_섄.뿱);
						writer.WriteAttribute("xmlns", "mc", null, sg_섄.뿱);
						writer.빏("mc", "Choice", sg_섄.뿱);
						writer.WriteAttribute("Requires", "x14");
						writer.WriteStartElement("controls");
					}

					for (eu child = state.gjw.bwe.뻩(); child != null; child = child.뽌())
					{
						븹(owner, child, writer);
					}

					if (state.gjw.뾤())
					{
						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndElement();
						return;
					}
				}
				else
				{
					SpreadsheetGear.Shapes.ShapeType shapeType = sg_팦.eu.빥(state.gjw);
					// A leaf form control is written only when 빚 accepts it; its control element
					// links to a new ctrlProp part through a freshly reserved relationship id.
					if (shapeType == SpreadsheetGear.Shapes.ShapeType.FormControl && sg_팦.eu.빚(state.gjw))
					{
						writer.빏("mc", "AlternateContent", sg_섄.뿱);
						writer.WriteAttribute("xmlns", "mc", null, sg_섄.뿱);
						writer.빏("mc", "Choice", sg_섄.뿱);
						writer.WriteAttribute("Requires", "x14");
						writer.WriteStartElement("control");
						writer.WriteAttribute("name", state.gjw.Name);
						writer.빏("shapeId", state.gjw.bwq);
						string text = writer.NextRelationshipId();
						writer.WriteAttribute("r", "id", null, text);
						writer.븹(writer.GetPackageWriter().빥(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp", "application/vnd.ms-excel.controlproperties+xml", text, new Action<XmlPartWriter>(state.븹));
						븹(state.gjw, shapeType, writer);
						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
				}
			}

			internal static void 븹(eu shape, string partName, sg_셆 reader)
			{
				ait state = new ait();
				state.gjx = reader;
				state.gjy = shape;
				// The reader is replaced by one for the named part, and the using block disposes
				// of that part reader.
				state.gjx = state.gjx.뺽(partName);
				using (state.gjx)
				{
					if (state.gjx.GetReader().ReadToFollowing("formControlPr", sg_섄.뾺))
					{
						// 뼠 is the value the objectType lookup returns for unknown names. If it is
						// still 뼠 after the callback, the shape's 촢() is called and the element is
						// skipped.
						state.gjz = sg_퐮.anp.뼠;
						state.gjx.빏(new SimpleCallback(state.빏));
						if (state.gjz == sg_퐮.anp.뼠)
						{
							state.gjy.촢();
							((XmlPartReader)state.gjx).SkipElement();
						}
						else
						{
							// For a known type, the control object is set to that type before
							// shape updates and item resets, which precede the second read pass.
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

							// -1.0 marks "not read": the value is applied to the control only if
							// the second callback changed it.
							state.빚 = -1.0;
							state.gjx.빏(new SimpleCallback(state.비));
							if (state.빚 != -1.0)
							{
								state.빻.븹(state.빚, false);
							}

							// The namespaced callback runs last, after the control type and
							// defaults are in place.
							state.gjx.비(sg_섄.뾺, new SimpleCallback(state.븹));
						}
					}
					else
					{
						state.gjy.촢();
					}
				}
			}

			internal static void 비(eu shape, XmlPartWriter writer)
			{
				sg_퐮 bwk = shape.bwk;
				writer.GetXmlWriter().WriteStartElement("formControlPr", sg_섄.뾺);
				// The objectType string comes from the same type-to-name table that the reader's 빏
				// reverses.
				writer.WriteAttribute("objectType", 븹(bwk.빏()));
				bwk.빚(writer);
				writer.WriteEndElement();
			}

			internal static void 븹(sg_퐮.anf.ank item, sg_셆 reader)
			{
				aiu state = new aiu();
				state.gka = reader;
				state.gkb = item;
				state.gka.비(sg_섄.뾺, new SimpleCallback(state.비));
			}

			/// <summary>
			/// Any name outside the nine listed, including null, maps to 뼠.
			/// </summary>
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

			/// <summary>
			/// The exact reverse of 빏 for the nine known types; any other control type, including
			/// 뼠, gives null.
			/// </summary>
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

			/// <summary>
			/// Matching is exact and case-sensitive; anything unrecognized, null included, gives
			/// Left.
			/// </summary>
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

			/// <summary>
			/// Same rules as the horizontal mapping, with Top as the fallback for unrecognized or
			/// null values.
			/// </summary>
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
