/*
 * Walks chains of nodes and linked items held by rs, evaluating each one and stopping as soon as
 * 섄() returns true. Long node ranges can be split into fixed-size chunks run through Parallel.For,
 * where each task gets its own rr local whose dnk field is used as its evaluation state. Repeated
 * passes over a sheet's item list run up to a pass limit read from dpc, and 샂() sets the change
 * size at which item.뺜().뺜() is called. The dqo array, walked outward from the current frame dnl,
 * is used to resolve sheets and move items between them. rt exposes a slice of dnk's values as
 * IArguments, and rv keeps a running sum with overflow and cancellation checks.
 */
using System;
using System.Threading.Tasks;
using SpreadsheetGear.CustomFunctions;

namespace SpreadsheetGear.Processing
{
internal sealed partial class sg_쓌 : sg_윴
{
internal partial struct rs
{
private static object[] dot = new object[0];
private static readonly char[] dpa = new char[] {'M', 'D', 'C', 'L', 'X', 'V', 'I'};
private static readonly short[] dpb = new short[] {1000, 500, 100, 50, 10, 5, 1};
internal static long dqh = sg_쇊.빥() / 10000L;

/// <summary>
/// Follows the node chain through 뾙() from index, stopping at the first node whose 뺆() value is no
/// greater than dga. That node is positioned at (dfw, last), and dnl is copied into dpr before
/// dpr.빚(index). The loop body runs at least once even when index starts at 0, and false is
/// returned if the chain reaches index 0 without a match.
/// </summary>
internal bool 빏(int index)
{
    sg_쏏.qt[] nodes = 솿();
    빰(nodes[index].뽸());
    do
    {
        int last = nodes[index].뺆();
        if (last <= nodes[index].dga)
        {
            븹(nodes[index].dfw, last);
            dpr = dnl;
            dpr.빚(index);
            return 빰();
        }
        index = nodes[index].뾙();
    } while (index != 0);
    return false;
}

/// <summary>
/// The chain that starts at sheet.뾤() is tried first. Then, only when sg_샣.븹 is false, each dyj
/// group is walked in order. The first group with count 0 ends the scan, and entry 0 of each group
/// is skipped because j starts at 1. The method returns true as soon as any call does.
/// </summary>
internal bool 빥(sg_윓 sheet)
{
    빰(sheet);
    int first = sheet.뾤();
    if (first != 0)
    {
        sheet.뻈();
        if (빚(first))
            return true;
    }
    if (!sg_샣.븹)
    {
        for (int i = 0; i < sheet.dyj.Length; i++)
        {
            int count = sheet.dyj[i].빚();
            sg_윓.ua[] entries = sheet.dyj[i].빏();
            if (count == 0)
                break;
            sheet.뻈();
            for (int j = 1; j < count; j++)
            {
                if (비(sheet, entries[j].dyt))
                    return true;
            }
        }
    }
    return false;
}

/// <summary>
/// Builds the Parallel.For localInit and localFinally delegates from dpj once. 븹(int, …) creates
/// them lazily when dqi is still null.
/// </summary>
private void 빥()
{
    dqj = new Func<rr>(dpj.븹);
    dqi = new Action<rr>(dpj.븹);
}

/// <summary>
/// dqk holds the sg_쀨.븹() value while the loop runs, and the caller's value is put back afterwards.
/// count is the number of chunks, not the number of cells. The result comes from 섄() after all
/// chunks finish, so a break from any chunk is reported here.
/// </summary>
internal bool 븹(int count, Func<int, ParallelLoopState, rr, rr> body)
{
    int saved = dqk;
    dqk = sg_쀨.븹();
    if (dqi == null)
        빥();
    Parallel.For<rr>(0, count, dqj, body, dqi);
    dqk = saved;
    return 섄();
}

/// <summary>
/// Each node covers the positions after dfy up to dga. For example, dfy 10 and dga 14 gives count 4
/// and positions 11 to 14. Nodes are visited through 뾙() until an index of 0 or less is reached,
/// and 섄() is checked before each node so work stops early once it reports true.
/// </summary>
internal bool 비(sg_윓 sheet, int index)
{
    rw work = null;
    sg_쏏.qt[] nodes = 솿();
    ref sg_쏏.qt node = ref nodes[index];
    빰(node.뽸());
    while (true)
    {
        if (섄())
            return true;
        int first = node.dfy;
        int count = node.dga - first;
        first++;
        if (count > 1)
        {
            bool handled = false;
            if (sg_샣.븹)
            {
                // 븹(index, ref first, ref count) may use up part of the range and move first
                // forward. The node is treated as done only when count reaches 0.
                if (node.뺑())
                {
                    븹(node.dfw, first);
                    븹(index, ref first, ref count);
                    handled = count == 0;
                }
                if (!handled)
                {
                    int chunk = node.빻();
                    // A chunk size of 65535 turns splitting off. For example, count 10 with chunk
                    // 4 gives (10 + 3) / 4 = 3 parallel chunks.
                    if (count > chunk && chunk != 65535)
                    {
                        // One rw is cached in dql and reused across calls, so its body delegate is
                        // built only once. Its nodes array is set once per call, before the first
                        // split.
                        if (work == null)
                        {
                            work = dql;
                            if (work == null)
                            {
                                work = new rw();
                                dql = work;
                            }
                            work.nodes = nodes;
                        }
                        work.start = first;
                        work.chunkSize = chunk;
                        work.nodeIndex = index;
                        if (븹((count + chunk - 1) / chunk, work.body))
                            return true;
                        handled = true;
                    }
                }
            }
            if (!handled)
            {
                븹(node.dfw, first);
                if (node.뽢().븹(ref this, count))
                    return true;
            }
        }
        else if (count == 1)
        {
            븹(node.dfw, first);
            node.뽢().악(ref this);
        }
        node.뿛();
        index = node.뾙();
        if (index <= 0)
            break;
        node = ref nodes[index];
    }
    return 섄();
}

/// <summary>
/// Once item.쁔() sets 쇶, every later item is processed. Otherwise the loop stops at the first item
/// whose 뿱() is false. The | operator does not short-circuit, so 뿱() is called even when 쇶 is
/// already true.
/// </summary>
private bool 비(sg_쏏.qs item)
{
    if (item.쁔())
        쇶 = true;
    while (true)
    {
        if (!item.뽁())
        {
            dpr.뾙();
            return false;
        }
        if (!(item.뿱() | 쇶))
            return false;
        // dpr is set to the next item before evaluation, and the loop continues from dpr
        // afterwards. Anything that moves dpr during 악 therefore changes which item comes next.
        dpr = item.쁟();
        븹(ref item);
        item.뻴();
        item.빏().악(ref this);
        item.뻞();
        item.뻩();
        item = dpr;
        if (item.뾯())
            return false;
        if (섄())
            return true;
    }
}

/// <summary>
/// Items are evaluated in chain order. The first item whose 뺜().뾃() is true hands the rest of the
/// chain to 비(item), the unconditional loop.
/// </summary>
private bool 븹(sg_쏏.qs item)
{
    while (true)
    {
        if (!item.뽁())
        {
            dpr.뾙();
            return false;
        }
        dpr = item.쁟();
        if (item.뺜().뾃())
            return 비(item);
        // The value before evaluation is read only for items of kind hn.비; other kinds use 0.
        double before = item.삀() == sg_썀.hn.비 ? item.삋() : 0d;
        븹(ref item);
        item.뻴();
        item.빏().악(ref this);
        item.뻞();
        item.뻩();
        sg_썀.hn kind = item.삀();
        // item.뺜().뺜() runs when a hn.비 value moved by at least 샂(), or when the kind became
        // default and the old value had at least that size. For example, 3.0 becoming 3.5 with 샂()
        // at 0.001 triggers it.
        if (kind != default(sg_썀.hn))
        {
            if (kind == sg_썀.hn.비 && Math.Abs(item.삋() - before) >= 샂())
                item.뺜().뺜();
        }
        else if (Math.Abs(before) >= 샂())
        {
            item.뺜().뺜();
        }
        item = dpr;
        if (item.뾯())
            return false;
        if (섄())
            return true;
    }
}

/// <summary>
/// Resolves the target from doo, or from 솞() when doo is null. If the target did not change, only
/// dol is reset to 0. Otherwise position is kept only when the target is the sheet passed in.
/// </summary>
internal void 븹(sg_윓 sheet, int position)
{
    sg_윓 target = sheet.븹(doo == null ? 솞() : doo, dnl.뽗());
    if ((object)doo == (object)target)
    {
        dol = 0;
        return;
    }
    doo = target;
    dol = (object)target == (object)sheet ? position : 0;
}

/// <summary>
/// 븹 is returned after switching to sheet in two cases. The first is when sheet's 뼕() is below the
/// current sheet's and its 뼊() is above it. The second is when its 뼕() is not lower and it is a
/// different sheet. Every other case leaves the state alone and returns 비 | 빏.
/// </summary>
internal sg_썋.od.of 빚(sg_윓 sheet)
{
    if (sheet.뼕() < 솞().뼕())
    {
        if (sheet.뼊() > 솞().뼊())
        {
            븹(sheet, 0);
            return sg_썋.od.of.븹;
        }
    }
    else if ((object)sheet != (object)솞())
    {
        븹(sheet, 0);
        return sg_썋.od.of.븹;
    }
    return sg_썋.od.of.비 | sg_썋.od.of.빏;
}

/// <summary>
/// Prepares the sheet's item list and then runs passes. There is one pass when dpc.Iteration is
/// false, otherwise at most MaxIterations. With MaxIterations 100, 쇶 is forced on for pass 100
/// because dpn has reached 1, and dpn then drops to 0 and ends the loop. sheet.뺧() is skipped on
/// the early true return.
/// </summary>
internal bool 빏(sg_윓 sheet)
{
    sg_쏏.qs item = sheet.뾎();
    if (!item.뾯())
    {
        sheet.뺆();
        sg_윓.븹(솿(), sheet.뾤());
        while (!item.뾯())
        {
            item.뺆();
            item.쁵();
        }
        dpn = dpc.Iteration ? dpc.MaxIterations : 1;
        sg_쏏.qs current, next;
        do
        {
            쇶 = dpn == 1 || sheet.뽢();
            sheet.뻈();
            if (븹(sheet.뾎()))
                return true;
            if (!sheet.뾃())
                break;
            sheet.뻓();
            dpn--;
            if (dpn == 0)
                break;
            // Finds the first item whose 뿱() is false and passes it, and every later item whose
            // 뿱() is false, to sheet.비. This continues until next.빏(ref current) returns true.
            if (sheet.뽢())
            {
                current = sheet.뾎();
                while (!current.뾯())
                {
                    if (!current.뿱())
                    {
                        next = current.쁟();
                        if (next.뾯())
                            break;
                        sheet.비(current);
                        while (!next.빏(ref current))
                        {
                            item = next;
                            next = item.쁟();
                            if (!item.뿱())
                                sheet.비(item);
                        }
                        break;
                    }
                    current.쁵();
                }
                sheet.뺽();
            }
            sheet.뻈();
            sheet.븹(false);
            dpi.빏();
        } while (!sheet.뾎().뾯());
    }
    sheet.뺧();
    return false;
}

/// <summary>
/// Unwinds the whole 숢 stack from the top. The loop ends only as each 솴 call lowers 숭.
/// </summary>
private void 빚()
{
    while (숭 > 0)
        숢[숭 - 1].솴(ref this);
}

/// <summary>
/// Same as 빚() but stops once 숭 is down to depth.
/// </summary>
internal void 비(int depth)
{
    while (숭 > depth)
        숢[숭 - 1].솴(ref this);
}

/// <summary>
/// Walks frames outward from dnl through dqo[dqp - 1] down to dqo[0]. Each frame is moved into
/// sheet until a frame's owner has a 뼕() above sheet's, the frames run out, or an empty frame is
/// reached.
/// </summary>
private void 비(sg_윓 sheet)
{
    솞().븹(sheet, false);
    sg_쏏.qs item;
    if ((object)sheet != (object)dpd.뺜())
    {
        item = sg_쏏.qs.뺧();
        if (!dpd.쀳())
        {
            dpr.비(ref dpd);
            sheet.빏(dpd);
            sheet.뺆();
        }
    }
    else
    {
        item = dpd;
        item.쁵();
    }
    ref sg_쏏.qs frame = ref dnl;
    int level = dqp - 1;
    do
    {
        ref sg_썀.hb entry = ref frame.뽸()[frame.뽢()];
        dpr.비(ref frame);
        sg_윓 owner = entry.빥(dpc);
        if (sheet.뼕() < owner.뼕())
            break;
        sheet.빏(ref item, ref frame);
        if (level < 0)
            break;
        frame = ref dqo[level--].dqz;
    } while (!frame.뾯());
    dnv = sheet;
    sheet.뺆();
}

/// <summary>
/// Moves each frame into its owner's 뼠()[pool] sheet. item is refetched whenever it is empty or
/// belongs to another sheet. The walk continues while owners rank below pool by 뼊().
/// </summary>
private void 븹(RENNOTIA.SS.PoolType pool)
{
    ref sg_쏏.qs frame = ref dnl;
    int level = dqp - 1;
    sg_쏏.qs item = sg_쏏.qs.뺧();
    sg_윓 owner = frame.뽸()[frame.뽢()].빥(dpc);
    do
    {
        dpr.비(ref frame);
        sg_윓 target = owner.뼠()[pool];
        owner.븹(target, false);
        if (item.뾯() || (object)item.뺜() != (object)target)
            item = target.뾎();
        target.비(ref item, ref frame);
        target.뺆();
        if (level < 0)
            break;
        frame = ref dqo[level--].dqz;
        if (frame.뾯())
            break;
        owner = frame.뽸()[frame.뽢()].빥(dpc);
    } while ((int)owner.뼊() < (int)pool);
    dnv = dnl.뺜();
}

/// <summary>
/// The depth from 쁔() is recorded before evaluation. The 숢 stack is fully unwound only when that
/// depth was 0.
/// </summary>
private void 빏()
{
    비();
    int depth = 쁔();
    븹((sg_썋.od)sg_썋.oo.빏);
    dpd.빏().쒶(ref this);
    if (dpd.뺜().뽸())
        dpd.뺜().뺜();
    if (depth == 0)
        빚();
}

/// <summary>
/// Starting from 솞(), sheet is resolved again through each outer frame whose owner differs from the
/// previous one. It stops at the first empty frame.
/// </summary>
private sg_윓 븹(sg_윓 sheet)
{
    sg_윓 owner = 솞();
    sheet = sheet.븹(owner, dnl.뽗());
    int level = dqp - 1;
    while (level >= 0)
    {
        ref sg_쏏.qs frame = ref dqo[level--].dqz;
        if (frame.뾯())
            break;
        sg_윓 next = frame.뽸()[frame.뽢()].빥(dpc);
        if ((object)owner != (object)next)
        {
            owner = next;
            sheet = sheet.븹(owner, dnl.뽗());
        }
    }
    return sheet;
}

/// <summary>
/// New capacity is 1.5 times 쉤, at least 4, and at least required. For example, 쉤 10 gives 15, and
/// required 20 raises it to 20. The new slots are filled with fresh 켑 values, so afterwards 쉤
/// equals 쉎.Length.
/// </summary>
private void 븹(int required)
{
    int capacity = 쉤 * 3 / 2;
    if (capacity < 4)
        capacity = 4;
    if (capacity < required)
        capacity = required;
    sg_쇠.븹<sg_썋.켑>(ref 쉎, capacity);
    while (쉤 < 쉎.Length)
    {
        쉎[쉤] = new sg_썋.켑();
        쉤++;
    }
}

private void 비()
{
    dpd.뿐();
    뽁();
    쀝();
    븹(ref dpd);
    dpd.뻴();
}

/// <summary>
/// Calls 뺑() on each frame's entry, moving outward from dnl through dqo[dqp - 1] downward, until
/// frame.빏(ref dpd) returns true.
/// </summary>
private void 븹()
{
    ref sg_쏏.qs frame = ref dnl;
    int level = dqp;
    while (true)
    {
        frame.뽸()[frame.뽢()].뺑();
        if (frame.빏(ref dpd))
            break;
        frame = ref dqo[--level].dqz;
    }
}

/// <summary>
/// Exposes positions start to start + count - 1 of owner.dnk.쁪() as IArguments. Index checks are
/// against count rather than the array length, and an out-of-range index throws
/// IndexOutOfRangeException.
/// </summary>
private class rt : IArguments
{
    private int start;
    private int count;
    private rr owner;

