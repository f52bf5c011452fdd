/*
 * Holds the fill and line formatting of one chart element, deferring the element's automatic look
 * until it is read. Each part's state field marks either an explicit format stored in the base
 * class or a pending automatic value that ApplyPendingFill or ApplyPendingLine resolves from the
 * adm source on the next read, compare or write. The binary readers and writers move the automatic
 * flags, invertIfNegative and axisOn as bits of a ushort, and the XML readers parse spPr and
 * picture options. The nested aeb presents a list of these formats as one IChartFormat, reading
 * from the first item and writing to every item.
 */
using System.Runtime.CompilerServices;
using Color = SpreadsheetGear.Color;
using SystemColors = SpreadsheetGear.SystemColors;

/// <summary>
/// The sg_폖 members below present this single format as a one-item collection whose only item is
/// itself.
/// </summary>
internal class sg_쿁 : sg_팼.aea, sg_포, sg_폖, SpreadsheetGear.Charts.IChartFormat
{
   /// <summary>
   /// Supplies the owner, the flags for which parts this element supports, and the automatic values
   /// used when a pending state is resolved.
   /// </summary>
   private readonly adm formatSource;

   /// <summary>
   /// sg_퀯.븹 means the fill in the base class is current; 비 and 빏 mean ApplyPendingFill must first
   /// load values from formatSource, each through a different overload.
   /// </summary>
   private sg_퀯 fillState;

   /// <summary>
   /// Same scheme as fillState, for the line, resolved by ApplyPendingLine.
   /// </summary>
   private sg_퀺 lineState;

   private bool fillAutomatic;

   private bool invertIfNegative;

   private bool lineAutomatic;

   /// <summary>
   /// Set when an "ln" element failed to parse, so the next line resolution reapplies a solid style
   /// in the source's color; cleared whenever the line mode is set.
   /// </summary>
   private bool lineNeedsDefault;

   private bool axisOn;

   /// <summary>
   /// Used by sg_쿁 in these ways: the parameterless 빏 gives the owner, 뺑 gives the supported-part
   /// flags, 빏(sg_큅) runs before each resolution, the out overloads supply pending fill and line
   /// values, and 빏(sg_폡) receives change notices.
   /// </summary>
   internal interface adm
   {
      [SpecialName]
      sg_쾶 빏();

      [SpecialName]
      sg_큅 뺑();

      void 빏(sg_큅 A_0);

      void 빏(out Color A_0, out sg_톻 A_1);

      void 빏(out Color A_0, out sg_텘 A_1, out sg_텣 A_2);

      void 빏(out sg_퍇 A_0, out sg_톻 A_1);

      void 빏(out sg_퍇 A_0, out sg_텘 A_1, out float A_2);

      void 빏(sg_폡 A_0);
   }

   private sealed class PictureOptionsReader
   {
      public sg_셆 reader;

      /// <summary>
      /// Every child of the picture options is consumed. The five known names are skipped as whole
      /// elements, and any other name goes through SkipIgnorable.
      /// </summary>
      internal void ReadElement()
      {
         string text = this.reader.LocalName();

         if (!(text == "applyToFront") && !(text == "applyToSides") && !(text == "applyToEnd")
               && !(text == "pictureFormat") && !(text == "pictureStackUnit"))
         {
            ((XmlPartReader)this.reader).SkipIgnorable();
         }
         else
         {
            ((XmlPartReader)this.reader).SkipElement();
         }
      }

   }

   private sealed class ShapePropertiesReader
   {
      public sg_셆 reader;

      public bool readFill;

      public sg_쿁 owner;

      public bool readLine;

      public double lineWidthScale;

      internal void ReadAttribute()
      {
         if (this.reader.CurrentLocalName() == "bwMode")
         {
            this.reader.뻴();
         }
         else
         {
            ((XmlPartReader)this.reader).CheckAttribute();
         }
      }

