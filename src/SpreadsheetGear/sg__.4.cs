/*
 * Holds a set of sg_윿 permission bits for an owner and exposes each one as an IProtection property
 * plus an internal getter and setter pair. Every write goes through 븹(password, mask, value,
 * protecting, notify), which checks the owner's password object and replaces the masked bits. When
 * notify is set, it also calls owner.삡() before and owner.븹(sg_왮.qh) after. 비(reader) and
 * 븹(writer) map the bits, together with the owner's selection mode, to and from a uint options
 * word.
 */
using System;
namespace SpreadsheetGear;
internal class sg_읊 : IProtection
{
   private readonly sg_썀 owner;
   private sg_윿 flags;
   internal bool dzb = true;
   internal bool dzc = true;
   internal sg_읊(sg_썀 owner)
   {
      this.owner = owner;
   }

   /// <summary>
   /// Copies only the bits; owner, dzb and dzc keep their values.
   /// </summary>
   internal void 븹(sg_읊 other)
   {
      flags = other.flags;
   }

   private void BeforeChange()
   {
      owner.삡();
   }

   internal bool 빚(sg_윿 flag)
   {
      return (flags & flag) != 0;
   }

   internal bool 빏(sg_윿 flag)
   {
      // True only when all of flag's bits are set and the top bit 0x80000000 is clear. With flags
      // 0x80000004 and flag 4, the masked value is 0x80000004 rather than 4, so the result is
      // false.
      return (flags & (flag | (sg_윿)2147483648u)) == flag;
   }

   internal void 븹(bool enabled, sg_윿 flag, bool notify)
   {
      // Passes no password and protecting false. Value is either the whole flag or zero, so only
      // that flag's bits change.
      븹(null, flag, enabled ? flag : ((sg_윿)0), false, notify);
   }

   internal void 뻓()
   {
      BeforeChange();
      // Calls owner.삡(), then runs the password check with no password, without changing any bits.
      CheckPassword(null, false);
   }

   private bool CheckPassword(string password, bool protecting)
   {
      bool changed = false;
      sg_쟯 protection = owner.븹(password);
      // With no protection object from the owner, the check passes. Otherwise a rejected password
      // throws InvalidOperationException before any bit changes, with the message chosen by
      // protecting.
      if (protection != null && !protection.븹(ref password, out changed, protecting))
      {
         throw new InvalidOperationException(protecting ? owner.삋().뾤 : owner.삋().뾙);
      }

      return changed;
   }

   internal void 븹(string password, sg_윿 mask, sg_윿 value, bool protecting, bool notify)
   {
      if (notify)
      {
         BeforeChange();
      }

      // Bits are rewritten whenever the password check reports a change, even if the masked bits
      // already equal value. For example, mask 4 with value 0 on flags 6 gives 2.
      if (CheckPassword(password, protecting) || (flags & mask) != value)
      {
         flags = (flags & ~mask) | value;
         // owner.뼊() runs after every applied update that leaves 뼊 set, not only when the bit is
         // newly set.
         if ((flags & sg_윿.뼊) != 0)
         {
            owner.뼊();
         }

         if (notify)
         {
            owner.븹(sg_왮.qh);
         }
      }
   }

   internal void 뻈()
   {
      // Clears only bit 0x40000000 and keeps all others.
      flags &= (sg_윿)3221225471u;
   }

   internal void 뺽()
   {
      flags |= sg_윿.뻩;
   }

