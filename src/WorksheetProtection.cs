/*
 * Holds a worksheet's protection options as one bit set and applies changes through Update, which
 * checks the password, rewrites the masked bits and notifies the worksheet. The IProtection
 * setters pass notify true, so they run the sheet's edit check first and end with OnSheetChanged.
 * The internal Set methods pass false and skip both. Listeners are told whenever the new flags
 * hold a bit in ProtectionBits. Read and Write move the options to and from a FeatHeadr record,
 * mapping record bits to flags and to the worksheet's selection mode.
 */
using System;
using SpreadsheetGear;

#nullable disable

internal class WorksheetProtection : IProtection
{
  private readonly Worksheet worksheet;
  private SheetProtectionFlags flags;
  internal bool IsEnabled = true;
  internal bool IsVisible = true;

  internal WorksheetProtection(Worksheet worksheet) => this.worksheet = worksheet;

  /// <summary>
  /// Copies only the flags; the worksheet link, IsEnabled and IsVisible are left as they are.
  /// </summary>
  internal void CopyFrom(WorksheetProtection other) => this.flags = other.flags;

  private void CheckEditable() => this.worksheet.cjl();

  internal bool HasAny(SheetProtectionFlags mask) => ((uint) this.flags & (uint) mask) > 0U;

  /// <summary>
  /// Bit 31 is always part of the test, so when it is set in flags the result is false unless mask
  /// has it too. Flags AllowSort plus bit 31 with mask AllowSort gives false.
  /// </summary>
  internal bool Matches(SheetProtectionFlags mask) => ((uint) this.flags & ((uint) mask | 2147483648U /*0x80000000*/)) == (uint) mask;

  internal void SetFlag(bool value, SheetProtectionFlags flag, bool notify)
  {
    // The flag serves as the mask and either the flag or zero as the value, so this one bit
    // changes and all others stay.
    this.Update((string) null, flag, value ? flag : default(SheetProtectionFlags), false, notify);
  }

  internal void ValidatePassword()
  {
    this.CheckEditable();
    this.ApplyPassword((string) null, false);
  }

  private bool ApplyPassword(string password, bool protect)
  {
    bool changed = false;
    // When GetAutoFilter2 returns null, no password is checked and false is returned. Otherwise a
    // refused password throws InvalidOperationException, with the mismatch text when protecting
    // and the password-required text when not.
    ProtectionPassword protector = this.worksheet.GetAutoFilter2(password);
    return protector == null || protector.TryChangeProtection(ref password, out changed, protect) ? changed : throw new InvalidOperationException(protect ? this.worksheet.cjn().PasswordMismatch : this.worksheet.cjn().PasswordRequired);
  }

  internal void Update(
    string password,
    SheetProtectionFlags mask,
    SheetProtectionFlags value,
    bool protect,
    bool notify)
  {
    if (notify)
      this.CheckEditable();
    // Returns early only when the password step changed nothing and the masked bits already equal
    // value.
    if (!this.ApplyPassword(password, protect) && ((uint) this.flags & (uint) mask) == (uint) value)
      return;
    // Masked bits are cleared and value is ORed in, so any bits of value outside mask are set too.
    // Flags AllowSort with mask and value AllowFilter become AllowSort plus AllowFilter.
    this.flags = (SheetProtectionFlags) ((int) ((uint) this.flags & ~(uint) mask) | (int) value);
    // The refresh test runs on the new flags, so it also fires when the protected bit was already
    // set before this call.
    if ((this.flags & SheetProtectionFlags.ProtectionBits) != 0)
      this.worksheet.NotifyListeners();
    // Internal setters stop here without the sheet-changed event.
    if (!notify)
      return;
    this.worksheet.OnSheetChanged(default(SheetChangeKind));
  }

  /// <summary>
  /// Clears bit 30 only; every other bit stays.
  /// </summary>
  internal void ClearPending() => this.flags &= (SheetProtectionFlags) 3221225471U /*0xBFFFFFFF*/;

  internal void SetPending() => this.flags |= SheetProtectionFlags.ProtectScenarios;

