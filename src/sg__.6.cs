/// <summary>
/// A node is either interior (children set) or a leaf (Channels set). The traversals below check
/// children first and read only the first Count2 entries of whichever array is used.
/// </summary>
internal class 鲴
{
    internal readonly CalcChain Primary;

    internal readonly CalcChain Shadowed;

    internal readonly CalcChain 삾;

    internal readonly 鲴 Parent;

    protected CalcChain[] Channels;

    private 鲴[] children;

    protected ushort Count2;

    private bool isDirty;

    private bool hasPending;

    /// <summary>
    /// Leaves the three own lists and Parent null, so the traversal and ancestor methods can't be
    /// called on an instance made this way.
    /// </summary>
    protected 鲴()
    {
    }

    internal 鲴(꼖 owner, 鲴 parentNode, 鵩 poolType)
    {
        Parent = parentNode;
        Primary = new CalcChain(owner, this, poolType, 魊.삾, 0);
        // The circular and volatile types are taken as the given type plus 2 and plus 1, so the
        // enum must keep those three members adjacent in that order.
        삾 = new CalcChain(owner, this, (鵩)((int)poolType + 2), 魊.숨, 0);
        Shadowed = new CalcChain(owner, this, (鵩)((int)poolType + 1), 魊.셳, 0);
        // New nodes start dirty so they are processed on the first pass.
        isDirty = true;
    }

