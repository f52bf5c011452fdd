/*
 * Keeps change bookkeeping for spreadsheet events. ChangeFlagSet holds four separate bit fields
 * (state, option, refresh reason and mode). Each field changes only through the Set and Clear
 * overloads and is read through single-bit and any-bit tests. WorkbookState pairs a handled flag
 * with a workbook. SheetContext carries the SpreadsheetGear objects and change kinds for one
 * reported command. Its classifiers read command together with kindD and kindF, so those values
 * need to be set before IsSimpleCommand or IsEditingCommand is asked.
 */
using System.Diagnostics;

/// <summary>
/// All four fields start at zero, so every test returns false until a Set call. The overload of Set
/// or Clear is chosen by the enum type of the argument. For example, Set(StateFlags.삾) makes
/// IsStateB and IsStateBOrOptionL true and leaves the mode, option and refresh fields untouched.
/// </summary>
internal class ChangeFlagSet
{
  private StateFlags stateFlags;

  private OptionFlags optionFlags;

  private RefreshReason refreshReasons;

  private ModeFlags modeFlags;

  /// <summary>
  /// Each Is tester checks one bit and ignores the others. IsStateA is still true when 쀉 is
  /// combined with 삾 or 셳.
  /// </summary>
  internal bool IsStateA()
  {
    return (this.stateFlags & StateFlags.쀉) != 0;
  }

  internal bool IsStateB()
  {
    return (this.stateFlags & StateFlags.삾) != 0;
  }

  internal bool IsStateC()
  {
    return (this.stateFlags & StateFlags.셳) != 0;
  }

  internal bool IsModeA()
  {
    return (this.modeFlags & ModeFlags.쀉) != 0;
  }

  internal bool IsModeB()
  {
    return (this.modeFlags & ModeFlags.삾) != 0;
  }

  /// <summary>
  /// The letter order of the option testers does not follow the order of the flag names they test.
  /// IsOptionA reads Value16, while IsOptionL reads Value2, so look up the tested member rather
  /// than assuming a sequence.
  /// </summary>
  internal bool IsOptionA()
  {
    return (this.optionFlags & OptionFlags.Value16) != 0;
  }

  internal bool IsOptionB()
  {
    return (this.optionFlags & OptionFlags.Value128) != 0;
  }

  internal bool IsOptionC()
  {
    return (this.optionFlags & OptionFlags.Value256) != 0;
  }

  internal bool IsOptionD()
  {
    return (this.optionFlags & OptionFlags.Value4096) != 0;
  }

  internal bool IsOptionE()
  {
    return (this.optionFlags & OptionFlags.Value512) != 0;
  }

  internal bool IsOptionF()
  {
    return (this.optionFlags & OptionFlags.Value1024) != 0;
  }

  internal bool IsOptionG()
  {
    return (this.optionFlags & OptionFlags.Value2048) != 0;
  }

  internal bool IsOptionH()
  {
    return (this.optionFlags & OptionFlags.Value4) != 0;
  }

  internal bool IsOptionI()
  {
    return (this.optionFlags & OptionFlags.Value32) != 0;
  }

  internal bool IsOptionJ()
  {
    return (this.optionFlags & OptionFlags.Value8) != 0;
  }

  internal bool IsOptionK()
  {
    return (this.optionFlags & OptionFlags.Value64) != 0;
  }

  internal bool IsOptionL()
  {
    return (this.optionFlags & OptionFlags.Value2) != 0;
  }

  internal bool IsRefreshA()
  {
    return (this.refreshReasons & RefreshReason.쀉) != 0;
  }

  internal bool IsRefreshB()
  {
    return (this.refreshReasons & RefreshReason.삾) != 0;
  }

  /// <summary>
  /// This is true when either the state bit 삾 or the option flag tested by IsOptionL is set, so
  /// either path alone is enough.
  /// </summary>
  internal bool IsStateBOrOptionL()
  {
    return this.IsStateB() || this.IsOptionL();
  }

  /// <summary>
  /// The Has tests are true for any nonzero field, including bits that have no tester. For example,
  /// setting only StateFlags.뽔 (1) makes HasStateFlags true while IsStateA, IsStateB and IsStateC
  /// all stay false.
  /// </summary>
  internal bool HasModeFlags()
  {
    return this.modeFlags != 0;
  }

