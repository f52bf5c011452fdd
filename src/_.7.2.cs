internal partial class sg_팦 : sg_포
{
  internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍
  {
    internal partial class aiw
    {
      /// <summary>
      /// Matches the exact, case-sensitive strings "Center", "Right", "Justify" and "Distributed".
      /// Any other text, including null or lowercase "center", falls through to HAlign.Left.
      /// </summary>
      internal static SpreadsheetGear.HAlign 비(string A_0) => !(A_0 == "Center") ? (A_0 == "Right" ? SpreadsheetGear.HAlign.Right : (!(A_0 == "Justify") ? (!(A_0 == "Distributed") ? SpreadsheetGear.HAlign.Left : SpreadsheetGear.HAlign.Distributed) : SpreadsheetGear.HAlign.Justify)) : SpreadsheetGear.HAlign.Center;

      /// <summary>
      /// Turns an HAlign back into the strings that the string-to-HAlign overload accepts. Fill and
      /// CenterAcrossSelection have no string of their own and come out as "Left", so they do not
      /// survive a round trip; reading "Left" back gives HAlign.Left.
      /// </summary>
      internal static string 븹(SpreadsheetGear.HAlign A_0)
      {
        switch (A_0)
        {
          case SpreadsheetGear.HAlign.Center:
            return "Center";
          case SpreadsheetGear.HAlign.Right:
            return "Right";
          case SpreadsheetGear.HAlign.Fill:
          case SpreadsheetGear.HAlign.CenterAcrossSelection:
            return "Left";
          case SpreadsheetGear.HAlign.Justify:
            return "Justify";
          case SpreadsheetGear.HAlign.Distributed:
            return "Distributed";
          default:
            return "Left";
        }
      }

      /// <summary>
      /// Vertical counterpart of the horizontal parser, matched case-sensitively. "Center",
      /// "Bottom", "Justify" and "Distributed" map to their VAlign values, and anything else,
      /// including null, gives VAlign.Top.
      /// </summary>
      internal static SpreadsheetGear.VAlign 븹(string A_0) => !(A_0 == "Center") ? (A_0 == "Bottom" ? SpreadsheetGear.VAlign.Bottom : (!(A_0 == "Justify") ? (!(A_0 == "Distributed") ? SpreadsheetGear.VAlign.Top : SpreadsheetGear.VAlign.Distributed) : SpreadsheetGear.VAlign.Justify)) : SpreadsheetGear.VAlign.Center;

      /// <summary>
      /// Every VAlign without an explicit case, Top included, is written as "Top". So writing and
      /// reading back keeps Center, Bottom, Justify and Distributed and turns all other values into
      /// Top.
      /// </summary>
      internal static string 븹(SpreadsheetGear.VAlign A_0)
      {
        switch (A_0)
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

      /// <summary>
      /// Holds the targets that 븹 writes into while it handles one child element at a time. Every
      /// field is public and must be set before 븹 runs. Only 빏 is checked for null, and only in the
      /// MoveWithCells and SizeWithCells branches; 빚, 빰, 뺑, 뺜, 뺧 and 뺲 are used directly.
      /// </summary>
      private sealed class aix
      {
        public sg_섰 gki;
        public sg_팦.akm 비;
        public sg_팦.eu.ajg 빏;
        public sg_퐮 빚;
        /// <summary>
        /// Shared by two branches: "Checked" stores a value bounded by 0 and 2, and "Sel" stores
        /// its value minus one. Whichever element is read later wins.
        /// </summary>
        public int 빥;
        public sg_푻 빰;
        /// <summary>
        /// Set to true only when a "Row" element was read. This lets later code tell an explicit
        /// row 0 apart from no row at all.
        /// </summary>
        public bool 빻;
        /// <summary>
        /// Column counterpart of 빻, set only when a "Column" element was read.
        /// </summary>
        public bool 뺆;
        public sg_팱 뺑;
        public sg_퐮.anf 뺜;
        public sg_퐮.anf.ank 뺧;
        public sg_팦.eu 뺲;

        /// <summary>
        /// Takes the current element name from gki.뾤() and sends it to exactly one branch, which
        /// consumes the element's content and returns. Names that are listed explicitly, and any
        /// unknown name, reach the default branch, where gki.뽭() skips the element.
        /// </summary>
        internal void 븹()
        {
          string id = this.gki.뾤();
          switch (id)
          {
            case "Anchor":
            {
              // units turns the raw offset integers into doubles. Horizontal offsets use units.빏
              // and vertical offsets use units.비.
              sg_즽 units = this.gki.빚();
              // The text is split into integer fields on any non-digit character. For "1, 15, 0,
              // 2, 3, 15, 4, 2" the space after each comma finds an empty buffer and ends no
              // field, so the eight numbers fill fields 0–7 in order. A '-' counts as a separator,
              // so "-5" is read as 5.
              string s = ((XmlPartReader) this.gki).ReadText();
              int length = s.Length;
              int position = 0;
              int fieldIndex = 0;
              // One digit buffer is reused for all fields. It is cleared with 뺲(0) after each
              // field ends.
              sg_잗 digits = sg_잗.dzn;
              short leftColumn = 0;
              double leftOffset = 0.0;
              int topRow = 0;
              double topOffset = 0.0;
              short rightColumn = 0;
              double rightOffset = 0.0;
              int bottomRow = 0;
              double bottomOffset = 0.0;
              while (position < length)
              {
                bool complete = false;
                char ch = s[position++];
                if (char.IsDigit(ch))
                {
                  digits.빏(ch);
                  // A digit that is the last character has no separator after it, so it must end
                  // the field here. Without this check the final bottom offset would be lost.
                  if (position == length)
                    complete = digits.뻿() > 0;
                }
                else
                  complete = digits.뻿() > 0;
                if (complete)
                {
                  int result;
                  // When gki.븹 cannot turn the digits into an int, the field keeps its default of
                  // 0, but fieldIndex still moves on. Later numbers therefore stay in their own
                  // positions.
                  if (this.gki.븹(digits, out result))
                  {
                    // Even fields are cell indices and odd fields are offsets inside those cells,
                    // in the order left column, left offset, top row, top offset, right column,
                    // right offset, bottom row, bottom offset. Any field after the eighth is
                    // counted but ignored.
                    switch (fieldIndex)
                    {
                      case 0:
                        // Columns are narrowed to short by a plain cast, with no range check here.
                        leftColumn = (short) result;
                        break;
                      case 1:
                        leftOffset = units.빏(result);
                        break;
                      case 2:
                        topRow = result;
                        break;
                      case 3:
                        topOffset = units.비(result);
                        break;
                      case 4:
                        rightColumn = (short) result;
                        break;
                      case 5:
                        rightOffset = units.빏(result);
                        break;
                      case 6:
                        bottomRow = result;
                        break;
                      case 7:
                        bottomOffset = units.비(result);
                        break;
                    }
                  }
                  ++fieldIndex;
                  digits.뺲(0);
                }
              }
              // The eight values are handed to the anchor only when 비 equals akm.빏. In any other
              // mode the whole Anchor text is read and then dropped.
              if (this.비 == sg_팦.akm.빏)
                this.빏.븹(leftColumn, leftOffset, topRow, topOffset, rightColumn, rightOffset, bottomRow, bottomOffset);
              return;
            }
            case "AutoFill":
              this.빚.빥(this.gki.븹(true));
              return;
            case "AutoLine":
              this.빚.빚(this.gki.븹(true));
              return;
            case "Checked":
              // The checked state is read as an integer, with 0 and 2 passed as its limits.
              this.빥 = this.gki.비(0, 2);
              return;
            case "FirstButton":
              this.빚.빻(this.gki.븹(true));
              return;
            case "FmlaLink":
              this.빚.븹(((XmlPartReader) this.gki).ReadText(), false, true);
              return;
            case "FmlaMacro":
              this.빚.비(((XmlPartReader) this.gki).ReadText());
              return;
            case "FmlaRange":
              this.빚.비(((XmlPartReader) this.gki).ReadText(), true);
              return;
            case "PrintObject":
              this.빚.비(this.gki.븹(true));
              return;
            case "Row":
              // Row and column are read with 0–1048575 and 0–16383 as limits, the last zero-based
              // row and column indices of a worksheet.
              this.빰.븹(this.gki.비(0, 1048575));
              this.빻 = true;
              return;
            case "Column":
              this.빰.비(this.gki.비(0, 16383));
              this.뺆 = true;
              return;
            case "Locked":
              this.빚.빏(this.gki.븹(true));
              return;
            case "LockText":
              this.뺑.빚(this.gki.븹(true));
              return;
            case "Dx":
              // Dx and the scroll settings Max, Min, Inc, Page and Val are read as integers with 0
              // and 65535 as limits. All except Dx are then widened to double for 뺜.
              this.뺜.뺧(this.gki.비(0, (int) ushort.MaxValue));
              return;
            case "Horiz":
              this.뺜.븹(this.gki.븹(true));
              return;
            case "Max":
              this.뺜.빏((double) this.gki.비(0, (int) ushort.MaxValue));
              return;
            case "Min":
              this.뺜.빥((double) this.gki.비(0, (int) ushort.MaxValue));
              return;
            case "Inc":
              this.뺜.븹((double) this.gki.비(0, (int) ushort.MaxValue));
              return;
            case "Page":
              this.뺜.비((double) this.gki.비(0, (int) ushort.MaxValue));
              return;
            case "Val":
              this.뺜.빻((double) this.gki.비(0, (int) ushort.MaxValue));
              return;
            // This element is only acted on when it holds false and an anchor exists. A false
            // value ORs ajo.비 into the anchor flags, which makes ajg.뽭() return false. A true
            // value, or a null 빏, leaves the flags unchanged.
            case "MoveWithCells":
              if (this.빏 == null || this.gki.븹(false))
                return;
              sg_팦.eu.ajg moveAnchor = this.빏;
              moveAnchor.븹(moveAnchor.뼕() | sg_팦.eu.ajo.비);
              return;
            case "SizeWithCells":
              // Same pattern as MoveWithCells, but it sets ajo.빏. That bit makes ajg.뽢() return
              // false and switches which branch ajg.븹(bool, bool) takes.
              if (this.빏 == null || this.gki.븹(false))
                return;
              sg_팦.eu.ajg sizeAnchor = this.빏;
              sizeAnchor.븹(sizeAnchor.뼕() | sg_팦.eu.ajo.빏);
              return;
            case "Sel":
              // The stored selection is one less than the number read. For example, "Sel" 1 stores
              // 0 and "Sel" 0 stores -1.
              this.빥 = this.gki.비(0, int.MaxValue) - 1;
              return;
            case "SelType":
              this.뺧.빏(sg_퐮.anf.ank.비(((XmlPartReader) this.gki).ReadText()));
              return;
            case "NoThreeD":
              this.빚.빰(this.gki.븹(true));
              return;
            case "NoThreeD2":
              this.뺧.븹(this.gki.븹(true));
              return;
            case "DropLines":
              this.뺧.빏(this.gki.비(0, (int) ushort.MaxValue));
              return;
            case "ListItem":
              this.뺧.빏(((XmlPartReader) this.gki).ReadText());
              return;
            case "TextHAlign":
              // Overload resolution matters here: aiw.비(string) gives an HAlign, while
              // aiw.븹(string) gives a VAlign because its parameter is a string.
              this.뺑.븹(sg_팦.eu.aiw.비(((XmlPartReader) this.gki).ReadText()));
              return;
            case "TextVAlign":
              this.뺑.븹(sg_팦.eu.aiw.븹(((XmlPartReader) this.gki).ReadText()));
              return;
            // Visibility is only ever switched on here. A false value changes neither 빰 nor the
            // shape 뺲, so whatever they held before stays.
            case "Visible":
              if (this.gki.븹(true))
              {
                this.빰.븹(true);
                this.뺲.빥(true);
              }
              return;
            // These recognised names are ignored on purpose: like any unknown name, their element
            // is skipped by gki.뽭().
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
            default:
              this.gki.뽭();
              return;
          }
        }
      }

      /// <summary>
      /// Handles one name/value pair of an image-data element. 뾯() gives the name and 빻() gives the
      /// value. The relationship id goes to the shape 비, and the title and four crop values go into
      /// the property set 빏.
      /// </summary>
      private sealed class aiy
      {
        public sg_섰 gkj;
        public sg_팦.eu 비;
        public sg_팼.aea 빏;

        internal void 븹()
        {
          switch (this.gkj.뾯())
          {
            case "relid":
              // The relationship value is resolved to a Uri first. The static eu.븹 then receives
              // it together with the shape and two more values from the reader.
              System.Uri uri = this.gkj.븹(this.gkj.빻());
              sg_팦.eu.븹(this.비, this.gkj.빥(), this.gkj.빏(), uri);
              return;
            case "title":
              this.빏.븹((sg_팼.뻴) (ushort) 261, this.gkj.빻());
              return;
            case "cropbottom":
              uint cropBottom;
              // Each crop value is parsed to a uint. A value that cannot be parsed returns early,
              // leaving that crop property unset instead of storing zero. The four sides use
              // separate property keys.
              if (!this.gkj.븹(this.gkj.빻(), out cropBottom))
                return;
              this.빏.빏((sg_팼.뻴) (ushort) 257, cropBottom);
              return;
            case "cropleft":
              uint cropLeft;
              if (!this.gkj.븹(this.gkj.빻(), out cropLeft))
                return;
              this.빏.빏((sg_팼.뻴) (ushort) 258, cropLeft);
              return;
            case "cropright":
              uint cropRight;
              if (!this.gkj.븹(this.gkj.빻(), out cropRight))
                return;
              this.빏.빏((sg_팼.뻴) (ushort) 259, cropRight);
              return;
            case "croptop":
              uint cropTop;
              if (!this.gkj.븹(this.gkj.빻(), out cropTop))
                return;
              this.빏.빏((sg_팼.뻴) (ushort) 256, cropTop);
              return;
            case "gamma":
            case "movie":
            case "oleid":
            case "blacklevel":
            case "chromakey":
            case "grayscale":
            case "althref":
            case "bilevel":
            case "detectmouseclick":
            case "embosscolor":
            case "gain":
            case "href":
            case "pict":
            case "id":
            case "recolortarget":
            case "src":
            default:
              // Listed names and any other name are consumed by gkj.뽸() without storing anything.
              this.gkj.뽸();
              return;
          }
        }
      }

      /// <summary>
      /// Handles a lock element. Each recognised name sets one lock flag in 비 to the boolean that
      /// gkk.비(true) reads. "shapetype" uses a flag from sg_팼.뽁 while all the others use sg_팼.뼫.
      /// "ext" and unknown names are skipped with 뽸().
      /// </summary>
      private sealed class aiz
      {
        public sg_섰 gkk;
        public sg_팼.aea 비;

        internal void 븹()
        {
          switch (this.gkk.뾯())
          {
            case "adjusthandles":
              this.비.븹(sg_팼.뼫.비, this.gkk.비(true));
              break;
            case "aspectratio":
              this.비.븹(sg_팼.뼫.뺆, this.gkk.비(true));
              break;
            case "cropping":
              this.비.븹(sg_팼.뼫.빥, this.gkk.비(true));
              break;
            case "ext":
              this.gkk.뽸();
              break;
            case "grouping":
              this.비.븹(sg_팼.뼫.븹, this.gkk.비(true));
              break;
            case "position":
              this.비.븹(sg_팼.뼫.빻, this.gkk.비(true));
              break;
            case "rotation":
              this.비.븹(sg_팼.뼫.뺑, this.gkk.비(true));
              break;
            case "selection":
              this.비.븹(sg_팼.뼫.빰, this.gkk.비(true));
              break;
            case "shapetype":
              this.비.븹(sg_팼.뽁.빚, this.gkk.비(true));
              break;
            case "text":
              this.비.븹(sg_팼.뼫.빏, this.gkk.비(true));
              break;
            case "ungrouping":
              this.비.븹(sg_팼.뼫.뺜, this.gkk.비(true));
              break;
            case "verticies":
              this.비.븹(sg_팼.뼫.빚, this.gkk.비(true));
              break;
            default:
              this.gkk.뽸();
              break;
          }
        }
      }

      /// <summary>
      /// Same pattern for the shape-capability names. The "...ok" names become flags from sg_팼.alk
      /// or sg_팼.alj, and path, connection and text-box geometry names are skipped.
      /// </summary>
      private sealed class aja
      {
        public sg_섰 gkl;
        public sg_팼.aea 비;

        internal void 븹()
        {
          switch (this.gkl.뾯())
          {
            case "arrowok":
              this.비.븹(sg_팼.alk.빥, this.gkl.비(true));
              break;
            case "connectlocs":
            case "connecttype":
            case "textboxrect":
            case "connectangles":
            case "limo":
            case "v":
              this.gkl.뽸();
              break;
            case "extrusionok":
              this.비.븹(sg_팼.alj.빥, this.gkl.비(true));
              break;
            case "fillok":
              this.비.븹(sg_팼.alj.븹, this.gkl.비(true));
              break;
            case "gradientshapeok":
              this.비.븹(sg_팼.alj.비, this.gkl.비(true));
              break;
            case "insetpenok":
              this.비.븹(sg_팼.alk.빰, this.gkl.비(true));
              break;
            case "shadowok":
              this.비.븹(sg_팼.alj.빰, this.gkl.비(true));
              break;
            case "strokeok":
              this.비.븹(sg_팼.alj.빚, this.gkl.비(true));
              break;
            case "textpathok":
              this.비.븹(sg_팼.alj.빏, this.gkl.비(true));
              break;
            default:
              this.gkl.뽸();
              break;
          }
        }
      }

      /// <summary>
      /// Shadow settings. Only color, obscured and on are kept. A color that 븹(out) cannot parse is
      /// dropped without a property being written.
      /// </summary>
      private sealed class ajb
      {
        public sg_섰 gkm;
        public sg_팼.aea 비;

        internal void 븹()
        {
          switch (this.gkm.뾯())
          {
            case "color":
              uint color;
              if (!this.gkm.븹(out color))
                return;
              this.비.빏((sg_팼.뻴) (ushort) 513, color);
              return;
            case "obscured":
              this.비.븹(sg_팼.뼶.븹, this.gkm.비(true));
              return;
            case "on":
              this.비.븹(sg_팼.뼶.비, this.gkm.비(true));
              return;
            case "color2":
            case "matrix":
            case "offset":
            case "origin":
            case "offset2":
            case "opacity":
            case "type":
            default:
              this.gkm.뽸();
              return;
          }
        }
      }

      /// <summary>
      /// Of all the line-style names, only "dashstyle" is stored. Its text is turned into a numeric
      /// code by aiw.빚 and stored as a uint property; every other name is consumed unread.
      /// </summary>
      private sealed class ajc
      {
        public sg_섰 gkn;
        public sg_팼.aea 비;

        internal void 븹()
        {
          switch (this.gkn.뾯())
          {
            case "dashstyle":
              this.비.빏((sg_팼.뻴) (ushort) 462, (uint) sg_팦.eu.aiw.빚(this.gkn.빻()));
              return;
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
            default:
              this.gkn.뽸();
              return;
          }
        }
      }

      /// <summary>
      /// Has two entry points that use the same reader. 비 handles the element's own name/value
      /// pairs and passes the style and inset values straight to reader methods along with the
      /// shape gkp. 븹 handles a child element and forwards only a "div" to 빏.
      /// </summary>
      private sealed class ajd
      {
        public sg_섰 gko;
        public sg_팦.eu gkp;
        public sg_팱 빏;

        internal void 비()
        {
          switch (this.gko.뾯())
          {
            case "style":
              this.gko.비(this.gko.빻(), this.gkp);
              return;
            case "inset":
              this.gko.븹(this.gko.빻(), this.gkp);
              return;
            case "id":
            case "insetmode":
            case "singleclick":
            default:
              this.gko.뽸();
              return;
          }
        }

        internal void 븹()
        {
          // Any child element other than "div" is returned from without being read or skipped
          // here.
          if (this.gko.뾤() != "div")
            return;
          this.빏.븹(this.gko);
        }
      }

      /// <summary>
      /// Fill settings. Colors, opacities and focus values are parsed with reader methods that
      /// report success, and failed parses leave the property unset. "focusposition" and
      /// "focussize" each hold a pair, and both properties are written only when the whole pair
      /// parses.
      /// </summary>
      private sealed class aje
      {
        public sg_섰 gkq;
        public sg_팼.aea 비;

        internal void 븹()
        {
          switch (this.gkq.뾯())
          {
            case "angle":
              this.비.븹((sg_팼.뻴) (ushort) 395, this.gkq.뺲());
              return;
            case "color":
              uint color;
              if (!this.gkq.븹(out color))
                return;
              this.비.빏((sg_팼.뻴) (ushort) 385, color);
              return;
            case "color2":
              uint color2;
              if (!this.gkq.븹(out color2))
                return;
              this.비.빏((sg_팼.뻴) (ushort) 387, color2);
              return;
            case "colors":
              sg_팼 colors;
              if (!this.gkq.븹(out colors))
                return;
              this.비.비(colors);
              return;
            case "focus":
              uint focus;
              if (!this.gkq.비(out focus))
                return;
              this.비.빏((sg_팼.뻴) (ushort) 396, focus);
              return;
            case "focusposition":
              double focusX;
              double focusY;
              if (!this.gkq.븹(out focusX, out focusY))
                return;
              this.비.븹((sg_팼.뻴) (ushort) 397, focusX);
              this.비.븹((sg_팼.뻴) (ushort) 398, focusY);
              return;
            case "focussize":
              double focusWidth;
              double focusHeight;
              if (!this.gkq.븹(out focusWidth, out focusHeight))
                return;
              this.비.븹((sg_팼.뻴) (ushort) 399, focusWidth);
              this.비.븹((sg_팼.뻴) (ushort) 400, focusHeight);
              return;
            case "opacity":
              uint opacity;
              if (!this.gkq.븹(this.gkq.빻(), out opacity))
                return;
              this.비.빏((sg_팼.뻴) (ushort) 386, opacity);
              return;
            case "opacity2":
              uint opacity2;
              if (!this.gkq.븹(this.gkq.빻(), out opacity2))
                return;
              this.비.빏((sg_팼.뻴) (ushort) 388, opacity2);
              return;
            case "recolor":
              this.비.븹(sg_팼.alf.빻, this.gkq.비(true));
              return;
            case "rotate":
              this.비.븹(sg_팼.alf.빰, this.gkq.비(true));
              return;
            case "type":
              sg_팦.akh fillType;
              // Only "gradient" and "gradientRadial" give distinct fill types. Every other value,
              // known or not, maps to akh.븹.
              switch (this.gkq.빻())
              {
                case "gradient":
                  fillType = sg_팦.akh.빥;
                  break;
                case "gradientRadial":
                  fillType = sg_팦.akh.빰;
                  break;
                case "frame":
                case "pattern":
                case "solid":
                case "tile":
                default:
                  fillType = sg_팦.akh.븹;
                  break;
              }
              // The write is skipped when the chosen type equals the enum's default value, so only
              // a non-default fill type becomes a property.
              if (fillType == default(sg_팦.akh))
                return;
              this.비.빏((sg_팼.뻴) (ushort) 384, (uint) fillType);
              return;
            // "method" returns without calling 뽸(), unlike the skip branch below.
            case "method":
              return;
            case "relid":
            case "title":
            case "aspect":
            case "origin":
            case "althref":
            case "position":
            case "href":
            case "size":
            case "alignshape":
            case "detectmouseclick":
            case "id":
            case "on":
            case "src":
            default:
              this.gkq.뽸();
              return;
          }
        }
      }
    }

    /// <summary>
    /// A rectangle kept as four edges rather than position and size. gkr is left, gks top, gkt
    /// right and gku bottom; width and height are derived as differences. The edges are absolute
    /// values after 빏(eu) or the four-argument 븹, and fractions of the parent shape after 비(eu).
    /// gkv records which of those two writes happened last.
    /// </summary>
    internal class ajf
    {
      private double gkr;
      private double gks;
      private double gkt;
      private double gku;
      private bool gkv;

      [System.Runtime.CompilerServices.SpecialName]
      internal double 빻() => this.gkr;

      [System.Runtime.CompilerServices.SpecialName]
      internal void 빚(double A_0) => this.gkr = A_0;

      [System.Runtime.CompilerServices.SpecialName]
      internal double 빰() => this.gks;

      [System.Runtime.CompilerServices.SpecialName]
      internal void 빏(double A_0) => this.gks = A_0;

      [System.Runtime.CompilerServices.SpecialName]
      internal double 빥() => this.gkt;

      [System.Runtime.CompilerServices.SpecialName]
      internal void 비(double A_0) => this.gkt = A_0;

      [System.Runtime.CompilerServices.SpecialName]
      internal double 빚() => this.gku;

      [System.Runtime.CompilerServices.SpecialName]
      internal void 븹(double A_0) => this.gku = A_0;

      /// <summary>
      /// Width is right minus left. It goes negative if the edges are out of order and 븹() has not
      /// run yet.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal double 빏() => this.빥() - this.빻();

      [System.Runtime.CompilerServices.SpecialName]
      internal double 비() => this.빚() - this.빰();

      /// <summary>
      /// Returns the left edge mirrored within a 0–1 span when the shape's 삷() is true. For
      /// example, left 0.1 and width 0.3 give 1 − 0.1 − 0.3 = 0.6. Otherwise it returns the left
      /// edge unchanged.
      /// </summary>
      internal double 빥(sg_팦.eu A_0) => !A_0.삷() ? this.빻() : 1.0 - this.빻() - this.빏();

      /// <summary>
      /// Vertical counterpart, mirrored only when the shape's 쀨() is true.
      /// </summary>
      internal double 빚(sg_팦.eu A_0) => !A_0.쀨() ? this.빰() : 1.0 - this.빰() - this.비();

      /// <summary>
      /// Copies the four edges of another rectangle but not its gkv flag.
      /// </summary>
      internal void 븹(sg_팦.eu.ajf A_0)
      {
        this.빚(A_0.빻());
        this.빏(A_0.빰());
        this.비(A_0.빥());
        this.븹(A_0.빚());
      }

      /// <summary>
      /// Crossed edges are collapsed before clamping. For example, left 1.4 and right 1.2 first
      /// make left 1.2, and then both are clamped to 1.0, giving zero width. The result always
      /// satisfies 0 ≤ left ≤ right ≤ 1, and likewise for top and bottom.
      /// </summary>
      internal void 븹()
      {
        if (this.빻() > this.빥())
          this.빚(this.빥());
        if (this.빰() > this.빚())
          this.빏(this.빚());
        this.빚(System.Math.Max(0.0, System.Math.Min(1.0, this.빻())));
        this.빏(System.Math.Max(0.0, System.Math.Min(1.0, this.빰())));
        this.비(System.Math.Max(0.0, System.Math.Min(1.0, this.빥())));
        this.븹(System.Math.Max(0.0, System.Math.Min(1.0, this.빚())));
      }

      /// <summary>
      /// Loads the shape's absolute left, top, width and height through the four-value setter. That
      /// setter sets gkv to true and turns the size into right and bottom edges.
      /// </summary>
      internal void 빏(sg_팦.eu A_0) => this.븹(A_0.뺜(true), A_0.빻(true), A_0.쀇(), A_0.샘());

      /// <summary>
      /// Expects absolute edges, as 빏(eu) leaves them, and rewrites them as fractions of the parent
      /// bwv. A parent with zero width or height makes those edges 0. For example, with a parent at
      /// left 100 and width 200, a child spanning 150..190 becomes 0.25..0.45. If the child is
      /// flipped, the mirrored left is 1 − 0.25 − 0.2 = 0.55, so both edges shift by 0.3 to
      /// 0.55..0.75, and then 븹() clamps them.
      /// </summary>
      internal void 비(sg_팦.eu A_0)
      {
        this.븹(false);
        sg_팦.eu parent = A_0.bwv;
        double parentLeft = parent.삖();
        double parentTop = parent.쀾();
        double parentWidth = parent.뿼();
        double parentHeight = parent.샍();
        this.빚(parentWidth > 0.0 ? (this.빻() - parentLeft) / parentWidth : 0.0);
        this.비(parentWidth > 0.0 ? (this.빥() - parentLeft) / parentWidth : 0.0);
        this.빏(parentHeight > 0.0 ? (this.빰() - parentTop) / parentHeight : 0.0);
        this.븹(parentHeight > 0.0 ? (this.빚() - parentTop) / parentHeight : 0.0);
        // The shift is computed before either edge moves, because 빥(A_0) reads the current left
        // and width. Moving the left edge first would change the width that the mirror uses.
        double shiftX = this.빥(A_0) - this.빻();
        double shiftY = this.빚(A_0) - this.빰();
        this.빚(this.빻() + shiftX);
        this.비(this.빥() + shiftX);
        this.빏(this.빰() + shiftY);
        this.븹(this.빚() + shiftY);
        this.븹();
      }

      /// <summary>
      /// Builds an anchor with default flags from left, top, width and height, not from the right
      /// and bottom edges.
      /// </summary>
      internal sg_팦.eu.ajg 븹(sg_팦.eu A_0) => new sg_팦.eu.ajg(A_0, default(sg_팦.eu.ajo), this.빻(), this.빰(), this.빏(), this.비());

      internal void 븹(sg_팦.eu.ajg A_0) => this.븹(A_0.뻴(), A_0.뻩(), A_0.뻞(), A_0.뻓());

      /// <summary>
      /// Returns true only when something changed. gkv is set to true even when the values are the
      /// same. For example, (0.1, 0.2, 0.3, 0.4) stores right 0.4 and bottom 0.6. Equality is exact
      /// double comparison.
      /// </summary>
      internal bool 븹(double A_0, double A_1, double A_2, double A_3)
      {
        this.븹(true);
        double right = A_0 + A_2;
        double bottom = A_1 + A_3;
        if (this.빻() == A_0 && this.빰() == A_1 && this.빥() == right && this.빚() == bottom)
          return false;
        this.빚(A_0);
        this.빏(A_1);
        this.비(right);
        this.븹(bottom);
        return true;
      }

      [System.Runtime.CompilerServices.SpecialName]
      private void 븹(bool A_0) => this.gkv = A_0;
    }

    internal partial class ajg
    {
      /// <summary>
      /// Flag set tested by 뽭(), 뽢() and 븹(bool, bool). The MoveWithCells and SizeWithCells readers
      /// OR bits into it.
      /// </summary>
      private sg_팦.eu.ajo gkw;
      /// <summary>
      /// gkz, gkx, gld and glb are the integer left column, top row, right column and bottom row
      /// returned by 뾯, 뾎, 뾤 and 뾃. In 뿛 the same four fields are read as positions on a 0–4000
      /// scale.
      /// </summary>
      private int gkx;
      /// <summary>
      /// gla, gky, gle and glc are the left, top, right and bottom edges as fractions of the chart
      /// area. 븹(sg_즽, ...) multiplies them by its width and height.
      /// </summary>
      private double gky;
      private short gkz;
      private double gla;
      private int glb;
      private double glc;
      private short gld;
      private double gle;
      private sg_팦.eu glf;
      private long glg;
      private bool glh;
      private bool gli;
      private bool glj;
      private bool glk;
      private bool gll;
      private bool glm;
      private bool gln;
      private bool glo;
      /// <summary>
      /// glp, glq, glr and gls are the absolute x, y, width and height that 뿦 fits inside the chart
      /// area.
      /// </summary>
      private double glp;
      private double glq;
      private double glr;
      private double gls;

      /// <summary>
      /// Works only in mode akm.븹. After the helper calls, it keeps the absolute rectangle inside
      /// the area. The size is capped to the area, then the position is pulled back by any
      /// overflow. The overflow step runs last, so it can undo the minimum offset. For example,
      /// with width 500, glp 450 and glr 100, the overflow is 50 and glp becomes 400.
      /// </summary>
      internal void 뿦()
      {
        if (this.빏() != sg_팦.akm.븹)
          return;
        this.뺽();
        this.빏(false);
        this.뺲();
        this.빚(false);
        double width = this.뿅();
        double height = this.뾺();
        float offsetX;
        float offsetY;
        sg_팦.븹(this.glf.쁟(), out offsetX, out offsetY);
        this.glp = System.Math.Max(this.glp, (double) offsetX);
        this.glq = System.Math.Max(this.glq, (double) offsetY);
        this.glr = System.Math.Min(this.glr, width);
        this.gls = System.Math.Min(this.gls, height);
        double overflowX = this.glp + this.glr - width;
        if (overflowX > 0.0)
          this.glp -= overflowX;
        double overflowY = this.glq + this.gls - height;
        if (overflowY <= 0.0)
          return;
        this.glq -= overflowY;
      }

      internal void 뿛()
      {
        // Returns when all four integer positions are zero, so a blank anchor keeps its existing
        // fractions.
        if (this.빏() != sg_팦.akm.븹 || (this.gkz == (short) 0 && this.gkx == 0 && this.gld == (short) 0 && this.glb == 0))
          return;
        float offsetX;
        float offsetY;
        this.븹(out offsetX, out offsetY);
        // The offset is turned into a margin on the 4000 scale and added on both sides. For
        // example, an area 400 wide with offsetX 10 gives a margin of 100 and a span of 4200, so a
        // position of 2000 becomes 2100 / 4200 = 0.5. An area with zero or negative size gets no
        // margin.
        double marginX = this.뿅() <= 0.0 ? 0.0 : offsetX / this.뿅() * 4000.0;
        double marginY = this.뾺() <= 0.0 ? 0.0 : offsetY / this.뾺() * 4000.0;
        double spanX = 4000.0 + marginX * 2.0;
        double spanY = 4000.0 + marginY * 2.0;
        this.gla = ((double) this.gkz + marginX) / spanX;
        this.gky = ((double) this.gkx + marginY) / spanY;
        this.gle = ((double) this.gld + marginX) / spanX;
        this.glc = ((double) this.glb + marginY) / spanY;
        // After the fractions are recomputed, the four gll–glo flags are set and the four glh–glk
        // flags are cleared, and only then is 빥() called.
        this.gll = this.glm = this.gln = this.glo = true;
        this.glh = this.gli = this.glj = this.glk = false;
        this.빥();
      }

      /// <summary>
      /// 뺧() runs first so the fractions are current. Size is found from the difference of the
      /// scaled edges, not from fractions. For example, edges 0.25 and 0.75 of a width of 400 give
      /// left 100 and width 200. A_0.비 converts the horizontal values and A_0.븹 the vertical ones.
      /// </summary>
      internal void 븹(sg_즽 A_0, out int A_1, out int A_2, out int A_3, out int A_4)
      {
        this.뺧();
        double left = this.gla * this.뿅();
        double top = this.gky * this.뾺();
        double width = this.gle * this.뿅() - left;
        double height = this.glc * this.뾺() - top;
        A_1 = A_0.비(left);
        A_2 = A_0.븹(top);
        A_3 = A_0.비(width);
        A_4 = A_0.븹(height);
      }

      /// <summary>
      /// Which helpers run and which flags are cleared depends on whether ajo.빏 is set. A_0 handles
      /// the start corner and A_1 the end corner, and either may be false to leave that side
      /// unchanged.
      /// </summary>
      internal void 븹(bool A_0, bool A_1)
      {
        if ((this.gkw & sg_팦.eu.ajo.빏) != 0)
        {
          if (A_0)
          {
            this.뺆();
            this.뺲();
            this.glh = this.glo = false;
          }
          if (!A_1)
            return;
          this.비(false);
          this.빚(false);
          this.gli = this.gln = false;
        }
        else
        {
          if (A_0)
          {
            this.뺆();
            this.빰();
            this.glh = this.glj = false;
          }
          if (!A_1)
            return;
          this.븹(false);
          this.비(false);
          this.gli = this.glk = false;
        }
      }

      /// <summary>
      /// true fills the start corner (gla, gky and the glm and gll flags), and false fills the end
      /// corner (gle, glc, glo and gln).
      /// </summary>
      internal void 비(sg_셆 A_0, bool A_1)
      {
        if (A_1)
          this.븹(A_0, ref this.gla, ref this.glm, ref this.gky, ref this.gll);
        else
          this.븹(A_0, ref this.gle, ref this.glo, ref this.glc, ref this.gln);
      }

      /// <summary>
      /// The callback state starts both values at -1.0 as a "not read" marker. If either is still
      /// -1.0 after 비 returns, glv.뻴() is called. Both values are then copied out even if one
      /// stayed at -1.0, and both flags are set to true.
      /// </summary>
      private void 븹(
        sg_셆 A_0,
        ref double A_1,
        ref bool A_2,
        ref double A_3,
        ref bool A_4)
      {
        sg_팦.eu.ajg.ajj state = new sg_팦.eu.ajg.ajj();
        state.glv = A_0;
        state.비 = -1.0;
        state.빏 = -1.0;
        state.glv.비(new SimpleCallback(state.븹));
        if (state.비 == -1.0 || state.빏 == -1.0)
          state.glv.뻴();
        A_1 = state.비;
        A_3 = state.빏;
        A_2 = A_4 = true;
      }

      /// <summary>
      /// The start corner is always written. The end corner is written as "to" only when 뼕() equals
      /// ajo.븹 exactly. Otherwise the size is written as "ext", with glr and gls multiplied by
      /// 12700 and rounded, so a width of 10.5 gives 133350.
      /// </summary>
      internal void 빏(XmlPartWriter A_0)
      {
        this.뺜();
        this.븹(A_0, "from", this.gla, this.gky);
        if (this.뼕() == sg_팦.eu.ajo.븹)
        {
          this.뺑();
          this.븹(A_0, "to", this.gle, this.glc);
        }
        else
        {
          this.뺲();
          this.빚(false);
          A_0.WriteStartElement("cdr", "ext");
          A_0.WriteIntAttribute("cx", (int) System.Math.Round(this.glr * 12700.0));
          A_0.WriteIntAttribute("cy", (int) System.Math.Round(this.gls * 12700.0));
          A_0.WriteEndElement();
        }
      }

      /// <summary>
      /// Writes one corner element with x and y children, each value passed to WriteRounded with 5
      /// as its precision argument.
      /// </summary>
      private void 븹(XmlPartWriter A_0, string A_1, double A_2, double A_3)
      {
        A_0.WriteStartElement("cdr", A_1);
        A_0.WriteStartElement("cdr", "x");
        A_0.WriteRounded(A_2, 5);
        A_0.WriteEndElement();
        A_0.WriteStartElement("cdr", "y");
        A_0.WriteRounded(A_3, 5);
        A_0.WriteEndElement();
        A_0.WriteEndElement();
      }

      /// <summary>
      /// Cast with "as", so the result is null when 빚() is not an sg_쾶. 뿅, 뾺 and the offset helper
      /// all go through it.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      private sg_쾶 뿐() => this.빚() as sg_쾶;

      [System.Runtime.CompilerServices.SpecialName]
      private double 뿅() => this.뿐().쁔().뺑();

      [System.Runtime.CompilerServices.SpecialName]
      private double 뾺() => this.뿐().쁔().뺜();

      /// <summary>
      /// When 뿐().뾺() is true the offsets are zero. Otherwise they are computed from glf.쁟() the
      /// same way 뿦 computes them.
      /// </summary>
      private void 븹(out float A_0, out float A_1)
      {
        if (this.뿐().뾺())
        {
          A_0 = A_1 = 0.0f;
        }
        else
        {
          sg_팦.븹(this.glf.쁟(), out A_0, out A_1);
        }
      }

      /// <summary>
      /// Calls 뺆() before reading gkz so the column is current, then widens the short to int.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal int 뾯()
      {
        this.뺆();
        return (int) this.gkz;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal int 뾤()
      {
        this.빰();
        return (int) this.gld;
      }

      /// <summary>
      /// Caps the right column at 16383, so 20000 gives 16383. Smaller values pass through
      /// unchanged.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal int 뾙() => System.Math.Min(16383, this.뾤());

      /// <summary>
      /// Calls 뽗() and 비(true) before returning gkx, in that order, as 뾃 does with 븹(true).
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal int 뾎()
      {
        this.뽗();
        this.비(true);
        return this.gkx;
      }

      [System.Runtime.CompilerServices.SpecialName]
      internal int 뾃()
      {
        this.뽗();
        this.븹(true);
        return this.glb;
      }

      /// <summary>
      /// Caps the bottom row at 1048575, the last zero-based worksheet row.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal int 뽸() => System.Math.Min(1048575, this.뾃());

      /// <summary>
      /// True while the ajo.비 bit is clear. A MoveWithCells value of false sets that bit.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal bool 뽭() => (this.gkw & sg_팦.eu.ajo.비) == 0;

      /// <summary>
      /// True while the ajo.빏 bit is clear. A SizeWithCells value of false sets that bit.
      /// </summary>
      [System.Runtime.CompilerServices.SpecialName]
      internal bool 뽢() => (this.gkw & sg_팦.eu.ajo.빏) == 0;
    }
  }
}