    internal CalcChain this[鵩 poolType]
    {
        get
        {
            if (poolType == (鵩)1)
            {
                return Shadowed;
            }
            if (poolType == 鵩.종)
            {
                return 삾;
            }
            return Primary;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int 짯()
    {
        return Count2;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool 줺()
    {
        return isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CalcChain[] 종()
    {
        return Channels;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal 鲴[] GetChildren()
    {
        return children;
    }

    /// <summary>
    /// Visits descendants before this node's own three lists.
    /// </summary>
    internal void VisitAll(壔.䳏 visitor)
    {
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].Visit(visitor);
                j++;
            }
        }
        Primary.Visit(visitor);
        Shadowed.Visit(visitor);
        삾.Visit(visitor);
    }

    internal void VisitAncestors(壔.䳏 visitor)
    {
        Primary.Visit(visitor);
        Shadowed.Visit(visitor);
        삾.Visit(visitor);
        if (Parent != null)
        {
            Parent.VisitAncestors(visitor);
        }
    }

    internal void ResetAll()
    {
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].Clear();
                j++;
            }
        }
        Primary.Clear();
        Shadowed.Clear();
        삾.Clear();
    }

    internal void ApplyToAll(CellVisitor action)
    {
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].ForEachLink(action);
                j++;
            }
        }
        Primary.ForEachLink(action);
        Shadowed.ForEachLink(action);
        삾.ForEachLink(action);
    }

    internal void ApplyToAll(ChainLinkVisitor action)
    {
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].ForEachLinkRef(action);
                j++;
            }
        }
        Primary.ForEachLinkRef(action);
        Shadowed.ForEachLinkRef(action);
        삾.ForEachLinkRef(action);
    }

    internal void ClearDirty()
    {
        isDirty = false;
    }

    internal void InvalidateAll()
    {
        // Every recursive child call also walks up and marks its own ancestors again.
        쎒();
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].InvalidateAll(false);
                j++;
            }
        }
        Primary.InvalidateAll(false);
        Shadowed.InvalidateAll(false);
        삾.InvalidateAll(false);
        // Cleared here as well, since everything below was just reset.
        hasPending = false;
    }

    internal virtual void MarkDirty()
    {
        isDirty = true;
    }

    internal void 뽔(鵩 poolType, bool flag)
    {
        MarkDirty();
        // The checks are nested. Volatile is tested only if circular passed, and normal only if
        // volatile passed. The whole walk then repeats up to the root.
        if ((int)삾.GetKind() > (int)poolType)
        {
            삾.InvalidateAll(flag);
            if ((int)Shadowed.GetKind() > (int)poolType)
            {
                Shadowed.InvalidateAll(flag);
                if ((int)Primary.GetKind() > (int)poolType)
                {
                    Primary.InvalidateAll(flag);
                }
            }
        }
        if (Parent != null)
        {
            Parent.뽔(poolType, flag);
        }
    }

    /// <summary>
    /// Sets the flag on every ancestor up to the root, so that FlushPending, which skips nodes
    /// whose flag is clear, can reach this node.
    /// </summary>
    internal void 쑇()
    {
        hasPending = true;
        if (Parent != null)
        {
            Parent.쑇();
        }
    }

    internal void 쎒()
    {
        MarkDirty();
        鲴 node = Parent;
        node?.쎒();
    }

    /// <summary>
    /// Clears circular, then volatile, then normal at each level, up to the root.
    /// </summary>
    internal void 식()
    {
        삾.MergeSlots(false);
        Shadowed.MergeSlots(false);
        Primary.MergeSlots(false);
        鲴 node = Parent;
        node?.식();
    }

    /// <summary>
    /// Needs a Parent and a grandparent, or it throws NullReferenceException. This node and its
    /// Parent set isDirty directly, so overrides of MarkDirty run only for the grandparent.
    /// </summary>
    internal void 뽔(bool flag)
    {
        isDirty = true;
        삾.InvalidateAll(flag);
        Shadowed.InvalidateAll(flag);
        Primary.InvalidateAll(flag);
        鲴 node = Parent;
        node.isDirty = true;
        node.삾.InvalidateAll(flag);
        node.Shadowed.InvalidateAll(flag);
        node.Primary.InvalidateAll(flag);
        鲴 grandparent = node.Parent;
        grandparent.MarkDirty();
        grandparent.삾.InvalidateAll(flag);
        grandparent.Shadowed.InvalidateAll(flag);
        grandparent.Primary.InvalidateAll(flag);
    }

    /// <summary>
    /// The normal list is left untouched. At a leaf, its lists are touched only when something is
    /// pending.
    /// </summary>
    internal void InvalidateVolatile()
    {
        MarkDirty();
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
        if (childNodes != null)
        {
            int i = 0;
            while (i < itemCount)
            {
                childNodes[i].InvalidateVolatile();
                i++;
            }
        }
        else if (hasPending)
        {
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].RefreshIfBitSix();
                j++;
            }
        }
        Shadowed.InvalidateAll(false);
        삾.InvalidateAll(false);
        hasPending = false;
    }

    /// <summary>
    /// Returns early when nothing below is pending, so whole subtrees are skipped.
    /// </summary>
    internal void FlushPending()
    {
        if (!hasPending)
        {
            return;
        }
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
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
        MarkDirty();
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].MergeSlots(false);
                j++;
            }
        }
        Primary.MergeSlots(false);
        Shadowed.MergeSlots(false);
        삾.MergeSlots(false);
    }

    /// <summary>
    /// itemCount must fit in a ushort. Larger values wrap, for example 65536 becomes 0 and 65537
    /// becomes 1.
    /// </summary>
    internal void 뽔(CalcChain[] leafPools, int itemCount)
    {
        Channels = leafPools;
        Count2 = (ushort)itemCount;
    }

    /// <summary>
    /// Shares Count2 with 뽔, so whichever of the two is called last sets it.
    /// </summary>
    internal void SetChildren(鲴[] childNodes, int itemCount)
    {
        children = childNodes;
        Count2 = (ushort)itemCount;
    }

    internal void ReleaseAll()
    {
        int itemCount = 짯();
        鲴[] childNodes = GetChildren();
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
            CalcChain[] leafPools = 종();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].Clear();
                j++;
            }
        }
        Primary.Clear();
        Shadowed.Clear();
        삾.Clear();
    }
}
