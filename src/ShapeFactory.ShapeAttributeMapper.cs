/*
 * Converts spreadsheet shapes between XML markup and in-memory shape objects. Small reader classes
 * route the attributes and child elements of connector and object-property markup to the shape
 * codec or to ObjRecord setters. ShapeAttributeMapper reads VML shape attributes, child elements
 * and client data into a shape's property list, text body and record, using per-element parser
 * objects driven by ForEachAttribute or ReadChildren callbacks. Writing starts at WriteShape,
 * which walks the group tree. The first time a shape code's template id is missing from the
 * document registry, WriteShape emits a shared shapetype for it. It then writes each shape's
 * attributes, child elements and client data in a fixed order.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class ShapeFactory : IDrawingNode {
  internal partial class ShapeImpl : IShape, IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource {
    internal partial class ShapeXmlCodec {
      private sealed partial class ShapeChildReader
      {
        /// <summary>
        /// Handles one attribute of the current element. A macro value is stored as the pending
        /// name on the shape registry, fPublished is consumed with no effect, and any other name
        /// goes to CheckAttribute.
        /// </summary>
        internal void ReadAttribute()
        {
          switch (Element.CurrentLocalName())
          {
            case "macro":
              // The macro value is not applied to Owner here; it is stored on the registry
              // returned by GetShapeRegistry.
              this.Element.GetShapeRegistry().SetPendingName(((XmlPartReader) this.Element).GetValue());
              break;
            case "fPublished":
              ((XmlPartReader) this.Element).NoOp();
              break;
            default:
              ((XmlPartReader) this.Element).CheckAttribute();
              break;
          }
        }

        /// <summary>
        /// Routes each child element to the codec reader for its local name. The connector
        /// non-visual properties, shape properties and style are all applied to Owner, and any
        /// other child is passed over with SkipIgnorable.
        /// </summary>
        internal void ReadChild()
        {
          switch (this.Element.LocalName())
          {
            case "nvCxnSpPr":
              ShapeImpl.ShapeXmlCodec.ReadConnectorNonVisual(this.Owner, this.Element);
              break;
            case "spPr":
              ShapeImpl.ShapeXmlCodec.ReadSpPr(this.Owner, this.Element);
              break;
            case "style":
              ShapeImpl.ShapeXmlCodec.ReadStyle(this.Owner, this.Element);
              break;
            default:
              ((XmlPartReader) this.Element).SkipIgnorable();
              break;
          }
        }
      }

      /// <summary>
      /// Reads object-property markup into an ObjRecord. Five attributes set record flags or the
      /// macro, a fixed set of other attributes is consumed and dropped, and child elements are
      /// skipped.
      /// </summary>
      private sealed class ObjectPrReader
      {
        /// <summary>
        /// Element must be positioned on the object-property element before ReadAttribute or
        /// ReadChild runs. Target receives the parsed values, and Shape is used only when skipping
        /// the anchor child.
        /// </summary>
        public StyleElementReader Element;
        public ObjRecord Target;
        public ShapeImpl Shape;

        /// <summary>
        /// Boolean attributes are parsed with ReadBoolean and stored on Target as soon as they are
        /// met; macro is stored as its raw string value.
        /// </summary>
        internal void ReadAttribute()
        {
          switch (this.Element.CurrentLocalName())
          {
            case "locked":
              this.Target.SetLocked(((XmlPartReader) this.Element).ReadBoolean());
              break;
            case "print":
              this.Target.SetPrintable(((XmlPartReader) this.Element).ReadBoolean());
              break;
            case "autoFill":
              this.Target.SetAutoFill(((XmlPartReader) this.Element).ReadBoolean());
              break;
            case "autoLine":
              this.Target.SetAutoLine(((XmlPartReader) this.Element).ReadBoolean());
              break;
            case "macro":
              this.Target.SetMacro(((XmlPartReader) this.Element).GetValue());
              break;
            // Each name tested below is accepted but discarded through NoOp. A name that matches
            // neither these tests nor the cases above falls through to CheckAttribute at the end.
            default:
              if (this.Element.CurrentLocalName() == "disabled")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "uiObject")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "autoPict")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "defaultSize")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "recalcAlways")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "altText")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "linkedCell")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "listFillRange")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "cf")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              if (this.Element.CurrentLocalName() == "id")
              {
                ((XmlPartReader) this.Element).NoOp();
                break;
              }
              ((XmlPartReader) this.Element).CheckAttribute();
              break;
          }
        }

        internal void ReadChild()
        {
          // The anchor is skipped as well (V0 too): the shape's position comes from its legacy
          // drawing.
          if (this.Element.LocalName() == "anchor")
          {
            ShapeImpl.ShapeXmlCodec.SkipElement(this.Shape, this.Element);
          }
          else
          {
            ((XmlPartReader) this.Element).SkipIgnorable();
          }
        }
      }

      /// <summary>
      /// Reads the non-visual connector properties. The drawing-object properties and the connector
      /// locks are each handed to the codec together with Shape, and other children are skipped.
      /// </summary>
      private sealed class NvCxnSpPrReader
      {
        public StyleElementReader Element;
        public ShapeImpl Shape;

        internal void ReadChild()
        {
          switch (this.Element.LocalName())
          {
            case "cNvPr":
              ShapeImpl.ShapeXmlCodec.ReadCNvPr(this.Shape, this.Element);
              break;
            case "cNvCxnSpPr":
              ShapeImpl.ShapeXmlCodec.ReadConnectorLocks(this.Shape, this.Element);
              break;
            default:
              ((XmlPartReader) this.Element).SkipIgnorable();
              break;
          }
        }
      }

      /// <summary>
      /// Consumes connector-property children without storing anything. The locks, start
      /// connection, end connection and extension list are skipped whole with SkipElement, while
      /// any other child goes through SkipIgnorable.
      /// </summary>
      private sealed class CxnSpPrReader
      {
        public StyleElementReader Element;

        internal void ReadChild()
        {
          string a = this.Element.LocalName();
          if (a == "cxnSpLocks" || a == "stCxn" || a == "endCxn" || a == "extLst")
          {
            ((XmlPartReader) this.Element).SkipElement();
          }
          else
          {
            ((XmlPartReader) this.Element).SkipIgnorable();
          }
        }
      }

      private enum ReaderStep
      {
        Start,
        Properties,
        Body,
        End,
      }
    }

    internal partial class ShapeAttributeMapper
    {
      /// <summary>
      /// Reads the x:ClientData element of a VML shape. A ClientDataParser is loaded with the
      /// shape's record, text, note, anchor and client type, a few record flags are reset, and the
      /// children are fed to parser.ReadElement. Afterwards the note position, the anchor placement
      /// and the recorded state are checked and applied.
      /// </summary>
      internal static void ReadClientData(ShapeImpl shape, DrawingPartReader reader)
      {
        ClientDataParser parser = new ClientDataParser();
        parser.Reader = reader;
        parser.Shape = shape;
        parser.Record = parser.Shape._obj;
        parser.Text = parser.Shape._text;
        parser.Note = parser.Text as Comment;
        parser.Anchor = parser.Shape._clientAnchor;
        parser.Mode = parser.Shape.ClientType;
        // These flags are reset before the children are read. The record's 3-D flag is always
        // cleared, while a scroll-bar sub-record's horizontal flag and a list-box sub-record's 3-D
        // flag are cleared only when that sub-record exists.
        parser.Record.SetNoThreeD(false);
        parser.Control = parser.Record.FindRecord(ObjRecord.RecordKind.ScrollBar);
        if (parser.Control != null)
          parser.Control.SetHorizontal(false);
        parser.List = parser.Record.FindRecord(ObjRecord.RecordKind.ListBoxData) as ObjRecord.ControlRecord.ListRecord;
        if (parser.List != null)
          parser.List.SetNoThreeD(false);
        // HasRow, HasColumn and State are set to false, false and -1 here and are read back once
        // the children have been parsed.
        parser.HasRow = false;
        parser.HasColumn = false;
        parser.State = -1;
        parser.Reader.ReadChildren(DrawingPartReader.ExcelNamespaceUri, new SimpleCallback(parser.ReadElement));
        // A note whose row or column was not set while parsing the client data marks the shape
        // unsupported; the two flags start false just above.
        if (parser.Note != null && (!parser.HasRow || !parser.HasColumn))
          parser.Shape.MarkUnsupported();
        // A client anchor whose placement is DontMove is switched to placement value 3 before
        // Normalize runs; any other placement is kept as read.
        if (parser.Anchor != null)
        {
          if (parser.Anchor.GetPlacementFlags() == ShapeImpl.AnchorPlacement.DontMove)
            parser.Anchor.SetPlacementFlags((ShapeImpl.AnchorPlacement) 3);
          parser.Anchor.Normalize();
        }
        // A State still at -1 after parsing leaves the record's value untouched. Any other state
        // is stored on the record as a double, so a state of 1 becomes 1.0.
        if (parser.State == -1)
          return;
        parser.Record.SetValue((double) parser.State, false);
      }

      /// <summary>
      /// Writes the x:ClientData element in a fixed order: object type name, move and size flags,
      /// the anchor for top-level shapes, record flags and macro, then text settings for shapes
      /// with control text, and cell position and visibility for notes. The record's own VML client
      /// data comes last, before the element is closed.
      /// </summary>
      internal static void WriteClientData(ShapeImpl shape, VmlShapeWriter writer)
      {
        ObjRecord obj = shape._obj;
        ObjRecord.ObjType objType = obj.GetObjType();
        ShapeImpl.ClientAnchor anchor = ShapeImpl.GetClientAnchor(shape);
        string objectType = ShapeImpl.ShapeAttributeMapper.GetObjectTypeName(objType);
        writer.WriteStartElement("x", "ClientData");
        writer.WriteAttribute("ObjectType", objectType);
        writer.WriteFalseElement("x", "MoveWithCells", anchor.MovesWithCells(), false);
        writer.WriteFalseElement("x", "SizeWithCells", anchor.SizesWithCells(), false);
        // Child shapes of a group write no anchor of their own; only a shape that is not a child
        // emits its anchor here.
        if (!shape.IsChild)
          anchor.WriteVmlAnchor(writer);
        writer.WriteFalseElement("x", "Locked", obj.IsLocked(), true);
        writer.WriteFalseElement("x", "PrintObject", obj.IsPrintable(), true);
        writer.WriteFalseElement("x", "AutoFill", obj.IsAutoFill(), true);
        writer.WriteFalseElement("x", "AutoLine", obj.IsAutoLine(), true);
        // FmlaMacro is written only when the record yields a macro string for this writer; a null
        // result leaves the element out.
        string macro = obj.GetChartMacro((XmlPartWriter) writer);
        if (macro != null)
          writer.WriteTextElement("x", "FmlaMacro", macro);
        if (ShapeImpl.HasControlText(shape))
        {
          TextBody text = shape._text;
          // TextHAlign is left out when the text is left aligned, and TextVAlign when the vertical
          // alignment is zero. Only other values reach the formatting helpers.
          if (text.HorizontalAlignment != HAlign.Left)
            writer.WriteTextElement("x", "TextHAlign", ShapeImpl.ShapeAttributeMapper.FormatHorizontalAlignment(text.HorizontalAlignment));
          if ((int) text.VerticalAlignment != 0)
            writer.WriteTextElement("x", "TextVAlign", ShapeImpl.ShapeAttributeMapper.FormatVerticalAlignment(text.VerticalAlignment));
          writer.WriteFalseElement("x", "LockText", text.LockText, true);
          // Row, Column and Visible are written only when the text body is a Comment; other
          // control text gets only the alignment and LockText elements.
          Comment note = text as Comment;
          if (note != null)
          {
            ((XmlPartWriter) writer).WriteIntTextElement("x", "Row", note.Row);
            ((XmlPartWriter) writer).WriteIntTextElement("x", "Column", note.Column);
            writer.WriteTrueElement("x", "Visible", note.Visible, false);
          }
        }
        // The record writes its own type-specific client data after every shared element above,
        // and the ClientData element is then closed.
        obj.WriteVmlClientData(writer);
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Applies one VML shape attribute to the shape. Alt text, colors, fill and stroke switches,
      /// inset mode and stroke weight go into the property list, the group coordinate space goes to
      /// the registry's current offset, and style is parsed as position data. Every other name,
      /// tested below or not, is consumed with NoOp.
      /// </summary>
      internal static void ReadShapeAttribute(ShapeImpl shape, DrawingPartReader reader)
      {
        ShapeRegistry registry = reader.GetShapeRegistry();
        ShapeProperty.ShapePropertyList properties = shape._properties;
        string name = reader.CurrentLocalName();
        switch (name)
        {
          case "alt":
            properties.SetString((ShapeProperty.PropertyId) 897, reader.GetValue());
            break;
          case "coordorigin":
            double originX;
            double originY;
            // The origin is kept only for group shapes whose value parses as a pair; otherwise the
            // attribute is dropped. The pair is stored on the offset returned by PeekOffset.
            if (!shape.IsGroup || !reader.TryParsePair(reader.GetValue(), out originX, out originY))
              break;
            registry.PeekOffset().SetOrigin(originX, originY);
            break;
          case "coordsize":
            double sizeX;
            double sizeY;
            // coordsize follows the same rule as coordorigin. It is ignored on non-group shapes or
            // when the pair fails to parse, and is otherwise stored as the extent of the current
            // offset.
            if (!shape.IsGroup || !reader.TryParsePair(reader.GetValue(), out sizeX, out sizeY))
              break;
            registry.PeekOffset().SetExtent(sizeX, sizeY);
            break;
          case "fillcolor":
            uint fillColor;
            // An unparsable color leaves the fill color property unchanged instead of storing a
            // value.
            if (!reader.TryParseColor(out fillColor))
              break;
            properties.SetUInt((ShapeProperty.PropertyId) 385, fillColor);
            break;
          case "filled":
            properties.SetFlag(ShapeProperty.ShapeFillFlags.Filled, reader.GetBooleanAttribute(true));
            break;
          case "insetmode":
            // Only the exact value auto sets the automatic text margin flag; any other value,
            // including an empty one, clears it.
            bool insetAuto = reader.GetValue() == "auto";
            properties.SetFlag(ShapeProperty.ShapeLockFlags.AutoTextMargin, insetAuto);
            break;
          case "strokecolor":
            uint strokeColor;
            if (!reader.TryParseColor(out strokeColor))
              break;
            properties.SetUInt((ShapeProperty.PropertyId) 448, strokeColor);
            break;
          case "stroked":
            properties.SetFlag(ShapeProperty.LineFlags.Flag8, reader.GetBooleanAttribute(true));
            break;
          case "strokeweight":
            double strokeWeight;
            // The weight is parsed as a length and converted with PointsToEmu before it is stored.
            // A value that fails to parse leaves the property unchanged.
            if (!reader.TryParseLength(reader.GetValue(), out strokeWeight))
              break;
            properties.SetUInt((ShapeProperty.PropertyId) 459, ShapeProperty.PointsToEmu(strokeWeight));
            break;
          case "style":
            // The style attribute is not stored as a property; ApplyPositionStyle parses it and
            // applies the position data to the shape.
            reader.ApplyPositionStyle(reader.GetValue(), shape);
            break;
          // Each tested name is consumed with NoOp, and so is a name that matches none of them, so
          // unknown names take the same path as the listed ones.
          default:
            if (name == "adj")
            {
              reader.NoOp();
              break;
            }
            if (name == "ole")
            {
              reader.NoOp();
              break;
            }
            if (name == "allowincell")
            {
              reader.NoOp();
              break;
            }
            if (name == "connecttype")
            {
              reader.NoOp();
              break;
            }
            if (name == "dgmnodekind")
            {
              reader.NoOp();
              break;
            }
            if (name == "chromakey")
            {
              reader.NoOp();
              break;
            }
            if (name == "dgmlayout")
            {
              reader.NoOp();
              break;
            }
            if (name == "forcedash")
            {
              reader.NoOp();
              break;
            }
            if (name == "hrnoshade")
            {
              reader.NoOp();
              break;
            }
            if (name == "regroupid")
            {
              reader.NoOp();
              break;
            }
            if (name == "userdrawn")
            {
              reader.NoOp();
              break;
            }
            if (name == "bullet")
            {
              reader.NoOp();
              break;
            }
            if (name == "button")
            {
              reader.NoOp();
              break;
            }
            if (name == "bwmode")
            {
              reader.NoOp();
              break;
            }
            if (name == "bwpure")
            {
              reader.NoOp();
              break;
            }
            if (name == "target")
            {
              reader.NoOp();
              break;
            }
            if (name == "hralign")
            {
              reader.NoOp();
              break;
            }
            if (name == "oleicon")
            {
              reader.NoOp();
              break;
            }
            if (name == "opacity")
            {
              reader.NoOp();
              break;
            }
            if (name == "allowoverlap")
            {
              reader.NoOp();
              break;
            }
            if (name == "dgmlayoutmru")
            {
              reader.NoOp();
              break;
            }
            if (name == "class")
            {
              reader.NoOp();
              break;
            }
            if (name == "hrpct")
            {
              reader.NoOp();
              break;
            }
            if (name == "hrstd")
            {
              reader.NoOp();
              break;
            }
            if (name == "print")
            {
              reader.NoOp();
              break;
            }
            if (name == "title")
            {
              reader.NoOp();
              break;
            }
            if (name == "borderbottomcolor")
            {
              reader.NoOp();
              break;
            }
            if (name == "doubleclicknotify")
            {
              reader.NoOp();
              break;
            }
            if (name == "borderleftcolor")
            {
              reader.NoOp();
              break;
            }
            if (name == "borderrightcolor")
            {
              reader.NoOp();
              break;
            }
            if (name == "bordertopcolor")
            {
              reader.NoOp();
              break;
            }
            if (name == "preferrelative")
            {
              reader.NoOp();
              break;
            }
            if (name == "bwnormal")
            {
              reader.NoOp();
              break;
            }
            if (name == "insetpen")
            {
              reader.NoOp();
              break;
            }
            if (name == "clip")
            {
              reader.NoOp();
              break;
            }
            if (name == "href")
            {
              reader.NoOp();
              break;
            }
            if (name == "oned")
            {
              reader.NoOp();
              break;
            }
            if (name == "path")
            {
              reader.NoOp();
              break;
            }
            if (name == "cliptowrap")
            {
              reader.NoOp();
              break;
            }
            if (name == "userhidden")
            {
              reader.NoOp();
              break;
            }
            if (name == "wrapcoords")
            {
              reader.NoOp();
              break;
            }
            if (name == "connectortype")
            {
              reader.NoOp();
              break;
            }
            if (name == "hr")
            {
              reader.NoOp();
              break;
            }
            reader.NoOp();
            break;
        }
      }

      /// <summary>
      /// Writes the attributes of a v:shape element. The property-based attributes are taken from
      /// the shape only when the writer's drawing model byte is zero; for any other model, only the
      /// style attribute is written.
      /// </summary>
      internal static void WriteShapeAttributes(ShapeImpl shape, VmlShapeWriter writer)
      {
        ShapeProperty.ShapePropertyList properties = (byte) writer.GetDrawingModel() == (byte) 0 ? shape._properties : (ShapeProperty.ShapePropertyList) null;
        if (properties != null)
        {
          // alt is written only when the alt text property exists on the shape.
          ShapeProperty alt = properties.Find((ShapeProperty.PropertyId) 897);
          if (alt != null)
            writer.WriteAttribute("alt", alt.StringValue);
        }
        // The style attribute is written for every shape, before the early return, with a flag
        // telling whether the shape carries control text.
        writer.WriteShapeStyleAttribute("style", shape, ShapeImpl.HasControlText(shape));
        if (properties == null)
          return;
        // filled and stroked come from flags. The two colors and the weight are passed as the
        // result of Find, which is null when the property is not set.
        writer.WriteVmlBool("filled", properties.HasFlag(ShapeProperty.ShapeFillFlags.Filled));
        writer.WriteColorAttribute("fillcolor", properties.Find((ShapeProperty.PropertyId) 385));
        writer.WriteVmlBool("stroked", properties.HasFlag(ShapeProperty.LineFlags.Flag8));
        writer.WriteColorAttribute("strokecolor", properties.Find((ShapeProperty.PropertyId) 448));
        writer.WritePointsAttribute("strokeweight", properties.Find((ShapeProperty.PropertyId) 459));
        // insetmode is written only with the value auto; when the flag is clear, the attribute is
        // omitted.
        if (properties.HasFlag(ShapeProperty.ShapeLockFlags.AutoTextMargin))
          writer.WriteAttribute("o", "insetmode", (string) null, "auto");
      }

      /// <summary>
      /// Dispatches one child element of a VML shape to its reader. Fill, image data, lock, path,
      /// shadow, stroke and textbox each update the shape, and every other element, tested below or
      /// not, is skipped whole with SkipElement.
      /// </summary>
      internal static void ReadShapeElement(ShapeImpl shape, DrawingPartReader reader)
      {
        switch (reader.LocalName())
        {
          case "fill":
            ShapeImpl.ShapeAttributeMapper.ReadFill(shape, reader);
            break;
          case "imagedata":
            ShapeImpl.ShapeAttributeMapper.ReadImageData(shape, reader);
            break;
          case "lock":
            ShapeImpl.ShapeAttributeMapper.ReadLock(shape, reader);
            break;
          case "path":
            ShapeImpl.ShapeAttributeMapper.ReadPath(shape, reader);
            break;
          case "shadow":
            ShapeImpl.ShapeAttributeMapper.ReadShadow(shape, reader);
            break;
          case "stroke":
            ShapeImpl.ShapeAttributeMapper.ReadStroke(shape, reader);
            break;
          case "textbox":
            ShapeImpl.ShapeAttributeMapper.ReadTextbox(shape, reader);
            break;
          default:
            if (reader.LocalName() == "skew")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "wrap")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "bordertop")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "extrusion")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "callout")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "handles")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "anchorlock")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "borderleft")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "borderbottom")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "borderright")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "clippath")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "formulas")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "textdata")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "textpath")
            {
              reader.SkipElement();
              break;
            }
            if (reader.LocalName() == "signatureline")
            {
              reader.SkipElement();
              break;
            }
            reader.SkipElement();
            break;
        }
      }

      /// <summary>
      /// Writes the child elements of a v:shape in an order chosen by the record's object type.
      /// Comments, form controls, check and option buttons, and pictures each get their own
      /// sequence, and any other type gets no child elements.
      /// </summary>
      private static void WriteShapeChildren(ShapeImpl shape, ShapeTemplate shapeType, VmlShapeWriter writer)
      {
        switch (shape._obj.GetObjType())
        {
          case ObjRecord.ObjType.Comment:
            ShapeImpl.ShapeAttributeMapper.WriteFill(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WriteStroke(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WriteShadow(shape, writer);
            // Comments pass the connect type none, so their v:path element is written even when
            // the path flags match the template.
            ShapeImpl.ShapeAttributeMapper.WritePath(shape, shapeType, writer, "none");
            ShapeImpl.ShapeAttributeMapper.WriteTextbox(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WriteClientData(shape, writer);
            break;
          case ObjRecord.ObjType.Button:
          case ObjRecord.ObjType.Label:
          case ObjRecord.ObjType.Spinner:
          case ObjRecord.ObjType.ScrollBar:
          case ObjRecord.ObjType.ListBox:
          case ObjRecord.ObjType.GroupBox:
          case ObjRecord.ObjType.ComboBox:
            ShapeImpl.ShapeAttributeMapper.WriteFill(shape, writer);
            // These controls pass a null connect type, so WritePath writes a path element only
            // when the shape's path flags differ from the template's.
            ShapeImpl.ShapeAttributeMapper.WritePath(shape, shapeType, writer, (string) null);
            ShapeImpl.ShapeAttributeMapper.WriteLock(shape, shapeType, writer);
            ShapeImpl.ShapeAttributeMapper.WriteTextbox(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WriteClientData(shape, writer);
            break;
          // Check boxes and option buttons add a stroke element that the other controls in the
          // case above do not get.
          case ObjRecord.ObjType.CheckBox:
          case ObjRecord.ObjType.OptionButton:
            ShapeImpl.ShapeAttributeMapper.WriteFill(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WriteStroke(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WritePath(shape, shapeType, writer, (string) null);
            ShapeImpl.ShapeAttributeMapper.WriteLock(shape, shapeType, writer);
            ShapeImpl.ShapeAttributeMapper.WriteTextbox(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WriteClientData(shape, writer);
            break;
          case ObjRecord.ObjType.Picture:
            // Pictures write only image data and locks, with no fill, text box or client data.
            ShapeImpl.ShapeAttributeMapper.WriteImageData(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WriteLock(shape, shapeType, writer);
            break;
        }
      }

      /// <summary>
      /// Reads a v:fill element. A FillParser applies each attribute to the shape's property list,
      /// and the element's remaining content is then skipped so the reader moves past it.
      /// </summary>
      private static void ReadFill(ShapeImpl shape, DrawingPartReader reader)
      {
        FillParser parser = new FillParser();
        parser.Reader = reader;
        parser.Properties = shape._properties;
        parser.Reader.ForEachAttribute(new SimpleCallback(parser.ReadAttribute));
        parser.Reader.SkipElement();
      }

      /// <summary>
      /// Writes v:fill only when at least one of four fill properties exists. When none of them
      /// exists, the element is omitted entirely, buttons included.
      /// </summary>
      private static void WriteFill(ShapeImpl shape, VmlShapeWriter writer)
      {
        ShapeProperty.ShapePropertyList properties = shape._properties;
        ShapeProperty color2 = properties.Find((ShapeProperty.PropertyId) 387);
        ShapeProperty opacity = properties.Find((ShapeProperty.PropertyId) 386);
        ShapeProperty opacity2 = properties.Find((ShapeProperty.PropertyId) 388);
        ShapeProperty fillType = properties.Find((ShapeProperty.PropertyId) 384);
        if (color2 == null && opacity == null && (opacity2 == null && fillType == null))
          return;
        writer.WriteStartElement("v", "fill");
        writer.WriteFixedAttribute((string) null, "opacity", 65536U, opacity);
        writer.WriteColorAttribute("color2", color2);
        writer.WriteFixedAttribute("o", "opacity2", 65536U, opacity2);
        if (fillType != null)
        {
          // The fill-type property's raw value is cast to the enum. A value of zero writes none of
          // the type-specific attributes, leaving only opacity, color2 and opacity2.
          ShapeFactory.ErrorCode kind = (ShapeFactory.ErrorCode) (int) fillType.RawValue;
          if ((int) kind != 0)
          {
            writer.WriteVmlTrue("recolor", properties.HasFlag(ShapeProperty.ShapeFillFlags.Recolor));
            writer.WriteGradientAttribute("colors", properties.Find((ShapeProperty.PropertyId) 407));
            // Pattern, texture and picture fills add nothing beyond recolor and colors; the two
            // gradient groups add their geometry and a type attribute.
            switch (kind)
            {
              case ShapeFactory.ErrorCode.Pattern:
              case ShapeFactory.ErrorCode.Texture:
              case ShapeFactory.ErrorCode.Picture:
                break;
              case ShapeFactory.ErrorCode.Shade:
              case ShapeFactory.ErrorCode.ShadeScale:
                // The angle is written only when non-zero, and it is truncated to an int, so 45.7
                // is written as 45.
                double angle = properties[(ShapeProperty.PropertyId) 395].DoubleValue;
                if (angle != 0.0)
                  ((XmlPartWriter) writer).WriteIntAttribute("angle", (int) angle);
                writer.WritePercentAttribute("focus", properties[(ShapeProperty.PropertyId) 396].IntValue);
                writer.WriteAttribute("type", "gradient");
                break;
              case ShapeFactory.ErrorCode.ShadeCenter:
              case ShapeFactory.ErrorCode.ShadeShape:
                double left = properties[(ShapeProperty.PropertyId) 397].DoubleValue;
                double top = properties[(ShapeProperty.PropertyId) 398].DoubleValue;
                // focussize is the distance between the two stored corners. Stored values of 0.25
                // and 0.75 on one axis give a focus position of 0.25 and a size of 0.5.
                double width = properties[(ShapeProperty.PropertyId) 399].DoubleValue - left;
                double height = properties[(ShapeProperty.PropertyId) 400].DoubleValue - top;
                writer.WritePairAttribute("focusposition", left, top);
                writer.WritePairAttribute("focussize", width, height);
                writer.WritePercentAttribute("focus", properties[(ShapeProperty.PropertyId) 396].IntValue);
                writer.WriteAttribute("type", "gradientRadial");
                break;
            }
          }
        }
        // Buttons add detectmouseclick with the value t. This line is reached only when the fill
        // element was opened above.
        if (shape._obj.GetObjType() == ObjRecord.ObjType.Button)
          writer.WriteAttribute("o", "detectmouseclick", (string) null, "t");
        ((XmlPartWriter) writer).WriteEndElement();
      }

      private static void WriteFormulas(ShapeImpl shape, VmlShapeWriter writer)
      {
        if (writer.GetDrawingModel() != WorkbookFormat.OpenXml)
          return;
        writer.WriteStartElement("v", "formulas");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "if lineDrawn pixelLineWidth 0");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "sum @0 1 0");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "sum 0 0 @1");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "prod @2 1 2");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "prod @3 21600 pixelWidth");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "prod @3 21600 pixelHeight");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "sum @0 0 1");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "prod @6 1 2");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "prod @7 21600 pixelWidth");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "sum @8 21600 0");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "prod @7 21600 pixelHeight");
        ShapeImpl.ShapeAttributeMapper.WriteFormula(shape, writer, "sum @10 21600 0");
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Writes one v:f element whose eqn attribute holds the equation text exactly as given.
      /// </summary>
      private static void WriteFormula(ShapeImpl shape, VmlShapeWriter writer, string equation)
      {
        writer.WriteStartElement("v", "f");
        writer.WriteAttribute("eqn", equation);
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Reads v:imagedata attributes into the shape's property list through an ImageDataParser.
      /// </summary>
      private static void ReadImageData(ShapeImpl shape, DrawingPartReader reader)
      {
        ImageDataParser parser = new ImageDataParser();
        parser.Reader = reader;
        parser.Shape = shape;
        // Image data is read only from an Open XML package, where its relationship ids resolve;
        // otherwise the element is left unread by this method.
        if (parser.Reader.GetPackage().Kind != WorkbookFormat.OpenXml)
          return;
        parser.Properties = parser.Shape._properties;
        parser.Reader.ForEachAttribute(new SimpleCallback(parser.ReadAttribute));
      }

      /// <summary>
      /// Writes v:imagedata for a picture, which must carry the blip property. The blip's
      /// relationship id is reused only when one is set and it was created for this shape's client.
      /// Otherwise, a new image relationship is created, and both its id and the client are stored
      /// on the blip.
      /// </summary>
      private static void WriteImageData(ShapeImpl shape, VmlShapeWriter writer)
      {
        ShapeProperty.ShapePropertyList properties = shape._properties;
        writer.WriteStartElement("v", "imagedata");
        ShapeFactory.Blip blip = properties.Find((ShapeProperty.PropertyId) 260).Blip;
        string relationId;
        // A blip first written for one client gets a new relationship. When a shape with a
        // different client is written next, the stored client differs, so another relationship is
        // created and replaces the stored id.
        if (blip.GetRelationshipId() == null || blip.GetClientHandle() != shape.Client)
        {
          relationId = ((XmlPartWriter) writer).NextRelationshipId();
          writer.CreateRelationship(blip.GetPartName(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", relationId);
          blip.SetRelationshipId(relationId);
          blip.SetClientHandle(shape.Client);
        }
        else
          relationId = blip.GetRelationshipId();
        // Each crop side is passed as the result of Find, which is null when that side was never
        // set.
        writer.WriteFixedAttribute("croptop", properties.Find((ShapeProperty.PropertyId) 256));
        writer.WriteFixedAttribute("cropbottom", properties.Find((ShapeProperty.PropertyId) 257));
        writer.WriteFixedAttribute("cropleft", properties.Find((ShapeProperty.PropertyId) 258));
        writer.WriteFixedAttribute("cropright", properties.Find((ShapeProperty.PropertyId) 259));
        writer.WriteAttribute("o", "relid", (string) null, relationId);
        // o:title is written only when the title property exists and its string is neither null
        // nor empty.
        ShapeProperty titleProperty = properties.Find((ShapeProperty.PropertyId) 261);
        if (titleProperty != null)
        {
          string title = titleProperty.StringValue;
          if (!string.IsNullOrEmpty(title))
            writer.WriteAttribute("o", "title", (string) null, title);
        }
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Reads v:lock attributes into the shape's property list through a ShapeLocksParser.
      /// </summary>
      internal static void ReadLock(ShapeImpl shape, DrawingPartReader reader)
      {
        ShapeLocksParser parser = new ShapeLocksParser();
        parser.Reader = reader;
        parser.Properties = shape._properties;
        parser.Reader.ForEachAttribute(new SimpleCallback(parser.ReadAttribute));
      }

      /// <summary>
      /// Writes o:lock with the shape's protection flags and its shape-type lock flag. With a
      /// template, each group is dropped when the shape's value equals the template's, so only
      /// differences are written. With a null template, any lock property present on the shape is
      /// written.
      /// </summary>
      private static void WriteLock(ShapeImpl shape, ShapeTemplate shapeType, VmlShapeWriter writer)
      {
        ShapeProperty.ShapePropertyList properties = shape._properties;
        ShapeProperty locks = properties.Find((ShapeProperty.PropertyId) 127);
        uint lockValue = 0;
        uint defaultLockValue = lockValue;
        ShapeProperty shapeTypeLocks = properties.Find((ShapeProperty.PropertyId) 831);
        uint shapeTypeLockValue = 0;
        uint defaultShapeTypeLockValue = shapeTypeLockValue;
        if (locks != null)
        {
          // Both values start at zero, so without a template zero is the default passed to
          // WriteFlagAttribute for every bit.
          lockValue = properties.GetFlags((ShapeProperty.PropertyId) 127, 0U);
          if (shapeType != null)
          {
            defaultLockValue = shapeType.GetShape().Properties.GetFlags((ShapeProperty.PropertyId) 127, 0U);
            // If the shape's flags are 128 and the template's flags are also 128, the two are
            // equal, so locks becomes null and no protection attribute is written.
            if (lockValue == defaultLockValue)
              locks = (ShapeProperty) null;
          }
        }
        if (shapeTypeLocks != null)
        {
          shapeTypeLockValue = properties.GetFlags((ShapeProperty.PropertyId) 831, 0U);
          if (shapeType != null)
          {
            defaultShapeTypeLockValue = shapeType.GetShape().Properties.GetFlags((ShapeProperty.PropertyId) 831, 0U);
            if (shapeTypeLockValue == defaultShapeTypeLockValue)
              shapeTypeLocks = (ShapeProperty) null;
          }
        }
        // When neither group survives the comparison, no o:lock element is written at all.
        if (locks == null && shapeTypeLocks == null)
          return;
        writer.WriteStartElement("o", "lock");
        writer.WriteAttribute("v", "ext", (string) null, "edit");
        if (locks != null)
        {
          // Each attribute is tied to one bit of the lock value, from 1 for grouping up to 512 for
          // ungrouping. The writer receives both the value and the template default for that bit.
          writer.WriteFlagAttribute(shapeType, "adjustHandles", lockValue, defaultLockValue, 2U, true);
          writer.WriteFlagAttribute(shapeType, "aspectratio", lockValue, defaultLockValue, 128U, true);
          writer.WriteFlagAttribute(shapeType, "cropping", lockValue, defaultLockValue, 16U, true);
          writer.WriteFlagAttribute(shapeType, "grouping", lockValue, defaultLockValue, 1U, true);
          writer.WriteFlagAttribute(shapeType, "position", lockValue, defaultLockValue, 64U, true);
          writer.WriteFlagAttribute(shapeType, "rotation", lockValue, defaultLockValue, 256U, true);
          writer.WriteFlagAttribute(shapeType, "selection", lockValue, defaultLockValue, 32U, true);
          writer.WriteFlagAttribute(shapeType, "text", lockValue, defaultLockValue, 4U, true);
          writer.WriteFlagAttribute(shapeType, "ungrouping", lockValue, defaultLockValue, 512U, true);
          writer.WriteFlagAttribute(shapeType, "verticies", lockValue, defaultLockValue, 8U, true);
        }
        // The shape-type lock tests bit 8 of its own property, which is separate from the
        // verticies bit of the main lock value.
        if (shapeTypeLocks != null)
          writer.WriteFlagAttribute(shapeType, "shapetype", shapeTypeLockValue, defaultShapeTypeLockValue, 8U, true);
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Reads v:path attributes into the shape's property list through a PathAllowedParser.
      /// </summary>
      private static void ReadPath(ShapeImpl shape, DrawingPartReader reader)
      {
        PathAllowedParser parser = new PathAllowedParser();
        parser.Reader = reader;
        parser.Properties = shape._properties;
        parser.Reader.ForEachAttribute(new SimpleCallback(parser.ReadAttribute));
      }

      /// <summary>
      /// Writes v:path. The path flags are written only when they differ from the template's, and
      /// connectType, when not null, is written as o:connecttype. When neither applies, the element
      /// is omitted.
      /// </summary>
      private static void WritePath(ShapeImpl shape, ShapeTemplate shapeType, VmlShapeWriter writer, string connectType)
      {
        ShapeProperty.ShapePropertyList properties = shape.Properties;
        ShapeProperty allowed = properties.Find((ShapeProperty.PropertyId) 383);
        uint allowedValue = 57;
        uint defaultAllowedValue = allowedValue;
        if (allowed != null)
        {
          // If the shape's flags are 9 and the template's flags are 1, the values differ, so the
          // flags are kept and each attribute is decided bit by bit against the template default.
          allowedValue = properties.GetFlags((ShapeProperty.PropertyId) 383, 0U);
          if (shapeType != null)
          {
            defaultAllowedValue = shapeType.GetShape().Properties.GetFlags((ShapeProperty.PropertyId) 383, 0U);
            if (allowedValue == defaultAllowedValue)
              allowed = (ShapeProperty) null;
          }
        }
        if (allowed == null && connectType == null)
          return;
        writer.WriteStartElement("v", "path");
        if (allowed != null)
        {
          // Each attribute tests one bit of the path flags, and gradientshapeok is the only one
          // passed true as the last argument.
          writer.WriteFlagAttribute(shapeType, "shadowok", allowedValue, defaultAllowedValue, 32U, false);
          writer.WriteFlagAttribute(shapeType, "gradientshapeok", allowedValue, defaultAllowedValue, 2U, true);
          writer.WriteFlagAttribute(shapeType, "o", "extrusionok", allowedValue, defaultAllowedValue, 16U, false);
          writer.WriteFlagAttribute(shapeType, "strokeok", allowedValue, defaultAllowedValue, 8U, false);
          writer.WriteFlagAttribute(shapeType, "fillok", allowedValue, defaultAllowedValue, 1U, false);
        }
        if (connectType != null)
          writer.WriteAttribute("o", "connecttype", (string) null, connectType);
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Reads v:shadow attributes into the shape's property list through a ShadowParser.
      /// </summary>
      private static void ReadShadow(ShapeImpl shape, DrawingPartReader reader)
      {
        ShadowParser parser = new ShadowParser();
        parser.Reader = reader;
        parser.Properties = shape._properties;
        parser.Reader.ForEachAttribute(new SimpleCallback(parser.ReadAttribute));
      }

      /// <summary>
      /// Writes v:shadow whenever it is called, with on and obscured taken from shadow flags and
      /// color taken from its property.
      /// </summary>
      private static void WriteShadow(ShapeImpl shape, VmlShapeWriter writer)
      {
        ShapeProperty.ShapePropertyList properties = shape._properties;
        writer.WriteStartElement("v", "shadow");
        writer.WriteVmlTrue("on", properties.HasFlag(ShapeProperty.ShadowFlags.On));
        writer.WriteColorAttribute("color", properties.Find((ShapeProperty.PropertyId) 513));
        writer.WriteVmlTrue("obscured", properties.HasFlag(ShapeProperty.ShadowFlags.Obscured));
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Reads v:stroke attributes into the shape's property list through a StrokeParser.
      /// </summary>
      private static void ReadStroke(ShapeImpl shape, DrawingPartReader reader)
      {
        StrokeParser parser = new StrokeParser();
        parser.Reader = reader;
        parser.Properties = shape._properties;
        parser.Reader.ForEachAttribute(new SimpleCallback(parser.ReadAttribute));
      }

      /// <summary>
      /// Writes v:stroke only for a dash style. When the dash property is missing or its raw value
      /// is zero, nothing is written.
      /// </summary>
      private static void WriteStroke(ShapeImpl shape, VmlShapeWriter writer)
      {
        ShapeProperty dashProperty = shape._properties.Find((ShapeProperty.PropertyId) 462);
        if (dashProperty == null)
          return;
        ShapeFactory.StatusCode dashStyle = (ShapeFactory.StatusCode) (int) dashProperty.RawValue;
        if ((int) dashStyle == 0)
          return;
        writer.WriteStartElement("v", "stroke");
        // The dash style enum is turned into its attribute text by FormatDashStyle.
        writer.WriteAttribute("dashstyle", ShapeImpl.ShapeAttributeMapper.FormatDashStyle(dashStyle));
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Reads v:textbox. A new TextBody replaces any text the shape already had, and two
      /// properties are set to fixed values. The attributes, and then the child elements, are
      /// handed to a TextboxParser.
      /// </summary>
      private static void ReadTextbox(ShapeImpl shape, DrawingPartReader reader)
      {
        TextboxParser parser = new TextboxParser();
        parser.Reader = reader;
        parser.Shape2 = shape;
        ShapeProperty.ShapePropertyList properties = parser.Shape2._properties;
        parser.Text = parser.Shape2._text = new TextBody((TextBody.ITextBodyHost) parser.Shape2, (string) null, (TextBody.TextFlags) 530);
        properties.SetUInt((ShapeProperty.PropertyId) 139, 2U);
        properties.SetUInt((ShapeProperty.PropertyId) 133, 1U);
        parser.Reader.ForEachAttribute(new SimpleCallback(parser.ReadAttribute));
        // Children are read with a null namespace argument, while ReadClientData passes the Excel
        // namespace URI.
        parser.Reader.ReadChildren((string) null, new SimpleCallback(parser.ReadElement));
      }

      /// <summary>
      /// Writes v:textbox for shapes with control text. It writes the style and inset attributes,
      /// turns singleclick off for the clickable control types, then writes a div holding the
      /// alignment and, for those same types, the rich text.
      /// </summary>
      private static void WriteTextbox(ShapeImpl shape, VmlShapeWriter writer)
      {
        if (!ShapeImpl.HasControlText(shape))
          return;
        TextBody text = shape._text;
        ObjRecord.ObjType objType = shape._obj.GetObjType();
        writer.WriteStartElement("v", "textbox");
        writer.WriteTextStyleAttribute("style", shape);
        writer.WriteInsetAttribute("inset", shape);
        switch (objType)
        {
          case ObjRecord.ObjType.Button:
          case ObjRecord.ObjType.CheckBox:
          case ObjRecord.ObjType.OptionButton:
          case ObjRecord.ObjType.Label:
          case ObjRecord.ObjType.GroupBox:
            writer.WriteAttribute("o", "singleclick", (string) null, "f");
            break;
        }
        writer.WriteStartElement("div");
        string align;
        // Only left, center and right map to a text-align style; any other alignment leaves the
        // div without a style attribute.
        switch (text.HorizontalAlignment)
        {
          case HAlign.Left:
            align = "left";
            break;
          case HAlign.Center:
            align = "center";
            break;
          case HAlign.Right:
            align = "right";
            break;
          default:
            align = (string) null;
            break;
        }
        if (align != null)
          writer.WriteAttribute("style", "text-align:" + align);
        // Rich text is written only for buttons, check boxes, option buttons, labels and group
        // boxes. Other types, comments included, get an empty div here, and the two end calls
        // close the div and then the textbox.
        switch (objType)
        {
          case ObjRecord.ObjType.Button:
          case ObjRecord.ObjType.CheckBox:
          case ObjRecord.ObjType.OptionButton:
          case ObjRecord.ObjType.Label:
          case ObjRecord.ObjType.GroupBox:
            text.WriteRichText(writer);
            break;
        }
        ((XmlPartWriter) writer).WriteEndElement();
        ((XmlPartWriter) writer).WriteEndElement();
      }

      /// <summary>
      /// Writes a shape and its descendants as VML. The patriarch and non-chart groups emit no
      /// element of their own and write their children in sibling order. A chart group is written
      /// as v:group only when it contains a control, and any other shape is written only when it is
      /// a publishable control.
      /// </summary>
      internal static void WriteShape(ShapeImpl.ShapeCollection collection, ShapeImpl shape, VmlShapeWriter writer)
      {
        if (shape.IsPatriarch)
        {
          // Children are visited through the Next links starting at FirstShape, so the output
          // follows sibling order.
          for (ShapeImpl child = shape._childShapes.FirstShape; child != null; child = child.Next)
            ShapeImpl.ShapeAttributeMapper.WriteShape(collection, child, writer);
        }
        else if (shape.IsGroup)
        {
          // A group whose client type is not Chart is flattened: its children are written at this
          // level with no group element around them.
          if (shape.ClientType != ShapeFactory.ShapeClientKind.Chart)
          {
            for (ShapeImpl child = shape._childShapes.FirstShape; child != null; child = child.Next)
              ShapeImpl.ShapeAttributeMapper.WriteShape(collection, child, writer);
          }
          else
          {
            // A chart group without a control is left out, along with all of its children.
            if (!shape.GroupHasControl)
              return;
            writer.WriteStartElement("v", "group");
            ShapeImpl.ShapeAttributeMapper.WriteShapeId(shape, writer);
            writer.WriteShapeStyleAttribute("style", shape, false);
            double originX;
            double originY;
            double sizeX;
            double sizeY;
            // The coordinate space is the position and size multiplied by 12700, divided by 100
            // and rounded. A left edge of 10 gives an origin of 1270, and a width of 2.5 gives
            // 317.5, which Math.Round turns into 318.
            if (shape.IsChild)
            {
              originX = Math.Round(shape.GetChildLeft(false) * 12700.0 / 100.0);
              originY = Math.Round(shape.GetChildTop(false) * 12700.0 / 100.0);
              sizeX = Math.Round(shape.ChildWidth * 12700.0 / 100.0);
              sizeY = Math.Round(shape.ChildHeight * 12700.0 / 100.0);
            }
            else
            {
              ShapeImpl.ClientAnchor anchor = shape._clientAnchor;
              originX = Math.Round(anchor.Left() * 12700.0 / 100.0);
              originY = Math.Round(anchor.Top() * 12700.0 / 100.0);
              sizeX = Math.Round(anchor.Width() * 12700.0 / 100.0);
              sizeY = Math.Round(anchor.Height() * 12700.0 / 100.0);
            }
            writer.WritePairAttribute("coordorigin", originX, originY);
            writer.WritePairAttribute("coordsize", sizeX, sizeY);
            // Group locks are written with a null template, so any lock property present on the
            // group is written.
            ShapeImpl.ShapeAttributeMapper.WriteLock(shape, (ShapeTemplate) null, writer);
            for (ShapeImpl child = shape._childShapes.FirstShape; child != null; child = child.Next)
              ShapeImpl.ShapeAttributeMapper.WriteShape(collection, child, writer);
            ((XmlPartWriter) writer).WriteEndElement();
          }
        }
        else
        {
          // A shape that IsPublishableControl rejects writes nothing, not even a shapetype.
          if (!ShapeImpl.IsPublishableControl(shape))
            return;
          shape._properties.SaveFormats(false);
          ShapeFactory.ShapeCode type = shape._type;
          // The shapetype id joins a fixed prefix and the shape code's byte value, so shape code
          // 75 gives _x0000_t75.
          string typeId = "_x0000_t" + ((byte) type).ToString();
          ShapeRegistry registry = ((XmlPartWriter) writer).GetDocument();
          ShapeTemplate shapeType;
          // A shapetype element is written only when its id is not yet in the document registry.
          // Later shapes with the same code reuse the registered template and write no second
          // shapetype.
          if (!registry.TryGetTemplate(typeId, out shapeType))
          {
            // A new template records its flags on its own shape's property list. WritePath and
            // WriteLock later compare each shape against these flags.
            shapeType = new ShapeTemplate(collection.GetWorkbook(), collection);
            ShapeImpl templateShape = shapeType.GetShape();
            ShapeProperty.ShapePropertyList properties = templateShape.Properties;
            shapeType.SetName(typeId);
            shapeType.SetShapeType(type);
            writer.WriteStartElement("v", "shapetype");
            writer.WriteAttribute("id", typeId);
            writer.WriteAttribute("coordsize", "21600,21600");
            writer.WriteIntAttribute("o", "spt", (int) (byte) type);
            switch (type)
            {
              // Host controls get a rectangle path. The template has shadow, extrusion, stroke and
              // fill turned off, and relative resize turned on.
              case ShapeFactory.ShapeCode.HostControl:
                writer.WriteAttribute("path", "m,l,21600r21600,l21600,xe");
                properties.SetFlag(ShapeProperty.GeometryOptionFlags.ShadowOk, false);
                properties.SetFlag(ShapeProperty.GeometryOptionFlags.ExtrusionOk, false);
                properties.SetFlag(ShapeProperty.GeometryOptionFlags.StrokeOk, false);
                properties.SetFlag(ShapeProperty.GeometryOptionFlags.FillOk, false);
                properties.SetFlag(ShapeProperty.ShapeTextFlags.PreferRelativeResize, true);
                break;
              // Shape code 75 writes preferrelative and a formula-based path, and turns filled and
              // stroked off in the markup. In the template, it sets the extrusion, gradient and
              // aspect-ratio flags.
              case (ShapeFactory.ShapeCode) 75:
                writer.WriteVmlBool("o", "preferrelative", true);
                writer.WriteAttribute("path", "m@4@5l@4@11@9@11@9@5xe");
                writer.WriteVmlFalse("filled", false);
                writer.WriteVmlFalse("stroked", false);
                properties.SetFlag(ShapeProperty.GeometryOptionFlags.ExtrusionOk, false);
                properties.SetFlag(ShapeProperty.GeometryOptionFlags.GradientShapeOk, true);
                properties.SetFlag(ShapeProperty.ProtectionFlags.AspectRatio, true);
                break;
              default:
                // Text boxes get the rectangle path and the gradient flag; other codes write no
                // path attribute here.
                if (type == ShapeFactory.ShapeCode.TextBox)
                {
                  writer.WriteAttribute("path", "m,l,21600r21600,l21600,xe");
                  properties.SetFlag(ShapeProperty.GeometryOptionFlags.GradientShapeOk, true);
                }
                break;
            }
            writer.WriteStartElement("v", "stroke");
            writer.WriteAttribute("joinstyle", "miter");
            ((XmlPartWriter) writer).WriteEndElement();
            // Formulas are written for the shape being saved, while path and lock come from the
            // template's own shape with a null template. The template therefore writes every flag
            // property it carries, plus a rect connect type.
            ShapeImpl.ShapeAttributeMapper.WriteFormulas(shape, writer);
            ShapeImpl.ShapeAttributeMapper.WritePath(templateShape, (ShapeTemplate) null, writer, "rect");
            ShapeImpl.ShapeAttributeMapper.WriteLock(templateShape, (ShapeTemplate) null, writer);
            ((XmlPartWriter) writer).WriteEndElement();
            // The template is registered only after its shapetype element has been closed.
            registry.AddTemplate(shapeType);
          }
          writer.WriteStartElement("v", "shape");
          ShapeImpl.ShapeAttributeMapper.WriteShapeId(shape, writer);
          // The shape refers to its template by id with a leading #, for example #_x0000_t75.
          writer.WriteAttribute("type", "#" + typeId);
          // Attributes are written before any child element, while the v:shape start tag is still
          // open.
          ShapeImpl.ShapeAttributeMapper.WriteShapeAttributes(shape, writer);
          ShapeImpl.ShapeAttributeMapper.WriteShapeChildren(shape, shapeType, writer);
          ((XmlPartWriter) writer).WriteEndElement();
        }
      }
    }
  }
}