   internal void 비(sg_쎂 reader)
   {
      sg_썷 record = (sg_썷)reader;
      uint options = record.빥();
      // Reading only sets bits, so bits already present stay set. Bits 0x1 and 0x2 are not read,
      // and 0x400 is read only as part of the selection field.
      if ((options & 4) != 0)
      {
         flags |= sg_윿.비;
      }

      if ((options & 8) != 0)
      {
         flags |= sg_윿.빏;
      }

      if ((options & 0x10) != 0)
      {
         flags |= sg_윿.빚;
      }

      if ((options & 0x20) != 0)
      {
         flags |= sg_윿.빥;
      }

      if ((options & 0x40) != 0)
      {
         flags |= sg_윿.빰;
      }

      if ((options & 0x80) != 0)
      {
         flags |= sg_윿.빻;
      }

      if ((options & 0x100) != 0)
      {
         flags |= sg_윿.뺆;
      }

      if ((options & 0x200) != 0)
      {
         flags |= sg_윿.뺑;
      }

      if ((options & 0x800) != 0)
      {
         flags |= sg_윿.뺜;
      }

      if ((options & 0x1000) != 0)
      {
         flags |= sg_윿.뺧;
      }

      if ((options & 0x2000) != 0)
      {
         flags |= sg_윿.뺲;
      }

      // Bits 0x4400 hold the selection mode: 0 gives NoSelection and 0x4000 gives UnlockedCells. A
      // value of 0x400 or 0x4400 leaves the owner's mode unchanged.
      switch (options & 0x4400)
      {
         case 0u:
            owner.븹(EnableSelection.NoSelection);
            break;
         case 16384u:
            owner.븹(EnableSelection.UnlockedCells);
            break;
      }
   }

   internal void 븹(sg_쎂 writer)
   {
      writer.비(sg_쎂.qg.쁟);
      sg_썷 record = (sg_썷)writer;
      record.빚(2151);
      record.빏(10);
      record.빚(2);
      writer.뺆(1);
      record.븹(uint.MaxValue);
      // Each getter below sets the same bit that 비(reader) maps back to that flag, so writing and
      // then reading restores the bits.
      uint options = 0u;
      if (뺆())
      {
         options |= 4;
      }

      if (빻())
      {
         options |= 8;
      }

      if (빰())
      {
         options |= 0x10;
      }

      if (빥())
      {
         options |= 0x20;
      }

      if (빏())
      {
         options |= 0x40;
      }

      if (빚())
      {
         options |= 0x80;
      }

      if (뺜())
      {
         options |= 0x100;
      }

      if (뺧())
      {
         options |= 0x200;
      }

      if (비())
      {
         options |= 0x800;
      }

      if (뺑())
      {
         options |= 0x1000;
      }

      if (븹())
      {
         options |= 0x2000;
      }

      // Modes other than UnlockedCells and NoSelection are written as 0x4400, which 비(reader)
      // leaves unmapped.
      switch (owner.샹())
      {
         case EnableSelection.UnlockedCells:
            options |= 0x4000;
            break;
         case EnableSelection.NoSelection:
            break;
         default:
            options |= 0x4400;
            break;
      }

      record.븹(options);
      writer.빏();
   }

   internal bool 뺲()
   {
      // True when no bit other than the top bit is set, so flags equal to 0x80000000 count as
      // empty.
      return (flags & (sg_윿)2147483647u) == 0;
   }

   internal bool 비(sg_윿 flag)
   {
      // Needs every bit of flag, while 빚(flag) needs only one of them.
      return (flags & flag) == flag;
   }

   internal bool 븹(sg_윿 flag)
   {
      // Also counts any bit from owner.섚().뺧() that is set in flags.
      return (flags & (flag | owner.섚().뺧())) != 0;
   }

   /// <summary>
   /// Each IProtection property reads its flag with 빚 and writes through 븹 with notify true. The
   /// internal pair that follows touches the same flag with notify false, which skips both owner
   /// calls.
   /// </summary>
   bool IProtection.AllowDeletingRows
   {
      get
      {
         return 빚(sg_윿.뺑);
      }
      set
      {
         븹(value, sg_윿.뺑, true);
      }
   }

   internal bool 뺧()
   {
      return 빚(sg_윿.뺑);
   }

   internal void 뺧(bool value)
   {
      븹(value, sg_윿.뺑, false);
   }