    internal rt(rr owner)
    {
        this.owner = owner;
    }

    internal void 븹(int start, int count)
    {
        this.start = start;
        this.count = count;
    }

    private sg_썋.켑[] Values
    {
        get { return owner.dnk.쁪(); }
    }

    IValue IArguments.this[int index]
    {
        get
        {
            if (index >= 0 && index < count)
            {
                sg_썋.켑 value = Values[start + index];
                value.뺽(ref owner.dnk);
                return value;
            }
            throw new IndexOutOfRangeException();
        }
    }

    int IArguments.Count
    {
        get { return count; }
    }

    int IArguments.CurrentColumn
    {
        get { return owner.dnk.쇊(); }
    }

    /// <summary>
    /// Returns null when there is no current item. Otherwise the item's entry is written into dpy,
    /// and the finally block restores dnk's item even if that write throws.
    /// </summary>
    string IArguments.CurrentFormula
    {
        get
        {
            sg_쏏.qs item = owner.dnk.dnl;
            if (item.뾯())
                return null;
            owner.dnk.쀒();
            try
            {
                sg_졇 book = owner.dnk.dpc;
                item.뽸()[item.뽢()].븹(book, ref owner.dnk, item.뽌(), ref owner.dnk.dpy, book.섄(), true);
                return owner.dnk.dpy.ToString();
            }
            finally
            {
                owner.dnk.븹(ref item);
            }
        }
    }

