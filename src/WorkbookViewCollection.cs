/// <summary>
/// Holds the manager's views as weak handles in a linked list ordered by recency, with the first
/// live entry taken as the active view. Traversals go through GetFirst and GetNext. These skip
/// handles whose views have been collected, removing each one and notifying the manager. Add,
/// Remove and BringToFront change the order and then compare the active view before and after. When
/// it changed, OnActiveViewChangedAsync takes an exclusive job lock, deactivates the old view,
/// activates the new one and raises a UI state change. TargetView is a separate field that list
/// changes leave alone.
/// </summary>
internal class WorkbookViewCollection {
    private UIManager manager;
    /// <summary>
    /// Weak handles keep the list from holding views alive. A dead handle is removed when a
    /// traversal next reaches it, and the head of the list is the active view.
    /// </summary>
    private System.Collections.Generic.LinkedList<WeakHandle<WorkbookView>> views;
    private WorkbookView targetView;
    internal WorkbookViewCollection(UIManager manager) {
        this.manager = manager;
        views = new System.Collections.Generic.LinkedList<WeakHandle<WorkbookView>>();
    }
    internal WorkbookView ActiveView {
        get {
            WorkbookView view;
            GetFirst(out view);
            return view;
        }
    }
    internal bool HasActiveView {
        get {
            // Runs a traversal, so even this check can prune dead handles.
            return ActiveView != null;
        }
    }
    internal WorkbookViewBase FocusedView {
        get {
            WorkbookView view;
            System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node = GetFirst(out view);
            while (node != null) {
                // Returns the first focused view in recency order, so the most recently activated
                // focused view wins.
                if (view.HasFocus) {
                    return view;
                }
                node = GetNext(node, out view);
            }
            return null;
        }
    }
    /// <summary>
    /// The raw list, which can still contain handles whose views are gone.
    /// </summary>
    internal System.Collections.Generic.LinkedList<WeakHandle<WorkbookView>> Nodes {
        get {
            return views;
        }
    }
    internal WorkbookView TargetView {
        get {
            return targetView;
        }
        set {
            targetView = value;
        }
    }
    internal System.Threading.Tasks.Task BringToFrontAsync(UIJob uiJob, WorkbookView view) {
        WorkbookView previous = ActiveView;
        // With a null view, or one that is already active, nothing moves, and
        // OnActiveViewChangedAsync returns at once because the active view is unchanged.
        if (view != null && previous != view) {
            WorkbookView current;
            System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node = GetFirst(out current);
            while (node != null) {
                if (current == view) {
                    views.Remove(node);
                    // The existing node moves to the head. For [A, B, C], bringing C forward gives
                    // [C, A, B], so A is deactivated and C is activated. A view not in the list
                    // leaves the order unchanged.
                    views.AddFirst(node);
                    break;
                }
                node = GetNext(node, out current);
            }
        }
        return OnActiveViewChangedAsync(uiJob, previous);
    }
    internal async System.Threading.Tasks.Task AddAsync(UIJob uiJob, WorkbookView view) {
        WorkbookView previous = ActiveView;
        // Appended at the tail, so the new view becomes active only when no live view preceded it.
        // Adding the same view twice creates two handles.
        views.AddLast(new WeakHandle<WorkbookView>(view));
        await TaskHelper.Track(uiJob, OnActiveViewChangedAsync(uiJob, previous));
    }
    internal async System.Threading.Tasks.Task RemoveAsync(UIJob uiJob, WorkbookView view) {
        WorkbookView previous = ActiveView;
        WorkbookView current;
        System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node = GetFirst(out current);
        while (node != null) {
            if (current == view) {
                // Only the first matching handle is removed. Removing the head makes the next live
                // view active.
                views.Remove(node);
                break;
            }
            node = GetNext(node, out current);
        }
        await TaskHelper.Track(uiJob, OnActiveViewChangedAsync(uiJob, previous));
    }
    internal void InvalidateAll() {
        WorkbookView view;
        System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node = GetFirst(out view);
        while (node != null) {
            view.Invalidate();
            node = GetNext(node, out view);
        }
    }
    internal async System.Threading.Tasks.Task<WorkbookView> FindViewAsync(UIJob uiJob, SpreadsheetGear.IWorkbook workbook) {
        WorkbookView view;
        System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node = GetFirst(out view);
        while (node != null) {
            await view.PrepareAsync(uiJob);
            // Compared as object references, so any overloaded equality on the workbook types is
            // bypassed. Every view up to the match is prepared before its Workbook is read.
            if ((object)view.Workbook == (object)workbook) {
                return view;
            }
            node = GetNext(node, out view);
        }
        return null;
    }
    internal WorkbookView FindView(WorkbookWindow window) {
        WorkbookView view;
        System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node = GetFirst(out view);
        while (node != null) {
            if (view.Window == window) {
                return view;
            }
            node = GetNext(node, out view);
        }
        return null;
    }
    internal bool IsInList(System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node) {
        // A node's List becomes null once it has been removed from its list.
        return node.List != null;
    }
    private System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> GetFirst(out WorkbookView view) {
        return FindLive(views.First, out view);
    }
    private System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> GetNext(System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node, out WorkbookView view) {
        // If the current node was detached during iteration, for example while awaiting a view,
        // the scan restarts from the head, and views already visited can be visited again.
        return FindLive(IsInList(node) ? node.Next : views.First, out view);
    }
    private System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> FindLive(System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node, out WorkbookView view) {
        while (node != null) {
            if (node.Value.TryGetTarget(out view)) {
                return node;
            }
            System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> next = node.Next;
            // Each pruned handle also makes the manager check whether it should be removed and
            // clear its commands.
            RemoveNode(node);
            node = next;
            if (node != null && !IsInList(node)) {
                // The saved next node may itself have been detached during RemoveNode, so scanning
                // restarts from the head.
                node = views.First;
            }
        }
        view = null;
        return null;
    }
    private void RemoveNode(System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node) {
        views.Remove(node);
        Manager.CheckRemoveUIManager();
        Manager.ClearCommands();
    }
    internal async System.Threading.Tasks.Task NotifyViewsAsync(UIJob uiJob, object sender, ViewNotification notification) {
        WorkbookView view;
        System.Collections.Generic.LinkedListNode<WeakHandle<WorkbookView>> node = GetFirst(out view);
        while (node != null) {
            // The view that produced the notification is skipped.
            if (view != notification.Source) {
                await TaskHelper.Track(uiJob, view.NotifyAsync(uiJob, sender, notification));
            }
            node = GetNext(node, out view);
        }
    }
    private async System.Threading.Tasks.Task OnActiveViewChangedAsync(UIJob uiJob, WorkbookView previous) {
        WorkbookView active = ActiveView;
        // No lock is taken and no event is raised when the active view did not change.
        if (previous == active) {
            return;
        }
        // The exclusive lock covers deactivation, activation and the event together, and the
        // finally block releases it even when a step throws.
        await TaskHelper.Track(uiJob, uiJob.GetLockAsync(UIJob.LockKind.Exclusive));
        try {
            if (previous != null) {
                // The old view is deactivated before the new one is activated, and the event
                // carries the new active view, which may be null.
                await TaskHelper.Track(uiJob, previous.DeactivateAsync(uiJob));
            }
            if (active != null) {
                await TaskHelper.Track(uiJob, active.ActivateAsync(uiJob));
            }
            await TaskHelper.Track(uiJob, Manager.FireUIStateChangeAsync(uiJob, active, UIStateChangeCause.ActiveViewChanged));
        } finally {
            await TaskHelper.Track(uiJob, uiJob.ReleaseLockAsync());
        }
    }
    private UIManager Manager {
        get {
            return manager;
        }
    }
}
