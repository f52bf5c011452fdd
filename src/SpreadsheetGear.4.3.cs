internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
internal partial class mq
  : System.Collections.Generic.IComparer<sg_炌.mq.mr>
  {
  internal partial class mr
    {
    internal abstract partial class mw
      {
      internal abstract partial class mx
        {
        /// <summary>
        /// Sets the value from a caller object. A string is built into a condition object and
        /// stored in cbw. An int, double or float is widened to double and kept in cbu, and any
        /// stored object is cleared. Any other type, such as long or decimal, throws
        /// InvalidOperationException. 査() runs at most once, and only when something changed.
        /// </summary>
        protected void 栌(object A_0)
          {
          // Calls 櫧() on the owning sg_炌 before any field is read or written, so it also runs when
          // the value type is rejected afterwards.
          栌();
          bool changed = false;
          if (A_0 is string)
            {
            string text = (string) A_0;
            sg_炝.sw previous = cbw.査();
            査(text, false, (sg_疇) null);
            // Change is judged by comparing the reference of the stored object before and after
            // the build, not by comparing text.
            if ((object) previous != (object) cbw.査())
              changed = true;
            }
          else
            {
            double number;
            if (A_0 is int)
              number = (int) A_0;
            else
            if (A_0 is double)
              number = (double) A_0;
            else
            if (A_0 is float)
              number = (float) A_0;
            else
              {
              throw new System.InvalidOperationException("Invalid value type.");
              }
            // A number equal to cbu still counts as a change while cbw holds an object, so
            // switching from a string to that same number drops the object. For example, a string
            // followed by the number already in cbu clears cbw and notifies.
            if (cbu != number || this.栮())
              {
              cbu = number;
              // Clearing with null goes through 査(sg_炝.sw), so 楱() on the owning mr's 梔() runs
              // before cbw is emptied.
              査((sg_炝.sw) null);
              changed = true;
              }
            }
          if (changed)
            査();
          }
        /// <summary>
        /// True only for LowestValue, HighestValue, AutomaticMin and AutomaticMax. Every other
        /// ConditionValueTypes member, including Number and Percent, gives false.
        /// </summary>
        protected bool 椭()
          {
          SpreadsheetGear.ConditionValueTypes type = cbv;
          if (type == SpreadsheetGear.ConditionValueTypes.LowestValue || type == SpreadsheetGear.ConditionValueTypes.HighestValue || type == SpreadsheetGear.ConditionValueTypes.AutomaticMin || type == SpreadsheetGear.ConditionValueTypes.AutomaticMax)
            return true;
          return false;
          }
        /// <summary>
        /// True when cbw holds an object. 栌(object) uses this to force a number to replace it.
        /// </summary>
        bool 栮()
          {
          return cbw.査() != null;
          }
        /// <summary>
        /// Reaches the owning sg_炌 through the mr returned by the abstract 滒(), which nc overrides
        /// to return its scale's mr.
        /// </summary>
        sg_炌 栝()
          {
          return 滒().槗();
          }
        void 栌()
          {
          栝().櫧();
          }
        void 査()
          {
          滒().榵();
          }
        /// <summary>
        /// Passes the stored object, which may be null, to the owning mr's 査 together with two zero
        /// arguments and the caller's flag.
        /// </summary>
        sg_皆 査(bool A_0)
          {
          return 滒().査(cbw.査(), 0, 0, A_0);
          }
        /// <summary>
        /// Builds a condition object from text through the sheet's but member, asking for IconSets
        /// with no operator, and stores it through 査(sg_炝.sw). The ebe flag on the sheet's 樽()
        /// object is forced true for the build and restored in finally, so a throw cannot leave it
        /// set.
        /// </summary>
        void 査(string A_0, bool A_1, sg_疇 A_2)
          {
          sg_炝.sw condition = null;
          sg_炌 sheet = 栝();
          sg_督 settings = sheet.樽();
          bool previousFlag = settings.ebe;
          settings.ebe = true;
          try
            {
            // A null A_2 falls back to the sheet's own 欉() value.
            if (A_2 == null)
              A_2 = sheet.欉();
            condition = sheet.but.査(SpreadsheetGear.FormatConditionType.IconSets, SpreadsheetGear.FormatConditionOperator.None, A_0, 1, 0, 0, A_1, false, A_2);
            査(condition);
            }
          finally
            {
            // Runs whether or not storing threw. Any object that was built is passed to 狎 with the
            // sheet's 浭() value before the flag is restored.
            if (condition != null)
              condition.狎(sheet.浭());
            settings.ebe = previousFlag;
            }
          }
        /// <summary>
        /// Replaces the stored object only when the reference differs. 楱() on the owning mr's 梔()
        /// is called before cbw changes, and the sheet's 浭() value is handed to cbw along with the
        /// new object. Passing null clears it.
        /// </summary>
        void 査(sg_炝.sw A_0)
          {
          if ((object) cbw.査() != (object) A_0)
            {
            滒().梔().楱();
            cbw.査(栝().浭(), A_0);
            }
          }
        /// <summary>
        /// Attribute callback for a value element. "type" goes to mx.査, "gte" sets cbt from the
        /// reader, and "val" passes the reader and its 榤() value to mx.査. Any other name is handed
        /// to 栿().
        /// </summary>
        sealed class my 
          {
          internal sg_殳 cbx;
          internal sg_炌.mq.mr.mw.mx 栌;
          internal void 査()
            {
            switch (cbx.槆())
              {
              case "type":
                栌.査(cbx);
                return;
              case "gte":
                栌.cbt = cbx.欉();
                return;
              case "val":
                栌.査(cbx, cbx.榤());
                return;
              default:
                cbx.栿();
                return;
              }
            }
          }
        /// <summary>
        /// Reader variant with no "val" attribute. The value comes instead from a child element
        /// named "f", read by 栌(), whose 椾() result is passed to mx.査. Other attributes and child
        /// elements go to 栿().
        /// </summary>
        sealed class mz 
          {
          internal sg_殳 cby;
          internal sg_炌.mq.mr.mw.mx cbz;
          internal void 査()
            {
            switch (cby.槆())
              {
              case "type":
                cbz.査(cby);
                return;
              case "gte":
                cbz.cbt = cby.欉();
                return;
              default:
                cby.栿();
                return;
              }
            }
          internal void 栌()
            {
            string name = cby.槗();
            if (name == "f")
              {
              cbz.査(cby, cby.椾());
              return;
              }
            cby.栿();
            }
          }
        }
      /// <summary>
      /// Color for one part of a conditional format. It either owns a sg_牗 value or is linked to
      /// another na. While linked, reads follow the link and every setter throws. The data bar
      /// below uses linking so that its negative colors can mirror the positive ones.
      /// </summary>
      internal class na
        : sg_珯
        , SpreadsheetGear.IFormatColor
        {
        /// <summary>
        /// The mw whose owning mr supplies the theme and the sg_炌 used by Verify and NotifyChanged.
        /// </summary>
        sg_炌.mq.mr.mw owner;
        /// <summary>
        /// When not null, this color mirrors the linked one, and the own color field is ignored for
        /// reads.
        /// </summary>
        sg_炌.mq.mr.mw.na sharedColor;
        /// <summary>
        /// Own color value. It is used when not linked, and always by equality, hashing, copying
        /// and writing.
        /// </summary>
        sg_牗 color;
        internal na(sg_炌.mq.mr.mw A_0, sg_牗 A_1)
          {
          this.owner = A_0;
          this.color = A_1;
          }
        internal na(sg_炌.mq.mr.mw A_0, sg_炌.mq.mr.mw.na A_1)
          {
          this.owner = A_0;
          this.sharedColor = A_1;
          }
        SpreadsheetGear.Color SpreadsheetGear.IFormatColor.Color
          {
          get
            {
            // Each accessor calls Verify first, which runs 櫧() on the owning sg_炌. Theme-based
            // colors are resolved against the theme from the owning mr's 槨().
            this.Verify();
            return this.梶();
            }
          set
            {
            this.Verify();
            // Setters go through SetColor, so setting any property on a linked color throws
            // InvalidOperationException.
            this.SetColor(sg_牗.査(value, false));
            }
          }
        int SpreadsheetGear.IFormatColor.ColorIndex
          {
          get
            {
            this.Verify();
            return sg_疺.査(this.EffectiveColor().栿(this.Theme(), false));
            }
          set
            {
            this.Verify();
            this.SetColor(sg_牗.査(value));
            }
          }
        SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.IFormatColor.ThemeColor
          {
          get
            {
            this.Verify();
            return this.EffectiveColor().棇();
            }
          set
            {
            this.Verify();
            // The new theme color keeps the 栮() part of the current effective color.
            this.SetColor(sg_牗.査(value, this.EffectiveColor().栮()));
            }
          }
        double SpreadsheetGear.IFormatColor.TintAndShade
          {
          get
            {
            this.Verify();
            return this.EffectiveColor().栝();
            }
          set
            {
            this.Verify();
            // The tint is applied only when the effective color's kind is sg_牗.vo.栮; for any other
            // kind the assignment is ignored without error. The new color keeps the theme index
            // from 棇() and takes the int from sg_牗.査(value).
            if (this.EffectiveColor().梥() == sg_牗.vo.栮)
              this.SetColor(sg_牗.査(this.EffectiveColor().棇(), (int) sg_牗.査(value)));
            }
          }
        /// <summary>
        /// Links to A_0, or unlinks when A_0 is null. On unlinking, the linked color's current
        /// effective value is first copied into the own field, so the color does not fall back to
        /// an older own value. For example, a mirrored bar color (99,142,198) stays (99,142,198)
        /// after the link is cut. Moving from one link straight to another copies nothing.
        /// </summary>
        internal void 査(sg_炌.mq.mr.mw.na A_0)
          {
          if ((object) this.sharedColor != (object) A_0)
            {
            if (this.IsShared() && A_0 == null)
              this.color = this.sharedColor.EffectiveColor();
            this.sharedColor = A_0;
            }
          }
        /// <summary>
        /// Copies only the own color field. Any link on this object is left as it is.
        /// </summary>
        internal void 栌(sg_炌.mq.mr.mw.na A_0)
          {
          this.color = A_0.color;
          }
        /// <summary>
        /// Compares only the own color fields, not links or effective colors. GetHashCode follows
        /// the same rule.
        /// </summary>
        internal bool 栝(sg_炌.mq.mr.mw.na A_0)
          {
          return sg_牗.栌(this.color, A_0.color);
          }
        public override int GetHashCode()
          {
          return sg_玚.査(this.color.GetHashCode());
          }
        internal SpreadsheetGear.Color 梶()
          {
          return this.EffectiveColor().査(this.Theme(), false);
          }
        /// <summary>
        /// Reading from a file sets the own color and drops any link.
        /// </summary>
        internal void 査(sg_殳 A_0)
          {
          this.color = A_0.査(false, false);
          this.sharedColor = null;
          }
        /// <summary>
        /// Writes the own color field under the given names through the writer's 査.
        /// </summary>
        internal void 査(sg_毄 A_0, string A_1, string A_2)
          {
          A_0.査(A_1, A_2, this.color, false);
          }
        /// <summary>
        /// Follows links until it reaches a color that is not linked. For example, ccq linked to
        /// cco resolves to cco's own value.
        /// </summary>
        sg_牗 EffectiveColor()
          {
          if (!this.IsShared())
            return this.color;
          return this.sharedColor.EffectiveColor();
          }
        sg_炌.mq.mr Rule()
          {
          return this.owner.椾();
          }
        bool IsShared()
          {
          return this.sharedColor != null;
          }
        sg_灻 Theme()
          {
          return this.Rule().槨();
          }
        sg_炌 Worksheet()
          {
          return this.Rule().槗();
          }
        void Verify()
          {
          this.Worksheet().櫧();
          }
        void NotifyChanged()
          {
          this.Rule().榵();
          }
        /// <summary>
        /// Assigns the new color and notifies the owning mr only when sg_牗.査(old, new) returns
        /// true.
        /// </summary>
        void SetColor(sg_牗 A_0)
          {
          if (this.IsShared())
            throw new System.InvalidOperationException("Cannot set color that is shared.");
          if (sg_牗.査(this.color, A_0))
            {
            this.color = A_0;
            this.NotifyChanged();
            }
          }
        }
      /// <summary>
      /// Color scale with two or three points. Its criteria list is built lazily from pointCount
      /// with default types, values and colors, and is replaced as a whole when the count changes.
      /// The list is read from and written to a colorScale element, and 溎 turns a cell's number
      /// into an interpolated color.
      /// </summary>
      [System.Reflection.DefaultMemberAttribute("Item")]
      internal class nb
        : sg_炌.mq.mr.mw
        , SpreadsheetGear.IColorScale
        , SpreadsheetGear.IColorScaleCriteria
        {
        /// <summary>
        /// Either 2 or 3. Changing it through 栝 discards the criteria so that they are rebuilt with
        /// defaults for the new count.
        /// </summary>
        int pointCount;
        /// <summary>
        /// Null until first needed; EnsureCriteria then fills it from pointCount.
        /// </summary>
        sg_渨<sg_炌.mq.mr.mw.nb.nc> criteria;
        /// <summary>
        /// Starts true and is copied, compared and hashed along with the criteria.
        /// </summary>
        bool flag;
        internal nb(sg_炌.mq.mr A_0)
          : base(A_0)
          {
          this.flag = true;
          // pointCount starts at 0, so 栝(2) always takes effect here and leaves criteria null for
          // lazy creation.
          this.栝(2);
          }
        SpreadsheetGear.IColorScaleCriteria SpreadsheetGear.IColorScale.ColorScaleCriteria
          {
          get
            {
            return this;
            }
          }
        string SpreadsheetGear.IColorScale.Formula
          {
          get
            {
            // Formula reads and writes go through the owning mr. The setter takes the range from
            // its 栌() and then calls 楱().
            this.楠();
            sg_瘱 range = this.椾().栝();
            return this.椾().査(range.梶(), range.栮());
            }
          set
            {
            this.楠();
            sg_炌.om range = this.椾().栌();
            this.椾().査(value, (string) null, range);
            this.楱();
            }
          }
        SpreadsheetGear.IColorScaleCriterion SpreadsheetGear.IColorScaleCriteria.this[int A_0]
          {
          get
            {
            this.楠();
            // Valid indexes run from 0 to pointCount minus 1, and anything else throws
            // IndexOutOfRangeException. Reading the count first builds default criteria if none
            // exist.
            if (A_0 < 0 || A_0 >= this.GetCriteriaCount())
              throw new System.IndexOutOfRangeException("Invalid criterion index.");
            return this.GetCriterion(A_0);
            }
          }
        int SpreadsheetGear.IColorScaleCriteria.Count
          {
          get
            {
            this.楠();
            return this.GetCriteriaCount();
            }
          }
        internal override sg_炌.mq.mr.ms 湊()
          {
          return sg_炌.mq.mr.ms.栌;
          }
        /// <summary>
        /// True if any criterion returns true from 梶().
        /// </summary>
        internal override bool 湛()
          {
          for (int i = 0; i < this.GetCriteriaCount(); ++i)
            if (this.criteria.桐(i).梶())
              return true;
          return false;
          }
        /// <summary>
        /// Copies from another nb. The point count is copied first, so that IsLast and the defaults
        /// of the new criteria match. Fresh criteria are then built with defaults and overwritten
        /// from the source. A_0 must be an nb; any other type makes the `as` cast yield null and
        /// the first field read throw NullReferenceException.
        /// </summary>
        internal override void 湬(sg_炌.mq.mr.mw A_0)
          {
          sg_炌.mq.mr.mw.nb source = A_0 as sg_炌.mq.mr.mw.nb;
          this.栝(source.pointCount);
          this.flag = source.flag;
          sg_渨<sg_炌.mq.mr.mw.nb.nc> sourceCriteria = source.criteria;
          int count = sourceCriteria.梶();
          this.criteria = new sg_渨<sg_炌.mq.mr.mw.nb.nc>(count);
          for (int i = 0; i < count; ++i)
            {
            sg_炌.mq.mr.mw.nb.nc criterion = new sg_炌.mq.mr.mw.nb.nc(this, i, false);
            criterion.査(sourceCriteria.桐(i));
            this.criteria.査(criterion);
            }
          }
        /// <summary>
        /// Equal when flag, pointCount and every criterion, in order, match. The same cast rule as
        /// in 湬 applies.
        /// </summary>
        internal override bool 湽(sg_炌.mq.mr.mw A_0)
          {
          sg_炌.mq.mr.mw.nb other = A_0 as sg_炌.mq.mr.mw.nb;
          if (this.flag == other.flag && this.pointCount == other.pointCount)
            {
            int count = this.GetCriteriaCount();
            int otherCount = other.GetCriteriaCount();
            if (count == otherCount)
              {
              for (int i = 0; i < count; ++i)
                {
                if (!this.criteria.桐(i).栌(other.criteria.桐(i)))
                  return false;
                }
              return true;
              }
            }
          return false;
          }
        public override int GetHashCode()
          {
          // The flag enters the hash as 3 for true and 2 for false. Each criterion's hash is then
          // folded in, in order.
          int hash = sg_玚.査(this.GetCriteriaCount(), this.pointCount, this.flag ? 3 : 2);
          for (int i = 0; i < this.GetCriteriaCount(); ++i)
            hash = sg_玚.査(hash, this.criteria.桐(i).GetHashCode());
          return hash;
          }
        /// <summary>
        /// Computes the fill color for one cell. 査(row, column, ref value) supplies the cell's
        /// number, and false means no color. A point whose threshold cannot be found also gives
        /// false. On success the color is stored in A_0.cek.
        /// </summary>
        internal override bool 溎(sg_炌.mq.nq A_0)
          {
          int row = A_0.栝();
          int column = A_0.栮();
          double value = 0;
          if (this.査(row, column, ref value))
            {
            // GetPoint indexes the list directly, so default criteria are built here if none
            // exist.
            this.EnsureCriteria();
            double lowValue;
            double highValue;
            SpreadsheetGear.Color lowColor;
            if (!this.GetPoint(0, row, column, value, out lowValue, out lowColor))
              return false;
            SpreadsheetGear.Color highColor;
            if (!this.GetPoint(1, row, column, value, out highValue, out highColor))
              return false;
            // Only the thresholds are reordered; each color stays with the point it came from.
            if (lowValue > highValue)
              {
              double swap = lowValue;
              lowValue = highValue;
              highValue = swap;
              }
            int count = this.pointCount;
            if (count == 3)
              {
              // With three points, the value from point 1 becomes the middle and point 2 supplies
              // the top. The swaps that follow fully sort the three thresholds. For example, low
              // 10, mid 20, high 5 becomes mid 5, high 20, and then low 5, mid 10, giving 5, 10,
              // 20.
              double midValue = highValue;
              SpreadsheetGear.Color midColor = highColor;
              if (!this.GetPoint(2, row, column, value, out highValue, out highColor))
                return false;
              if (midValue > highValue)
                {
                double swap = midValue;
                midValue = highValue;
                highValue = swap;
                }
              if (midValue < lowValue)
                {
                double swap = midValue;
                midValue = lowValue;
                lowValue = swap;
                }
              // Narrows the range to the segment that holds the value. At or below low, both ends
              // become low, so the low color results. Below mid, the segment is low to mid;
              // otherwise it is mid to high. When all three thresholds are equal, no segment is
              // chosen.
              if (lowValue < highValue)
                {
                if (value <= lowValue)
                  {
                  highValue = lowValue;
                  highColor = lowColor;
                  }
                else
                if (value < midValue)
                  {
                  highValue = midValue;
                  highColor = midColor;
                  }
                else
                  {
                  lowValue = midValue;
                  lowColor = midColor;
                  }
                }
              }
            // Outside the range the end color is used as it is. Inside, R, G and B are each
            // interpolated linearly. With the two-point defaults (255,113,40) at 0 and
            // (255,239,156) at 100, a value of 50 gives fraction 0.5 and color (255,176,98). When
            // low equals high, every value falls into one of the first two branches, so the
            // division is never by zero.
            if (value >= highValue)
              A_0.cek = highColor;
            else
            if (value <= lowValue)
              A_0.cek = lowColor;
            else
              {
              double fraction = (value - lowValue) / (highValue - lowValue);
              int red = Interpolate((int) lowColor.R, (int) highColor.R, fraction);
              int green = Interpolate((int) lowColor.G, (int) highColor.G, fraction);
              int blue = Interpolate((int) lowColor.B, (int) highColor.B, fraction);
              A_0.cek = SpreadsheetGear.Color.FromArgb(red, green, blue);
              }
            return true;
            }
          return false;
          }
        /// <summary>
        /// Linear step from A_0 toward A_1. The cast truncates toward zero, so 113 + 126 × 0.3 =
        /// 150.8 gives 150.
        /// </summary>
        int Interpolate(int A_0, int A_1, double A_2)
          {
          return (int) (A_0 + (A_1 - A_0) * A_2);
          }
        /// <summary>
        /// Returns the point's resolved color in A_5 and asks the criterion's 査 for its threshold
        /// in A_4, given the cell position and value. The color is filled in even when the result
        /// is false.
        /// </summary>
        bool GetPoint(int A_0, int A_1, int A_2, double A_3, out double A_4, out SpreadsheetGear.Color A_5)
          {
          sg_炌.mq.mr.mw.nb.nc criterion = this.criteria.桐(A_0);
          A_5 = criterion.梃();
          return criterion.査((sg_炌.mq.mr.mw) this, A_1, A_2, A_3, out A_4);
          }
        /// <summary>
        /// Applies the color computed by 溎 to drawing arguments. The 栌 flag forces a solid pattern.
        /// The 栝 flag takes the color from A_0.cek and is then cleared in A_1, which the caller
        /// sees through the ref.
        /// </summary>
        internal void 査(sg_炌.mq.nq A_0, ref sg_狎.wr A_1, ref SpreadsheetGear.Pattern A_2, ref SpreadsheetGear.Color A_3)
          {
          if ((A_1 & sg_狎.wr.栌) != 0)
            A_2 = SpreadsheetGear.Pattern.Solid;
          if ((A_1 & sg_狎.wr.栝) != 0)
            {
            A_3 = A_0.cek;
            A_1 = A_1 & ~sg_狎.wr.栝;
            }
          }
        /// <summary>
        /// Releases the criteria before the base cleanup runs.
        /// </summary>
        internal override void 溟()
          {
          this.ReleaseCriteria();
          base.溟();
          }
        /// <summary>
        /// Calls 棩() on each criterion but keeps the list itself.
        /// </summary>
        void ReleaseCriteria()
          {
          if (this.criteria != null)
            {
            int count = this.criteria.梶();
            for (int i = 0; i < count; ++i)
              this.criteria.桐(i).棩();
            }
          }
        /// <summary>
        /// Does nothing when the count is unchanged. Otherwise the old criteria are released and
        /// dropped, and the next EnsureCriteria builds defaults for A_0 points.
        /// </summary>
        internal void 栝(int A_0)
          {
          if (A_0 != this.pointCount)
            {
            this.ReleaseCriteria();
            this.criteria = null;
            this.pointCount = A_0;
            }
          }
        /// <summary>
        /// Reads a color scale element. All attributes are skipped, cfvo children become criteria
        /// in order, and color children are paired with those criteria by position. The list is
        /// built fresh here, replacing any defaults built earlier. Both callbacks share one nd
        /// object, so the final check sees the counts they updated.
        /// </summary>
        internal void 査(sg_殳 A_0)
          {
          sg_炌.mq.mr.mw.nb.nd state = new sg_炌.mq.mr.mw.nb.nd();
          state.reader = A_0;
          state.owner = this;
          state.reader.査(new sg_渆(state.ReadAttribute));
          this.criteria = new sg_渨<sg_炌.mq.mr.mw.nb.nc>();
          // A valid scale has 2 or 3 points with exactly one color each. For example, three cfvo
          // children and two color children fail the check and reach 栿().
          int minCount = 2;
          state.maxCount = 3;
          state.pointCount = 0;
          state.colorCount = 0;
          state.reader.栝(new sg_渆(state.ReadElement));
          if (state.pointCount < minCount || state.pointCount > state.maxCount || state.pointCount != state.colorCount)
            state.reader.栿();
          // Assigned directly rather than through 栝, which would discard the list just read.
          this.pointCount = state.pointCount;
          }
        internal void 栌(sg_殳 A_0)
          {
          A_0.樬();
          }
        /// <summary>
        /// Writes every criterion's threshold before any color, which is the order 査(sg_殳) relies
        /// on to pair colors with points. Default criteria are built first if none exist.
        /// </summary>
        internal override void 溰(sg_毄 A_0)
          {
          this.EnsureCriteria();
          A_0.栌("colorScale");
          int count = this.criteria.梶();
          for (int i = 0; i < count; ++i)
            this.criteria.桐(i).栌(A_0);
          for (int j = 0; j < count; ++j)
            this.criteria.桐(j).査(A_0);
          A_0.桲();
          }
        /// <summary>
        /// Writes nothing.
        /// </summary>
        internal override void 滁(sg_毄 A_0)
          {
          }
        int GetCriteriaCount()
          {
          this.EnsureCriteria();
          return this.criteria.梶();
          }
        sg_炌.mq.mr.mw.nb.nc GetCriterion(int A_0)
          {
          this.EnsureCriteria();
          return this.criteria.桐(A_0);
          }
        /// <summary>
        /// Builds pointCount criteria with default types, values and colors. It then calls 楱() on
        /// the owning mr's 梔(), as 査(sg_炝.sw) does before a value changes.
        /// </summary>
        void EnsureCriteria()
          {
          if (this.criteria == null)
            {
            int count = this.pointCount;
            this.criteria = new sg_渨<sg_炌.mq.mr.mw.nb.nc>(count);
            for (int i = 0; i < count; ++i)
              this.criteria.査(new sg_炌.mq.mr.mw.nb.nc(this, i, false));
            this.椾().梔().楱();
            }
          }
        /// <summary>
        /// One point of a color scale: the value handling inherited from mx plus its own color. The
        /// defaults for type, value and color depend on whether the point is first, middle or last,
        /// which requires the scale's pointCount to be set before construction.
        /// </summary>
        internal class nc
          : sg_炌.mq.mr.mw.mx
          , SpreadsheetGear.IColorScaleCriterion
          {
          sg_炌.mq.mr.mw.nb scale;
          sg_炌.mq.mr.mw.na formatColor;
          /// <summary>
          /// Position in the scale, with 0 for the first point.
          /// </summary>
          int index;
          internal nc(sg_炌.mq.mr.mw.nb A_0, int A_1, bool A_2)
            {
            this.scale = A_0;
            this.index = A_1;
            // With A_2 true, as used while reading a file, the color is a (0,0,0) placeholder and
            // no default type or value is set. Otherwise the default type is applied before 滣()
            // runs, because 滣() switches on 棘().
            if (A_2)
              this.formatColor = new sg_炌.mq.mr.mw.na(A_0, sg_牗.査(0, 0, 0));
            else
              {
              this.栌(this.滴());
              base.査(this.滣());
              this.formatColor = new sg_炌.mq.mr.mw.na(A_0, this.DefaultColor());
              }
            }
          SpreadsheetGear.IFormatColor SpreadsheetGear.IColorScaleCriterion.FormatColor
            {
            get
              {
              return this.formatColor;
              }
            }
          int SpreadsheetGear.IColorScaleCriterion.Index
            {
            get
              {
              return this.index;
              }
            }
          SpreadsheetGear.ConditionValueTypes SpreadsheetGear.IColorScaleCriterion.Type
            {
            get
              {
              return this.椋();
              }
            set
              {
              this.栝(value);
              }
            }
          object SpreadsheetGear.IColorScaleCriterion.Value
            {
            get
              {
              return this.検();
              }
            // Goes through mx.栌(object), so only a string, int, double or float is accepted.
            set
              {
              base.栌(value);
              }
            }
          internal SpreadsheetGear.Color 梃()
            {
            return this.formatColor.梶();
            }
          /// <summary>
          /// Copies the index and the own color from A_0, then the base state through mx.査.
          /// </summary>
          internal void 査(sg_炌.mq.mr.mw.nb.nc A_0)
            {
            this.index = A_0.index;
            this.formatColor.栌(A_0.formatColor);
            base.査((sg_炌.mq.mr.mw.mx) A_0);
            }
          /// <summary>
          /// Equal when the index, the own color and the base comparison all match.
          /// </summary>
          internal bool 栌(sg_炌.mq.mr.mw.nb.nc A_0)
            {
            return this.index == A_0.index && this.formatColor.栝(A_0.formatColor) && base.栌((sg_炌.mq.mr.mw.mx) A_0);
            }
          public override int GetHashCode()
            {
            return sg_玚.査(base.GetHashCode(), this.index, this.formatColor.GetHashCode());
            }
          internal void 査(sg_殳 A_0)
            {
            this.formatColor.査(A_0);
            }
          internal void 査(sg_毄 A_0)
            {
            this.formatColor.査(A_0, null, "color");
            }
          /// <summary>
          /// Supplies the owning mr used by mx's helpers, taken from the owning scale.
          /// </summary>
          protected override sg_炌.mq.mr 滒()
            {
            return this.scale.椾();
            }
          /// <summary>
          /// Default number for the current type. Number gives 0. Percent gives 0, 50 or 100, and
          /// Percentile gives 10, 50 or 90, for first, middle and last points. Other types keep the
          /// value from 棇().
          /// </summary>
          protected override double 滣()
            {
            switch (this.棘())
              {
              case SpreadsheetGear.ConditionValueTypes.Number:
                return 0;
              case SpreadsheetGear.ConditionValueTypes.Percent:
                if (this.IsLast())
                  return 100;
                if (this.IsFirst())
                  return 0;
                return 50;
              case SpreadsheetGear.ConditionValueTypes.Percentile:
                if (this.IsLast())
                  return 90;
                if (this.IsFirst())
                  return 10;
                return 50;
              default:
                return this.棇();
              }
            }
          /// <summary>
          /// The last point defaults to HighestValue and the first to LowestValue. A middle point
          /// defaults to Percentile, which 滣() pairs with 50.
          /// </summary>
          protected override SpreadsheetGear.ConditionValueTypes 滴()
            {
            if (this.IsLast())
              return SpreadsheetGear.ConditionValueTypes.HighestValue;
            if (this.IsFirst())
              return SpreadsheetGear.ConditionValueTypes.LowestValue;
            return SpreadsheetGear.ConditionValueTypes.Percentile;
            }
          /// <summary>
          /// LowestValue is allowed only on the first point and HighestValue only on the last.
          /// Number, Percent, Formula and Percentile are allowed on any point. Every other type,
          /// such as AutomaticMin or AutomaticMax, is refused.
          /// </summary>
          protected override bool 漅(SpreadsheetGear.ConditionValueTypes A_0)
            {
            switch (A_0)
              {
              case SpreadsheetGear.ConditionValueTypes.LowestValue:
                return this.IsFirst();
              case SpreadsheetGear.ConditionValueTypes.HighestValue:
                return this.IsLast();
              case SpreadsheetGear.ConditionValueTypes.Number:
              case SpreadsheetGear.ConditionValueTypes.Percent:
              case SpreadsheetGear.ConditionValueTypes.Formula:
              case SpreadsheetGear.ConditionValueTypes.Percentile:
                return true;
              default:
                return false;
              }
            }
          /// <summary>
          /// Three-point scales default to (248,105,107), (255,235,132) and (99,190,123) from first
          /// to last. Two-point scales default to (255,113,40) and (255,239,156).
          /// </summary>
          sg_牗 DefaultColor()
            {
            if (this.IsThreeColor())
              {
              if (this.IsLast())
                return sg_牗.査(99, 190, 123);
              if (this.IsFirst())
                return sg_牗.査(248, 105, 107);
              return sg_牗.査(255, 235, 132);
              }
            if (this.IsLast())
              return sg_牗.査(255, 239, 156);
            return sg_牗.査(255, 113, 40);
            }
          bool IsThreeColor()
            {
            return this.scale.pointCount == 3;
            }
          bool IsFirst()
            {
            return this.index == 0;
            }
          bool IsLast()
            {
            // In a two-point scale index 1 is last; in a three-point scale index 2 is last.
            if (!this.IsThreeColor())
              return this.index == 1;
            return this.index == 2;
            }
          }
        /// <summary>
        /// Reading state shared by the attribute and element callbacks of nb.査(sg_殳).
        /// </summary>
        sealed class nd 
          {
          internal sg_殳 reader;
          internal int pointCount;
          internal int maxCount;
          internal sg_炌.mq.mr.mw.nb owner;
          internal int colorCount;
          /// <summary>
          /// Reads each attribute name and then skips the attribute, so none is kept.
          /// </summary>
          internal void ReadAttribute()
            {
            this.reader.槆();
            this.reader.栿();
            }
          internal void ReadElement()
            {
            string name = this.reader.槗();
            switch (name)
              {
              // A cfvo past maxCount is skipped. Otherwise a placeholder criterion with the next
              // index is appended and then filled by 漧.
              case "cfvo":
                if (this.pointCount >= this.maxCount)
                  {
                  this.reader.栿();
                  }
                else
                  {
                  sg_炌.mq.mr.mw.nb.nc criterion = new sg_炌.mq.mr.mw.nb.nc(this.owner, this.pointCount, true);
                  this.owner.criteria.査(criterion);
                  criterion.漧(this.reader);
                  int current = this.pointCount;
                  this.pointCount = current + 1;
                  }
                return;
              // A color with no matching cfvo yet is skipped, so each color must come after its
              // point. Each accepted color goes to the next criterion in order.
              case "color":
                if (this.colorCount >= this.pointCount)
                  {
                  this.reader.栿();
                  }
                else
                  {
                  sg_渨<sg_炌.mq.mr.mw.nb.nc> list = this.owner.criteria;
                  int current = this.colorCount;
                  this.colorCount = current + 1;
                  list.桐(current).査(this.reader);
                  }
                break;
              default:
                this.reader.栿();
                return;
              }
            }
          }
        }
      internal partial class 栮
        : sg_炌.mq.mr.mw
        , SpreadsheetGear.IDatabar
        , SpreadsheetGear.IDataBarBorder
        , SpreadsheetGear.INegativeBarFormat
        {
        /// <summary>
        /// Minimum point, created with false; ccm is created with true.
        /// </summary>
        sg_炌.mq.mr.mw.栮.ne ccl;
        sg_炌.mq.mr.mw.栮.ne ccm;
        /// <summary>
        /// Axis color, default (0,0,0).
        /// </summary>
        sg_炌.mq.mr.mw.na ccn;
        /// <summary>
        /// Bar fill color, default (99,142,198). ccq links to it.
        /// </summary>
        sg_炌.mq.mr.mw.na cco;
        /// <summary>
        /// Border color, default (0,0,0). ccr links to it.
        /// </summary>
        sg_炌.mq.mr.mw.na ccp;
        /// <summary>
        /// Negative fill color, linked to cco while cct is true.
        /// </summary>
        sg_炌.mq.mr.mw.na ccq;
        /// <summary>
        /// Negative border color, linked to ccp while ccu is true.
        /// </summary>
        sg_炌.mq.mr.mw.na ccr;
        SpreadsheetGear.DataBarAxisPosition ccs;
        /// <summary>
        /// True when the negative fill uses the positive fill color.
        /// </summary>
        bool cct;
        /// <summary>
        /// True when the negative border uses the positive border color.
        /// </summary>
        bool ccu;
        bool ccv;
        /// <summary>
        /// True for a solid border. It is left false, so the default border type is None.
        /// </summary>
        bool ccw;
        /// <summary>
        /// True for a gradient fill and false for a solid one.
        /// </summary>
        bool ccx;
        /// <summary>
        /// PercentMin, kept between 0 and 100 and not above ccz.
        /// </summary>
        ushort ccy;
        /// <summary>
        /// PercentMax, kept between 0 and 100 and not below ccy.
        /// </summary>
        ushort ccz;
        internal 栮(sg_炌.mq.mr A_0)
          : base(A_0)
          {
          this.ccl = new sg_炌.mq.mr.mw.栮.ne(this, false);
          this.ccm = new sg_炌.mq.mr.mw.栮.ne(this, true);
          this.ccn = new sg_炌.mq.mr.mw.na(this, sg_牗.査(0, 0, 0));
          this.cco = new sg_炌.mq.mr.mw.na(this, sg_牗.査(99, 142, 198));
          this.ccp = new sg_炌.mq.mr.mw.na(this, sg_牗.査(0, 0, 0));
          // The negative colors start linked, matching cct and ccu being set to true just below.
          this.ccq = new sg_炌.mq.mr.mw.na(this, this.cco);
          this.ccr = new sg_炌.mq.mr.mw.na(this, this.ccp);
          this.ccs = SpreadsheetGear.DataBarAxisPosition.None;
          this.cct = true;
          this.ccu = true;
          this.ccv = true;
          this.ccx = true;
          this.ccy = 0;
          this.ccz = 100;
          }
        SpreadsheetGear.IFormatColor SpreadsheetGear.IDatabar.AxisColor
          {
          get
            {
            return this.ccn;
            }
          }
        SpreadsheetGear.DataBarAxisPosition SpreadsheetGear.IDatabar.AxisPosition
          {
          get
            {
            return this.ccs;
            }
          set
            {
            this.楠();
            // Setters follow one pattern: call 楠() first, then store the value and call 楱() only
            // when it changes.
            if (this.ccs != value)
              {
              this.ccs = value;
              this.楱();
              }
            }
          }
        SpreadsheetGear.IDataBarBorder SpreadsheetGear.IDatabar.BarBorder
          {
          get
            {
            return this;
            }
          }
        SpreadsheetGear.IFormatColor SpreadsheetGear.IDatabar.BarColor
          {
          get
            {
            return this.cco;
            }
          }
        SpreadsheetGear.DataBarFillType SpreadsheetGear.IDatabar.BarFillType
          {
          get
            {
            if (!this.ccx)
              return SpreadsheetGear.DataBarFillType.Solid;
            return SpreadsheetGear.DataBarFillType.Gradient;
            }
          set
            {
            this.楠();
            bool gradient = value == SpreadsheetGear.DataBarFillType.Gradient;
            if (this.ccx != gradient)
              {
              this.ccx = gradient;
              this.楱();
              }
            }
          }
        string SpreadsheetGear.IDatabar.Formula
          {
          get
            {
            this.楠();
            sg_瘱 range = this.椾().栝();
            return this.椾().査(range.梶(), range.栮());
            }
          set
            {
            this.楠();
            sg_炌.om range = this.椾().栌();
            this.椾().査(value, (string) null, range);
            this.楱();
            }
          }
        SpreadsheetGear.IConditionValue SpreadsheetGear.IDatabar.MaxPoint
          {
          get
            {
            return this.ccm;
            }
          }
        SpreadsheetGear.IConditionValue SpreadsheetGear.IDatabar.MinPoint
          {
          get
            {
            return this.ccl;
            }
          }
        SpreadsheetGear.INegativeBarFormat SpreadsheetGear.IDatabar.NegativeBarFormat
          {
          get
            {
            return this;
            }
          }
        int SpreadsheetGear.IDatabar.PercentMax
          {
          get
            {
            return this.ccz;
            }
          set
            {
            this.楠();
            if (this.ccz != value)
              {
              // Validated only after the unchanged check, so assigning the current value never
              // throws. The value must be between 0 and 100 and at least PercentMin. For example,
              // with PercentMin 20, setting 10 throws ArgumentException even though the message
              // names only the range.
              if (value < 0 || value > 100 || value < this.ccy)
                throw new System.ArgumentException("Percent max must be between 0 and 100.");
              this.ccz = (ushort) value;
              this.楱();
              }
            }
          }
        int SpreadsheetGear.IDatabar.PercentMin
          {
          get
            {
            return this.ccy;
            }
          set
            {
            this.楠();
            if (this.ccy != value)
              {
              // Mirror of PercentMax: the value must be between 0 and 100 and not above
              // PercentMax. For example, PercentMax 50 rejects 60.
              if (value < 0 || value > 100 || value > this.ccz)
                throw new System.ArgumentException("Percent min must be between 0 and 100.");
              this.ccy = (ushort) value;
              this.楱();
              }
            }
          }
        bool SpreadsheetGear.IDatabar.ShowValue
          {
          get
            {
            return this.ccv;
            }
          set
            {
            this.楠();
            if (this.ccv != value)
              {
              this.ccv = value;
              this.楱();
              }
            }
          }
        SpreadsheetGear.IFormatColor SpreadsheetGear.IDataBarBorder.Color
          {
          get
            {
            return this.ccp;
            }
          }
        SpreadsheetGear.DataBarBorderType SpreadsheetGear.IDataBarBorder.Type
          {
          get
            {
            if (!this.ccw)
              return SpreadsheetGear.DataBarBorderType.None;
            return SpreadsheetGear.DataBarBorderType.Solid;
            }
          set
            {
            this.楠();
            // Any value other than Solid is stored as no border.
            bool solid = value == SpreadsheetGear.DataBarBorderType.Solid;
            if (this.ccw != solid)
              {
              this.ccw = solid;
              this.楱();
              }
            }
          }
        SpreadsheetGear.IFormatColor SpreadsheetGear.INegativeBarFormat.BorderColor
          {
          get
            {
            return this.ccr;
            }
          }
        SpreadsheetGear.DataBarNegativeColorType SpreadsheetGear.INegativeBarFormat.BorderColorType
          {
          get
            {
            if (!this.ccu)
              return SpreadsheetGear.DataBarNegativeColorType.Color;
            return SpreadsheetGear.DataBarNegativeColorType.SameAsPositive;
            }
          set
            {
            this.楠();
            bool sameAsPositive = value == SpreadsheetGear.DataBarNegativeColorType.SameAsPositive;
            if (this.ccu != sameAsPositive)
              {
              this.ccu = sameAsPositive;
              // Relinks the negative colors to match the new flags before notifying. Switching to
              // Color copies the positive border color into ccr, so it starts equal and can then
              // be changed.
              this.査();
              this.楱();
              }
            }
          }
        SpreadsheetGear.IFormatColor SpreadsheetGear.INegativeBarFormat.Color
          {
          get
            {
            return this.ccq;
            }
          }
        SpreadsheetGear.DataBarNegativeColorType SpreadsheetGear.INegativeBarFormat.ColorType
          {
          get
            {
            if (!this.cct)
              return SpreadsheetGear.DataBarNegativeColorType.Color;
            return SpreadsheetGear.DataBarNegativeColorType.SameAsPositive;
            }
          set
            {
            this.楠();
            bool sameAsPositive = value == SpreadsheetGear.DataBarNegativeColorType.SameAsPositive;
            if (this.cct != sameAsPositive)
              {
              this.cct = sameAsPositive;
              this.査();
              this.楱();
              }
            }
          }
        /// <summary>
        /// Links ccq to cco and ccr to ccp when the matching flag is true, and unlinks them
        /// otherwise. Unlinking keeps the mirrored color as a starting value.
        /// </summary>
        void 査()
          {
          this.ccq.査(this.cct ? this.cco : null);
          this.ccr.査(this.ccu ? this.ccp : null);
          }
        /// <summary>
        /// Always includes 栌. It adds 栝 when any listed setting holds: solid border, solid fill,
        /// own negative fill, an axis position, PercentMin 0, PercentMax 100, or an automatic
        /// minimum or maximum. With the constructor defaults, PercentMin 0 alone sets it.
        /// </summary>
        internal override sg_炌.mq.mr.ms 湊()
          {
          sg_炌.mq.mr.ms flags = sg_炌.mq.mr.ms.栌;
          if (this.ccw || !this.ccx || !this.cct || this.ccs != SpreadsheetGear.DataBarAxisPosition.None || this.ccy == 0 || this.ccz == 100 || this.ccl.棘() == SpreadsheetGear.ConditionValueTypes.AutomaticMin || this.ccm.棘() == SpreadsheetGear.ConditionValueTypes.AutomaticMax)
            flags |= sg_炌.mq.mr.ms.栝;
          return flags;
          }
        /// <summary>
        /// True if either end point returns true from 梶().
        /// </summary>
        internal override bool 湛()
          {
          return this.ccl.梶() || this.ccm.梶();
          }
        /// <summary>
        /// Copies another data bar. A_0 must be a 栮; any other type makes the cast yield null and
        /// the first read throw NullReferenceException. Colors are copied as own values only, and
        /// links follow the copied flags.
        /// </summary>
        internal override void 湬(sg_炌.mq.mr.mw A_0)
          {
          sg_炌.mq.mr.mw.栮 source = A_0 as sg_炌.mq.mr.mw.栮;
          this.ccs = source.ccs;
          this.cct = source.cct;
          this.ccu = source.ccu;
          this.ccv = source.ccv;
          this.ccw = source.ccw;
          this.ccx = source.ccx;
          this.ccy = source.ccy;
          this.ccz = source.ccz;
          // Sharing is set from the copied flags before the colors are copied, so an unlinked
          // negative color keeps the copied value.
          this.査();
          this.ccl.査(source.ccl);
          this.ccm.査(source.ccm);
          this.ccn.栌(source.ccn);
          this.cco.栌(source.cco);
          this.ccp.栌(source.ccp);
          this.ccq.栌(source.ccq);
          this.ccr.栌(source.ccr);
          this.査();
          }
        /// <summary>
        /// Equal when every flag, both percents, both points and the own values of all five colors
        /// match.
        /// </summary>
        internal override bool 湽(sg_炌.mq.mr.mw A_0)
          {
          sg_炌.mq.mr.mw.栮 other = A_0 as sg_炌.mq.mr.mw.栮;
          return this.ccs == other.ccs && this.cct == other.cct && this.ccu == other.ccu && this.ccv == other.ccv && this.ccw == other.ccw && this.ccx == other.ccx && this.ccy == other.ccy && this.ccz == other.ccz && this.ccl.栌(other.ccl) && this.ccm.栌(other.ccm) && this.ccn.栝(other.ccn) && this.cco.栝(other.cco) && this.ccp.栝(other.ccp) && this.ccq.栝(other.ccq) && this.ccr.栝(other.ccr);
          }
        }
      }
    }
  }
}