    int IArguments.CurrentRow
    {
        get { return owner.dnk.솓(); }
    }

    string IArguments.CurrentFunctionName
    {
        get { return owner.dnk.쇫.븹(true); }
    }

    IWorksheet IArguments.CurrentWorksheet
    {
        get { return owner.dnk.셜(); }
    }

    void IArguments.ClearError()
    {
        owner.dnk.쀝();
    }

    void IArguments.GetArrayDimensions(int index, out int rows, out int columns)
    {
        // Non-array values report 1 by 1, because the outputs are set before 븹 may change them.
        rows = columns = 1;
        if (index >= 0 && index < count)
        {
            Values[start + index].븹(ref rows, ref columns);
            return;
        }
        throw new IndexOutOfRangeException();
    }

    /// <summary>
    /// Returns true only when the current item's 빏() is an sg_썋.쐲. The ref arguments are then set
    /// from its range and are otherwise left unchanged.
    /// </summary>
    bool IArguments.GetArrayFormulaInfo(ref int row, ref int column, ref int rowCount, ref int columnCount)
    {
        if (!owner.dnk.dnl.뾯())
        {
            sg_썋.쐲 formula = (object)owner.dnk.dnl.빏() as sg_썋.쐲;
            if (formula != null)
            {
                sg_읠 range = formula.쎘();
                row = range.뺽();
                column = range.뼕();
                rowCount = range.뺲();
                columnCount = range.뼊();
                return true;
            }
        }
        return false;
    }

