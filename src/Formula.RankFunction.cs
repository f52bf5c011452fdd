using System;
using SpreadsheetGear;
using double_ = System.Double;

internal partial class FormulaCore {
internal sealed partial class RankFunction : FormulaCore.VariableArgumentFunction {
/// <summary>The rank variant as its CalcEngine.ATFuncNum: RANK.AVG averages the ranks of tied values; RANK and RANK.EQ give ties the first rank.</summary>
private readonly int rankMode;
internal RankFunction(FormulaTokens.FormulaTokenCode kind, Formula2[] arguments, int mode) : base(kind, (NodeFlags)16512, arguments, 216){
this.rankMode = mode;
}
// The collecting half of the class (Formula.RankAndTestFunctions.cs, MatchFunction : FunctionBase).
internal override void PostProcess(ref CalcEngine.CalcContext state, double_ value) {
state.Stats.NextStatistical(value);
}
internal override void PostProcess(ref CalcEngine.CalcContext state) {
state.Stats.NextStatistical();
}
internal override void CalcArray(ref CalcEngine.CalcContext state, FormulaResult result) {
if (this.HasArrayArguments() || state.InJumpMode()) {
bool savedFlag = state.IsJumping();
int stackBase = state.SegmentIndex;
state.PushSlot();
FormulaResult lookupValue = state.ActiveSegment;
Formula2 argument = this.dji[0];
if (argument.NeedsArrayCalc()) {
argument.CalcArray(ref state, lookupValue);
}
else {
argument.Calc(ref state, lookupValue);
}
if (state.HasError) {
state.PopSlot();
result.SetValue(state.Error);
state.RestoreIsJumping(savedFlag);
}else {
bool isArray = IsArrayResult(ref state, argument, lookupValue);
state.PushSlot();
FormulaResult values = state.ActiveSegment;
this.dji[1].Calc(ref state, values);
FormulaResult order = null;
if (this.ChildCount() == 3) {
state.PushSlot();
order = state.ActiveSegment;
argument = this.dji[2];
if (argument.NeedsArrayCalc()) {
argument.CalcArray(ref state, order);
}
else {
argument.Calc(ref state, order);
}
if (IsArrayResult(ref state, argument, order)) {
isArray = true;
}
}
if (state.IsSuccess()) {
if (isArray) {
this.UpdateJumpOperators(ref state, stackBase + 1, false);
result.SetOperator(ref state, state.SegmentArray[stackBase + 1], false);
}
else {
this.Calc(ref state, result);
}
}
else {
result.SetValue(state.Error);
}
state.PopSlots(state.SegmentIndex - stackBase);
state.RestoreIsJumping(savedFlag);
}
}
else {
this.Calc(ref state, result);
}
}
internal override void CalcFromStack(ref CalcEngine.CalcContext state, int index, CalcValue result) {
this.FindPosition(ref state, result, state.SegmentArray[index], state.SegmentArray[index + 1], ((this.ChildCount() == 3) ? state.SegmentArray[index + 2] : null));
}
internal override void OnJump(ref CalcEngine.CalcContext state) {
if (this.IsJumpAble(ref state, true)) {
this.FindPosition(ref state, (CalcValue)state.ActiveSegment, state.ActiveSegment, state.SegmentArray[state.SegmentIndex + 1], ((this.ChildCount() == 3) ? state.SegmentArray[state.SegmentIndex + 2] : null));
}
}
internal override bool SupportsOperator(int index) {
return index == 1;
}
internal override void Calc(ref CalcEngine.CalcContext state, FormulaResult result) {
this.dji[0].Calc(ref state, result);
state.PushSlot();
FormulaResult values = state.ActiveSegment;
this.dji[1].Calc(ref state, values);
FormulaResult order = null;
if (this.ChildCount() == 3) {
state.PushSlot();
order = state.ActiveSegment;
this.dji[2].Calc(ref state, order);
}
this.FindPosition(ref state, (CalcValue)result, result, values, order);
state.PopSlots(this.ChildCount() - 1);
}
/// <summary>
/// Computes the 1-based position of lookupValue within values after the collected numbers are
/// sorted in place on the Stats stack. A null or zero order counts from the largest value down; a
/// non-zero order counts from the smallest value up.
/// </summary>
private void FindPosition(ref CalcEngine.CalcContext state, CalcValue result, FormulaResult lookupValue, FormulaResult values, FormulaResult order) {
if (state.HasError) {
result.SetValue(state.Error);
}
else {
Formula2 savedNode = state.Stats.CurrentFunction;
StatsContext.EvalMode savedMode = state.Stats.Mode;
int start = state.Stats.Evaluations();
double_ target = lookupValue.ToNumber(ref state);
// Evaluation is switched to a collecting mode with this node as the owner so that values pushes
// its numbers onto the Stats stack. The saved mode and node are restored below, on both the found
// and the not-found paths.
state.Stats.Mode = StatsContext.EvalMode.鳮;
state.Stats.CurrentFunction = this;
values.CalcArrayValue(ref state);
int count = state.Stats.Evaluations() - start;
System.Array.Sort(state.Stats.EvaluationStack(), start, count);
bool ascending = order != null && order.ToNumber(ref state) != 0;
if (state.IsSuccess()) {
// The slice from start up to ddp()-1 is treated as sorted ascending and binary-searched for an
// exact match. A target that is missing from that slice yields #N/A.
double_[] sorted = state.Stats.EvaluationStack();
int low = start;
int high = state.Stats.Evaluations() - 1;
int mid = (low + high) / 2;
for (;;) {
if (low > high) {
result.SetError(ref state, ValueError.NA);
break;
}
if (target > sorted[mid]) {
low = mid + 1;
}else if (target < sorted[mid]){
high = mid - 1;
}else {
if (ascending) {
// When duplicates exist, the search keeps narrowing toward the leftmost equal entry so that
// ascending ranks report the first tie.
if (mid > low && target == sorted[mid - 1]) {
high = mid - 1;
}else {
// In RANK.AVG, ties are averaged: the run of equal values from mid to last gives rank
// ((mid+last)/2 - start + 1). For example, with start=0 and ties at indices 2..4, the rank is 4.
if (this.rankMode == (int)CalcEngine.ATFuncNum.RANK_AVG) {
int last = mid;
while (last < count - 1 &&
sorted[last + 1] == sorted[mid]) {
last++;
}
result.SetValue((mid + last) / 2d - start + 1d);
}else {
result.SetValue((double_)(mid - start + 1));
}
break;
}
}else if (mid < high && target == sorted[mid + 1]) {
low = mid + 1;
}else {
if (this.rankMode == (int)CalcEngine.ATFuncNum.RANK_AVG) {
int first = mid;
while (first > 0 &&
sorted[first - 1] == sorted[mid]) {
first--;
}
// This averages the descending rank across the tie run. For example, with ddp()=10 and ties at
// 5..7, the rank is 10 - (7+5)/2 = 4.
result.SetValue(state.Stats.Evaluations() - (mid + first) / 2d);
}else {
result.SetValue((double_)(state.Stats.Evaluations() - mid));
}
break;
}
}
mid = (low + high) / 2;
}
}
// This drops the collected numbers and restores the prior evaluation context, so nested
// evaluations see the stack exactly as it was.
state.Stats.SetEvaluations(start);
state.Stats.Mode = savedMode;
state.Stats.CurrentFunction = savedNode;
state.Stats.EndScope();
}
}
}
}
