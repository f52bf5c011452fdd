/*
 * Decides whether a numeric cell gets a data bar or an icon, and reads and writes both rule kinds
 * to the workbook XML. For data bars, AppliesTo2 resolves the min and max points, works out where
 * the bar starts and ends as fractions of the cell width for the chosen axis mode, rounds both to
 * four places and stores them on the CellContext. FillBarInfo later copies that geometry and the
 * colors into the draw info, so it relies on AppliesTo2 having run on the same context. Icon sets
 * pick a criterion by testing thresholds from the last index down, and store its icon on the
 * context for FillIconInfo. Each rule reads a base element and an x14 extension element through
 * small reader classes that count cfvo children, and writes both back in OnBeforeSave and
 * OnAfterSave.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SpreadsheetGear;

internal partial class Worksheet {
	internal partial class RuleComparer : IComparer<Worksheet.RuleComparer.ConditionalFormat> {
		internal partial class ConditionalFormat {
			internal abstract partial class ConditionRule2 {
				internal partial class DataBarRule : ConditionRule2, IDatabar, IDataBarBorder, INegativeBarFormat {
					/// <summary>
					/// Returns false at once if either point cannot be resolved, and then leaves
					/// the context untouched. A non-numeric cell skips all geometry, so start and
					/// end stay 0 and no axis is flagged.
					/// </summary>
					internal override bool AppliesTo2(CellContext context) {
						double start = 0.0;
						double end = 0.0;
						bool hasAxis = false;
						bool isNegative = false;
						int row = context.GetRow();
						int column = context.GetColumn();
						double value = 0.0;
						if (this.TryGetNumber(row, column, ref value)) {
							isNegative = (value < 0.0);
							double min;
							if (!minPoint.TryResolve(this, row, column, value, out min)) {
								return false;
							}
							double max;
							if (!maxPoint.TryResolve(this, row, column, value, out max)) {
								return false;
							}
							bool linear = false;
							// Automatic swaps reversed bounds and may fall through to the linear
							// layout. Midpoint centres the axis. Any other mode, such as None,
							// goes straight to the linear layout with the bounds unswapped.
							switch (axisPosition) {
							case DataBarAxisPosition.Automatic: {
								if (min > max) {
									double swap = min;
									min = max;
									max = swap;
								}
								// With an AutomaticMin point the threshold is the range's own
								// minimum rather than the resolved min. Any threshold above zero
								// means no negative part, so the plain linear bar is used.
								double threshold = (minPoint.GetValueType() == ConditionValueTypes.AutomaticMin) ? base.GetMinimum() : min;
								if (threshold > 0.0) {
									linear = true;
									break;
								}
								double clamped = value;
								if (clamped < min) {
									clamped = min;
								}
								else if (clamped > max) {
									clamped = max;
								}
								// The axis sits at zero, or at max when every value is negative.
								// Example: min -50, max 100 and lengths 10/90 give axisRatio
								// 50/150 = 0.333, so axisPos = 0.1 + 0.333 * 0.8 = 0.367.
								double axis = Math.Min(max, 0.0);
								double minFraction = (double)minLength / 100.0;
								double maxFraction = (double)maxLength / 100.0;
								double from = min;
								double to = max;
								double axisRatio;
								// A zero-width range has no ratio to compute, so the axis is
								// placed by sign: at the left edge for a positive bound, at the
								// right edge for a negative one, and in the middle for zero.
								if (to != from) {
									axisRatio = (axis - from) / (to - from);
								}
								else if (from > 0.0) {
									axisRatio = 0.0;
								}
								else if (from < 0.0) {
									axisRatio = 1.0;
								}
								else {
									axisRatio = 0.5;
								}
								double axisPos = minFraction + axisRatio * (maxFraction - minFraction);
								if (axisPos < minFraction) {
									axisPos = minFraction;
								}
								else if (axisPos > maxFraction) {
									axisPos = maxFraction;
								}
								bool positive = clamped >= 0.0;
								// The bar's minimum is halved because the axis now splits the
								// cell. margin is half of the width left unused by maxLength.
								// Continuing the example for value 25: minFraction 0.05, margin
								// 0.05, room 0.633, maxFraction 0.583, and room after both
								// subtractions 0.533.
								minFraction /= 2.0;
								double margin = (1.0 - maxFraction) / 2.0;
								double room = positive ? (1.0 - axisPos) : axisPos;
								maxFraction = room - margin;
								room -= minFraction;
								room -= margin;
								// The bar is measured from the axis outward in absolute terms, up
								// to max for positive values or up to |min| for negative ones.
								// Example: from 0, to 100, clamped 25, so ratio 0.25.
								from = Math.Abs(axis);
								to = (positive ? max : Math.Abs(min));
								clamped = Math.Abs(clamped);
								double ratio;
								if (to != from) {
									ratio = (clamped - from) / (to - from);
								}
								else if (from == 0.0) {
									ratio = 0.0;
								}
								else {
									// When the axis and the far bound coincide, the ratio comes
									// from where the raw value lies relative to the bounds, and it
									// is mirrored for negative bars.
									if (value < min) {
										ratio = 0.0;
									}
									else if (value > max) {
										ratio = 1.0;
									}
									else {
										ratio = 0.5;
									}
									if (!positive) {
										ratio = 1.0 - ratio;
									}
								}
								// Example: 0.05 + 0.25 * 0.533 = 0.183. The bar then runs from
								// 0.367 to 0.550, going right of the axis for positive values and
								// left for negative ones.
								double length = minFraction + ratio * room;
								if (length < minFraction) {
									length = minFraction;
								}
								else if (length > maxFraction) {
									length = maxFraction;
								}
								start = axisPos;
								if (positive) {
									end = axisPos + length;
								}
								else {
									end = axisPos - length;
								}
								// The axis is flagged only when it falls strictly inside the cell,
								// not when it sits on either edge.
								hasAxis = (axisPos > 0.0 && axisPos < 1.0);
								break;
							}
							case DataBarAxisPosition.Midpoint: {
								if (min > max) {
									double swap = min;
									min = max;
									max = swap;
								}
								double clamped = value;
								if (clamped < min) {
									clamped = min;
								}
								else if (clamped > max) {
									clamped = max;
								}
								// Dividing by 200 gives each half of the cell up to half of the
								// length range. Example: min -20, max 80, value 40, lengths 10/90
								// give extent 80, ratio 0.5 and length 0.05 + 0.5 * 0.4 = 0.25, so
								// the bar runs from 0.5 to 0.75.
								double minFraction = (double)minLength / 200.0;
								double maxFraction = (double)maxLength / 200.0;
								double zero = 0.0;
								double extent = Math.Max(Math.Abs(min), Math.Abs(max));
								double ratio;
								// If both bounds are zero, extent is zero and the bar gets only
								// its minimum length.
								if (extent != zero) {
									ratio = (Math.Abs(clamped) - zero) / (extent - zero);
								}
								else {
									ratio = 0.0;
								}
								double length = minFraction + ratio * (maxFraction - minFraction);
								if (length < minFraction) {
									length = minFraction;
								}
								else if (length > maxFraction) {
									length = maxFraction;
								}
								double center = 0.5;
								start = center;
								if (clamped >= 0.0) {
									end = center + length;
								}
								else {
									end = center - length;
								}
								hasAxis = true;
								break;
							}
							default:
								linear = true;
								break;
							}
							// The linear bar always starts at 0 and ends at its length. Example:
							// min 0, max 200, value 50, lengths 10/90 give ratio 0.25 and end 0.1
							// + 0.25 * 0.8 = 0.3. A value outside the bounds is held between the
							// min and max lengths by the clamp below.
							if (linear) {
								double minFraction = (double)minLength / 100.0;
								double maxFraction = (double)maxLength / 100.0;
								double from = min;
								double to = max;
								double current = value;
								double ratio;
								if (to != from) {
									ratio = (current - from) / (to - from);
								}
								else if (current < from) {
									ratio = 0.0;
								}
								else if (current > to) {
									ratio = 1.0;
								}
								else {
									ratio = 0.5;
								}
								double length = minFraction + ratio * (maxFraction - minFraction);
								if (length < minFraction) {
									length = minFraction;
								}
								else if (length > maxFraction) {
									length = maxFraction;
								}
								end = length;
							}
						}
						// Rounding to four places keeps tiny floating-point differences out of the
						// stored geometry and out of the IsDrawn test below.
						start = Math.Round(start, 4);
						end = Math.Round(end, 4);
						context.BarMinimum = start;
						context.BarMaximum = end;
						context.쎒 = hasAxis;
						context.IsNegative = isNegative;
						// The rule applies when CellDataBar.IsDrawn accepts the bar geometry, or when the value is
						// hidden, so a hidden-value cell still applies.
						return (CellDataBar.IsDrawn(hasAxis, start, end) || !showValue);
					}

					/// <summary>
					/// Copies the geometry that AppliesTo2 stored on the context. Negative values
					/// take the negative fill and border colors. showText can only be turned off
					/// here, never on.
					/// </summary>
					internal void FillBarInfo(CellContext context, ref CellDataBar info, ref bool showText) {
						info.min = context.BarMinimum;
						info.max = context.BarMaximum;
						info.hasAxis = context.쎒;
						info.hasBorder = border;
						info.gradient = gradient;
						info.axisColor = ((IFormatColor)axisColor).Color;
						if (context.IsNegative) {
							info.barColor = ((IFormatColor)negativeColor).Color;
							info.borderColor = ((IFormatColor)negativeBorderColor).Color;
						}
						else {
							info.barColor = ((IFormatColor)barColor).Color;
							info.borderColor = ((IFormatColor)borderColor).Color;
						}
						showText = (showText & showValue);
					}

					/// <summary>
					/// After the base handling runs, the axis mode, the gradient and both point
					/// types go back to their automatic defaults. The raw setter is used for the
					/// point types, so the values are not checked again.
					/// </summary>
					internal override void OnChanged() {
						base.OnChanged();
						axisPosition = DataBarAxisPosition.Automatic;
						gradient = false;
						minPoint.SetValueTypeRaw(ConditionValueTypes.AutomaticMin);
						maxPoint.SetValueTypeRaw(ConditionValueTypes.AutomaticMax);
					}

					/// <summary>
					/// Clears the formulas on both points before the base detach runs.
					/// </summary>
					internal override void Detach() {
						minPoint.ClearFormula();
						maxPoint.ClearFormula();
						base.Detach();
					}

					/// <summary>
					/// Sets the length defaults of 10 and 90 before reading attributes, so they
					/// stay in force when an attribute is absent. Exactly two cfvo children are
					/// required: fewer, or a third, leaves Count different from 2 and the element
					/// is treated as corrupt.
					/// </summary>
					internal void ReadXml(StyleElementReader element) {
						DataBarAttributeReader reader = new DataBarAttributeReader();
						reader.Reader = element;
						reader.Owner = this;
						minLength = 10;
						maxLength = 90;
						reader.Reader.ForEachAttribute(new SimpleCallback(reader.ReadAttribute));
						reader.Count = 0;
						reader.Reader.ReadChildren(new SimpleCallback(reader.ReadElement));
						if (reader.Count != 2) {
							reader.Reader.ThrowCorrupt();
						}
					}

					/// <summary>
					/// Reads the x14 extension element. The negative-color flag and the axis mode
					/// are reset first, because they are only changed when their attributes are
					/// present. Children are read from the x14 namespace only, and two cfvo
					/// children are again required.
					/// </summary>
					internal void ReadExtXml(StyleElementReader element) {
						DataBarElementReader reader = new DataBarElementReader();
						reader.Reader = element;
						reader.Owner = this;
						negativeBarColorSameAsPositive = false;
						axisPosition = DataBarAxisPosition.Automatic;
						reader.Reader.ForEachAttribute(new SimpleCallback(reader.ReadAttribute));
						reader.Count = 0;
						reader.Reader.ReadChildren(OpenXmlPackage.X14Namespace, new SimpleCallback(reader.ReadElement));
						if (reader.Count != 2) {
							reader.Reader.ThrowCorrupt();
						}
					}

					/// <summary>
					/// Checks the string length before comparing the text. A missing value or any
					/// unrecognised text throws as corrupt.
					/// </summary>
					private void ReadAxisPosition(StyleElementReader element) {
						string text = ((XmlPartReader)element).GetValue();
						if (text != null) {
							switch (text.Length) {
							case 4:
								if (text == "none") {
									axisPosition = DataBarAxisPosition.None;
									return;
								}
								break;
							case 6:
								if (text == "middle") {
									axisPosition = DataBarAxisPosition.Midpoint;
									return;
								}
								break;
							case 9:
								if (text == "automatic") {
									axisPosition = DataBarAxisPosition.Automatic;
									return;
								}
								break;
							}
						}
						element.ThrowCorrupt();
					}

					/// <summary>
					/// Writes the base dataBar element. Lengths are skipped entirely when they are
					/// 0 and 100, and otherwise each is written only when it differs from its 10 or
					/// 90 default. Example: lengths 0 and 90 write minLength="0" only.
					/// </summary>
					internal override void OnBeforeSave(XmlPartWriter writer) {
						writer.WriteStartElement("dataBar");
						bool writeLengths = (minLength != 0 || maxLength != 100);
						if (writeLengths && minLength != 10) {
							writer.WriteIntAttribute("minLength", (int)minLength);
						}
						if (writeLengths && maxLength != 90) {
							writer.WriteIntAttribute("maxLength", (int)maxLength);
						}
						// showValue is written only when it is false.
						if (!showValue) {
							writer.WriteBoolAttribute("showValue", showValue);
						}
						minPoint.WriteCfvo(writer);
						maxPoint.WriteCfvo(writer);
						barColor.Write(writer, null, "color");
						writer.WriteEndElement();
					}

					/// <summary>
					/// Writes the x14 extension element. Lengths are written whenever they differ
					/// from 10 and 90, including 0 and 100.
					/// </summary>
					internal override void OnAfterSave(XmlPartWriter writer) {
						writer.WriteStartElement("x14", "dataBar");
						if (minLength != 10) {
							writer.WriteIntAttribute("minLength", (int)minLength);
						}
						if (maxLength != 90) {
							writer.WriteIntAttribute("maxLength", (int)maxLength);
						}
						writer.WriteTrueAttribute("border", border);
						writer.WriteFalseAttribute("gradient", gradient);
						writer.WriteTrueAttribute("negativeBarColorSameAsPositive", negativeBarColorSameAsPositive);
						// The negative border flag, the border color and the negative border color
						// are written only when border is on.
						if (border) {
							writer.WriteFalseAttribute("negativeBarBorderColorSameAsPositive", negativeBorderColorSameAsPositive);
						}
						// The axisPosition attribute is left out for Automatic, and axisColor is
						// left out when the axis mode is None.
						if (axisPosition != DataBarAxisPosition.Automatic) {
							this.WriteAxisPosition(writer);
						}
						minPoint.WriteX14Cfvo(writer);
						maxPoint.WriteX14Cfvo(writer);
						if (border) {
							borderColor.Write(writer, "x14", "borderColor");
						}
						if (!negativeBarColorSameAsPositive) {
							negativeColor.Write(writer, "x14", "negativeFillColor");
						}
						if (border && !negativeBorderColorSameAsPositive) {
							negativeBorderColor.Write(writer, "x14", "negativeBorderColor");
						}
						if (axisPosition != DataBarAxisPosition.None) {
							axisColor.Write(writer, "x14", "axisColor");
						}
						writer.WriteEndElement();
					}

					/// <summary>
					/// Maps the axis mode to the same strings that ReadAxisPosition accepts.
					/// </summary>
					private void WriteAxisPosition(XmlPartWriter writer) {
						string value;
						switch (axisPosition) {
						case DataBarAxisPosition.Midpoint:
							value = "middle";
							break;
						case DataBarAxisPosition.None:
							value = "none";
							break;
						default:
							DebugHelper.AssertDebug(axisPosition == DataBarAxisPosition.Automatic);
							value = "automatic";
							break;
						}
						writer.WriteAttribute("axisPosition", value);
					}

					/// <summary>
					/// A data bar's min or max point. isHighest marks the max point and decides its
					/// default type, its default thresholds and which automatic types are allowed.
					/// </summary>
					internal class BarConditionValue : ConditionValue, IConditionValue {
						private bool isHighest;
						private DataBarRule owner;

						internal BarConditionValue(DataBarRule owner, bool isHighest) {
							this.owner = owner;
							this.isHighest = isHighest;
							// The type is set before the threshold because GetDefaultThreshold
							// depends on it. For the LowestValue and HighestValue defaults, the
							// threshold just keeps its current value.
							this.SetValueTypeRaw(GetDefaultValueType());
							this.SetThreshold(GetDefaultThreshold());
						}

						ConditionValueTypes IConditionValue.Type => this.GetConditionValueType();

						object IConditionValue.Value => this.GetValue();

						/// <summary>
						/// Sets the type before the value, so the value is stored under the new
						/// type.
						/// </summary>
						void IConditionValue.Modify(ConditionValueTypes type, object value) {
							this.SetConditionValueType(type);
							base.SetValue(value);
						}

						protected override ConditionalFormat GetRuleOwner()
							=> (owner as ConditionRule2).GetOwner();

						/// <summary>
						/// Gives defaults for each type. Example: Percent gives 0 for the min point
						/// and 100 for the max point, and Percentile gives 10 and 90.
						/// </summary>
						protected override double GetDefaultThreshold() {
							switch (this.GetValueType()) {
							case ConditionValueTypes.Number:
								return 0.0;
							case ConditionValueTypes.Percent:
								return (double)(isHighest ? 100 : 0);
							case ConditionValueTypes.Percentile:
								return (double)(isHighest ? 90 : 10);
							default:
								return this.GetThreshold();
							}
						}

						protected override ConditionValueTypes GetDefaultValueType() {
							if (!isHighest) {
								return ConditionValueTypes.LowestValue;
							}
							return ConditionValueTypes.HighestValue;
						}

						/// <summary>
						/// LowestValue and AutomaticMin are allowed only for the min point, and
						/// HighestValue and AutomaticMax only for the max point. Number, Percent,
						/// Formula and Percentile are allowed for both.
						/// </summary>
						protected override bool IsValidValueType(ConditionValueTypes type) {
							switch (type) {
							case ConditionValueTypes.LowestValue:
							case ConditionValueTypes.AutomaticMin:
								return !isHighest;
							case ConditionValueTypes.HighestValue:
							case ConditionValueTypes.AutomaticMax:
								return isHighest;
							case ConditionValueTypes.Number:
							case ConditionValueTypes.Percent:
							case ConditionValueTypes.Formula:
							case ConditionValueTypes.Percentile:
								return true;
							default:
								return false;
							}
						}

						internal void CopyFrom(BarConditionValue source, FormulaCore.CopyContext context) {
							isHighest = source.isHighest;
							base.CopyValueFrom(source, context);
						}

						internal bool IsSameAs(BarConditionValue other)
							=> isHighest == other.isHighest && base.IsSameValueAs(other);

						/// <summary>
						/// Mixes in 3 or 2 so that min and max points holding the same value hash
						/// differently.
						/// </summary>
						public override int GetHashCode()
							=> HashHelper.Combine(base.GetHashCode(), isHighest ? 3 : 2);
					}

					/// <summary>
					/// Reads the base dataBar element. Count tracks how many cfvo children have
					/// been seen, so that ReadXml can check there are exactly two.
					/// </summary>
					private sealed class DataBarAttributeReader {
						public StyleElementReader Reader;
						public DataBarRule Owner;
						public int Count;

						/// <summary>
						/// Only minLength, maxLength and showValue are accepted, and any other
						/// attribute makes the element corrupt.
						/// </summary>
						internal void ReadAttribute() {
							switch (Reader.CurrentLocalName()) {
							case "minLength":
								Owner.minLength = ((XmlPartReader)Reader).ReadUShort();
								return;
							case "maxLength":
								Owner.maxLength = ((XmlPartReader)Reader).ReadUShort();
								return;
							case "showValue":
								Owner.showValue = ((XmlPartReader)Reader).ReadBoolean();
								return;
							default:
								Reader.ThrowCorrupt();
								return;
							}
						}

						internal void ReadElement() {
							switch (Reader.LocalName()) {
							case "cfvo":
								// The first cfvo fills the min point and the second the max point.
								// Any further cfvo is still counted, so the check for two fails.
								if (Count == 0) {
									Owner.minPoint.ReadValue(Reader);
								}
								else if (Count == 1) {
									Owner.maxPoint.ReadValue(Reader);
								}
								Count++;
								return;
							case "color":
								Owner.barColor.Read(Reader);
								return;
							default:
								Reader.ThrowCorrupt();
								return;
							}
						}
					}

					/// <summary>
					/// Reads the x14 dataBar element. It accepts the border, gradient,
					/// negative-color and axis attributes in addition to the base ones.
					/// </summary>
					private sealed class DataBarElementReader {
						public StyleElementReader Reader;
						public DataBarRule Owner;
						public int Count;

						internal void ReadAttribute() {
							switch (Reader.CurrentLocalName()) {
							case "minLength":
								Owner.minLength = ((XmlPartReader)Reader).ReadUShort();
								return;
							case "maxLength":
								Owner.maxLength = ((XmlPartReader)Reader).ReadUShort();
								return;
							case "showValue":
								Owner.showValue = ((XmlPartReader)Reader).ReadBoolean();
								return;
							case "border":
								Owner.border = ((XmlPartReader)Reader).ReadBoolean();
								return;
							case "gradient":
								Owner.gradient = ((XmlPartReader)Reader).ReadBoolean();
								return;
							case "negativeBarColorSameAsPositive":
								Owner.negativeBarColorSameAsPositive = ((XmlPartReader)Reader).ReadBoolean();
								return;
							case "negativeBarBorderColorSameAsPositive":
								Owner.negativeBorderColorSameAsPositive = ((XmlPartReader)Reader).ReadBoolean();
								return;
							case "axisPosition":
								Owner.ReadAxisPosition(Reader);
								return;
							// The direction attribute is accepted but its value is not read.
							case "direction":
								return;
							default:
								Reader.ThrowCorrupt();
								return;
							}
						}

						internal void ReadElement() {
							switch (Reader.LocalName()) {
							// cfvo children are routed as in the base reader, but through
							// ReadExtValue.
							case "cfvo":
								if (Count == 0) {
									Owner.minPoint.ReadExtValue(Reader);
								}
								else if (Count == 1) {
									Owner.maxPoint.ReadExtValue(Reader);
								}
								Count++;
								return;
							case "fillColor":
								Owner.barColor.Read(Reader);
								return;
							case "borderColor":
								Owner.borderColor.Read(Reader);
								return;
							case "negativeFillColor":
								Owner.negativeColor.Read(Reader);
								return;
							case "negativeBorderColor":
								Owner.negativeBorderColor.Read(Reader);
								return;
							case "axisColor":
								Owner.axisColor.Read(Reader);
								return;
							default:
								Reader.ThrowCorrupt();
								return;
							}
						}
					}
				}

				[DefaultMember("Item")]
				internal partial class IconSetRule : ConditionRule2, IIconSetCondition, IIconCriteria, IIconSet {
					/// <summary>
					/// iconSetSource is the built-in set in use. customIcons, when not null, gives
					/// one icon per criterion. criteria holds one threshold per icon and is built
					/// lazily by EnsureCriteria.
					/// </summary>
					private IIconSet iconSetSource;
					private FastList<IconReference> customIcons;
					private FastList<IconCriterion> criteria;
					private bool isReversed;
					private bool showValue;

					/// <summary>
					/// Values are shown by default, so ShowIconOnly starts out false.
					/// </summary>
					internal IconSetRule(ConditionalFormat format) : base(format)
						=> showValue = true;

					string IIconSetCondition.Formula {
						get {
							base.CheckAccess();
							GridRect range = base.GetOwner().Range2();
							// As the color scale/data bar rules do (Worksheet.ColorScaleRule.cs).
							return base.GetOwner().GetScaleFormulaText(range.MinRow, range.MinColumn);
						}
						// Sets the formula text over the whole range of the owning format and
						// raises a change notification.
						set {
							base.CheckAccess();
							CellRange cells = base.GetOwner().Range();
							base.GetOwner().SetFormulas(value, (string)null, cells);
							base.RaiseChange();
						}
					}

					IIconCriteria IIconSetCondition.IconCriteria => this;

					IIconSet IIconSetCondition.IconSet {
						get {
							return this;
						}
						// Rejects null and Custom, so custom icon lists cannot be set through this
						// property. Switching sets also clears any custom icons.
						set {
							base.CheckAccess();
							if (value == null) {
								throw new ArgumentException("Icon set cannot be null.");
							}
							IconSet id = value.ID;
							if (id == IconSet.Custom) {
								throw new ArgumentException("Invalid icon set type.");
							}
							this.SetIconSet(id);
							base.RaiseChange();
						}
					}

					bool IIconSetCondition.ReverseOrder {
						get {
							return this.IsReverseOrder();
						}
						// Reversing is refused while custom icons exist. A change is raised only
						// when the value really changes.
						set {
							base.CheckAccess();
							if (this.HasCustomIcons()) {
								throw new InvalidOperationException("Reverse order not valid when using custom icons.");
							}
							if (this.IsReverseOrder() != value) {
								this.SetReverseOrder(value);
								base.RaiseChange();
							}
						}
					}

					bool IIconSetCondition.ShowIconOnly {
						get {
							return this.IsShowIconOnly();
						}
						set {
							base.CheckAccess();
							if (this.IsShowIconOnly() != value) {
								this.SetShowIconOnly(value);
								base.RaiseChange();
							}
						}
					}

					/// <summary>
					/// The criterion at an index also serves as the icon at that index, so both
					/// indexers check the same bounds.
					/// </summary>
					IIconCriterion IIconCriteria.this[int index] {
						get {
							base.CheckAccess();
							if (index < 0 || index >= this.GetCriteriaCount()) {
								throw new IndexOutOfRangeException("Invalid criterion index.");
							}
							return this.GetCriterion(index);
						}
					}

					int IIconCriteria.Count {
						get {
							base.CheckAccess();
							return this.GetCriteriaCount();
						}
					}

					IIcon IIconSet.this[int index] {
						get {
							base.CheckAccess();
							if (index < 0 || index >= this.GetCriteriaCount()) {
								throw new IndexOutOfRangeException("Invalid icon index.");
							}
							return this.GetCriterion(index);
						}
					}

					int IIconSet.Count {
						get {
							base.CheckAccess();
							return this.GetCriteriaCount();
						}
					}

					/// <summary>
					/// Returns Custom whenever custom icons are present, whatever the underlying
					/// set is.
					/// </summary>
					IconSet IIconSet.ID {
						get {
							base.CheckAccess();
							if (!this.HasCustomIcons()) {
								return this.GetIconSetId();
							}
							return IconSet.Custom;
						}
					}

					internal bool HasCustomIcons()
						=> customIcons != null;

					/// <summary>
					/// Custom icons, and the built-in ids from ThreeStars through FiveBoxes
					/// inclusive, need the extension format. This test relies on those ids being
					/// next to each other in the enum.
					/// </summary>
					internal override ConditionFlags GetFormatType() {
						if (this.HasCustomIcons()) {
							return ConditionFlags.Extension;
						}
						IconSet iconSet = this.GetIconSetId();
						if (iconSet >= IconSet.ThreeStars && iconSet <= IconSet.FiveBoxes) {
							return ConditionFlags.Extension;
						}
						return ConditionFlags.Standard;
					}

					/// <summary>
					/// The rule counts as active when at least one criterion depends on cells.
					/// </summary>
					internal override bool IsActive() {
						for (int i = 0; i < this.GetCriteriaCount(); i++) {
							if (criteria.GetItem(i).DependsOnCells()) {
								return true;
							}
						}
						return false;
					}

					internal bool IsReverseOrder()
						=> isReversed;

					internal void SetReverseOrder(bool value)
						=> isReversed = value;

					/// <summary>
					/// The stored flag is showValue, so icon-only is its inverse.
					/// </summary>
					internal bool IsShowIconOnly()
						=> !showValue;

					internal void SetShowIconOnly(bool value)
						=> showValue = !value;

					/// <summary>
					/// SetIconSet is called first because it clears customIcons and may drop the
					/// criteria. After that, custom icons are copied into a new list and the
					/// criteria are rebuilt as new IconCriterion objects owned by this rule, with
					/// their values copied from the source.
					/// </summary>
					internal override void CopyFrom(ConditionRule2 source, FormulaCore.CopyContext context) {
						IconSetRule other = source as IconSetRule;
						this.SetIconSet(other.GetIconSetId());
						isReversed = other.isReversed;
						showValue = other.showValue;
						FastList<IconReference> icons = other.customIcons;
						if (icons != null) {
							int count = icons.GetCount();
							customIcons = new FastList<IconReference>(count);
							for (int i = 0; i < count; i++) {
								customIcons.Add(other.customIcons.GetItem(i));
							}
						}
						else {
							customIcons = null;
						}
						FastList<IconCriterion> sourceCriteria = other.criteria;
						int criteriaCount = sourceCriteria.GetCount();
						criteria = new FastList<IconCriterion>(criteriaCount);
						for (int j = 0; j < criteriaCount; j++) {
							IconCriterion criterion = new IconCriterion(this, j);
							criterion.CopyValueFrom(sourceCriteria.GetItem(j), context);
							criteria.Add(criterion);
						}
					}

					/// <summary>
					/// Two rules match only if the flags, the set id, the criteria values in order
					/// and, when present, the custom icons at each index all agree.
					/// </summary>
					internal override bool IsSameAs(ConditionRule2 rule) {
						IconSetRule other = rule as IconSetRule;
						if (isReversed == other.isReversed && showValue == other.showValue && this.HasCustomIcons() == other.HasCustomIcons() && this.GetIconSetId() == other.GetIconSetId()) {
							int count = criteria.GetCount();
							int otherCount = other.criteria.GetCount();
							if (count == otherCount) {
								for (int j = 0; j < count; j++) {
									if (!criteria.GetItem(j).IsSameValueAs(other.criteria.GetItem(j))) {
										return false;
									}
								}
								if (this.HasCustomIcons()) {
									count = customIcons.GetCount();
									otherCount = other.customIcons.GetCount();
									for (int i = 0; i < count; i++) {
										if (!customIcons.GetItem(i).IsSameIcon(other.customIcons.GetItem(i))) {
											return false;
										}
									}
								}
								return true;
							}
						}
						return false;
					}

					/// <summary>
					/// Folds in the set id, the count, the flags (as distinct odd constants) and
					/// then each criterion and custom icon in order.
					/// </summary>
					public override int GetHashCode() {
						int hash = HashHelper.Combine((int)this.GetIconSetId(), this.GetCriteriaCount(), this.HasCustomIcons() ? 3 : 2, isReversed ? 7 : 5, showValue ? 13 : 11);
						for (int i = 0; i < this.GetCriteriaCount(); i++) {
							hash = HashHelper.Combine(hash, criteria.GetItem(i).GetHashCode());
						}
						if (this.HasCustomIcons()) {
							for (int j = 0; j < customIcons.GetCount(); j++) {
								hash = HashHelper.Combine(hash, customIcons.GetItem(j).GetHashCode());
							}
						}
						return hash;
					}

					/// <summary>
					/// Returns false for non-numeric cells and when any threshold cannot be
					/// evaluated. In those cases context.Icon is left as it was.
					/// </summary>
					internal override bool AppliesTo2(CellContext context) {
						int row = context.GetRow();
						int column = context.GetColumn();
						IconCriterion match = null;
						double value = 0.0;
						if (this.TryGetNumber(row, column, ref value)) {
							bool percentReady = false;
							bool percentileReady = false;
							double percent = 0.0;
							double percentile = 0.0;
							// Walks down from the last criterion and stops before index 0, which
							// is the fallback when no threshold is met. Example: thresholds 33 at
							// index 1 and 67 at index 2 with a compared value of 50 skip index 2
							// and match index 1.
							for (int index = this.GetCriteriaCount(); --index > 0; ) {
								IconCriterion criterion = criteria.GetItem(index);
								double threshold;
								if (!criterion.TryEvaluateThreshold(row, column, out threshold)) {
									return false;
								}
								double compared;
								switch (((ConditionValue)criterion).GetValueType()) {
								case ConditionValueTypes.Percent:
									// The percent position in the range is computed once per cell
									// and reused by the later criteria. A flat range gives 0.
									if (!percentReady) {
										double low = base.GetMinimum();
										double high = base.GetMaximum();
										percent = ((low != high) ? ((value - low) / (high - low) * 100.0) : 0.0);
										percentReady = true;
									}
									compared = percent;
									break;
								case ConditionValueTypes.Percentile: {
									if (!percentileReady) {
										// The lower bound is moved past values equal to the cell's
										// value, so ties take the highest position. Example:
										// sorted [1,2,2,5] with value 2 gives position 2 and
										// percentile 200/3 = 66.7. A single value gives 0.
										FastList<double> sorted = base.GetValues(true);
										int count = sorted.GetCount();
										if (count > 1) {
											int position = global::ArrayUtil.LowerBound(sorted, value);
											while (position + 1 < count && sorted.GetItem(position + 1) == value) {
												position++;
											}
											percentile = (double)(position * 100) / ((double)count - 1.0);
										}
										else {
											percentile = 0.0;
										}
										percentileReady = true;
									}
									compared = percentile;
									break;
								}
								default:
									compared = value;
									break;
								}
								// Each criterion compares with either >= or >, depending on its
								// setting.
								if (criterion.IsGreaterEqual() ? (compared >= threshold) : (compared > threshold)) {
									match = criterion;
									break;
								}
							}
							if (match == null) {
								match = criteria.GetItem(0);
							}
						}
						if (match != null) {
							// The matched criterion's icon (its 셳() = IconCriterion.GetIconInfo = this rule's icon at its index).
							// 脡.삾() gives the icon; a missing entry (no custom icon) shows none (G).
							IconReference matched = GetIcon(((SpreadsheetGear.IIconCriterion)match).Index);
							context.Icon = (matched != null) ? matched.GetIcon() : Icon.NoCellIcon;
						}
						return match != null;
					}

					/// <summary>
					/// Copies the icon chosen in AppliesTo2. showText can only be turned off here,
					/// never on.
					/// </summary>
					internal void FillIconInfo(CellContext context, ref CellIconState info, ref bool showText) {
						info.icon = context.Icon;
						showText = (showText & showValue);
					}

					internal override void Detach() {
						this.DetachCriteria();
						base.Detach();
					}

					/// <summary>
					/// Clears each criterion's formula and leaves the list itself in place.
					/// </summary>
					private void DetachCriteria() {
						if (criteria != null) {
							for (int count = criteria.GetCount(), i = 0; i < count; i++) {
								criteria.GetItem(i).ClearFormula();
							}
						}
					}

					private void SetIconSet(IconSet id)
						=> this.SetIconSet(this.GetSettings().IconSets[id]);

					/// <summary>
					/// The criteria are dropped only when the new set has a different icon count,
					/// so EnsureCriteria rebuilds them. With the same count, the thresholds are
					/// kept. Custom icons are always cleared.
					/// </summary>
					private void SetIconSet(IIconSet iconSet) {
						if (iconSetSource != null && iconSetSource.Count != iconSet.Count) {
							this.DetachCriteria();
							criteria = null;
						}
						iconSetSource = iconSet;
						customIcons = null;
					}

					/// <summary>
					/// Attributes are read first, so that the set is known before EnsureCriteria
					/// sizes the criteria list. The cfvo children must then match that count
					/// exactly.
					/// </summary>
					internal void ReadXml(StyleElementReader element) {
						IconSetAttributeReader reader = new IconSetAttributeReader();
						reader.element = element;
						reader.owner = this;
						reader.element.ForEachAttribute(new SimpleCallback(reader.ReadAttribute));
						this.EnsureCriteria();
						reader.criterionCount = criteria.GetCount();
						reader.criterionReadCount = 0;
						reader.element.ReadChildren(new SimpleCallback(reader.ReadElement));
						if (reader.criterionReadCount != reader.criterionCount) {
							reader.element.ThrowCorrupt();
						}
					}

					/// <summary>
					/// Custom icons require one cfIcon per criterion, and a built-in set must have
					/// no cfIcon children at all.
					/// </summary>
					internal void ReadExtXml(StyleElementReader element) {
						IconSetElementReader reader = new IconSetElementReader();
						reader.element = element;
						reader.owner = this;
						reader.isCustom = false;
						reader.element.ForEachAttribute(new SimpleCallback(reader.ReadAttribute));
						this.EnsureCriteria();
						if (reader.isCustom) {
							this.ParseComputedFormula();
						}
						reader.criterionCount = criteria.GetCount();
						reader.criterionReadCount = 0;
						reader.iconReadCount = 0;
						reader.element.ReadChildren(OpenXmlPackage.X14Namespace, new SimpleCallback(reader.ReadElement));
						if (reader.criterionReadCount != reader.criterionCount) {
							reader.element.ThrowCorrupt();
						}
						if (this.HasCustomIcons() ? (reader.iconReadCount != reader.criterionCount) : (reader.iconReadCount > 0)) {
							reader.element.ThrowCorrupt();
						}
					}

					/// <summary>
					/// Replaces the set directly without going through SetIconSet, so existing
					/// criteria and custom icons are not reset here.
					/// </summary>
					private void ReadIconSetName(StyleElementReader element) {
						IconSet id = IconReference.IconSetNames.FromName(((XmlPartReader)element).GetValue());
						iconSetSource = this.GetSettings().IconSets[id];
					}

					/// <summary>
					/// EnsureCriteria runs first, so a rule whose criteria were never built still
					/// writes a full cfvo list.
					/// </summary>
					internal override void OnBeforeSave(XmlPartWriter writer) {
						this.EnsureCriteria();
						writer.WriteStartElement("iconSet");
						this.WriteIconSetName(writer);
						if (!showValue) {
							writer.WriteBoolAttribute("showValue", showValue);
						}
						if (isReversed) {
							writer.WriteBoolAttribute("reverse", isReversed);
						}
						for (int count = criteria.GetCount(), i = 0; i < count; i++) {
							criteria.GetItem(i).WriteCfvo(writer);
						}
						writer.WriteEndElement();
					}

					internal override void OnAfterSave(XmlPartWriter writer) {
						this.EnsureCriteria();
						writer.WriteStartElement("x14", "iconSet");
						this.WriteIconSetName(writer);
						if (!showValue) {
							writer.WriteBoolAttribute("showValue", showValue);
						}
						// reverse is written only when there are no custom icons, which matches
						// the ReverseOrder setter refusing to reverse custom icons.
						if (this.HasCustomIcons()) {
							writer.WriteBoolAttribute("custom", this.HasCustomIcons());
						}
						else if (isReversed) {
							writer.WriteBoolAttribute("reverse", isReversed);
						}
						int count = criteria.GetCount();
						for (int i = 0; i < count; i++) {
							criteria.GetItem(i).WriteX14Cfvo(writer);
						}
						if (this.HasCustomIcons()) {
							for (int j = 0; j < count; j++) {
								IconReference icon = customIcons.GetItem(j);
								writer.WriteStartElement("x14", "cfIcon");
								// A missing icon is written as the set name NoIcons, and other
								// icons as their set name. The iconId attribute is always the
								// icon's index.
								string value = (icon.GetIcon() == Icon.NoCellIcon) ? "NoIcons" : IconReference.IconSetNames.ToName(icon.GetIconSet());
								writer.WriteAttribute("iconSet", value);
								writer.WriteIntAttribute("iconId", icon.GetIndex());
								writer.WriteEndElement();
							}
						}
						writer.WriteEndElement();
					}

					/// <summary>
					/// ThreeTrafficLights1 is the default that EnsureCriteria uses, so its name is
					/// left out.
					/// </summary>
					private void WriteIconSetName(XmlPartWriter writer) {
						if (this.GetIconSetId() != IconSet.ThreeTrafficLights1) {
							string value = IconReference.IconSetNames.ToName(this.GetIconSetId());
							writer.WriteAttribute("iconSet", value);
						}
					}

					/// <summary>
					/// This and the other getters below call EnsureCriteria, so even reading the
					/// count can build criteria and mark the owner dirty.
					/// </summary>
					private int GetCriteriaCount() {
						this.EnsureCriteria();
						return criteria.GetCount();
					}

					private IconCriterion GetCriterion(int index) {
						this.EnsureCriteria();
						return criteria.GetItem(index);
					}

					private IconSet GetIconSetId() {
						this.EnsureCriteria();
						return iconSetSource.ID;
					}

					private Workbook GetSettings()
						=> base.GetOwner().GetSettings();

					/// <summary>
					/// Falls back to ThreeTrafficLights1, then builds one criterion per icon, each
					/// knowing its index. Building the list calls MarkDirty on the format's owner.
					/// </summary>
					private void EnsureCriteria() {
						if (iconSetSource == null) {
							iconSetSource = this.GetSettings().IconSets[IconSet.ThreeTrafficLights1];
						}
						if (criteria == null) {
							int count = iconSetSource.Count;
							criteria = new FastList<IconCriterion>(count);
							for (int i = 0; i < count; i++) {
								criteria.Add(new IconCriterion(this, i));
							}
							base.GetOwner().Owner().MarkDirty();
						}
					}

					/// <summary>
					/// Custom icons are looked up by index as they are, ignoring reversal. For a
					/// built-in set, reversal maps index i to Count - 1 - i. Example: in a
					/// three-icon set, index 0 gives icon 2.
					/// </summary>
					private IconReference GetIcon(int index) {
						if (customIcons != null) {
							return customIcons.GetItem(index);
						}
						if (isReversed) {
							index = iconSetSource.Count - index - 1;
						}
						return iconSetSource[index] as IconReference;
					}
				}
			}
		}
	}
}