      /// <summary>
      /// Fill elements replace the fill and "ln" replaces the line, but only for parts the owner
      /// supports. Geometry, transform, effect and extension elements are passed over.
      /// </summary>
      internal void ReadElement()
      {
         string text = this.reader.LocalName();

         switch (text)
         {
            case "noFill":
            case "solidFill":
            case "gradFill":
            case "blipFill":
            case "pattFill":
            case "grpFill":

               // Marking the fill explicit first stops a pending automatic state from overwriting
               // the parsed fill on the next read.
               if (this.readFill)
               {
                  this.owner.비(false);
                  this.owner.빏(this.reader, (sg_팦.뻈)201);
               }
               else
               {
                  ((XmlPartReader)this.reader).SkipElement();
               }

               break;

            case "ln":

               if (this.readLine)
               {
                  this.owner.븹(false);
                  // The scale factor turns the document's width unit into the value the line
                  // parser takes. 븹(sg_셆) passes 0.75.
                  int num = (int)sg_팼.비(this.lineWidthScale);

                  // 븹(false) above has already cleared lineNeedsDefault, so the flag reflects only
                  // this parse. When the parse fails, the next ApplyPendingLine paints a solid
                  // line in the source color.
                  if (!this.owner.븹(this.reader, (sg_팦.뻈)201, num))
                  {
                     this.owner.lineNeedsDefault = true;
                  }
               }
               else
               {
                  this.reader.뻴();
               }

               break;

            case "prstGeom":
            case "custGeom":
            case "xfrm":
               this.reader.뻴();
               break;

            case "scene3d":
            case "effectDag":
            case "effectLst":
            case "sp3d":
            case "extLst":
               ((XmlPartReader)this.reader).SkipElement();
               break;

            default: ((XmlPartReader)this.reader).SkipIgnorable(); break;
         }
      }

   }

   /// <summary>
   /// Groups several sg_쿁 formats behind one IChartFormat. The items are rebuilt from the source
   /// whenever its version number changes. Getters report the first item, and setters change every
   /// item, then send one notification.
   /// </summary>
   internal class aeb : sg_폖, SpreadsheetGear.Charts.IChartFormat
   {
      internal interface aec
      {
         [SpecialName]
         sg_쾶 비();

         [SpecialName]
         long 빏();

         void 비(sg_쌉<sg_쿁> A_0, sg_퀤 A_1);

         void 비(sg_폡 A_0, sg_퀤 A_1);
      }

      private readonly aec source;

      private readonly sg_퀤 context;

      private readonly sg_쌉<sg_쿁> items;

      /// <summary>
      /// The source's version at the last rebuild. When it no longer matches, RefreshItems clears
      /// and refills items.
      /// </summary>
      private long version;

      private sg_쿁 this[int A_0]
      {
         [SpecialName]
         get
         {
            return this.items[A_0];
         }
      }

      /// <summary>
      /// Refreshes first, so the count and any indexing done after it see the current item set. The
      /// private indexer alone does not refresh.
      /// </summary>
      [SpecialName]
      private int GetCount()
      {
         this.RefreshItems();

         return this.items.빰();
      }

      [SpecialName]
      internal sg_쿁 뺜()
      {
         this.RefreshItems();

         return this[0];
      }

      [SpecialName]
      internal bool 뺑()
      {
         return this.뺜().뽌();
      }

      /// <summary>
      /// Sets automatic fill on every item, then sends one sg_폡.븹 notice for the whole group rather
      /// than one per item.
      /// </summary>
      [SpecialName]
      internal void 비(bool A_0)
      {
         this.빏();

         int num = this.GetCount();

         for (int i = 0; i < num; i++)
         {
            this[i].비(A_0);
         }

         this.NotifyChanged(sg_폡.븹);
      }

      [SpecialName]
      internal bool 뺆()
      {
         return this.뺜().뼫();
      }

      [SpecialName]
      internal void 븹(bool A_0)
      {
         this.빏();

         int num = this.GetCount();

         for (int i = 0; i < num; i++)
         {
            this[i].븹(A_0);
         }

         this.NotifyChanged(sg_폡.비);
      }

      /// <summary>
      /// Resolves each item's pending fill before handing out the wrapper, so the wrapper starts
      /// from concrete values.
      /// </summary>
      SpreadsheetGear.Shapes.IFillFormat SpreadsheetGear.Charts.IChartFormat.Fill
      {
         get
         {
            this.ApplyPendingFill();

            return new sg_펔(this, false);
         }
      }

      SpreadsheetGear.Shapes.ILineFormat SpreadsheetGear.Charts.IChartFormat.Line
      {
         get
         {
            this.ApplyPendingLine();
            return new sg_퐘(this);
         }
      }

      sg_팼.aea sg_폖.this[int A_0]
      {
         get
         {
            return this[A_0];
         }
      }

      int sg_폖.Count
      {
         get
         {
            return this.GetCount();
         }
      }

      [SpecialName]
      sg_푰 sg_폖.쳫()
      {
         return null;
      }

      [SpecialName]
      sg_쌵 sg_폖.촗()
      {
         return this.GetContext();
      }

