/*
 * Holds a tree node with three entries at consecutive levels and either child nodes or leaf
 * entries. Recursive methods walk down through children or leaves; others climb through parent
 * until it is null. A dirty flag and a pending-leaves flag are spread up the chain to the root.
 * FlushPending and RefreshSubtree use the pending flag to decide which leaves to visit.
 * SetLeafEntries or SetChildNodes must run before any walk, because childCount indexes whichever
 * array is set.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class RangeTreeNode : sg_蠟
{
    internal readonly sg_ꐛ baseEntry;

    internal readonly sg_ꐛ middleEntry;

    internal readonly sg_ꐛ topEntry;

    internal readonly RangeTreeNode parent;

    protected sg_ꐛ[] leafEntries;

    /// <summary>
    /// When non-null, every walk uses this array and ignores leafEntries, even if both are set.
    /// </summary>
    private RangeTreeNode[] childNodes;

    /// <summary>
    /// One count shared by childNodes and leafEntries. The ushort cast in the setters keeps only
    /// the low 16 bits, so 70000 is stored as 4464.
    /// </summary>
    protected ushort childCount;

    private bool isDirty;

    /// <summary>
    /// Set by MarkPendingUpToRoot on a node and all its ancestors. FlushPending uses it to skip
    /// subtrees with nothing pending.
    /// </summary>
    private bool hasPendingLeaves;

    protected RangeTreeNode()
    {
        leafEntries = null;
        childNodes = null;
        childCount = 0;
        isDirty = false;
        hasPendingLeaves = false;
    }

    /// <summary>
    /// The entries get levels A_2, A_2+1 and A_2+2 for base, middle and top. The node ends its
    /// construction dirty.
    /// </summary>
    internal RangeTreeNode(sg_뛃 A_0, RangeTreeNode A_1, sg_ꜷ A_2)
    {
        leafEntries = null;
        childNodes = null;
        childCount = 0;
        isDirty = false;
        hasPendingLeaves = false;
        parent = A_1;
        baseEntry = new sg_ꐛ(A_0, this, A_2, sg_ꓢ.엀, 0);
        topEntry = new sg_ꐛ(A_0, this, (sg_ꜷ)(A_2 + 2), sg_ꓢ.읎, 0);
        middleEntry = new sg_ꐛ(A_0, this, (sg_ꜷ)(A_2 + 1), sg_ꓢ.욇, 0);
        isDirty = true;
    }

    [SpecialName]
    internal sg_ꐛ GetEntry(sg_ꜷ A_0)
    {
        // Only the two listed values pick middle or top. Every other value returns baseEntry.
        if (A_0 == sg_ꜷ.춆)
        {
            return middleEntry;
        }

        if (A_0 == sg_ꜷ.칍)
        {
            return topEntry;
        }

        return baseEntry;
    }

    [SpecialName]
    internal int GetChildCount()
    {
        return childCount;
    }

    [SpecialName]
    internal bool GetIsDirty()
    {
        return isDirty;
    }

    [SpecialName]
    internal sg_ꐛ[] GetLeafEntries()
    {
        return leafEntries;
    }

    [SpecialName]
    internal RangeTreeNode[] GetChildNodes()
    {
        return childNodes;
    }

    /// <summary>
    /// Walks post-order: children or leaves first, then this node's own three entries.
    /// </summary>
    internal void ApplyToSubtree(sg_桀.婂 A_0)
    {
        int count = GetChildCount();
        RangeTreeNode[] children = GetChildNodes();
        if (children != null)
        {
            for (int i = 0; i < count; i++)
            {
                children[i].ApplyToSubtree(A_0);
            }
        }
        else
        {
            sg_ꐛ[] leaves = GetLeafEntries();
            for (int j = 0; j < count; j++)
            {
                leaves[j].쐲(A_0);
            }
        }
        baseEntry.쐲(A_0);
        middleEntry.쐲(A_0);
        topEntry.쐲(A_0);
    }

    internal void ApplyToAncestors(sg_桀.婂 A_0)
    {
        baseEntry.쐲(A_0);
        middleEntry.쐲(A_0);
        topEntry.쐲(A_0);
        if (parent != null)
        {
            parent.ApplyToAncestors(A_0);
        }
    }

    internal void ClearDirty()
    {
        isDirty = false;
    }

    internal void ResetSubtree()
    {
        // Marks this node and every ancestor dirty before descending. Each child repeats the
        // upward walk, so ancestors are marked once per descendant.
        MarkDirtyUpToRoot();
        int count = GetChildCount();
        RangeTreeNode[] children = GetChildNodes();
        if (children != null)
        {
            for (int i = 0; i < count; i++)
            {
                children[i].ResetSubtree();
            }
        }
        else
        {
            sg_ꐛ[] leaves = GetLeafEntries();
            for (int j = 0; j < count; j++)
            {
                leaves[j].엀(false);
            }
        }
        baseEntry.엀(false);
        middleEntry.엀(false);
        topEntry.엀(false);
        hasPendingLeaves = false;
    }

    internal virtual void MarkDirty()
    {
        isDirty = true;
    }

    internal void InvalidateAbove(sg_ꜷ A_0, bool A_1)
    {
        MarkDirty();
        // The checks are nested, so middle is tested only when top's 킢() exceeds A_0, and base
        // only when middle's does too. For example, if top's value is not above A_0, neither
        // middle nor base is touched. The same call then repeats on every ancestor.
        if (topEntry.킢() > A_0)
        {
            topEntry.엀(A_1);
            if (middleEntry.킢() > A_0)
            {
                middleEntry.엀(A_1);
                if (baseEntry.킢() > A_0)
                {
                    baseEntry.엀(A_1);
                }
            }
        }
        if (parent != null)
        {
            parent.InvalidateAbove(A_0, A_1);
        }
    }

    internal void MarkPendingUpToRoot()
    {
        hasPendingLeaves = true;
        if (parent != null)
        {
            parent.MarkPendingUpToRoot();
        }
    }

    internal void MarkDirtyUpToRoot()
    {
        MarkDirty();
        RangeTreeNode node = parent;
        node?.MarkDirtyUpToRoot();
    }

    internal void ClearEntriesUpToRoot()
    {
        topEntry.쐲(false);
        middleEntry.쐲(false);
        baseEntry.쐲(false);
        RangeTreeNode node = parent;
        node?.ClearEntriesUpToRoot();
    }

    internal void InvalidateWithAncestors(bool A_0)
    {
        isDirty = true;
        topEntry.엀(A_0);
        middleEntry.엀(A_0);
        baseEntry.엀(A_0);
        // Reaches exactly two levels up with no null checks. The node must have both a parent and
        // a grandparent, or a NullReferenceException is thrown.
        RangeTreeNode node = parent;
        node.isDirty = true;
        node.topEntry.엀(A_0);
        node.middleEntry.엀(A_0);
        node.baseEntry.엀(A_0);
        RangeTreeNode grandparent = node.parent;
        grandparent.MarkDirty();
        grandparent.topEntry.엀(A_0);
        grandparent.middleEntry.엀(A_0);
        grandparent.baseEntry.엀(A_0);
    }

    internal void RefreshSubtree()
    {
        MarkDirty();
        int count = GetChildCount();
        RangeTreeNode[] children = GetChildNodes();
        if (children != null)
        {
            for (int i = 0; i < count; i++)
            {
                children[i].RefreshSubtree();
            }
        }
        else if (hasPendingLeaves)
        {
            sg_ꐛ[] leaves = GetLeafEntries();
            for (int j = 0; j < count; j++)
            {
                leaves[j].ᰒ();
            }
        }
        // Resets middle and top but leaves baseEntry unchanged.
        middleEntry.엀(false);
        topEntry.엀(false);
        hasPendingLeaves = false;
    }

    internal void FlushPending()
    {
        // Returning here stops the descent, so only branches marked by MarkPendingUpToRoot are
        // walked.
        if (!hasPendingLeaves)
        {
            return;
        }
        int count = GetChildCount();
        RangeTreeNode[] children = GetChildNodes();
        if (children != null)
        {
            for (int i = 0; i < count; i++)
            {
                children[i].FlushPending();
            }
        }
        else
        {
            sg_ꐛ[] leaves = GetLeafEntries();
            for (int j = 0; j < count; j++)
            {
                leaves[j].ᰒ();
            }
        }
        hasPendingLeaves = false;
    }

    internal void ClearSubtree()
    {
        MarkDirty();
        int count = GetChildCount();
        RangeTreeNode[] children = GetChildNodes();
        // Unlike the other walks, this one never touches leaf entries; it only recurses through
        // child nodes.
        if (children != null)
        {
            for (int i = 0; i < count; i++)
            {
                children[i].ClearSubtree();
            }
        }
        baseEntry.쐲(false);
        middleEntry.쐲(false);
        topEntry.쐲(false);
    }

    internal void SetLeafEntries(sg_ꐛ[] A_0, int A_1)
    {
        // childNodes is not cleared here, so a node that already has children keeps walking them.
        leafEntries = A_0;
        childCount = (ushort)A_1;
    }

    internal void SetChildNodes(RangeTreeNode[] A_0, int A_1)
    {
        childNodes = A_0;
        childCount = (ushort)A_1;
    }

    internal void ReleaseSubtree()
    {
        // Calls euh post-order on leaves or children first, then on this node's entries.
        int count = GetChildCount();
        RangeTreeNode[] children = GetChildNodes();
        if (children != null)
        {
            for (int i = 0; i < count; i++)
            {
                children[i].ReleaseSubtree();
            }
        }
        else
        {
            sg_ꐛ[] leaves = GetLeafEntries();
            for (int j = 0; j < count; j++)
            {
                leaves[j].euh();
            }
        }
        baseEntry.euh();
        middleEntry.euh();
        topEntry.euh();
    }
}
