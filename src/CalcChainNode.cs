/// <summary>
/// A node is either interior (children set) or a leaf (Channels set). The traversals below check
/// children first and read only the first Count2 entries of whichever array is used.
/// </summary>
internal class ChainGroup
{
    /// <summary>
    /// Primary, Shadowed and Circular are the node's own chains, made in the public constructor;
    /// each downward walk handles them after the children or leaf chains.
    /// </summary>
    internal readonly CalcChain Primary;

    internal readonly CalcChain Shadowed;

    internal readonly CalcChain Circular;

    /// <summary>
    /// Null at the root. MarkPending, MarkDirtyToRoot, 식 and 뽔 with a kind all stop their upward
    /// walk here.
    /// </summary>
    internal readonly ChainGroup Parent;

    /// <summary>
    /// Used only while children is null, and only its first Count2 entries, so the array may be
    /// longer than the count.
    /// </summary>
    protected CalcChain[] Channels;

    private ChainGroup[] children;

    protected ushort Count2;

    /// <summary>
    /// Set by the constructor and by every MarkDirty. It is cleared only by ClearDirty, which
    /// changes this node alone.
    /// </summary>
    private bool isDirty;

    /// <summary>
    /// MarkPending sets this on a node and on all its ancestors, so FlushPending from the root can
    /// skip any subtree whose flag is still false.
    /// </summary>
    private bool hasPending;

    /// <summary>
    /// Leaves the three own lists and Parent null, so the traversal and ancestor methods can't be
    /// called on an instance made this way.
    /// </summary>
    protected ChainGroup()
    {
    }

    internal ChainGroup(꼖 owner, ChainGroup parentNode, CalcChainKind poolType)
    {
        Parent = parentNode;
        // The three chains get consecutive kinds: Primary gets the given kind, Shadowed one more
        // and Circular two more. 뽔 with a kind tests them from Circular down in that order.
        Primary = new CalcChain(owner, this, poolType, ChainFlags.Determinant, 0);
        Circular = new CalcChain(owner, this, (CalcChainKind)((int)poolType + 2), ChainFlags.Circular, 0);
        Shadowed = new CalcChain(owner, this, (CalcChainKind)((int)poolType + 1), ChainFlags.Volatile, 0);
        isDirty = true;
    }

