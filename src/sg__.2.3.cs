/*
 * Reads and writes little-endian binary values through one byte buffer ddc, where ddk is the read
 * cursor and ddi the end of valid data, which writes also use as their position. Read helpers take
 * bytes straight from ddc when enough remain and otherwise go through the 8-byte scratch ddo via
 * 비, which calls the virtual 앱 to refill. Write helpers stop at the limit ddb and call the virtual
 * 얒 to make room. In the chunked read setup, nested qd fills a ring of fixed-size chunks of one
 * buffer from a stream, either in its 앦 loop or inline, and 븹(int) moves or extends the window
 * ddg..ddf across those chunks under qd's lock. Nested qf packs a double into, and unpacks it
 * from, a 32-bit form whose two low bits choose between an integer and the top of a double, each
 * optionally divided by 100.
 */
using System;

internal abstract class sg_썷
{
    internal enum qc
    {
        븹 = 5,
        비,
        빏 = 0x10,
        빚 = 0x20,
        빥 = 0x40,
        빰 = 0x100
    }

    /// <summary>
    /// ddy and 비 hold the high and low 32-bit halves of the bits from sg_뻈.뻓, and 빏 the packed
    /// form; 븹(double) sets all three.
    /// </summary>
    internal struct qf
    {
        internal uint ddy;

        internal uint 비;

        internal uint 빏;

        /// <summary>
        /// Unpacks the 32-bit form: bit 1 set means the upper 30 bits are a signed integer,
        /// otherwise they are the top of a double; bit 0 set divides the result by 100.
        /// </summary>
        internal static double 븹(uint A_0)
        {
            double num;
            switch (A_0 & 3u)
            {
                case 2u:
                    // The shift on int keeps the sign, so 0x1E gives 7, 0x1F gives 7 and then
                    // 0.07, and 0xFFFFFFFE gives -1.
                    A_0 = (uint)((int)A_0 >> 2);
                    if (A_0 == 0)
                    {
                        return 0.0;
                    }
                    num = (int)A_0;
                    break;
                case 3u:
                    A_0 = (uint)((int)A_0 >> 2);
                    if (A_0 == 0)
                    {
                        return 0.0;
                    }
                    num = (int)A_0 / 100.0;
                    break;
                default:
                    {
                        // Shifting left by 1 drops the sign bit and right by 21 leaves the 11-bit
                        // exponent field; all ones (2047) returns NaN and zero returns 0.0.
                        uint num2 = A_0 << 1 >> 21;
                        if (num2 < 2047)
                        {
                            if (num2 != 0)
                            {
                                uint num3 = A_0 & 0xFFFFFFFCu;
                                if (num3 == 0)
                                {
                                    return 0.0;
                                }

                                // The flag bits are masked off and the 30 remaining bits go into
                                // the top of a 64-bit word whose lower 34 bits are zero.
                                num = sg_뻈.비((long)num3 << 32);
                                if ((A_0 & 1) == 0)
                                {
                                    break;
                                }

                                num /= 100.0;
                                // After the division by 100, magnitudes below
                                // 2.2250738585072014E-308 fall through to return 0.0.
                                if (Math.Abs(num) >= 2.2250738585072014E-308)
                                {
                                    break;
                                }
                            }

                            return 0.0;
                        }

                        return double.NaN;
                    }
            }

            return num;
        }

        internal bool 븹(double A_0)
        {
            ulong num = (ulong)sg_뻈.뻓(A_0);
            비 = (uint)num;
            ddy = (uint)(num >> 32);
            // The double fits unchanged when its low 32 bits are zero and the two lowest bits of
            // the high word, which become the flags, are zero too; 7.0 has bits 0x401C000000000000
            // and is stored as 0x401C0000.
            if (비 == 0 && (ddy & 3) == 0)
            {
                빏 = ddy;
                return true;
            }

            int num2 = (int)A_0;
            // Shifting left and back right by 2 keeps the value only if it is whole and fits in 30
            // signed bits (-536870912 to 536870911); 100000001.0 has nonzero low bits and is
            // stored as (100000001 << 2) | 2.
            if (num2 << 2 >> 2 == A_0)
            {
                빏 = (uint)((num2 << 2) | 2);
                return true;
            }

            // The bound keeps the multiplication by 100 from overflowing; both tests then repeat
            // on the scaled value with bit 0 set, so 0.01 scales to 1.0 and is stored as
            // 0x3FF00001.
            if (Math.Abs(A_0) <= 1.7976931348623156E+306)
            {
                A_0 *= 100.0;
                num = (ulong)sg_뻈.뻓(A_0);
                빏 = (uint)(num >> 32);
                if ((uint)num == 0 && (빏 & 3) == 0)
                {
                    빏 |= 1u;
                    return true;
                }

                num2 = (int)A_0;
                if (num2 << 2 >> 2 == A_0)
                {
                    빏 = (uint)((num2 << 2) | 3);
                    return true;
                }
            }

            // On false, 빏 is not a valid packed value, while 비 and ddy still hold both halves of
            // the original bits for 비(ref qf).
            return false;
        }
    }

