internal class AsyncBridge {
    internal const int MinimumValue = -2147483648;
    internal const int MinimumValuePlusOne = -2147483647;
    internal static void FullMemoryBarrier() {
        System.Threading.Thread.MemoryBarrier();
    }
    internal static int GetCurrentThreadId() {
        return System.Threading.Thread.CurrentThread.ManagedThreadId;
    }
    /// <summary>
    /// Installs a SingleThreadContext for the duration of action only when the calling thread
    /// already has a SynchronizationContext and is not the owner of the context this thread last
    /// stored; otherwise action runs under whatever context is current.
    /// </summary>
    internal static void RunWithContext(System.Action action) {
        System.Threading.SynchronizationContext previousContext = null;
        SingleThreadContext existingContext = currentContext.Value;
        if (existingContext == null || !existingContext.IsOwnerThread()) {
            previousContext = System.Threading.SynchronizationContext.Current;
            if (previousContext != null) {
                SingleThreadContext newContext = new SingleThreadContext();
                currentContext.Value = newContext;
                System.Threading.SynchronizationContext.SetSynchronizationContext(newContext);
            }
        }
        try {
            action();
        } finally {
            // previousContext is non-null only when a new context was installed, so the
            // thread-local and the thread's context are restored only in that case, even if action
            // throws.
            if (previousContext != null) {
                currentContext.Value = existingContext;
                System.Threading.SynchronizationContext.SetSynchronizationContext(previousContext);
            }
        }
    }
    /// <summary>
    /// Pumps the installed context's queue when this thread has one, so continuations posted back
    /// to this thread can run; otherwise it blocks with task.Wait.
    /// </summary>
    internal static void WaitFor(System.Threading.Tasks.Task task) {
        SingleThreadContext context = currentContext.Value;
        if (context != null) {
            context.PumpUntilComplete(task);
        } else {
            task.Wait();
        }
        // GetResult rethrows a faulted task's own exception rather than an AggregateException.
        task.GetAwaiter().GetResult();
    }
    internal static TResult WaitFor<TResult>(System.Threading.Tasks.Task<TResult> task) {
        WaitFor((System.Threading.Tasks.Task)task);
        // The task has already completed here, so Result does not block.
        return task.Result;
    }
    public AsyncBridge() {
    }
    /// <summary>
    /// Thread-local, so each thread sees only the context it stored itself.
    /// </summary>
    private static System.Threading.ThreadLocal<SingleThreadContext> currentContext = new System.Threading.ThreadLocal<SingleThreadContext>();

    private sealed class SingleThreadContext : System.Threading.SynchronizationContext {
        private System.Collections.Concurrent.BlockingCollection<System.Collections.Generic.KeyValuePair<System.Threading.SendOrPostCallback, object>> queue;
        private bool waiting;
        private bool sendCompleted;
        private bool pumping;
        private int ownerThreadId;
        internal SingleThreadContext() {
            queue = new System.Collections.Concurrent.BlockingCollection<System.Collections.Generic.KeyValuePair<System.Threading.SendOrPostCallback, object>>();
            this.ownerThreadId = AsyncBridge.GetCurrentThreadId();
        }
        public override void Post(System.Threading.SendOrPostCallback d, object state) {
            queue.Add(new System.Collections.Generic.KeyValuePair<System.Threading.SendOrPostCallback, object>(d, state));
        }
        /// <summary>
        /// Queues a wrapper that runs d on the pumping thread, then blocks until that wrapper marks
        /// completion.
        /// </summary>
        public override void Send(System.Threading.SendOrPostCallback d, object state) {
            Post(delegate {
                d(state);
                lock (this) {
                    this.sendCompleted = true;
                    // The wrapper pulses only when the caller is already waiting; if it finishes
                    // first, sendCompleted lets the caller skip the wait.
                    if (this.waiting)
                        System.Threading.Monitor.Pulse(this);
                }
            }, null);
            lock (this) {
                if (!this.sendCompleted) {
                    waiting = true;
                    System.Threading.Monitor.Wait(this);
                    waiting = false;
                }
                // Reset so the next Send starts from a not-completed state.
                this.sendCompleted = false;
            }
        }
        internal void PumpUntilComplete(System.Threading.Tasks.Task task) {
            // Already complete: runs whatever is queued now, without blocking on an empty queue.
            if (task.IsCompleted) {
                System.Collections.Generic.KeyValuePair<System.Threading.SendOrPostCallback, object> pending;
                while (queue.TryTake(out pending)) {
                    pending.Key(pending.Value);
                }
                return;
            }
            this.pumping = true;
            // The continuation posts the callback that clears pumping, so the blocking Take below
            // wakes, items queued ahead of it run in order, and the loop ends.
            task.ContinueWith(delegate { Post(delegate { pumping = false; }, null); });
            while (this.pumping) {
                System.Collections.Generic.KeyValuePair<System.Threading.SendOrPostCallback, object> item = queue.Take();
                item.Key(item.Value);
            }
        }
        internal bool IsOwnerThread() {
            // Compares against the managed thread id captured when the context was constructed.
            return this.ownerThreadId == AsyncBridge.GetCurrentThreadId();
        }
    }
}

internal class WorkerQueue : System.IDisposable {
    private System.Collections.Generic.Queue<WorkItem> items;
    internal WorkerQueue() {
        items = new System.Collections.Generic.Queue<WorkItem>();
        // The constructor starts a background consumer for ProcessItems.
        TaskHelpers.StartBackground(new System.Action(this.ProcessItems));
    }

    private void ProcessItems() {
        while (true) {
            WorkItem action;
            lock (this) {
                System.Collections.Generic.Queue<WorkItem> e = items;
                // Dispose sets items to null, which ends the loop.
                if (e == null) {
                    break;
                }
                if (e.Count == 0) {
                    // Waits under the lock until Enqueue or Dispose pulses; continue re-checks
                    // both conditions.
                    System.Threading.Monitor.Wait(this);
                    continue;
                }
                action = e.Dequeue();
            }
            try {
                // Runs outside the lock so Enqueue is not blocked; exceptions are discarded and
                // the loop continues.
                action();
            } catch {
            }
        }
    }

    internal void Enqueue(WorkItem item) {
        lock (this) {
            items.Enqueue(item);
            // The consumer waits only when the queue was empty, so only the first item of a batch
            // needs a pulse.
            if (items.Count == 1) {
                System.Threading.Monitor.Pulse(this);
            }
        }
    }

    public void Dispose() {
        lock (this) {
            items = null;
            System.Threading.Monitor.Pulse(this);
        }
    }
}
