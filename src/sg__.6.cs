/// <summary>
/// A node is either interior (children set) or a leaf (pools set). The traversals below check
/// children first and read only the first count entries of whichever array is used.
/// </summary>
internal class sg_윴 : sg_앐
{
    internal readonly sg_윓 normalPool;

    internal readonly sg_윓 volatilePool;

    internal readonly sg_윓 circularPool;

    internal readonly sg_윴 parent;

    protected sg_윓[] pools;

    private sg_윴[] children;

    protected ushort count;

    private bool isDirty;

    private bool hasPending;

    /// <summary>
    /// Leaves the three own lists and parent null, so the traversal and ancestor methods can't be
    /// called on an instance made this way.
    /// </summary>
    protected sg_윴()
    {
    }

    internal sg_윴(sg_졇 owner, sg_윴 parentNode, RENNOTIA.SS.PoolType poolType)
    {
        parent = parentNode;
        normalPool = new sg_윓(owner, this, poolType, sg_윞.빏, 0);
        // The circular and volatile types are taken as the given type plus 2 and plus 1, so the
        // enum must keep those three members adjacent in that order.
        circularPool = new sg_윓(owner, this, (RENNOTIA.SS.PoolType)((int)poolType + 2), sg_윞.빥, 0);
        volatilePool = new sg_윓(owner, this, (RENNOTIA.SS.PoolType)((int)poolType + 1), sg_윞.빚, 0);
        // New nodes start dirty so they are processed on the first pass.
        isDirty = true;
    }

    internal sg_윓 this[RENNOTIA.SS.PoolType poolType]
    {
        get
        {
            if (poolType == RENNOTIA.SS.PoolType.Volatile)
            {
                return volatilePool;
            }
            if (poolType == RENNOTIA.SS.PoolType.Circular)
            {
                return circularPool;
            }
            return normalPool;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCount()
    {
        return count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsDirty()
    {
        return isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_윓[] GetPools()
    {
        return pools;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sg_윴[] GetChildren()
    {
        return children;
    }

    /// <summary>
    /// Visits descendants before this node's own three lists.
    /// </summary>
    internal void VisitAll(sg_썋.쌉 visitor)
    {
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].븹(visitor);
                j++;
            }
        }
        normalPool.븹(visitor);
        volatilePool.븹(visitor);
        circularPool.븹(visitor);
    }

    internal void VisitAncestors(sg_썋.쌉 visitor)
    {
        normalPool.븹(visitor);
        volatilePool.븹(visitor);
        circularPool.븹(visitor);
        if (parent != null)
        {
            parent.VisitAncestors(visitor);
        }
    }

    internal void ResetAll()
    {
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].뻞();
                j++;
            }
        }
        normalPool.뻞();
        volatilePool.뻞();
        circularPool.뻞();
    }

    internal void ApplyToAll(sg_젼 action)
    {
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].븹(action);
                j++;
            }
        }
        normalPool.븹(action);
        volatilePool.븹(action);
        circularPool.븹(action);
    }

    internal void ApplyToAll(sg_젦 action)
    {
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].븹(action);
                j++;
            }
        }
        normalPool.븹(action);
        volatilePool.븹(action);
        circularPool.븹(action);
    }

    internal void ClearDirty()
    {
        isDirty = false;
    }

    internal void InvalidateAll()
    {
        // Every recursive child call also walks up and marks its own ancestors again.
        MarkAncestorsDirty();
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].븹(false);
                j++;
            }
        }
        normalPool.븹(false);
        volatilePool.븹(false);
        circularPool.븹(false);
        // Cleared here as well, since everything below was just reset.
        hasPending = false;
    }

    internal virtual void MarkDirty()
    {
        isDirty = true;
    }

    internal void InvalidateFrom(RENNOTIA.SS.PoolType poolType, bool flag)
    {
        MarkDirty();
        // The checks are nested. Volatile is tested only if circular passed, and normal only if
        // volatile passed. The whole walk then repeats up to the root.
        if ((int)circularPool.뼕() > (int)poolType)
        {
            circularPool.븹(flag);
            if ((int)volatilePool.뼕() > (int)poolType)
            {
                volatilePool.븹(flag);
                if ((int)normalPool.뼕() > (int)poolType)
                {
                    normalPool.븹(flag);
                }
            }
        }
        if (parent != null)
        {
            parent.InvalidateFrom(poolType, flag);
        }
    }

    /// <summary>
    /// Sets the flag on every ancestor up to the root, so that FlushPending, which skips nodes
    /// whose flag is clear, can reach this node.
    /// </summary>
    internal void SetPending()
    {
        hasPending = true;
        if (parent != null)
        {
            parent.SetPending();
        }
    }

    internal void MarkAncestorsDirty()
    {
        MarkDirty();
        sg_윴 node = parent;
        node?.MarkAncestorsDirty();
    }

    /// <summary>
    /// Clears circular, then volatile, then normal at each level, up to the root.
    /// </summary>
    internal void ClearAncestors()
    {
        circularPool.빏(false);
        volatilePool.빏(false);
        normalPool.빏(false);
        sg_윴 node = parent;
        node?.ClearAncestors();
    }

    /// <summary>
    /// Needs a parent and a grandparent, or it throws NullReferenceException. This node and its
    /// parent set isDirty directly, so overrides of MarkDirty run only for the grandparent.
    /// </summary>
    internal void InvalidateThreeLevels(bool flag)
    {
        isDirty = true;
        circularPool.븹(flag);
        volatilePool.븹(flag);
        normalPool.븹(flag);
        sg_윴 node = parent;
        node.isDirty = true;
        node.circularPool.븹(flag);
        node.volatilePool.븹(flag);
        node.normalPool.븹(flag);
        sg_윴 grandparent = node.parent;
        grandparent.MarkDirty();
        grandparent.circularPool.븹(flag);
        grandparent.volatilePool.븹(flag);
        grandparent.normalPool.븹(flag);
    }

    /// <summary>
    /// The normal list is left untouched. At a leaf, its lists are touched only when something is
    /// pending.
    /// </summary>
    internal void InvalidateVolatile()
    {
        MarkDirty();
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].빚();
                j++;
            }
        }
        volatilePool.븹(false);
        circularPool.븹(false);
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
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].빚();
                j++;
            }
        }
        hasPending = false;
    }

    internal void ClearAll()
    {
        MarkDirty();
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].빏(false);
                j++;
            }
        }
        normalPool.빏(false);
        volatilePool.빏(false);
        circularPool.빏(false);
    }

    /// <summary>
    /// itemCount must fit in a ushort. Larger values wrap, for example 65536 becomes 0 and 65537
    /// becomes 1.
    /// </summary>
    internal void SetPools(sg_윓[] leafPools, int itemCount)
    {
        pools = leafPools;
        count = (ushort)itemCount;
    }

    /// <summary>
    /// Shares count with SetPools, so whichever of the two is called last sets it.
    /// </summary>
    internal void SetChildren(sg_윴[] childNodes, int itemCount)
    {
        children = childNodes;
        count = (ushort)itemCount;
    }

    internal void ReleaseAll()
    {
        int itemCount = GetCount();
        sg_윴[] childNodes = GetChildren();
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
            sg_윓[] leafPools = GetPools();
            int j = 0;
            while (j < itemCount)
            {
                leafPools[j].빏();
                j++;
            }
        }
        normalPool.빏();
        volatilePool.빏();
        circularPool.빏();
    }
}