    /// <summary>
    /// Reads one stream into a ring of dds chunks of 빥 bytes inside ddt: 뺜 is the next chunk to
    /// fill, 빻 the chunk handed to the consumer, and each qe holds a chunk's unread range and hold
    /// count. All state changes happen under lock (this), and the 앦 loop and the consumer hand off
    /// through Monitor.Wait and PulseAll.
    /// </summary>
    internal class qd : sg_읶
    {
        /// <summary>
        /// ddx is the next unread byte and ddv the end in ddt, and ddw counts holds; a chunk is
        /// empty, and can be refilled, when ddx == ddv.
        /// </summary>
        private struct qe
        {
            internal int ddv;

            internal int ddw;

            internal int ddx;

            [System.Runtime.CompilerServices.SpecialName]
            internal int 빚()
            {
                return ddv - ddx;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal bool 빏()
            {
                return ddx == ddv;
            }

            /// <summary>
            /// Drops one hold; only the last release marks the chunk consumed by moving ddx to ddv,
            /// which lets it be refilled.
            /// </summary>
            internal bool 비()
            {
                if (System.Threading.Interlocked.Decrement(ref ddw) != 0)
                {
                    return false;
                }

                ddx = ddv;
                return true;
            }

            internal void 븹()
            {
                System.Threading.Interlocked.Increment(ref ddw);
            }

            internal void 븹(int A_0, int A_1)
            {
                ddx = A_0;
                ddv = A_1;
            }
        }

        private readonly int dds;

        private byte[] ddt;

        private readonly qe[] ddu;

        /// <summary>
        /// Waiting is enabled only while this is set; when it is false, 븹() returns at once.
        /// </summary>
        private bool ddr;

        private readonly int 빥;

        /// <summary>
        /// Set once the whole stream is read or the reader is closed; it ends the 앦 loop and stops
        /// further fills.
        /// </summary>
        private bool 빰;

        /// <summary>
        /// Chunk held by the consumer; -1 until the first call of 븹(ref int, ref int, ref int).
        /// </summary>
        private int 빻;

        /// <summary>
        /// Set by a waiter so that 비() knows a PulseAll is needed.
        /// </summary>
        private bool 뺆;

        /// <summary>
        /// Stream bytes not yet read into the ring.
        /// </summary>
        private int 뺑;

        private int 뺜;

        /// <summary>
        /// True while 앦 reads with the lock released; others then wait rather than fill the same
        /// chunk.
        /// </summary>
        private bool 뺧;

        private readonly System.IO.Stream 뺲;

