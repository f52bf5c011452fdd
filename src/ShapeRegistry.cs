/*
 * Keeps the working state for building shapes: a name index and a numeric-ID index of registered
 * shapes, named templates, a list of integer ids and a stack of offset frames. It also holds the
 * current shape, group, name, pending name, counter and a client handle. Collections stay null
 * until their add methods create them, and lookups go through the Has checks so they work before
 * that. Reset returns the per-run fields to their starting values and can also drop registered
 * shapes, while templates and ids are emptied either way. The nested ShapeOffset turns positions
 * read from a style reader into fractional child anchors, so origin and extent must be set before
 * start, and start before end.
 */
using System.Collections.Generic;

internal class ShapeRegistry
{
    /// <summary>
    /// Name index of registered shapes, null until the first RegisterShape, which creates it
    /// together with shapesById.
    /// </summary>
    private Dictionary<string, ShapeFactory.ShapeImpl> shapesByName = null;
    private Dictionary<uint, ShapeFactory.ShapeImpl> shapesById = null;
    private Dictionary<string, ShapeTemplate> templates = null;
    /// <summary>
    /// Integer ids in the order AddId received them; duplicates are kept, and IndexOfId reports the
    /// first match.
    /// </summary>
    private List<int> ids;
    /// <summary>
    /// Stack of offset frames created by PushNewOffset, so PushOffset needs that call first, and
    /// PeekOffset and PopOffset need a frame on the stack.
    /// </summary>
    private Stack<ShapeOffset> offsets = null;
    private ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle clientHandle;
    private ShapeFactory.ShapeImpl currentShape;
    private ShapeFactory.ShapeImpl currentGroup;

    internal ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle GetClientHandle()
    {
        return clientHandle;
    }
    internal void SetClientHandle(ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle handle)
    {
        clientHandle = handle;
    }
    internal ShapeOffset PeekOffset()
    {
        return offsets.Peek();
    }

    internal ShapeFactory.ShapeImpl GetCurrentShape()
    {
        return currentShape;
    }
    internal void SetCurrentShape(ShapeFactory.ShapeImpl shape)
    {
        currentShape = shape;
    }
    internal ShapeFactory.ShapeImpl GetCurrentGroup()
    {
        return currentGroup;
    }
    internal void SetCurrentGroup(ShapeFactory.ShapeImpl shape)
    {
        currentGroup = shape;
    }
    internal bool HasIds()
    {
        return ids != null && ids.Count > 0;
    }

    private bool idFlag;
    internal bool GetIdFlag()
    {
        return idFlag;
    }
    internal void SetIdFlag(bool value)
    {
        idFlag = value;
    }
    internal bool HasShapes()
    {
        return shapesByName != null && shapesByName.Count > 0;
    }
    internal bool HasTemplates()
    {
        return templates != null && templates.Count > 0;
    }
    private string currentName = null;
    internal bool HasCurrentName()
    {
        return (this.GetCurrentName() != null);
    }
    internal string GetCurrentName()
    {
        return currentName;
    }
    internal void SetCurrentName(string name)
    {
        currentName = name;
    }
    private int counter;
    internal int GetCounter()
    {
        return counter;
    }
    internal void SetCounter(int value)
    {
        counter = value;
    }
    private string pendingName;
    internal string GetPendingName()
    {
        return pendingName;
    }
    internal void SetPendingName(string name)
    {
        pendingName = name;
    }
    /// <summary>
    /// Pre-increments, so the first call after Reset, with the counter at 0, returns 1 and the next
    /// returns 2.
    /// </summary>
    internal int NextCounter()
    {
        int num = this.GetCounter() + 1;
        this.SetCounter(num);
        return num;
    }
    /// <summary>
    /// Shape indexes are cleared only when clearShapes is true; the pending name, the offset stack
    /// and the client handle are left as they are.
    /// </summary>
    internal void Reset(bool clearShapes)
    {
        if (clearShapes && this.HasShapes())
        {
            shapesByName.Clear();
            shapesById.Clear();
        }
        this.SetCurrentName(null);
        this.SetCurrentShape(null);
        this.SetCurrentGroup(null);
        this.SetCounter(0);
        this.SetIdFlag(false);
        if (this.HasIds())
        {
            ids.Clear();
        }
        if (this.HasTemplates())
        {
            templates.Clear();
        }
    }
    internal void ClearNames()
    {
        this.SetCurrentName(null);
        this.SetPendingName(null);
    }
    /// <summary>
    /// A true flag sets the id flag and a false one leaves it unchanged, so once set it stays set
    /// until Reset.
    /// </summary>
    internal void AddId(int id, bool flag)
    {
        if (ids == null)
        {
            ids = new List<int>();
        }
        ids.Add(id);
        if (flag)
        {
            this.SetIdFlag(true);
        }
    }
    internal bool ContainsId(int id)
    {
        // HasIds keeps this from touching the list before the first AddId has created it.
        return this.HasIds() && ids.Contains(id);
    }