  internal bool HasOptionFlags()
  {
    return this.optionFlags != 0;
  }

  internal bool HasRefreshReasons()
  {
    return this.refreshReasons != 0;
  }

  internal bool HasStateFlags()
  {
    return this.stateFlags != 0;
  }

  /// <summary>
  /// This returns the whole option field as one enum value, which is a copy, so changing it does
  /// not affect this instance.
  /// </summary>
  internal OptionFlags GetOptionFlags()
  {
    return this.optionFlags;
  }

  /// <summary>
  /// Calls to these methods are dropped from builds that do not define the DEBUG symbol. Where they
  /// are kept, they do nothing because their bodies are empty.
  /// </summary>
  [Conditional("DEBUG")]
  internal void DebugCheckA()
  {
  }

  [Conditional("DEBUG")]
  internal void DebugCheckB()
  {
  }

  [Conditional("DEBUG")]
  internal void DebugCheckC()
  {
  }

  [Conditional("DEBUG")]
  internal void DebugCheckD()
  {
  }

  /// <summary>
  /// Clear masks out only the given bits. If modeFlags is 쀉|삾 (6), Clear(ModeFlags.쀉) leaves 4.
  /// Clearing a bit that is already clear changes nothing, and a combined argument clears every bit
  /// in it.
  /// </summary>
  internal void Clear(ModeFlags flags)
  {
    this.modeFlags &= ~flags;
  }

  internal void Clear(OptionFlags flags)
  {
    this.optionFlags &= ~flags;
  }

  internal void Clear(RefreshReason flags)
  {
    this.refreshReasons &= ~flags;
  }

  internal void Clear(StateFlags flags)
  {
    this.stateFlags &= ~flags;
  }

  /// <summary>
  /// Set ORs bits in, so setting a bit that is already set has no effect, and the bits already
  /// present are kept.
  /// </summary>
  internal void Set(ModeFlags flags)
  {
    this.modeFlags |= flags;
  }

  internal void Set(OptionFlags flags)
  {
    this.optionFlags |= flags;
  }

  internal void Set(RefreshReason flags)
  {
    this.refreshReasons |= flags;
  }

  internal void Set(StateFlags flags)
  {
    this.stateFlags |= flags;
  }
}

/// <summary>
/// The state bits of ChangeFlagSet (hidden names in declaration order, one bit each).
/// </summary>
[System.Flags]
internal enum StateFlags
{
  /// <summary>
  /// The values are distinct powers of two, so any mix has a unique total. For example, 쀉|셳 is 10,
  /// and each tester can isolate its bit with a single AND.
  /// </summary>
  뽔 = 1,
  쀉 = 2,
  삾 = 4,
  셳 = 8
}

/// <summary>
/// The mode bits of ChangeFlagSet.
/// </summary>
[System.Flags]
internal enum ModeFlags
{
  뽔 = 1,
  쀉 = 2,
  삾 = 4
}

/// <summary>
/// The refresh bits of ChangeFlagSet.
/// </summary>
[System.Flags]
internal enum RefreshReason
{
  뽔 = 1,
  쀉 = 2,
  삾 = 4
}

/// <summary>
/// The command a SheetContext reports (values in hidden-name order).
/// </summary>
internal enum CommandId
{
  /// <summary>
  /// The values are explicit and not contiguous. The default value 0 matches no member.
  /// </summary>
  셳 = 3,
  숨 = 4,
  왦 = 10,
  윛 = 11,
  짯 = 13,
  쭙 = 15,
  쳃 = 16,
  톶 = 22,
  팠 = 24
}

/// <summary>
/// handled starts false and workbook starts null until the setters are called. The getters return
/// exactly what was last stored.
/// </summary>
internal class WorkbookState
{
  private bool handled;

  private SpreadsheetGear.IWorkbook workbook;

  internal bool GetHandled()
  {
    return this.handled;
  }

  internal void SetHandled(bool value)
  {
    this.handled = value;
  }

  internal SpreadsheetGear.IWorkbook GetWorkbook()
  {
    return this.workbook;
  }