      void sg_폖.빻()
      {
         this.FinishOwnerChange();
      }

      void sg_폖.뺆()
      {
         this.빏();
      }

      [SpecialName]
      private sg_쾶 GetOwner()
      {
         return this.source.비();
      }

      [SpecialName]
      private sg_쌵 GetContext()
      {
         return this.GetOwner().뼶();
      }

      /// <summary>
      /// The clear, refill and version store happen in that order, so a rebuild that fails partway
      /// leaves the old version and is retried on the next access.
      /// </summary>
      private void RefreshItems()
      {
         if (this.source.빏() != this.version)
         {
            this.items.빚();
            this.source.비(this.items, this.context);
            this.version = this.source.빏();
         }
      }

      private void FinishOwnerChange()
      {
         this.GetOwner().뻞();
      }

      internal void 빏()
      {
         this.GetOwner().빚(true);
      }

      /// <summary>
      /// Only sg_폡 values whose byte is 0 or 1 also raise the owner event with code 8. Other kinds
      /// reach the source only.
      /// </summary>
      private void NotifyChanged(sg_폡 A_0)
      {
         this.source.비(A_0, this.context);

         if ((byte)A_0 <= 1)
         {
            this.GetOwner().븹((sg_왍)(byte)8, sg_큛.븹);
         }
      }

      private void ApplyPendingFill()
      {
         int num = this.GetCount();

         for (int i = 0; i < num; i++)
         {
            this[i].ApplyPendingFill();
         }
      }

      private void ApplyPendingLine()
      {
         int num = this.GetCount();

         for (int i = 0; i < num; i++)
         {
            this[i].ApplyPendingLine();
         }
      }

      internal aeb(aec A_0, sg_퀤 A_1)
      {
         this.source = A_0;

         this.context = A_1;

         this.items = new sg_쌉<sg_쿁>();
      }
   }

   /// <summary>
   /// Throws through sg_퉕.빥 when the element has no fill. Otherwise the pending fill is resolved
   /// before the wrapper is built.
   /// </summary>
   SpreadsheetGear.Shapes.IFillFormat SpreadsheetGear.Charts.IChartFormat.
         Fill
   {
      get
      {
         if (!this.SupportsFill())
         {
            sg_퉕.빥();
         }

         this.ApplyPendingFill();

         return new sg_펔(this, false);
      }
   }

   SpreadsheetGear.Shapes.ILineFormat SpreadsheetGear.Charts.IChartFormat.
         Line
   {
      get
      {
         if (!this.SupportsLine())
         {
            sg_퉕.빥();
         }

         this.ApplyPendingLine();

         return new sg_퐘(this);
      }
   }

   /// <summary>
   /// Reads the resolved fill color and rebuilds it from R, G and B alone, so the alpha of the
   /// stored color is not returned.
   /// </summary>
   [SpecialName]
   internal Color 뽭()
   {
      this.ApplyPendingFill();

      Color color = base.빥().븹(this.GetContext());
      return Color.FromArgb(color.R, color.G, color.B);
   }

   /// <summary>
   /// Marks the fill explicit before storing the color, so a pending automatic state cannot replace
   /// it later.
   /// </summary>
   [SpecialName]
   internal void 비(Color A_0)
   {
      this.비(false);

      base.빥().비(A_0);
   }

   [SpecialName]
   internal Color 뽢()
   {
      this.ApplyPendingLine();

      Color color = base.빚().빚().븹(this.GetContext());

      return Color.FromArgb(color.R, color.G, color.B);
   }

   [SpecialName]
   internal void 븹(Color A_0)
   {
      this.븹(false);

      base.빚().빚().비(A_0);
   }

   /// <summary>
   /// True when the line is automatic or has some non-default format, so a non-automatic line in
   /// its default state reports false.
   /// </summary>
   [SpecialName]
   internal bool 뽗()
   {
      return this.lineAutomatic || !this.IsLineDefault();
   }

   [SpecialName]
   internal bool 뽌()
   {
      this.ApplyPendingFill();

      return this.fillAutomatic;
   }

   /// <summary>
   /// Calls the owner's 빚(true) before changing the mode, the same step the aeb setters take, and
   /// then sends the fill notice.
   /// </summary>
   [SpecialName]
   internal void 빻(bool A_0)
   {
      this.뺑();

      this.비(A_0);

      this.NotifyChanged(sg_폡.븹);
   }

   [SpecialName]
   internal bool 뽁()
   {
      this.ApplyPendingFill();

      return this.IsFillDefault();
   }

