/*
 * Runs a staged pass over a tree of sg_윴 containers: 븹(root, ref context) walks the tree once per
 * RENNOTIA.SS.PoolType, gathers sg_윓 nodes into the reusable dln array, and hands them to the rs
 * context one at a time. When sg_샣.븹 is set, it uses the delegates dlj and dlk instead, which fit
 * a parallel loop with per-worker state. Worker contexts of type rr come from a locked free list
 * dlb, which 뻞 and 뻓 park in dla between runs. The entry 븹(bool) brackets a run with 뺑 and 뺆,
 * drains the queued items in 쀝, and exposes its phase through 쁪. The nested structs hold per-call
 * state: rl tallies or writes matches, rm.븹 records marked row runs per index, and rn tests values
 * against a criterion through a three-bit mask.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SpreadsheetGear;

internal sealed partial class sg_쓌 : sg_윴 {
    /// <summary>
    /// Returns the rr held by dkz. When 븹 reports none, a new rr bound to this instance is created
    /// and handed to dkz through 비 before being returned.
    /// </summary>
    internal sg_쓌.rr 뻴() {
        sg_쓌.rr context;

        if (this.dkz.븹(out context)) {
            return context;
        }

        sg_숌<sg_쓌.rr> pool = this.dkz;
        sg_쓌.rr created = new sg_쓌.rr(this);
        pool.비(created);
        return created;
    }

    /// <summary>
    /// Pops an rr from the singly linked free list headed by dlb, whose links run through each rr's
    /// 비 field; this lock pairs with the one in 븹(rr). When the list is empty, a fresh rr with
    /// dnk.dph set to true is built instead and is not linked anywhere until 븹(rr) pushes it.
    /// </summary>
    internal sg_쓌.rr 뻩() {
        lock (this) {
            sg_쓌.rr pooled = this.dlb;
            if (pooled == null) {
                sg_쓌.rr created = new sg_쓌.rr(this);
                created.dnk.dph = true;
                return created;
            }
            // The link is cleared before returning so the caller's rr holds no pointer into the
            // list.
            this.dlb = pooled.비;
            pooled.비 = null;
            return pooled;
        }
    }

    /// <summary>
    /// Pushes the context onto the head of dlb, so the list acts as a stack: the next 뻩 gets the
    /// most recently returned rr.
    /// </summary>
    internal void 븹(sg_쓌.rr context) {
        lock (this) {
            context.비 = this.dlb;
            this.dlb = context;
        }
    }

    /// <summary>
    /// Runs only with sg_샣.븹 set. It moves the list held in dla into dlb and leaves dla holding
    /// null, so dlb is the live list during a run. 뻓 reverses this and must follow; the callers
    /// ensure that with finally blocks.
    /// </summary>
    private void 뻞() {
        if (!sg_샣.븹) {
            return;
        }

        this.dla.븹(out this.dlb);
        this.dla.비((sg_쓌.rr)null);
    }

    /// <summary>
    /// Stores the current list back into dla and clears dlb, undoing 뻞.
    /// </summary>
    private void 뻓() {
        if (!sg_샣.븹) {
            return;
        }

        this.dla.비(this.dlb);
        this.dlb = null;
    }

    /// <summary>
    /// Builds an entry for id and stores it in dkt under id. The entry for id 255 is kept in dku
    /// alone; every other id is also passed to dkv.븹.
    /// </summary>
    private static void 븹(int id, int arg1, int arg2, sg_씙 type1, sg_씙 type2, sg_씙[] types) {
        sg_썋.쌵 entry = new sg_썋.쌵(id, arg1, arg2, type1, type2, types);
        sg_쓌.dkt[id] = entry;
        if (id == (int)byte.MaxValue) {
            sg_쓌.dku = entry;
        } else {
            sg_쓌.dkv.븹(entry);
        }
    }

    /// <summary>
    /// Loop body for gathered nodes: runs dln[index] through the worker's own rr and calls Break
    /// when that reports true, so iterations after this index are not started. The same rr is
    /// returned so the loop keeps it as that worker's state.
    /// </summary>
    internal sg_쓌.rr 비(int index, ParallelLoopState loopState, sg_쓌.rr context) {
        if (context.dnk.빥(this.dln[index])) {
            loopState.Break();
        }

        return context;
    }

    /// <summary>
    /// Same as the node handler, but for the (node, pass) pairs that 븹(sg_윓, int) queued in dlp.
    /// </summary>
    internal sg_쓌.rr 븹(int index, ParallelLoopState loopState, sg_쓌.rr context) {
        if (context.dnk.비(this.dlp[index].븹, this.dlp[index].비)) {
            loopState.Break();
        }

        return context;
    }

    /// <summary>
    /// Runs only with sg_샣.븹 set. It creates the dla holder and builds both loop delegates once, so
    /// dlj and dlk exist before any parallel dispatch in the run methods.
    /// </summary>
    private void 뻈() {
        if (!sg_샣.븹) {
            return;
        }

        this.dla = new sg_숌<sg_쓌.rr>(null);
        sg_쓌 owner = this;
        Func<int, ParallelLoopState, sg_쓌.rr, sg_쓌.rr> nodeHandler = new Func<int, ParallelLoopState, sg_쓌.rr, sg_쓌.rr>(
            owner.비);
        owner.dlj = nodeHandler;
        sg_쓌 target = this;
        Func<int, ParallelLoopState, sg_쓌.rr, sg_쓌.rr> passHandler = new Func<int, ParallelLoopState, sg_쓌.rr, sg_쓌.rr>(
            target.븹);
        target.dlk = passHandler;
    }

    /// <summary>
    /// Runs a full pass with this instance as root, using the rr from 뻴. The pass's own result is
    /// not returned: after 쀒 and dpr.뾙, the answer comes from 뺲, that is, dkp.뻞.
    /// </summary>
    internal bool 뺽() {
        sg_쓌.rr context = this.뻴();
        this.븹((sg_윴)this, ref context.dnk);
        context.dnk.쀒();
        context.dnk.dpr.뾙();
        return this.뺲();
    }

    /// <summary>
    /// Checked by the tree walk before and after each gathering step; a true value makes the
    /// callers return at once.
    /// </summary>
    [SpecialName]
    internal bool 뺲() {
        return this.dkp.뻞();
    }

    /// <summary>
    /// Processes the single node dks before the tree walk, starting with context.빥. With sg_샣.븹
    /// set, it then repeats numbered passes: each asks dks.븹(this, pass) to queue work into dlp and
    /// runs that queue in parallel when it holds more than one entry, until dks.븹 returns false.
    /// Then 뾺 runs and dks goes through 븹(ref rs, sg_윓), whose result is returned. Any true result
    /// returns at once, and the finally still calls 쀒 and 뻓.
    /// </summary>
    internal bool 븹(ref sg_쓌.rs context) {
        this.뼕();
        // When dks.뽌() is false nothing else runs, not even 뻞, so the try/finally is never
        // entered.
        if (!this.dks.뽌()) {
            return false;
        }
        context.쀝();
        this.뻞();
        try {
            context.뿅();
            if (context.빥(this.dks)) {
                return true;
            }
            if (sg_샣.븹) {
                for (int pass = 0;; ++pass) {
                    // dlq counts the entries queued in dlp for this pass and must be zero before
                    // dks.븹 starts adding.
                    this.dlq = 0;
                    if (!this.dks.븹(this, pass)) {
                        break;
                    }
                    if (this.dlq > 1) {
                        if (context.븹(this.dlq, this.dlk)) {
                            return true;
                        }
                    } else if (context.비(this.dlp[0].븹, this.dlp[0].비)) {
                        return true;
                    }
                }
            }
            context.뾺();
            return this.븹(ref context, this.dks);
        } finally {
            context.쀒();
            this.뻓();
        }
    }

    /// <summary>
    /// Appends to dln at dlo, doubling the array when full. dln must start with a nonzero length,
    /// because doubling zero leaves no room and the store would throw.
    /// </summary>
    private void 븹(sg_윓 node) {
        if (this.dlo == this.dln.Length) {
            Array.Resize<sg_윓>(ref this.dln, this.dlo * 2);
        }

        this.dln[this.dlo++] = node;
    }

    /// <summary>
    /// Appends a (node, pass) pair to dlp at dlq under the same doubling rule. The entry is written
    /// through a ref, so the array slot itself is filled.
    /// </summary>
    internal void 븹(sg_윓 node, int pass) {
        if (this.dlq == this.dlp.Length) {
            Array.Resize<sg_쓌.ry>(ref this.dlp, this.dlq * 2);
        }
        ref sg_쓌.ry entry = ref this.dlp[this.dlq];
        entry.븹 = node;
        entry.비 = pass;
        ++this.dlq;
    }

    /// <summary>
    /// Main driver. After the dks pass, it walks root once per pool type in dll. Each round gathers
    /// nodes into dln and runs them, in parallel when allowed and there is more than one. It then
    /// repeats numbered passes that drop finished nodes, and finally runs each survivor through
    /// 븹(ref rs, sg_윓). Any true result returns at once. The finally restores dla and clears the
    /// references left in dln and dlp.
    /// </summary>
    internal bool 븹(sg_윴 root, ref sg_쓌.rs context) {
        if (this.븹(ref context)) {
            return true;
        }

        if (root == null) {
            return false;
        }

        sg_윓[] nodes = null;
        this.뻞();
        try {
            for (int poolIndex = 0; poolIndex < sg_쓌.dll.Length; ++poolIndex) {
                RENNOTIA.SS.PoolType poolType = sg_쓌.dll[poolIndex];
                // dll is scanned in order, and the loop stops at the first type past root.brb's,
                // so any later types in dll are never visited.
                if (poolType > root.brb.뼕()) {
                    break;
                }

                // dlo is the fill count of dln. Resetting it reuses the array without clearing it;
                // the finally clears the stale slots.
                this.dlo = 0;
                context.뿅();
                this.븹(root, ref context, poolType);
                // Read after the gather because 븹(sg_윓) may have replaced dln with a larger array.
                nodes = this.dln;
                if (this.뺲()) {
                    return true;
                }

                int count = this.dlo;
                if (count != 0) {
                    // The first node alone decides which branch the whole batch takes.
                    if (!nodes[0].뽸()) {
                        // Parallel dispatch needs sg_샣.븹 and at least two nodes; a single node
                        // goes through the plain loop.
                        if (sg_샣.븹 && count > 1) {
                            if (context.븹(count, this.dlj)) {
                                return true;
                            }
                        } else {
                            for (int i = 0; i < count; ++i) {
                                if (context.빥(nodes[i])) {
                                    return true;
                                }
                            }
                        }

                        if (sg_샣.븹) {
                            // Each pass offers every node the pass number. A node whose 븹(this,
                            // pass) returns false and whose 뾤 is 0 gets 뺧 and is dropped; the rest
                            // are packed to the front in order. Example: count 4 with nodes 1 and
                            // 3 dropped leaves nodes 0 and 2 in slots 0 and 1, with count 2.
                            for (int pass = 0;; ++pass) {
                                int kept = 0;
                                this.dlq = 0;
                                for (int i = 0; i < count; ++i) {
                                    sg_윓 node = nodes[i];
                                    if (!node.븹(this, pass) && node.뾤() == 0)
                                        node.뺧();
                                    else {
                                        // The copy is skipped while no node has been dropped yet,
                                        // since the slot would be written with itself.
                                        if (kept < i)
                                            nodes[kept] = node;
                                        ++kept;
                                    }
                                }

                                count = kept;
                                if (this.dlq > 1) {
                                    if (context.븹(this.dlq, this.dlk)) {
                                        return true;
                                    }
                                } else {
                                    // dlq is 0 or 1 here. A 0 ends the passes; a 1 runs the lone
                                    // entry on this thread.
                                    if (this.dlq != 1) {
                                        break;
                                    }

                                    if (context.비(this.dlp[0].븹, this.dlp[0].비)) {
                                        return true;
                                    }
                                }
                            }
                        }

                        // Each survivor gets a final call; 븹(ref rs, sg_윓) calls 뺧 on every node
                        // it does not stop on.
                        context.뾺();
                        for (int i = 0; i < count; ++i) {
                            if (this.븹(ref context, nodes[i])) {
                                return true;
                            }
                        }
                    } else {
                        // In this branch each node goes through context.빏, and the object returned
                        // by its 뼠, when present, gets 뺧.
                        context.뾺();
                        for (int i = 0; i < count; ++i) {
                            sg_윓 node = nodes[i];
                            if (context.빏(node)) {
                                return true;
                            }

                            if (node.뼠() != null) {
                                node.뼠().뺧();
                            }
                        }
                    }
                }
            }
        } finally {
            // The clearing loops stop at the first null slot. This works because dln and dlp are
            // filled contiguously from index 0. Clearing them drops references that the reused
            // arrays would otherwise keep between runs.
            this.뻓();
            int index;
            for (index = 0;
                nodes != null && index < nodes.Length && nodes[index] != null;
                nodes[index] = null, ++index) {
            }

            // Only the node reference of each dlp entry is cleared; the pass number stays.
            for (index = 0; index < this.dlp.Length && this.dlp[index].븹 != null; ++index)
                this.dlp[index].븹 = null;
        }

        return false;
    }

    /// <summary>
    /// Recursive gather for one pool type. Below bqz's type, the walk descends into children whose
    /// 뻓 is true, or scans the node array of a leaf. At exactly bqz's or bra's type, that single
    /// node is the candidate; any other type takes brb. Leaf nodes, bqz and bra are considered only
    /// when their 뽌 is true. A candidate whose 뽗 is true gets 뺧 instead of being added, and for brb
    /// the container's 뺧 is called too.
    /// </summary>
    private void 븹(sg_윴 container, ref sg_쓌.rs context, RENNOTIA.SS.PoolType poolType) {
        if (this.뺲()) {
            return;
        }

        // Order of tests matters: a type below bqz's always descends, even if it equals bra's or
        // brb's.
        if (poolType < container.bqz.뼕()) {
            int count = container.뻞();
            if (count == 0) {
                return;
            }

            sg_윴[] children;
            // A non-null child array marks an inner container; its first count entries are walked
            // with the same pool type.
            if ((children = container.뺽()) != null) {
                for (int index = 0; index < count; ++index) {
                    sg_윴 child = children[index];
                    if (child.뻓())
                        this.븹(child, ref context, poolType);
                }

                return;
            }

            sg_윓[] nodes = container.뻈();
            for (int index = 0; index < count; ++index) {
                sg_윓 node = nodes[index];
                if (node.뽌()) {
                    if (!node.뽗())
                        this.븹(node);
                    else
                        node.뺧();
                }
            }
        } else if (poolType == container.bqz.뼕()) {
            if (container.bqz.뽌()) {
                if (!container.bqz.뽗()) {
                    this.븹(container.bqz);
                    return;
                }

                container.bqz.뺧();
            }
        } else if (poolType == container.bra.뼕()) {
            if (container.bra.뽌()) {
                if (!container.bra.뽗()) {
                    this.븹(container.bra);
                    return;
                }

                container.bra.뺧();
            }
        } else {
            if (!container.brb.뽗()) {
                this.븹(container.brb);
                return;
            }

            container.brb.뺧();
            container.뺧();
        }
    }

    /// <summary>
    /// Finishes one node. When its 뾤 is nonzero, the node's 뻈 runs, the context receives it through
    /// 빰, and then 빏(count) is asked; a true answer returns true and skips the node's 뺧. Otherwise,
    /// including a count of zero, the node gets 뺧 and false is returned.
    /// </summary>
    private bool 븹(ref sg_쓌.rs context, sg_윓 node) {
        int count = node.뾤();
        if (count != 0) {
            node.뻈();
            context.빰(node);
            if (context.빏(count))
                return true;
        }

        node.뺧();
        return false;
    }

    /// <summary>
    /// Top-level run; returns false when base.뻓 is false. When not nested, 뾎 and 뺑 run first and 뺆
    /// runs in the finally, so 빻 reports true only for the run's duration. 뺜 runs only if 뺽
    /// returned false. If either returns true, 뺧 drains 쀝 and true is returned.
    /// </summary>
    private bool 븹(bool nested) {
        if (!base.뻓()) {
            return false;
        }

        if (!nested) {
            this.뾎();
            this.뺑();
        }

        try {
            this.뻴().dnk.쀝();
            if (this.뺽() || this.뺜()) {
                this.뺧();
                return true;
            }
        } finally {
            if (!nested)
                this.뺆();
        }

        return false;
    }

    /// <summary>
    /// Empties 쀝 from the front. Each node is removed before its item is handled, and the head is
    /// reread every round, so items added while draining are drained too. Only items whose 빚 and 뼫
    /// are both true get 뼕 and the call on 빻().
    /// </summary>
    private void 뺧() {
        LinkedListNode<sg_쏏.qs> first;
        for (first = this.쀝.First; first != null; first = this.쀝.First) {
            this.쀝.RemoveFirst();
            sg_쏏.qs item = first.Value;
            if (item.빚() && item.뼫()) {
                item.뼕();
                item.빻().븹(item.뼶(), false);
            }
        }
    }

    /// <summary>
    /// Evaluates the queued items in order while 쁪 is rz.비. Each formula from 빏 is cast through
    /// object, so a value of another type throws InvalidCastException. When an item's formula
    /// returns true, true is returned at once. When the list empties, 쁪 becomes rz.빏 for a final 뺽,
    /// and the finally always leaves rz.븹.
    /// </summary>
    private bool 뺜() {
        LinkedListNode<sg_쏏.qs> first = this.쀝.First;
        if (first == null) {
            return false;
        }

        this.쁪 = sg_쓌.rz.비;
        try {
            sg_쓌.rr context = this.뻴();
            do {
                sg_쏏.qs item = first.Value;
                sg_썋.컏 formula = (sg_썋.컏)(object)item.빏();
                context.dnk.븹(ref item);
                if (formula.븹(ref context.dnk, item))
                    return true;
                // Removal comes after the check, so an item that stopped the loop remains queued.
                this.쀝.RemoveFirst();
                item.뼕();
                first = this.쀝.First;
            } while (first != null);
            this.쁪 = sg_쓌.rz.빏;
            return this.뺽();
        } finally {
            this.쁪 = sg_쓌.rz.븹;
        }
    }

    /// <summary>
    /// Sets the starting state of a run: 뿱 false, 쁪 at rz.븹, 뿼 true, then calls dkp.비. 뺆 clears 뿼
    /// and calls dkp.븹.
    /// </summary>
    private void 뺑() {
        this.뿱 = false;
        this.쁪 = sg_쓌.rz.븹;
        this.뿼 = true;
        this.dkp.비();
    }

    private void 뺆() {
        this.dkp.븹();
        this.뿼 = false;
    }

    /// <summary>
    /// Reads the key's position with 뼫, applies 뼊, looks the key up in dkw, and then passes that
    /// position back to key.비.
    /// </summary>
    private sg_썋.ms 븹(ref sg_잢 key, bool flag) {
        int position = key.뼫();
        key.뼊();
        sg_썋.ms result = sg_쓌.dkw[key];
        key.비(position);
        return result;
    }

    /// <summary>
    /// Reports 뿼, which 뺑 sets and 뺆 clears.
    /// </summary>
    [SpecialName]
    internal bool 빻() {
        return this.뿼;
    }

    /// <summary>
    /// Phase written by 뺜: rz.비 while queued items run, rz.빏 during its final 뺽, rz.븹 otherwise.
    /// </summary>
    [SpecialName]
    internal sg_쓌.rz 빰() {
        return this.쁪;
    }

    [SpecialName]
    internal int 빚() {
        return this.쀳;
    }

    /// <summary>
    /// Advances 쀳 at most once per cycle: 쀾 marks that it has already advanced, and only 비() clears
    /// it. When the increment reaches int.MaxValue, the counter restarts at 1 and 뼫 and dkp.뽢 run.
    /// Example: 쀳 at int.MaxValue − 1 reaches int.MaxValue and is replaced by 1.
    /// </summary>
    internal void 빏() {
        if (this.쀾)
            return;
        this.쀾 = true;
        int next = this.쀳 + 1;
        this.쀳 = next;
        if (next != int.MaxValue)
            return;
        this.쀳 = 1;
        this.뼫();
        this.dkp.뽢();
    }

    /// <summary>
    /// Re-arms 빏 and returns 쀳 unchanged, so two calls in a row return the same value.
    /// </summary>
    internal int 비() {
        if (this.쀾) {
            this.쀾 = false;
        }

        return this.쀳;
    }

    /// <summary>
    /// Match accumulator. 빚 is a running count kept as a double. When 빏 is non-null, each match is
    /// written through that output at element offset 빥; otherwise the flags 빰 and 빻 tell the caller
    /// whether to collect matched values itself.
    /// </summary>
    internal struct rl {
        internal sg_쓌.rn dlx;
        internal sg_썋.켑 dly;
        internal sg_썋.켑 빏;
        internal double 빚;
        internal short 빥;
        internal bool 빰;
        internal bool 빻;

        /// <summary>
        /// Sets source, output and the two flags, and zeroes the count; 빥 and dlx keep their
        /// values.
        /// </summary>
        internal void 븹(sg_썋.켑 source, sg_썋.켑 output, bool collect, bool collectCounted) {
            this.dly = source;
            this.빏 = output;
            this.빰 = collect;
            this.빻 = collectCounted;
            this.빚 = 0.0;
        }

        /// <summary>
        /// Counts one match. With an output, the item is written and false is returned; without
        /// one, the result tells the caller whether to collect the value.
        /// </summary>
        internal bool 비(ref sg_쓌.rs context, int index) {
            ++this.빚;
            if (this.빏 != null) {
                this.빏.빏(ref context, index, (int)this.빥).뺧(ref context);
                return false;
            }

            return this.빰 || this.빻;
        }

        /// <summary>
        /// Counts a block of count matches at once. With an output, the context window dnx..dnz is
        /// narrowed to that block, the element at cyp + 빥 of the output's 뻴 array runs 뺽, and the
        /// window is restored. Example: cyt 10, offset 3, count 4 gives dnx 13 and dnz 16.
        /// </summary>
        internal void 븹(ref sg_쓌.rs context, int offset, int count) {
            this.빚 += (double)count;
            if (this.빏 == null) {
                return;
            }

            int savedFirst = context.dnx;
            int savedLast = context.dnz;
            context.dnx = this.빏.cyt + offset;
            context.dnz = context.dnx + count - 1;
            this.빏.뻴()[this.빏.cyp + (int)this.빥].뺽(ref context);
            context.dnx = savedFirst;
            context.dnz = savedLast;
        }

        /// <summary>
        /// Unlike 비, the count rises only when the output's 뺜 returns true. Without an output it
        /// returns true and counts nothing.
        /// </summary>
        internal bool 븹(ref sg_쓌.rs context, int index) {
            if (this.빏 != null) {
                if (this.빏.빏(ref context, index, (int)this.빥).뺜(ref context))
                    ++this.빚;
                return false;
            }

            return true;
        }
    }

    internal struct rm {
        internal sg_쓌.rn dlz;
        internal sg_쓌.rm.븹 비;
        internal double 빏;
        internal int 빚;

        /// <summary>
        /// Records marks per index in one of two modes, fixed by the first 비(width, height). With
        /// width above 1, dma holds one sg_쁪 range set per index and marks are row ranges.
        /// Otherwise dma stays null and the single set 뺆 is indexed by column as flags. In range
        /// mode, 뺆 is a working copy of dma[빻]: 빏 loads it and dmd(int) stores it back.
        /// </summary>
        internal struct 븹 {
            private sg_쁪[] dma;
            private int dmb;
            private int dmc;
            private const int 빚 = 2147483646;
            private int 빥;
            /// <summary>
            /// 빥..빰 is the pending run of consecutive rows not yet written to 뺆; 빰 = −2 means no
            /// run is pending.
            /// </summary>
            private int 빰;
            private int 빻;
            private sg_쁪 뺆;

            /// <summary>
            /// Selects column and narrows start..end to skip marked rows at its edges. If the first
            /// marked range begins at 0, start moves past it; if the last one ends at end, end
            /// moves before it. Example: ranges 0..4 and 8..9 with end 9 give start 5 and end 7. In
            /// flag mode, a marked column yields start 1 and end −1, an empty window.
            /// </summary>
            internal void dmd(int column, ref int start, ref int end) {
                this.빻 = column;
                if (this.dma != null) {
                    this.뺆 = this.dma[column];
                    if (this.뺆.뻩() <= 0)
                        return;
                    int rangeIndex = this.뺆.빥(0);
                    if (this.뺆.뺑()[rangeIndex].빏() == 0)
                        start = this.뺆.뺑()[rangeIndex].비() + 1;
                    rangeIndex = this.뺆.빥(this.뺆.뻩() - 1);
                    if (this.뺆.뺑()[rangeIndex].비() != end)
                        return;
                    end = this.뺆.뺑()[rangeIndex].빏() - 1;
                } else {
                    if (!this.뺆[column])
                        return;
                    start = 1;
                    end = -1;
                }
            }

            /// <summary>
            /// Returns the exclusive end of the next unmarked stretch from position, or 0 when
            /// nothing is left. The run containing offset + position is looked up; if it is marked,
            /// position skips it, capped at limit, and the following run is measured. Example:
            /// offset 0, position 2, limit 10, marked run 0..4, then unmarked 5..7: position
            /// becomes 5 and 8 is returned. In flag mode, it returns 1, or sets position to 1 and
            /// returns 0 when marked.
            /// </summary>
            internal int dmd(int offset, ref int position, int limit) {
                if (this.dma != null) {
                    offset += position;
                    int first;
                    int last;
                    bool isSet;
                    this.뺆.븹(offset, out first, out last, out isSet);
                    int step = Math.Min(last - offset + 1, limit - position);
                    if (isSet) {
                        position += step;
                        if (position == limit)
                            return 0;
                        offset += step;
                        this.뺆.븹(offset, out first, out last, out isSet);
                        step = Math.Min(last - offset + 1, limit - position);
                    }

                    return position + step;
                }

                if (this.뺆[this.빻]) {
                    position = 1;
                    return 0;
                }

                return 1;
            }

            /// <summary>
            /// Sizes the recorder. The first call, made with both sizes still 0, fixes the mode and
            /// width. A later, smaller height only lowers dmc and keeps the data. A larger height
            /// resets the sets or rows from the old dmc upward, so marks left from before a shrink
            /// are cleared. Every call drops any pending run by setting 빰 to −2.
            /// </summary>
            internal void 비(int width, int height) {
                if (this.dmb == 0 && this.dmc == 0) {
                    if (width > 1) {
                        sg_쁪[] columns = new sg_쁪[height];
                        for (int index = 0; index < columns.Length; ++index)
                            columns[index].븹(false, 2147483646);
                        this.dma = columns;
                    } else
                        this.뺆.븹(false, 2147483646);

                    this.dmb = width;
                    this.dmc = height;
                } else if (height < this.dmc) {
                    this.dmc = height;
                } else {
                    if (this.dma != null) {
                        if (height > this.dma.Length)
                            Array.Resize<sg_쁪>(ref this.dma, height);
                        while (this.dmc < height) {
                            sg_쁪[] columns = this.dma;
                            int index = this.dmc;
                            this.dmc = index + 1;
                            columns[index].븹(false, 2147483646);
                        }
                    } else {
                        if (this.dmc < height) {
                            this.뺆.비(this.dmc, height - 1, false);
                        }

                        this.dmc = height;
                    }
                }

                this.빰 = -2;
            }

            /// <summary>
            /// Total size of every range in set; each range l..h adds h − l + 1.
            /// </summary>
            private static int 비(ref sg_쁪 set) {
                int total = 0;
                for (int index = 0; index < set.뻩(); ++index) {
                    ref sg_쁪.bc range = ref set.뺑()[set.빥(index)];
                    total += range.비() - range.빏() + 1;
                }

                return total;
            }

            /// <summary>
            /// Counts marked positions below dmc, clipping the range that crosses it. Example: dmc
            /// 10 with ranges 2..4 and 8..12 gives 3 + 2 = 5.
            /// </summary>
            internal int dmd(ref sg_쁪 set) {
                int total = 0;
                for (int index = 0; index < set.뻩(); ++index) {
                    ref sg_쁪.bc range = ref set.뺑()[set.빥(index)];
                    if (range.빏() > this.dmc)
                        break;
                    if (range.비() < this.dmc) {
                        total += range.비() - range.빏() + 1;
                    } else {
                        total += this.dmc - range.빏();
                        break;
                    }
                }

                return total;
            }

            /// <summary>
            /// In flag mode, counts 뺆 below dmc; in range mode, sums the full sizes of the first
            /// dmc sets.
            /// </summary>
            internal double dmd() {
                if (this.dma == null)
                    return (double)this.dmd(ref this.뺆);
                double total = 0.0;
                for (int index = 0; index < this.dmc; ++index)
                    total += (double)비(ref this.dma[index]);
                return total;
            }

            /// <summary>
            /// Marks count rows from start directly in dma[column], without touching the pending
            /// run 빥..빰.
            /// </summary>
            internal void dmd(int start, int column, int count) {
                if (this.dma != null)
                    this.dma[column].비(start, start + count - 1, true);
                else
                    this.뺆[column] = true;
            }

            internal void 빏(int column) {
                this.빻 = column;
                if (this.dma == null)
                    return;
                this.뺆 = this.dma[column];
            }

            /// <summary>
            /// Marks one row. A consecutive row extends the pending run; a gap first writes the
            /// pending run into 뺆 and starts a new one. Because 빰 starts at −2, row 0 never looks
            /// consecutive (−2 + 1 = −1). Example: rows 3, 4, 5, 9 write 3..5 when 9 arrives and
            /// leave 9..9 pending.
            /// </summary>
            internal void 비(int row) {
                if (this.dma != null) {
                    if (row != this.빰 + 1) {
                        if (this.빰 >= 0)
                            this.뺆.비(this.빥, this.빰, true);
                        this.빥 = row;
                    }

                    this.빰 = row;
                } else
                    this.뺆[this.빻] = true;
            }

            /// <summary>
            /// Same as 비(row) for a block; the run then ends at row + count − 1.
            /// </summary>
            internal void dmd(int row, int count) {
                if (this.dma != null) {
                    if (row != this.빰 + 1) {
                        if (this.빰 >= 0)
                            this.뺆.비(this.빥, this.빰, true);
                        this.빥 = row;
                    }

                    this.빰 = row + count - 1;
                } else
                    this.뺆[this.빻] = true;
            }

            /// <summary>
            /// Closes the column: writes any pending run into 뺆, resets 빰, and stores 뺆 back into
            /// dma[column]. Marks made through 비(row) or dmd(row, count) reach dma only after this
            /// call.
            /// </summary>
            internal void dmd(int column) {
                if (this.dma == null)
                    return;
                if (this.빰 >= 0) {
                    this.뺆.비(this.빥, this.빰, true);
                    this.빰 = -2;
                }

                this.dma[column] = this.뺆;
            }
        }
    }

    /// <summary>
    /// Criterion tester. dme holds the criterion, 뺑 its comparison kind, and 뺜 a mask of accepted
    /// outcomes: bit 1 for less, bit 2 for equal, bit 4 for greater. dmh, dmi and dmk change how
    /// empty values and empty criteria match, and dmj caches the result of 빚.
    /// </summary>
    internal struct rn {
        internal sg_썋.켑 dme;
        internal sg_썋.켑 dmf;
        internal bool dmg;
        internal bool dmh;
        internal bool dmi;
        internal bool dmj;
        private bool dmk;
        private sg_웜.tr 뺆;
        private byte 뺑;
        private byte 뺜;
        private const byte 뺧 = 1;
        private const byte 뺲 = 2;
        private const byte 뺽 = 4;

        internal void 빻() {
            if (!this.dmg || ((sg_썋.썷) this.dme).뻞())
                return;
            ((sg_썋.썷) this.dme).빥();
            if (!this.dmh)
                return;
            this.dme.cvh.븹(0, sg_썋.뺆(this.빏()));
        }

        /// <summary>
        /// Prepares the tester. The comparison starts as 뺲. When the evaluated criterion's 뻞 is
        /// true (dmg), it is replaced by the kind that sg_썋.븹 returns, which also sets dmh. Options
        /// gain tr.븹 for an equality test with matchEmpty, and dmi is set when dmh holds and the
        /// criterion value is empty. 뺜 and dmj depend on the final comparison, so they are computed
        /// last.
        /// </summary>
        internal void 븹(ref sg_쓌.rs context, sg_썋.켑 criteria, bool matchEmpty, sg_웜.tr options) {
            this.dme = criteria;
            this.dmk = matchEmpty;
            this.뺆 = options;
            this.븹(sg_썋.썖.비.뺲);
            criteria.뺽(ref context);
            this.dmg = ((sg_썋.썷) criteria).뻞();
            this.dmh = false;
            this.dmi = false;
            this.dmf = null;
            if (this.dmg) {
                this.븹(sg_썋.븹(context.샍(), ref criteria.cvh, this.빏(),
                    out this.dmh));
                ((sg_썋.썷) criteria).븹(ref context, sg_썋.썷.oc.빰);
                if (((sg_썋.썷) criteria).뻞()) {
                    if (matchEmpty && this.빏() == sg_썋.썖.비.뺲 &&
                        (this.dme.cvh.뻿() == 0 || !this.dmh))
                        this.뺆 |= sg_웜.tr.븹;
                    sg_웜.븹(ref criteria.cvh, ref this.뺆);
                    if (this.dmh && criteria.cvh.뻿() == 0)
                        this.dmi = true;
                }
            } else {
                criteria.cvh.뻴();
                if (criteria.뼠())
                    ((sg_썋.썷) criteria).비();
            }

            this.뺜 = sg_쓌.rn.비(this.빏());
            this.빰();
        }

        /// <summary>
        /// Maps a comparison kind to its mask: 뺜 → 1 (less), 뺧 → 3 (less or equal), 뺲 → 2 (equal),
        /// 뻓 → 5 (less or greater), 뺽 → 6 (equal or greater), and any other kind → 4 (greater).
        /// These agree case by case with the checks in 븹(int).
        /// </summary>
        internal static byte 비(sg_썋.썖.비 comparison) {
            switch (comparison) {
                case sg_썋.썖.비.뺜:
                    return 1;
                case sg_썋.썖.비.뺧:
                    return 3;
                case sg_썋.썖.비.뻓:
                    return 5;
                case sg_썋.썖.비.뺲:
                    return 2;
                case sg_썋.썖.비.뺽:
                    return 6;
                default:
                    return 4;
            }
        }

        internal void 빰() {
            this.dmj = this.빚();
        }

        [SpecialName]
        internal bool 빥() {
            return this.비() && !(this.빏() == sg_썋.썖.비.뻓);
        }

        /// <summary>
        /// Tests the value at key. With a criterion whose 뻞 is true, equality and 뻓 go through
        /// context.샍().븹, with special handling when both sides are empty; other kinds compare
        /// through 샍().빏 and the mask. Otherwise only 뺲, through the scratch dmf, and 뻓 can match.
        /// A null criterion matches everything.
        /// </summary>
        internal bool 븹(sg_잭.uk key, ref sg_쓌.rs context, ref sg_썀.ha values) {
            if (this.비()) {
                if (this.빏() == sg_썋.썖.비.뺲) {
                    // An empty criterion against an empty value matches exactly when dmh is false.
                    // Against a non-empty value, it fails when dmk and dmh are both set.
                    if (this.dme.cvh.뻿() == 0) {
                        if (values.빏(key) == 0)
                            return !this.dmh;
                        if (this.dmk && this.dmh)
                            return false;
                    }
                    return context.샍().븹(key, ref this.dme.cvh, ref values, this.뺆);
                }

                if (this.빏() == sg_썋.썖.비.뻓) {
                    if (values.빏(key) == 0 && this.dme.cvh.뻿() == 0)
                        return this.dmh;
                    return !context.샍().븹(key, ref this.dme.cvh, ref values, this.뺆);
                }

                values.비(key, ref context.dpy);
                int number = context.샍().빏(ref context.dpy, ref this.dme.cvh);
                if (!this.비(number))
                    return false;
                // Even when the mask accepts, an empty criterion value never matches here.
                if (this.dme.cvh.뻿() == 0)
                    return false;
            } else if (this.dme != null) {
                if (!this.dmg && this.dme.빚() == sg_썋.켧.빥)
                    return false;
                if (this.빏() == sg_썋.썖.비.뺲) {
                    // dmf is allocated once and then reused as scratch by later calls.
                    if (this.dmf == null)
                        this.dmf = new sg_썋.켑();
                    values.비(key, ref context.dpy);
                    this.dmf.cvh = context.dpy;
                    ((sg_썋.썷) this.dmf).빥();
                    // The context's ValueError is read before the scratch value is evaluated and
                    // passed back to context.비 afterwards.
                    ValueError savedError = context.섻();
                    ((sg_썋.썷) this.dmf).븹(ref context, sg_썋.썷.oc.비);
                    int num = this.dmf.빰(ref context, this.dme);
                    context.비(savedError);
                    // Matches only when the comparison result is 0 and dmi is false.
                    if (num != 0 || this.dmi)
                        return false;
                } else if (this.빏() != sg_썋.썖.비.뻓) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rules as the keyed overload, applied to a value already in hand.
        /// </summary>
        internal bool 븹(ref sg_쓌.rs context, ref sg_잗 value) {
            if (this.비()) {
                if (this.빏() == sg_썋.썖.비.뺲) {
                    if (this.dme.cvh.뻿() == 0) {
                        if (value.뻿() == 0)
                            return !this.dmh;
                        if (this.dmk && this.dmh)
                            return false;
                    }
                    return context.샍().븹(ref this.dme.cvh, ref value, this.뺆);
                }

                if (this.빏() == sg_썋.썖.비.뻓) {
                    if (value.뻿() == 0 && this.dme.cvh.뻿() == 0)
                        return this.dmh;
                    return !context.샍().븹(ref this.dme.cvh, ref value, this.뺆);
                }

                int number1 = context.샍().빏(ref value, ref this.dme.cvh);
                if (!this.비(number1))
                    return false;
                if (this.dme.cvh.뻿() == 0)
                    return false;
            } else if (this.dme != null) {
                if (!this.dmg && this.dme.빚() == sg_썋.켧.빥)
                    return false;
                if (this.빏() == sg_썋.썖.비.뺲) {
                    if (this.dmf == null)
                        this.dmf = new sg_썋.켑();
                    this.dmf.cvh = value;
                    ((sg_썋.썷) this.dmf).빥();
                    ValueError savedError = context.섻();
                    ((sg_썋.썷) this.dmf).븹(ref context, sg_썋.썷.oc.비);
                    int num = this.dmf.빰(ref context, this.dme);
                    context.비(savedError);
                    if (num != 0 || this.dmi)
                        return false;
                } else if (this.빏() != sg_썋.썖.비.뻓) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Bulk numeric path. With a numeric criterion (븹 true), each of count values from offset
        /// is compared with cvg. Matches are collected into dnt, counted, or both, or they are
        /// written or counted through target's output. With a non-numeric 뻓 criterion that passes
        /// the dmg/뼕 check, every value matches; in any other case nothing is recorded.
        /// </summary>
        internal void 븹(ref sg_쓌.rs context, double[] values, int offset, int count, ref sg_쓌.rl target, int index) {
            if (this.븹()) {
                double criterion = this.dme.cvg;
                if (target.빏 == null) {
                    if (target.빰) {
                        for (int i = 0; i < count; ++i) {
                            double value = values[offset + i];
                            if (this.빏(sg_뻈.빥(value, criterion)) != 0)
                                context.dnt.븹(value);
                        }
                    } else if (target.빻) {
                        for (int i = 0; i < count; ++i) {
                            double value = values[offset + i];
                            if (this.빏(sg_뻈.빥(value, criterion)) != 0) {
                                context.dnt.븹(value);
                                ++target.빚;
                            }
                        }
                    } else {
                        for (int i = 0; i < count; ++i) {
                            if (this.빏(sg_뻈.빥(values[offset + i], criterion)) != 0)
                                ++target.빚;
                        }
                    }
                } else {
                    sg_쏏 output = target.빏.빏(ref context, index, (int)target.빥);
                    // The output walk is positioned by dnm; startPosition anchors it so each item
                    // can be reached from wherever the cursor now is.
                    int startPosition = context.dnm.dfi;
                    if (target.빰) {
                        for (int i = 0; i < count; ++i) {
                            if (this.빏(sg_뻈.빥(values[offset + i], criterion)) != 0) {
                                // The argument is startPosition + i − dfi, the distance from the
                                // cursor to item i. Example: startPosition 100, cursor at 102 and
                                // a match at i = 5 give 3.
                                context.dnm.비(i - (context.dnm.dfi - startPosition));
                                output.뺧(ref context);
                            }
                        }
                    } else {
                        for (int i = 0; i < count; ++i) {
                            if (this.빏(sg_뻈.빥(values[offset + i], criterion)) != 0) {
                                context.dnm.비(i - (context.dnm.dfi - startPosition));
                                if (output.뺜(ref context))
                                    ++target.빚;
                            }
                        }
                    }
                }
            } else if ((this.dmg || !this.dme.뼕()) &&
                       this.빏() == sg_썋.썖.비.뻓) {
                // Non-numeric 뻓 criterion: every value counts as a match.
                if (target.빏 != null) {
                    sg_쏏 output =
                        target.빏.빏(ref context, index, (int)target.빥);
                    if (target.빰) {
                        for (int i = 0; i < count; ++i) {
                            output.뺧(ref context);
                            context.dnm.비();
                        }
                    } else {
                        for (int i = 0; i < count; ++i) {
                            if (output.뺜(ref context))
                                ++target.빚;
                            context.dnm.비();
                        }
                    }
                } else {
                    // Counting covers both 빻 and the plain case; only 빰 skips it.
                    if (target.빰 | target.빻)
                        context.dnt.븹(values, offset, count);
                    if (!target.빰)
                        target.빚 += (double)count;
                }
            }
        }

        /// <summary>
        /// Single-number form of the bulk test. A numeric criterion uses the mask. A non-numeric
        /// criterion matches only as 뻓, and not when dmg is false while 뼕 is true. A null criterion
        /// always matches.
        /// </summary>
        internal bool 븹(ref sg_쓌.rs context, double value) {
            if (this.븹())
                return this.빏(sg_뻈.빥(value, this.dme.cvg)) != 0;
            if (this.dme != null) {
                if (this.빏() != sg_썋.썖.비.뻓 || !this.dmg && this.dme.뼕())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Uses −Math.Sign(cvg), the outcome of comparing 0 against the criterion number. Example:
        /// cvg 5 gives −1, which only masks with bit 1 accept.
        /// </summary>
        internal bool 븹(ref sg_쓌.rs context) {
            if (this.븹()) {
                int num = -Math.Sign(this.dme.cvg);
                return this.빏(num) != 0;
            }

            if (this.dme != null) {
                if (this.빏() != sg_썋.썖.비.뻓 || !this.dmg && this.dme.뼕())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Boolean value. When the criterion's 뻴 is true, its comparison result is negated before
        /// the mask test. Otherwise only 뻓 can match, and then only with dmg or a false 뼕.
        /// </summary>
        internal bool 븹(ref sg_쓌.rs context, bool value) {
            if (this.dme == null) {
                return true;
            }

            if (((sg_썋.썷) this.dme).뻴()) {
                ValueError savedError = context.섻();
                int number = -this.dme.빚(ref context, value);
                context.비(savedError);
                return this.비(number);
            }

            return this.빏() == sg_썋.썖.비.뻓 && (this.dmg || !this.dme.뼕());
        }

        /// <summary>
        /// Error value, following the same pattern: compare when 뼕 is true, otherwise match only 뻓.
        /// </summary>
        internal bool 븹(ref sg_쓌.rs context, ValueError error) {
            if (this.dme == null) {
                return true;
            }

            if (this.dme.뼕()) {
                ValueError savedError = context.섻();
                int number = -this.dme.븹(ref context, error);
                context.비(savedError);
                return this.비(number);
            }

            return this.빏() == sg_썋.썖.비.뻓;
        }

        /// <summary>
        /// Computes dmj from the criterion's kind and comparison. A null criterion gives true. Kind
        /// 빏 gives true for an empty 뺲 criterion (unless dmk is set without dmh) or a non-empty 뻓
        /// one. Kind 빥 gives true only for 뻓 with dmg. Other kinds give true for kind 빰 or
        /// comparison 뻓.
        /// </summary>
        private bool 빚() {
            if (this.dme == null)
                return true;
            sg_썋.켧 kind = this.dme.빚();
            switch (kind)
            {
                case sg_썋.켧.빏:
                    switch (this.빏())
                    {
                        case sg_썋.썖.비.뺲:
                            return this.dme.cvh.뻿() == 0 && (!this.dmk || this.dmh);
                        case sg_썋.썖.비.뻓:
                            return this.dme.cvh.뻿() != 0;
                        default:
                            return false;
                    }
                case sg_썋.켧.빥:
                    return this.dmg && this.빏() == sg_썋.썖.비.뻓;
                default:
                    return kind == sg_썋.켧.빰 || this.빏() == sg_썋.썖.비.뻓;
            }
        }

        /// <summary>
        /// Mask test for an outcome of −1, 0 or 1, which selects bit 1 &lt;&lt; (outcome + 1), that
        /// is 1, 2 or 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private int 빏(int comparison) {
            return 1 << comparison + 1 & (int)this.뺜;
        }

        /// <summary>
        /// Mask test that derives the shift from the sign of c via 1 + (c &gt;&gt; 31) − (−c
        /// &gt;&gt; 31). Example: −5 gives 1 − 1 − 0 = 0 (bit 1); 0 gives 1 (bit 2); 7 gives 1 + 0
        /// + 1 = 2 (bit 4).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool 비(int comparison) {
            return (1 << 1 + (comparison >> 31) - (-comparison >> 31) & (int)this.뺜) != 0;
        }

        /// <summary>
        /// Switch form of the same acceptance rules, with dmi changing equality: for 뻓 an equal
        /// outcome still passes when dmi is set, and for 뺲 nothing passes while dmi is set.
        /// </summary>
        private bool 븹(int comparison) {
            switch (this.빏()) {
                case sg_썋.썖.비.뺜:
                    if (comparison >= 0)
                        return false;
                    break;
                case sg_썋.썖.비.뺧:
                    if (comparison > 0)
                        return false;
                    break;
                case sg_썋.썖.비.뻓:
                    if (comparison == 0 && !this.dmi)
                        return false;
                    break;
                case sg_썋.썖.비.뺲:
                    if (comparison != 0 || this.dmi)
                        return false;
                    break;
                case sg_썋.썖.비.뺽:
                    if (comparison < 0)
                        return false;
                    break;
                default:
                    if (comparison <= 0)
                        return false;
                    break;
            }

            return true;
        }

        /// <summary>
        /// The comparison kind is stored in the byte 뺑, so its values must fit in a byte.
        /// </summary>
        [SpecialName]
        internal sg_썋.썖.비 빏() {
            return (sg_썋.썖.비) this.뺑;
        }

        [SpecialName]
        internal void 븹(sg_썋.썖.비 comparison) {
            this.뺑 = (byte)comparison;
        }

        /// <summary>
        /// Numeric path used by the bulk, single-number and zero tests.
        /// </summary>
        [SpecialName]
        private bool 븹() => this.dme != null && this.dme.뼊();

        /// <summary>
        /// True when a criterion exists and its 뻞 holds; 빥 additionally excludes 뻓.
        /// </summary>
        [SpecialName]
        private bool 비() => this.dme != null && ((sg_썋.썷) this.dme).뻞();
    }

    internal partial struct ro {
        private bool dml;
        private sg_씙 dmm;
        private bool dmn;
        private int dmo;
        private sg_썀 dmp;
        private sg_쓌 dmq;
        private sg_쓌.rr dmr;
        private ValueError dms;
        private bool dmt;
        private sg_씎 dmu;
        private bool dmv;
        private sg_썋.쌵 dmw;
        private int dmx;
        private sg_썋.썖.비 dmy;
        private bool dmz;
        private bool dna;
        private double dnb;
        private bool dnc;
        private int dnd;
        private sg_읫 dne;
        private ReferenceStyle dnf;
        private int dng;
        private sg_잢 dnh;
        private int dni;
        private ushort 뽁;
        private byte 뽌;
        private sg_쓌.ro.rp 뽗;
        private bool 뽢;
        private sg_썋.od[] 뽭;
        private sg_잢 뽸;
        private sg_쌵 뾃;
        private sg_썀 뾎;

        /// <summary>
        /// Assigning this = new ro() first sets every field to its default, so only dmq needs an
        /// explicit value.
        /// </summary>
        internal ro(sg_쓌 owner) {
            this = new sg_쓌.ro();
            this.dmq = owner;
        }

        [SpecialName]
        internal sg_졇 뼶() {
            return this.뼊().dkp;
        }
    }
}