    IValue IArguments.GetArrayValue(int index, int row, int column)
    {
        if (index >= 0 && index < count)
        {
            // row and column are checked against the value's dimensions, which default to 1 by 1.
            // The result slot comes from 솈() between 뼫() and 뾃().
            int rows = 1, columns = 1;
            sg_썋.켑 value = Values[start + index];
            value.븹(ref rows, ref columns);
            if (row >= 0 && row < rows && column >= 0 && column < columns)
            {
                owner.dnk.뼫();
                sg_썋.켑 result = owner.dnk.솈();
                value.비(ref owner.dnk, row, column, (sg_썋.썷)result);
                owner.dnk.뾃();
                return result;
            }
        }
        throw new IndexOutOfRangeException();
    }

    bool IArguments.GetLogical(int index)
    {
        if (index >= 0 && index < count)
            return Values[start + index].뻴(ref owner.dnk);
        throw new IndexOutOfRangeException();
    }

    double IArguments.GetNumber(int index)
    {
        if (index >= 0 && index < count)
            return Values[start + index].뻓(ref owner.dnk);
        throw new IndexOutOfRangeException();
    }

    /// <summary>
    /// Returns an empty string when the converted value's 뻞() is false.
    /// </summary>
    string IArguments.GetText(int index)
    {
        if (index >= 0 && index < count)
        {
            sg_썋.켑 value = Values[start + index];
            value.빚(ref owner.dnk);
            if (!((sg_썋.썷)value).뻞())
                return "";
            return value.cvh.ToString();
        }
        throw new IndexOutOfRangeException();
    }
}

/// <summary>
/// Running total that also keeps the most recently added value, used to detect cancellation. 비()
/// clears only sum and 븹() clears only last.
/// </summary>
internal struct rv
{
    private double sum;
    private double last;