   [SpecialName]
   internal bool 뼶()
   {
      return this.fillState == sg_퀯.빏;
   }

   [SpecialName]
   internal bool 뼫()
   {
      this.ApplyPendingLine();

      return this.lineAutomatic;
   }

   [SpecialName]
   internal void 빰(bool A_0)
   {
      this.뺑();

      this.븹(A_0);

      this.NotifyChanged(sg_폡.비);
   }

   [SpecialName]
   internal bool 뼠()
   {
      this.ApplyPendingLine();

      return this.IsLineDefault();
   }

   [SpecialName]
   internal bool 뼕()
   {
      return this.axisOn;
   }

   [SpecialName]
   internal void 빥(bool A_0)
   {
      this.axisOn = A_0;
   }

   [SpecialName]
   internal bool 뼊()
   {
      return this.lineState == sg_퀺.빏;
   }

   [SpecialName]
   internal bool 뻿()
   {
      return this.invertIfNegative;
   }

   [SpecialName]
   internal void 빚(bool A_0)
   {
      this.invertIfNegative = A_0;
   }

   /// <summary>
   /// Copies the format of A_0, but only for the parts this element supports. An automatic part
   /// copies its pending kind: state 빏 goes through 뻓 or 뺲, and any other state becomes automatic
   /// mode 비. The base properties are copied only when at least one supported part of A_0 is
   /// explicit.
   /// </summary>
   internal void 빚(sg_쿁 A_0)
   {
      bool flag = false;

      if (this.SupportsFill())
      {
         if (A_0.fillAutomatic)
         {
            if (A_0.뼶())
            {
               this.뻓();
            }
            else
            {
               this.비(true);
            }
         }
         else
         {
            this.비(false);

            flag = true;
         }

         // invertIfNegative goes with the fill part and axisOn with the line part, so each is
         // copied only when its part is supported.
         this.invertIfNegative = A_0.invertIfNegative;
      }

      if (this.SupportsLine())
      {
         if (A_0.lineAutomatic)
         {
            if (A_0.뼊())
            {
               this.뺲();
            }
            else
            {
               this.븹(true);
            }
         }
         else
         {
            this.븹(false);

            flag = true;
         }

         this.axisOn = A_0.axisOn;
      }

      if (flag)
      {
         base.빏(A_0);
      }
   }

   /// <summary>
   /// Equal only when both flags match and the fill and line comparisons both succeed. Each
   /// comparison runs only while the result is still true.
   /// </summary>
   internal bool 빏(sg_쿁 A_0)
   {
      bool flag = this.invertIfNegative == A_0.invertIfNegative && this.axisOn == A_0.axisOn;

      if (flag)
      {
         flag = this.비(A_0);
      }

      if (flag)
      {
         flag = this.븹(A_0);
      }

      return flag;
   }

   /// <summary>
   /// Both sides are resolved first, so a pending state compares by its loaded values. Two
   /// automatic fills are equal. Two explicit fills that are both default are equal without a base
   /// comparison.
   /// </summary>
   internal bool 비(sg_쿁 A_0)
   {
      this.ApplyPendingFill();

      A_0.ApplyPendingFill();

      bool flag = this.fillAutomatic == A_0.fillAutomatic;

      if (flag & !this.fillAutomatic)
      {
         if (!(this.IsFillDefault() && A_0.IsFillDefault()))
         {
            flag = base.비(A_0);
         }
      }

      return flag;
   }

   internal bool 븹(sg_쿁 A_0)
   {
      this.ApplyPendingLine();

      A_0.ApplyPendingLine();

      bool flag = this.lineAutomatic == A_0.lineAutomatic;

      if (flag & !this.lineAutomatic)
      {
         if (!(this.IsLineDefault() && A_0.IsLineDefault()))
         {
            flag = base.븹(A_0);
         }
      }

      return flag;
   }

   internal double 뻴()
   {
      return base.빚().빏();
   }

   /// <summary>
   /// Resets each supported part to automatic and clears the flag that goes with it.
   /// </summary>
   internal void 뻩()
   {
      if (this.SupportsFill())
      {
         this.비(true);

         this.invertIfNegative = false;
      }

      if (this.SupportsLine())
      {
         this.븹(true);

         this.axisOn = false;
      }
   }