    internal CalcChain this[CalcChainKind poolType]
    {
        get
        {
            // Only kind 1 and Circular select the other chains. Every other value, including one
            // outside the enum, returns Primary.
            if (poolType == (CalcChainKind)1)
            {
                return Shadowed;
            }
            if (poolType == CalcChainKind.Circular)
            {
                return Circular;
            }
            return Primary;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCount()
    {
        return Count2;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsMarkedDirty()
    {
        return isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CalcChain[] GetChannels()
    {
        return Channels;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChainGroup[] GetChildren()
    {
        return children;
    }

    internal void VisitAll(FormulaCore.FormulaAdjuster visitor)
    {
        // Children are visited before this node's own chains, so the walk is post-order. For a
        // root with two leaves, it visits leaf one's channels and own chains, then leaf two's,
        // then the root's three.
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].VisitAll(visitor);
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].Visit(visitor);
                j++;
            }
        }
        Primary.Visit(visitor);
        Shadowed.Visit(visitor);
        Circular.Visit(visitor);
    }

    internal void VisitAncestors(FormulaCore.FormulaAdjuster visitor)
    {
        // This walk goes up only, through this node's own chains and then each ancestor's, and
        // never reaches children or leaf channels.
        Primary.Visit(visitor);
        Shadowed.Visit(visitor);
        Circular.Visit(visitor);
        if (Parent != null)
        {
            Parent.VisitAncestors(visitor);
        }
    }

    internal void ResetAll()
    {
        // Clears every chain in the subtree, leaves first, and leaves isDirty and hasPending as
        // they were.
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].ResetAll();
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].Clear();
                j++;
            }
        }
        Primary.Clear();
        Shadowed.Clear();
        Circular.Clear();
    }

    /// <summary>
    /// This overload calls ForEachLink, the ChainLinkVisitor overload calls ForEachLinkRef, and
    /// both use the same post-order walk.
    /// </summary>
    internal void ApplyToAll(CellVisitor action)
    {
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].ApplyToAll(action);
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].ForEachLink(action);
                j++;
            }
        }
        Primary.ForEachLink(action);
        Shadowed.ForEachLink(action);
        Circular.ForEachLink(action);
    }

    internal void ApplyToAll(ChainLinkVisitor action)
    {
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].ApplyToAll(action);
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].ForEachLinkRef(action);
                j++;
            }
        }
        Primary.ForEachLinkRef(action);
        Shadowed.ForEachLinkRef(action);
        Circular.ForEachLinkRef(action);
    }

    internal void ClearDirty()
    {
        // Only this node is cleared. Children and ancestors keep their flags.
        isDirty = false;
    }

    internal void InvalidateAll()
    {
        // Every node in the walk calls MarkDirtyToRoot itself, so the path above the subtree is
        // marked again once for each node below.
        MarkDirtyToRoot();
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].InvalidateAll();
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].InvalidateAll(false);
                j++;
            }
        }
        Primary.InvalidateAll(false);
        Shadowed.InvalidateAll(false);
        Circular.InvalidateAll(false);
        // The flag is dropped without calling RefreshIfBitSix, unlike FlushPending and
        // InvalidateVolatile.
        hasPending = false;
    }

    internal virtual void MarkDirty()
    {
        isDirty = true;
    }

    internal void 뽔(CalcChainKind poolType, bool flag)
    {
        MarkDirty();
        // The checks nest, so a chain is tested only if the one above it was invalidated. With
        // kinds 0, 1, 2 and poolType 1, Circular (2) is invalidated, Shadowed (1) fails the test,
        // and Primary is never checked.
        if ((int)Circular.GetKind() > (int)poolType)
        {
            Circular.InvalidateAll(flag);
            if ((int)Shadowed.GetKind() > (int)poolType)
            {
                Shadowed.InvalidateAll(flag);
                if ((int)Primary.GetKind() > (int)poolType)
                {
                    Primary.InvalidateAll(flag);
                }
            }
        }
        // This repeats at every ancestor up to the root, calling the virtual MarkDirty at each
        // level.
        if (Parent != null)
        {
            Parent.뽔(poolType, flag);
        }
    }

    internal void MarkPending()
    {
        hasPending = true;
        if (Parent != null)
        {
            Parent.MarkPending();
        }
    }

    internal void MarkDirtyToRoot()
    {
        MarkDirty();
        ChainGroup node = Parent;
        node?.MarkDirtyToRoot();
    }

    internal void 식()
    {
        // Merges this node's own chains in the order Circular, Shadowed, Primary, then does the
        // same for each ancestor. Children and leaf channels are not touched.
        Circular.MergeSlots(false);
        Shadowed.MergeSlots(false);
        Primary.MergeSlots(false);
        ChainGroup node = Parent;
        node?.식();
    }

    /// <summary>
    /// Needs a Parent and a grandparent, or it throws NullReferenceException. This node and its
    /// Parent set isDirty directly, so overrides of MarkDirty run only for the grandparent.
    /// </summary>
    internal void 뽔(bool flag)
    {
        isDirty = true;
        Circular.InvalidateAll(flag);
        Shadowed.InvalidateAll(flag);
        Primary.InvalidateAll(flag);
        ChainGroup node = Parent;
        node.isDirty = true;
        node.Circular.InvalidateAll(flag);
        node.Shadowed.InvalidateAll(flag);
        node.Primary.InvalidateAll(flag);
        ChainGroup grandparent = node.Parent;
        grandparent.MarkDirty();
        grandparent.Circular.InvalidateAll(flag);
        grandparent.Shadowed.InvalidateAll(flag);
        grandparent.Primary.InvalidateAll(flag);
    }

    internal void InvalidateVolatile()
    {
        // At every level only Shadowed and Circular are invalidated; Primary is left as it is.
        MarkDirty();
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            // Interior nodes always recurse. Leaf channels are refreshed only when this leaf's
            // hasPending is set.
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].InvalidateVolatile();
                i++;
            }
        }
        else if (hasPending)
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].RefreshIfBitSix();
                j++;
            }
        }
        Shadowed.InvalidateAll(false);
        Circular.InvalidateAll(false);
        // After the walk, hasPending is false on every node in the subtree.
        hasPending = false;
    }

    internal void FlushPending()
    {
        // A false flag prunes the whole subtree. This is sound only because MarkPending sets the
        // flag on every ancestor of a pending node.
        if (!hasPending)
        {
            return;
        }
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].FlushPending();
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].RefreshIfBitSix();
                j++;
            }
        }
        hasPending = false;
    }

    internal void ClearAll()
    {
        // The virtual MarkDirty runs on each node. Unlike 식, this walk goes downward and merges
        // Primary first.
        MarkDirty();
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].ClearAll();
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].MergeSlots(false);
                j++;
            }
        }
        Primary.MergeSlots(false);
        Shadowed.MergeSlots(false);
        Circular.MergeSlots(false);
    }

    internal void 뽔(CalcChain[] leafPools, int itemCount)
    {
        // children is left as it is. If it is still set, the traversals keep using it and ignore
        // this array.
        Channels = leafPools;
        // The count is cut to 16 bits, so 65536 becomes 0 and -1 becomes 65535.
        Count2 = (ushort)itemCount;
    }

    /// <summary>
    /// Shares Count2 with 뽔, so whichever of the two is called last sets it.
    /// </summary>
    internal void SetChildren(ChainGroup[] childNodes, int itemCount)
    {
        children = childNodes;
        Count2 = (ushort)itemCount;
    }

    internal void ReleaseAll()
    {
        // Follows the same walk as ResetAll, clearing leaf channels and then each node's own three
        // chains.
        int itemCount = GetCount();
        ChainGroup[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].ReleaseAll();
                i++;
            }
        }
        else
        {
            CalcChain[] leafPools = GetChannels();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].Clear();
                j++;
            }
        }
        Primary.Clear();
        Shadowed.Clear();
        Circular.Clear();
    }
}
