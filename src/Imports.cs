/*
 * Reads and writes shape data in two XML forms: connection-shape and client-data markup parsed by
 * small state classes, and legacy VML shapes, groups and shape types. Reading hands a state
 * object's method to the reader as a SimpleCallback, and that method copies each attribute or
 * child element into the shape's property set, client data or text frame. Writing starts at the
 * recursive group/shape writer, which emits each shape type once per document, caches it in the
 * document context, then writes the shape's id, attributes and child elements. Each shape's object
 * type decides which children are written and in what order. Later shapes compare their lock and
 * path flags with the cached type and write only the values that differ.
 */
using System;
using System.Collections.Generic;

internal partial class sg_팦 : sg_포 {
    internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍 {
        internal partial class aht {
            private sealed partial class aiv {
                /// <summary>
                /// Sends each child of the connection-shape element to a static handler by local
                /// name: non-visual properties, shape properties and style each get both gkd and
                /// gkc. Any other child is passed over with SkipIgnorable, so unknown markup is
                /// consumed and never stored.
                /// </summary>
                internal void 븹() {
                    switch (gkc.LocalName()) {
                    case "nvCxnSpPr":
                        sg_팦.eu.aht.뼶(gkd, gkc);
                        break;
                    case "spPr":
                        sg_팦.eu.aht.뻓(gkd, gkc);
                        break;
                    case "style":
                        sg_팦.eu.aht.뺽(gkd, gkc);
                        break;
                    default:
                        ((XmlPartReader)gkc).SkipIgnorable();
                        break;
                    }
                }
            }
            /// <summary>
            /// Holds the state for reading a client-data element: gke is the reader, gkf the client
            /// data being filled and 빏 the owning shape, which the anchor handler needs.
            /// </summary>
            private sealed class 뽭 {
                public sg_셆 gke;
                public sg_퐮 gkf;
                public sg_팦.eu 빏;
                public 뽭() {
                    return;
                }
                /// <summary>
                /// Handles one attribute. Four flags are read as booleans into gkf, and "macro" is
                /// kept as its raw string through GetValue, which selects the string overload of 비.
                /// The ten listed names are accepted and dropped with NoOp. Any other name goes to
                /// CheckAttribute.
                /// </summary>
                internal void 비() {
                    switch (gke.CurrentLocalName()) {
                    case "locked":
                        this.gkf.빏(((XmlPartReader)gke).ReadBoolean());
                        break;
                    case "print":
                        this.gkf.비(((XmlPartReader)gke).ReadBoolean());
                        break;
                    case "autoFill":
                        this.gkf.빥(((XmlPartReader)gke).ReadBoolean());
                        break;
                    case "autoLine":
                        this.gkf.빚(((XmlPartReader)gke).ReadBoolean());
                        break;
                    case "macro":
                        this.gkf.비(((XmlPartReader)gke).GetValue());
                        break;
                    case "disabled":
                    case "uiObject":
                    case "autoPict":
                    case "defaultSize":
                    case "recalcAlways":
                    case "altText":
                    case "linkedCell":
                    case "listFillRange":
                    case "cf":
                    case "id":
                        ((XmlPartReader)gke).NoOp();
                        break;
                    default:
                        ((XmlPartReader)gke).CheckAttribute();
                        break;
                    }
                }
                /// <summary>
                /// Only an "anchor" child is read, and it is given the owning shape in 빏 rather
                /// than the client data. Every other child is skipped.
                /// </summary>
                internal void 븹() {
                    if (gke.LocalName() == "anchor")
                        sg_팦.eu.aht.븹(this.빏, gke);
                    else
                        ((XmlPartReader)gke).SkipIgnorable();
                }
            }
            /// <summary>
            /// Holds the state for the non-visual connection-shape properties: gkg is the reader
            /// and 비 the shape that receives the values.
            /// </summary>
            private sealed class 뽸 {
                public sg_셆 gkg;
                public sg_팦.eu 비;
                public 뽸() {
                    return;
                }
                /// <summary>
                /// Sends "cNvPr" and "cNvCxnSpPr" to their static handlers with the shape. Anything
                /// else is skipped, so no other child affects the shape.
                /// </summary>
                internal void 븹() {
                    switch (gkg.LocalName()) {
                    case "cNvPr":
                        sg_팦.eu.aht.뻿(this.비, gkg);
                        break;
                    case "cNvCxnSpPr":
                        sg_팦.eu.aht.뼫(this.비, gkg);
                        break;
                    default:
                        ((XmlPartReader)gkg).SkipIgnorable();
                        break;
                    }
                }
            }
            /// <summary>
            /// Walks the children of the connection-shape property element and stores nothing from
            /// them.
            /// </summary>
            private sealed class 뾃 {
                public sg_셆 gkh;
                public 뾃() {
                    return;
                }
                internal void 븹() {
                    string name;
                    name = this.gkh.LocalName();
                    // The four named elements are dropped whole with SkipElement. Any other name
                    // goes through SkipIgnorable, so both branches only advance the reader.
                    if (name == "cxnSpLocks" || name == "stCxn" || name == "endCxn" || name == "extLst")
                        ((XmlPartReader)this.gkh).SkipElement();
                    else
                        ((XmlPartReader)this.gkh).SkipIgnorable();
                }
            }
            private enum ahu : int {
                븹 = 0,
                비 = 1,
                빏 = 2,
                빚 = 3,
            }
        }
        internal partial class aiw {
            /// <summary>
            /// Reads a VML ClientData element into the shape. The aix state captures the reader,
            /// shape, client data (bwk), text frame (bwm), the frame's 뻿 result (null when there is
            /// no frame), the anchor (bwf) and the shape's 뿅 value.
            /// </summary>
            internal static void 뺜(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.aix state;
                state = new sg_팦.eu.aiw.aix();
                state.gki = reader;
                state.뺲 = shape;
                state.빚 = state.뺲.bwk;
                state.뺑 = state.뺲.bwm;
                state.빰 = state.뺑?.뻿();
                state.빏 = state.뺲.bwf;
                state.비 = state.뺲.뿅();
                // Before parsing, the client data and the two optional sub-objects fetched by 뺜
                // and 뻩 are cleared with false. A flag absent from the XML therefore ends up false
                // instead of keeping an earlier value.
                state.빚.빰(false);
                state.뺜 = state.빚.븹(sg_퐮.ano.뺜);
                if (state.뺜 != null)
                    state.뺜.븹(false);
                state.뺧 = (object)state.빚.븹(sg_퐮.ano.뻩) as sg_퐮.anf.ank;
                if (state.뺧 != null)
                    state.뺧.븹(false);
                state.빻 = false;
                state.뺆 = false;
                state.빥 = -1;
                // The reader walks the element and calls state.븹 for each part, which updates the
                // captured objects and flags.
                state.gki.비(sg_섰.뺆, new SimpleCallback(state.븹));
                // When the text frame has a 뻿 object but the read did not set both flags, the
                // shape's 촢 is called.
                if (state.빰 != null)
                    if (!state.빻 || !state.뺆)
                        state.뺲.촢();
                if (state.빏 != null) {
                    // An anchor whose 뼕 is ajo.비 is changed to value 3 before 빥 is run on it.
                    if (state.빏.뼕() == sg_팦.eu.ajo.비) {
                        state.빏.븹((sg_팦.eu.ajo)3);
                    }
                    state.빏.빥();
                }
                // A read value is applied only when 빥 moved off the -1 marker. For example, 빥 = 4
                // calls 빚.븹(4.0, false), and -1 leaves the client data as it was.
                if (state.빥 != -1)
                    state.빚.븹((double)state.빥, false);
                return;
            }
            /// <summary>
            /// Writes the x:ClientData element. It holds the ObjectType name, move/size-with-cells
            /// flags from the anchor and the anchor position (only for shapes that are not children
            /// of a group). It also holds lock, print, auto-fill and auto-line flags, an optional
            /// macro, and the text settings. The client data's 빏 writes whatever follows, and then
            /// the element is closed.
            /// </summary>
            internal static void 뺑(sg_팦.eu shape, sg_섻 writer) {
                sg_퐮 clientData;
                clientData = shape.bwk;
                sg_퐮.anp objectType = clientData.빏();
                sg_팦.eu.ajg anchor = sg_팦.eu.빰(shape);
                string objectTypeName = sg_팦.eu.aiw.븹(objectType);
                writer.빚("x", "ClientData");
                writer.뺆("ObjectType", objectTypeName);
                writer.비("x", "MoveWithCells", anchor.뽭(), false);
                writer.비("x", "SizeWithCells", anchor.뽢(), false);
                if (!shape.IsChild)
                    anchor.븹(writer);
                writer.비("x", "Locked", clientData.빰(), true);
                writer.비("x", "PrintObject", clientData.빚(), true);
                writer.비("x", "AutoFill", clientData.뺆(), true);
                writer.비("x", "AutoLine", clientData.빻(), true);
                // 빥 returns the macro text to write, or null, in which case no FmlaMacro element
                // is emitted.
                string macro = clientData.빥((XmlPartWriter)writer);
                if (macro != null)
                    writer.비("x", "FmlaMacro", macro);
                // Text-related elements are written only when 빏(shape) says the shape carries
                // text. Left alignment and vertical value 0 are not written, so a frame with
                // default alignment adds no alignment elements.
                if (sg_팦.eu.빏(shape)) {
                    sg_팱 textFrame = shape.bwm;
                    if (textFrame.뻈() != SpreadsheetGear.HAlign.Left)
                        writer.비("x", "TextHAlign", sg_팦.eu.aiw.븹(textFrame.뻈()));
                    if ((int)textFrame.뺲() != 0)
                        writer.비("x", "TextVAlign", sg_팦.eu.aiw.븹(textFrame.뺲()));
                    writer.비("x", "LockText", textFrame.뺽(), true);
                    // A note object in the frame adds Row, Column and Visible elements.
                    sg_푻 note = textFrame.뻿();
                    if (note != null) {
                        ((XmlPartWriter)writer).븹("x", "Row", note.빚());
                        ((XmlPartWriter)writer).븹("x", "Column", note.빰());
                        writer.븹("x", "Visible", note.Visible, false);
                    }
                }
                clientData.빏(writer);
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Reads one VML shape attribute by name into the property set or the document's
            /// coordinate state. On a parse failure the switch breaks and the method returns
            /// without storing anything, leaving the earlier value in place.
            /// </summary>
            internal static void 뺑(sg_팦.eu shape, sg_섰 reader) {
                sg_섏 vmlContext;
                vmlContext = reader.빰();
                sg_팼.aea properties;
                properties = shape.bwl;
                string attributeName;
                attributeName = reader.뾯();
                switch (attributeName) {
                case "alt":
                    properties.븹((sg_팼.뻴)897, reader.빻());
                    return;
                // Coordinate origin and size are taken only when shape.뾯() is true and the text
                // parses into two numbers. They go to vmlContext.뺽() and not to the shape's
                // properties.
                case "coordorigin":
                    double originX, originY;
                    if (!shape.뾯() || !reader.븹(reader.빻(), out originX, out originY))
                        break;
                    vmlContext.뺽().비(originX, originY);
                    return;
                case "coordsize":
                    double sizeWidth, sizeHeight;
                    if (!shape.뾯() || !reader.븹(reader.빻(), out sizeWidth, out sizeHeight))
                        break;
                    vmlContext.뺽().븹(sizeWidth, sizeHeight);
                    return;
                // Colors are parsed by reader.븹 into a uint and stored under property 385 (fill)
                // or 448 (stroke).
                case "fillcolor":
                    uint fillColor;
                    if (!reader.븹(out fillColor))
                        break;
                    properties.빏((sg_팼.뻴)385, fillColor);
                    return;
                // The boolean attributes use reader.비(true). insetmode is true only for the exact
                // text "auto", so "custom" stores false.
                case "filled":
                    properties.븹(sg_팼.alf.빥, reader.비(true));
                    return;
                case "insetmode":
                    bool insetAuto = reader.빻() == "auto";
                    properties.븹(sg_팼.뽌.빚, insetAuto);
                    return;
                case "strokecolor":
                    uint strokeColor;
                    if (!reader.븹(out strokeColor))
                        break;
                    properties.빏((sg_팼.뻴)448, strokeColor);
                    return;
                case "stroked":
                    properties.븹(sg_팼.alk.빚, reader.비(true));
                    return;
                // The stroke weight is converted with sg_팼.비 before it is stored under property
                // 459.
                case "strokeweight":
                    double strokeWeight;
                    if (!reader.븹(reader.빻(), out strokeWeight))
                        break;
                    properties.빏((sg_팼.뻴)459, sg_팼.비(strokeWeight));
                    return;
                case "style":
                    reader.빏(reader.빻(), shape);
                    return;
                // These names and any unknown attribute get the same call, reader.뽸, so none of
                // them changes the shape.
                case "adj":
                case "ole":
                case "allowincell":
                case "connecttype":
                case "dgmnodekind":
                case "chromakey":
                case "dgmlayout":
                case "forcedash":
                case "hrnoshade":
                case "regroupid":
                case "userdrawn":
                case "bullet":
                case "button":
                case "bwmode":
                case "bwpure":
                case "target":
                case "hralign":
                case "oleicon":
                case "opacity":
                case "allowoverlap":
                case "dgmlayoutmru":
                case "class":
                case "hrpct":
                case "hrstd":
                case "print":
                case "title":
                case "borderbottomcolor":
                case "doubleclicknotify":
                case "borderleftcolor":
                case "borderrightcolor":
                case "bordertopcolor":
                case "preferrelative":
                case "bwnormal":
                case "insetpen":
                case "clip":
                case "href":
                case "oned":
                case "path":
                case "cliptowrap":
                case "userhidden":
                case "wrapcoords":
                case "connectortype":
                case "hr":
                    reader.뽸();
                    return;
                default:
                    reader.뽸();
                    break;
                }
            }
            /// <summary>
            /// Writes the VML shape attributes. The property set is used only when writer.빏() as a
            /// byte is 0. In any other mode only the style attribute is written.
            /// </summary>
            internal static void 뺆(sg_팦.eu shape, sg_섻 writer) {
                sg_팼.aea properties;
                if ((byte)writer.빏() == 0)
                    properties = shape.bwl;
                else
                    properties = null;
                if (properties != null) {
                    sg_팼 altText;
                    altText = properties.빚((sg_팼.뻴)897);
                    if (altText != null)
                        writer.뺆("alt", altText.빥());
                }
                // style is written in every mode, with 빏(shape) saying whether the shape carries
                // text.
                writer.븹("style", shape, sg_팦.eu.빏(shape));
                if (properties != null) {
                    writer.비("filled", properties.븹(sg_팼.alf.빥));
                    writer.비("fillcolor", properties.빚((sg_팼.뻴)385));
                    writer.비("stroked", properties.븹(sg_팼.alk.빚));
                    writer.비("strokecolor", properties.빚((sg_팼.뻴)448));
                    writer.빏("strokeweight", properties.빚((sg_팼.뻴)459));
                    if (properties.븹(sg_팼.뽌.빚))
                        writer.비("o", "insetmode", (string)null, "auto");
                }
                return;
            }
            /// <summary>
            /// Sends each VML child element to its reader by name: fill, imagedata, lock, path,
            /// shadow, stroke and textbox. The listed names and unknown names are all consumed by
            /// reader.뽭.
            /// </summary>
            internal static void 뺆(sg_팦.eu shape, sg_섰 reader) {
                switch (reader.뾤()) {
                case "fill":
                    sg_팦.eu.aiw.빻(shape, reader);
                    return;
                case "imagedata":
                    sg_팦.eu.aiw.빰(shape, reader);
                    return;
                case "lock":
                    sg_팦.eu.aiw.빥(shape, reader);
                    return;
                case "path":
                    sg_팦.eu.aiw.빚(shape, reader);
                    return;
                case "shadow":
                    sg_팦.eu.aiw.빏(shape, reader);
                    return;
                case "stroke":
                    sg_팦.eu.aiw.비(shape, reader);
                    return;
                case "textbox":
                    sg_팦.eu.aiw.븹(shape, reader);
                    return;
                case "skew":
                case "wrap":
                case "bordertop":
                case "extrusion":
                case "callout":
                case "handles":
                case "anchorlock":
                case "borderleft":
                case "borderbottom":
                case "borderright":
                case "clippath":
                case "formulas":
                case "textdata":
                case "textpath":
                case "signatureline":
                    reader.뽭();
                    return;
                default:
                    reader.뽭();
                    return;
                }
            }
            /// <summary>
            /// Writes the VML child elements for a shape, chosen by its client-data object type.
            /// The call order sets the element order in the output. Notes write 빻, stroke dash,
            /// shadow, a path with connecttype "none", textbox and client data. 뺧 and 뺲 add stroke
            /// dash but no shadow to the control sequence. 뺑 writes only imagedata and lock. 뺜, 뺽,
            /// 뻓 and any unlisted type write nothing.
            /// </summary>
            private static void 비(sg_팦.eu shape, sg_섚 shapeType, sg_섻 writer) {
                switch (shape.bwk.빏()) {
                case sg_퐮.anp.뼕:
                    sg_팦.eu.aiw.빻(shape, writer);
                    sg_팦.eu.aiw.빏(shape, writer);
                    sg_팦.eu.aiw.빚(shape, writer);
                    sg_팦.eu.aiw.븹(shape, shapeType, writer, "none");
                    sg_팦.eu.aiw.비(shape, writer);
                    sg_팦.eu.aiw.뺑(shape, writer);
                    return;
                case sg_퐮.anp.뺆:
                case sg_퐮.anp.뻈:
                case sg_퐮.anp.뻞:
                case sg_퐮.anp.뻩:
                case sg_퐮.anp.뻴:
                case sg_퐮.anp.뻿:
                case sg_퐮.anp.뼊:
                    sg_팦.eu.aiw.빻(shape, writer);
                    sg_팦.eu.aiw.븹(shape, shapeType, writer, (string)null);
                    sg_팦.eu.aiw.븹(shape, shapeType, writer);
                    sg_팦.eu.aiw.비(shape, writer);
                    sg_팦.eu.aiw.뺑(shape, writer);
                    return;
                case sg_퐮.anp.뺧:
                case sg_퐮.anp.뺲:
                    sg_팦.eu.aiw.빻(shape, writer);
                    sg_팦.eu.aiw.빏(shape, writer);
                    sg_팦.eu.aiw.븹(shape, shapeType, writer, (string)null);
                    sg_팦.eu.aiw.븹(shape, shapeType, writer);
                    sg_팦.eu.aiw.비(shape, writer);
                    sg_팦.eu.aiw.뺑(shape, writer);
                    return;
                case sg_퐮.anp.뺑:
                    sg_팦.eu.aiw.빥(shape, writer);
                    sg_팦.eu.aiw.븹(shape, shapeType, writer);
                    return;
                case sg_퐮.anp.뺜:
                case sg_퐮.anp.뺽:
                case sg_퐮.anp.뻓:
                default:
                    return;
                }
            }
            /// <summary>
            /// Reads a fill element. state.븹 fills the property set through reader.빏, and reader.뽭
            /// then consumes the rest of the element the same way unhandled elements are consumed.
            /// </summary>
            private static void 빻(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.aje state;
                state = new sg_팦.eu.aiw.aje();
                state.gkq = reader;
                state.비 = shape.bwl;
                state.gkq.빏(new SimpleCallback(state.븹));
                state.gkq.뽭();
                return;
            }
            private static void 빰(sg_팦.eu shape, sg_섻 writer) {
                if (writer.빏() != sg_퍝.비)
                    return;
                writer.빚("v", "formulas");
                sg_팦.eu.aiw.븹(shape, writer, "if lineDrawn pixelLineWidth 0");
                sg_팦.eu.aiw.븹(shape, writer, "sum @0 1 0");
                sg_팦.eu.aiw.븹(shape, writer, "sum 0 0 @1");
                sg_팦.eu.aiw.븹(shape, writer, "prod @2 1 2");
                sg_팦.eu.aiw.븹(shape, writer, "prod @3 21600 pixelWidth");
                sg_팦.eu.aiw.븹(shape, writer, "prod @3 21600 pixelHeight");
                sg_팦.eu.aiw.븹(shape, writer, "sum @0 0 1");
                sg_팦.eu.aiw.븹(shape, writer, "prod @6 1 2");
                sg_팦.eu.aiw.븹(shape, writer, "prod @7 21600 pixelWidth");
                sg_팦.eu.aiw.븹(shape, writer, "sum @8 21600 0");
                sg_팦.eu.aiw.븹(shape, writer, "prod @7 21600 pixelHeight");
                sg_팦.eu.aiw.븹(shape, writer, "sum @10 21600 0");
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Writes one v:f element whose eqn attribute holds the equation text unchanged.
            /// </summary>
            private static void 븹(sg_팦.eu shape, sg_섻 writer, string equation) {
                writer.빚("v", "f");
                writer.뺆("eqn", equation);
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Reads imagedata only in reader mode sg_퍝.비, the same mode that writes the formulas.
            /// In any other mode it returns before registering the callback, so nothing from the
            /// element reaches the properties.
            /// </summary>
            private static void 빰(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.aiy state;
                state = new sg_팦.eu.aiw.aiy();
                state.gkj = reader;
                state.비 = shape;
                if (state.gkj.빏() != sg_퍝.비)
                    return;
                state.빏 = state.비.bwl;
                state.gkj.빏(new SimpleCallback(state.븹));
                return;
            }
            /// <summary>
            /// Writes v:imagedata for the image held in property 260. The image's relationship id
            /// is reused only when it already has one and its stored owner is the same object as
            /// shape.뿛().
            /// </summary>
            private static void 빥(sg_팦.eu shape, sg_섻 writer) {
                sg_팼.aea properties;
                properties = shape.bwl;
                writer.빚("v", "imagedata");
                sg_팦.aha image;
                image = properties.빚((sg_팼.뻴)260).뺧();
                string relationshipId;
                // Otherwise a new relationship id is created and the image data is registered
                // under the image relationship type. The id and the owner are then saved on the
                // image, so a later write from the same owner reuses them instead of adding a
                // duplicate relationship.
                if ((relationshipId = image.빏()) == null || (object)image.비() != (object)shape.뿛()) {
                    relationshipId = ((XmlPartWriter)writer).NextRelationshipId();
                    writer.븹(image.빚(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", relationshipId);
                    image.븹(relationshipId);
                    image.븹(shape.뿛());
                }
                // The four crop values come from properties 256 to 259. o:title is written only
                // when property 261 holds a non-empty string.
                writer.빚("croptop", properties.빚((sg_팼.뻴)256));
                writer.빚("cropbottom", properties.빚((sg_팼.뻴)257));
                writer.빚("cropleft", properties.빚((sg_팼.뻴)258));
                writer.빚("cropright", properties.빚((sg_팼.뻴)259));
                writer.비("o", "relid", (string)null, relationshipId);
                sg_팼 titleProperty = properties.빚((sg_팼.뻴)261);
                if (titleProperty != null) {
                    string title = titleProperty.빥();
                    if (!string.IsNullOrEmpty(title))
                        writer.비("o", "title", (string)null, title);
                }
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Reads a lock element. state.븹 stores its attributes into the shape's property set.
            /// </summary>
            internal static void 빥(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.aiz state;
                state = new sg_팦.eu.aiw.aiz();
                state.gkk = reader;
                state.비 = shape.bwl;
                state.gkk.빏(new SimpleCallback(state.븹));
                return;
            }
            /// <summary>
            /// Writes o:lock from two flag sets, property 127 and property 831. A set is dropped
            /// when the shape type's template has the same value. With a null shapeType the
            /// template value stays 0 and a present set is always kept. For example, flags 144
            /// against template 16 are kept and cause the element to be written.
            /// </summary>
            private static void 븹(sg_팦.eu shape, sg_섚 shapeType, sg_섻 writer) {
                sg_팼.aea properties;
                properties = shape.bwl;
                sg_팼 lockProperty;
                lockProperty = properties.빚((sg_팼.뻴)127);
                uint lockFlags = 0u;
                uint typeLockFlags = lockFlags;
                sg_팼 shapeTypeLockProperty;
                shapeTypeLockProperty = properties.빚((sg_팼.뻴)831);
                uint shapeTypeLockFlags = 0u;
                uint typeShapeTypeLockFlags = shapeTypeLockFlags;
                if (lockProperty != null) {
                    lockFlags = properties.비((sg_팼.뻴)127, 0u);
                    if (shapeType != null) {
                        typeLockFlags = shapeType.빏().쳠().비((sg_팼.뻴)127, 0u);
                        if (lockFlags == typeLockFlags)
                            lockProperty = null;
                    }
                }
                if (shapeTypeLockProperty != null) {
                    shapeTypeLockFlags = properties.비((sg_팼.뻴)831, 0u);
                    if (shapeType != null) {
                        typeShapeTypeLockFlags = shapeType.빏().쳠().비((sg_팼.뻴)831, 0u);
                        if (shapeTypeLockFlags == typeShapeTypeLockFlags)
                            shapeTypeLockProperty = null;
                    }
                }
                // The element appears only when at least one set survives. Each attribute line
                // passes both the shape's and the template's flags with one bit mask, for example
                // 128 for "aspectratio" and 2 for "adjustHandles".
                if (lockProperty != null || shapeTypeLockProperty != null) {
                    writer.빚("o", "lock");
                    writer.비("v", "ext", (string)null, "edit");
                    if (lockProperty != null) {
                        writer.븹(shapeType, "adjustHandles", lockFlags, typeLockFlags, 2u, true);
                        writer.븹(shapeType, "aspectratio", lockFlags, typeLockFlags, 128u, true);
                        writer.븹(shapeType, "cropping", lockFlags, typeLockFlags, 16u, true);
                        writer.븹(shapeType, "grouping", lockFlags, typeLockFlags, 1u, true);
                        writer.븹(shapeType, "position", lockFlags, typeLockFlags, 64u, true);
                        writer.븹(shapeType, "rotation", lockFlags, typeLockFlags, 256u, true);
                        writer.븹(shapeType, "selection", lockFlags, typeLockFlags, 32u, true);
                        writer.븹(shapeType, "text", lockFlags, typeLockFlags, 4u, true);
                        writer.븹(shapeType, "ungrouping", lockFlags, typeLockFlags, 512u, true);
                        writer.븹(shapeType, "verticies", lockFlags, typeLockFlags, 8u, true);
                    }
                    if (shapeTypeLockProperty != null)
                        writer.븹(shapeType, "shapetype", shapeTypeLockFlags, typeShapeTypeLockFlags, 8u, true);
                    ((XmlPartWriter)writer).WriteEndElement();
                }
                return;
            }
            /// <summary>
            /// Reads a path element. state.븹 stores its attributes into the shape's property set.
            /// </summary>
            private static void 빚(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.aja state;
                state = new sg_팦.eu.aiw.aja();
                state.gkl = reader;
                state.비 = shape.bwl;
                state.gkl.빏(new SimpleCallback(state.븹));
                return;
            }
            /// <summary>
            /// Writes v:path from property 383 of shape.쳠(). The starting value 57 is 32+16+8+1,
            /// the masks for shadowok, extrusionok, strokeok and fillok, with the gradientshapeok
            /// bit (2) clear.
            /// </summary>
            private static void 븹(sg_팦.eu shape, sg_섚 shapeType, sg_섻 writer, string connectType) {
                sg_팼.aea properties;
                properties = shape.쳠();
                sg_팼 pathProperty;
                pathProperty = properties.빚((sg_팼.뻴)383);
                uint pathFlags = 57u;
                uint typePathFlags = pathFlags;
                // A present value equal to the template's is dropped, so only differing flags are
                // written. When the property is absent, the value 57 is never written, because the
                // per-flag attributes need a surviving property.
                if (pathProperty != null) {
                    pathFlags = properties.비((sg_팼.뻴)383, 0u);
                    if (shapeType != null) {
                        typePathFlags = shapeType.빏().쳠().비((sg_팼.뻴)383, 0u);
                        if (pathFlags == typePathFlags)
                            pathProperty = null;
                    }
                }
                // A connect type alone is enough to emit the element. A note whose flags match its
                // template still gets v:path with just o:connecttype="none".
                if (pathProperty != null || connectType != null) {
                    writer.빚("v", "path");
                    if (pathProperty != null) {
                        writer.븹(shapeType, "shadowok", pathFlags, typePathFlags, 32u, false);
                        writer.븹(shapeType, "gradientshapeok", pathFlags, typePathFlags, 2u, true);
                        writer.븹(shapeType, "o", "extrusionok", pathFlags, typePathFlags, 16u, false);
                        writer.븹(shapeType, "strokeok", pathFlags, typePathFlags, 8u, false);
                        writer.븹(shapeType, "fillok", pathFlags, typePathFlags, 1u, false);
                    }
                    if (connectType != null)
                        writer.비("o", "connecttype", (string)null, connectType);
                    ((XmlPartWriter)writer).WriteEndElement();
                }
                return;
            }
            /// <summary>
            /// Reads a shadow element. state.븹 stores its attributes into the shape's property set.
            /// </summary>
            private static void 빏(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.ajb state;
                state = new sg_팦.eu.aiw.ajb();
                state.gkm = reader;
                state.비 = shape.bwl;
                state.gkm.빏(new SimpleCallback(state.븹));
                return;
            }
            /// <summary>
            /// Writes v:shadow every time it is called, with the on flag, color (property 513) and
            /// obscured flag.
            /// </summary>
            private static void 빚(sg_팦.eu shape, sg_섻 writer) {
                sg_팼.aea properties;
                properties = shape.bwl;
                writer.빚("v", "shadow");
                writer.븹("on", properties.븹(sg_팼.뼶.비));
                writer.비("color", properties.빚((sg_팼.뻴)513));
                writer.븹("obscured", properties.븹(sg_팼.뼶.븹));
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Reads a stroke element. state.븹 stores its attributes into the shape's property set.
            /// </summary>
            private static void 비(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.ajc state;
                state = new sg_팦.eu.aiw.ajc();
                state.gkn = reader;
                state.비 = shape.bwl;
                state.gkn.빏(new SimpleCallback(state.븹));
                return;
            }
            /// <summary>
            /// Writes v:stroke only for a dash style. A missing property 462, or a value of 0,
            /// writes nothing. 0 maps to "solid" in the name conversion, so a solid line needs no
            /// element.
            /// </summary>
            private static void 빏(sg_팦.eu shape, sg_섻 writer) {
                sg_팼 dashProperty;
                dashProperty = shape.bwl.빚((sg_팼.뻴)462);
                if (dashProperty == null)
                    return;
                sg_팦.aki dashStyle;
                dashStyle = (sg_팦.aki)(int)dashProperty.비();
                if ((int)dashStyle == 0)
                    return;
                writer.빚("v", "stroke");
                writer.뺆("dashstyle", sg_팦.eu.aiw.븹(dashStyle));
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Reads a textbox. A new text frame is created and stored both in the state and in
            /// shape.bwm, replacing any frame the shape had. Properties 139 and 133 are set to 2
            /// and 1 before parsing, so attributes read afterwards can overwrite them.
            /// </summary>
            private static void 븹(sg_팦.eu shape, sg_섰 reader) {
                sg_팦.eu.aiw.ajd state;
                state = new sg_팦.eu.aiw.ajd();
                state.gko = reader;
                state.gkp = shape;
                sg_팼.aea properties;
                properties = state.gkp.bwl;
                state.빏 = state.gkp.bwm = new sg_팱((sg_팱.agw)state.gkp, (string)null, (sg_팱.akq)530);
                properties.븹((sg_팼.뻴)139, 2u);
                properties.븹((sg_팼.뻴)133, 1u);
                // Attributes are read through reader.빏 with state.비, and the child content through
                // reader.비 with state.븹.
                state.gko.빏(new SimpleCallback(state.비));
                state.gko.비((string)null, new SimpleCallback(state.븹));
                return;
            }
            /// <summary>
            /// Writes v:textbox with a div inside it, only for shapes that 빏(shape) reports as
            /// carrying text. The five listed object types also get o:singleclick="f", and only
            /// they write the frame's text content into the div.
            /// </summary>
            private static void 비(sg_팦.eu shape, sg_섻 writer) {
                if (!sg_팦.eu.빏(shape))
                    return;
                sg_팱 textFrame = shape.bwm;
                sg_퐮.anp objectType = shape.bwk.빏();
                writer.빚("v", "textbox");
                writer.비("style", shape);
                writer.븹("inset", shape);
                switch (objectType) {
                case sg_퐮.anp.뺆:
                case sg_퐮.anp.뺧:
                case sg_퐮.anp.뺲:
                case sg_퐮.anp.뻈:
                case sg_퐮.anp.뻿:
                    writer.비("o", "singleclick", (string)null, "f");
                    break;
                }
                writer.븹("div");
                string alignment;
                // Only Left, Center and Right become a text-align style. Any other alignment
                // leaves the div without a style attribute.
                switch (textFrame.뻈()) {
                case SpreadsheetGear.HAlign.Left:
                    alignment = "left";
                    break;
                case SpreadsheetGear.HAlign.Center:
                    alignment = "center";
                    break;
                case SpreadsheetGear.HAlign.Right:
                    alignment = "right";
                    break;
                default:
                    alignment = null;
                    break;
                }
                if (alignment != null)
                    writer.뺆("style", "text-align:" + alignment);
                switch (objectType) {
                case sg_퐮.anp.뺆:
                case sg_퐮.anp.뺧:
                case sg_퐮.anp.뺲:
                case sg_퐮.anp.뻈:
                case sg_퐮.anp.뻿:
                    textFrame.븹(writer);
                    break;
                }
                ((XmlPartWriter)writer).WriteEndElement();
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Writes one shape, or a group recursively, as VML. For 뾤 shapes, and 뾯 groups whose 뿅
            /// is not akm.븹, the children are written one after another with no wrapper element. A
            /// 뾯 group with 뿅 akm.븹 is wrapped in v:group only when 뽭 is true. When 뽭 is false,
            /// neither the group nor its children are written.
            /// </summary>
            internal static void 븹(sg_팦.eu.ev drawing, sg_팦.eu shape, sg_섻 writer) {
                if (shape.뾤()) {
                    for (sg_팦.eu child = shape.bwe.뻩(); child != null; child = child.뽌())
                        sg_팦.eu.aiw.븹(drawing, child, writer);
                    return;
                }
                if (shape.뾯()) {
                    if (shape.뿅() != sg_팦.akm.븹) {
                        for (sg_팦.eu child = shape.bwe.뻩(); child != null; child = child.뽌())
                            sg_팦.eu.aiw.븹(drawing, child, writer);
                        return;
                    }
                    if (shape.뽭()) {
                        writer.빚("v", "group");
                        sg_팦.eu.aiw.븹(shape, writer);
                        writer.븹("style", shape, false);
                        double left;
                        double top;
                        double width;
                        double height;
                        // Children use their own position and size, and top-level groups use their
                        // anchor. Each value is multiplied by 12700/100 and rounded. For example,
                        // 100 gives 12700, and 37.5 gives 4762.5, which Math.Round's default
                        // to-even rounding makes 4762.
                        if (shape.IsChild) {
                            left = System.Math.Round(shape.뺜(false) * 12700d / 100d);
                            top = System.Math.Round(shape.빻(false) * 12700d / 100d);
                            width = System.Math.Round(shape.쀇() * 12700d / 100d);
                            height = System.Math.Round(shape.샘() * 12700d / 100d);
                        }
                        else {
                            sg_팦.eu.ajg anchor;
                            anchor = shape.bwf;
                            left = System.Math.Round(anchor.뻴() * 12700d / 100d);
                            top = System.Math.Round(anchor.뻩() * 12700d / 100d);
                            width = System.Math.Round(anchor.뻞() * 12700d / 100d);
                            height = System.Math.Round(anchor.뻓() * 12700d / 100d);
                        }
                        writer.븹("coordorigin", left, top);
                        writer.븹("coordsize", width, height);
                        // The lock element is written with a null shape type, so any lock flags
                        // the group has are written without comparison to a template.
                        sg_팦.eu.aiw.븹(shape, (sg_섚)null, writer);
                        for (sg_팦.eu child = shape.bwe.뻩(); child != null; child = child.뽌())
                            sg_팦.eu.aiw.븹(drawing, child, writer);
                        ((XmlPartWriter)writer).WriteEndElement();
                    }
                    return;
                }
                // A shape that is not a group is written only when 빚(shape) allows it.
                if (!sg_팦.eu.빚(shape))
                    return;
                shape.bwl.븹(false);
                sg_팦.뻈 type = shape.bwn;
                string prefix = "_x0000_t";
                // The shape-type id is "_x0000_t" followed by the byte value of bwn. For example,
                // a value of 75 gives "_x0000_t75", and every shape of that type refers to this
                // one id.
                int typeNumber = (byte)type;
                string shapeTypeId = string.Concat(prefix, typeNumber.ToString());
                sg_섏 vmlContext = ((XmlPartWriter)writer).GetDocument();
                sg_섚 shapeType;
                if (!vmlContext.븹(shapeTypeId, out shapeType)) {
                    shapeType = new sg_섚(drawing.뻈(), drawing);
                    sg_팦.eu templateShape = shapeType.빏();
                    sg_팼.aea templateProperties = templateShape.쳠();
                    shapeType.븹(shapeTypeId);
                    shapeType.븹(type);
                    writer.빚("v", "shapetype");
                    writer.뺆("id", shapeTypeId);
                    writer.뺆("coordsize", "21600,21600");
                    writer.빰("o", "spt", (int)(byte)type);
                    // Three types get a fixed path and template defaults. Every other type gets
                    // only the coordinate size and spt attributes.
                    switch (type) {
                    case sg_팦.뻈.웜:
                        writer.뺆("path", "m,l,21600r21600,l21600,xe");
                        templateProperties.븹(sg_팼.alj.빰, false);
                        templateProperties.븹(sg_팼.alj.빥, false);
                        templateProperties.븹(sg_팼.alj.빚, false);
                        templateProperties.븹(sg_팼.alj.븹, false);
                        templateProperties.븹(sg_팼.뽁.빚, true);
                        break;
                    case sg_팦.뻈.웧:
                        writer.뺆("path", "m,l,21600r21600,l21600,xe");
                        templateProperties.븹(sg_팼.alj.비, true);
                        break;
                    case sg_팦.뻈.셲:
                        writer.븹("o", "preferrelative", true);
                        writer.뺆("path", "m@4@5l@4@11@9@11@9@5xe");
                        writer.빏("filled", false);
                        writer.빏("stroked", false);
                        templateProperties.븹(sg_팼.alj.빥, false);
                        templateProperties.븹(sg_팼.alj.비, true);
                        templateProperties.븹(sg_팼.뼫.뺆, true);
                        break;
                    }
                    writer.빚("v", "stroke");
                    writer.뺆("joinstyle", "miter");
                    ((XmlPartWriter)writer).WriteEndElement();
                    sg_팦.eu.aiw.빰(shape, writer);
                    // The template's path is written with connecttype "rect" and its lock with no
                    // base type, so its full values are written. Later shapes compare their flags
                    // with these same template values and omit any that match.
                    sg_팦.eu.aiw.븹(templateShape, (sg_섚)null, writer, "rect");
                    sg_팦.eu.aiw.븹(templateShape, (sg_섚)null, writer);
                    ((XmlPartWriter)writer).WriteEndElement();
                    vmlContext.븹(shapeType);
                }
                // The shape element refers to its type as "#" plus the type id. It then gets the
                // attributes and the object-type-specific children.
                writer.빚("v", "shape");
                sg_팦.eu.aiw.븹(shape, writer);
                writer.뺆("type", string.Concat("#", shapeTypeId));
                sg_팦.eu.aiw.뺆(shape, writer);
                sg_팦.eu.aiw.비(shape, shapeType, writer);
                ((XmlPartWriter)writer).WriteEndElement();
                return;
            }
            /// <summary>
            /// Writes the shape's id. The generated "_x0000_s" plus 사() value is used unless
            /// property 896 holds a non-empty name. In that case the generated id goes to o:spid
            /// and the name, encoded with XmlConvert.EncodeLocalName, becomes the id, so "My Box"
            /// becomes "My_x0020_Box".
            /// </summary>
            private static void 븹(sg_팦.eu shape, sg_섻 writer) {
                bool idWritten = false;
                string shapeId = "_x0000_s" + shape.사().ToString();
                sg_팼 nameProperty;
                int index;
                nameProperty = shape.bwl.븹((sg_팼.뻴)896, out index);
                if (nameProperty != null) {
                    string name = nameProperty.빥();
                    if (!string.IsNullOrEmpty(name)) {
                        writer.비("o", "spid", (string)null, shapeId);
                        writer.뺆("id", System.Xml.XmlConvert.EncodeLocalName(name));
                        idWritten = true;
                    }
                }
                if (!idWritten)
                    writer.뺆("id", shapeId);
                return;
            }
            /// <summary>
            /// Maps a VML dash-style name to aki. "shortddashdotdot" is read the same as
            /// "shortdashdotdot", and any unknown name, including "solid", gives aki.븹.
            /// </summary>
            private static sg_팦.aki 빚(string dashStyle) {
                switch (dashStyle) {
                case "shortdash":
                    return sg_팦.aki.비;
                case "shortdot":
                    return sg_팦.aki.빏;
                case "shortdashdot":
                    return sg_팦.aki.빚;
                case "shortdashdotdot":
                case "shortddashdotdot":
                    return sg_팦.aki.빥;
                case "dot":
                    return sg_팦.aki.빰;
                case "dash":
                    return sg_팦.aki.빻;
                case "longdash":
                    return sg_팦.aki.뺆;
                case "dashdot":
                    return sg_팦.aki.뺑;
                case "longdashdot":
                    return sg_팦.aki.뺜;
                case "longdashdotdot":
                    return sg_팦.aki.뺧;
                default:
                    return sg_팦.aki.븹;
                }
            }
            /// <summary>
            /// Turns aki back into a dash-style name. aki.븹 and any unlisted value give "solid", so
            /// reading and then writing changes "shortddashdotdot" into "shortdashdotdot".
            /// </summary>
            private static string 븹(sg_팦.aki dashStyle) {
                switch (dashStyle) {
                case sg_팦.aki.비:
                    return "shortdash";
                case sg_팦.aki.빏:
                    return "shortdot";
                case sg_팦.aki.빚:
                    return "shortdashdot";
                case sg_팦.aki.빥:
                    return "shortdashdotdot";
                case sg_팦.aki.빰:
                    return "dot";
                case sg_팦.aki.빻:
                    return "dash";
                case sg_팦.aki.뺆:
                    return "longdash";
                case sg_팦.aki.뺑:
                    return "dashdot";
                case sg_팦.aki.뺜:
                    return "longdashdot";
                case sg_팦.aki.뺧:
                    return "longdashdotdot";
                default:
                    return "solid";
                }
            }
            /// <summary>
            /// Maps an object type to its ObjectType name. Types with no entry return null, for
            /// example 뺑 and 뼠.
            /// </summary>
            internal static string 븹(sg_퐮.anp objectType) {
                switch (objectType) {
                case sg_퐮.anp.뼕:
                    return "Note";
                case sg_퐮.anp.뺆:
                    return "Button";
                case sg_퐮.anp.뺧:
                    return "Checkbox";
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
            /// Maps an ObjectType name back to an object type. The five listed shape names and any
            /// unknown name all give 뼠, which has no name in the forward mapping, so those names
            /// are not written back.
            /// </summary>
            internal static sg_퐮.anp 빏(string objectTypeName) {
                switch (objectTypeName) {
                case "Note":
                    return sg_퐮.anp.뼕;
                case "Button":
                    return sg_퐮.anp.뺆;
                case "Checkbox":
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
                case "LineA":
                case "Movie":
                case "RectA":
                case "Shape":
                case "Group":
                default:
                    return sg_퐮.anp.뼠;
                }
            }
        }
    }
}