    internal void 븹(ref rv other)
    {
        sum = other.sum;
        last = other.last;
    }

    internal void 비()
    {
        sum = 0d;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal void 븹(double value)
    {
        sum += value;
        last = value;
    }

    /// <summary>
    /// count must be at least 1, because values[offset] and values[offset + count - 1] are read
    /// without a check.
    /// </summary>
    internal void 븹(double[] values, int offset, int count)
    {
        last = values[offset + count - 1];
        double total = sum + values[offset];
        for (int i = 1; i < count; i++)
            total += values[offset + i];
        sum = total;
    }

    internal void 븹()
    {
        last = 0d;
    }

    /// <summary>
    /// A non-finite sum, whose magnitude is above double.MaxValue or is NaN, records a Num error
    /// and gives 0. A magnitude below the smallest normal double gives 0. A sum whose sg_뻈.빰
    /// exponent is more than 49 below last's is treated as residue and gives 0, unless last is 0 or
    /// exactly cancels sum.
    /// </summary>
    internal double 비(ref rs state)
    {
        double magnitude = Math.Abs(sum);
        if (magnitude <= double.MaxValue)
        {
            if (magnitude >= 2.2250738585072014e-308)
            {
                int lastExponent = sg_뻈.빰(ref last);
                if (sg_뻈.빰(ref sum) - lastExponent >= -49 || last == 0d || last == -sum)
                    return sum;
            }
            return 0d;
        }
        state.빏(ValueError.Num);
        return 0d;
    }

    /// <summary>
    /// Applies the same tests as 비(ref rs) and writes the outcome into state, but only when
    /// state.샣() is true. In every case except the early 빰(sum) return, it ends with state.뻩().
    /// </summary>
    internal void 븹(ref rs state)
    {
        if (state.샣())
        {
            double magnitude = Math.Abs(sum);
            if (magnitude <= double.MaxValue)
            {
                if (magnitude >= 2.2250738585072014e-308)
                {
                    int lastExponent = sg_뻈.빰(ref last);
                    if (sg_뻈.빰(ref sum) - lastExponent >= -49 || last == 0d || last == -sum)
                    {
                        state.빰(sum);
                        return;
                    }
                }
                state.뺽();
                return;
            }
            state.doe = ValueError.Num;
        }
        state.뻩();
    }
}

/// <summary>
/// Shared per-split work item. Run computes one chunk's range. For example, start 11, chunk size 4
/// and dga 20 give chunk 2 the positions 19 to 20. Run calls Break when evaluation returns true.
/// </summary>
private class rw
{
    internal int start;
    internal int chunkSize;
    internal sg_쏏.qt[] nodes;
    internal int nodeIndex;
    internal readonly Func<int, ParallelLoopState, rr, rr> body;

