using System;
using SpreadsheetGear;
using double_ = System.Double;

// The working-day and precise rounding functions of the V3 file Formula.RankFunction.cs (WORKDAY.INTL,
// NETWORKDAYS.INTL, FLOOR.PRECISE, CEILING.PRECISE), moved here whole: add-in functions called by
// name, made by AddInFunctionCall.Create; V3's base 똣 (DayCountBase, the call by name with its name
// node) is V1's CustomFunctionCall; its date system (V3 黌()) is DateBasedFunction's.
internal partial class FormulaCore {
/// <summary>
/// This is the shared base for working-day functions. It holds the weekend pattern tables and the
/// per-value filter used while collecting holidays.
/// </summary>
internal class WorkdayBase : DateBasedFunction {
internal WorkdayBase(CalcEngine owner, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(owner, kind, arguments, parent, option){
}
/// <summary>
/// This is called once for each holiday value that is pushed during collection. Serials outside
/// 0..2958465 raise #NUM!. When the restricted flag is set, only dates between ddn and ddo are
/// kept. Holidays that fall on a weekend day are dropped, so they are never subtracted twice.
/// </summary>
internal override void PostProcess(ref CalcEngine.CalcContext state, double_ value) {
int serial = (int)value;
if (!state.HasError) {
if (serial < 0 || serial > 2958465) {
state.Error = ValueError.Num;
return;
}
if (!state.Stats.HasDateWindow || (serial >= state.Stats.WindowStart && serial <= state.Stats.WindowEnd)) {
DateTimeUtil date = default(DateTimeUtil);
date.SetValue((double)serial, Use1904());
// DayIndexMap turns the day-of-week number (1..7) into a mask position (0..6). For example, day 1
// maps to position 6 and day 2 maps to position 0.
if (state.Stats.WeekendMask.CharAt((int)DayIndexMap[date.Weekday]) == '0') {
state.Stats.NextStatistical(value);
}
}
}
}
internal override void PostProcess(ref CalcEngine.CalcContext state) {
state.Error = ValueError.Value;
}
internal override void AddBool(ref CalcEngine.CalcContext state, bool value) {
state.Error = ValueError.Value;
}
/// <summary>
/// Returns the number of working days per week and rewrites the argument as a 7-character mask in
/// which '0' marks a working day. On an error it returns 0 and stores the error in the argument.
/// </summary>
internal int ReadWeekend(ref CalcEngine.CalcContext state, FormulaResult argument) {
argument.ResolveToSingleValue(ref state);
FormulaValueKind valueKind = argument.GetKind();
switch (valueKind) {
case FormulaValueKind.Empty:
// An omitted or empty weekend argument falls back to pattern 1, "0000011", which gives 5 working
// days.
if (argument.IsEmpty()) {
argument.SetValue(WeekendMasks[1]);
return (int)WorkdaysPerWeek[1];
}
((CalcValue)argument).SetError(ref state, ValueError.Num);
return 0;
case FormulaValueKind.Text: {
EscapedNameBuffer mask = argument.GetText();
// A string mask must be exactly 7 characters, each '0' or '1'. Any other character yields #VALUE!.
if (mask.GetLength() != 7) {
((CalcValue)argument).SetError(ref state, ValueError.Value);
return 0;
}
int workdays = 0;
for (int i = 0; i < 7; i++) {
if (mask.CharAt(i) == '0') {
workdays++;
}
else {
if (mask.CharAt(i) != '1') {
((CalcValue)argument).SetError(ref state, ValueError.Value);
return 0;
}
}
}
return workdays;
}
case FormulaValueKind.Logical:
((CalcValue)argument).SetError(ref state, ValueError.Num);
return 0;
case FormulaValueKind.Number: {
int code = (int)argument.GetNumber();
if (code > 0 && code < 18 && !string.IsNullOrEmpty(WeekendMasks[code])) {
argument.SetValue(WeekendMasks[code]);
return (int)WorkdaysPerWeek[code];
}
((CalcValue)argument).SetError(ref state, ValueError.Num);
return 0;
}
}
((CalcValue)argument).SetError(ref state, ValueError.Num);
return 0;
}
/// <summary>
/// The index is the weekend code. Each mask holds one character per position from DayIndexMap, and
/// '1' marks a weekend day. Entries must stay aligned with WorkdaysPerWeek.
/// </summary>
private static readonly string[] WeekendMasks = new string[]{
"",
"0000011",
"1000001",
"1100000",
"0110000",
"0011000",
"0001100",
"0000110",
"",
"",
"",
"0000001",
"1000000",
"0100000",
"0010000",
"0001000",
"0000100",
"0000010"
};
/// <summary>
/// This table counts the '0' characters in WeekendMasks at the same index. Both tables must be
/// edited together.
/// </summary>
internal static byte[] WorkdaysPerWeek = new byte[]{
0,
5,
5,
5,
5,
5,
5,
5,
0,
0,
0,
6,
6,
6,
6,
6,
6,
6
};
internal static byte[] DayIndexMap = new byte[]{
0,
6,
0,
1,
2,
3,
4,
5
};
internal static EscapedNameBuffer DefaultWeekend = new EscapedNameBuffer("0000011");
}
internal class WorkdayFunction : FormulaCore.WorkdayBase {
internal WorkdayFunction(CalcEngine owner, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(owner, kind, arguments, parent, option){
}
internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() > 2) {
state.PushSlot();
FormulaResult weekendArgument = state.ActiveSegment;
if (this.dji[2].NeedsArrayCalc()) {
this.dji[2].CalcArray(ref state, weekendArgument);
}
else {
this.dji[2].Calc(ref state, weekendArgument);
}
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
if (this.ChildCount() == 4) {
if (this.dji[3].NeedsArrayCalc()) {
this.dji[3].CalcArray(ref state, result);
}
else {
this.dji[3].Calc(ref state, result);
}
}
}
// When four arguments are given, the holidays argument is evaluated into result itself, which is
// then used as the output.
this.SetResult(ref state, EvaluateDouble(ref state, this.dji[0]), EvaluateDouble(ref state, this.dji[1]), weekend, workdaysPerWeek, (this.ChildCount() == 4) ? result : null, (CalcValue)result);
if (this.ChildCount() > 2) {
state.PopSlot();
}
}
/// <summary>The array form: WORKDAY.INTL spread over an array or range argument, the holidays taken whole (CalcFromStack for each place's items).</summary>
internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
CalcFromItems(ref state, result);
}
internal override bool SupportsOperator(int index) {
return index == 3;
}
internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result) {
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() >= 3) {
FormulaResult weekendArgument = state.SegmentArray[index + 2];
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
}
this.SetResult(ref state, EvaluateDouble(ref state, state.SegmentArray[index]), EvaluateDouble(ref state, state.SegmentArray[index + 1]), weekend, workdaysPerWeek, (this.ChildCount() == 4) ? state.SegmentArray[index + 3] : null, result);
}
internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard result, ref double slot) {
FormulaResult holidays = null;
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() > 2) {
state.PushSlot();
FormulaResult weekendArgument = state.ActiveSegment;
if (this.dji[2].NeedsArrayCalc()) {
this.dji[2].CalcArray(ref state, weekendArgument);
}
else {
this.dji[2].Calc(ref state, weekendArgument);
}
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
if (this.ChildCount() == 4) {
state.PushSlot();
holidays = state.ActiveSegment;
if (this.dji[3].NeedsArrayCalc()) {
this.dji[3].CalcArray(ref state, holidays);
}
else {
this.dji[3].Calc(ref state, holidays);
}
}
}
result.SetNumber(ref state, ref slot, this.AddWorkdays(ref state, EvaluateDouble(ref state, this.dji[0]), EvaluateDouble(ref state, this.dji[1]), weekend, workdaysPerWeek, holidays));
state.PopSlots(this.ChildCount() - 2);
}
internal override double_ EvaluateNumber(ref CalcEngine.CalcContext state) {
FormulaResult holidays = null;
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() > 2) {
state.PushSlot();
FormulaResult weekendArgument = state.ActiveSegment;
if (this.dji[2].NeedsArrayCalc()) {
this.dji[2].CalcArray(ref state, weekendArgument);
}
else {
this.dji[2].Calc(ref state, weekendArgument);
}
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
if (this.ChildCount() == 4) {
state.PushSlot();
holidays = state.ActiveSegment;
if (this.dji[3].NeedsArrayCalc()) {
this.dji[3].CalcArray(ref state, holidays);
}
else {
this.dji[3].Calc(ref state, holidays);
}
}
}
double_ value = this.AddWorkdays(ref state, EvaluateDouble(ref state, this.dji[0]), EvaluateDouble(ref state, this.dji[1]), weekend, workdaysPerWeek, holidays);
state.PopSlots(this.ChildCount() - 2);
return value;
}
private void SetResult(ref CalcEngine.CalcContext state, double_ startDate, double_ days, EscapedNameBuffer weekend, int workdaysPerWeek, FormulaResult holidays, CalcValue result) {
result.SetValue(this.AddWorkdays(ref state, startDate, days, weekend, workdaysPerWeek, holidays));
}
/// <summary>
/// Moves from startDate by days working days, skipping weekend days and any holidays in the sorted
/// list. The result is the serial date that is reached.
/// </summary>
private double_ AddWorkdays(ref CalcEngine.CalcContext state, double_ startDate, double_ days, EscapedNameBuffer weekend, int workdaysPerWeek, FormulaResult holidays) {
bool use1904 = Use1904();
int current = (int)startDate;
int remaining = (int)days;
// A mask of all '1' characters gives zero working days per week, which would otherwise loop
// forever or divide by zero.
if (workdaysPerWeek < 1) {
state.Error = ValueError.Value;
return 0.0;
}
if (!DateTimeUtil.IsInRange(startDate, use1904) || days > 2958465.0 || days < -2958465.0 || state.HasError) {
state.Error = ValueError.Num;
return 0.0;
}
// Zero days returns the truncated start date, even when that date is a weekend day or a holiday.
if (remaining == 0) {
return (double)current;
}
int target = 0;
int holidayEnd = -1;
int holidayIndex = -1;
state.Stats.BeginScope();
Formula2 savedNode = state.Stats.CurrentFunction;
StatsContext.EvalMode savedMode = state.Stats.Mode;
int stackBase = state.Stats.Evaluations();
EscapedNameBuffer savedWeekend = state.Stats.WeekendMask;
bool savedRestricted = state.Stats.HasDateWindow;
// Holidays are collected unrestricted (궼 = false) but filtered against the weekend, and then
// sorted. holidayIndex is set to the first holiday that lies after the start when moving forward,
// or to the last one before the start when moving backward.
if (holidays != null && !holidays.IsEmpty()) {
state.Stats.WeekendMask = weekend;
state.Stats.Mode = StatsContext.EvalMode.鳮;
state.Stats.CurrentFunction = this;
state.Stats.HasDateWindow = false;
holidays.CalcArrayValue(ref state);
if (!state.HasError && state.Stats.Evaluations() > stackBase) {
System.Array.Sort(state.Stats.EvaluationStack(), stackBase, state.Stats.Evaluations() - stackBase);
holidayEnd = state.Stats.Evaluations();
for (int i = stackBase; i < holidayEnd; i++) {
if ((int)state.Stats.EvaluationStack()[i] >= current) {
if (remaining < 0) {
holidayIndex = i - 1;
break;
}
holidayIndex = i;
if ((int)state.Stats.EvaluationStack()[i] != current) {
break;
}
holidayIndex++;
break;
}
else {
if (remaining < 0) {
holidayIndex++;
}
}
}
if (holidayIndex == -1) {
holidayEnd = -1;
}
}
}
int dayOfWeek;
DateTimeUtil date = default(DateTimeUtil);
date.SetValue((double)current, use1904);
dayOfWeek = date.Weekday;
if (remaining > 0) {
// Whole weeks are skipped arithmetically. When the count divides evenly, one week is kept for the
// loop so that the final working day is found day by day. For example, 10 days at 5 per week gives
// weeks=1 and left=5.
int weeks = remaining / workdaysPerWeek;
int left = remaining - weeks * workdaysPerWeek;
if (left == 0) {
weeks--;
left += workdaysPerWeek;
}
current++;
int previous = dayOfWeek;
dayOfWeek = previous + 1;
if (dayOfWeek >= 8) {
dayOfWeek = 1;
}
target = current + weeks * 7;
// Each holiday inside the skipped span adds one more working day that still has to be walked.
while (holidayIndex < holidayEnd && (int)state.Stats.EvaluationStack()[holidayIndex] <= target) {
holidayIndex++;
left++;
}
if (target <= 2958465) {
while (left > 0) {
// The value 48 is the character '0', meaning a working day in the mask.
if (weekend.CharAt((int)WorkdayBase.DayIndexMap[dayOfWeek]) == 48) {
if (holidayIndex < holidayEnd && (int)state.Stats.EvaluationStack()[holidayIndex] <= target) {
holidayIndex++;
}else {
previous = left;
left = previous - 1;
if (previous <= 1) {
break;
}
}
}
int nextDay = dayOfWeek;
dayOfWeek = nextDay + 1;
if (dayOfWeek >= 8) {
dayOfWeek = 1;
}
target++;
}
}
}else {
remaining = -remaining;
int weeks = remaining / workdaysPerWeek;
int left = remaining - weeks * workdaysPerWeek;
if (left == 0) {
weeks--;
left += workdaysPerWeek;
}
current--;
int previous = dayOfWeek;
dayOfWeek = previous - 1;
if (dayOfWeek <= 0) {
dayOfWeek = 7;
}
// This mirrors the forward case: the week skip goes backward, and the holiday index walks down
// from holidayIndex.
target = current - weeks * 7;
if (holidayIndex > -1) {
while (holidayIndex >= stackBase && (int)state.Stats.EvaluationStack()[holidayIndex] > target) {
holidayIndex--;
left++;
}
}
if (target >= 0) {
while (left > 0) {
if (weekend.CharAt((int)WorkdayBase.DayIndexMap[dayOfWeek]) == 48) {
if (holidayIndex >= 0 && (int)state.Stats.EvaluationStack()[holidayIndex] >= target) {
holidayIndex--;
}else {
previous = left;
left = previous - 1;
if (previous <= 1) {
break;
}
}
}
int nextDay = dayOfWeek;
dayOfWeek = nextDay - 1;
if (dayOfWeek <= 0) {
dayOfWeek = 7;
}
target--;
}
}
}
// The context is restored before the range check, so that the error path leaves the stack and the
// flags intact.
state.Stats.HasDateWindow = savedRestricted;
state.Stats.WeekendMask = savedWeekend;
state.Stats.SetEvaluations(stackBase);
state.Stats.Mode = savedMode;
state.Stats.CurrentFunction = savedNode;
state.Stats.EndScope();
if (DateTimeUtil.IsValidSerial(target, use1904)) {
return target;
}
state.Error = ValueError.Num;
return 0.0;
}
}
internal class NetworkDaysFunction : FormulaCore.WorkdayBase {
internal NetworkDaysFunction(CalcEngine owner, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent, bool option) : base(owner, kind, arguments, parent, option){
}
internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() > 2) {
state.PushSlot();
FormulaResult weekendArgument = state.ActiveSegment;
if (this.dji[2].NeedsArrayCalc()) {
this.dji[2].CalcArray(ref state, weekendArgument);
}
else {
this.dji[2].Calc(ref state, weekendArgument);
}
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
if (this.ChildCount() == 4) {
if (this.dji[3].NeedsArrayCalc()) {
this.dji[3].CalcArray(ref state, result);
}
else {
this.dji[3].Calc(ref state, result);
}
}
}
this.SetResult(ref state, EvaluateDouble(ref state, this.dji[0]), EvaluateDouble(ref state, this.dji[1]), weekend, workdaysPerWeek, (this.ChildCount() == 4) ? result : null, (CalcValue)result);
if (this.ChildCount() > 2) {
state.PopSlot();
}
}
/// <summary>The array form: NETWORKDAYS.INTL spread over an array or range argument, the holidays taken whole (CalcFromStack for each place's items).</summary>
internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
CalcFromItems(ref state, result);
}
internal override bool SupportsOperator(int index) {
return index == 3;
}
internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result) {
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() >= 3) {
FormulaResult weekendArgument = state.SegmentArray[index + 2];
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
}
this.SetResult(ref state, EvaluateDouble(ref state, state.SegmentArray[index]), EvaluateDouble(ref state, state.SegmentArray[index + 1]), weekend, workdaysPerWeek, (this.ChildCount() == 4) ? state.SegmentArray[index + 3] : null, result);
}
internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard result, ref double slot) {
FormulaResult holidays = null;
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() > 2) {
state.PushSlot();
FormulaResult weekendArgument = state.ActiveSegment;
if (this.dji[2].NeedsArrayCalc()) {
this.dji[2].CalcArray(ref state, weekendArgument);
}
else {
this.dji[2].Calc(ref state, weekendArgument);
}
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
if (this.ChildCount() == 4) {
state.PushSlot();
holidays = state.ActiveSegment;
if (this.dji[3].NeedsArrayCalc()) {
this.dji[3].CalcArray(ref state, holidays);
}
else {
this.dji[3].Calc(ref state, holidays);
}
}
}
result.SetNumber(ref state, ref slot, this.CountWorkdays(ref state, EvaluateDouble(ref state, this.dji[0]), EvaluateDouble(ref state, this.dji[1]), weekend, workdaysPerWeek, holidays));
state.PopSlots(this.ChildCount() - 2);
}
internal override double_ EvaluateNumber(ref CalcEngine.CalcContext state) {
FormulaResult holidays = null;
int workdaysPerWeek = 5;
EscapedNameBuffer weekend = WorkdayBase.DefaultWeekend;
if (this.ChildCount() > 2) {
state.PushSlot();
FormulaResult weekendArgument = state.ActiveSegment;
if (this.dji[2].NeedsArrayCalc()) {
this.dji[2].CalcArray(ref state, weekendArgument);
}
else {
this.dji[2].Calc(ref state, weekendArgument);
}
workdaysPerWeek = this.ReadWeekend(ref state, weekendArgument);
if (state.IsSuccess()) {
weekend = weekendArgument.GetText();
}
if (this.ChildCount() == 4) {
state.PushSlot();
holidays = state.ActiveSegment;
if (this.dji[3].NeedsArrayCalc()) {
this.dji[3].CalcArray(ref state, holidays);
}
else {
this.dji[3].Calc(ref state, holidays);
}
}
}
double_ value = this.CountWorkdays(ref state, EvaluateDouble(ref state, this.dji[0]), EvaluateDouble(ref state, this.dji[1]), weekend, workdaysPerWeek, holidays);
state.PopSlots(this.ChildCount() - 2);
return value;
}
private void SetResult(ref CalcEngine.CalcContext state, double_ startDate, double_ endDate, EscapedNameBuffer weekend, int workdaysPerWeek, FormulaResult holidays, CalcValue result) {
result.SetValue(this.CountWorkdays(ref state, startDate, endDate, weekend, workdaysPerWeek, holidays));
}
/// <summary>
/// Counts working days from startDate to endDate, including both ends. Reversed dates give a
/// negative count of the same magnitude.
/// </summary>
private double_ CountWorkdays(ref CalcEngine.CalcContext state, double_ startDate, double_ endDate, EscapedNameBuffer weekend, int workdaysPerWeek, FormulaResult holidays) {
bool use1904 = Use1904();
int startSerial = (int)startDate;
int endSerial = (int)endDate;
if (!DateTimeUtil.IsInRange(startDate, use1904) || !DateTimeUtil.IsInRange(endDate, use1904) || state.HasError) {
state.Error = ValueError.Num;
return 0.0;
}
int reversed = 0;
if (endSerial < startSerial) {
int swap = endSerial;
endSerial = startSerial;
startSerial = swap;
reversed = 1;
}
DateTimeUtil date = default(DateTimeUtil);
date.SetValue((double)startSerial, use1904);
// Each full week contributes workdaysPerWeek. The start day and the remaining tail days are then
// tested one at a time. For example, Monday to the next Monday gives 5 + 1 = 6 under the default
// mask.
int weeks = (endSerial - startSerial) / 7;
int count = weeks * workdaysPerWeek;
if (weekend.CharAt((int)WorkdayBase.DayIndexMap[date.Weekday]) == 48) {
count++;
}
int current = startSerial + weeks * 7;
while (endSerial > current) {
current++;
date.SetValue((double)current, use1904);
if (weekend.CharAt((int)WorkdayBase.DayIndexMap[date.Weekday]) == 48) {
count++;
}
}
if (holidays != null && !holidays.IsEmpty()) {
state.Stats.BeginScope();
Formula2 savedNode = state.Stats.CurrentFunction;
StatsContext.EvalMode savedMode = state.Stats.Mode;
int stackBase = state.Stats.Evaluations();
int savedStart = state.Stats.WindowStart;
int savedEnd = state.Stats.WindowEnd;
EscapedNameBuffer savedWeekend = state.Stats.WeekendMask;
bool savedRestricted = state.Stats.HasDateWindow;
// Holidays are restricted to the start..end range and to weekdays, so only holidays that were
// counted get removed.
state.Stats.WindowStart = startSerial;
state.Stats.WindowEnd = endSerial;
state.Stats.HasDateWindow = true;
state.Stats.WeekendMask = weekend;
state.Stats.Mode = StatsContext.EvalMode.鳮;
state.Stats.CurrentFunction = this;
holidays.CalcArrayValue(ref state);
if (!state.HasError && state.Stats.Evaluations() > stackBase) {
System.Array.Sort(state.Stats.EvaluationStack(), stackBase, state.Stats.Evaluations() - stackBase);
int holidayEnd = state.Stats.Evaluations();
int distinctHolidays = 0;
// After sorting, duplicate holiday serials are subtracted only once.
for (int i = stackBase; i < holidayEnd; i++) {
if (i == stackBase || state.Stats.EvaluationStack()[i] != state.Stats.EvaluationStack()[i - 1]) {
distinctHolidays++;
}
}
count -= distinctHolidays;
}
state.Stats.WindowStart = savedStart;
state.Stats.WindowEnd = savedEnd;
state.Stats.HasDateWindow = savedRestricted;
state.Stats.WeekendMask = savedWeekend;
state.Stats.SetEvaluations(stackBase);
state.Stats.Mode = savedMode;
state.Stats.CurrentFunction = savedNode;
state.Stats.EndScope();
}
if (reversed != 0) {
count = -count;
}
return (double)count;
}
}
internal class FloorPreciseFunction : CustomFunctionCall {
internal FloorPreciseFunction(CalcEngine owner, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent) : base(owner, kind, arguments, parent){
}
internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
}
internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result) {
result.SetValue(this.RoundDown(ref state, EvaluateDouble(ref state, state.SegmentArray[index]), (this.ChildCount() == 2) ? EvaluateDouble(ref state, state.SegmentArray[index + 1], 0.0) : 1.0));
}
/// <summary>The array form: FLOOR.PRECISE spread over an array or range argument (CalcFromStack for each place's items).</summary>
internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
CalcFromItems(ref state, result);
}
internal override bool SupportsOperator(int index) {
return false;
}
internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard result, ref double slot) {
result.SetNumber(ref state, ref slot, this.RoundDown(ref state, EvaluateDouble(ref state, this.dji[0]), (this.ChildCount() == 2) ? EvaluateDouble(ref state, this.dji[1], 1.0) : 1.0));
}
internal override double_ EvaluateNumber(ref CalcEngine.CalcContext state) {
return this.RoundDown(ref state, EvaluateDouble(ref state, this.dji[0]), (this.ChildCount() == 2) ? EvaluateDouble(ref state, this.dji[1], 1.0) : 1.0);
}
/// <summary>
/// Rounds number toward a multiple of |significance|. A result whose magnitude is outside the
/// normal double range, or that is zero, returns 0.
/// </summary>
private double_ RoundDown(ref CalcEngine.CalcContext state, double_ number, double_ significance) {
if (!state.HasError) {
significance = System.Math.Abs(significance);
double rounded = System.Math.Floor(number / significance);
if (rounded != 0.0) {
rounded *= significance;
double magnitude = System.Math.Abs(rounded);
// This rejects infinities, which come from a zero significance, as well as subnormal products.
if (magnitude <= 1.7976931348623157E+308 && magnitude >= 2.2250738585072014E-308) {
return rounded;
}
}
return 0.0;
}
return 0.0;
}
}
internal partial class CeilingPreciseFunction : CustomFunctionCall {
internal CeilingPreciseFunction(CalcEngine owner, FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, Formula2 parent) : base(owner, kind, arguments, parent){
}
internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
((CalcValue)result).SetValue(this.EvaluateNumber(ref state));
}
/// <summary>The array form: CEILING.PRECISE spread over an array or range argument (CalcFromStack for each place's items).</summary>
internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
CalcFromItems(ref state, result);
}
internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result) {
if (!state.HasError) {
result.SetValue(this.RoundToMultiple(ref state, EvaluateDouble(ref state, state.SegmentArray[index]), (this.ChildCount() == 2) ? EvaluateDouble(ref state, state.SegmentArray[index + 1], 0.0) : 1.0));
}
}
internal override void CalcCell(ref CalcEngine.CalcContext state, ref Worksheet.ArrayGuard result, ref double slot) {
result.SetNumber(ref state, ref slot, this.RoundToMultiple(ref state, EvaluateDouble(ref state, this.dji[0]), (this.ChildCount() == 2) ? EvaluateDouble(ref state, this.dji[1], 1.0) : 1.0));
}
internal override double_ EvaluateNumber(ref CalcEngine.CalcContext state) {
return this.RoundToMultiple(ref state, EvaluateDouble(ref state, this.dji[0]), (this.ChildCount() == 2) ? EvaluateDouble(ref state, this.dji[1], 1.0) : 1.0);
}
/// <summary>
/// Rounds number up to a multiple of |significance|. A result whose
/// magnitude is outside the normal double range, or that is zero, returns 0.
/// </summary>
private double RoundToMultiple(ref CalcEngine.CalcContext state, double number, double significance) {
if (!state.HasError) {
significance = System.Math.Abs(significance);
// Snaps number to a multiple of the absolute significance, so a negative significance rounds the
// same as a positive one.
double rounded = System.Math.Ceiling(number / significance);
// A zero quotient gives 0 directly; the next check would reject it anyway, since zero lies below
// the smallest normal double.
if (rounded != 0.0) {
rounded *= significance;
double magnitude = System.Math.Abs(rounded);
// Keeps only results whose magnitude is a normal finite double. Overflow to infinity and
// subnormal results both fall through and yield 0.
if (magnitude <= 1.7976931348623157E+308 && magnitude >= 2.2250738585072014E-308) {
return rounded;
}
}
}
return 0.0;
}
}
}