   /// <summary>
   /// Reads a binary area record. Bit 1 of the flags sets fillAutomatic and bit 2 sets
   /// invertIfNegative. For example, 3 sets both, sets fillState to 빏 and returns before the color
   /// is read. 2 sets only invertIfNegative and stores the record's color and pattern as an
   /// explicit fill.
   /// </summary>
   internal void 뺆(sg_쎂 A_0)
   {
      A_0.뺜(8);

      sg_톻 pattern = (sg_톻)((sg_썷)A_0).빰();

      ushort num = ((sg_썷)A_0).빰();

      this.fillAutomatic = ((num & 1) != 0);

      this.invertIfNegative = ((num & 2) != 0);

      if (this.fillAutomatic)
      {
         this.fillState = sg_퀯.빏;

         A_0.뺜(4);

         return;
      }

      this.fillState = sg_퀯.븹;

      Color color = ((sg_썷)A_0).빻();

      A_0.뺜(2);

      this.븹(color, pattern);
   }

   /// <summary>
   /// Marks the fill explicit, then passes to akx only those records whose type is 뺲, 61729 or
   /// 61730. The unsigned subtract-and-compare matches exactly those two numbers.
   /// </summary>
   internal void 빻(sg_쎂 A_0)
   {
      this.비(false);

      sg_쌪.븹 reader = A_0.뺲();
      while (reader.뻞())
      {
         reader.빰();

         sg_쌪.빚 recordType = reader.뻈();

         if (recordType == sg_쌪.빚.뺲 || (uint)((int)recordType - 61729) <= 1)
         {
            sg_팼.aea.akx.븹(this, reader, (sg_포)this, true);
         }
      }
   }

   /// <summary>
   /// Reads a binary line record. Bit 1 of the flags sets lineAutomatic and bit 4 sets axisOn.
   /// Flags 5 set both and leave the line pending in state 빏. Flags 4 store the record's color,
   /// pattern and weight as an explicit line.
   /// </summary>
   internal void 빰(sg_쎂 A_0)
   {
      A_0.뺜(4);

      sg_텘 pattern = (sg_텘)((sg_썷)A_0).빰();

      sg_텣 weight = (sg_텣)((sg_썷)A_0).뺑();

      ushort num = ((sg_썷)A_0).빰();

      this.lineAutomatic = ((num & 1) != 0);

      this.axisOn = ((num & 4) != 0);

      if (this.lineAutomatic)
      {
         this.lineState = sg_퀺.빏;

         A_0.뺜(2);

         return;
      }

      this.lineState = sg_퀺.븹;

      Color color = ((sg_썷)A_0).빻();

      base.븹(color, pattern, weight);
   }

   internal void 빥(sg_쎂 A_0)
   {
   }

   /// <summary>
   /// Writes the area record from the resolved fill, starting from SystemColors.Window and index
   /// 78, which the base 븹 may replace. The pattern written is 0 when the base reports flag and 1
   /// otherwise. Only bit 2 (invertIfNegative) is set in the flags word. The return value comes
   /// from the base call.
   /// </summary>
   internal bool 빚(sg_쎂 A_0)
   {
      this.ApplyPendingFill();

      Color color = SystemColors.Window;

      int colorIndex = 78;

      bool flag;

      bool result = this.븹(ref color, ref colorIndex, out flag);

      int argb = color.ToArgb();

      int windowTextArgb = SystemColors.WindowText.ToArgb();

      int windowTextIndex = 77;

      sg_톻 pattern = flag ? (sg_톻)0 : (sg_톻)1;

      A_0.비(sg_쎂.qg.욻);

      ((sg_썷)A_0).빥(argb);

      ((sg_썷)A_0).빥(windowTextArgb);

      ((sg_썷)A_0).빚((int)pattern);

      ushort num2 = 0;

      if (this.invertIfNegative)
      {
         num2 |= 2;
      }

      ((sg_썷)A_0).빚((int)num2);

      ((sg_썷)A_0).빚(colorIndex);

      ((sg_썷)A_0).빚(windowTextIndex);

      A_0.빏();

      return result;
   }

   /// <summary>
   /// Opens a record of type 쟙 and writes the base format through akx. Which closing call runs
   /// depends on A_0.뼠().
   /// </summary>
   internal void 빏(sg_쎂 A_0)
   {
      A_0.비(sg_쎂.qg.쟙);

      sg_쌪.븹 reader = A_0.뺲();

      base.븹(true);

      sg_팼.aea.akx.븹((sg_팼.aea)this, reader);

      if (A_0.뼠() == 0)
      {
         ((sg_썷)A_0).뻓();
      }
      else
      {
         A_0.빏();
      }
   }