    internal rw()
    {
        body = new Func<int, ParallelLoopState, rr, rr>(Run);
    }

    private rr Run(int chunk, ParallelLoopState loopState, rr local)
    {
        int first = start + chunk * chunkSize;
        int count = Math.Min(nodes[nodeIndex].dga - first + 1, chunkSize);
        local.dnk.븹(nodes[nodeIndex].dfw, first);
        if (local.dnk.dnl.빏().븹(ref local.dnk, count))
            loopState.Break();
        return local;
    }
}

/// <summary>
/// Snapshot of rs evaluation fields, taken by 비 and put back by 븹. The short fields keep only the
/// low 16 bits of the values they store.
/// </summary>
private struct rx
{
    internal sg_쏏.qs dqz;
    private sg_쏏.qq links;
    private int value1;
    private short short1;
    private int value2;
    private short short2;
    private int value3;
    private short short3;
    private rv accumulator;
    private rl context;
    private sg_썀 operation;
    private sg_윓 sheet;
    private int value4;
    private short short4;
    private int value5;
    private short short5;
    private bool flag;
    private ValueError error;
    private bool option1;
    private bool option2;
    private bool option3;
    private bool option4;

    internal void 비(ref rs state)
    {
        dqz.빚(ref state.dnl);
        links.븹(ref state.dnm);
        value1 = state.dnn;
        short1 = (short)state.dno;
        value2 = state.dnp;
        short2 = (short)state.dnq;
        value3 = state.dnr;
        short3 = (short)state.dns;
        accumulator = state.dnt;
        context = state.doy;
        operation = state.dnu;
        sheet = state.dnv;
        value4 = state.dnx;
        short4 = (short)state.dny;
        value5 = state.dnz;
        short5 = (short)state.doa;
        error = state.doe;
        flag = state.dog;
        option1 = state.섰();
        option2 = state.섥();
        option3 = state.섚();
        option4 = state.샹();
    }

    internal void 븹(ref rs state)
    {
        state.dnl.빚(ref dqz);
        state.dnm.븹(ref links);
        state.dnn = value1;
        state.dno = short1;
        state.dnp = value2;
        state.dnq = short2;
        state.뺆(value3);
        state.뺑((int)short3);
        state.dnt = accumulator;
        state.doy = context;
        state.dnu = operation;
        // dnv is taken from the saved item's sheet when that item is not empty, and from the saved
        // sheet otherwise. After the restore, the snapshot drops its item, operation and sheet
        // references.
        state.dnv = !dqz.뾯() ? dqz.뺜() : sheet;
        state.dnx = value4;
        state.dny = short4;
        state.dnz = value5;
        state.doa = short5;
        state.비(error);
        state.dog = flag;
        state.dop = option1;
        state.doq = option2;
        state.dor = option3;
        state.dos = option4;
        dqz.뾙();
        operation = null;
        sheet = null;
    }
}

private enum ru : int
{
    븹 = 0,
    비 = 1,
    빏 = 2,
    빚 = 3,
}
}

internal struct ry
{
    internal sg_윓 븹;
    internal int 비;
}

internal enum rz : int
{
    븹 = 0,
    비 = 1,
    빏 = 2,
}
}
}