   bool IProtection.AllowDeletingColumns
   {
      get
      {
         return 빚(sg_윿.뺆);
      }
      set
      {
         븹(value, sg_윿.뺆, true);
      }
   }

   internal bool 뺜()
   {
      return 빚(sg_윿.뺆);
   }

   internal void 뺜(bool value)
   {
      븹(value, sg_윿.뺆, false);
   }

   bool IProtection.AllowFiltering
   {
      get
      {
         return 빚(sg_윿.뺧);
      }
      set
      {
         븹(value, sg_윿.뺧, true);
      }
   }

   internal bool 뺑()
   {
      return 빚(sg_윿.뺧);
   }

   internal void 뺑(bool value)
   {
      븹(value, sg_윿.뺧, false);
   }

   /// <summary>
   /// The flag 비 behind AllowFormattingCells travels as options bit 0x4.
   /// </summary>
   bool IProtection.AllowFormattingCells
   {
      get
      {
         return 빚(sg_윿.비);
      }
      set
      {
         븹(value, sg_윿.비, true);
      }
   }

   internal bool 뺆()
   {
      return 빚(sg_윿.비);
   }

   internal void 뺆(bool value)
   {
      븹(value, sg_윿.비, false);
   }

   bool IProtection.AllowFormattingColumns
   {
      get
      {
         return 빚(sg_윿.빏);
      }
      set
      {
         븹(value, sg_윿.빏, true);
      }
   }

   internal bool 빻()
   {
      return 빚(sg_윿.빏);
   }

   internal void 빻(bool value)
   {
      븹(value, sg_윿.빏, false);
   }

   bool IProtection.AllowFormattingRows
   {
      get
      {
         return 빚(sg_윿.빚);
      }
      set
      {
         븹(value, sg_윿.빚, true);
      }
   }

   internal bool 빰()
   {
      return 빚(sg_윿.빚);
   }

   internal void 빰(bool value)
   {
      븹(value, sg_윿.빚, false);
   }

   bool IProtection.AllowInsertingColumns
   {
      get
      {
         return 빚(sg_윿.빥);
      }
      set
      {
         븹(value, sg_윿.빥, true);
      }
   }

   internal bool 빥()
   {
      return 빚(sg_윿.빥);
   }

   internal void 빥(bool value)
   {
      븹(value, sg_윿.빥, false);
   }

   bool IProtection.AllowInsertingHyperlinks
   {
      get
      {
         return 빚(sg_윿.빻);
      }
      set
      {
         븹(value, sg_윿.빻, true);
      }
   }

   internal bool 빚()
   {
      return 빚(sg_윿.빻);
   }

   internal void 빚(bool value)
   {
      븹(value, sg_윿.빻, false);
   }

   bool IProtection.AllowInsertingRows
   {
      get
      {
         return 빚(sg_윿.빰);
      }
      set
      {
         븹(value, sg_윿.빰, true);
      }
   }

   internal bool 빏()
   {
      return 빚(sg_윿.빰);
   }

   internal void 빏(bool value)
   {
      븹(value, sg_윿.빰, false);
   }

   bool IProtection.AllowSorting
   {
      get
      {
         return 빚(sg_윿.뺜);
      }
      set
      {
         븹(value, sg_윿.뺜, true);
      }
   }

   internal bool 비()
   {
      return 빚(sg_윿.뺜);
   }

   internal void 비(bool value)
   {
      븹(value, sg_윿.뺜, false);
   }

   bool IProtection.AllowUsingPivotTables
   {
      get
      {
         return 빚(sg_윿.뺲);
      }
      set
      {
         븹(value, sg_윿.뺲, true);
      }
   }

   /// <summary>
   /// The flag 뺲 behind AllowUsingPivotTables travels as options bit 0x2000 in both 비(reader) and
   /// 븹(writer).
   /// </summary>
   internal bool 븹()
   {
      return 빚(sg_윿.뺲);
   }

   internal void 븹(bool value)
   {
      븹(value, sg_윿.뺲, false);
   }
}