  /// <summary>
  /// Bits are ORed into the current flags, so nothing already set is cleared. Bits 0x0400 and
  /// 0x4000 carry the selection mode, not flags.
  /// </summary>
  internal void Read(BiffRecordStream stream)
  {
    uint num = stream.ReadUInt32();
    if (((int) num & 4) != 0)
      this.flags |= SheetProtectionFlags.AllowFormatCells;
    if (((int) num & 8) != 0)
      this.flags |= SheetProtectionFlags.AllowFormatColumns;
    if (((int) num & 16 /*0x10*/) != 0)
      this.flags |= SheetProtectionFlags.AllowFormatRows;
    if (((int) num & 32 /*0x20*/) != 0)
      this.flags |= SheetProtectionFlags.AllowInsertColumns;
    if (((int) num & 64 /*0x40*/) != 0)
      this.flags |= SheetProtectionFlags.AllowInsertRows;
    if (((int) num & 128 /*0x80*/) != 0)
      this.flags |= SheetProtectionFlags.AllowInsertHyperlinks;
    if (((int) num & 256 /*0x0100*/) != 0)
      this.flags |= SheetProtectionFlags.AllowDeleteColumns;
    if (((int) num & 512 /*0x0200*/) != 0)
      this.flags |= SheetProtectionFlags.AllowDeleteRows;
    if (((int) num & 2048 /*0x0800*/) != 0)
      this.flags |= SheetProtectionFlags.AllowSort;
    if (((int) num & 4096 /*0x1000*/) != 0)
      this.flags |= SheetProtectionFlags.AllowFilter;
    if (((int) num & 8192 /*0x2000*/) != 0)
      this.flags |= SheetProtectionFlags.AllowPivotTables;
    // 0 means no selection, and 0x4000 alone means unlocked cells only. 0x0400 alone or both bits
    // leave the worksheet's mode unchanged.
    switch (num & 17408U)
    {
      case 0:
        this.worksheet.setEnableSelection(EnableSelection.NoSelection);
        break;
      case 16384 /*0x4000*/:
        this.worksheet.setEnableSelection(EnableSelection.UnlockedCells);
        break;
    }
  }

