/*
 * Reads the drawing XML that describes a worksheet shape and copies its attributes and child
 * elements onto a ShapeImpl, its ObjRecord and its property set, and writes a shape's control
 * properties back out. Each nested reader class holds the current StyleElementReader and the
 * target shape; its ReadAttribute and ReadChild methods are passed as SimpleCallback delegates to
 * ForEachAttribute and ReadChildren, which call them once for each attribute or child. A shared
 * ShapeRegistry carries state between readers: a pending macro name, registered spid values and a
 * stack of group offsets. Unknown attributes go to CheckAttribute, and unknown children are
 * skipped with SkipIgnorable or SkipElement.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class ShapeFactory : IDrawingNode
{
	internal partial class ShapeImpl : IShape, IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource
	{
		internal partial class ShapeXmlCodec
		{
			/// <summary>
			/// Maps a vertical-alignment string to VAlign. Any value not listed, including "top",
			/// null or an empty string, falls to the default and yields VAlign.Top.
			/// </summary>
			internal static VAlign ParseVAlign(string value)
			{
				switch (value)
				{
					case "center":
						return VAlign.Center;
					case "bottom":
						return VAlign.Bottom;
					case "justify":
						return VAlign.Justify;
					case "distributed":
						return VAlign.Distributed;
					default:
						return VAlign.Top;
				}
			}

			/// <summary>
			/// Inverse of ParseVAlign: values without their own case are written as "top", so
			/// parsing the result gives Top again, e.g. "bottom" -&gt; Bottom -&gt; "bottom".
			/// </summary>
			internal static string FormatVAlign(VAlign value)
			{
				switch (value)
				{
					case VAlign.Center:
						return "center";
					case VAlign.Bottom:
						return "bottom";
					case VAlign.Justify:
						return "justify";
					case VAlign.Distributed:
						return "distributed";
					default:
						return "top";
				}
			}

			/// <summary>
			/// Builds an ObjPrReader aimed at the shape and its ObjRecord. Every attribute is
			/// visited before any child is read, so child handlers can rely on the state the
			/// attributes have set.
			/// </summary>
			internal static void ReadControlProperties(ShapeFactory.ShapeImpl shape, StyleElementReader element)
			{
				ObjectPrReader reader = new ObjectPrReader();
				reader.Element = element;
				reader.Shape = shape;
				// Target is taken from the shape after Shape is assigned, so it is whatever
				// ObjRecord the shape holds at this moment.
				reader.Target = reader.Shape._obj;
				reader.Element.ForEachAttribute(new SimpleCallback(reader.ReadAttribute));
				reader.Element.ReadChildren(new SimpleCallback(reader.ReadChild));
			}

			/// <summary>
			/// Writes a controlPr element from the shape's ObjRecord, with its flag attributes, an
			/// optional macro attribute and a nested anchor element.
			/// </summary>
			internal static void WriteControlProperties(ShapeFactory.ShapeImpl shape, ShapeType shapeType, XmlPartWriter writer)
			{
				// Read without a null check, so the shape must already own an ObjRecord.
				ObjRecord obj = shape._obj;
				writer.WriteStartElement("controlPr");
				writer.WriteFalseAttribute("locked", obj.IsLocked());
				writer.WriteFalseAttribute("defaultSize", false);
				writer.WriteFalseAttribute("print", obj.IsPrintable());
				writer.WriteFalseAttribute("autoFill", obj.IsAutoFill());
				writer.WriteFalseAttribute("autoLine", obj.IsAutoLine());
				writer.WriteFalseAttribute("autoPict", false);
				// The macro is an attribute, so it is written before the anchor child element is
				// opened.
				WriteMacro(shape, false, false, writer);
				WriteAnchor(shape, writer);
				writer.WriteEndElement();
			}

			/// <summary>
			/// Consumes the current element and everything inside it without changing the shape;
			/// the shape argument is not used.
			/// </summary>
			internal static void SkipElement(ShapeFactory.ShapeImpl shape, StyleElementReader element)
			{
				element.SkipElement();
			}

			/// <summary>
			/// Writes an anchor element whose two attributes come from the shape's client anchor;
			/// the cell-anchor content then goes inside it.
			/// </summary>
			internal static void WriteAnchor(ShapeFactory.ShapeImpl shape, XmlPartWriter writer)
			{
				ShapeFactory.ShapeImpl.ClientAnchor anchor = ShapeFactory.ShapeImpl.GetClientAnchor(shape);
				writer.WriteStartElement("anchor");
				writer.WriteTrueAttribute("moveWithCells", anchor.MovesWithCells());
				writer.WriteTrueAttribute("sizeWithCells", anchor.SizesWithCells());
				anchor.WriteCellAnchor(writer, false);
				writer.WriteEndElement();
			}

			/// <summary>
			/// Writes a macro attribute taken from the ObjRecord when one exists. When skipObject
			/// is set, the ObjRecord is null or it has no macro, an empty macro attribute is
			/// written only if writeEmpty is true; otherwise nothing is written.
			/// </summary>
			private static void WriteMacro(ShapeFactory.ShapeImpl shape, bool skipObject, bool writeEmpty, XmlPartWriter writer)
			{
				if (!skipObject && shape._obj != null)
				{
					string macro = shape._obj.GetChartMacro(writer);
					if (macro != null)
					{
						writer.WriteAttribute("macro", macro);
						// Returns at once so an empty macro attribute is never written in addition
						// to a real one.
						return;
					}
				}
				if (writeEmpty)
				{
					writer.WriteAttribute("macro", "");
				}
			}

			/// <summary>
			/// Reads a shape element: macro and fLocksText from its attributes, then its
			/// properties, style and text from its children.
			/// </summary>
			private sealed class ShapeBodyReader
			{
				public StyleElementReader Element;

				/// <summary>
				/// Filled from the fLocksText attribute. It is only stored here and not applied to
				/// the shape.
				/// </summary>
				public bool LocksText;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						case "macro":
						{
							// The macro is not stored on the shape yet. It is parked in the
							// registry as a pending name and applied when the cNvPr id attribute
							// creates the ObjRecord.
							this.Element.GetShapeRegistry().SetPendingName(((XmlPartReader)this.Element).GetValue());
							return;
						}
						case "fLocksText":
						{
							this.LocksText = ((XmlPartReader)this.Element).ReadBoolean();
							return;
						}
						case "textlink":
						case "fPublished":
						{
							this.Element.NoOp();
							return;
						}
						default:
						{
							((XmlPartReader)this.Element).CheckAttribute();
							return;
						}
					}
				}

				internal void ReadChild()
				{
					switch (this.Element.LocalName())
					{
						case "nvSpPr":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadNvSpPr(this.Shape, this.Element);
							return;
						}
						case "spPr":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadSpPr(this.Shape, this.Element);
							return;
						}
						case "style":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadStyle(this.Shape, this.Element);
							return;
						}
						case "txBody":
						{
							// EnsureText makes sure the shape has a text body before the txBody
							// content is read into it.
							this.Shape.EnsureText().ReadTextBody(this.Element);
							return;
						}
						default:
						{
							((XmlPartReader)this.Element).SkipIgnorable();
							return;
						}
					}
				}
			}

			/// <summary>
			/// Reads the non-visual properties of a shape: cNvPr for id, name and the other common
			/// attributes, and cNvSpPr for the shape-specific flags.
			/// </summary>
			private sealed class NvSpReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "cNvPr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvPr(this.Shape, this.Element);
						return;
					}
					if (name == "cNvSpPr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvSpPr(this.Shape, this.Element);
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Same as NvSpReader but for a group, where the second child is cNvGrpSpPr.
			/// </summary>
			private sealed class NvGrpSpReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "cNvPr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvPr(this.Shape, this.Element);
						return;
					}
					if (name == "cNvGrpSpPr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvGrpSpPr(this.Shape, this.Element);
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Reads the cNvPr element. Its id attribute also creates the shape's ObjRecord and
			/// client-data record, which later readers such as GeometryReader and PictureReader use
			/// without checking for null.
			/// </summary>
			private sealed class ShapeAnchorReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						case "descr":
						{
							// Property ids are written as the casts shown.
							this.Shape._properties.SetString((ShapeProperty.PropertyId)261, ((XmlPartReader)this.Element).GetValue());
							return;
						}
						case "hidden":
						{
							// A hidden value of false leaves visibility as it is, so only true
							// changes the shape.
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.Shape.SetVisible(false);
							return;
						}
						case "id":
						{
							this.Shape._shapeID = ((XmlPartReader)this.Element).ReadInt();
							// Each id attribute replaces any ObjRecord the shape already had with
							// a fresh rectangle record. Readers that refine the type, for example
							// to Picture or Chart, must run after this.
							this.Shape._obj = new ObjRecord(this.Shape, ObjRecord.ObjType.Rectangle, 0, (ObjRecord.ShapeFlags)24593);
							// Empty client-data record with no payload bytes.
							this.Shape._clientData = new DrawingRecords.RawRecord(0, DrawingRecords.RecordType.ClientData, new byte[0], 0);
							// Picks up the macro name that the enclosing element stored as
							// pending. A null or empty name leaves the new ObjRecord without a
							// macro.
							string text = this.Element.GetShapeRegistry().GetPendingName();
							if (text == null || text.Length <= 0)
							{
								return;
							}
							this.Shape._obj.SetMacro(text);
							return;
						}
						case "name":
						{
							this.Shape._properties.SetString((ShapeProperty.PropertyId)896, ((XmlPartReader)this.Element).GetValue());
							return;
						}
						case "title":
						{
							this.Element.NoOp();
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
				}

				/// <summary>
				/// Reads the children of cNvPr. Extension lists are processed, while hyperlink
				/// elements are consumed and discarded.
				/// </summary>
				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "extLst")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadExtensionList(this.Shape, this.Element);
						return;
					}
					switch (name)
					{
						case "hlinkClick":
						case "hlinkHover":
						{
							this.Element.SkipElement();
							return;
						}
					}
					((XmlPartReader)this.Element).SkipIgnorable();
				}
			}

			/// <summary>
			/// Reads one child of an extLst. Only ext elements whose uri attribute is recognized
			/// are read; all others are skipped whole.
			/// </summary>
			private sealed class ExtensionReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadExtension()
				{
					// A new uri reader is made per extension, so ExtKind never carries over from a
					// previous ext element.
					ShapeFactory.ShapeImpl.ShapeXmlCodec.ExtensionUriReader uriReader = new ShapeFactory.ShapeImpl.ShapeXmlCodec.ExtensionUriReader();
					uriReader.Parent = this;
					if (this.Element.LocalName() != "ext")
					{
						this.Element.SkipElement();
						return;
					}
					// Start means that no known uri has been seen. If ReadUri leaves it there, the
					// switch falls through and the element is skipped.
					uriReader.ExtKind = ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep.Start;
					this.Element.ForEachAttribute(new SimpleCallback(uriReader.ReadUri));
					switch (uriReader.ExtKind)
					{
						case ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep.Properties:
						{
							// Each recognized kind reads its children in the A14 namespace with
							// its own handler: compatExt for Properties, hiddenFill for Body and
							// hiddenLine for End.
							this.Element.ReadChildren(OpenXmlPackage.A14Namespace, new SimpleCallback(this.ReadCompatExt));
							return;
						}
						case ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep.Body:
						{
							this.Element.ReadChildren(OpenXmlPackage.A14Namespace, new SimpleCallback(this.ReadHiddenFill));
							return;
						}
						case ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep.End:
						{
							this.Element.ReadChildren(OpenXmlPackage.A14Namespace, new SimpleCallback(this.ReadHiddenLine));
							return;
						}
					}
					this.Element.SkipElement();
				}

				internal void ReadCompatExt()
				{
					if (this.Element.LocalName() != "compatExt")
					{
						this.Element.SkipElement();
						return;
					}
					// Only the attributes of compatExt are visited; its children are not read
					// here.
					this.Element.ForEachAttribute(new SimpleCallback(this.ReadSpid));
					return;
				}

				internal void ReadSpid()
				{
					if (this.Element.CurrentLocalName() != "spid")
					{
						this.Element.NoOp();
						return;
					}
					string value = ((XmlPartReader)this.Element).GetValue();
					// Records the shape under its spid string in the registry, so other parts of
					// the drawing can find this shape by that value.
					this.Element.GetShapeRegistry().RegisterShape(value, this.Shape);
					return;
				}

				internal void ReadHiddenFill()
				{
					if (this.Element.LocalName() != "hiddenFill")
					{
						this.Element.SkipElement();
						return;
					}
					// Both hidden loaders receive the shape's current type. The type should
					// therefore be settled before the extension list is read.
					this.Shape._properties.LoadHiddenFill(this.Element, this.Shape._type);
					return;
				}

				internal void ReadHiddenLine()
				{
					if (this.Element.LocalName() != "hiddenLine")
					{
						this.Element.SkipElement();
						return;
					}
					this.Shape._properties.LoadHiddenLine(this.Element, this.Shape._type);
					return;
				}
			}

			/// <summary>
			/// Sets ExtKind from the uri attribute of an ext element. It is used by ExtensionReader
			/// and reaches the element through Parent.
			/// </summary>
			private sealed class ExtensionUriReader
			{
				public ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep ExtKind;

				public ShapeFactory.ShapeImpl.ShapeXmlCodec.ExtensionReader Parent;

				internal void ReadUri()
				{
					if (this.Parent.Element.CurrentLocalName() != "uri")
					{
						this.Parent.Element.NoOp();
						return;
					}
					string text = ((XmlPartReader)this.Parent.Element).GetValue();
					// Checks three fixed GUID strings. The first gives Properties, the second Body
					// and the third End; any other value leaves ExtKind unchanged.
					if (!(text == "{63B3BB69-23CF-44E3-9099-C40C66FF867C}"))
					{
						if (!(text == "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}"))
						{
							if (!(text == "{91240B29-F687-4F45-9708-019B960494DF}"))
							{
								return;
							}
							this.ExtKind = ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep.End;
							return;
						}
					}
					else
					{
						this.ExtKind = ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep.Properties;
						return;
					}
					this.ExtKind = ShapeFactory.ShapeImpl.ShapeXmlCodec.ReaderStep.Body;
					return;
				}
			}

			/// <summary>
			/// Reads cNvSpPr. Its txBox attribute can turn the shape into a text box; its lock and
			/// extension children are skipped.
			/// </summary>
			private sealed class TextBoxShapeReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					if (this.Element.CurrentLocalName() != "txBox")
					{
						((XmlPartReader)this.Element).CheckAttribute();
						return;
					}
					// txBox="0" or false changes nothing, so the type is only ever switched to
					// TextBox and never away from it.
					if (!((XmlPartReader)this.Element).ReadBoolean())
					{
						return;
					}
					this.Shape._type = ShapeFactory.ShapeCode.TextBox;
					// The ObjRecord exists only if the cNvPr id attribute was read first. Without
					// it, only the shape code changes.
					if (this.Shape._obj != null)
					{
						this.Shape._obj.SetObjType(ObjRecord.ObjType.Text);
						return;
					}
				}

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "spLocks" || name == "extLst")
					{
						this.Element.SkipElement();
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Reads cNvGrpSpPr and discards its grpSpLocks and extLst children.
			/// </summary>
			private sealed class GrpLocksReader
			{
				public StyleElementReader Element;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "grpSpLocks" || name == "extLst")
					{
						this.Element.SkipElement();
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Reads spPr: transform, geometry, line and fill. HasFill and HasLine report to the
			/// caller whether the element gave a fill or a line.
			/// </summary>
			private sealed class ShapeDefaultsReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				public bool HasFill;

				public bool HasLine;

				internal void ReadAttribute()
				{
					if (this.Element.CurrentLocalName() != "bwMode")
					{
						((XmlPartReader)this.Element).CheckAttribute();
						return;
					}
					this.Element.NoOp();
				}

				internal void ReadChild()
				{
					switch (this.Element.LocalName())
					{
						case "xfrm":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadTransform(this.Shape, this.Element);
							return;
						}
						case "prstGeom":
						{
							// For the type cast from 75 and for text boxes the prstGeom element is
							// skipped entirely, so its preset and adjust values have no effect on
							// these types.
							if (this.Shape._type != (ShapeFactory.ShapeCode)75 && this.Shape._type != ShapeFactory.ShapeCode.TextBox)
							{
								ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadPresetGeometry(this.Shape, this.Element);
								return;
							}
							this.Element.SkipElement();
							return;
						}
						case "ln":
						{
							this.HasLine = true;
							// The line loader receives the shape type and 12700 as a fixed third
							// argument.
							this.Shape._properties.LoadLine(this.Element, this.Shape._type, 12700);
							return;
						}
						case "custGeom":
						{
							// Custom geometry is not read. The shape is flagged as unsupported and
							// the element is discarded.
							this.Shape.MarkUnsupported();
							this.Element.SkipElement();
							return;
						}
						case "extLst":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadExtensionList(this.Shape, this.Element);
							return;
						}
					}
					string name = this.Element.LocalName();
					// Exactly six fill elements count as a fill. Any other unmatched child is
					// skipped and leaves HasFill false.
					if (!(name == "pattFill") && !(name == "gradFill") && !(name == "blipFill") && !(name == "noFill") && !(name == "solidFill") && !(name == "grpFill"))
					{
						this.Element.SkipElement();
						return;
					}
					this.HasFill = true;
					this.Shape._properties.LoadFill(this.Element, this.Shape._type);
					return;
				}
			}

			/// <summary>
			/// Reads grpSpPr: only the transform and the fill children are read. Unlike
			/// ShapeDefaultsReader it does not track whether a fill was seen, and it skips extLst
			/// instead of reading it.
			/// </summary>
			private sealed class ClientAnchorReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					if (this.Element.CurrentLocalName() != "bwMode")
					{
						((XmlPartReader)this.Element).CheckAttribute();
						return;
					}
					this.Element.NoOp();
				}

				internal void ReadChild()
				{
					switch (this.Element.LocalName())
					{
						case "xfrm":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadTransform(this.Shape, this.Element);
							return;
						}
						case "extLst":
						{
							this.Element.SkipElement();
							return;
						}
					}
					string name = this.Element.LocalName();
					if (!(name == "pattFill") && !(name == "gradFill") && !(name == "blipFill") && !(name == "noFill") && !(name == "solidFill") && !(name == "grpFill"))
					{
						this.Element.SkipElement();
						return;
					}
					this.Shape._properties.LoadFill(this.Element, this.Shape._type);
					return;
				}
			}

			/// <summary>
			/// Reads the children of a group shape: its own non-visual and visual properties, plus
			/// each nested shape, which is passed to ReadChildShape.
			/// </summary>
			private sealed class GroupShapeReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					// Markup-compatibility content is read by visiting its Choice children only.
					// Fallback and any other element are skipped in ReadAlternateContent.
					if (name == "AlternateContent")
					{
						this.Element.ReadChildren(OpenXmlPackage.MarkupCompatibilityNamespace, new SimpleCallback(this.ReadAlternateContent));
						return;
					}
					switch (name)
					{
						case "nvGrpSpPr":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadNvGrpSpPr(this.Shape, this.Element);
							return;
						}
						case "grpSpPr":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadGrpSpPr(this.Shape, this.Element);
							return;
						}
						case "sp":
						case "grpSp":
						case "cxnSp":
						case "graphicFrame":
						case "pic":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadChildShape(this.Shape, this.Element);
							return;
						}
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}

				internal void ReadAlternateContent()
				{
					if (this.Element.LocalName() != "Choice")
					{
						this.Element.SkipElement();
						return;
					}
					// The shapes inside a Choice are read in the spreadsheet-drawing namespace,
					// and each one is handled as a child of this group.
					this.Element.ReadChildren(OpenXmlPackage.SpreadsheetDrawingNamespace, new SimpleCallback(this.ReadChoice));
					return;
				}

				internal void ReadChoice()
				{
					ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadChildShape(this.Shape, this.Element);
					return;
				}
			}

			/// <summary>
			/// Reads an xfrm element. Flip flags come from its attributes; offset and extent go
			/// through the registry's offset stack, so child coordinates are mapped into their
			/// parent group's space.
			/// </summary>
			private sealed class GenericShapeReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				/// <summary>
				/// Holds the offset stack that the off and ext children use; chOff and chExt reach
				/// it again through the element.
				/// </summary>
				public ShapeRegistry Registry;

				internal void ReadAttribute()
				{
					string text = this.Element.CurrentLocalName();
					if (text == "flipH")
					{
						this.Shape.IsHorizontalFlip = ((XmlPartReader)this.Element).ReadBoolean();
						return;
					}
					if (text == "flipV")
					{
						this.Shape.IsVerticalFlip = ((XmlPartReader)this.Element).ReadBoolean();
						return;
					}
					if (text == "rot")
					{
						// Rotation is accepted but not applied.
						this.Element.NoOp();
						return;
					}
					((XmlPartReader)this.Element).CheckAttribute();
					return;
				}

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "off")
					{
						// A top-level shape ignores off. Its position comes from its anchor, not
						// from the transform.
						if (!this.Shape.IsChild)
						{
							this.Element.SkipElement();
							return;
						}
						// A group has pushed its own offset onto the stack. That offset is popped
						// for a moment so PeekOffset returns the parent's, which converts this
						// group's position; it is then pushed back for the group's children.
						ShapeRegistry.ShapeOffset offset = this.Shape.IsGroup ? this.Registry.PopOffset() : null;
						ShapeRegistry.ShapeOffset savedOffset = offset;
						this.Registry.PeekOffset().ReadStart(this.Shape, this.Element);
						if (this.Shape.IsGroup)
						{
							this.Registry.PushOffset(savedOffset);
							return;
						}
						return;
					}
					else
					{
						if (name == "ext")
						{
							if (!this.Shape.IsChild)
							{
								this.Element.SkipElement();
								return;
							}
							ShapeRegistry.ShapeOffset offset2 = this.Shape.IsGroup ? this.Registry.PopOffset() : null;
							ShapeRegistry.ShapeOffset savedOffset2 = offset2;
							// Same pop, peek and push order as for off, with ReadEnd applied to
							// the extent.
							this.Registry.PeekOffset().ReadEnd(this.Shape, this.Element);
							if (this.Shape.IsGroup)
							{
								this.Registry.PushOffset(savedOffset2);
								return;
							}
							return;
						}
						else
						{
							if (name == "chOff")
							{
								// chOff and chExt set the child coordinate origin and extent on
								// the top offset, which is the current group's own entry.
								this.Element.GetShapeRegistry().PeekOffset().ReadOrigin(this.Element);
								return;
							}
							if (!(name == "chExt"))
							{
								this.Element.SkipElement();
								return;
							}
							this.Element.GetShapeRegistry().PeekOffset().ReadExtent(this.Element);
							return;
						}
					}
				}
			}

			/// <summary>
			/// Reads prstGeom. Its prst attribute sets the shape code and object type, and any
			/// adjust values mark the shape unsupported.
			/// </summary>
			private sealed class GeometryReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					if (this.Element.CurrentLocalName() != "prst")
					{
						((XmlPartReader)this.Element).CheckAttribute();
						return;
					}
					// The raw attribute value is read from the underlying reader instead of
					// through GetValue.
					string value = this.Element.GetReader().Value;
					ShapeFactory.ShapeCode shapeType;
					ObjRecord.ObjType objType;
					ShapeFactory.ShapeImpl.ShapeXmlCodec.ResolvePresetGeometry(this.Shape, value, out shapeType, out objType);
					this.Shape._type = shapeType;
					// Needs the ObjRecord created by the cNvPr id attribute; this line has no null
					// check.
					this.Shape._obj.SetObjType(objType);
					// The type's default properties are applied only when no shape name is being read.
					if (this.Element.GetShapeRegistry().HasCurrentName())
					{
						return;
					}
					// The true argument goes unchanged to ApplyDefaultProperties, which is reached
					// only when the registry has no current name.
					this.Shape.ApplyDefaultProperties(true);
				}

				internal void ReadChild()
				{
					if (this.Element.LocalName() != "avLst")
					{
						((XmlPartReader)this.Element).SkipIgnorable();
						return;
					}
					this.Element.ReadChildren(new SimpleCallback(this.ReadAdjustValue));
					return;
				}

				/// <summary>
				/// Each adjust value, gd, marks the shape unsupported and is then skipped. An empty
				/// avLst leaves the shape supported.
				/// </summary>
				internal void ReadAdjustValue()
				{
					this.Shape.MarkUnsupported();
					this.Element.SkipElement();
					return;
				}
			}

			/// <summary>
			/// Reads a graphicFrame. Its attributes give the published flag and a pending macro;
			/// its children give non-visual properties, the transform and the graphic.
			/// </summary>
			private sealed class GraphicFrameReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						case "fPublished":
						{
							this.Shape._published = ((XmlPartReader)this.Element).ReadBoolean();
							return;
						}
						case "macro":
						{
							this.Element.GetShapeRegistry().SetPendingName(((XmlPartReader)this.Element).GetValue());
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
				}

				internal void ReadChild()
				{
					// Children are sorted by namespace first. Spreadsheet-drawing and
					// chart-drawing elements go by local name; in the main drawing namespace only
					// graphic is allowed; elements in other namespaces cause no action here.
					if (!((XmlPartReader)this.Element).IsInNamespace(OpenXmlPackage.SpreadsheetDrawingNamespace) && !((XmlPartReader)this.Element).IsInNamespace(OpenXmlPackage.ChartDrawingNamespace))
					{
						if (((XmlPartReader)this.Element).IsInNamespace(OpenXmlPackage.DrawingNamespace))
						{
							string name = this.Element.LocalName();
							if (name == "graphic")
							{
								ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadGraphic(this.Shape, this.Element);
								return;
							}
							// Any drawing-namespace child other than graphic is treated as corrupt
							// input.
							this.Element.ThrowCorrupt();
						}
						return;
					}
					string name2 = this.Element.LocalName();
					if (name2 == "nvGraphicFramePr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadNvGraphicFramePr(this.Shape, this.Element);
						return;
					}
					if (name2 == "xfrm")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadTransform(this.Shape, this.Element);
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Reads a pic element: its non-visual properties, image reference, shape properties
			/// and style.
			/// </summary>
			private sealed class PictureReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						// fPublished is accepted on pictures but, unlike on graphic frames, not
						// stored.
						case "fPublished":
						{
							return;
						}
						case "macro":
						{
							this.Element.GetShapeRegistry().SetPendingName(((XmlPartReader)this.Element).GetValue());
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
				}

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					switch (name)
					{
						case "nvPicPr":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadNvPicPr(this.Shape, this.Element);
							// Set after ReadNvPicPr because the cNvPr id attribute read there
							// creates the ObjRecord as a rectangle; this overrides that type.
							this.Shape._obj.SetObjType(ObjRecord.ObjType.Picture);
							return;
						}
						case "blipFill":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadBlipFill(this.Shape, this.Element);
							return;
						}
						case "spPr":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadSpPr(this.Shape, this.Element);
							return;
						}
						case "style":
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadStyle(this.Shape, this.Element);
							return;
						}
						default:
						{
							((XmlPartReader)this.Element).SkipIgnorable();
							return;
						}
					}
				}
			}

			/// <summary>
			/// Reads blipFill. The blip element's attributes load the image, and srcRect gives the
			/// crop edges; other children are skipped.
			/// </summary>
			private sealed class BlipFillReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						case "dpi":
						{
							this.Element.NoOp();
							return;
						}
						case "rotWithShape":
						{
							this.Element.NoOp();
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
				}

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (!(name == "blip"))
					{
						if (name == "srcRect")
						{
							this.Element.ForEachAttribute(new SimpleCallback(this.ReadSourceRectAttribute));
							return;
						}
					}
					else
					{
						this.Element.ForEachAttribute(new SimpleCallback(this.ReadBlipAttribute));
						// Only the blip's attributes matter. Its children, such as effects or
						// extensions, are skipped whole.
						this.Element.SkipElement();
						return;
					}
					this.Element.SkipElement();
				}

				internal void ReadBlipAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						case "embed":
						{
							// embed holds a relationship id. It is resolved to a part URI, and the
							// picture is loaded from the package with 0 as the third argument.
							Uri path = this.Element.GetRelatedUri(((XmlPartReader)this.Element).GetValue());
							ShapeFactory.ShapeImpl.LoadPicture(this.Shape, this.Element.GetPackage(), 0, path);
							return;
						}
						case "link":
						{
							// Externally linked images are not loaded; the shape is only flagged
							// as unsupported.
							this.Shape.MarkUnsupported();
							return;
						}
						case "cstate":
						{
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
				}

				/// <summary>
				/// Maps the four srcRect edges, t, l, b and r, to four shape properties. Each value
				/// goes through ReadPercentage and is stored as a double; an edge that is absent is
				/// not set.
				/// </summary>
				internal void ReadSourceRectAttribute()
				{
					string name = this.Element.CurrentLocalName();
					switch (name)
					{
						case "b":
						{
							this.Shape._properties.SetDouble((ShapeProperty.PropertyId)257, (double)this.Element.ReadPercentage());
							return;
						}
						case "l":
						{
							this.Shape._properties.SetDouble((ShapeProperty.PropertyId)258, (double)this.Element.ReadPercentage());
							return;
						}
						case "r":
						{
							this.Shape._properties.SetDouble((ShapeProperty.PropertyId)259, (double)this.Element.ReadPercentage());
							return;
						}
						case "t":
						{
							this.Shape._properties.SetDouble((ShapeProperty.PropertyId)256, (double)this.Element.ReadPercentage());
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
				}
			}

			/// <summary>
			/// Reads nvPicPr: cNvPicPr for the picture locks and cNvPr for id and name, which are
			/// handled the same way as for other shapes.
			/// </summary>
			private sealed class PicCNvReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "cNvPicPr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvPicPr(this.Shape, this.Element);
						return;
					}
					if (name == "cNvPr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvPr(this.Shape, this.Element);
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Reads cNvPicPr. The picLocks child is read with the picture flag set;
			/// preferRelativeResize and extLst are ignored.
			/// </summary>
			private sealed class PicLocksReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadAttribute()
				{
					if (this.Element.CurrentLocalName() != "preferRelativeResize")
					{
						((XmlPartReader)this.Element).CheckAttribute();
						return;
					}
					this.Element.NoOp();
				}

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (!(name == "extLst"))
					{
						if (name == "picLocks")
						{
							ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadLocks(this.Shape, this.Element, true);
							return;
						}
						((XmlPartReader)this.Element).SkipIgnorable();
						return;
					}
					this.Element.SkipElement();
					return;
				}
			}

			/// <summary>
			/// Collects lock attributes into two bit sets. LockFlags and ObjectFlags only gain
			/// bits, so a value of false or an absent attribute leaves them unchanged, and
			/// repeating a true value changes nothing.
			/// </summary>
			private sealed class LockFlagsApplier
			{
				public StyleElementReader Element;

				public uint LockFlags;

				public uint ObjectFlags;

				/// <summary>
				/// Set by the caller; it decides whether noCrop is valid on this element.
				/// </summary>
				public bool IsPicture;

				internal void ReadAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						case "noAdjustHandles":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							// Each true attribute ORs its own fixed mask. The values are used
							// exactly as written.
							this.LockFlags = (this.LockFlags | 131074u);
							return;
						}
						case "noChangeArrowheads":
						{
							this.Element.NoOp();
							return;
						}
						case "noChangeAspect":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.LockFlags = (this.LockFlags | 8388736u);
							return;
						}
						case "noChangeShapeType":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							// noChangeShapeType is the only attribute here that goes into
							// ObjectFlags instead of LockFlags.
							this.ObjectFlags = (this.ObjectFlags | 524296u);
							return;
						}
						case "noCrop":
						{
							// noCrop on anything but a picture is reported as corrupt before its
							// value is read, even when the value is false.
							if (!this.IsPicture)
							{
								this.Element.ThrowCorrupt();
							}
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.LockFlags = (this.LockFlags | 1048592u);
							return;
						}
						case "noEditPoints":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.LockFlags = (this.LockFlags | 524296u);
							return;
						}
						case "noGrp":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.LockFlags = (this.LockFlags | 65537u);
							return;
						}
						case "noMove":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.LockFlags = (this.LockFlags | 4194368u);
							return;
						}
						case "noResize":
						{
							// noResize is accepted and ignored, so it sets no bit.
							return;
						}
						case "noRot":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.LockFlags = (this.LockFlags | 16777472u);
							return;
						}
						case "noSelect":
						{
							if (!((XmlPartReader)this.Element).ReadBoolean())
							{
								return;
							}
							this.LockFlags = (this.LockFlags | 2097184u);
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
				}
			}

			/// <summary>
			/// Reads nvGraphicFramePr: cNvPr for id and name, and cNvGraphicFramePr for the
			/// frame-specific properties.
			/// </summary>
			private sealed class GraphicFrameAttributeReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "cNvPr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvPr(this.Shape, this.Element);
						return;
					}
					if (name == "cNvGraphicFramePr")
					{
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadCNvGraphicFramePr(this.Shape, this.Element);
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Reads cNvGraphicFramePr and discards both its graphicFrameLocks and extLst children.
			/// </summary>
			private sealed class GraphicFrameLocksReader
			{
				public StyleElementReader Element;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (!(name == "extLst"))
					{
						if (name == "graphicFrameLocks")
						{
							this.Element.SkipElement();
							return;
						}
						((XmlPartReader)this.Element).SkipIgnorable();
						return;
					}
					this.Element.SkipElement();
					return;
				}
			}

			/// <summary>
			/// Reads a graphic element. Only a graphicData element whose uri names the chart or
			/// chartex namespace is opened; any other graphicData is skipped.
			/// </summary>
			private sealed class ChartReferenceReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				internal void ReadChild()
				{
					if (this.Element.LocalName() != "graphicData")
					{
						return;
					}
					ShapeFactory.ShapeImpl.ShapeXmlCodec.ChartReferenceReader2 chartReader = new ShapeFactory.ShapeImpl.ShapeXmlCodec.ChartReferenceReader2();
					chartReader.Parent = this;
					string attribute = this.Element.GetReader().GetAttribute("uri");
					// The uri attribute must equal the namespace string exactly. IsChartUri
					// records which of the two matched, and the chart reader later uses it.
					chartReader.IsChartUri = (attribute == OpenXmlPackage.ChartNamespace);
					bool flag = attribute == OpenXmlPackage.ChartExNamespace;
					if (chartReader.IsChartUri || flag)
					{
						// The matched namespace is also the namespace in which the chart element
						// is looked for.
						string message = chartReader.IsChartUri ? OpenXmlPackage.ChartNamespace : OpenXmlPackage.ChartExNamespace;
						this.Element.ReadChildren(message, new SimpleCallback(chartReader.ReadChart));
						return;
					}
					this.Element.SkipElement();
					return;
				}
			}

			/// <summary>
			/// Reads the chart reference inside graphicData and builds the chart object from the
			/// related chart part.
			/// </summary>
			private sealed class ChartReferenceReader2
			{
				public bool IsChartUri;

				public ShapeFactory.ShapeImpl.ShapeXmlCodec.ChartReferenceReader Parent;

				internal void ReadChart()
				{
					if (this.Parent.Element.LocalName() != "chart")
					{
						return;
					}
					// Only the chart element's attributes are read; its id attribute is the
					// relationship to the chart part.
					this.Parent.Element.ForEachAttribute(new SimpleCallback(this.ReadChartId));
					return;
				}

				internal void ReadChartId()
				{
					if (this.Parent.Element.CurrentLocalName() != "id")
					{
						((XmlPartReader)this.Parent.Element).CheckAttribute();
						return;
					}
					string id = ((XmlPartReader)this.Parent.Element).GetValue();
					// Opens a reader on the related part. The using block disposes it even if
					// creating or reading the chart throws.
					StyleElementReader chartElement = this.Parent.Element.OpenRelatedReader(id);
					using (chartElement)
					{
						this.Parent.Shape._type = ShapeFactory.ShapeCode.HostControl;
						// The ObjRecord created by the cNvPr id attribute is retyped as a chart.
						this.Parent.Shape._obj.SetObjType(ObjRecord.ObjType.Chart);
						this.Parent.Shape._chart = new ChartImpl(this.Parent.Shape.Worksheet, this.Parent.Shape);
						this.Parent.Shape.ApplyDefaultProperties(true);
						// Both namespaces create a ChartImpl and apply defaults, but only the
						// classic chart namespace has its XML parsed into it. A chartex reference
						// leaves the new chart unread.
						if (this.IsChartUri)
						{
							this.Parent.Shape._chart.ReadXml(chartElement);
						}
					}
				}
			}

			/// <summary>
			/// Holds the shape so that writing its control properties can be passed around as a
			/// single method.
			/// </summary>
			private sealed class ControlWriter
			{
				public ShapeFactory.ShapeImpl Shape;

				internal void Write(XmlPartWriter writer)
				{
					ShapeFactory.ShapeImpl.ShapeXmlCodec.WriteControlProperties(this.Shape, writer);
					return;
				}
			}

			/// <summary>
			/// Reads a form control's properties into the shape's ObjRecord, its control and list
			/// records, and its text body. List, Control and Obj must be set before ReadAttribute
			/// runs, because the handlers use them without null checks.
			/// </summary>
			private sealed class FormControlPropertiesReader
			{
				public StyleElementReader Element;

				public ShapeFactory.ShapeImpl Shape;

				/// <summary>
				/// Filled by a separate attribute pass in ReadObjectType, so the type is known
				/// before the other attributes are applied.
				/// </summary>
				public ObjRecord.ObjType ObjectType;

				/// <summary>
				/// Holds either the parsed checked state or the zero-based selection index. If an
				/// element has both, the one read last is kept.
				/// </summary>
				public double Value;

				public ObjRecord.ControlRecord.ListRecord List;

				public ObjRecord.ControlRecord Control;

				public ObjRecord Obj;

				/// <summary>
				/// First pass over the attributes: it only picks up objectType and ignores every
				/// other attribute without checking it.
				/// </summary>
				internal void ReadObjectType()
				{
					if (this.Element.CurrentLocalName() == "objectType")
					{
						this.ObjectType = ShapeFactory.ShapeImpl.ShapeXmlCodec.ParseObjectType(((XmlPartReader)this.Element).GetValue());
						return;
					}
					return;
				}

				internal void ReadAttribute()
				{
					switch (this.Element.CurrentLocalName())
					{
						case "checked":
						{
							this.Value = ObjRecord.ParseCheckedState(((XmlPartReader)this.Element).GetValue());
							return;
						}
						case "colored":
						{
							this.Element.NoOp();
							return;
						}
						case "dropLines":
						{
							this.List.SetDropLines((int)((XmlPartReader)this.Element).ReadUInt());
							return;
						}
						case "dx":
						{
							this.Control.SetDx(((XmlPartReader)this.Element).ReadUInt());
							return;
						}
						case "editVal":
						case "fmlaGroup":
						{
							this.Element.NoOp();
							return;
						}
						case "firstButton":
						{
							this.Obj.SetFirstButton(((XmlPartReader)this.Element).ReadBoolean());
							return;
						}
						case "fmlaLink":
						{
							this.Obj.SetLinkedCellFormula(((XmlPartReader)this.Element).GetValue(), false, true);
							return;
						}
						case "fmlaRange":
						{
							this.Obj.SetListFillRange(((XmlPartReader)this.Element).GetValue(), true);
							return;
						}
						case "fmlaTxbx":
						case "dropStyle":
						case "justLastX":
						case "multiLine":
						case "multiSel":
						case "verticalBar":
						case "widthMin":
						{
							this.Element.NoOp();
							return;
						}
						case "horiz":
						{
							this.Control.SetHorizontal(((XmlPartReader)this.Element).ReadBoolean());
							return;
						}
						case "inc":
						{
							this.Control.SetIncrement((double)((XmlPartReader)this.Element).ReadUInt());
							return;
						}
						case "lockText":
						{
							this.Shape.EnsureText().LockText = ((XmlPartReader)this.Element).ReadBoolean();
							return;
						}
						case "max":
						{
							this.Control.WriteMax((double)((XmlPartReader)this.Element).ReadUInt());
							return;
						}
						case "min":
						{
							this.Control.WriteMin((double)((XmlPartReader)this.Element).ReadUInt());
							return;
						}
						case "noThreeD":
						{
							this.Obj.SetNoThreeD(((XmlPartReader)this.Element).ReadBoolean());
							return;
						}
						case "noThreeD2":
						{
							this.List.SetNoThreeD(((XmlPartReader)this.Element).ReadBoolean());
							return;
						}
						// Already read by ReadObjectType, so the main pass just skips it.
						case "objectType":
						{
							this.Element.NoOp();
							return;
						}
						case "page":
						{
							this.Control.SetPage((double)((XmlPartReader)this.Element).ReadUInt());
							return;
						}
						case "passwordEdit":
						{
							this.Element.NoOp();
							return;
						}
						case "sel":
						{
							// sel is one-based in the XML and stored zero-based, e.g. sel="3"
							// gives Value 2.0.
							this.Value = (double)(((XmlPartReader)this.Element).ReadUInt() - 1u);
							return;
						}
						case "seltype":
						{
							// The seltype string is parsed into a selection mode for the list
							// record.
							this.List.SetSelectionMode(ObjRecord.ControlRecord.ListRecord.ParseSelectionMode(((XmlPartReader)this.Element).GetValue()));
							return;
						}
						case "textHAlign":
						{
							// The text alignment attributes create the text body if needed and
							// write straight into it.
							this.Shape.EnsureText().HorizontalAlignment = ShapeFactory.ShapeImpl.ShapeXmlCodec.ParseHorizontalAlignment(((XmlPartReader)this.Element).GetValue());
							return;
						}
						case "textVAlign":
						{
							this.Shape.EnsureText().VerticalAlignment = ShapeFactory.ShapeImpl.ShapeXmlCodec.ParseVAlign(((XmlPartReader)this.Element).GetValue());
							return;
						}
						case "val":
						{
							this.Control.WriteCurrent((double)((XmlPartReader)this.Element).ReadUInt());
							return;
						}
						case "xmlns":
						{
							this.Element.NoOp();
							return;
						}
					}
					((XmlPartReader)this.Element).CheckAttribute();
					return;
				}

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "itemLst")
					{
						// List items are added to the same list record that the dropLines, seltype
						// and noThreeD2 attributes update.
						ShapeFactory.ShapeImpl.ShapeXmlCodec.ReadListItems(this.List, this.Element);
						return;
					}
					if (name == "extLst")
					{
						this.Element.SkipElement();
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}
			}

			/// <summary>
			/// Reads an itemLst. Each item's val attribute is appended to the list in document
			/// order.
			/// </summary>
			private sealed class FormControlStateReader
			{
				public StyleElementReader Element;

				public ObjRecord.ControlRecord.ListRecord Items;

				internal void ReadChild()
				{
					string name = this.Element.LocalName();
					if (name == "item")
					{
						this.Element.ForEachAttribute(new SimpleCallback(this.ReadItemValue));
						return;
					}
					if (name == "extLst")
					{
						this.Element.SkipElement();
						return;
					}
					((XmlPartReader)this.Element).SkipIgnorable();
					return;
				}

				internal void ReadItemValue()
				{
					if (this.Element.CurrentLocalName() != "val")
					{
						this.Element.NoOp();
						return;
					}
					string value = ((XmlPartReader)this.Element).GetValue();
					// Each val is added as it is read, so duplicate values give duplicate entries;
					// an item with no val adds nothing.
					this.Items.AddItem(value);
					return;
				}
			}

			private sealed partial class ShapeChildReader
			{
				/// <summary>
				/// The element being read; each callback of this reader works on its current node.
				/// </summary>
				public StyleElementReader Element;

				/// <summary>
				/// The shape that owns the child shapes being read.
				/// </summary>
				public ShapeFactory.ShapeImpl Owner;
			}
		}
	}
}
