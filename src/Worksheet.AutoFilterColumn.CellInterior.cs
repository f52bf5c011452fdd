/*
 * Lets one criterion of an auto-filter column be read and edited as a cell interior, and reads,
 * writes and evaluates dynamic filter criteria such as above average or this month. CellInterior
 * keeps an interned DifferentialFormat. Every edit goes through ModifyFormat, which copies that
 * format, changes the copy's fill, interns the result and, only when the interned format differs,
 * swaps references, reapplies the column filters and raises a change notice. Gradient and
 * color-stop wrappers hold no fill of their own. They re-check the live fill on each access, so
 * they become invalid once the pattern changes kind. DynamicFilter keeps a criterion and two
 * numeric bounds that default to NaN, and uses them both to write BIFF records and to test cell
 * values.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Themes;
#pragma warning disable 628
#nullable disable
internal partial class Worksheet : CellTable, IWorksheet, ISheet, IPrintable, IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetWindowInfos, ITabColorOwner, ITab, IBaseEquatable<Worksheet>, ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle
{
  internal partial class AutoFilterImpl : IAutoFilter
  {
    internal partial class AutoFilterColumn : IFilter
    {
      internal partial class CellInterior : AutoFilterColumn.CriteriaBase, IStoredInterior, IInterior
      {
        /// <summary>
        /// Writes the BIFF form of this criterion: an extended head whose first value is 2 for a
        /// font-color filter and 1 otherwise, then the differential format itself.
        /// </summary>
        internal override void bmi(BiffRecordStream pic)
        {
          int num1 = this.IsFontColorFilter() ? 2 : 1;
          AutoFilterColumn.CriteriaBase.WriteExtendedHead(pic, num1, 0, 0, 0);
          this.cellFormat.WriteBiff(pic);
        }

        /// <summary>
        /// Writes the XML form: a colorFilter element that points at the format by its index in the
        /// differential format table. The cellColor flag passed is true when the operator is
        /// CellColor or NoFill.
        /// </summary>
        internal override void bmh(XmlPartWriter picXml)
        {
          picXml.WriteStartElement("colorFilter");
          picXml.WriteIntAttribute("dxfId", this.cellFormat.GetIndex());
          picXml.WriteFalseAttribute("cellColor", this.colorOperator == AutoFilterOperator.CellColor || this.colorOperator == AutoFilterOperator.NoFill);
          picXml.WriteEndElement();
        }

        [SpecialName]
        Fill GetFill() => this.cellFormat.GetFill();

        [SpecialName]
        Workbook GetWorkbook() => ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>) this.cellFormat).GetWorkbook();

        /// <summary>
        /// Every public getter and setter calls this before it touches the format, so the owning
        /// workbook is open for each access.
        /// </summary>
        void EnsureOpen()
        {
          this.GetWorkbook().EnsureWorkbookOpen();
        }

        /// <summary>
        /// Copy-on-write edit of the shared, reference-counted format. The current format is never
        /// changed in place; a copy is edited and then interned. If the interned result is the same
        /// object as the current one, because the edit changed nothing or matched the existing
        /// format, no references move and the filters are not reapplied.
        /// </summary>
        void ModifyFormat(Action<Fill> modify)
        {
          this.EnsureOpen();
          DifferentialFormat.DifferentialFormatCollection formats = this.GetWorkbook().GetDifferentialFormats();
          DifferentialFormat current = this.cellFormat;
          DifferentialFormat editable = formats.CreateCopy(current);
          modify(editable.GetFill());
          DifferentialFormat result = formats.Intern(editable);
          // Release the old format before the new one is taken, so each criterion holds exactly
          // one reference. The filters are then reapplied because a different format can change
          // which rows match.
          if ((object) result != (object) current)
          {
            ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>) current).Release();
            ((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>) result).AddReference();
            this.cellFormat = result;
            this.cmy.owner.ApplyColumnFilters();
            this.cmy.owner.NotifyChanged();
          }
        }

        /// <summary>
        /// The pattern flag picks pattern color (true) or fill color (false). An unfilled pattern
        /// returns ColorSpec.eeg for both. For a solid fill the flag is inverted, so Color reads
        /// the pattern color and PatternColor reads the fill color. Every other pattern uses the
        /// flag as given.
        /// </summary>
        ColorSpec GetColor(bool pattern)
        {
          this.EnsureOpen();
          Fill fill = this.GetFill();
          switch (fill.GetPattern())
          {
            case Pattern.None:
              return ColorSpec.eeg;
            case Pattern.Solid:
              pattern = !pattern;
              break;
          }
          return pattern ? fill.GetPatternColor() : fill.GetColor();
        }

        /// <summary>
        /// Inverts the pattern flag for None, Solid and both gradient kinds, so on those fills a
        /// Color write goes to the pattern color and a PatternColor write to the fill color. Other
        /// patterns use the flag as given. The operator is then recomputed from the resulting
        /// pattern.
        /// </summary>
        void SetColor(Fill fill, ColorSpec color, bool pattern)
        {
          switch (fill.GetPattern())
          {
            case Pattern.None:
            case Pattern.Solid:
            case Pattern.LinearGradient:
            case Pattern.RectangularGradient:
              pattern = !pattern;
              break;
          }
          if (pattern)
            fill.ApplyPatternColor(color, true);
          else
            fill.ApplyColor(color, true);
          this.UpdateOperator(fill);
        }

        /// <summary>
        /// After a switch to Solid, the fill and pattern colors are swapped, which lines up with
        /// the inverted reads in GetColor and SetColor.
        /// </summary>
        void SetPattern(Fill fill, Pattern pattern)
        {
          fill.ApplyPattern(pattern, true);
          switch (pattern)
          {
            case Pattern.Solid:
              ColorSpec sourceColor1 = fill.GetColor();
              fill.SetColor(fill.GetPatternColor());
              fill.SetPatternColor(sourceColor1);
              break;
            case Pattern.LinearGradient:
            case Pattern.RectangularGradient:
              fill.Gradient().ToArray();
              break;
          }
          this.UpdateOperator(fill);
        }

        /// <summary>
        /// Keeps colorOperator in step with the fill. No pattern means NoFill, and both colors are
        /// reset to fixed values so that two unfilled criteria intern to the same format. Any other
        /// pattern means CellColor.
        /// </summary>
        void UpdateOperator(Fill fill)
        {
          switch (fill.GetPattern())
          {
            case Pattern.None:
              this.colorOperator = AutoFilterOperator.NoFill;
              fill.SetColor(ColorSpec.eeh);
              fill.SetPatternColor(ColorSpec.eei);
              break;
            default:
              this.colorOperator = AutoFilterOperator.CellColor;
              break;
          }
        }

        /// <summary>
        /// Reading goes through GetColor with the pattern flag false; writing goes through
        /// ModifyFormat, so one assignment can trigger a filter reapply.
        /// </summary>
        Color IInterior.Color
        {
          get => this.GetColor(false).GetDisplayColor(this.GetWorkbook(), false);
          set => this.ModifyFormat(fill => this.SetColor(fill, ColorSpec.FromColor(value), false));
        }

        /// <summary>
        /// The Defined flags are always true here, because a criterion has one fill and no mixed
        /// ranges.
        /// </summary>
        bool IInterior.ColorDefined => true;

        int IInterior.ColorIndex
        {
          get => this.GetColor(false).GetColorIndex(this.GetWorkbook(), false);
          set => this.ModifyFormat(fill =>
          {
            // The index passed in is mapped with the background conversion before the palette
            // lookup. PatternColorIndex uses the foreground conversion instead.
            int fc = SpreadsheetGear.ColorIndexConverter.ToBackgroundIndex(value);
            Color color = this.GetWorkbook().GetPaletteColor(fc);
            this.SetColor(fill, ColorSpec.FromColor(color), false);
          });
        }

        /// <summary>
        /// Returns a new wrapper on each read, and null unless the current pattern is one of the
        /// two gradient kinds.
        /// </summary>
        IGradient IInterior.Gradient
        {
          get
          {
            this.EnsureOpen();
            switch (this.GetFill().GetPattern())
            {
              case Pattern.LinearGradient:
                return new GradientBase.LinearGradient2(this);
              case Pattern.RectangularGradient:
                return new GradientBase.RectangularGradient2(this);
              default:
                return null;
            }
          }
        }

        bool IInterior.GradientDefined => true;

        Pattern IInterior.Pattern
        {
          get
          {
            this.EnsureOpen();
            return this.GetFill().GetPattern();
          }
          // Setting the pattern goes through SetPattern, so the operator and the colors are
          // adjusted as well.
          set => this.ModifyFormat(fill => this.SetPattern(fill, value));
        }

        bool IInterior.PatternDefined => true;

        Color IInterior.PatternColor
        {
          get => this.GetColor(true).GetDisplayColor(this.GetWorkbook(), true);
          set => this.ModifyFormat(fill => this.SetColor(fill, ColorSpec.FromColor(value), true));
        }

        bool IInterior.PatternColorDefined => true;

        int IInterior.PatternColorIndex
        {
          get => this.GetColor(true).GetColorIndex(this.GetWorkbook(), true);
          set => this.ModifyFormat(fill =>
          {
            int fc = SpreadsheetGear.ColorIndexConverter.ToForegroundIndex(value);
            Color color = this.GetWorkbook().GetPaletteColor(fc);
            this.SetColor(fill, ColorSpec.FromColor(color), true);
          });
        }

        ColorSchemeIndex IInterior.PatternThemeColor
        {
          get => this.GetColor(true).GetSchemeIndex();
          set => this.ModifyFormat(fill =>
          {
            // The theme color is resolved to an RGB value at once, so the stored color is a plain
            // color. The ThemeColor getter reads the scheme index from whatever ColorSpec is
            // stored.
            Color rgb = this.GetWorkbook().GetThemeInternal().GetColor(value).RGB;
            this.SetColor(fill, ColorSpec.FromColor(rgb), true);
          });
        }

        double IInterior.PatternTintAndShade
        {
          get => this.GetColor(true).GetTint();
          set
          {
          }
        }

        ColorSchemeIndex IInterior.ThemeColor
        {
          get => this.GetColor(false).GetSchemeIndex();
          set => this.ModifyFormat(fill =>
          {
            Color rgb = this.GetWorkbook().GetThemeInternal().GetColor(value).RGB;
            this.SetColor(fill, ColorSpec.FromColor(rgb), false);
          });
        }

        double IInterior.TintAndShade
        {
          get => this.GetColor(false).GetTint();
          set
          {
          }
        }

        /// <summary>
        /// Of the IStoredInterior members, only GetGradient is supported; the others throw
        /// NotSupportedException.
        /// </summary>
        [SpecialName]
        Fill.GradientFill IStoredInterior.GetGradient() => this.GetFill().Gradient();

        [SpecialName]
        ColorSpec IStoredInterior.bdu() => throw new NotSupportedException();

        [SpecialName]
        void IStoredInterior.bdv(ColorSpec color) => throw new NotSupportedException();

        [SpecialName]
        ColorSpec IStoredInterior.GetPatternColor() => throw new NotSupportedException();

        [SpecialName]
        void IStoredInterior.SetPatternColor(ColorSpec color) => throw new NotSupportedException();

        void IStoredInterior.EditGradient(IGradientFillEdit update) => throw new NotSupportedException();

        /// <summary>
        /// Base for gradient views over the criterion's fill. It stores only the owning interior
        /// and checks the live fill on each call, so an instance cannot outlive a change of pattern
        /// kind.
        /// </summary>
        internal abstract class GradientBase : IGradient, IColorStops
        {
          AutoFilterColumn.CellInterior interior;

          [SpecialName]
          protected abstract Pattern GetPatternKind();

          internal GradientBase(AutoFilterColumn.CellInterior interior) => this.interior = interior;

          /// <summary>
          /// The GetGradientFill call is made only for its check, so asking for the color stops of
          /// an invalid gradient throws at once.
          /// </summary>
          IColorStops IGradient.ColorStops
          {
            get
            {
              this.GetGradientFill();
              return this;
            }
          }

          IColorStop IColorStops.this[int index]
          {
            get
            {
              // Checks the index against the live stop count. For example, with 2 stops, indexes 0
              // and 1 are valid and 2 throws.
              if (index < 0 || index >= this.GetGradientFill().StopCount())
                throw new IndexOutOfRangeException("Invalid color stop index.");
              return this.CreateStop(index);
            }
          }

          int IColorStops.Count => this.GetGradientFill().StopCount();

          /// <summary>
          /// newIndex is captured by the lambda and set inside ModifyFormat, which always runs the
          /// lambda, so the returned stop points at the position where AddStop placed the new stop.
          /// </summary>
          IColorStop IColorStops.Add(double position)
          {
            this.GetGradientFill();
            int newIndex = -1;
            this.interior.ModifyFormat(fill =>
            {
              newIndex = fill.Gradient().AddStop(position);
              fill.Gradient().NormalizeStopColor(newIndex);
            });
            return this.CreateStop(newIndex);
          }

          void IColorStops.Clear()
          {
            this.GetGradientFill();
            this.interior.ModifyFormat(fill => fill.Gradient().ClearStops());
          }

          GradientStop CreateStop(int index) => new GradientStop(this, index);

          /// <summary>
          /// Throws when the fill has no gradient or its pattern is not the kind this wrapper
          /// stands for. For example, a LinearGradient2 fails once the pattern is set to Solid or
          /// RectangularGradient.
          /// </summary>
          Fill.GradientFill GetGradientFill()
          {
            this.interior.EnsureOpen();
            Fill fill = this.interior.GetFill();
            if (fill.Gradient() == null || fill.GetPattern() != this.GetPatternKind())
              throw new InvalidOperationException("Invalid gradient object.");
            return fill.Gradient();
          }

          /// <summary>
          /// A view of one stop by index. The index can move when a position is set, and the view
          /// is cut loose when the stop is deleted.
          /// </summary>
          internal class GradientStop : IColorStop
          {
            AutoFilterColumn.CellInterior.GradientBase gradient;
            int stopIndex;

            internal GradientStop(AutoFilterColumn.CellInterior.GradientBase gradient, int stopIndex)
            {
              this.gradient = gradient;
              this.stopIndex = stopIndex;
            }

            Color IColorStop.Color
            {
              get => this.GetGradientFill().GetStopRgb(this.stopIndex);
              set
              {
                this.GetGradientFill();
                this.gradient.interior.ModifyFormat(fill => fill.Gradient().SetStopColor(this.stopIndex, ColorSpec.FromColor(value)));
              }
            }

            double IColorStop.Position
            {
              get => this.GetGradientFill().GetStopPosition(this.stopIndex);
              set
              {
                this.GetGradientFill();
                Fill.GradientFill.CheckPosition(value);
                // SetStopPosition returns the stop's new index, and it is stored back so that this
                // view keeps pointing at the same stop if the stops are reordered by position.
                this.gradient.interior.ModifyFormat(fill => this.stopIndex = fill.Gradient().SetStopPosition(this.stopIndex, value));
              }
            }

            ColorSchemeIndex IColorStop.ThemeColor
            {
              get => this.GetGradientFill().GetStopColor(this.stopIndex).GetSchemeIndex();
              set
              {
                this.GetGradientFill();
                this.gradient.interior.ModifyFormat(fill =>
                {
                  // As with the interior theme colors, the scheme color is turned into RGB before
                  // it is stored.
                  Color rgb = this.GetWorkbook().GetThemeInternal().GetColor(value).RGB;
                  fill.Gradient().SetStopColor(this.stopIndex, ColorSpec.FromColor(rgb));
                });
              }
            }

            double IColorStop.TintAndShade
            {
              get => this.GetGradientFill().GetStopColor(this.stopIndex).GetTint();
              set
              {
              }
            }

            /// <summary>
            /// Clearing the gradient reference after removal makes any later use of this view throw
            /// "Invalid color stop".
            /// </summary>
            void IColorStop.Delete()
            {
              this.GetGradientFill();
              this.gradient.interior.ModifyFormat(fill => fill.Gradient().RemoveStop(this.stopIndex));
              this.gradient = null;
            }

            [SpecialName]
            internal Workbook GetWorkbook() => this.gradient.interior.GetWorkbook();

            /// <summary>
            /// Checks, in order, that the stop has not been deleted, that the gradient view is
            /// still valid, and that the index is still within the stop count, which can shrink
            /// through Clear or another stop's Delete.
            /// </summary>
            Fill.GradientFill GetGradientFill()
            {
              if (this.gradient == null)
                throw new InvalidOperationException("Invalid color stop.");
              Fill.GradientFill gradientFill = this.gradient.GetGradientFill();
              if (this.stopIndex >= gradientFill.StopCount())
                throw new InvalidOperationException("Invalid color stop index.");
              return gradientFill;
            }
          }

          internal class LinearGradient2 : AutoFilterColumn.CellInterior.GradientBase, ILinearGradient, IGradient
          {
            internal LinearGradient2(AutoFilterColumn.CellInterior interior)
              : base(interior)
            {
            }

            double ILinearGradient.Degree
            {
              get => this.GetGradientFill().GetDegree();
              set
              {
                // The check runs before ModifyFormat, so an invalid gradient throws and leaves the
                // format untouched.
                this.GetGradientFill();
                this.interior.ModifyFormat(fill => fill.Gradient().SetDegree(value));
              }
            }

            [SpecialName]
            protected override Pattern GetPatternKind() => Pattern.LinearGradient;
          }

          internal class RectangularGradient2 : AutoFilterColumn.CellInterior.GradientBase, IRectangularGradient, IGradient
          {
            internal RectangularGradient2(AutoFilterColumn.CellInterior interior)
              : base(interior)
            {
            }

            double IRectangularGradient.RectangleBottom
            {
              get => this.GetGradientFill().GetBottom();
              set
              {
                this.GetGradientFill();
                // Edges are validated by CheckEdge before the format copy is made; the same order
                // is used for all four edges.
                Fill.GradientFill.CheckEdge(value);
                this.interior.ModifyFormat(fill => fill.Gradient().SetBottom(value));
              }
            }

            double IRectangularGradient.RectangleLeft
            {
              get => this.GetGradientFill().GetLeft();
              set
              {
                this.GetGradientFill();
                Fill.GradientFill.CheckEdge(value);
                this.interior.ModifyFormat(fill => fill.Gradient().SetLeft(value));
              }
            }

            double IRectangularGradient.RectangleRight
            {
              get => this.GetGradientFill().GetRight();
              set
              {
                this.GetGradientFill();
                Fill.GradientFill.CheckEdge(value);
                this.interior.ModifyFormat(fill => fill.Gradient().SetRight(value));
              }
            }

            double IRectangularGradient.RectangleTop
            {
              get => this.GetGradientFill().GetTop();
              set
              {
                this.GetGradientFill();
                Fill.GradientFill.CheckEdge(value);
                this.interior.ModifyFormat(fill => fill.Gradient().SetTop(value));
              }
            }

            [SpecialName]
            protected override Pattern GetPatternKind() => Pattern.RectangularGradient;
          }
        }

        /// <summary>
        /// Callback state for reading a colorFilter element's attributes into a criterion.
        /// </summary>
        sealed class ColorReadState
        {
          public StyleElementReader reader;
          public AutoFilterColumn.CellInterior Filter;

          internal void OnAttribute()
          {
            switch (this.reader.CurrentLocalName())
            {
              case "dxfId":
                // dxfId is an index into the package's differential format list, read while
                // loading styles.
                this.Filter.cellFormat = this.reader.GetPackage().StyleTables.DifferentialFormatList[((XmlPartReader) this.reader).ReadInt()];
                break;
              case "cellColor":
                // cellColor true sets operator value 5, and false sets 7.
                this.Filter.colorOperator = (AutoFilterOperator) (((XmlPartReader) this.reader).ReadBoolean() ? 5 : 7);
                break;
              default:
                ((XmlPartReader) this.reader).CheckAttribute();
                break;
            }
          }
        }
      }

      internal partial class DynamicFilter : AutoFilterColumn.CriteriaBase
      {
        /// <summary>
        /// The criterion, with bounds whose meaning depends on it: one threshold for the average
        /// criteria, and a from/to range for the relative date periods.
        /// </summary>
        DynamicFilterCriteria criteria;
        double fromValue;
        double toValue;

        internal DynamicFilter(AutoFilterColumn column)
          : base(column)
        {
        }

        /// <summary>
        /// Bounds start as NaN. Every comparison with NaN is false, so an unset bound makes the
        /// bounded criteria match nothing.
        /// </summary>
        internal DynamicFilter(AutoFilterColumn column, DynamicFilterCriteria criteria)
          : base(column)
        {
          this.criteria = criteria;
          this.fromValue = double.NaN;
          this.toValue = double.NaN;
        }

        /// <summary>
        /// Only numeric calc values set a bound; a null or non-numeric value leaves it as NaN.
        /// </summary>
        internal DynamicFilter(AutoFilterColumn column, DynamicFilterCriteria criteria, FormulaCore.CalcValue from, FormulaCore.CalcValue to)
          : this(column, criteria)
        {
          if (from != null && from.IsNumberValue())
            this.fromValue = from.GetNumber();
          if (to == null || !to.IsNumberValue())
            return;
          this.toValue = to.GetNumber();
        }

        /// <summary>
        /// Copies the criterion and both bounds into a new filter for the given column.
        /// </summary>
        internal override AutoFilterColumn.CriteriaBase CopyFor(AutoFilterColumn column) => new AutoFilterColumn.DynamicFilter(column, this.criteria)
        {
          fromValue = this.fromValue,
          toValue = this.toValue
        };

        /// <summary>
        /// Attributes are read through the callback, and then the element must have no content.
        /// </summary>
        internal void ReadXml(StyleElementReader node)
        {
          DynamicFilterReader reader = new DynamicFilterReader();
          reader.Node = node;
          reader.Filter = this;
          reader.Node.ForEachAttribute(new SimpleCallback(reader.OnAttribute));
          ((XmlPartReader) reader.Node).ReadEmptyContent();
        }

        /// <summary>
        /// Reads the attributes of a dynamicFilter element: the criterion (type) and the two bounds
        /// (val, maxVal), which are kept as read.
        /// </summary>
        sealed class DynamicFilterReader
        {
          /// <summary>
          /// Element being read; its current attribute drives OnAttribute.
          /// </summary>
          public StyleElementReader Node;
          public AutoFilterColumn.DynamicFilter Filter;

          internal void OnAttribute()
          {
            switch (this.Node.CurrentLocalName())
            {
              case "type":
                this.Filter.criteria = DynamicFilter.ParseCriteria(this.Node, ((XmlPartReader) this.Node).GetValue());
                break;
              case "val":
                this.Filter.fromValue = ((XmlPartReader) this.Node).ReadDouble();
                break;
              case "maxVal":
                this.Filter.toValue = ((XmlPartReader) this.Node).ReadDouble();
                break;
              default:
                ((XmlPartReader) this.Node).CheckAttribute();
                break;
            }
          }
        }

        [SpecialName]
        internal override bool NeedsAutoFilter12Record() => true;

        [SpecialName]
        internal override AutoFilterOperator bmc() => AutoFilterOperator.Dynamic;

        internal override object bmd()
        {
          return this.criteria;
        }

        /// <summary>
        /// Writes an extended head with the criterion code and the number of conditions, then one
        /// continue block per condition: a byte 4, the operator byte and the bound as a double. The
        /// average criteria write one condition on fromValue; the relative date periods write two,
        /// from with GreaterThanOrEqual and to with LessThanOrEqual; other criteria write none.
        /// </summary>
        internal override void bmi(BiffRecordStream record)
        {
          int num1 = 0;
          AutoFilterColumn.CriteriaOperator num2 = AutoFilterColumn.CriteriaOperator.Equal;
          AutoFilterColumn.CriteriaOperator gk = AutoFilterColumn.CriteriaOperator.Equal;
          switch (this.criteria)
          {
            case DynamicFilterCriteria.AboveAverage:
              num2 = AutoFilterColumn.CriteriaOperator.GreaterThan;
              num1 = 1;
              break;
            case DynamicFilterCriteria.BelowAverage:
              num2 = AutoFilterColumn.CriteriaOperator.LessThan;
              num1 = 1;
              break;
            case DynamicFilterCriteria.Today:
            case DynamicFilterCriteria.Yesterday:
            case DynamicFilterCriteria.Tomorrow:
            case DynamicFilterCriteria.ThisWeek:
            case DynamicFilterCriteria.LastWeek:
            case DynamicFilterCriteria.NextWeek:
            case DynamicFilterCriteria.ThisMonth:
            case DynamicFilterCriteria.LastMonth:
            case DynamicFilterCriteria.NextMonth:
            case DynamicFilterCriteria.ThisQuarter:
            case DynamicFilterCriteria.LastQuarter:
            case DynamicFilterCriteria.NextQuarter:
            case DynamicFilterCriteria.ThisYear:
            case DynamicFilterCriteria.LastYear:
            case DynamicFilterCriteria.NextYear:
            case DynamicFilterCriteria.YearToDate:
              num2 = AutoFilterColumn.CriteriaOperator.GreaterThanOrEqual;
              gk = AutoFilterColumn.CriteriaOperator.LessThanOrEqual;
              num1 = 2;
              break;
            // The default criterion writes no conditions, and so do the AllDatesInPeriod criteria,
            // which have no case here.
            case default(DynamicFilterCriteria):
              break;
          }
          AutoFilterColumn.CriteriaBase.WriteExtendedHead(record, 0, AutoFilterImpl.DynamicCriteriaToCode(this.criteria), num1, 0);
          for (int index = 0; index < num1; ++index)
          {
            this.BeginExtendedContinue(record);
            double num3 = index == 0 ? this.fromValue : this.toValue;
            AutoFilterColumn.CriteriaOperator gk1 = index == 0 ? num2 : gk;
            record.WriteByte(4);
            record.WriteByte((int) gk1);
            ((BiffStreamBase) record).WriteDouble(num3);
          }
        }

        /// <summary>
        /// Tests one cell value. The average criteria return their comparison directly, and the
        /// default criterion returns true. Every other branch sets a flag that also needs the
        /// cell's number format to be a date.
        /// </summary>
        internal override bool bme(int row, int column, double value)
        {
          bool flag1 = false;
          switch (this.criteria)
          {
            case DynamicFilterCriteria.AboveAverage:
              return value > this.fromValue;
            case DynamicFilterCriteria.BelowAverage:
              return value < this.fromValue;
            case default(DynamicFilterCriteria):
              return true;
            case DynamicFilterCriteria.Today:
            case DynamicFilterCriteria.Yesterday:
            case DynamicFilterCriteria.Tomorrow:
            case DynamicFilterCriteria.ThisWeek:
            case DynamicFilterCriteria.LastWeek:
            case DynamicFilterCriteria.NextWeek:
            case DynamicFilterCriteria.ThisMonth:
            case DynamicFilterCriteria.LastMonth:
            case DynamicFilterCriteria.NextMonth:
            case DynamicFilterCriteria.ThisQuarter:
            case DynamicFilterCriteria.LastQuarter:
            case DynamicFilterCriteria.NextQuarter:
            case DynamicFilterCriteria.ThisYear:
            case DynamicFilterCriteria.LastYear:
            case DynamicFilterCriteria.NextYear:
            case DynamicFilterCriteria.YearToDate:
              // The range is half-open. With from 100 and to 101, the value 100.5 matches and 101
              // does not.
              flag1 = value >= this.fromValue && value < this.toValue;
              break;
            case DynamicFilterCriteria.AllDatesInPeriodQuarter1:
            case DynamicFilterCriteria.AllDatesInPeriodQuarter2:
            case DynamicFilterCriteria.AllDatesInPeriodQuarter3:
            case DynamicFilterCriteria.AllDatesInPeriodQuarter4:
              // Quarter and month checks split the serial with the workbook's 1904 date setting; a
              // serial that is not a valid date leaves the flag false.
              bool date1904 = this.cmy.owner.owner.ckd.Date1904;
              if (DateSerial.IsValid(value, date1904))
              {
                DateSerial dates = new DateSerial();
                dates.SplitToMillisecond(value, date1904);
                // The quarter sought is the enum value minus 16, so a criterion with value 17
                // matches quarter 1 and value 20 matches quarter 4.
                flag1 = dates.GetQuarter() == (int) this.criteria - 17 + 1;
                break;
              }
              break;
            case DynamicFilterCriteria.AllDatesInPeriodJanuary:
            case DynamicFilterCriteria.AllDatesInPeriodFebruary:
            case DynamicFilterCriteria.AllDatesInPeriodMarch:
            case DynamicFilterCriteria.AllDatesInPeriodApril:
            case DynamicFilterCriteria.AllDatesInPeriodMay:
            case DynamicFilterCriteria.AllDatesInPeriodJune:
            case DynamicFilterCriteria.AllDatesInPeriodJuly:
            case DynamicFilterCriteria.AllDatesInPeriodAugust:
            case DynamicFilterCriteria.AllDatesInPeriodSeptember:
            case DynamicFilterCriteria.AllDatesInPeriodOctober:
            case DynamicFilterCriteria.AllDatesInPeriodNovember:
            case DynamicFilterCriteria.AllDatesInPeriodDecember:
              bool date1904_1 = this.cmy.owner.owner.ckd.Date1904;
              if (DateSerial.IsValid(value, date1904_1))
              {
                DateSerial dates = new DateSerial();
                dates.SplitToMillisecond(value, date1904_1);
                // The month sought is the enum value minus 20, so a criterion with value 21
                // matches month 1 and value 32 matches month 12.
                flag1 = dates.GetMonth() == (int) this.criteria - 21 + 1;
                break;
              }
              break;
          }
          // The date-format test is applied last, so a value in range in a cell formatted as a
          // plain number does not match.
          return flag1 && this.cmy.owner.owner.GetNumberFormat(row, column).IsDate();
        }
      }
    }
  }
}