   /// <summary>
   /// Writes the line record from the resolved line, starting from SystemColors.WindowText, index
   /// 77 and the 븹 pattern and weight. The base may replace these values. Only bit 4 (axisOn) is
   /// set in the flags word.
   /// </summary>
   internal void 비(sg_쎂 A_0)
   {
      this.ApplyPendingLine();

      Color color = SystemColors.WindowText;

      int colorIndex = 77;

      sg_텘 pattern = sg_텘.븹;

      sg_텣 weight = sg_텣.븹;

      this.븹(ref color, ref colorIndex, ref pattern, ref weight);

      int argb = color.ToArgb();

      A_0.비(sg_쎂.qg.점);

      ((sg_썷)A_0).빥(argb);

      ((sg_썷)A_0).빚((int)pattern);

      A_0.빻((int)weight);

      ushort num = 0;

      if (this.axisOn)
      {
         num |= 4;
      }

      ((sg_썷)A_0).빚((int)num);

      ((sg_썷)A_0).빚(colorIndex);

      A_0.빏();
   }

   /// <summary>
   /// Always writes the line record first. The record from 빏(sg_쎂) follows only when the area
   /// writer returns false.
   /// </summary>
   internal void 븹(sg_쎂 A_0)
   {
      this.비(A_0);

      if (!this.빚(A_0))
      {
         this.빏(A_0);
      }
   }

   internal void 빏(sg_셆 A_0)
   {
      this.invertIfNegative = A_0.뺽();
   }

   internal void 비(XmlPartWriter A_0)
   {
      A_0.WriteExplicitBoolElement("c", "invertIfNegative", this.invertIfNegative);
   }

   internal void 비(sg_셆 A_0)
   {
      PictureOptionsReader optionsReader = new PictureOptionsReader();

      optionsReader.reader = A_0;

      if (!this.SupportsFill())
      {
         optionsReader.reader.뻴();
      }

      optionsReader.reader.비(new SimpleCallback(optionsReader.ReadElement));
   }

   internal void 븹(XmlPartWriter A_0)
   {
      this.뻞();
   }

   internal bool 뻞()
   {
      return false;
   }

   /// <summary>
   /// Reads attributes first, then child elements, into the parts this element supports. A_1 scales
   /// line widths before they are parsed.
   /// </summary>
   internal void 븹(sg_셆 A_0, double A_1)
   {
      ShapePropertiesReader propertiesReader = new ShapePropertiesReader();

      propertiesReader.reader = A_0;

      propertiesReader.owner = this;

      propertiesReader.lineWidthScale = A_1;

      propertiesReader.readFill = this.SupportsFill();

      propertiesReader.readLine = this.SupportsLine();

      propertiesReader.reader.빏(new SimpleCallback(propertiesReader.ReadAttribute));

      propertiesReader.reader.비(sg_섄.뾤, new SimpleCallback(propertiesReader.ReadElement));
   }

   internal void 븹(sg_셆 A_0)
   {
      this.븹(A_0, 0.75);
   }

   /// <summary>
   /// Writes spPr only when some requested and supported part is explicit. A_4 picks the "cx"
   /// prefix instead of "c". Automatic parts are left out, and the line width is converted by A_3.
   /// </summary>
   internal void 븹(XmlPartWriter A_0, bool A_1, bool A_2, double A_3, bool A_4 = false)
   {
      if (this.븹(true, A_1, A_2))
      {
         A_0.WriteStartElement(A_4 ? "cx" : "c", "spPr");

         if (A_1 && !this.fillAutomatic)
         {
            base.븹(A_0, (sg_팦.뻈)201);
         }

         if (A_2 && !this.lineAutomatic)
         {
            int num = (int)sg_팼.비(A_3);

            this.븹(A_0, (sg_팦.뻈)201, num);
         }

         A_0.WriteEndElement();
      }
   }

   internal void 븹(XmlPartWriter A_0, bool A_1 = false)
   {
      this.븹(A_0, true, true, 0.75, A_1);
   }

   /// <summary>
   /// True when some requested part that this element supports is non-automatic. A_0 decides
   /// whether pending states are resolved first, so with false the current flags are read as they
   /// stand.
   /// </summary>
   internal bool 븹(bool A_0, bool A_1, bool A_2)
   {
      bool flag = false;

      if (A_1 && this.SupportsFill())
      {
         if (A_0)
         {
            this.ApplyPendingFill();
         }

         if (!this.fillAutomatic)
         {
            flag = true;
         }
      }

      if (A_2 && this.SupportsLine())
      {
         if (A_0)
         {
            this.ApplyPendingLine();
         }

         if (!this.lineAutomatic)
         {
            flag = true;
         }
      }

      return flag;
   }

