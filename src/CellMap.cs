/*
 * Keeps per-row cell contents for sg_쏏 in segments listed in dfa.bik. Each segment has a start row
 * dgp, a start position dgr in one storage array, and a kind qw: numbers live in dfb, sg_썀.hb
 * entries live in dfc with a paired double in dfd, and ints in dfe serve both qw.빏 (indexes into
 * the 뺜() table) and qw.빚 (encoded bools or errors). Rows are found either by 뺜(int), a binary
 * search over segments, or by 비(ref qq), which first tries a cursor's cached segment. The ref
 * sg_쓌.rs readers resolve A_0.dnm to a kind and then read or convert the slot at A_0.dnm.dfj. The
 * setters allocate a slot of a kind through 븹(ref array, row, kind, flag) and then write into it.
 */
using System;
using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.MethodImplOptions;

partial class sg_쏏 : sg_셽
{
    /// <summary>
    /// Walks rows A_0.dnx through A_0.dnz in runs of consecutive rows of one kind. Each row that
    /// passes the test for its kind is reported to A_0.doy as an offset from A_0.dnx. With dnx 100,
    /// a run starting at row 105 and j equal to 2 reports offset 7.
    /// </summary>
    internal void 뺲(ref sg_쓌.rs A_0)
    {
        qq state;
        // flag picks the advance call used after each run. It starts true and is cleared only in
        // the qw.빥 case.
        bool flag = true;
        // The first call fills state from the range and returns the run length i; a return of 0
        // ends the loop.
        for (int i = this.븹(out state, A_0.dnx, A_0.dnz); i != 0; i = (flag ? this.븹(ref state, A_0.dnz) : this.비(ref state, A_0.dnz)))
        {
            // state.빚 is the run's kind and state.dfj is the storage position of its first row, so
            // row state.dfi + j lives at bhw[state.dfj + j].
            switch (state.빚)
            {
                case qw.비:
                {
                    // index is the first position in the run still to test; both loops below skip
                    // the rows before it.
                    int index;
                    if (A_0.뺜())
                    {
                        index = 븹(dfc.bhw, 뺧(), state.dfi, state.dfj, i);
                    }
                    else
                    {
                        // The cursor is copied into A_0.dnm first so that 빚 reads this run's
                        // position from it.
                        A_0.dnm = state;
                        index = this.빚(ref A_0, i);
                    }
                    // When doy.빻 is set and doy.빏 is present, accepted rows are only reported
                    // through doy.븹. Otherwise doy.비 is asked, and only when it returns true does
                    // the cell's 븹 run with its paired dfd value.
                    if (A_0.doy.빻 && A_0.doy.빏 != null)
                    {
                        for (int j = index; j < i; j++)
                        {
                            if (dfc.bhw[state.dfj + j].븹(ref A_0, dfg, ref A_0.doy.dlx, ref dfd.bhw[state.dfj + j]))
                            {
                                A_0.doy.븹(ref A_0, state.dfi + j - A_0.dnx);
                            }
                        }
                        break;
                    }
                    for (int k = index; k < i; k++)
                    {
                        if (dfc.bhw[state.dfj + k].븹(ref A_0, dfg, ref A_0.doy.dlx, ref dfd.bhw[state.dfj + k]) && A_0.doy.비(ref A_0, state.dfi + k - A_0.dnx))
                        {
                            dfc.bhw[state.dfj + k].븹(ref A_0, ref dfd.bhw[state.dfj + k]);
                        }
                    }
                    break;
                }
                case qw.빏:
                    // qw.빏 entries are tested only when doy.빰 and doy.빻 are both clear, or when
                    // doy.빏 is present. Otherwise the run is skipped, but the row still advances
                    // below.
                    if (!A_0.doy.빰 && !A_0.doy.빻 || A_0.doy.빏 != null)
                    {
                        if (A_0.doy.빻)
                        {
                            for (int l = 0; l < i; l++)
                            {
                                // The dfe value indexes the 뺜() table, and sg_잭.뺲(index) picks the
                                // item in that entry's 빥() array that performs the test.
                                int index = dfe.bhw[state.dfj + l];
                                sg_잭.uk entry = 뺜()[index];
                                if (entry.빥()[sg_잭.뺲(index)].븹(entry, ref A_0, ref A_0.doy.dlx))
                                {
                                    A_0.doy.븹(ref A_0, state.dfi + l - A_0.dnx);
                                }
                            }
                        }
                        else
                        {
                            // Unlike the qw.비 and qw.빚 cases, the result of doy.비 is not used
                            // here.
                            for (int m = 0; m < i; m++)
                            {
                                int index = dfe.bhw[state.dfj + m];
                                sg_잭.uk entry = 뺜()[index];
                                if (entry.빥()[sg_잭.뺲(index)].븹(entry, ref A_0, ref A_0.doy.dlx))
                                {
                                    A_0.doy.비(ref A_0, state.dfi + m - A_0.dnx);
                                }
                            }
                        }
                    }
                    break;
                case qw.빚:
                    // Without doy.빻, each accepted encoded id goes to doy.비, and when that returns
                    // true it also goes to this.비.
                    if (!A_0.doy.빻)
                    {
                        for (int n = 0; n < i; n++)
                        {
                            int id = dfe.bhw[state.dfj + n];
                            if (this.븹(ref A_0, ref A_0.doy.dlx, id) && A_0.doy.비(ref A_0, state.dfi + n - A_0.dnx))
                            {
                                this.비(ref A_0, id);
                            }
                        }
                        break;
                    }
                    // With doy.빻 set, a bool (비(valueId) true) is reported only when doy.dly is
                    // present. An error is reported when doy.빏 is present, and otherwise falls
                    // back to doy.비 followed by this.비.
                    for (int p = 0; p < i; p++)
                    {
                        int valueId = this.dfe.bhw[state.dfj + p];
                        if (this.븹(ref A_0, ref A_0.doy.dlx, valueId))
                        {
                            if (비(valueId))
                            {
                                if (A_0.doy.dly != null)
                                    A_0.doy.븹(ref A_0, state.dfi + p - A_0.dnx);
                            }
                            else if (A_0.doy.빏 != null)
                                A_0.doy.븹(ref A_0, state.dfi + p - A_0.dnx);
                            else if (A_0.doy.비(ref A_0, state.dfi + p - A_0.dnx))
                                this.비(ref A_0, valueId);
                        }
                    }
                    break;
                case qw.빥:
                    // Rows of a qw.빥 run are all accepted or all rejected, according to
                    // doy.dlx.dmj. With doy.빻 they are reported one per row; otherwise they go in
                    // one call with the run's start offset and length i.
                    if (A_0.doy.dlx.dmj)
                    {
                        if (A_0.doy.빻)
                        {
                            for (int o = 0; o < i; o++)
                                A_0.doy.븹(ref A_0, state.dfi + o - A_0.dnx);
                        }
                        else
                            A_0.doy.븹(ref A_0, state.dfi - A_0.dnx, i);
                    }
                    else
                    {
                        // Clearing flag makes every later advance use 비(ref state, dnz); this run
                        // is still stepped over below.
                        flag = false;
                        break;
                    }
                    break;
                case qw.븹:
                    break;
            }
            // The cursor moves past the whole run. The loop ends as soon as the next row lies
            // beyond A_0.dnz.
            state.dfi += i;
            if (state.dfi > A_0.dnz)
                break;
        }
    }

