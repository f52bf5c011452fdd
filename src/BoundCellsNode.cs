/*
 * Represents one node of a tree that stores cells in channels. Each node owns three channels at
 * consecutive levels, and either a child-node array or a leaf-channel array, with one shared
 * count. Recursive operations such as RegisterAll, ResetAll, Accept, ClearAll and ReleaseAll
 * handle the children or leaf channels first and then the node's own three channels. Register,
 * Invalidate, SetPending, MarkUpward and ClearUpward instead walk the Parent chain toward the
 * root. The pending flag set on the way up is what lets FlushPending reach only the branches that
 * need flushing.
 */
using System.Diagnostics;

internal class BoundCellsNode : StorageNodeBase
{
    internal readonly StorageChannel Primary;
    internal readonly StorageChannel Shadowed;
    internal readonly StorageChannel Tertiary;
    internal readonly BoundCellsNode Parent;
    /// <summary>
    /// Used only when ChildNodes is null; Count2 gives how many entries are valid.
    /// </summary>
    protected StorageChannel[] Channels;
    private BoundCellsNode[] childNodes;
    /// <summary>
    /// One count shared by both arrays, so whichever of SetChannels or SetChildren ran last decides
    /// it.
    /// </summary>
    protected ushort Count2;
    private bool isMarked;
    private bool hasPending;

    /// <summary>
    /// Leaves Parent and all three channel fields null, and isMarked false.
    /// </summary>
    protected BoundCellsNode()
    {
    }

    /// <summary>
    /// The channels get levels level, level+1 and level+2 in the order Primary, Shadowed, Tertiary,
    /// and a new node starts marked.
    /// </summary>
    internal BoundCellsNode(BoundCellsStorage storage, BoundCellsNode parent, ChannelLevel level)
    {
        this.Parent = parent;
        this.Primary = new StorageChannel(storage, this, level, ChannelKind.Primary, 0);
        this.Tertiary = new StorageChannel(storage, this, level + 2, ChannelKind.Tertiary, 0);
        this.Shadowed = new StorageChannel(storage, this, level + 1, ChannelKind.Shadowed, 0);
        this.isMarked = true;
    }

    internal StorageChannel this[ChannelLevel level]
    {
        // Any level other than Shadowed or Tertiary falls back to Primary.
        get
        {
            if (level == ChannelLevel.Shadowed) { return this.Shadowed; }
            if (level == ChannelLevel.Tertiary) { return this.Tertiary; }
            return this.Primary;
        }
    }

    internal int Count { get { return this.Count2; } }
    internal bool IsMarked { get { return this.isMarked; } }
    internal StorageChannel[] LeafChannels { get { return this.Channels; } }
    internal BoundCellsNode[] ChildNodes { get { return this.childNodes; } }

    /// <summary>
    /// The Conditional attribute removes calls to this method from builds that do not define DEBUG.
    /// </summary>
    [Conditional("DEBUG")]
    internal void Validate()
    {
    }