   internal bool 빏(bool A_0)
   {
      return this.븹(A_0, true, true);
   }

   /// <summary>
   /// The assignment sits inside the condition: fillAutomatic takes A_0, and then true leaves the
   /// fill pending in state 비, while false marks it explicit.
   /// </summary>
   internal void 비(bool A_0)
   {
      if (this.fillAutomatic = A_0)
      {
         this.fillState = sg_퀯.비;
      }
      else
      {
         this.fillState = sg_퀯.븹;
      }
   }

   /// <summary>
   /// Automatic with the 빏 pending kind. Resolving it later loads a Color and pattern and clears
   /// fillAutomatic.
   /// </summary>
   internal void 뻓()
   {
      this.fillAutomatic = true;

      this.fillState = sg_퀯.빏;
   }

   internal void 뻈()
   {
      this.뻓();

      this.뺲();
   }

   internal void 뺽()
   {
      this.비(false);
   }

   /// <summary>
   /// Works like the fill setter but also clears lineNeedsDefault, because an explicitly chosen
   /// mode overrides a failed "ln" parse.
   /// </summary>
   internal void 븹(bool A_0)
   {
      if (this.lineAutomatic = A_0)
      {
         this.lineState = sg_퀺.비;
      }
      else
      {
         this.lineState = sg_퀺.븹;
      }

      this.lineNeedsDefault = false;
   }

   internal void 뺲()
   {
      this.lineAutomatic = true;

      this.lineState = sg_퀺.빏;

      this.lineNeedsDefault = false;
   }

   /// <summary>
   /// Marks the line explicit, then calls 뻈 on the line's fill.
   /// </summary>
   internal void 뺧()
   {
      this.븹(false);

      base.빚().빚().뻈();
   }

   internal void 븹(double A_0)
   {
      base.빚().븹(A_0);
   }

   internal void 뺜()
   {
      this.ApplyPendingFill();

      this.ApplyPendingLine();
   }

   /// <summary>
   /// For each part named in A_0 that is automatic and already resolved, returns it to pending
   /// state 비, so the next read reloads values from formatSource.
   /// </summary>
   internal void 븹(sg_큅 A_0)
   {
      if ((A_0 & sg_큅.비) != 0 && this.fillAutomatic && this.fillState == sg_퀯.븹)
      {
         this.fillState = sg_퀯.비;
      }

      if ((A_0 & sg_큅.빏) != 0 && this.lineAutomatic && this.lineState == sg_퀺.븹)
      {
         this.lineState = sg_퀺.비;
      }
   }

   [SpecialName]
   sg_푰 sg_포.쳫()
   {
      return null;
   }

   [SpecialName]
   sg_쌵 sg_포.촗()
   {
      return this.GetContext();
   }

   /// <summary>
   /// A change to the fill or line through the shared interface first marks that part explicit, so
   /// the edit is not lost to a pending state. Every change is then forwarded to NotifyChanged.
   /// </summary>
   void sg_포.촭(sg_폡 A_0)
   {
      switch (A_0)
      {
         case sg_폡.븹:
            this.비(false);
            break;
         case sg_폡.비:
            this.븹(false);
            break;
      }

      this.NotifyChanged(A_0);
   }

   void sg_포.촢()
   {
      this.GetOwner().뺆();
   }

   sg_팼.aea sg_폖.this[int A_0]
   {
      get
      {
         return this;
      }
   }

   int sg_폖.Count
   {
      get
      {
         return 1;
      }
   }

   [SpecialName]
   sg_푰 sg_폖.쳫()
   {
      return null;
   }

   [SpecialName]
   sg_쌵 sg_폖.촗()
   {
      return this.GetContext();
   }

   void sg_폖.빻()
   {
      this.GetOwner().뻞();
   }

   void sg_폖.뺆()
   {
      this.뺑();
   }

   internal void 뺑()
   {
      this.GetOwner().빚(true);
   }

   [SpecialName]
   private sg_쾶 GetOwner()
   {
      return this.formatSource.빏();
   }

   [SpecialName]
   private bool SupportsFill()
   {
      return (this.formatSource.뺑() & sg_큅.비) != 0;
   }

   /// <summary>
   /// When the base reports 빻(), the fill is default unless the 빥 property is set. Otherwise it is
   /// default only when the fill kind equals sg_풑.any.븹.
   /// </summary>
   [SpecialName]
   private bool IsFillDefault()
   {
      if (base.빻())
      {
         return !base.븹(sg_팼.alf.빥);
      }

      return base.빥().뻩() == sg_풑.any.븹;
   }