  internal void SetWorkbook(SpreadsheetGear.IWorkbook value)
  {
    this.workbook = value;
  }
}

internal class SheetContext
{
  private 팠 item;

  private SpreadsheetGear.IWorkbookSet workbookSet;

  private SpreadsheetGear.IWorkbook workbook;

  private SpreadsheetGear.ISheet sheet;

  private SpreadsheetGear.IRange range;

  private SpreadsheetGear.IWorkbookWindowInfo workbookWindowInfo;

  private SpreadsheetGear.IWorksheetWindowInfo worksheetWindowInfo;

  private SpreadsheetGear.Charts.IChart chart;

  private IShapeList kindA;

  private Comment kindB;

  /// <summary>
  /// A new SheetContext has command 0, which is no CommandId member. IsSimpleCommand reports that
  /// as not simple, and IsEditingCommand reports it as editing.
  /// </summary>
  private CommandId command;

  private WorkbookSetChange kindC;

  private WorkbookChangeKind kindD;

  private 鋎 kindE;

  private WindowChangeKind kindF;

  private SheetChangeKind kindG;

  private RangeChangeKind kindH;

  private ShapeChange kindI;

  private ChartChangeKind kindJ;

  private CalculationEndReason kindK;

  /// <summary>
  /// This flag separates AssignItem from SetItem. SetItem stores item without setting the flag, so
  /// GetAssignedItem still returns null afterwards, while GetItem returns the stored item either
  /// way.
  /// </summary>
  private bool itemAssigned;

  private GridRect gridRect;

  /// <summary>
  /// Command 윛 always counts as simple; command 왦 counts only when kindD is WorkbookChangeKind.뽔. Every simple
  /// command is also reported as non-editing by IsEditingCommand.
  /// </summary>
  internal bool IsSimpleCommand()
  {
    return this.command == CommandId.윛 || (this.command == CommandId.왦 && this.kindD == WorkbookChangeKind.뽔);
  }

  internal bool IsEditingCommand()
  {
    // Any command not listed here, plus 짯 or 왦 when their extra condition fails, reaches the final
    // return true. For example, 짯 with any kindF other than Display is reported as editing.
    switch (this.GetCommand())
    {
      case CommandId.셳:
      case CommandId.숨:
      case CommandId.윛:
      case CommandId.쭙:
      case CommandId.쳃:
      case CommandId.톶:
      case CommandId.팠: return false;
      // Command 짯 is non-editing only when kindF is WindowChangeKind.Display; with any other kindF it counts as
      // editing.
      case CommandId.짯: {
        if (this.GetKindF() == WindowChangeKind.Display)
        {
          return false;
        }

        // The break leaves the switch so the method falls through to the editing result.
        break;
      }

      // Command 왦 is non-editing only when kindD is WorkbookChangeKind.뽔, matching the condition in
      // IsSimpleCommand.
      case CommandId.왦: {
        if (this.GetKindD() == WorkbookChangeKind.뽔)
        {
          return false;
        }

        break;
      }
    }

    return true;
  }

  internal CommandId GetCommand()
  {
    return this.command;
  }

  internal void SetCommand(CommandId value)
  {
    this.command = value;
  }

  internal CalculationEndReason GetKindK()
  {
    return this.kindK;
  }

  internal void SetKindK(CalculationEndReason value)
  {
    this.kindK = value;
  }

  internal SpreadsheetGear.Charts.IChart GetChart()
  {
    return this.chart;
  }

  internal void SetChart(SpreadsheetGear.Charts.IChart value)
  {
    this.chart = value;
  }

  internal ChartChangeKind GetKindJ()
  {
    return this.kindJ;
  }

  internal void SetKindJ(ChartChangeKind value)
  {
    this.kindJ = value;
  }

  internal GridRect GetGridRect()
  {
    return this.gridRect;
  }

  internal void SetGridRect(GridRect value)
  {
    this.gridRect = value;
  }

  internal SpreadsheetGear.IRange GetRange()
  {
    return this.range;
  }

  internal void SetRange(SpreadsheetGear.IRange value)
  {
    this.range = value;
  }