    /// <summary>
    /// Covers the whole subtree below this node, unlike Register, which goes only upward.
    /// </summary>
    internal void RegisterAll(ChangeTracker.Listener listener)
    {
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].RegisterAll(listener);
            }
        }
        else
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Register(listener);
            }
        }
        this.Primary.Register(listener);
        this.Shadowed.Register(listener);
        this.Tertiary.Register(listener);
    }

    /// <summary>
    /// Registers this node's channels and those of every ancestor up to the root, but not the
    /// children.
    /// </summary>
    internal void Register(ChangeTracker.Listener listener)
    {
        this.Primary.Register(listener);
        this.Shadowed.Register(listener);
        this.Tertiary.Register(listener);
        if (this.Parent != null)
        {
            this.Parent.Register(listener);
        }
    }

    internal void ResetAll()
    {
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].ResetAll();
            }
        }
        else
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Reset();
            }
        }
        this.Primary.Reset();
        this.Shadowed.Reset();
        this.Tertiary.Reset();
    }

    internal void Accept(StorageVisitor visitor)
    {
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].Accept(visitor);
            }
        }
        else
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Accept(visitor);
            }
        }
        this.Primary.Accept(visitor);
        this.Shadowed.Accept(visitor);
        this.Tertiary.Accept(visitor);
    }

    internal void Accept(ChannelVisitor visitor)
    {
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].Accept(visitor);
            }
        }
        else
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Accept(visitor);
            }
        }
        this.Primary.Accept(visitor);
        this.Shadowed.Accept(visitor);
        this.Tertiary.Accept(visitor);
    }

    internal void Unmark() { this.isMarked = false; }

    /// <summary>
    /// MarkUpward runs first, and then each child runs it again, so the ancestor chain is marked
    /// again at every level of the recursion.
    /// </summary>
    internal void ResetInvalidation()
    {
        this.MarkUpward();
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].ResetInvalidation();
            }
        }
        else
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Invalidate(false);
            }
        }
        this.Primary.Invalidate(false);
        this.Shadowed.Invalidate(false);
        this.Tertiary.Invalidate(false);
        // With the flag cleared here, FlushPending skips this subtree until SetPending runs again.
        this.hasPending = false;
    }

    internal virtual void Mark() { this.isMarked = true; }

    /// <summary>
    /// The checks are nested, so Shadowed is looked at only if Tertiary passed, and Primary only if
    /// Shadowed passed. For example, if the channels report levels L, L+1 and L+2 and level is L+1,
    /// only Tertiary is invalidated. The same level is then passed up to every ancestor.
    /// </summary>
    internal void Invalidate(ChannelLevel level, bool value)
    {
        this.Mark();
        if ((int)this.Tertiary.GetLevel() > (int)level)
        {
            this.Tertiary.Invalidate(value);
            if ((int)this.Shadowed.GetLevel() > (int)level)
            {
                this.Shadowed.Invalidate(value);
                if ((int)this.Primary.GetLevel() > (int)level)
                {
                    this.Primary.Invalidate(value);
                }
            }
        }
        if (this.Parent != null)
        {
            this.Parent.Invalidate(level, value);
        }
    }

    /// <summary>
    /// Sets the flag on the whole ancestor chain, so a descent from the root by FlushPending
    /// reaches this node.
    /// </summary>
    internal void SetPending()
    {
        this.hasPending = true;
        if (this.Parent != null)
        {
            this.Parent.SetPending();
        }
    }

    internal void MarkUpward()
    {
        this.Mark();
        BoundCellsNode a = this.Parent;
        if (a != null)
        {
            a.MarkUpward();
        }
    }

    /// <summary>
    /// Clears from Tertiary down to Primary, then repeats on each ancestor.
    /// </summary>
    internal void ClearUpward()
    {
        this.Tertiary.Clear(false);
        this.Shadowed.Clear(false);
        this.Primary.Clear(false);
        BoundCellsNode a = this.Parent;
        if (a != null)
        {
            a.ClearUpward();
        }
    }

    /// <summary>
    /// Affects exactly three nodes: this one, its parent and its grandparent. It needs Parent and
    /// Parent.Parent to be non-null. The grandparent is marked through the virtual Mark, so a
    /// subclass override runs only for it.
    /// </summary>
    internal void InvalidateAncestors(bool value)
    {
        this.isMarked = true;
        this.Tertiary.Invalidate(value);
        this.Shadowed.Invalidate(value);
        this.Primary.Invalidate(value);
        BoundCellsNode a = this.Parent;
        a.isMarked = true;
        a.Tertiary.Invalidate(value);
        a.Shadowed.Invalidate(value);
        a.Primary.Invalidate(value);
        BoundCellsNode a2 = a.Parent;
        a2.Mark();
        a2.Tertiary.Invalidate(value);
        a2.Shadowed.Invalidate(value);
        a2.Primary.Invalidate(value);
    }

    /// <summary>
    /// Descends into every child whether or not it is pending. Leaf channels are flushed only when
    /// this leaf's hasPending is set.
    /// </summary>
    internal void FlushAll()
    {
        this.Mark();
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].FlushAll();
            }
        }
        else if (this.hasPending)
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Flush();
            }
        }
        // Only Shadowed and Tertiary are invalidated here; Primary is left as it was.
        this.Shadowed.Invalidate(false);
        this.Tertiary.Invalidate(false);
        this.hasPending = false;
    }

    /// <summary>
    /// Unlike FlushAll, this skips the whole subtree when the flag is clear and does not mark or
    /// invalidate anything.
    /// </summary>
    internal void FlushPending()
    {
        if (this.hasPending)
        {
            int count = this.Count;
            BoundCellsNode[] storageArray = this.ChildNodes;
            if (storageArray != null)
            {
                for (int index = 0; index < count; index += 1)
                {
                    storageArray[index].FlushPending();
                }
            }
            else
            {
                StorageChannel[] varArray2 = this.LeafChannels;
                for (int index = 0; index < count; index += 1)
                {
                    varArray2[index].Flush();
                }
            }
            this.hasPending = false;
        }
    }

    internal void ClearAll()
    {
        this.Mark();
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].ClearAll();
            }
        }
        else
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Clear(false);
            }
        }
        this.Primary.Clear(false);
        this.Shadowed.Clear(false);
        this.Tertiary.Clear(false);
    }

    /// <summary>
    /// The cast keeps only the low 16 bits in an unchecked context, so a count of 65536 would be
    /// stored as 0.
    /// </summary>
    internal void SetChannels(StorageChannel[] varArray, int count)
    {
        this.Channels = varArray;
        this.Count2 = (ushort)count;
    }

    /// <summary>
    /// Traversals prefer this array whenever it is non-null, even if leaf channels were also set.
    /// </summary>
    internal void SetChildren(BoundCellsNode[] varArray, int count)
    {
        this.childNodes = varArray;
        this.Count2 = (ushort)count;
    }

    /// <summary>
    /// Releases the children or leaf channels before the node's own three channels.
    /// </summary>
    internal void ReleaseAll()
    {
        int count = this.Count;
        BoundCellsNode[] storageArray = this.ChildNodes;
        if (storageArray != null)
        {
            for (int index = 0; index < count; index += 1)
            {
                storageArray[index].ReleaseAll();
            }
        }
        else
        {
            StorageChannel[] varArray2 = this.LeafChannels;
            for (int index = 0; index < count; index += 1)
            {
                varArray2[index].Release();
            }
        }
        this.Primary.Release();
        this.Shadowed.Release();
        this.Tertiary.Release();
    }
}