        internal qd(System.IO.Stream A_0, int A_1, int A_2, int A_3)
        {
            lock (this)
            {
                if (A_1 > 1)
                {
                    sg_판.븹(this);
                    ddr = true;
                }

                빰 = true;
                뺲 = A_0;
                빻 = -1;
                뺑 = (int)A_0.Length;
                // The chunk count is capped by the chunks the stream needs: a 40000-byte stream
                // with 16384-byte chunks gives (40000 + 16383) / 16384 = 3.
                A_1 = Math.Min(A_1, (뺑 + A_2 - 1) / A_2);
                // Room for every chunk plus A_3 bytes, but never more than the stream: 3 * 16384 +
                // 8224 = 57376 is capped to 40000.
                ddt = new byte[Math.Min(A_1 * A_2 + A_3, 뺑)];
                ddu = new qe[A_1];
                빰 = false;
                dds = A_1;
                빥 = A_2;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal byte[] 빚()
        {
            return ddt;
        }

        internal byte[] 비(int A_0)
        {
            return ddt = new byte[A_0];
        }

        internal void 븹(ref int A_0, ref int A_1, ref int A_2)
        {
            lock (this)
            {
                // Releases the chunk handed out by the previous call; the first call skips this
                // because 빻 starts at -1.
                if (빻 >= 0)
                {
                    ddu[빻].비();
                }

                if (++빻 == dds)
                {
                    빻 = 0;
                }

                // Makes sure the new chunk has data, waiting or reading inline; then, if the chunk
                // to be filled next is empty, waiters are woken so 앦 can refill it.
                븹(빻);
                if (ddu[뺜].빏())
                {
                    비();
                }

                A_2 = 빻;
                A_0 = ddu[빻].ddx;
                A_1 = ddu[빻].ddv;
                // The caller now holds this chunk until its next call releases it.
                ddu[빻].ddw = 1;
            }
        }

        /// <summary>
        /// Takes A_1 bytes from the start of the following chunk onto the window ending at A_0 and
        /// advances A_0, but only with more than one chunk and if that chunk has at least A_1
        /// unread bytes; otherwise A_0 is unchanged and the caller's length check fails.
        /// </summary>
        internal void 븹(ref int A_0, int A_1)
        {
            if (dds > 1)
            {
                lock (this)
                {
                    int num = 빻;
                    if (++num == dds)
                    {
                        num = 0;
                    }

                    븹(num);
                    if (A_1 <= ddu[num].빚())
                    {
                        int num2 = ddu[num].ddx;
                        ddu[num].ddx += A_1;
                        // A_0 equals num2 when the two chunks lie next to each other in ddt, and
                        // then no bytes are moved.
                        if (A_0 != num2)
                        {
                            sg_쇠.븹(ddt, 0, ddt, A_0, A_1);
                        }

                        A_0 += A_1;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the reader: marks it finished, waits (when ddr is set) for a read in progress in
        /// 앦, wakes all waiters, and drops the reference to ddt.
        /// </summary>
        internal void 빏()
        {
            lock (this)
            {
                if (!빰)
                {
                    빰 = true;
                    if (뺧)
                    {
                        븹();
                    }

                    비();
                }

                ddt = null;
            }
        }

        /// <summary>
        /// Runs while the reader is not finished, reading the next chunk whenever it is empty and
        /// otherwise waiting to be pulsed. 비s tracks whether the lock is held, so finally re-enters
        /// only when a throwing Read left it released. Exceptions end the loop silently; finally
        /// marks the reader finished, wakes waiters and clears ddr so no one waits on a loop that
        /// has stopped.
        /// </summary>
        public void 앦()
        {
            System.Threading.Monitor.Enter(this);
            bool 비s = true;
            try
            {
                while (!빰)
                {
                    if (ddu[뺜].빏())
                    {
                        뺧 = true;
                        븹(true, ref 비s);
                        뺧 = false;
                        비();
                    }
                    else
                    {
                        븹();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (!비s)
                {
                    System.Threading.Monitor.Enter(this);
                }

                빰 = true;
                비();
                ddr = false;
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Pulses only when a waiter has flagged itself in 뺆.
        /// </summary>
        private void 비()
        {
            if (뺆)
            {
                뺆 = false;
                System.Threading.Monitor.PulseAll(this);
            }
        }

        /// <summary>
        /// A hold still on chunk A_0 causes one wait; if the chunk is then still empty and
        /// unfinished, a read in progress in 앦 causes another wait, otherwise chunk 뺜 is read
        /// inline with the lock kept.
        /// </summary>
        private void 븹(int A_0)
        {
            if (ddu[A_0].ddw != 0)
            {
                븹();
            }

            if (!(ddu[A_0].빏() && !빰))
            {
                return;
            }

            if (뺧)
            {
                븹();
                return;
            }

            bool A_ = true;
            븹(false, ref A_);
        }

        /// <summary>
        /// Reads min(remaining, chunk size) bytes into chunk 뺜 at offset 뺜 * 빥, records its range
        /// and advances 뺜 in a ring. With A_0 true the lock is released during Read and A_1 says
        /// whether it is held. Example: 7232 bytes left with 16384-byte chunks and 뺜 = 2 gives
        /// range [32768, 40000), 뺑 = 0 and 빰 = true.
        /// </summary>
        private void 븹(bool A_0, ref bool A_1)
        {
            int num = Math.Min(뺑, 빥);
            int num2 = 뺜 * 빥;
            if (A_0)
            {
                System.Threading.Monitor.Exit(this);
                A_1 = false;
            }

            // A short read throws; 앦 swallows it, and on the inline path it reaches the caller.
            if (뺲.Read(ddt, num2, num) != num)
            {
                throw new System.IO.EndOfStreamException();
            }

            if (A_0)
            {
                System.Threading.Monitor.Enter(this);
                A_1 = true;
            }

            ddu[뺜].븹(num2, num2 + num);
            if (++뺜 == dds)
            {
                뺜 = 0;
            }

            if ((뺑 -= num) == 0)
            {
                빰 = true;
            }
        }

        /// <summary>
        /// Waits only when ddr is set, flagging 뺆 so that the next 비() pulses; Monitor.Wait gives
        /// up the lock while blocked.
        /// </summary>
        private void 븹()
        {
            if (ddr)
            {
                뺆 = true;
                System.Threading.Monitor.Wait(this);
            }
        }
    }

    /// <summary>
    /// Created only by 븹(sg_졇, sg_쌵, Stream, bool) in the chunked read setup with a non-null sg_쌵;
    /// 븹(sg_팦.akm) and 뺽 need it.
    /// </summary>
    internal sg_썬 dcr;

    internal int dcs;

    internal bool dct;

    internal bool dcu;

    /// <summary>
    /// Receives the double from 뼊, 뺜, 뻴 and 뻓(int).
    /// </summary>
    internal double dcw;

    internal sg_잗 dcx = sg_잗.dzn;

    internal bool dcy;

    internal sg_썋.켑 dcz;

    private System.Collections.Generic.List<sg_틙.agf> dda;

    /// <summary>
    /// Number of qd chunks used by the chunked read setup.
    /// </summary>
    protected static int dcv = 3;

    protected byte[] ddc;

    protected int ddd;

    /// <summary>
    /// dde, ddf and ddg hold the chunk index (-1 at first), the window end and the window position
    /// from ddh, apart from ddk and ddi.
    /// </summary>
    protected int dde;

    protected int ddf;

    protected int ddg;

    protected qd ddh;

    protected int ddi;

    /// <summary>
    /// Running total of bytes flushed to ddm by 비().
    /// </summary>
    protected int ddj;

    protected int ddk;

    protected int ddl;

    protected System.IO.Stream ddm;

    protected sg_싾<int> ddn;

    protected byte[] ddo;

    protected sg_썀 ddp;

    protected sg_쌵 ddq;

    protected sg_졇 뽗;

    protected sg_졝 뽢;

    protected sg_쾶 뽭;

    /// <summary>
    /// Most unread bytes ddc may hold while writing, and the spare size passed to qd; the
    /// constructor replaces the initializer.
    /// </summary>
    internal readonly int ddb = 8224;

    /// <summary>
    /// Indexes relative to the read cursor ddk, with no check against ddi.
    /// </summary>
    internal byte this[int A_0]
    {
        get
        {
            return ddc[ddk + A_0];
        }
        set
        {
            ddc[ddk + A_0] = value;
        }
    }

    internal sg_썷(int A_0)
    {
        ddb = A_0;
    }

    internal abstract void 야();

    internal abstract void 얇(string A_0);

    internal uint 비(uint A_0)
    {
        return sg_뻈.븹(A_0, ddc, ddk, 뽁());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int 뽁()
    {
        return ddi - ddk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_쾶 뼶()
    {
        return 뽭;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool 뼫()
    {
        return ddk != ddi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int 뼠()
    {
        return ddi - ddk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int 뼕()
    {
        return ddd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int 뼊()
    {
        return ddl;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_썀 뻿()
    {
        return ddp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_쌵 뻴()
    {
        return ddq;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_졇 뻩()
    {
        return 뽗;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_졝 뻞()
    {
        return 뽢;
    }

    /// <summary>
    /// An index out of range goes to 야 and returns 0; otherwise the stored value goes to ddq.뿛().뺆
    /// before it is returned.
    /// </summary>
    internal int 뽁(int A_0)
    {
        if (A_0 < ddn.뺜())
        {
            int num = ddn[A_0];
            ddq.뿛().뺆(num);
            return num;
        }

        야();
        return 0;
    }

    /// <summary>
    /// Steps back over the last four bytes and sets the data end there, so nothing is left to read
    /// and the next write starts at that position.
    /// </summary>
    internal void 뻓()
    {
        ddk -= 4;
        ddi = ddk;
    }

    /// <summary>
    /// Unlike 비(int), this tries no refill; a shortage goes straight to 야.
    /// </summary>
    internal void 뼶(int A_0)
    {
        if (뽁() < A_0)
        {
            야();
        }
    }

    internal void 뻈()
    {
        if (ddh != null)
        {
            ddh.빏();
        }
    }

    internal sg_썡<sg_팦.aha, sg_팦.aha.ahb> 븹(sg_팦.akm A_0)
    {
        if (A_0 != sg_팦.akm.비)
        {
            return dcr.dcq;
        }

        return dcr.비;
    }

    internal void 뺽()
    {
        dcr.븹();
        ddq.뿛().븹(ddn);
        ddn.빻();
    }

    /// <summary>
    /// Grows ddc only when A_0 exceeds its length; the new array's contents are not copied over,
    /// and in the chunked setup it comes from ddh.비 so that ddc and qd's buffer stay one array.
    /// </summary>
    internal byte[] 뼫(int A_0)
    {
        if (A_0 > ddc.Length)
        {
            ddc = ((ddh != null) ? ddh.비(A_0) : new byte[A_0]);
        }

        return ddc;
    }

    /// <summary>
    /// With A_3 true, reads go through a qd of dcv chunks of 16384 bytes plus ddb spare bytes, with
    /// ddc as qd's buffer; otherwise ddm is the stream that 비() writes ddc to.
    /// </summary>
    internal void 븹(sg_졇 A_0, sg_쌵 A_1, System.IO.Stream A_2, bool A_3)
    {
        뽗 = A_0;
        ddq = A_1;
        dde = -1;
        if (A_3)
        {
            ddh = new qd(A_2, dcv, 16384, ddb);
            ddc = ddh.빚();
            if (A_1 != null)
            {
                dcr = new sg_썬(A_1);
            }
        }
        else
        {
            ddm = A_2;
            ddc = new byte[16384];
            dcz = new sg_썋.켑();
        }

        ddo = new byte[8];
    }

    internal void 븹(sg_썀 A_0)
    {
        ddp = A_0;
    }

    internal void 븹(sg_쾶 A_0)
    {
        뽭 = A_0;
    }

    /// <summary>
    /// Copies A_2 bytes out in pieces and calls 앱 whenever the unread data runs out; 10 bytes with
    /// 6 unread take 6, call 앱, then take 4.
    /// </summary>
    internal void 비(byte[] A_0, int A_1, int A_2)
    {
        while (true)
        {
            int num = Math.Min(A_2, ddi - ddk);
            sg_쇠.븹(ddc, ddk, A_0, A_1, num);
            ddk += num;
            A_1 += num;
            A_2 -= num;
            if (A_2 == 0)
            {
                break;
            }

            앱();
        }
    }

    internal virtual void 앱()
    {
        야();
    }

    internal byte[] 뼠(int A_0)
    {
        byte[] array = new byte[A_0];
        비(array, 0, A_0);
        return array;
    }

    /// <summary>
    /// Needs A_0 unread bytes, else 야; the new object gets ddc and the cursor's position before the
    /// cursor moves past the bytes.
    /// </summary>
    internal void 븹(int A_0, out sg_썋.썖.빏 A_1, sg_썋.싳 A_2)
    {
        if (A_0 > 뽁())
        {
            야();
        }

        A_1 = new sg_썋.썖.빏(ddc, A_0, ddk, A_2);
        ddk += A_0;
    }

    internal byte 뺲()
    {
        if (ddi > ddk)
        {
            return ddc[ddk++];
        }

        비(ddo, 0, 1);
        return ddo[0];
    }

    internal byte 뼕(int A_0)
    {
        return ddc[ddk + A_0];
    }

    /// <summary>
    /// Peeks at the double at ddk + A_0 and leaves the cursor where it is. NaN and infinities
    /// return false because they fail the &lt;= test; magnitudes below 2.2250738585072014E-308
    /// become 0.0 and return true.
    /// </summary>
    internal bool 뼊(int A_0)
    {
        double num = (dcw = BitConverter.ToDouble(ddc, ddk + A_0));
        double num2 = Math.Abs(num);
        if (num2 <= 1.7976931348623157E+308)
        {
            if (num2 >= 2.2250738585072014E-308)
            {
                return true;
            }

            dcw = 0.0;
            return true;
        }

        return false;
    }

    internal char 뺧()
    {
        return (char)((int)빰());
    }

    /// <summary>
    /// A_0 == 0 reads a one-byte character, any other value a two-byte one.
    /// </summary>
    internal char 뻿(int A_0)
    {
        if (A_0 == 0)
        {
            return (char)((int)뺲());
        }

        return (char)((int)빰());
    }

    /// <summary>
    /// The cursor moves 8 bytes whatever sg_뻈.븹 returns for dcw.
    /// </summary>
    internal bool 뺜()
    {
        if (ddi - ddk >= 8)
        {
            dcw = BitConverter.ToDouble(ddc, ddk);
            ddk += 8;
            return sg_뻈.븹(ref dcw);
        }

        비(ddo, 0, 8);
        dcw = BitConverter.ToDouble(ddo, 0);
        return sg_뻈.븹(ref dcw);
    }

    internal bool 뻴(int A_0)
    {
        dcw = BitConverter.ToDouble(ddc, ddk + A_0);
        return sg_뻈.븹(ref dcw);
    }

    /// <summary>
    /// A_0 changes only when 뺜 returns true, yet the 8 bytes are consumed either way.
    /// </summary>
    internal void 븹(ref double A_0)
    {
        if (뺜())
        {
            A_0 = dcw;
        }
    }

    /// <summary>
    /// Signed little-endian: the bytes FE FF give -2.
    /// </summary>
    internal short 뺑()
    {
        if (ddi - ddk >= 2)
        {
            short result = (short)(ddc[ddk] | (ddc[ddk + 1] << 8));
            ddk += 2;
            return result;
        }

        비(ddo, 0, 2);
        return (short)(ddo[0] | (ddo[1] << 8));
    }

    internal short 뻩(int A_0)
    {
        A_0 += ddk;
        return (short)(ddc[A_0] | (ddc[A_0 + 1] << 8));
    }

    /// <summary>
    /// Little-endian: the bytes 01 02 03 04 give 0x04030201.
    /// </summary>
    internal int 뺆()
    {
        if (ddi - ddk >= 4)
        {
            int result = ((ddc[ddk + 3] << 8 | ddc[ddk + 2]) << 8 | ddc[ddk + 1]) << 8 | ddc[ddk];
            ddk += 4;
            return result;
        }

        비(ddo, 0, 4);
        return ((ddo[3] << 8 | ddo[2]) << 8 | ddo[1]) << 8 | ddo[0];
    }

    internal int 뻞(int A_0)
    {
        A_0 += ddk;
        return ((ddc[A_0 + 3] << 8 | ddc[A_0 + 2]) << 8 | ddc[A_0 + 1]) << 8 | ddc[A_0];
    }

    internal SpreadsheetGear.Color 빻()
    {
        return ddq.비((int)빰());
    }

    /// <summary>
    /// Decodes like qf.븹(uint) but on 4 bytes peeked at ddk + A_0, leaving the result in dcw; an
    /// all-ones exponent returns ValueError.Num and leaves dcw unchanged.
    /// </summary>
    internal SpreadsheetGear.ValueError 뻓(int A_0)
    {
        uint num = 뺧(A_0);
        switch (num & 3u)
        {
            case 2u:
                num = (uint)((int)num >> 2);
                dcw = (int)num;
                break;
            case 3u:
                num = (uint)((int)num >> 2);
                dcw = (int)num / 100.0;
                break;
            default:
                {
                    uint num2 = num << 1 >> 21;
                    if (num2 < 2047)
                    {
                        if (num2 != 0)
                        {
                            uint num3 = num & 0xFFFFFFFCu;
                            if (num3 == 0)
                            {
                                dcw = 0.0;
                                break;
                            }

                            dcw = sg_뻈.비((long)num3 << 32);
                            if ((num & 1) == 0)
                            {
                                break;
                            }

                            dcw /= 100.0;
                            if (Math.Abs(dcw) >= 2.2250738585072014E-308)
                            {
                                break;
                            }
                        }

                        dcw = 0.0;
                        break;
                    }

                    return SpreadsheetGear.ValueError.Num;
                }
        }

        return SpreadsheetGear.ValueError.None;
    }

    /// <summary>
    /// A count of 0 returns at once without touching dcx.
    /// </summary>
    internal string 뻈(int A_0)
    {
        if (A_0 == 0)
        {
            return "";
        }

        dcx.비((char)뺲());
        while (--A_0 != 0)
        {
            dcx.빏((char)뺲());
        }

        return dcx.ToString();
    }

    /// <summary>
    /// Reads a field of A_0 two-byte characters that ends early at a zero character and skips the
    /// rest of the field, so the cursor always moves 2 * A_0 bytes; with A_0 = 5 and a zero third
    /// character, two characters are read and then 4 bytes skipped.
    /// </summary>
    internal string 뺽(int A_0)
    {
        dcx.뺲(0);
        while (A_0 != 0)
        {
            char c = 뺧();
            A_0--;
            if (c != 0)
            {
                dcx.빏(c);
            }
            else
            {
                뺜(A_0 * 2);
                break;
            }
        }

        return dcx.ToString();
    }

    internal ushort 빰()
    {
        if (ddi - ddk >= 2)
        {
            ushort result = (ushort)(ddc[ddk] | (ddc[ddk + 1] << 8));
            ddk += 2;
            return result;
        }

        비(ddo, 0, 2);
        return (ushort)(ddo[0] | (ddo[1] << 8));
    }

    internal static int 븹(byte[] A_0, int A_1)
    {
        return sg_쇠.빥(A_0, A_1);
    }

    internal int 뺲(int A_0)
    {
        return 븹(ddc, A_0 + ddk);
    }

    internal uint 빥()
    {
        if (ddi - ddk >= 4)
        {
            int num = ((ddc[ddk + 3] << 8 | ddc[ddk + 2]) << 8 | ddc[ddk + 1]) << 8 | ddc[ddk];
            ddk += 4;
            return (uint)num;
        }

        비(ddo, 0, 4);
        return (((uint)ddo[3] << 8 | ddo[2]) << 8 | ddo[1]) << 8 | ddo[0];
    }

    internal uint 뺧(int A_0)
    {
        A_0 += ddk;
        return (((uint)ddc[A_0 + 3] << 8 | ddc[A_0 + 2]) << 8 | ddc[A_0 + 1]) << 8 | ddc[A_0];
    }

    /// <summary>
    /// True when either byte is nonzero.
    /// </summary>
    internal bool 빚()
    {
        if (ddi - ddk >= 2)
        {
            bool result = (ddc[ddk] | ddc[ddk + 1]) != 0;
            ddk += 2;
            return result;
        }

        비(ddo, 0, 2);
        return (ddo[0] | ddo[1]) != 0;
    }

    internal void 빏()
    {
        ddl = (ddd = 0);
    }

    internal void 븹(int A_0, int A_1)
    {
        ddl = A_0;
        ddd = A_1;
    }

    /// <summary>
    /// Writes ddc from index 0 up to ddi, adds that count to ddj and empties the buffer.
    /// </summary>
    internal void 비()
    {
        ddm.Write(ddc, 0, ddi);
        ddj += ddi;
        ddk = (ddi = 0);
    }

    internal void 뺜(int A_0)
    {
        while (true)
        {
            int num = Math.Min(A_0, ddi - ddk);
            ddk += num;
            A_0 -= num;
            if (A_0 == 0)
            {
                break;
            }

            앱();
        }
    }

    /// <summary>
    /// Moves the cursor without a bound check.
    /// </summary>
    internal void 뺑(int A_0)
    {
        ddk += A_0;
    }

    /// <summary>
    /// Room is ddb less the unread span ddi - ddk; each time it runs out, 얒 is called, and the loop
    /// goes on until every byte is placed.
    /// </summary>
    internal void 븹(byte[] A_0, int A_1, int A_2)
    {
        while (true)
        {
            int num = Math.Min(A_2, ddb - (ddi - ddk));
            sg_쇠.븹(A_0, A_1, ddc, ddi, num);
            ddi += num;
            A_1 += num;
            A_2 -= num;
            if (A_2 == 0)
            {
                break;
            }

            얒();
        }
    }

    internal virtual void 얒()
    {
    }

    internal void 븹(byte[] A_0)
    {
        this.븹(A_0, 0, A_0.Length);
    }

    internal void 뺆(int A_0)
    {
        if (ddb - 뼠() >= 1)
        {
            ddc[ddi++] = (byte)A_0;
            return;
        }

        ddo[0] = (byte)A_0;
        this.븹(ddo, 0, 1);
    }

    internal void 븹(char A_0)
    {
        빚(A_0);
    }

    /// <summary>
    /// Two bytes per UTF-16 code unit, low byte first.
    /// </summary>
    internal void 비(string A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            this.븹(A_0[i]);
        }
    }

    /// <summary>
    /// One byte per character with the high byte dropped, so U+20AC is written as 0xAC.
    /// </summary>
    internal void 븹(string A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            뺆(A_0[i]);
        }
    }

    internal void 빻(int A_0)
    {
        if (ddb - 뼠() >= 2)
        {
            ddc[ddi] = (byte)A_0;
            ddc[ddi + 1] = (byte)(A_0 >> 8);
            ddi += 2;
            return;
        }

        ddo[0] = (byte)A_0;
        ddo[1] = (byte)(A_0 >> 8);
        this.븹(ddo, 0, 2);
    }

    internal void 빰(int A_0)
    {
        if (ddb - 뼠() >= 4)
        {
            ddc[ddi] = (byte)A_0;
            ddc[ddi + 1] = (byte)(A_0 >> 8);
            ddc[ddi + 2] = (byte)(A_0 >> 16);
            ddc[ddi + 3] = (byte)(A_0 >> 24);
            ddi += 4;
            return;
        }

        ddo[0] = (byte)A_0;
        ddo[1] = (byte)(A_0 >> 8);
        ddo[2] = (byte)(A_0 >> 16);
        ddo[3] = (byte)(A_0 >> 24);
        this.븹(ddo, 0, 4);
    }

    /// <summary>
    /// Writes the 64-bit value from sg_뻈.뻓 as two little-endian words, low word first, as 븹(double)
    /// below does.
    /// </summary>
    internal void 비(double A_0)
    {
        ulong num = (ulong)sg_뻈.뻓(A_0);
        uint val = (uint)(num >> 32);
        this.븹((uint)num);
        this.븹(val);
    }

    internal void 븹(double A_0)
    {
        ulong num = (ulong)sg_뻈.뻓(A_0);
        uint val = (uint)(num >> 32);
        this.븹((uint)num);
        this.븹(val);
    }

    /// <summary>
    /// Writes all 8 bytes, low half first; 븹(ref qf) writes only the 4-byte 빏, which is valid when
    /// qf.븹(double) returned true.
    /// </summary>
    internal void 비(ref qf A_0)
    {
        this.븹(A_0.비);
        this.븹(A_0.ddy);
    }

    internal void 븹(ref qf A_0)
    {
        this.븹(A_0.빏);
    }

    /// <summary>
    /// Reverses the three low bytes and drops the top byte: 0x123456 is written as the bytes 12 34
    /// 56 00.
    /// </summary>
    internal void 빥(int A_0)
    {
        int num = (A_0 >> 16) & 0xFF;
        int num2 = (A_0 >> 8) & 0xFF;
        int num3 = A_0 & 0xFF;
        빰(num | (num2 << 8) | (num3 << 16));
    }

    internal void 빚(int A_0)
    {
        if (ddb - 뼠() >= 2)
        {
            ddc[ddi] = (byte)A_0;
            ddc[ddi + 1] = (byte)(A_0 >> 8);
            ddi += 2;
            return;
        }

        ddo[0] = (byte)A_0;
        ddo[1] = (byte)(A_0 >> 8);
        this.븹(ddo, 0, 2);
    }

    internal void 븹(uint A_0)
    {
        if (ddb - 뼠() >= 4)
        {
            ddc[ddi] = (byte)A_0;
            ddc[ddi + 1] = (byte)(A_0 >> 8);
            ddc[ddi + 2] = (byte)(A_0 >> 16);
            ddc[ddi + 3] = (byte)(A_0 >> 24);
            ddi += 4;
            return;
        }

        ddo[0] = (byte)A_0;
        ddo[1] = (byte)(A_0 >> 8);
        ddo[2] = (byte)(A_0 >> 16);
        ddo[3] = (byte)(A_0 >> 24);
        this.븹(ddo, 0, 4);
    }

    internal void 븹(bool A_0)
    {
        if (ddb - 뼠() >= 2)
        {
            ddc[ddi] = (byte)(A_0 ? 1 : 0);
            ddc[ddi + 1] = 0;
            ddi += 2;
            return;
        }

        ddo[0] = (byte)(A_0 ? 1 : 0);
        ddo[1] = 0;
        this.븹(ddo, 0, 2);
    }

    /// <summary>
    /// Writes A_0 zero bytes, filling up to the ddb limit on each pass and calling 얒 between
    /// passes.
    /// </summary>
    internal void 빏(int A_0)
    {
        while (true)
        {
            int num = ddi + Math.Min(A_0, ddb - 뼠());
            A_0 -= num - ddi;
            while (ddi < num)
            {
                ddc[ddi++] = 0;
            }

            if (A_0 == 0)
            {
                break;
            }

            얒();
        }
    }

    /// <summary>
    /// Chart, VisualBasicModule and Excel4MacroSheet have their own codes; every other sheet type
    /// maps to qc.빏.
    /// </summary>
    internal static qc 븹(SpreadsheetGear.SheetType A_0)
    {
        switch (A_0)
        {
            case SpreadsheetGear.SheetType.Chart:
                return qc.빚;
            case SpreadsheetGear.SheetType.VisualBasicModule:
                return qc.비;
            case SpreadsheetGear.SheetType.Excel4MacroSheet:
                return qc.빥;
            default:
                return qc.빏;
        }
    }

    /// <summary>
    /// Returns the same list each time, emptied, so a result is valid only until the next call.
    /// </summary>
    internal System.Collections.Generic.List<sg_틙.agf> 븹()
    {
        if (dda == null)
        {
            dda = new System.Collections.Generic.List<sg_틙.agf>();
        }

        dda.Clear();
        return dda;
    }

    /// <summary>
    /// Asks ddh for more bytes only when the window is short of A_0; the chunked read setup is
    /// required.
    /// </summary>
    protected void 비(int A_0)
    {
        if (ddf - ddg < A_0)
        {
            this.븹(A_0);
        }
    }

    /// <summary>
    /// For requests up to ddb, an empty window moves to the next chunk and a partial one is
    /// extended by the shortfall, e.g. 4 bytes on hand and A_0 = 10 ask for 6. A larger request, or
    /// one still short afterwards, goes to 야.
    /// </summary>
    private void 븹(int A_0)
    {
        if (A_0 <= ddb)
        {
            if (ddg == ddf)
            {
                ddh.븹(ref ddg, ref ddf, ref dde);
            }
            else
            {
                ddh.븹(ref ddf, A_0 - (ddf - ddg));
            }
        }

        if (ddf - ddg < A_0)
        {
            야();
        }
    }
}