  internal RangeChangeKind GetKindH()
  {
    return this.kindH;
  }

  internal void SetKindH(RangeChangeKind value)
  {
    this.kindH = value;
  }

  internal Comment GetKindB()
  {
    return this.kindB;
  }

  internal void SetKindB(Comment value)
  {
    this.kindB = value;
  }

  internal IShapeList GetKindA()
  {
    return this.kindA;
  }

  internal void SetKindA(IShapeList value)
  {
    this.kindA = value;
  }

  internal ShapeChange GetKindI()
  {
    return this.kindI;
  }

  internal void SetKindI(ShapeChange value)
  {
    this.kindI = value;
  }

  internal SpreadsheetGear.ISheet GetSheet()
  {
    return this.sheet;
  }

  internal void SetSheet(SpreadsheetGear.ISheet value)
  {
    this.sheet = value;
  }

  internal SheetChangeKind GetKindG()
  {
    return this.kindG;
  }

  internal void SetKindG(SheetChangeKind value)
  {
    this.kindG = value;
  }

  /// <summary>
  /// The as cast yields null when sheet is null and also when the stored sheet does not implement
  /// IWorksheet, so callers should check the result.
  /// </summary>
  internal SpreadsheetGear.IWorksheet GetWorksheet()
  {
    return this.sheet as SpreadsheetGear.IWorksheet;
  }

  internal SpreadsheetGear.IWorksheetWindowInfo GetWorksheetWindowInfo()
  {
    return this.worksheetWindowInfo;
  }

  internal void SetWorksheetWindowInfo(SpreadsheetGear.IWorksheetWindowInfo value)
  {
    this.worksheetWindowInfo = value;
  }

  internal WindowChangeKind GetKindF()
  {
    return this.kindF;
  }

  internal void SetKindF(WindowChangeKind value)
  {
    this.kindF = value;
  }

  internal SpreadsheetGear.IWorkbook GetWorkbook()
  {
    return this.workbook;
  }

  internal void SetWorkbook(SpreadsheetGear.IWorkbook value)
  {
    this.workbook = value;
  }

  internal WorkbookChangeKind GetKindD()
  {
    return this.kindD;
  }

  internal void SetKindD(WorkbookChangeKind value)
  {
    this.kindD = value;
  }

  internal SpreadsheetGear.IWorkbookWindowInfo GetWorkbookWindowInfo()
  {
    return this.workbookWindowInfo;
  }

  internal void SetWorkbookWindowInfo(SpreadsheetGear.IWorkbookWindowInfo value)
  {
    this.workbookWindowInfo = value;
  }

  internal 鋎 GetKindE()
  {
    return this.kindE;
  }

  internal void SetKindE(鋎 value)
  {
    this.kindE = value;
  }

  internal SpreadsheetGear.IWorkbookSet GetWorkbookSet()
  {
    return this.workbookSet;
  }

  internal void SetWorkbookSet(SpreadsheetGear.IWorkbookSet value)
  {
    this.workbookSet = value;
  }

  internal WorkbookSetChange GetKindC()
  {
    return this.kindC;
  }

  internal void SetKindC(WorkbookSetChange value)
  {
    this.kindC = value;
  }

  internal 팠 GetItem()
  {
    return this.item;
  }

  internal void SetItem(팠 value)
  {
    this.item = value;
  }

  /// <summary>
  /// Only MinRow and MaxRow are written. Any other members of gridRect keep their previous values.
  /// </summary>
  internal void SetGridStart(int minRow, int maxRow)
  {
    this.gridRect.MinRow = minRow;
    this.gridRect.MaxRow = maxRow;
  }

  /// <summary>
  /// This returns null whenever AssignItem has not been called, even if SetItem stored a non-null
  /// item.
  /// </summary>
  internal 팠 GetAssignedItem()
  {
    if (!this.itemAssigned)
    {
      return null;
    }

    return this.item;
  }

  /// <summary>
  /// The item and the flag are updated together. After AssignItem(null), GetAssignedItem returns
  /// null even though the flag is now true.
  /// </summary>
  internal void AssignItem(팠 item)
  {
    this.item = item;
    this.itemAssigned = true;
  }
}
