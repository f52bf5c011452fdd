/*
 * Maps shape settings to and from VML markup for a spreadsheet drawing part. Paired Parse and
 * Format helpers turn attribute strings such as dash styles, control kinds and text alignments
 * into enum values and back. Small parser classes each receive one attribute or child element at a
 * time from a DrawingPartReader and store what they recognise into a shape's property list, text
 * body, control record or anchor. The parsers hold no state beyond public fields that the caller
 * fills before dispatching. ChildAnchor converts a grouped shape's bounds between absolute values
 * and fractions of its parent group, and ClientAnchor fits chart-hosted anchors to their host.
 */
using System;
using System.Xml;

internal partial class ShapeFactory : IDrawingNode
{
  internal partial class ShapeImpl : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, IShapeList, IShapePropertySource, IDrawingNode, TextBody.ITextBodyHost, ITextBodySource
  {
    internal partial class ShapeAttributeMapper
    {
      /// <summary>
      /// Writes the identifying attributes of a shape element. The generated id is the fixed prefix
      /// plus MsoID, so MsoID 1025 gives "_x0000_s1025". A non-empty ShapeName property moves that
      /// generated id into o:spid and uses the name as id instead. Otherwise the generated id
      /// becomes id and no o:spid is written.
      /// </summary>
      private static void WriteShapeId(ShapeFactory.ShapeImpl shape, VmlShapeWriter writer)
      {
        bool written = false;
        string spid = "_x0000_s" + shape.MsoID.ToString();
        // The out index from Find is discarded; only the property itself is used here.
        ShapeProperty nameProperty = shape._properties.Find(ShapeProperty.PropertyId.ShapeName, out int _);
        if (nameProperty != null)
        {
          string name = nameProperty.StringValue;
          if (!string.IsNullOrEmpty(name))
          {
            writer.WriteAttribute("o", "spid", (string) null, spid);
            // EncodeLocalName escapes characters that are not valid in an XML name, so a name such
            // as "Text Box 1" is written as "Text_x0020_Box_x0020_1".
            writer.WriteAttribute("id", XmlConvert.EncodeLocalName(name));
            written = true;
          }
        }
        // A missing property, a null value and an empty string all fall through to the generated
        // id.
        if (written)
          return;
        writer.WriteAttribute("id", spid);
      }

      /// <summary>
      /// Converts a VML dashstyle value into the stored line dashing code. Matching is exact and
      /// case-sensitive, and any unlisted value, including null, gives Solid. The strings are the
      /// ones FormatDashStyle writes, so a value written by it reads back to the same code.
      /// </summary>
      private static ShapeFactory.StatusCode ParseDashStyle(string value)
      {
        switch (value)
        {
          case "shortdash":
            return ShapeFactory.StatusCode.DashSys;
          case "shortdot":
            return ShapeFactory.StatusCode.DotSys;
          case "shortdashdot":
            return ShapeFactory.StatusCode.DashDotSys;
          case "shortddashdotdot":
            return ShapeFactory.StatusCode.DashDotDotSys;
          case "dot":
            return ShapeFactory.StatusCode.Dot;
          case "dash":
            return ShapeFactory.StatusCode.Dash;
          case "longdash":
            return ShapeFactory.StatusCode.LongDash;
          case "dashdot":
            return ShapeFactory.StatusCode.DashDot;
          case "longdashdot":
            return ShapeFactory.StatusCode.LongDashDot;
          case "longdashdotdot":
            return ShapeFactory.StatusCode.LongDashDotDot;
          default:
            return ShapeFactory.StatusCode.Solid;
        }
      }

      /// <summary>
      /// Inverse of ParseDashStyle: each listed code gets its string, and any other code is written
      /// as "solid", which ParseDashStyle reads back as Solid through its default branch.
      /// </summary>
      private static string FormatDashStyle(ShapeFactory.StatusCode dashStyle)
      {
        switch (dashStyle)
        {
          case ShapeFactory.StatusCode.DashSys:
            return "shortdash";
          case ShapeFactory.StatusCode.DotSys:
            return "shortdot";
          case ShapeFactory.StatusCode.DashDotSys:
            return "shortdashdot";
          case ShapeFactory.StatusCode.DashDotDotSys:
            return "shortddashdotdot";
          case ShapeFactory.StatusCode.Dot:
            return "dot";
          case ShapeFactory.StatusCode.Dash:
            return "dash";
          case ShapeFactory.StatusCode.LongDash:
            return "longdash";
          case ShapeFactory.StatusCode.DashDot:
            return "dashdot";
          case ShapeFactory.StatusCode.LongDashDot:
            return "longdashdot";
          case ShapeFactory.StatusCode.LongDashDotDot:
            return "longdashdotdot";
          default:
            return "solid";
        }
      }

      /// <summary>
      /// Names the legacy object kind for client data. Only the ten listed kinds have names; any
      /// other kind returns null, so callers must handle a missing name.
      /// </summary>
      internal static string GetObjectTypeName(ObjRecord.ObjType objectType)
      {
        switch (objectType)
        {
          case ObjRecord.ObjType.Comment:
            return "Note";
          case ObjRecord.ObjType.Button:
            return "Button";
          case ObjRecord.ObjType.CheckBox:
            return "Checkbox";
          case ObjRecord.ObjType.ComboBox:
            return "Drop";
          case ObjRecord.ObjType.GroupBox:
            return "GBox";
          case ObjRecord.ObjType.Label:
            return "Label";
          case ObjRecord.ObjType.ListBox:
            return "List";
          case ObjRecord.ObjType.OptionButton:
            return "Radio";
          case ObjRecord.ObjType.ScrollBar:
            return "Scroll";
          case ObjRecord.ObjType.Spinner:
            return "Spin";
          default:
            return (string) null;
        }
      }