  internal void Write(BiffRecordStream stream)
  {
    stream.BeginRecord(BiffRecordStream.RecordType.FeatHeadr);
    // Fixed header fields come before the option word.
    stream.WriteUInt16(2151);
    stream.WriteZeros(10);
    stream.WriteUInt16(2);
    stream.WriteByte(1);
    stream.WriteUInt32(uint.MaxValue);
    uint num = 0;
    if (this.GetAllowFormattingCells())
      num |= 4U;
    if (this.GetAllowFormattingColumns())
      num |= 8U;
    if (this.GetAllowFormattingRows())
      num |= 16U /*0x10*/;
    if (this.GetAllowInsertingColumns())
      num |= 32U /*0x20*/;
    if (this.GetAllowInsertingRows())
      num |= 64U /*0x40*/;
    if (this.GetAllowInsertingHyperlinks())
      num |= 128U /*0x80*/;
    if (this.GetAllowDeletingColumns())
      num |= 256U /*0x0100*/;
    if (this.GetAllowDeletingRows())
      num |= 512U /*0x0200*/;
    if (this.GetAllowSorting())
      num |= 2048U /*0x0800*/;
    if (this.GetAllowFiltering())
      num |= 4096U /*0x1000*/;
    if (this.GetAllowUsingPivotTables())
      num |= 8192U /*0x2000*/;
    // Mirrors Read: UnlockedCells writes 0x4000, NoSelection writes neither bit, and any other
    // mode writes both (0x4400). Read then keeps the worksheet's current mode for that value.
    switch (this.worksheet.getEnableSelection())
    {
      case EnableSelection.UnlockedCells:
        num |= 16384U /*0x4000*/;
        break;
      case EnableSelection.NoSelection:
        break;
      default:
        num |= 17408U;
        break;
    }
    stream.WriteUInt32(num);
    stream.EndRecord();
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool IsEmpty() => ((uint) this.flags & 2147483647U /*0x7FFFFFFF*/) == 0U;

  /// <summary>
  /// True only when every bit of mask is set, so an empty mask gives true.
  /// </summary>
  internal bool HasAll(SheetProtectionFlags mask) => (this.flags & mask) == mask;

  /// <summary>
  /// The workbook set's suspend mode is ORed into the mask, so its bits count as matches too.
  /// </summary>
  internal bool HasAnyIncludingOverrides(SheetProtectionFlags mask) => ((uint) this.flags & ((uint) mask | (uint) this.worksheet.GetWorkbookSet().GetSuspendMode())) > 0U;

  bool IProtection.AllowDeletingRows
  {
    get => this.HasAny(SheetProtectionFlags.AllowDeleteRows);
    // Interface setters pass notify true, so they run the edit check and raise OnSheetChanged.
    set => this.SetFlag(value, SheetProtectionFlags.AllowDeleteRows, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowDeletingRows() => this.HasAny(SheetProtectionFlags.AllowDeleteRows);

  /// <summary>
  /// Same bit as the interface setter, but with no edit check and no sheet-changed event.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowDeletingRows(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowDeleteRows, false);

  bool IProtection.AllowDeletingColumns
  {
    get => this.HasAny(SheetProtectionFlags.AllowDeleteColumns);
    set => this.SetFlag(value, SheetProtectionFlags.AllowDeleteColumns, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowDeletingColumns() => this.HasAny(SheetProtectionFlags.AllowDeleteColumns);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowDeletingColumns(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowDeleteColumns, false);

  bool IProtection.AllowFiltering
  {
    get => this.HasAny(SheetProtectionFlags.AllowFilter);
    set => this.SetFlag(value, SheetProtectionFlags.AllowFilter, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowFiltering() => this.HasAny(SheetProtectionFlags.AllowFilter);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowFiltering(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowFilter, false);

  bool IProtection.AllowFormattingCells
  {
    get => this.HasAny(SheetProtectionFlags.AllowFormatCells);
    set => this.SetFlag(value, SheetProtectionFlags.AllowFormatCells, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowFormattingCells() => this.HasAny(SheetProtectionFlags.AllowFormatCells);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowFormattingCells(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowFormatCells, false);

  bool IProtection.AllowFormattingColumns
  {
    get => this.HasAny(SheetProtectionFlags.AllowFormatColumns);
    set => this.SetFlag(value, SheetProtectionFlags.AllowFormatColumns, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowFormattingColumns() => this.HasAny(SheetProtectionFlags.AllowFormatColumns);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowFormattingColumns(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowFormatColumns, false);

  bool IProtection.AllowFormattingRows
  {
    get => this.HasAny(SheetProtectionFlags.AllowFormatRows);
    set => this.SetFlag(value, SheetProtectionFlags.AllowFormatRows, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowFormattingRows() => this.HasAny(SheetProtectionFlags.AllowFormatRows);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowFormattingRows(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowFormatRows, false);

  bool IProtection.AllowInsertingColumns
  {
    get => this.HasAny(SheetProtectionFlags.AllowInsertColumns);
    set => this.SetFlag(value, SheetProtectionFlags.AllowInsertColumns, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowInsertingColumns() => this.HasAny(SheetProtectionFlags.AllowInsertColumns);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowInsertingColumns(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowInsertColumns, false);

  bool IProtection.AllowInsertingHyperlinks
  {
    get => this.HasAny(SheetProtectionFlags.AllowInsertHyperlinks);
    set => this.SetFlag(value, SheetProtectionFlags.AllowInsertHyperlinks, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowInsertingHyperlinks() => this.HasAny(SheetProtectionFlags.AllowInsertHyperlinks);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowInsertingHyperlinks(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowInsertHyperlinks, false);

  bool IProtection.AllowInsertingRows
  {
    get => this.HasAny(SheetProtectionFlags.AllowInsertRows);
    set => this.SetFlag(value, SheetProtectionFlags.AllowInsertRows, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowInsertingRows() => this.HasAny(SheetProtectionFlags.AllowInsertRows);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowInsertingRows(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowInsertRows, false);

  bool IProtection.AllowSorting
  {
    get => this.HasAny(SheetProtectionFlags.AllowSort);
    set => this.SetFlag(value, SheetProtectionFlags.AllowSort, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowSorting() => this.HasAny(SheetProtectionFlags.AllowSort);

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowSorting(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowSort, false);

  bool IProtection.AllowUsingPivotTables
  {
    get => this.HasAny(SheetProtectionFlags.AllowPivotTables);
    set => this.SetFlag(value, SheetProtectionFlags.AllowPivotTables, true);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal bool GetAllowUsingPivotTables() => this.HasAny(SheetProtectionFlags.AllowPivotTables);

  /// <summary>
  /// Like the other internal setters, this one passes notify false.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal void SetAllowUsingPivotTables(bool value) => this.SetFlag(value, SheetProtectionFlags.AllowPivotTables, false);
}