    /// <summary>
    /// Acts on the single slot at A_0.dnm, according to its kind. A number is pushed onto A_0.dnt,
    /// and a qw.비 entry runs 빏 with its dfd value. An encoded qw.빚 id goes to this.비, and qw.빏 and
    /// empty slots do nothing.
    /// </summary>
    internal void 뺧(ref sg_쓌.rs A_0)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.븹:
                A_0.dnt.븹(this.dfb.bhw[A_0.dnm.dfj]);
                break;
            case qw.비:
                this.dfc.bhw[A_0.dnm.dfj].빏(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj]);
                break;
            case qw.빏:
                break;
            case qw.빚:
                this.비(ref A_0, this.dfe.bhw[A_0.dnm.dfj]);
                break;
        }
    }

    /// <summary>
    /// Like 뺧, but returns whether anything was produced. Pushing a number gives true, and a qw.비
    /// entry gives its own 비 result. qw.빚 gives false after calling this.비, as do qw.빏 and empty
    /// slots.
    /// </summary>
    internal bool 뺜(ref sg_쓌.rs A_0)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].비(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빚:
                this.비(ref A_0, this.dfe.bhw[A_0.dnm.dfj]);
                break;
            case qw.븹:
                A_0.dnt.븹(this.dfb.bhw[A_0.dnm.dfj]);
                return true;
        }
        return false;
    }

    /// <summary>
    /// Encodes the slot through sg_썋.켑.븹. An error is recorded on A_0 through A_0.빏 and then
    /// encoded, qw.비 and qw.빏 defer to their entries, and an empty slot gives 0.
    /// </summary>
    internal int 뺑(ref sg_쓌.rs A_0)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].뻈(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                return entry.빥()[sg_잭.뺲(index1)].빏(entry, ref A_0);
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                    return sg_썋.켑.븹(빚(index2));
                SpreadsheetGear.ValueError error = 빏(index2);
                A_0.빏(error);
                return sg_썋.켑.븹(error);
            case qw.븹:
                return sg_썋.켑.븹(ref this.dfb.bhw[A_0.dnm.dfj]);
        }
        return 0;
    }

    /// <summary>
    /// Compares the slot with the bool A_1, counting true as 1 and false as 0. A stored true
    /// against false gives 1, and false against true gives -1. An error is recorded and gives 1, a
    /// number gives -2, and an empty slot gives -1 when A_1 is true and 0 otherwise.
    /// </summary>
    internal int 븹(ref sg_쓌.rs A_0, bool A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].븹(ref A_0, A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                return this.뺜().빏(index1)[sg_잭.뺲(index1)].빚(ref A_0);
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                    return (빚(index2) ? 1 : 0) - (A_1 ? 1 : 0);
                A_0.빏(빏(index2));
                return 1;
            case qw.븹:
                return -2;
            default:
                return A_1 ? -1 : 0;
        }
    }

    /// <summary>
    /// Compares the slot with the number A_1, using sg_뻈.빥 for numbers. A bool gives 2, and an
    /// error gives 3 after being recorded. An empty slot counts as zero, so A_1 of 5 gives -1, -2
    /// gives 1 and 0 gives 0.
    /// </summary>
    internal int 븹(ref sg_쓌.rs A_0, ref double A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].비(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj], ref A_1);
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                return this.뺜().빏(index1)[sg_잭.뺲(index1)].빏(ref A_0);
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                    return 2;
                A_0.빏(빏(index2));
                return 3;
            case qw.븹:
                return sg_뻈.빥(this.dfb.bhw[A_0.dnm.dfj], A_1);
            default:
                return A_1 > 0.0 ? -1 : (A_1 < 0.0 ? 1 : 0);
        }
    }

    /// <summary>
    /// A number gives -1, a bool gives 1, and an error gives 2 after being recorded. An empty slot
    /// defers to sg_잗.dzn.빏 with A_1.
    /// </summary>
    internal int 비(ref sg_쓌.rs A_0, ref sg_잗 A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.븹:
                return -1;
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].비(ref A_0, ref A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                return entry.빥()[sg_잭.뺲(index1)].븹(entry, ref A_0, ref A_1);
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                    return 1;
                A_0.빏(빏(index2));
                return 2;
            default:
                return sg_잗.dzn.빏(ref A_1);
        }
    }

    /// <summary>
    /// For bools, numbers and empty slots, A_1 does the comparison and its result is negated, which
    /// flips its sign. An error is recorded and gives 1.
    /// </summary>
    internal int 븹(ref sg_쓌.rs A_0, sg_썋.od A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].븹(ref A_0, A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                return entry.빥()[sg_잭.뺲(index1)].븹(entry, ref A_0, A_1);
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                    return -A_1.싾(ref A_0, 빚(index2));
                A_0.빏(빏(index2));
                return 1;
            case qw.븹:
                return -A_1.슼(ref A_0, ref this.dfb.bhw[A_0.dnm.dfj]);
            default:
                return -A_1.싳(ref A_0);
        }
    }

    /// <summary>
    /// The qw.빚 branch passes the raw encoded dfe int to A_1.비 without decoding it. As above, the
    /// results from A_1 are negated.
    /// </summary>
    internal int 비(ref sg_쓌.rs A_0, sg_썋.켑 A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].빏(ref A_0, A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index];
                return entry.빥()[sg_잭.뺲(index)].븹(entry, ref A_0, A_1);
            case qw.빚:
                return -A_1.비(ref A_0, this.dfe.bhw[A_0.dnm.dfj]);
            case qw.븹:
                return -A_1.븹(ref A_0, ref this.dfb.bhw[A_0.dnm.dfj]);
            default:
                return -A_1.뽭(ref A_0);
        }
    }

    /// <summary>
    /// A number gives its sign as 1, -1 or 0, so -3.5 gives -1. A bool gives 2, an error gives 3
    /// after being recorded, and an empty slot gives 0.
    /// </summary>
    internal int 뺆(ref sg_쓌.rs A_0)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].뺽(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                return this.뺜()[index1].빥()[sg_잭.뺲(index1)].비(ref A_0);
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                    return 2;
                A_0.빏(빏(index2));
                return 3;
            case qw.븹:
                double num = this.dfb.bhw[A_0.dnm.dfj];
                if (num > 0.0)
                    return 1;
                return num < 0.0 ? -1 : 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads the slot as a truth value. A number is true when it is non-zero, and a bool is itself.
    /// An error is recorded and gives false, and an empty slot gives false.
    /// </summary>
    internal bool 빻(ref sg_쓌.rs A_0)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].뺑(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                return entry.빥()[sg_잭.뺲(index1)].비(entry, ref A_0);
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                    return 빚(index2);
                A_0.빏(빏(index2));
                return false;
            case qw.븹:
                return this.dfb.bhw[A_0.dnm.dfj] != 0.0;
            default:
                return false;
        }
    }

    /// <summary>
    /// Reads the slot as a double. A number is itself, true is 1.0 and false is 0.0. An error is
    /// recorded and gives 0.0, and an empty slot gives 0.0.
    /// </summary>
    internal double 빰(ref sg_쓌.rs r)
    {
        switch (this.비(ref r.dnm))
        {
            case qw.비:
                return this.dfc.bhw[r.dnm.dfj].뺆(ref r, ref this.dfd.bhw[r.dnm.dfj]);
            case qw.빏:
                int index1 = this.dfe.bhw[r.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                return (entry.빥()[sg_잭.뺲(index1)].븹(entry, ref r));
            case qw.빚:
                int index2 = this.dfe.bhw[r.dnm.dfj];
                if (!비(index2))
                {
                    r.빏(빏(index2));
                    return 0.0;
                }
                return 빚(index2) ? 1.0 : 0.0;
            case qw.븹:
                return this.dfb.bhw[r.dnm.dfj];
            default:
                return 0.0;
        }
    }

    /// <summary>
    /// qw.빚 splits into 켧.빚 for bools and 켧.빥 for errors, and qw.비 entries report their own member.
    /// </summary>
    internal sg_썋.켧 빥(ref sg_쓌.rs A_0)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].뺑(ref A_0);
            case qw.빏:
                return sg_썋.켧.빏;
            case qw.빚:
                return 비(this.dfe.bhw[A_0.dnm.dfj]) ? sg_썋.켧.빚 : sg_썋.켧.빥;
            case qw.븹:
                return sg_썋.켧.비;
            default:
                return sg_썋.켧.븹;
        }
    }

    /// <summary>
    /// Writes the slot into the sink from A_0.솈(), and every branch that writes calls A_0.뾎() and
    /// then A_0.뼫() first. A qw.비 entry whose 뺆 returns false skips those calls and writes nothing.
    /// </summary>
    internal void 빚(ref sg_쓌.rs A_0)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                if (this.dfc.bhw[A_0.dnm.dfj].뺆(ref A_0))
                {
                    A_0.뾎();
                    A_0.뼫();
                    this.dfc.bhw[A_0.dnm.dfj].빚(ref A_0, (sg_썋.썷)A_0.솈(), ref this.dfd.bhw[A_0.dnm.dfj]);
                    break;
                }
                break;
            case qw.빏:
                A_0.뾎();
                A_0.뼫();
                int index = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index];
                entry.빥()[sg_잭.뺲(index)].비(entry, (sg_썋.썷)A_0.솈());
                break;
            case qw.빚:
                A_0.뾎();
                A_0.뼫();
                ((sg_썋.썷) A_0.솈()).븹(this.dfe.bhw[A_0.dnm.dfj]);
                break;
            case qw.븹:
                A_0.뾎();
                A_0.뼫();
                ((sg_썋.썷)A_0.솈()).비(this.dfb.bhw[A_0.dnm.dfj]);
                break;
            default:
                A_0.뾎();
                A_0.뼫();
                A_0.솈().븹();
                break;
        }
    }

    /// <summary>
    /// Writes into the given sink A_1 without the 뾎 and 뼫 calls. It returns false only when a qw.비
    /// entry's 뺆 declines; every other kind writes and returns true, and an empty slot writes
    /// through A_1.뺆().
    /// </summary>
    internal bool 빏(ref sg_쓌.rs A_0, sg_썋.썷 A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                if (this.dfc.bhw[A_0.dnm.dfj].뺆(ref A_0))
                {
                    this.dfc.bhw[A_0.dnm.dfj].빚(ref A_0, A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
                    return true;
                }
                return false;
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                entry.빥()[sg_잭.뺲(index1)].비(entry, A_1);
                return true;
            case qw.빚:
                A_1.븹(ref A_0, this.dfe.bhw[A_0.dnm.dfj]);
                return true;
            case qw.븹:
                A_1.비(this.dfb.bhw[A_0.dnm.dfj]);
                return true;
            default:
                A_1.뺆();
                return true;
        }
    }

    /// <summary>
    /// Fills A_1 from the slot. A bool is converted through A_0.샍() and stored with 빥, and an error
    /// is recorded and A_1 is set with 뺲(0). A number clears A_1 with 뻴 before storing, and an
    /// empty slot only clears it.
    /// </summary>
    internal void 븹(ref sg_쓌.rs A_0, ref sg_잗 A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                this.dfc.bhw[A_0.dnm.dfj].븹(ref A_0, ref A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
                break;
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                entry.빥()[sg_잭.뺲(index1)].빏(entry, ref A_1);
                break;
            case qw.빚:
                int index2 = this.dfe.bhw[A_0.dnm.dfj];
                if (비(index2))
                {
                    A_1.빥(A_0.샍().븹(빚(index2)));
                    break;
                }
                A_0.빏(빏(index2));
                A_1.뺲(0);
                break;
            case qw.븹:
                A_1.뻴();
                A_1.븹(this.dfb.bhw[A_0.dnm.dfj], A_0.샍());
                break;
            default:
                A_1.뻴();
                break;
        }
    }

    /// <summary>
    /// Writes the slot into A_1 for every kind. This method and the next differ only in the qw.비
    /// entry method they call: 빚 here and 비 there.
    /// </summary>
    internal void 비(ref sg_쓌.rs A_0, sg_썋.썷 A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                this.dfc.bhw[A_0.dnm.dfj].빚(ref A_0, A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
                break;
            case qw.빏:
                int index = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index];
                entry.빥()[sg_잭.뺲(index)].비(entry, A_1);
                break;
            case qw.빚:
                A_1.븹(ref A_0, this.dfe.bhw[A_0.dnm.dfj]);
                break;
            case qw.븹:
                A_1.비(this.dfb.bhw[A_0.dnm.dfj]);
                break;
            default:
                A_1.뺆();
                break;
        }
    }

    internal void 븹(ref sg_쓌.rs A_0, sg_썋.썷 A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                this.dfc.bhw[A_0.dnm.dfj].비(ref A_0, A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
                break;
            case qw.빏:
                int index = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index];
                entry.빥()[sg_잭.뺲(index)].비(entry, A_1);
                break;
            case qw.빚:
                A_1.븹(ref A_0, this.dfe.bhw[A_0.dnm.dfj]);
                break;
            case qw.븹:
                A_1.비(this.dfb.bhw[A_0.dnm.dfj]);
                break;
            default:
                A_1.뺆();
                break;
        }
    }

    /// <summary>
    /// These row-number overloads find the row's segment with 뺜(int), and that dfa.bik entry does
    /// the work, given this store and the row.
    /// </summary>
    internal bool 븹(int A_0, sg_썋.썷 A_1, bool A_2)
    {
        return this.dfa.bik[this.뺜(A_0)].븹(this, A_0, A_1, A_2);
    }

    internal void 븹(int A_0, sg_썋.썷 A_1)
    {
        this.dfa.bik[this.뺜(A_0)].븹(this, A_0, A_1);
    }

    internal bool 븹(int A_0, ref double A_1, bool A_2)
    {
        return this.dfa.bik[this.뺜(A_0)].븹(this, A_0, ref A_1, A_2);
    }

    /// <summary>
    /// Hands the slot to the receiver A_1. Numbers go through A_1.븹, bools and errors go through
    /// the static helper below, and an empty slot returns A_1.dmj.
    /// </summary>
    internal bool 븹(ref sg_쓌.rs A_0, ref sg_쓌.rn A_1)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return this.dfc.bhw[A_0.dnm.dfj].비(ref A_0, ref A_1, ref this.dfd.bhw[A_0.dnm.dfj]);
            case qw.빏:
                int index = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index];
                return entry.빥()[sg_잭.뺲(index)].븹(entry, ref A_0, ref A_1);
            case qw.빚:
                return 븹(ref A_0, ref A_1, this.dfe.bhw[A_0.dnm.dfj]);
            case qw.븹:
                return A_1.븹(ref A_0, this.dfb.bhw[A_0.dnm.dfj]);
            default:
                return A_1.dmj;
        }
    }

    /// <summary>
    /// Calls the bool overload of A_1.븹 when the id holds a bool, and the ValueError overload
    /// otherwise.
    /// </summary>
    private static bool 븹(ref sg_쓌.rs A_0, ref sg_쓌.rn A_1, int A_2)
    {
        if (비(A_2))
            return A_1.븹(ref A_0, 빚(A_2));
        return A_1.븹(ref A_0, 빏(A_2));
    }

    /// <summary>
    /// For qw.비, a set A_0.dog returns false without calling A_0.븹. A number is true when non-zero,
    /// and an empty slot gives true.
    /// </summary>
    internal bool 븹(ref sg_쓌.rs A_0, int A_1, sg_썋.켑 A_2)
    {
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                return !A_0.dog && A_0.븹(this, A_1, A_2);
            case qw.빏:
                int index = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index];
                return entry.빥()[sg_잭.뺲(index)].비(entry, ref A_0);
            case qw.빚:
                return 븹(ref A_0, this.dfe.bhw[A_0.dnm.dfj]);
            case qw.븹:
                return this.dfb.bhw[A_0.dnm.dfj] != 0.0;
            default:
                return true;
        }
    }

    /// <summary>
    /// Decodes an encoded id to its bool. An error is recorded on A_0 and gives false.
    /// </summary>
    private static bool 븹(ref sg_쓌.rs A_0, int A_1)
    {
        if (비(A_1))
            return 빚(A_1);
        A_0.빏(빏(A_1));
        return false;
    }

    [MethodImpl(AggressiveInlining)]
    internal void 빏(ref sg_쓌.rs A_0)
    {
        this.븹(ref A_0, ref A_0.dnl);
    }

    /// <summary>
    /// References to position 뽢() in A_1's 뽸() and 뽭() arrays are taken once, so each branch writes
    /// the cell and its double in place at the same position.
    /// </summary>
    internal void 븹(ref sg_쓌.rs A_0, ref qs A_1)
    {
        ref sg_썀.hb cell = ref A_1.뽸()[A_1.뽢()];
        ref double value = ref A_1.뽭()[A_1.뽢()];
        switch (this.비(ref A_0.dnm))
        {
            case qw.비:
                this.dfc.bhw[A_0.dnm.dfj].븹(ref A_0, ref this.dfd.bhw[A_0.dnm.dfj], ref cell, ref value);
                break;
            case qw.빏:
                int index1 = this.dfe.bhw[A_0.dnm.dfj];
                sg_잭.uk entry = this.뺜()[index1];
                entry.빥()[sg_잭.뺲(index1)].븹(entry, ref A_0, ref cell, ref value);
                break;
            case qw.빚:
                this.븹(A_0.dpc, ref cell, ref value, this.dfe.bhw[A_0.dnm.dfj]);
                break;
            case qw.븹:
                cell.빏(ref A_0, ref value, this.dfb.bhw[A_0.dnm.dfj]);
                break;
            default:
                cell.븹(A_0.dpc, ref value);
                break;
        }
    }

    internal qs 뻈(int A_0)
    {
        return this.dfa.bik[this.뺜(A_0)].빻(this, A_0);
    }

    internal bool 븹(int A_0, ref qr A_1)
    {
        return this.dfa.bik[this.뺜(A_0)].븹(this, A_0, ref A_1);
    }

    /// <summary>
    /// Returns row A_0's formula from table 빻(), or null when there is no table, the row's segment
    /// is not qw.비, or A_0 lies past the segment's 븹(). It works on local copies of dfa.bik and
    /// dfc.bhw. It starts over when dfa.bik has been replaced or the position falls outside the
    /// copied cells array.
    /// </summary>
    internal sg_썋.od 뺽(int A_0)
    {
        while (true)
        {
            sg_졇 table = this.빻();
            if (table == null)
                return null;
            sg_쀨.비();
            sg_쏏.qy[] bik = this.dfa.bik;
            int index1 = this.뺜(A_0);
            // 뺜(A_0) reads dfa.bik again, so this check makes sure index1 belongs to the copy held
            // in bik.
            if (bik != this.dfa.bik)
                continue;
            if (bik[index1].dgs != qw.비 || A_0 > bik[index1].븹())
                return null;
            sg_썀.hb[] cells = this.dfc.bhw;
            // The position is the segment's dgr plus the row's distance from dgp, so dgr 40, dgp
            // 100 and row 103 give 43.
            int index2 = bik[index1].dgr + (A_0 - bik[index1].dgp);
            if (index2 >= cells.Length)
                continue;
            // The cell's 뻴() indexes table.뼠(). The entry is used only when that index is in range
            // and the entry's 뻿 accepts A_0.
            int index3 = cells[index2].뻴();
            sg_쏏.qt[] entries = table.뼠();
            if (index3 < entries.Length && entries[index3].뻿(A_0))
            {
                sg_썋.od formula = entries[index3].뽢();
                if (formula != null)
                    return formula;
            }
            return null;
        }
    }

    internal sg_썋.od 뺲(int A_0)
    {
        return this.dfa.bik[this.뺜(A_0)].빰(this, A_0);
    }

    internal object 뺧(int A_0)
    {
        return this.dfa.bik[this.뺜(A_0)].비(this, A_0);
    }

    /// <summary>
    /// A_1 is stored unchanged under qw.빚, so it must already be encoded, like the values from the
    /// static 븹(bool) and 븹(ValueError).
    /// </summary>
    internal void 빏(int A_0, int A_1, bool A_2 = true)
    {
        int pos = this.븹(ref this.dfe, A_0, qw.빚, A_2);
        this.dfe.bhw[pos] = A_1;
    }

    /// <summary>
    /// Each setter gets the slot position for its array and kind from 븹(ref array, row, kind, A_2),
    /// then writes at that position.
    /// </summary>
    internal void 븹(int A_0, double A_1, bool A_2)
    {
        int pos = this.븹(ref this.dfb, A_0, qw.븹, A_2);
        this.dfb.bhw[pos] = A_1;
    }

    /// <summary>
    /// Stores a qx by its dgo kind. For qw.비, a set A_4 copies dgm and dgl directly into dfc and
    /// dfd; otherwise dgm is converted with 뺜(빻()) and stored through the four-argument formula
    /// setter. For qw.빏, A_3 registers the row with the 뺜() table first.
    /// </summary>
    internal void 븹(int A_0, ref qx A_1, bool A_2, bool A_3, bool A_4)
    {
        switch (A_1.dgo)
        {
            case qw.븹:
                this.븹(A_0, A_1.dgl, A_2);
                break;
            case qw.비:
                if (!A_4)
                {
                    this.븹(A_0, A_1.dgm.뺜(this.빻()), A_2, A_3);
                    break;
                }
                int pos1 = this.븹(ref this.dfc, A_0, qw.비, A_2);
                this.dfc.bhw[pos1] = A_1.dgm;
                this.dfd.bhw[pos1] = A_1.dgl;
                break;
            case qw.빏:
                if (A_3)
                {
                    this.뺜().비(A_1.dgn, this, A_0);
                }
                this.비(A_0, A_1.dgn, A_2);
                break;
            case qw.빚:
                this.빏(A_0, A_1.빰(), A_2);
                break;
            default:
                this.븹(A_0, 1, A_2);
                break;
        }
    }

    /// <summary>
    /// Finds or creates the table entry for A_1 at row A_0. If the row is not the first in its
    /// segment, the entry used by the row above is tried first. With dgp 100, dgr 40 and row 103,
    /// the cell at dfc position 42 is read, and its entry is kept if it accepts A_1. Otherwise a
    /// fresh index from 빻().eex.빚() is set up with A_0 and A_0 - 1, and A_1.썀() is called.
    /// </summary>
    internal int 븹(int A_0, sg_썋.od A_1)
    {
        int tableIndex = 0;
        int segment = this.뺜(A_0);
        int start = this.dfa.bik[segment].dgr;
        int offset = A_0 - this.dfa.bik[segment].dgp;
        // tableIndex is assigned only inside the condition. At offset 0 the check is skipped, and
        // a new entry is made.
        if (offset != 0 && this.뺧()[tableIndex = this.dfc.bhw[start + offset - 1].뻴()].븹(A_0, A_1))
            return tableIndex;
        int index2 = this.빻().eex.빚();
        this.뺧()[index2].븹(this, A_0, A_0, A_0 - 1, A_1);
        A_1.썀();
        return index2;
    }

    /// <summary>
    /// A_1.썀() runs and the qw.비 slot is allocated before 븹(int, od), which reads the segment that
    /// holds A_0. The cell is then bound to the entry index with dfg and its dfd value. The index
    /// goes to 뺑().비 only when the entry's 뽸() is null.
    /// </summary>
    internal void 븹(int A_0, sg_썋.od A_1, bool A_2)
    {
        A_1.썀();
        int pos = this.븹(ref this.dfc, A_0, qw.비, A_2);
        int index = this.븹(A_0, A_1);
        A_1.썬(this.뺑());
        this.dfc.bhw[pos].비(this.dfg, index, ref this.dfd.bhw[pos]);
        if (this.뺧()[index].뽸() != null)
            return;
        this.뺑().비(index);
    }

    /// <summary>
    /// A_3 controls both the A_1.썀() call before and the hand-off of the cell's 뻴() index to 뺑().비
    /// after. The cell binds itself to A_1 through its own 븹.
    /// </summary>
    internal void 븹(int A_0, sg_썋.od A_1, bool A_2, bool A_3)
    {
        if (A_3)
            A_1.썀();
        int pos = this.븹(ref this.dfc, A_0, qw.비, A_2);
        this.dfc.bhw[pos].븹(this, A_0, A_1, ref this.dfd.bhw[pos]);
        if (!A_3)
            return;
        this.뺑().비(this.dfc.bhw[pos].뻴());
    }

    /// <summary>
    /// qw.빏 slots hold an index into the 뺜() table.
    /// </summary>
    internal void 비(int A_0, int A_1, bool A_2)
    {
        int pos = this.븹(ref this.dfe, A_0, qw.빏, A_2);
        this.dfe.bhw[pos] = A_1;
    }

    /// <summary>
    /// Bools and errors share kind qw.빚 once encoded, and 비(id) tells them apart on read.
    /// </summary>
    internal void 븹(int A_0, bool A_1, bool A_2)
    {
        int pos = this.븹(ref this.dfe, A_0, qw.빚, A_2);
        this.dfe.bhw[pos] = 븹(A_1);
    }

    internal void 븹(int A_0, SpreadsheetGear.ValueError A_1, bool A_2)
    {
        int pos = this.븹(ref this.dfe, A_0, qw.빚, A_2);
        this.dfe.bhw[pos] = 븹(A_1);
    }

    /// <summary>
    /// Visits segments from the one holding A_0 onward, and the first is always visited. Each
    /// segment gets A_0, A_1 and the callback, and a false return stops the walk. Otherwise dfa.뺑
    /// gives the next segment index, and the walk ends when that reaches dfa.bik.Length.
    /// </summary>
    internal void 븹(int A_0, int A_1, Action<double> A_2)
    {
        int index1 = this.뺜(A_0);
        int index2;
        do
        {
            if (!this.dfa.bik[index1].븹(this, A_0, A_1, A_2))
                break;
            index2 = this.dfa.뺑(index1);
            index1 = index2;
        }
        while (index2 < this.dfa.bik.Length);
    }

    /// <summary>
    /// Same walk as above with an sg_젛 visitor, calling each segment's 비.
    /// </summary>
    internal void 븹(int A_0, int A_1, sg_젛 A_2)
    {
        int index1 = this.뺜(A_0);
        int index2;
        do
        {
            if (!this.dfa.bik[index1].비(this, A_0, A_1, A_2))
                break;
            index2 = this.dfa.뺑(index1);
            index1 = index2;
        }
        while (index2 < this.dfa.bik.Length);
    }

    /// <summary>
    /// Same walk with an sg_젱 visitor.
    /// </summary>
    internal void 븹(int A_0, int A_1, sg_젱 A_2)
    {
        int index1 = this.뺜(A_0);
        int index2;
        do
        {
            if (!this.dfa.bik[index1].븹(this, A_0, A_1, A_2))
                break;
            index2 = this.dfa.뺑(index1);
            index1 = index2;
        }
        while (index2 < this.dfa.bik.Length);
    }

    /// <summary>
    /// Returns the index of the last segment whose dgp is at or below A_0, leaving out entries bii
    /// through bii + bij - 1. The search covers bii + bij to the end when A_0 reaches that range's
    /// first start, and 0 to bii - 1 otherwise.
    /// </summary>
    internal int 뺜(int A_0)
    {
        sg_쏏.qy[] bik = this.dfa.bik;
        int low = this.dfa.bii + this.dfa.bij;
        int high = bik.Length - 1;
        if (low > high || A_0 < bik[low].dgp)
        {
            low = 0;
            high = this.dfa.bii - 1;
        }
        int mid;
        while (true)
        {
            // mid rounds up so that setting low = mid always makes progress. With starts 0, 10, 20
            // and row 15: mid 1 sets low 1, mid 2 sets high 1, then mid 1 equals high and is
            // returned.
            mid = low + high + 1 >> 1;
            int start = bik[mid].dgp;
            if (A_0 < start)
                high = mid - 1;
            else if (mid < high)
                low = mid;
            else
                break;
        }
        return mid;
    }

    /// <summary>
    /// Resolves the kind of row A_0.dfi for a cursor, over the same two ranges as 뺜(int) but with
    /// an exclusive upper bound. The cached segment A_0.dfk is tried first; if the row is in it,
    /// the stored kind is returned unchanged. A row past the last segment, or before the next
    /// segment's start, gets qw.빥 stored in A_0.빚.
    /// </summary>
    internal qw 비(ref qq A_0)
    {
        sg_쏏.qy[] bik = this.dfa.bik;
        int low = this.dfa.bii + this.dfa.bij;
        int high = bik.Length;
        int current = A_0.dfk;
        int row = A_0.dfi;
        if (low >= high || row < bik[low].dgp)
        {
            low = 0;
            high = this.dfa.bii;
        }
        // The cache is used only when dfk lies in the chosen range. A negative comparison limits
        // the search to segments before dfk, and a positive one starts it at dfk + 1.
        if (current >= low && current < high)
        {
            int comparison = bik[current].비(ref A_0);
            if (comparison == 0)
                return A_0.빚;
            if (comparison > 0)
            {
                ++current;
                if (current == high)
                    return A_0.빚 = qw.빥;
                int next = bik[current].비(ref A_0);
                if (next < 0)
                    return A_0.빚 = qw.빥;
                if (next == 0)
                {
                    A_0.dfk = current;
                    return A_0.빚;
                }
                low = current;
            }
            else
                high = current;
        }
        int mid;
        while (true)
        {
            // mid rounds down because high is exclusive. The loop stops when mid + 1 equals high,
            // leaving the last segment with dgp at or below the row.
            mid = low + high >> 1;
            if (row < bik[mid].dgp)
                high = mid;
            else if (mid + 1 < high)
                low = mid;
            else
                break;
        }
        // The segment's 븹 updates the cursor for that segment and returns its kind.
        A_0.dfk = mid;
        return bik[mid].븹(ref A_0);
    }

    internal SpreadsheetGear.Advanced.Cells.IValue 뺑(int A_0)
    {
        return this.dfa.bik[this.뺜(A_0)].뺆(this, A_0);
    }
}