      /// <summary>
      /// Inverse of GetObjectTypeName for the ten named kinds. Any other string, including null,
      /// gives MSODrawing, so an unnamed object reads back as a plain drawing rather than a
      /// control.
      /// </summary>
      internal static ObjRecord.ObjType ParseObjectType(string value)
      {
        switch (value)
        {
          case "Note":
            return ObjRecord.ObjType.Comment;
          case "Button":
            return ObjRecord.ObjType.Button;
          case "Checkbox":
            return ObjRecord.ObjType.CheckBox;
          case "Drop":
            return ObjRecord.ObjType.ComboBox;
          case "GBox":
            return ObjRecord.ObjType.GroupBox;
          case "Label":
            return ObjRecord.ObjType.Label;
          case "List":
            return ObjRecord.ObjType.ListBox;
          case "Radio":
            return ObjRecord.ObjType.OptionButton;
          case "Scroll":
            return ObjRecord.ObjType.ScrollBar;
          case "Spin":
            return ObjRecord.ObjType.Spinner;
          default:
            return ObjRecord.ObjType.MSODrawing;
        }
      }

      /// <summary>
      /// Compares exact, case-sensitive strings. Anything unmatched, including null and "Left"
      /// itself, gives Left.
      /// </summary>
      internal static SpreadsheetGear.HAlign ParseHorizontalAlignment(string value)
      {
        if (value == "Center")
          return SpreadsheetGear.HAlign.Center;
        if (value == "Right")
          return SpreadsheetGear.HAlign.Right;
        if (value == "Justify")
          return SpreadsheetGear.HAlign.Justify;
        return value == "Distributed" ? SpreadsheetGear.HAlign.Distributed : SpreadsheetGear.HAlign.Left;
      }

      /// <summary>
      /// Writes the names that ParseHorizontalAlignment accepts. Every unlisted alignment is
      /// written as "Left", so it reads back as Left rather than as its own value.
      /// </summary>
      internal static string FormatHorizontalAlignment(SpreadsheetGear.HAlign alignment)
      {
        switch (alignment)
        {
          case SpreadsheetGear.HAlign.Center:
            return "Center";
          case SpreadsheetGear.HAlign.Right:
            return "Right";
          case SpreadsheetGear.HAlign.Justify:
            return "Justify";
          case SpreadsheetGear.HAlign.Distributed:
            return "Distributed";
          default:
            return "Left";
        }
      }

      /// <summary>
      /// Follows the same scheme as ParseHorizontalAlignment, with Top as the fallback for unknown
      /// or missing text.
      /// </summary>
      internal static SpreadsheetGear.VAlign ParseVerticalAlignment(string value)
      {
        if (value == "Center")
          return SpreadsheetGear.VAlign.Center;
        if (value == "Bottom")
          return SpreadsheetGear.VAlign.Bottom;
        if (value == "Justify")
          return SpreadsheetGear.VAlign.Justify;
        return value == "Distributed" ? SpreadsheetGear.VAlign.Distributed : SpreadsheetGear.VAlign.Top;
      }

      /// <summary>
      /// Counterpart of ParseVerticalAlignment; unlisted alignments are written as "Top" and read
      /// back as Top.
      /// </summary>
      internal static string FormatVerticalAlignment(SpreadsheetGear.VAlign alignment)
      {
        switch (alignment)
        {
          case SpreadsheetGear.VAlign.Center:
            return "Center";
          case SpreadsheetGear.VAlign.Bottom:
            return "Bottom";
          case SpreadsheetGear.VAlign.Justify:
            return "Justify";
          case SpreadsheetGear.VAlign.Distributed:
            return "Distributed";
          default:
            return "Top";
        }
      }

      public ShapeAttributeMapper()
      {
      }
      
      /// <summary>
      /// Reads the child elements of a shape's client data. The caller sets the public fields for
      /// the shape being loaded and then calls ReadElement once per child element. Each call either
      /// consumes that element into one of the targets or skips it. Each case dereferences only its
      /// own target, so a target is needed only when one of its elements appears.
      /// </summary>
      private sealed class ClientDataParser
      {
        public DrawingPartReader Reader;
        public ShapeFactory.ShapeClientKind Mode;
        public ShapeFactory.ShapeImpl.ClientAnchor Anchor;
        public ObjRecord Record;
        /// <summary>
        /// Holds a control value: either the Checked value or the zero-based selection from Sel.
        /// The two elements share this field.
        /// </summary>
        public int State;
        public Comment Note;
        /// <summary>
        /// HasRow and HasColumn record that Row and Column were present, so an explicit 0 can be
        /// told apart from the default.
        /// </summary>
        public bool HasRow;
        public bool HasColumn;
        public TextBody Text;
        public ObjRecord.ControlRecord Control;
        public ObjRecord.ControlRecord.ListRecord List;
        public ShapeFactory.ShapeImpl Shape;