   [SpecialName]
   private bool SupportsLine()
   {
      return (this.formatSource.뺑() & sg_큅.빏) != 0;
   }

   /// <summary>
   /// The line check mirrors IsFillDefault, using 빰(), property 빚 and the line's own fill kind.
   /// </summary>
   [SpecialName]
   private bool IsLineDefault()
   {
      if (base.빰())
      {
         return !base.븹(sg_팼.alk.빚);
      }

      return base.빚().빚().뻩() == sg_풑.any.븹;
   }

   [SpecialName]
   private sg_쌵 GetContext()
   {
      return this.GetOwner().뼶();
   }

   /// <summary>
   /// Like the aeb version, only sg_폡 values whose byte is 0 or 1 also raise the owner event with
   /// code 8.
   /// </summary>
   private void NotifyChanged(sg_폡 A_0)
   {
      this.formatSource.빏(A_0);

      if ((byte)A_0 <= 1)
      {
         this.GetOwner().븹((sg_왍)(byte)8, sg_큛.븹);
      }
   }

   /// <summary>
   /// formatSource.빏(sg_큅.비) runs on every call, even when nothing is pending. Then state 비 loads
   /// an sg_퍇 color and applies it when the pattern is 비, or clears the fill otherwise. State 빏
   /// loads a Color and pattern, stores them as an explicit fill and clears fillAutomatic. Both
   /// states end as 븹.
   /// </summary>
   private void ApplyPendingFill()
   {
      this.formatSource.빏(sg_큅.비);

      if (this.fillState != sg_퀯.븹)
      {
         switch (this.fillState)
         {
            case sg_퀯.비:
               {
                  sg_퍇 color;
                  sg_톻 pattern;
                  this.formatSource.빏(out color, out pattern);

                  sg_풑 fill = base.빥();

                  if (pattern == sg_톻.비)
                  {
                     fill.빏(color);
                  }
                  else
                  {
                     fill.뻈();
                  }
               }

               break;

            case sg_퀯.빏:
               {
                  Color color;
                  sg_톻 pattern;
                  this.formatSource.빏(out color, out pattern);

                  this.븹(color, pattern);
               }

               this.fillAutomatic = false;

               break;
         }

         this.fillState = sg_퀯.븹;
      }
   }

   /// <summary>
   /// Resolves the line the same way. State 비 draws a solid line of the source's width and color
   /// when the pattern number is 0, and clears the line's fill otherwise. State 빏 stores the
   /// source's Color, pattern and weight and clears lineAutomatic.
   /// </summary>
   private void ApplyPendingLine()
   {
      this.formatSource.빏(sg_큅.빏);

      if (this.lineState != sg_퀺.븹)
      {
         switch (this.lineState)
         {
            case sg_퀺.비:
               {
                  sg_퍇 color;
                  sg_텘 pattern;
                  float width;
                  this.formatSource.빏(out color, out pattern, out width);

                  sg_퐣 line = base.빚();

                  if ((int)pattern == 0)
                  {
                     line.븹(SpreadsheetGear.Shapes.LineDashStyle.Solid, width, color);
                  }
                  else
                  {
                     line.빚().뻈();
                  }
               }

               break;

            case sg_퀺.빏:
               {
                  Color color;
                  sg_텘 pattern;
                  sg_텣 weight;
                  this.formatSource.빏(out color, out pattern, out weight);

                  base.븹(color, pattern, weight);
               }

               this.lineAutomatic = false;

               break;
         }

         this.lineState = sg_퀺.븹;

         return;
      }

      // This runs only when no pending state was resolved. It takes the source color but keeps the
      // width that currentLine.빏() returns, not defaultWidth.
      if (this.lineNeedsDefault)
      {
         sg_퍇 defaultColor;
         sg_텘 defaultPattern;
         float defaultWidth;
         this.formatSource.빏(out defaultColor, out defaultPattern, out defaultWidth);

         sg_퐣 currentLine = base.빚();

         currentLine.븹(SpreadsheetGear.Shapes.LineDashStyle.Solid, currentLine.빏(), defaultColor);

         this.lineNeedsDefault = false;
      }
   }

   /// <summary>
   /// Only formatSource is set here. Every other field keeps its default until a reader or setter
   /// assigns it.
   /// </summary>
   internal sg_쿁(adm A_0)
   {
      this.formatSource = A_0;
   }
}
