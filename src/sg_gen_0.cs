/*
 * Defines two nested value types of a worksheet class. mc describes a string held in a byte buffer
 * owned by an sg_皨.yo store. bzt is the offset of the string's record, and bzs packs its flags:
 * bit 0x80000000 is set when each character takes one byte, 0x20000000 when the header is 6 bytes
 * rather than 2, and 0x40000000 when formatting runs are kept in the store's dvu table under the
 * string's index. mc's members build, decode, hash and compare these records. md is a cell entry:
 * caa holds a number, cab indexes a block in the 殑() array that carries the cell's formula, cac
 * holds flag bits, and the kind from 槨() decides how the value is read and compared. md's
 * splitting members move a row or row range out of a shared block into a new block from eaj.栌(),
 * then tell the old block's sg_痋 object how the two blocks relate.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class sg_炌 : sg_煩, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_瑷, SpreadsheetGear.ITab, sg_獸<sg_炌>
{
  internal partial struct mc
  {
    /// <summary>
    /// Writes A_1 into the record's leading value slot. When 査() holds, a value up to 255 takes a
    /// single byte. A larger value first moves the record: a block of b + 4 bytes is taken from
    /// A_0.栮, the b - 2 bytes from 栿() onward are copied to its offset 6, the old offset and size
    /// go to A_0.査, bzt moves, bit 0x20000000 is set, and the saved length a is written again. A
    /// value of 300 is then stored as the little-endian bytes 2C 01 00 00.
    /// </summary>
    internal void 査(sg_皨.yo A_0, uint A_1)
    {
      if (this.査())
      {
        if (A_1 <= (uint) byte.MaxValue)
        {
          A_0.栮()[this.bzt] = (byte) A_1;
          return;
        }
        int a = this.栝(A_0);
        int b = this.査(A_0);
        int d = A_0.栮(b + 4);
        sg_沐.査(A_0.栮(), this.栿(), A_0.栮(), d + 6, b - 2);
        A_0.査(this.bzt, b);
        this.bzt = d;
        this.bzs |= 536870912U;
        this.栮(A_0, a);
      }
      A_0.栮()[this.bzt] = (byte) A_1;
      A_0.栮()[this.bzt + 1] = (byte) (A_1 >> 8);
      A_0.栮()[this.bzt + 2] = (byte) (A_1 >> 16);
      A_0.栮()[this.bzt + 3] = (byte) (A_1 >> 24);
    }

    /// <summary>
    /// Returns non-zero when the text has at least one character, and 0 for an empty string.
    /// </summary>
    internal int 査(sg_皨.yo A_0, ref sg_犛.wc A_1)
    {
      return this.栝(A_0) != 0 ? 1 : 0;
    }

    /// <summary>
    /// Decodes this text into A_1.dmy, then compares it through A_1.樊(). The sign is flipped
    /// because the comparer receives A_2 as its first operand.
    /// </summary>
    internal int 査(sg_皨.yo A_0, ref sg_犛.wc A_1, ref sg_皆 A_2)
    {
      this.栌(A_0, ref A_1.dmy);
      return -A_1.樊().栝(ref A_2, ref A_1.dmy);
    }

    /// <summary>
    /// Borrows a scratch 臲 from A_1 between 氪() and 毦(). This text is decoded into the scratch
    /// value's ctx, and A_2 compares against it. The result is negated because A_2 is the left
    /// operand, and 毦 runs only after the result is taken.
    /// </summary>
    internal int 査(sg_皨.yo A_0, ref sg_犛.wc A_1, sg_炝.sw A_2)
    {
      A_1.氪();
      sg_炝.臲 a = A_1.棩();
      this.栌(A_0, ref a.ctx);
      int b = -A_2.爵(ref A_1, ref a.ctx);
      A_1.毦();
      return b;
    }

    /// <summary>
    /// These fixed results place text below a logical value (-1 here) and above a number (1 in the
    /// next two overloads). md's comparisons use the same order.
    /// </summary>
    internal int 査(ref sg_犛.wc A_0, bool A_1)
    {
      return -1;
    }

    internal int 査(ref sg_犛.wc A_0, ref double A_1)
    {
      return 1;
    }

    internal int 査(ref sg_犛.wc A_0)
    {
      return 1;
    }

    internal int 査(sg_皨.yo A_0, ref sg_犛.wc A_1, sg_炝.臲 A_2)
    {
      A_1.氪();
      sg_炝.臲 a = A_1.棩();
      this.栌(A_0, ref a.ctx);
      int b = -A_2.査(ref A_1, ref a.ctx);
      A_1.毦();
      return b;
    }

    /// <summary>
    /// Passes A_2's characters, which start at slot 1 and number 桲(), to A_0.樊(). Also passed are
    /// this record's raw bytes, offset, character count, A_3 and the width flag 栌().
    /// </summary>
    internal bool 査(ref sg_犛.wc A_0, sg_皨.yo A_1, ref sg_皆 A_2, sg_疇.xw A_3)
    {
      return A_0.樊().査(A_2.栮(), 1, A_2.桲() + 1, A_1.栮(), this.栿(), 0, this.栝(A_1), A_3, this.栌());
    }

    /// <summary>
    /// Requires equal lengths first. The width flag 栌() then picks which comparer call reads the
    /// raw bytes.
    /// </summary>
    internal bool 査(ref sg_犛.wc A_0, sg_皨.yo A_1, ref sg_皆 A_2)
    {
      if (A_2.桲() != this.栝(A_1))
        return false;
      return this.栌() ? A_0.樊().査(ref A_2, A_1.栮(), this.栿()) : A_0.樊().栌(ref A_2, A_1.栮(), this.栿());
    }

    /// <summary>
    /// This method and the next both decode the text into A_1.dmy before asking A_1 to convert it.
    /// </summary>
    internal bool 栌(sg_皨.yo A_0, ref sg_犛.wc A_1)
    {
      this.栌(A_0, ref A_1.dmy);
      return A_1.栌(ref A_1.dmy);
    }

    internal double 栝(sg_皨.yo A_0, ref sg_犛.wc A_1)
    {
      this.栌(A_0, ref A_1.dmy);
      return A_1.栝(ref A_1.dmy);
    }

    internal void 査(sg_皨.yo A_0, ref sg_皆 A_1)
    {
      this.栌(A_0, ref A_1);
    }

    internal void 査(sg_皨.yo A_0, ref sg_犛.wc A_1, ref sg_炌.md A_2)
    {
      this.栌(A_0, ref A_1.dmy);
      A_2.査(A_1.椭(), ref A_1.dmy);
    }

    internal void 査(sg_皨.yo A_0, sg_炝.瀕 A_1)
    {
      A_1.欚();
      this.栌(A_0, ref A_1.ctx);
    }

    /// <summary>
    /// Reports kind 舔.栝 for every text record. md's result-storing method treats that same kind as
    /// text.
    /// </summary>
    internal sg_炝.舔 栌(ref sg_犛.wc A_0)
    {
      return sg_炝.舔.栝;
    }

    /// <summary>
    /// Text has no numeric value here, so A_1 becomes 0. When A_0.dmq is set, the #VALUE! error is
    /// also recorded on A_0.
    /// </summary>
    internal void 栌(ref sg_犛.wc A_0, ref double A_1)
    {
      A_1 = 0.0;
      if (!A_0.dmq)
        return;
      A_0.査(SpreadsheetGear.ValueError.Value);
    }

    /// <summary>
    /// Builds the string in the store's shared builder A_0.栌().eao, which later calls overwrite.
    /// Characters fill slots 1 onward of the builder's array. With one byte per character, each
    /// byte is widened directly; otherwise two bytes form a UTF-16 unit, low byte first, so 41 00
    /// becomes 'A'.
    /// </summary>
    internal string 栿(sg_皨.yo A_0)
    {
      byte[] a = A_0.栮();
      int b = this.栝(A_0);
      A_0.栌().eao.桐(b);
      char[] d = A_0.栌().eao.栮();
      int e = this.栿();
      if (this.栌())
      {
        for (int o = 0; o < b; ++o)
          ((IList<char>) d)[o + 1] = (char) a[e + o];
      }
      else
      {
        for (int x = 0; x < b; ++x)
          ((IList<char>) d)[x + 1] = (char) ((int) a[e + x * 2] | (int) a[e + x * 2 + 1] << 8);
      }
      return A_0.栌().eao.ToString();
    }

    /// <summary>
    /// Decodes in the same way, but into a StringBuilder. Its Length is set to the character count
    /// first, and it is indexed from 0.
    /// </summary>
    internal void 査(sg_皨.yo A_0, StringBuilder A_1)
    {
      int a = this.栝(A_0);
      A_1.Length = a;
      byte[] b = A_0.栮();
      int d = this.栿();
      if (this.栌())
      {
        for (int e = 0; e < a; ++e)
          A_1[e] = (char) b[d + e];
      }
      else
      {
        for (int o = 0; o < a; ++o)
          A_1[o] = (char) ((int) b[d + o * 2] | (int) b[d + o * 2 + 1] << 8);
      }
    }

    /// <summary>
    /// Decodes in the same way into A_1. After 桐(a) sets the length, the characters occupy slots 1
    /// to a.
    /// </summary>
    internal void 栌(sg_皨.yo A_0, ref sg_皆 A_1)
    {
      int a = this.栝(A_0);
      A_1.桐(a);
      char[] b = A_1.栮();
      byte[] d = A_0.栮();
      int e = this.栿();
      if (this.栌())
      {
        for (int o = 0; o < a; ++o)
          ((IList<char>) b)[o + 1] = (char) d[e + o];
      }
      else
      {
        for (int x = 0; x < a; ++x)
          ((IList<char>) b)[x + 1] = (char) ((int) d[e + x * 2] | (int) d[e + x * 2 + 1] << 8);
      }
    }

    /// <summary>
    /// Exposes the raw buffer, count, offset and width so a caller can decode the text itself, for
    /// example with the static overload below.
    /// </summary>
    internal void 査(sg_皨.yo A_0, out byte[] A_1, out int A_2, out int A_3, out bool A_4)
    {
      A_1 = A_0.栮();
      A_2 = this.栝(A_0);
      A_3 = this.栿();
      A_4 = this.栌();
    }

    /// <summary>
    /// Decodes A_1 characters, starting at byte A_2 of A_0, into A_4. Each character takes one byte
    /// when A_3 is true and two little-endian bytes otherwise.
    /// </summary>
    internal static void 査(byte[] A_0, int A_1, int A_2, bool A_3, ref sg_皆 A_4)
    {
      A_4.桐(A_1);
      char[] a = A_4.栮();
      if (A_3)
      {
        for (int b = 0; b < A_1; ++b)
          ((IList<char>) a)[b + 1] = (char) A_0[A_2 + b];
      }
      else
      {
        for (int d = 0; d < A_1; ++d)
          ((IList<char>) a)[d + 1] = (char) ((int) A_0[A_2 + d * 2] | (int) A_0[A_2 + d * 2 + 1] << 8);
      }
    }

    /// <summary>
    /// Appends rather than replaces. If A_1 holds 3 characters and this text has 2, the length
    /// becomes 5 and the new characters fill slots 4 and 5.
    /// </summary>
    internal void 栝(sg_皨.yo A_0, ref sg_皆 A_1)
    {
      int a = A_1.桲();
      int b = this.栝(A_0);
      A_1.桐(a + b);
      char[] d = A_1.栮();
      byte[] e = A_0.栮();
      int o = this.栿();
      int x = a + 1;
      if (this.栌())
      {
        for (int y = 0; y < b; ++y)
          ((IList<char>) d)[x + y] = (char) e[o + y];
      }
      else
      {
        for (int z = 0; z < b; ++z)
          ((IList<char>) d)[x + z] = (char) ((int) e[o + z * 2] | (int) e[o + z * 2 + 1] << 8);
      }
    }

    /// <summary>
    /// Returns, as an object, a string made through A_1's shared eao buffer.
    /// </summary>
    internal object 査(sg_皨.yo A_0, sg_督 A_1)
    {
      this.栌(A_0, ref A_1.eao);
      return (object) A_1.eao.ToString();
    }

    internal void 栌(sg_皨.yo A_0, sg_炝.瀕 A_1)
    {
      A_1.欚();
      this.栌(A_0, ref A_1.ctx);
    }

    /// <summary>
    /// Hashes the stored bytes with the sg_玚 routine that matches the character width. When 栝()
    /// reports runs, the hash of the runs stored for A_1 in A_0.dvu is mixed in.
    /// </summary>
    internal int 栿(sg_皨.yo A_0, int A_1)
    {
      int a = !this.栌() ? sg_玚.査(A_0.栮(), this.栿(), this.栝(A_0)) : sg_玚.栌(A_0.栮(), this.栿(), this.栝(A_0));
      if (this.栝())
        a = sg_玚.査(a, sg_皆.yk.yl.査(A_0.dvu.梶(A_1)));
      return a;
    }

    /// <summary>
    /// Hashes a candidate string and its runs. A null run array leaves the text hash unchanged.
    /// </summary>
    internal static int 査(ref sg_皆 A_0, sg_皆.yk[] A_1)
    {
      int hashCode = ((object) A_0).GetHashCode();
      if (A_1 != null)
        hashCode = sg_玚.査(hashCode, sg_皆.yk.yl.査(A_1));
      return hashCode;
    }

    /// <summary>
    /// Matches stored text and runs against a candidate. A record without runs matches only a null
    /// A_4. A record with runs needs a non-null A_4 equal to its stored array.
    /// </summary>
    internal bool 査(sg_皨.yo A_0, int A_1, ref sg_皆 A_2, bool A_3, sg_皆.yk[] A_4)
    {
      if (!this.査(A_0, A_1, ref A_2))
        return false;
      if (!this.栝())
      {
        if (A_4 != null)
          return false;
      }
      else
      {
        if (A_4 == null)
          return false;
        if (!sg_皆.yk.yl.査(A_0.dvu.梶(A_1), A_4))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Compares character by character and rejects at once when the counts differ. Two-byte
    /// characters are rebuilt little-endian before being compared with A_2.栿.
    /// </summary>
    internal bool 査(sg_皨.yo A_0, int A_1, ref sg_皆 A_2)
    {
      int a = this.栝(A_0);
      if (a != A_2.桲())
        return false;
      byte[] b = A_0.栮();
      int d = this.栿();
      if (this.栌())
      {
        for (int e = 0; e < a; ++e)
        {
          if ((int) b[d + e] != (int) A_2.栿(e))
            return false;
        }
      }
      else
      {
        for (int o = 0; o < a; ++o)
        {
          if ((int) (ushort) ((uint) b[d + o * 2] | (uint) b[d + o * 2 + 1] << 8) != (int) A_2.栿(o))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Two records in the same store are equal only when their indexes A_1 and A_4 match; no bytes
    /// are read. Across stores, the counts and 桐() must match first. Then the raw bytes are
    /// compared (a or 2a of them, by this record's width), and the run arrays too when runs exist.
    /// </summary>
    internal bool 査(sg_皨.yo A_0, int A_1, ref sg_炌.mc A_2, sg_皨.yo A_3, int A_4)
    {
      if (object.ReferenceEquals(A_0, A_3))
        return A_1 == A_4;
      int a = this.栝(A_0);
      if (a != A_2.栝(A_3) || ((int) this.桐() != (int) A_2.桐()))
        return false;
      if (!sg_畔.査(A_0.栮(), this.栿(), A_3.栮(), A_2.栿(), this.栌() ? a : a * 2))
        return false;
      return !this.栝() || sg_皆.yk.yl.査(A_0.dvu.梶(A_1), A_3.dvu.梶(A_4));
    }

    /// <summary>
    /// Returns the runs stored for index A_1, or null when the record has none.
    /// </summary>
    internal sg_皆.yk[] 査(sg_皨 A_0, int A_1)
    {
      return this.栝() ? A_0.梶(A_1) : (sg_皆.yk[]) null;
    }

    internal bool 査(sg_皨.yo A_0, ref sg_犛.wc A_1, ref sg_犛.vx A_2)
    {
      return A_2.査(A_0, ref A_1, ref this);
    }

    /// <summary>
    /// Overwrites every flag bit at once, including the width, header and run bits.
    /// </summary>
    internal void 栮(int A_0)
    {
      this.bzs = (uint) A_0;
    }

    /// <summary>
    /// Lays out a new record. bzs starts as A_5 and then gains the width, header and run bits. The
    /// payload is A_2 bytes, or 2·A_2 for two-byte characters. The header is 2 bytes when 査(A_2)
    /// allows; otherwise it is 6 bytes and bit 0x20000000 is set. For example, 5 two-byte
    /// characters with the short header need 2 + 10 = 12 bytes.
    /// </summary>
    internal void 査(sg_皨.yo A_0, int A_1, int A_2, bool A_3, sg_皆.yk[] A_4, int A_5)
    {
      this.bzs = (uint) A_5;
      if (A_3)
        this.bzs |= 2147483648U;
      int a = A_3 ? A_2 : A_2 * 2;
      int b = 2;
      if (!this.査(A_2))
      {
        b = 6;
        this.bzs |= 536870912U;
      }
      // bzt must be set before the value slot is zeroed and the length written, because both
      // writes are relative to it.
      this.bzt = A_0.栮(b + a);
      this.査(A_0, 0U);
      this.栮(A_0, A_2);
      // Runs are stored under A_1 in A_0.dvu only when they are supplied, and bit 0x40000000 then
      // marks the record.
      if (A_4 == null)
        return;
      A_0.dvu.査(A_1, A_4);
      this.bzs |= 1073741824U;
    }

    /// <summary>
    /// Creates a record for A_2's text and copies the characters in. With A_3 true, only the low
    /// byte of each character is written.
    /// </summary>
    internal void 査(sg_皨.yo A_0, int A_1, ref sg_皆 A_2, bool A_3, sg_皆.yk[] A_4, int A_5)
    {
      int a = A_2.桲();
      this.査(A_0, A_1, a, A_3, A_4, A_5);
      byte[] b = A_0.栮();
      int d = this.栿();
      if (A_3)
      {
        for (int e = 0; e < a; ++e)
          b[d + e] = (byte) A_2.栿(e);
      }
      else
      {
        for (int o = 0; o < a; ++o)
        {
          b[d + o * 2] = (byte) A_2.栿(o);
          b[d + o * 2 + 1] = (byte) (A_2.栿(o) >> 8);
        }
      }
    }

    /// <summary>
    /// Copies another record. The new record takes the source's count and width, and its raw
    /// payload bytes are copied as they are, without decoding.
    /// </summary>
    internal void 査(sg_皨.yo A_0, int A_1, ref sg_炌.mc A_2, sg_皨.yo A_3, sg_皆.yk[] A_4, int A_5)
    {
      int a = A_2.栝(A_3);
      bool b = A_2.栌();
      this.査(A_0, A_1, a, b, A_4, A_5);
      sg_沐.査(A_3.栮(), A_2.栿(), A_0.栮(), this.栿(), this.栌() ? a : a * 2);
    }
  }

  internal partial struct md
  {
    /// <summary>
    /// Holds the number for numeric cells. For logical cells, 検() reads it as the integer used in
    /// comparisons.
    /// </summary>
    internal double caa;
    /// <summary>
    /// Index of this cell's block in the 殑() array.
    /// </summary>
    private int cab;
    /// <summary>
    /// Flag bits, read as md.me through 梃(). They start as 2 or 0 depending on the sheet's 欫().
    /// </summary>
    private byte cac;
    /// <summary>
    /// Set to 0 together with a zero number, and to 1 when a number is stored.
    /// </summary>
    private byte cad;

    /// <summary>
    /// Calls 棘 with A_0.櫸() and A_0.檁() before reading the kind, as the other readers below do.
    /// </summary>
    internal SpreadsheetGear.ValueError 査(ref sg_煘.vi A_0)
    {
      this.棘(A_0.櫸(), A_0.檁());
      return this.槨() != sg_炌.mp.栿 ? SpreadsheetGear.ValueError.None : this.桡();
    }

    /// <summary>
    /// Clears the shared builder coh.eao, then writes the formula text into it. Braces are never
    /// added, because the last argument is false.
    /// </summary>
    internal string 栌(ref sg_煘.vi A_0)
    {
      sg_督 a = A_0.殳().coh;
      a.eao.桐(0);
      this.査(a, ref a.eai.槗().dkn, A_0.檁(), ref a.eao, a.榓(), false);
      return a.eao.ToString();
    }

    internal bool 栝(ref sg_煘.vi A_0)
    {
      this.棘(A_0.櫸(), A_0.檁());
      return this.槨() == sg_炌.mp.栮 && this.椋();
    }

    /// <summary>
    /// Number kinds return caa, kind 査 returns 0, and every other kind returns NaN.
    /// </summary>
    internal double 栮(ref sg_煘.vi A_0)
    {
      this.棘(A_0.櫸(), A_0.檁());
      if (this.槨() == sg_炌.mp.栌)
        return this.椭();
      return this.槨() == sg_炌.mp.査 ? 0.0 : double.NaN;
    }

    /// <summary>
    /// Text kind 栝 is looked up in the sheet's string table bvj by 栌(). Kind 桐 returns an empty
    /// string, and other kinds return null.
    /// </summary>
    internal string 栿(ref sg_煘.vi A_0)
    {
      this.棘(A_0.櫸(), A_0.檁());
      if (this.槨() == sg_炌.mp.栝)
        return this.栝(A_0.殳())[this.栌()].ToString();
      return this.槨() == sg_炌.mp.桐 ? "" : (string) null;
    }

    /// <summary>
    /// Returns the string-table index for kind 栝, and 0 for any other kind.
    /// </summary>
    [SpecialName]
    private int 桐()
    {
      return this.槨() != sg_炌.mp.栝 ? 0 : this.栌();
    }

    private sg_皆[] 栌(sg_督 A_0)
    {
      return this.検(A_0).bvj.査();
    }

    private sg_皆[] 栝(sg_炌 A_0)
    {
      return A_0.bvj.査();
    }

    private sg_汌<sg_皆> 栌(sg_炌 A_0)
    {
      return A_0.bvj;
    }

    /// <summary>
    /// Maps kinds to value types: 査 and 栌 are numbers, 栝 and 桐 are text, 栮 is logical, and any
    /// other kind is an error. The next method gives the same mapping for the public enum.
    /// </summary>
    internal SpreadsheetGear.Advanced.Cells.ValueType 査(sg_督 A_0, int A_1)
    {
      this.棘(A_0, A_1);
      switch (this.槨())
      {
        case sg_炌.mp.査:
        case sg_炌.mp.栌:
          return SpreadsheetGear.Advanced.Cells.ValueType.Number;
        case sg_炌.mp.栝:
        case sg_炌.mp.桐:
          return SpreadsheetGear.Advanced.Cells.ValueType.Text;
        case sg_炌.mp.栮:
          return SpreadsheetGear.Advanced.Cells.ValueType.Logical;
        default:
          return SpreadsheetGear.Advanced.Cells.ValueType.Error;
      }
    }

    internal SpreadsheetGear.ValueType 栌(sg_督 A_0, int A_1)
    {
      this.棘(A_0, A_1);
      switch (this.槨())
      {
        case sg_炌.mp.査:
        case sg_炌.mp.栌:
          return SpreadsheetGear.ValueType.Number;
        case sg_炌.mp.栝:
        case sg_炌.mp.桐:
          return SpreadsheetGear.ValueType.Text;
        case sg_炌.mp.栮:
          return SpreadsheetGear.ValueType.Logical;
        default:
          return SpreadsheetGear.ValueType.Error;
      }
    }

    internal void 査(ref sg_煘.vi A_0, StringBuilder A_1)
    {
      sg_督 a = A_0.殳().coh;
      a.eao.桐(0);
      this.査(A_0.櫸(), ref a.eai.槗().dkn, A_0.檁(), ref a.eao, a.榓(), false);
      a.eao.栝(A_1);
    }

    /// <summary>
    /// Clears the builder even when the cell holds no text, so a non-text cell leaves it empty.
    /// </summary>
    internal void 査(ref sg_煘.vi A_0, StringBuilder A_1, int A_2)
    {
      this.棘(A_0.櫸(), A_2);
      A_1.Length = 0;
      if (this.槨() != sg_炌.mp.栝)
        return;
      this.栝(A_0.殳())[this.栌()].栝(A_1);
    }

    /// <summary>
    /// Starts a cell in block A_1 with no stored number.
    /// </summary>
    internal void 査(sg_炌 A_0, int A_1)
    {
      this.cab = A_1;
      this.caa = 0.0;
      this.cac = A_0.欫() ? (byte) 2 : (byte) 0;
      this.cad = (byte) 0;
    }

    /// <summary>
    /// Copies A_3, which belongs to sheet A_2, into this cell of sheet A_0 under block A_1. Numbers
    /// keep caa. Text is taken from A_2's table and passed to 査(A_0, ...). The remaining kinds are
    /// rebuilt with A_0.樽().
    /// </summary>
    internal void 査(sg_炌 A_0, int A_1, sg_炌 A_2, ref sg_炌.md A_3)
    {
      this.cab = A_1;
      this.cac = A_0.欫() ? (byte) 2 : (byte) 0;
      switch (A_3.楏())
      {
        case sg_炌.mp.査:
          this.cad = (byte) 0;
          this.caa = 0.0;
          break;
        case sg_炌.mp.栌:
          this.cad = (byte) 1;
          this.caa = A_3.caa;
          break;
        case sg_炌.mp.栝:
          this.査(A_0, ref A_3.栝(A_2)[A_3.栌()]);
          break;
        case sg_炌.mp.桐:
          this.棇(A_0.樽());
          break;
        case sg_炌.mp.栮:
          this.査(A_0.樽(), A_3.椋());
          break;
        default:
          this.査(A_0.樽(), A_3.桡());
          break;
      }
    }

    /// <summary>
    /// Gives the cell a fresh block from eaj.栌(), holding formula A_2 for row A_1 alone.
    /// </summary>
    internal void 査(sg_煘 A_0, int A_1, sg_炝.sw A_2)
    {
      sg_督 a = A_0.桡();
      this.cab = a.eaj.栌();
      a.殑()[this.cab].査(A_0, A_1, A_1, -1, A_2);
      this.caa = 0.0;
      this.cac = A_0.ddm.欫() ? (byte) 2 : (byte) 0;
      this.cad = (byte) 0;
    }

    [SpecialName]
    internal SpreadsheetGear.ValueError 桡()
    {
      return this.栮();
    }

    /// <summary>
    /// Sets the kind to 栿 and stores the error. The value-type mappings above send this kind
    /// through their default case.
    /// </summary>
    internal void 査(sg_督 A_0, SpreadsheetGear.ValueError A_1)
    {
      this.査(A_0, sg_炌.mp.栿);
      this.査(A_1);
    }

    [SpecialName]
    internal bool 桲()
    {
      return this.査();
    }

    internal void 栝(sg_督 A_0)
    {
      A_0.殑()[this.梔()].梥(this.梔());
    }

    internal void 査(ref sg_犛.wc A_0, sg_炝.sw A_1)
    {
      this.槗();
      A_1.疩(ref A_0, ref this);
      this.榤();
    }

    [SpecialName]
    internal sg_炌.md.me 梃()
    {
      return (sg_炌.md.me) this.cac;
    }

    [SpecialName]
    internal int 梔()
    {
      return this.cab;
    }

    /// <summary>
    /// Moves the cell to block A_1. Cells whose kind value exceeds 1 also call 槗 on that block.
    /// </summary>
    internal void 査(sg_煘.vj[] A_0, int A_1)
    {
      this.cab = A_1;
      if (!this.梥())
        return;
      A_0[A_1].槗();
    }

    [SpecialName]
    internal bool 梥()
    {
      return (int) this.槨() > 1;
    }

    [SpecialName]
    internal bool 梶()
    {
      return (int) this.槨() <= 1;
    }

    internal int 栮(sg_督 A_0)
    {
      return A_0.殑()[this.cab].椭();
    }

    internal void 栝(ref sg_犛.wc A_0)
    {
      A_0.椭().浜()[this.cab].椋().疩(ref A_0, ref this);
    }

    internal sg_炝.sw 栿(sg_督 A_0)
    {
      return A_0.殑()[this.梔()].椋();
    }

    /// <summary>
    /// Replaces the formula for row A_1 only. A block for which 検() holds is updated in place.
    /// Otherwise a new block copies dea and holds A_2 for row A_1, the cell moves there, A_2.犊()
    /// runs, and the old block drops the row before the two blocks are linked. 殑() is read again
    /// after each allocation or block change, so indexing uses the current array.
    /// </summary>
    internal void 査(sg_督 A_0, int A_1, sg_炝.sw A_2)
    {
      int index = this.梔();
      sg_煘.vj[] blocks = A_0.殑();
      if (blocks[index].検())
      {
        blocks[index].査(A_2);
        blocks[index].梥(index);
      }
      else
      {
        int newIndex = A_0.eaj.栌();
        blocks = A_0.殑();
        blocks[newIndex].査(blocks[index].dea, A_1, A_1, -1, A_2);
        if (this.梥())
          blocks[newIndex].槗();
        this.cab = newIndex;
        A_2.犊();
        blocks[index].査(index, A_1);
        blocks = A_0.殑();
        this.査(blocks, newIndex, index, true, true);
      }
    }

    /// <summary>
    /// Range form for the cells A_1[A_2..]. A block spanning exactly rows A_3 to A_3+A_4-1 is
    /// updated in place. Otherwise part of the range moves to a new block, and every moved cell
    /// gets the new cab.
    /// </summary>
    internal int 査(sg_督 A_0, sg_炌.md[] A_1, int A_2, int A_3, int A_4, sg_炝.sw A_5)
    {
      int index = this.梔();
      sg_煘.vj[] blocks = A_0.殑();
      if (blocks[index].dem == A_3 && blocks[index].楠() == A_4)
      {
        blocks[index].査(A_5);
        blocks[index].梥(index);
      }
      else
      {
        // Clamps the count to the rows left in the block. For a block of rows 10 to 19 with A_3 =
        // 15 and A_4 = 8, the count becomes 19 - 15 + 1 = 5, so rows 15 to 19 move and 5 is
        // returned for the caller to continue from.
        int a = blocks[index].den - A_3 + 1;
        if (A_4 > a)
          A_4 = a;
        int newIndex = A_0.eaj.栌();
        blocks = A_0.殑();
        blocks[newIndex].査(blocks[index].dea, A_3, A_3 + A_4 - 1, -1, A_5);
        A_5.犊();
        blocks[index].査(index, A_3, A_3 + A_4 - 1);
        blocks = A_0.殑();
        for (int i = 0; i < A_4; ++i)
        {
          A_1[A_2 + i].cab = newIndex;
          if (A_1[A_2 + i].梥())
            blocks[newIndex].槗();
        }
        this.査(blocks, newIndex, index, true, true);
      }
      return A_4;
    }

    /// <summary>
    /// Works like the range form, but for this cell's block with rows A_1 to A_1+A_2-1 and no
    /// clamping. 栌 is called on the old block with the range first, and the old block's 槆() decides
    /// whether the new block gets 槗.
    /// </summary>
    internal int 査(sg_督 A_0, int A_1, int A_2, sg_炝.sw A_3)
    {
      int index = this.梔();
      sg_煘.vj[] blocks = A_0.殑();
      if (blocks[index].dem != A_1 || blocks[index].楠() != A_2)
      {
        blocks[index].栌(index, A_1, A_1 + A_2 - 1);
        int newIndex = A_0.eaj.栌();
        blocks = A_0.殑();
        blocks[newIndex].査(blocks[index].dea, A_1, A_1 + A_2 - 1, -1, A_3);
        if (blocks[index].槆())
          blocks[newIndex].槗();
        this.cab = newIndex;
        A_3.犊();
        blocks[index].査(index, A_1, A_1 + A_2 - 1);
        blocks = A_0.殑();
        this.査(blocks, newIndex, index, true, true);
      }
      return A_2;
    }

    /// <summary>
    /// Links new block A_1 with old block A_2 through the old block's sg_痋, if it has one. 栌 is
    /// used when the new block ends before the old one starts, and 査 otherwise.
    /// </summary>
    private void 査(sg_煘.vj[] A_0, int A_1, int A_2, bool A_3, bool A_4)
    {
      sg_痋 a = A_0[A_2].棩();
      if (a == null)
        return;
      if (A_0[A_1].den < A_0[A_2].dem)
      {
        a.栌(A_1, A_2, A_3, A_4);
      }
      else
      {
        a.査(A_1, A_2, A_3, A_4);
      }
    }

    /// <summary>
    /// A formula reporting 樊() returns 猁.栝, with A_1 set to the negation of its 栝() read as a 然.
    /// Any other formula returns 猁.査 and false.
    /// </summary>
    internal static sg_猁 査(sg_炝.sw A_0, out bool A_1)
    {
      if (A_0.樊())
      {
        A_1 = !((sg_炝.然) A_0).栝();
        return sg_猁.栝;
      }
      A_1 = false;
      return sg_猁.査;
    }

    internal sg_猁 査(sg_督 A_0, out bool A_1)
    {
      return sg_炌.md.査(this.栿(A_0), out A_1);
    }

    [SpecialName]
    internal sg_炌.mp 棇()
    {
      return this.槨();
    }

    internal bool 桐(sg_督 A_0)
    {
      return sg_炝.sw.査(this.栿(A_0).猴());
    }

    /// <summary>
    /// Does nothing when the block already reports 桲(A_1); otherwise the block is split at row A_1.
    /// </summary>
    internal void 栝(sg_督 A_0, int A_1)
    {
      if (A_0.殑()[this.梔()].桲(A_1))
        return;
      this.栿(A_0, A_1);
    }

    /// <summary>
    /// When the block fails 検(), row A_1 is copied into a new block and removed from the old one,
    /// and the two are linked with both flags false.
    /// </summary>
    internal int 栮(sg_督 A_0, int A_1)
    {
      int index = this.梔();
      if (!A_0.殑()[index].検())
      {
        int newIndex = A_0.eaj.栌();
        sg_煘.vj[] blocks = A_0.殑();
        blocks[newIndex].査(ref blocks[index], newIndex, A_1, A_1);
        blocks[index].査(index, A_1);
        blocks = A_0.殑();
        this.査(blocks, newIndex, index, false, false);
      }
      return this.梔();
    }

    /// <summary>
    /// Makes a block begin at row A_1, moving the smaller side and returning the index of the block
    /// that starts there. With rows 0 to 99 and A_1 = 80, 80 &gt;= 19, so rows 80 to 99 go to a new
    /// block and its index is returned. With A_1 = 10, 10 &lt; 89, so rows 0 to 9 move out and the
    /// old block, now starting at 10, is returned.
    /// </summary>
    internal int 栿(sg_督 A_0, int A_1)
    {
      int index = this.梔();
      sg_煘.vj[] blocks = A_0.殑();
      if (blocks[index].dem == A_1)
        return this.梔();
      int newIndex = A_0.eaj.栌();
      blocks = A_0.殑();
      if (A_1 - blocks[index].dem >= blocks[index].den - A_1)
      {
        blocks[newIndex].査(ref blocks[index], newIndex, A_1, blocks[index].den);
        blocks[index].棘(A_1 - 1);
        if (blocks[index].棩() != null)
          blocks[index].棩().査(newIndex, index, false, false);
        return newIndex;
      }
      blocks[newIndex].査(ref blocks[index], newIndex, blocks[index].dem, A_1 - 1);
      blocks[index].dem = A_1;
      if (blocks[index].棩() != null)
        blocks[index].棩().栌(newIndex, index, false, false);
      return index;
    }

    /// <summary>
    /// Makes a block end at row A_1, mirroring the method above. With rows 0 to 99 and A_1 = 9, 10
    /// &lt; 89, so rows 0 to 9 move to a new block whose index is returned. With A_1 = 89, 90 &gt;=
    /// 9, so rows 90 to 99 move out and the old block, now ending at 89, is returned.
    /// </summary>
    internal int 桐(sg_督 A_0, int A_1)
    {
      int index = this.梔();
      sg_煘.vj[] blocks = A_0.殑();
      if (blocks[index].den == A_1)
        return this.梔();
      int newIndex;
      if (A_1 + 1 - blocks[index].dem >= blocks[index].den - (A_1 + 1))
      {
        newIndex = A_0.eaj.栌();
        blocks = A_0.殑();
        blocks[newIndex].査(ref blocks[index], newIndex, A_1 + 1, blocks[index].den);
        blocks[index].棘(A_1);
        if (blocks[index].棩() != null)
          blocks[index].棩().査(newIndex, index, false, false);
        return index;
      }
      newIndex = A_0.eaj.栌();
      blocks = A_0.殑();
      blocks[newIndex].査(ref blocks[index], newIndex, blocks[index].dem, A_1);
      blocks[index].dem = A_1 + 1;
      if (blocks[index].棩() != null)
        blocks[index].棩().栌(newIndex, index, false, false);
      return newIndex;
    }

    [SpecialName]
    internal bool 棘()
    {
      return this.槨() == sg_炌.mp.査;
    }

    [SpecialName]
    internal bool 棩()
    {
      return this.槨() == sg_炌.mp.栌;
    }

    internal bool 桡(sg_督 A_0)
    {
      return A_0.殑()[this.梔()].検();
    }

    [SpecialName]
    internal bool 棺()
    {
      return (this.栿() & sg_炌.md.me.栮) != sg_炌.md.me.査;
    }

    internal bool 桲(sg_督 A_0)
    {
      sg_痋 a = this.梃(A_0);
      return a.棘() || a.桲() || this.栿(A_0).檣();
    }

    [SpecialName]
    internal bool 椋()
    {
      return this.栝();
    }

    internal void 査(sg_督 A_0, bool A_1)
    {
      this.査(A_0, sg_炌.mp.栮);
      this.査(A_1);
    }

    [SpecialName]
    internal int 検()
    {
      return (int) this.caa;
    }

    internal bool 桡(sg_督 A_0, int A_1)
    {
      return A_0.殑()[this.梔()].査(A_1);
    }

    internal bool 桲(sg_督 A_0, int A_1)
    {
      return A_0.殑()[this.梔()].査(A_1) || this.槹();
    }

    /// <summary>
    /// Stores a computed result only when the block passes 査(A_2). A number is stored only if it is
    /// nonzero, so a zero result leaves caa and cad unchanged. After storing, the block's sg_痋 gets
    /// 栌(true) unless 梃() already reports it. A_1.櫧() runs in every case, whether or not anything
    /// was stored.
    /// </summary>
    internal void 査(sg_督 A_0, sg_炝.瀕 A_1, int A_2)
    {
      if (this.桡(A_0, A_2))
      {
        switch (A_1.檴())
        {
          case sg_炝.舔.栌:
            double ctw = A_1.ctw;
            if (ctw != 0.0)
            {
              this.cad = (byte) 1;
              this.caa = ctw;
              break;
            }
            break;
          case sg_炝.舔.栮:
            this.査(A_0, A_1.橰());
            break;
          case sg_炝.舔.栝:
            this.査(this.検(A_0), ref A_1.ctx);
            break;
          case sg_炝.舔.栿:
            this.査(A_0, A_1.槨());
            break;
        }
        sg_痋 a = this.梃(A_0);
        if (!a.梃())
          a.栌(true);
      }
      A_1.櫧();
    }

    [SpecialName]
    internal double 椭()
    {
      return this.caa;
    }

    [SpecialName]
    internal bool 椾()
    {
      return (this.栿() & sg_炌.md.me.栝) != sg_炌.md.me.査;
    }

    [SpecialName]
    internal void 栌(bool A_0)
    {
      if (A_0)
        this.査(this.栿() | sg_炌.md.me.栝);
      else
        this.査(this.栿() & ~sg_炌.md.me.栝);
    }

    internal sg_痋 梃(sg_督 A_0)
    {
      return A_0.殑()[this.cab].棩();
    }

    [SpecialName]
    internal sg_炌.mp 楏()
    {
      return this.槨();
    }

    /// <summary>
    /// Clears A_3, then writes '=' followed by the formula text from eai. With A_5 true and a
    /// formula reporting 樊(), the text is wrapped in '{' and '}'; otherwise num drops to 0 and no
    /// braces are written.
    /// </summary>
    internal void 査(sg_督 A_0, ref sg_犛.wc A_1, int A_2, ref sg_皆 A_3, SpreadsheetGear.ReferenceStyle A_4, bool A_5)
    {
      A_3.桐(0);
      int num = A_5 ? 1 : 0;
      if (num != 0)
      {
        if (this.栿(A_0).樊())
          A_3.栿('{');
        else
          num = 0;
      }
      A_3.栮('=');
      A_0.eai.査(ref A_1, new sg_煘.vi(this.椋(A_0), A_2), this.栿(A_0), A_4, ref A_3);
      if (num == 0)
        return;
      A_3.栮('}');
    }

    /// <summary>
    /// Returns a per-kind result from sg_炝.臲.査. An error kind also records its error on A_0 before
    /// returning.
    /// </summary>
    internal int 栮(ref sg_犛.wc A_0)
    {
      this.楠(ref A_0);
      switch (this.槨())
      {
        case sg_炌.mp.査:
          return 0;
        case sg_炌.mp.栌:
          return sg_炝.臲.査(ref this.caa);
        case sg_炌.mp.栝:
          return sg_炝.臲.査(ref this.栌(A_0.dmc)[this.栌()]);
        case sg_炌.mp.桐:
          return 0;
        case sg_炌.mp.栮:
          return sg_炝.臲.査(this.椋());
        case sg_炌.mp.栿:
          A_0.査(this.桡());
          return sg_炝.臲.査(this.桡());
        default:
          return 0;
      }
    }

    /// <summary>
    /// Compares with a logical value: numbers give -2 and text gives -1. Logicals give the
    /// difference between 検() and A_1, so 0 against true gives -1. An error is recorded on A_0 and
    /// gives 1.
    /// </summary>
    internal int 査(ref sg_犛.wc A_0, bool A_1)
    {
      this.楠(ref A_0);
      switch (this.槨())
      {
        case sg_炌.mp.査:
        case sg_炌.mp.栌:
          return -2;
        case sg_炌.mp.栝:
        case sg_炌.mp.桐:
          return -1;
        case sg_炌.mp.栮:
          return this.検() - (A_1 ? 1 : 0);
        case sg_炌.mp.栿:
          A_0.査(this.桡());
          return 1;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Compares with a number. Kind 査 acts as 0: A_1 = 5 gives -1, A_1 = -5 gives 1, and A_1 = 0
    /// gives 0. Text gives 1 and a logical gives 2. An error is recorded and gives 3.
    /// </summary>
    internal int 査(ref sg_犛.wc A_0, ref double A_1)
    {
      this.楠(ref A_0);
      switch (this.槨())
      {
        case sg_炌.mp.栌:
          return sg_桡.査(ref this.caa, ref A_1);
        case sg_炌.mp.査:
          if (0.0 < A_1)
            return -1;
          return 0.0 > A_1 ? 1 : 0;
        case sg_炌.mp.栝:
        case sg_炌.mp.桐:
          return 1;
        case sg_炌.mp.栮:
          return 2;
        case sg_炌.mp.栿:
          A_0.査(this.桡());
          return 3;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Gives the same results as the previous method, but 楠 is not called first. Numbers go through
    /// sg_桡.栌 instead of 査.
    /// </summary>
    internal int 栌(ref sg_犛.wc A_0, ref double A_1)
    {
      switch (this.槨())
      {
        case sg_炌.mp.栌:
          return sg_桡.栌(ref this.caa, ref A_1);
        case sg_炌.mp.査:
          if (0.0 < A_1)
            return -1;
          return 0.0 > A_1 ? 1 : 0;
        case sg_炌.mp.栝:
        case sg_炌.mp.桐:
          return 1;
        case sg_炌.mp.栮:
          return 2;
        case sg_炌.mp.栿:
          A_0.査(this.桡());
          return 3;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Compares with text: numbers give -1, kind 桐 compares the empty string sg_皆.dvf with A_1, and
    /// logicals give 1. An error is recorded and gives 2.
    /// </summary>
    internal int 査(ref sg_犛.wc A_0, ref sg_皆 A_1)
    {
      this.楠(ref A_0);
      switch (this.槨())
      {
        case sg_炌.mp.査:
        case sg_炌.mp.栌:
          return -1;
        case sg_炌.mp.栝:
          return A_0.樊().栝(ref this.栌(A_0.dmc)[this.栌()], ref A_1);
        case sg_炌.mp.桐:
          return sg_皆.dvf.栿(ref A_1);
        case sg_炌.mp.栮:
          return 1;
        case sg_炌.mp.栿:
          A_0.査(this.桡());
          return 2;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Lets the formula comparer A_1 handle each kind and negates its result, because A_1 receives
    /// this value as its argument. An error is recorded and gives -1.
    /// </summary>
    internal int 栌(ref sg_犛.wc A_0, sg_炝.sw A_1)
    {
      this.楠(ref A_0);
      switch (this.槨())
      {
        case sg_炌.mp.栌:
          return -A_1.熾(ref A_0, ref this.caa);
        case sg_炌.mp.査:
          return -A_1.燏(ref A_0);
        case sg_炌.mp.栝:
          return -A_1.爵(ref A_0, ref this.栌(A_0.dmc)[this.栌()]);
        case sg_炌.mp.桐:
          return -A_1.査(ref A_0, sg_皆.dvf);
        case sg_炌.mp.栮:
          return -A_1.爤(ref A_0, this.椋());
        case sg_炌.mp.栿:
          A_0.査(this.桡());
          return -1;
        default:
          return 0;
      }
    }
  }
}