        internal void ReadElement()
        {
          string localName = this.Reader.LocalName();
          switch (localName)
          {
            // The anchor text is a list of eight integers: left column, left offset, top row, top
            // offset, right column, right offset, bottom row and bottom offset. The offsets are
            // pixels and are converted to points with the reader's converter.
            case "Anchor":
              RenderDevice converter = this.Reader.GetOffsetConverter();
              string text = this.Reader.ReadElementText();
              int length = text.Length;
              int position = 0;
              int index = 0;
              // Digits collect in a shared scratch buffer, which is cleared after each number is
              // taken.
              EscapedNameBuffer buffer = EscapedNameBuffer.SharedScratch;
              short leftColumn = 0;
              double leftOffset = 0.0;
              int topRow = 0;
              double topOffset = 0.0;
              short rightColumn = 0;
              double rightOffset = 0.0;
              int bottomRow = 0;
              double bottomOffset = 0.0;
              // Any non-digit ends the current number. For "1, 15, 2, 10, 3, 15, 4, 5" the numbers
              // come out in that order, and runs of separators produce nothing because the buffer
              // is empty.
              while (position < length)
              {
                char c = text[position++];
                int op;
                if (char.IsDigit(c))
                {
                  buffer.Append(c);
                  // A digit at the very end of the text must flush the number itself, because no
                  // separator follows it.
                  op = position == length ? (buffer.Length() > 0 ? 1 : 0) : 0;
                }
                else
                  op = buffer.Length() > 0 ? 1 : 0;
                if (op != 0)
                {
                  // A number that fails to parse still advances index, so later values keep their
                  // positions. Values past the eighth are read but not stored.
                  if (this.Reader.TryParseInt(buffer, out int value))
                  {
                    switch (index)
                    {
                      case 0:
                        leftColumn = (short) value;
                        break;
                      case 1:
                        leftOffset = converter.PixelsToPointsX(value);
                        break;
                      case 2:
                        topRow = value;
                        break;
                      case 3:
                        topOffset = converter.PixelsToPointsY(value);
                        break;
                      case 4:
                        rightColumn = (short) value;
                        break;
                      case 5:
                        rightOffset = converter.PixelsToPointsX(value);
                        break;
                      case 6:
                        bottomRow = value;
                        break;
                      case 7:
                        bottomOffset = converter.PixelsToPointsY(value);
                        break;
                    }
                  }
                  ++index;
                  buffer.SetLength(0);
                }
              }
              // Only worksheet-hosted shapes take the parsed cell anchor; in other modes the text
              // is read and dropped.
              switch (this.Mode)
              {
                case ShapeFactory.ShapeClientKind.Worksheet:
                  this.Anchor.SetAnchor(leftColumn, leftOffset, topRow, topOffset, rightColumn, rightOffset, bottomRow, bottomOffset);
                  break;
              }
              break;
            case "AutoFill":
              this.Record.SetAutoFill(this.Reader.ReadBoolean(true));
              break;
            case "AutoLine":
              this.Record.SetAutoLine(this.Reader.ReadBoolean(true));
              break;
            case "Checked":
              // The limits passed to ReadIntContent here are 0 and 2.
              this.State = this.Reader.ReadIntContent(0, 2);
              break;
            case "FirstButton":
              this.Record.SetFirstButton(this.Reader.ReadBoolean(true));
              break;
            case "FmlaLink":
              this.Record.SetLinkedCellFormula(this.Reader.ReadElementText(), false, true);
              break;
            case "FmlaMacro":
              this.Record.SetMacro(this.Reader.ReadElementText());
              break;
            case "FmlaRange":
              this.Record.SetListFillRange(this.Reader.ReadElementText(), true);
              break;
            case "PrintObject":
              this.Record.SetPrintable(this.Reader.ReadBoolean(true));
              break;
            case "Row":
              // The limits 1048575 and 16383 are the last zero-based row and column of a
              // worksheet.
              this.Note.Row = this.Reader.ReadIntContent(0, 1048575);
              this.HasRow = true;
              break;
            case "Column":
              this.Note.Column = this.Reader.ReadIntContent(0, 16383);
              this.HasColumn = true;
              break;
            case "Locked":
              this.Record.SetLocked(this.Reader.ReadBoolean(true));
              break;
            case "LockText":
              this.Text.LockText = this.Reader.ReadBoolean(true);
              break;
            case "Dx":
              // Dx and the scroll values below share the limits 0 to 65535.
              this.Control.SetDx(this.Reader.ReadIntContent(0, (int) ushort.MaxValue));
              break;
            case "Horiz":
              this.Control.SetHorizontal(this.Reader.ReadBoolean(true));
              break;
            case "Max":
              this.Control.SetMax((double) this.Reader.ReadIntContent(0, (int) ushort.MaxValue));
              break;
            case "Min":
              this.Control.SetMin((double) this.Reader.ReadIntContent(0, (int) ushort.MaxValue));
              break;
            case "Inc":
              this.Control.SetIncrement((double) this.Reader.ReadIntContent(0, (int) ushort.MaxValue));
              break;
            case "Page":
              this.Control.SetPage((double) this.Reader.ReadIntContent(0, (int) ushort.MaxValue));
              break;
            case "Val":
              // Written raw: Val comes before Min and Max, so SetCurrent's range check could reject it.
              this.Control.WriteCurrent((double) this.Reader.ReadIntContent(0, (int) ushort.MaxValue));
              break;
            case "MoveWithCells":
              // Placement flags are only added here, never cleared. An explicit false adds
              // DontMove, and a true value leaves the flags as they are.
              if (this.Anchor == null || this.Reader.ReadBoolean(false))
                break;
              this.Anchor.SetPlacementFlags(this.Anchor.GetPlacementFlags() | ShapeFactory.ShapeImpl.AnchorPlacement.DontMove);
              break;
            case "SizeWithCells":
              // Mirrors MoveWithCells: an explicit false adds DontSize.
              if (this.Anchor == null || this.Reader.ReadBoolean(false))
                break;
              this.Anchor.SetPlacementFlags(this.Anchor.GetPlacementFlags() | ShapeFactory.ShapeImpl.AnchorPlacement.DontSize);
              break;
            case "Sel":
              // Sel is one-based in the markup and stored zero-based, so Sel 3 becomes State 2.
              this.State = this.Reader.ReadIntContent(0, int.MaxValue) - 1;
              break;
            case "SelType":
              this.List.SetSelectionMode(ObjRecord.ControlRecord.ListRecord.ParseVmlSelectionMode(this.Reader.ReadElementText()));
              break;
            case "NoThreeD":
              this.Record.SetNoThreeD(this.Reader.ReadBoolean(true));
              break;
            case "NoThreeD2":
              // NoThreeD2 goes to the list record, while NoThreeD above goes to the object record.
              this.List.SetNoThreeD(this.Reader.ReadBoolean(true));
              break;
            case "DropLines":
              this.List.SetDropLines(this.Reader.ReadIntContent(0, (int) ushort.MaxValue));
              break;
            case "ListItem":
              // Each ListItem is appended, so the items keep document order.
              this.List.AddItem(this.Reader.ReadElementText());
              break;
            case "TextHAlign":
              this.Text.HorizontalAlignment = ShapeFactory.ShapeImpl.ShapeAttributeMapper.ParseHorizontalAlignment(this.Reader.ReadElementText());
              break;
            case "TextVAlign":
              this.Text.VerticalAlignment = ShapeFactory.ShapeImpl.ShapeAttributeMapper.ParseVerticalAlignment(this.Reader.ReadElementText());
              break;
            case "Visible":
              // Visibility is only switched on here. A false value leaves both the note and the
              // shape as they were.
              if (!this.Reader.ReadBoolean(true))
                break;
              this.Note.SetVisible(true);
              this.Shape.SetVisible(true);
              break;
            // These known elements are skipped the same way as unknown ones in the default branch.
            case "Accel2":
            case "Camera":
            case "Cancel":
            case "MapOCX":
            case "VTEdit":
            case "MultiSel":
            case "AutoPict":
            case "FmlaPict":
            case "Disabled":
            case "FmlaTxbx":
            case "ValidIds":
            case "WidthMin":
            case "Colored":
            case "Default":
            case "Dismiss":
            case "VScroll":
            case "DefaultSize":
            case "AutoScale":
            case "ColHidden":
            case "RowHidden":
            case "DropStyle":
            case "FmlaGroup":
            case "JustLastX":
            case "MultiLine":
            case "DDE":
            case "LCT":
            case "CF":
            case "Accel":
            case "UIObj":
            case "Help":
            case "ScriptText":
            case "SecretEdit":
            case "RecalcAlways":
            case "ScriptExtended":
            case "ScriptLanguage":
            case "ScriptLocation":
              this.Reader.SkipElement();
              break;
            default:
              this.Reader.SkipElement();
              break;
          }
        }
      }
      