    /// <summary>
    /// Registering a name that is already taken deletes the older shape before replacing
    /// it, so a name always maps to one live shape. The number index is keyed by ShapeID cast to
    /// uint, so a later shape with the same ID replaces the earlier entry there too.
    /// </summary>
    internal void RegisterShape(string name, ShapeFactory.ShapeImpl shape)
    {
        // Both maps are replaced with fresh ones whenever the name map is empty, including after
        // Reset emptied them, so they are always allocated as a pair.
        if (!this.HasShapes())
        {
            shapesByName = new Dictionary<string, ShapeFactory.ShapeImpl>();
            shapesById = new Dictionary<uint, ShapeFactory.ShapeImpl>();
        }
        if (shapesByName.TryGetValue(name, out ShapeFactory.ShapeImpl existing))
        {
            existing.Delete(false);
        }
        shapesByName[name] = shape;
        shapesById[(uint)shape.ShapeID] = shape;
        // The registered name becomes the current name, which HasCurrentName then reports as
        // present.
        this.SetCurrentName(name);
    }
    internal void AddTemplate(ShapeTemplate template)
    {
        if (templates == null)
        {
            templates = new Dictionary<string, ShapeTemplate>();
        }
        // Dictionary.Add throws if a template with the same name is already stored, unlike
        // RegisterShape, which replaces the older entry.
        templates.Add(template.GetName(), template);
    }
    /// <summary>
    /// Linear scan that returns the position of the first matching id, or -1 when the id is absent.
    /// </summary>
    internal int IndexOfId(int id)
    {
        for (int i = 0; i < ids.Count; i++)
        {
            if (ids[i] == id)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// The pushed frame starts with every field at zero, so SetStart and SetEnd produce 0.0 anchors
    /// until SetExtent gives it a positive size.
    /// </summary>
    internal void PushNewOffset()
    {
        if (offsets == null)
        {
            offsets = new Stack<ShapeOffset>();
        }
        this.PushOffset(new ShapeOffset());
    }
    internal void PushOffset(ShapeOffset offset)
    {
        offsets.Push(offset);
    }
    internal ShapeOffset PopOffset()
    {
        return offsets.Pop();
    }
    internal bool TryGetShape(string name, out ShapeFactory.ShapeImpl shape)
    {
        if (this.HasShapes())
        {
            return shapesByName.TryGetValue(name, out shape);
        }
        shape = null;
        return false;
    }
    /// <summary>
    /// Guarded by the name map's count, since RegisterShape fills the id map in the same call as
    /// the name map.
    /// </summary>
    internal bool TryGetShape(uint id, out ShapeFactory.ShapeImpl shape)
    {
        if (this.HasShapes())
        {
            return shapesById.TryGetValue(id, out shape);
        }
        shape = null;
        return false;
    }
    internal bool TryGetTemplate(string name, out ShapeTemplate template)
    {
        if (this.HasTemplates())
        {
            return templates.TryGetValue(name, out template);
        }
        template = null;
        return false;
    }

    /// <summary>
    /// One frame that holds an origin and an extent together with the start's offset from that
    /// origin, and expresses child positions as fractions of the extent.
    /// </summary>
    internal class ShapeOffset
    {
        private double offsetX;
        private double offsetY;
        private double originX;
        private double originY;
        private double width;
        private double height;
        internal double GetOffsetX()
        {
            return offsetX;
        }
        internal void SetOffsetX(double value)
        {
            offsetX = value;
        }
        internal double GetOffsetY()
        {
            return offsetY;
        }
        internal void SetOffsetY(double value)
        {
            offsetY = value;
        }
        internal double GetOriginX()
        {
            return originX;
        }
        internal void SetOriginX(double value)
        {
            originX = value;
        }
        internal double GetOriginY()
        {
            return originY;
        }
        internal void SetOriginY(double value)
        {
            originY = value;
        }
        internal double GetWidth()
        {
            return width;
        }
        internal void SetWidth(double value)
        {
            width = value;
        }
        internal double GetHeight()
        {
            return height;
        }
        internal void SetHeight(double value)
        {
            height = value;
        }
        /// <summary>
        /// The point read here becomes the frame origin, which SetStart later subtracts from the
        /// start position.
        /// </summary>
        internal void ReadOrigin(StyleElementReader reader)
        {
            double a;
            double a2;
            reader.ReadPoint(out a, out a2, true);
            this.SetOrigin(a, a2);
        }
        internal void ReadExtent(StyleElementReader reader)
        {
            double a;
            double a2;
            reader.ReadSize(out a, out a2, true);
            this.SetExtent(a, a2);
        }
        internal void ReadStart(ShapeFactory.ShapeImpl shape, StyleElementReader reader)
        {
            double a;
            double a2;
            reader.ReadPoint(out a, out a2, true);
            this.SetStart(shape, a, a2);
        }
        /// <summary>
        /// The end is read as a size rather than a point, and SetEnd adds it to the start offset.
        /// </summary>
        internal void ReadEnd(ShapeFactory.ShapeImpl shape, StyleElementReader reader)
        {
            double a;
            double a2;
            reader.ReadSize(out a, out a2, true);
            this.SetEnd(shape, a, a2);
        }
        /// <summary>
        /// Stores the start relative to the origin and divides it by the extent. With origin (100,
        /// 50), extent 200 by 100 and start (150, 75), the offset is (50, 25) and Left and Top are
        /// both 0.25. A zero or negative extent gives 0.0 instead of a division.
        /// </summary>
        internal void SetStart(ShapeFactory.ShapeImpl shape, double x, double y)
        {
            ShapeFactory.ShapeImpl.ChildAnchor anchor = shape.EnsureChildAnchor();
            this.SetOffsetX(x - this.GetOriginX());
            this.SetOffsetY(y - this.GetOriginY());
            anchor.Left = (this.GetWidth() > 0.0) ? (this.GetOffsetX() / this.GetWidth()) : 0.0;
            anchor.Top = (this.GetHeight() > 0.0) ? (this.GetOffsetY() / this.GetHeight()) : 0.0;
        }
        /// <summary>
        /// Uses the offset that SetStart stored, so SetStart must run first on this frame.
        /// Continuing the example with size (100, 50), Right is (50 + 100) / 200 = 0.75 and Bottom
        /// is (25 + 50) / 100 = 0.75. Clamp is called only after all four sides are set.
        /// </summary>
        internal void SetEnd(ShapeFactory.ShapeImpl shape, double x, double y)
        {
            ShapeFactory.ShapeImpl.ChildAnchor anchor = shape.EnsureChildAnchor();
            anchor.Right = (this.GetWidth() > 0.0) ? ((this.GetOffsetX() + x) / this.GetWidth()) : 0.0;
            anchor.Bottom = (this.GetHeight() > 0.0) ? ((this.GetOffsetY() + y) / this.GetHeight()) : 0.0;
            anchor.Clamp();
        }
        internal void SetOrigin(double x, double y)
        {
            this.SetOriginX(x);
            this.SetOriginY(y);
        }
        internal void SetExtent(double x, double y)
        {
            this.SetWidth(x);
            this.SetHeight(y);
        }
    }
}