      /// <summary>
      /// Reads the attributes of a picture's image data element. The caller positions the reader on
      /// each attribute and calls ReadAttribute. relid loads the picture into Shape, title and the
      /// crop edges go to Properties, and every other attribute is passed over.
      /// </summary>
      private sealed class ImageDataParser
      {
        public DrawingPartReader Reader;
        public ShapeFactory.ShapeImpl Shape;
        public ShapeProperty.ShapePropertyList Properties;

        internal void ReadAttribute()
        {
          switch (this.Reader.CurrentLocalName())
          {
            case "relid":
              // The relationship id is resolved to a URI, and the picture is loaded from the
              // reader's package.
              Uri uri = this.Reader.GetRelatedUri(this.Reader.GetValue());
              ShapeFactory.ShapeImpl.LoadPicture(this.Shape, this.Reader.GetPackage(), 0, uri);
              break;
            case "title":
              this.Properties.SetString(ShapeProperty.PropertyId.PictureName, this.Reader.GetValue());
              break;
            case "cropbottom":
              uint cropBottom;
              // A crop value that TryParseFraction rejects leaves the crop property unset; this
              // holds for all four edges.
              if (!this.Reader.TryParseFraction(this.Reader.GetValue(), out cropBottom))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.CropFromBottom, cropBottom);
              break;
            case "cropleft":
              uint cropLeft;
              if (!this.Reader.TryParseFraction(this.Reader.GetValue(), out cropLeft))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.CropFromLeft, cropLeft);
              break;
            case "cropright":
              uint cropRight;
              if (!this.Reader.TryParseFraction(this.Reader.GetValue(), out cropRight))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.CropFromRight, cropRight);
              break;
            case "croptop":
              uint cropTop;
              if (!this.Reader.TryParseFraction(this.Reader.GetValue(), out cropTop))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.CropFromTop, cropTop);
              break;
            case "althref":
            case "bilevel":
            case "blacklevel":
            case "chromakey":
            case "detectmouseclick":
            case "embosscolor":
            case "gain":
            case "gamma":
            case "grayscale":
            case "href":
            case "id":
            case "movie":
            case "oleid":
            case "pict":
            case "recolortarget":
            case "src":
              // Recognised but unused attributes and unknown ones both end in NoOp.
              this.Reader.NoOp();
              break;
            default:
              this.Reader.NoOp();
              break;
          }
        }
      }
      
      /// <summary>
      /// Maps shape lock attributes onto flags, one flag per attribute. Each value is read with
      /// GetBooleanAttribute. shapetype is the exception: it lands in the text flag group instead
      /// of the protection flags.
      /// </summary>
      private sealed class ShapeLocksParser
      {
        public DrawingPartReader Reader;
        public ShapeProperty.ShapePropertyList Properties;

        internal void ReadAttribute()
        {
          switch (this.Reader.CurrentLocalName())
          {
            case "adjusthandles":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.AdjustHandles, this.Reader.GetBooleanAttribute(true));
              break;
            case "aspectratio":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.AspectRatio, this.Reader.GetBooleanAttribute(true));
              break;
            case "cropping":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Cropping, this.Reader.GetBooleanAttribute(true));
              break;
            case "grouping":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Grouping, this.Reader.GetBooleanAttribute(true));
              break;
            case "position":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Position, this.Reader.GetBooleanAttribute(true));
              break;
            case "rotation":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Rotation, this.Reader.GetBooleanAttribute(true));
              break;
            case "selection":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Selection, this.Reader.GetBooleanAttribute(true));
              break;
            case "shapetype":
              this.Properties.SetFlag(ShapeProperty.ShapeTextFlags.LockShapeType, this.Reader.GetBooleanAttribute(true));
              break;
            case "text":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Text, this.Reader.GetBooleanAttribute(true));
              break;
            case "ungrouping":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Ungrouping, this.Reader.GetBooleanAttribute(true));
              break;
            case "verticies":
              this.Properties.SetFlag(ShapeProperty.ProtectionFlags.Vertices, this.Reader.GetBooleanAttribute(true));
              break;
            case "ext":
              this.Reader.NoOp();
              break;
            default:
              this.Reader.NoOp();
              break;
          }
        }
      }
      
      /// <summary>
      /// Reads the path element's permission attributes into flags. Arrow and inset-pen permissions
      /// belong to the line flag group and the rest to the geometry option group, so the same
      /// SetFlag call writes to two different groups.
      /// </summary>
      private sealed class PathAllowedParser
      {
        public DrawingPartReader Reader;
        public ShapeProperty.ShapePropertyList Properties;

        internal void ReadAttribute()
        {
          switch (this.Reader.CurrentLocalName())
          {
            case "arrowok":
              this.Properties.SetFlag(ShapeProperty.LineFlags.ArrowOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "extrusionok":
              this.Properties.SetFlag(ShapeProperty.GeometryOptionFlags.ExtrusionOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "fillok":
              this.Properties.SetFlag(ShapeProperty.GeometryOptionFlags.FillOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "gradientshapeok":
              this.Properties.SetFlag(ShapeProperty.GeometryOptionFlags.GradientShapeOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "insetpenok":
              this.Properties.SetFlag(ShapeProperty.LineFlags.InsetPenOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "shadowok":
              this.Properties.SetFlag(ShapeProperty.GeometryOptionFlags.ShadowOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "strokeok":
              this.Properties.SetFlag(ShapeProperty.GeometryOptionFlags.StrokeOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "textpathok":
              this.Properties.SetFlag(ShapeProperty.GeometryOptionFlags.TextPathOk, this.Reader.GetBooleanAttribute(true));
              break;
            case "connectangles":
            case "connectlocs":
            case "connecttype":
            case "limo":
            case "textboxrect":
            case "v":
              this.Reader.NoOp();
              break;
            default:
              this.Reader.NoOp();
              break;
          }
        }
      }
      
      /// <summary>
      /// Reads shadow attributes: the color when it parses, and the obscured and on flags. Offsets,
      /// opacity and the other listed attributes are recognised but passed over.
      /// </summary>
      private sealed class ShadowParser
      {
        public DrawingPartReader Reader;
        public ShapeProperty.ShapePropertyList Properties;

        internal void ReadAttribute()
        {
          string name = this.Reader.CurrentLocalName();
          switch (name)
          {
            case "color":
              uint color;
              // TryParseColor reads the current attribute itself. A failed parse leaves
              // ShadowColor unset.
              if (!this.Reader.TryParseColor(out color))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.ShadowColor, color);
              break;
            case "obscured":
              this.Properties.SetFlag(ShapeProperty.ShadowFlags.Obscured, this.Reader.GetBooleanAttribute(true));
              break;
            case "on":
              this.Properties.SetFlag(ShapeProperty.ShadowFlags.On, this.Reader.GetBooleanAttribute(true));
              break;
            case "color2":
            case "matrix":
            case "offset":
            case "origin":
            case "offset2":
            case "opacity":
            case "type":
              this.Reader.NoOp();
              break;
            default:
              this.Reader.NoOp();
              break;
          }
        }
      }
      
      /// <summary>
      /// Of all stroke attributes only dashstyle is kept; weight, color, arrows and the rest are
      /// recognised but dropped.
      /// </summary>
      private sealed class StrokeParser
      {
        public DrawingPartReader Reader;
        public ShapeProperty.ShapePropertyList Properties;

        internal void ReadAttribute()
        {
          switch (this.Reader.CurrentLocalName())
          {
            case "dashstyle":
              // An unrecognised dash name stores Solid through ParseDashStyle's default branch.
              this.Properties.SetUInt(ShapeProperty.PropertyId.LineDashing, (uint) ShapeFactory.ShapeImpl.ShapeAttributeMapper.ParseDashStyle(this.Reader.GetValue()));
              break;
            case "forcedash":
            case "imagesize":
            case "joinstyle":
            case "linestyle":
            case "althref":
            case "opacity":
            case "color":
            case "relid":
            case "title":
            case "color2":
            case "endcap":
            case "weight":
            case "endarrow":
            case "filltype":
            case "insetpen":
            case "endarrowlength":
            case "endarrowwidth":
            case "href":
            case "id":
            case "on":
            case "imagealignshape":
            case "startarrowwidth":
            case "imageaspect":
            case "miterlimit":
            case "startarrow":
            case "src":
            case "startarrowlength":
              this.Reader.NoOp();
              break;
            default:
              this.Reader.NoOp();
              break;
          }
        }
      }
      
      /// <summary>
      /// Reads a text box. Its attributes adjust Shape2 through the reader, and its content becomes
      /// the rich text of Text.
      /// </summary>
      private sealed class TextboxParser
      {
        public DrawingPartReader Reader;
        public ShapeFactory.ShapeImpl Shape2;
        public TextBody Text;

        internal void ReadAttribute()
        {
          switch (this.Reader.CurrentLocalName())
          {
            case "style":
              // The style and inset strings are handed to the reader whole, and the reader applies
              // them to Shape2.
              this.Reader.ApplyTextboxStyle(this.Reader.GetValue(), this.Shape2);
              break;
            case "inset":
              this.Reader.ApplyTextboxInset(this.Reader.GetValue(), this.Shape2);
              break;
            case "id":
            case "insetmode":
            case "singleclick":
              this.Reader.NoOp();
              break;
            default:
              this.Reader.NoOp();
              break;
          }
        }

        internal void ReadElement()
        {
          // Only a div child is read, as rich text into Text. Any other element name returns at
          // once without consuming anything.
          if (!(this.Reader.LocalName() == "div"))
            return;
          this.Text.ReadRichText(this.Reader);
        }
      }
      
      /// <summary>
      /// Reads fill attributes into the property list. Each value is parsed by a reader helper, and
      /// on a failed parse the matching property is left as it was.
      /// </summary>
      private sealed class FillParser
      {
        public DrawingPartReader Reader;
        public ShapeProperty.ShapePropertyList Properties;

        internal void ReadAttribute()
        {
          switch (this.Reader.CurrentLocalName())
          {
            case "angle":
              this.Properties.SetUInt(ShapeProperty.PropertyId.FillAngle, this.Reader.GetAngleAttribute());
              break;
            case "color":
              uint color;
              if (!this.Reader.TryParseColor(out color))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.FillColor, color);
              break;
            case "color2":
              uint backColor;
              if (!this.Reader.TryParseColor(out backColor))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.FillBackColor, backColor);
              break;
            case "colors":
              ShapeProperty colors;
              if (!this.Reader.TryParseColors(out colors))
                break;
              // A parsed colors value is a complete property and is added as it is, not through a
              // setter.
              this.Properties.Add(colors);
              break;
            case "focus":
              uint focus;
              if (!this.Reader.TryParsePercent(out focus))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.FillFocus, focus);
              break;
            case "focusposition":
              // focusposition and focussize each hold an x,y pair: the position fills FillToLeft
              // and FillToTop, and the size fills FillToRight and FillToBottom.
              double positionX;
              double positionY;
              if (!this.Reader.TryParsePair(out positionX, out positionY))
                break;
              this.Properties.SetDouble(ShapeProperty.PropertyId.FillToLeft, positionX);
              this.Properties.SetDouble(ShapeProperty.PropertyId.FillToTop, positionY);
              break;
            case "focussize":
              double sizeX;
              double sizeY;
              if (!this.Reader.TryParsePair(out sizeX, out sizeY))
                break;
              this.Properties.SetDouble(ShapeProperty.PropertyId.FillToRight, sizeX);
              this.Properties.SetDouble(ShapeProperty.PropertyId.FillToBottom, sizeY);
              break;
            case "opacity":
              uint opacity;
              if (!this.Reader.TryParseFraction(this.Reader.GetValue(), out opacity))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.FillOpacity, opacity);
              break;
            case "opacity2":
              uint backOpacity;
              if (!this.Reader.TryParseFraction(this.Reader.GetValue(), out backOpacity))
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.FillBackOpacity, backOpacity);
              break;
            case "recolor":
              this.Properties.SetFlag(ShapeProperty.ShapeFillFlags.Recolor, this.Reader.GetBooleanAttribute(true));
              break;
            case "rotate":
              this.Properties.SetFlag(ShapeProperty.ShapeFillFlags.Rotate, this.Reader.GetBooleanAttribute(true));
              break;
            case "type":
              // gradient maps to Shade and gradientRadial to ShadeCenter. Every other type, solid
              // included, writes nothing, so FillType keeps any earlier value.
              ShapeFactory.ErrorCode fillType;
              switch (this.Reader.GetValue())
              {
                case "gradient":
                  fillType = ShapeFactory.ErrorCode.Shade;
                  break;
                case "gradientRadial":
                  fillType = ShapeFactory.ErrorCode.ShadeCenter;
                  break;
                default:
                  fillType = ShapeFactory.ErrorCode.Solid;
                  break;
              }
              if (fillType == ShapeFactory.ErrorCode.Solid)
                break;
              this.Properties.SetUInt(ShapeProperty.PropertyId.FillType, (uint) fillType);
              break;
            case "aspect":
            case "alignshape":
            case "althref":
            case "detectmouseclick":
            case "href":
            case "id":
            case "on":
            case "origin":
            case "position":
            case "relid":
            case "size":
            case "src":
            case "title":
              this.Reader.NoOp();
              break;
            case "method":
              break;
            default:
              this.Reader.NoOp();
              break;
          }
        }
      }
    }
    
    /// <summary>
    /// Bounds of a shape inside a group. After ToGroupRelative the four edges are fractions of the
    /// parent group's box in 0 to 1, with the group's flips applied. Unbind turns them back into
    /// absolute values in the group's own coordinates. The dirty flag is set whenever absolute
    /// bounds are stored and cleared when they are made relative.
    /// </summary>
    internal class ChildAnchor
    {
      private double left;
      private double top;
      private double right;
      private double bottom;
      private bool dirty;

      internal double Left
      {
        get => this.left;
        set => this.left = value;
      }

      internal double Top
      {
        get => this.top;
        set => this.top = value;
      }

      internal double Right
      {
        get => this.right;
        set => this.right = value;
      }

      internal double Bottom
      {
        get => this.bottom;
        set => this.bottom = value;
      }

      /// <summary>
      /// Width and Height are derived from the edges, so they are negative when Right or Bottom
      /// lies below Left or Top; Clamp removes that.
      /// </summary>
      internal double Width => this.Right - this.Left;

      internal double Height => this.Bottom - this.Top;

      private bool IsDirty
      {
        get => this.dirty;
        set => this.dirty = value;
      }

      /// <summary>
      /// Mirrors the left edge within the unit box when the parent group is flipped horizontally:
      /// Left 0.1 and Width 0.2 give 1 - 0.1 - 0.2 = 0.7. The result is meaningful only for
      /// fractional bounds.
      /// </summary>
      internal double GetFlippedLeft(ShapeFactory.ShapeImpl shape)
      {
        return shape.IsParentGroupHorizontalFlip ? 1.0 - this.Left - this.Width : this.Left;
      }

      /// <summary>
      /// Vertical counterpart of GetFlippedLeft, using Top and Height.
      /// </summary>
      internal double GetFlippedTop(ShapeFactory.ShapeImpl shape)
      {
        return shape.IsParentGroupVerticalFlip ? 1.0 - this.Top - this.Height : this.Top;
      }

      /// <summary>
      /// Copies the four edges only; this anchor's dirty flag is left unchanged.
      /// </summary>
      internal void CopyFrom(ShapeFactory.ShapeImpl.ChildAnchor other)
      {
        this.Left = other.Left;
        this.Top = other.Top;
        this.Right = other.Right;
        this.Bottom = other.Bottom;
      }

      /// <summary>
      /// First keeps the box non-inverted, then pulls each edge into 0 to 1. Pulling Left and Top
      /// down first collapses an inverted box at its right or bottom edge, so Left 0.8 with Right
      /// 0.5 becomes 0.5 and 0.5. Clamping keeps order, so the box stays non-inverted afterwards.
      /// </summary>
      internal void Clamp()
      {
        if (this.Left > this.Right)
          this.Left = this.Right;
        if (this.Top > this.Bottom)
          this.Top = this.Bottom;
        this.Left = System.Math.Max(0.0, System.Math.Min(1.0, this.Left));
        this.Top = System.Math.Max(0.0, System.Math.Min(1.0, this.Top));
        this.Right = System.Math.Max(0.0, System.Math.Min(1.0, this.Right));
        this.Bottom = System.Math.Max(0.0, System.Math.Min(1.0, this.Bottom));
      }

      /// <summary>
      /// Takes the shape's child position, requested with true, and its child size, then stores
      /// them through SetBounds, which marks the anchor dirty.
      /// </summary>
      internal void SetFromShape(ShapeFactory.ShapeImpl shape)
      {
        this.SetBounds(shape.GetChildLeft(true), shape.GetChildTop(true), shape.ChildWidth, shape.ChildHeight);
      }

      /// <summary>
      /// Converts absolute edges to fractions of the parent group, then applies the group's flips.
      /// With the group at Left 100 and Width 200, edges 150 and 250 become 0.25 and 0.75. A group
      /// of zero width or height maps that axis to 0. The shape must have a parent group.
      /// </summary>
      internal void ToGroupRelative(ShapeFactory.ShapeImpl shape)
      {
        this.IsDirty = false;
        ShapeFactory.ShapeImpl shapeImpl = shape._parentGroup;
        double left = shapeImpl.Left;
        double top = shapeImpl.Top;
        double width = shapeImpl.Width;
        double height = shapeImpl.Height;
        this.Left = width > 0.0 ? (this.Left - left) / width : 0.0;
        this.Right = width > 0.0 ? (this.Right - left) / width : 0.0;
        this.Top = height > 0.0 ? (this.Top - top) / height : 0.0;
        this.Bottom = height > 0.0 ? (this.Bottom - top) / height : 0.0;
        // The flip shifts the whole box instead of mirroring each edge, so Width and Height are
        // kept. Edges 0.1 to 0.3 under a horizontal flip move by 0.6, to 0.7 to 0.9.
        double num1 = this.GetFlippedLeft(shape) - this.Left;
        double num2 = this.GetFlippedTop(shape) - this.Top;
        this.Left = this.Left + num1;
        this.Right = this.Right + num1;
        this.Top = this.Top + num2;
        this.Bottom = this.Bottom + num2;
        // Edges outside the group end up on its border after Clamp.
        this.Clamp();
      }

      /// <summary>
      /// Reverses ToGroupRelative: the group flip is undone first, then the fractions become
      /// absolute bounds again, so the anchor is marked dirty as SetBounds marks it.
      /// </summary>
      internal void Unbind(ShapeFactory.ShapeImpl shape)
      {
        // Mirroring is its own inverse, so the same shift as in ToGroupRelative undoes the flip.
        // Continuing that example, 0.25 to 0.75 in a group at Left 100 and Width 200 gives back
        // 150 to 250.
        double num1 = this.GetFlippedLeft(shape) - this.Left;
        double num2 = this.GetFlippedTop(shape) - this.Top;
        ShapeFactory.ShapeImpl group = shape._parentGroup;
        this.Left = group.Left + (this.Left + num1) * group.Width;
        this.Right = group.Left + (this.Right + num1) * group.Width;
        this.Top = group.Top + (this.Top + num2) * group.Height;
        this.Bottom = group.Top + (this.Bottom + num2) * group.Height;
        this.IsDirty = true;
      }

      /// <summary>
      /// The edges are passed as position and size as they stand, without any group conversion.
      /// </summary>
      internal ShapeFactory.ShapeImpl.ClientAnchor ToClientAnchor(ShapeFactory.ShapeImpl shape)
      {
        return new ShapeFactory.ShapeImpl.ClientAnchor(shape, ShapeFactory.ShapeImpl.AnchorPlacement.MoveAndSize, this.Left, this.Top, this.Width, this.Height);
      }

      internal void SetFromAnchor(ShapeFactory.ShapeImpl.ClientAnchor anchor)
      {
        this.SetBounds(anchor.Left(), anchor.Top(), anchor.Width(), anchor.Height());
      }

      /// <summary>
      /// Stores a box given by its corner and size, and reports whether any edge changed. The
      /// anchor is marked dirty even when nothing changed. Left 10 with Width 5 gives Right 15; a
      /// second call with the same values returns false.
      /// </summary>
      internal bool SetBounds(double left, double top, double width, double height)
      {
        this.IsDirty = true;
        double num1 = left + width;
        double num2 = top + height;
        if (this.Left == left && this.Top == top && this.Right == num1 && this.Bottom == num2)
          return false;
        this.Left = left;
        this.Top = top;
        this.Right = num1;
        this.Bottom = num2;
        return true;
      }
    }
    
    internal partial class ClientAnchor
    {
      /// <summary>
      /// Placement flags; the client data reader adds DontMove and DontSize to them.
      /// </summary>
      private ShapeFactory.ShapeImpl.AnchorPlacement flags;
      /// <summary>
      /// Cell indices and offsets for the top-left and bottom-right corners. ComputeRatios
      /// overwrites the offsets with fractions computed from the indices.
      /// </summary>
      private int RowIndex;
      private double RowOffset;
      private short ColumnIndex;
      private double ColumnOffset;
      private int BottomRowIndex;
      private double BottomRowOffset;
      private short RightColumnIndex;
      private double RightColumnOffset;
      private ShapeFactory.ShapeImpl shape;
      private long Version;
      /// <summary>
      /// These flags record which values are currently resolved. ComputeBounds and ComputeRatios
      /// clear some of them and set others.
      /// </summary>
      private bool leftFixed;
      private bool TopResolved;
      private bool LeftResolved;
      private bool SizeResolved;
      private bool RowAnchorResolved;
      private bool ColumnAnchorResolved;
      private bool BottomResolved;
      private bool RightResolved;
      /// <summary>
      /// Left2, Top2, Width2 and Height2 hold the resolved bounds that ComputeBounds fits into the
      /// host area.
      /// </summary>
      private double Left2;
      private double Top2;
      private double Width2;
      private double Height2;

      /// <summary>
      /// Only native-mode anchors are computed. The row positions (top, height) are resolved
      /// before the column ones (left, width), and the cell anchors of each are dropped, so they
      /// are derived again from the bounds kept here.
      /// </summary>
      internal void ComputeBounds()
      {
        // Any client kind other than Chart returns with the bounds untouched.
        if (this.ClientType != ShapeFactory.ShapeClientKind.Chart)
          return;
        this.ResolveTop(false);
        this.ResolveHeight(false);
        this.RowAnchorResolved = this.BottomResolved = false;
        this.ResolveLeft();
        this.ResolveWidth();
        this.ColumnAnchorResolved = this.RightResolved = false;
        // ScaleX and ScaleY act as the far limits on each axis below.
        double num1 = this.ScaleX();
        double num2 = this.ScaleY();
        // GetMargins supplies the least left and top position for the host object.
        ShapeFactory.GetMargins(this.shape.Obj, out float minLeft, out float minTop);
        this.Left2 = System.Math.Max(this.Left2, (double) minLeft);
        this.Top2 = System.Math.Max(this.Top2, (double) minTop);
        // Size is capped first, and then an overflowing far edge is moved back inside. With ScaleX
        // 500, Left2 450 and Width2 100, the width stays 100 and the overflow of 50 moves Left2 to
        // 400. This shift runs after the margin floor, so the far limit takes precedence.
        this.Width2 = System.Math.Min(this.Width2, num1);
        this.Height2 = System.Math.Min(this.Height2, num2);
        double num3 = this.Left2 + this.Width2 - num1;
        if (num3 > 0.0)
          this.Left2 -= num3;
        double num4 = this.Top2 + this.Height2 - num2;
        if (!(num4 > 0.0))
          return;
        this.Top2 -= num4;
      }

      internal void ComputeRatios()
      {
        // Returns for kinds other than Chart, and when all four cell indices are 0, so an anchor
        // without cell indices keeps its offsets.
        if (this.ClientType != ShapeFactory.ShapeClientKind.Chart || (int) this.ColumnIndex == 0 && this.RowIndex == 0 && (int) this.RightColumnIndex == 0 && this.BottomRowIndex == 0)
          return;
        // The offset adjustment margins are brought into index units by scaling with ScaleX or
        // ScaleY; a scale of zero or less gives no margin.
        this.GetOffsetAdjustment(out float marginX, out float marginY);
        double num1 = (double) this.ScaleX() > 0.0 ? (double) marginX / (double) this.ScaleX() * 4000.0 : 0.0;
        double num2 = (double) this.ScaleY() > 0.0 ? (double) marginY / (double) this.ScaleY() * 4000.0 : 0.0;
        double num3 = 4000.0 + num1 * 2.0;
        double num4 = 4000.0 + num2 * 2.0;
        // Each index plus the margin is divided by the full span plus both margins. With ScaleX
        // 500 and marginX 10, the margin is 10 / 500 * 4000 = 80 and the span is 4160, so
        // ColumnIndex 1000 gives (1000 + 80) / 4160, about 0.26.
        this.ColumnOffset = ((double) this.ColumnIndex + num1) / num3;
        this.RowOffset = ((double) this.RowIndex + num2) / num4;
        this.RightColumnOffset = ((double) this.RightColumnIndex + num1) / num3;
        this.BottomRowOffset = ((double) this.BottomRowIndex + num2) / num4;
        // The cell-side values are marked resolved and the position and size flags cleared, so
        // those are derived again from the new ratios; Invalidate is then called with both
        // arguments true.
        this.RowAnchorResolved = this.ColumnAnchorResolved = this.BottomResolved = this.RightResolved = true;
        this.leftFixed = this.TopResolved = this.LeftResolved = this.SizeResolved = false;
        this.Invalidate(true, true);
      }
    }
  }
}
