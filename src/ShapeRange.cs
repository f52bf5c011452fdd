/*
 * Wraps an ordered list of shapes that all belong to one client handle and lets them be handled as
 * a single shape range. Scalar getters such as Height or Locked return the first shape's value
 * once Check has confirmed the host and found every shape still valid. Setters write to each
 * shape, and each ...Defined property reports whether all shapes share the first shape's value.
 * Layering, grouping, selection and deletion act on the members; Group replaces the list with the
 * new group and Ungroup replaces it with the children. Protection checks for selection, formatting
 * and text are reached through the IShapePropertySource and ITextBodySource hooks.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using ShapeImpl = ShapeFactory.ShapeImpl;
using ClientHandle = ShapeFactory.ShapeImpl.ShapeCollection.ClientHandle;

internal class ShapeRange : IShapeList, IShapePropertySource, IShapeRange, System.Collections.IEnumerable, IFactoryChild, ITextBodySource
{
    /// <summary>
    /// Members in range order, which Equals compares. Group and Ungroup replace this list rather
    /// than editing it, and the list-taking constructor stores the caller's list itself.
    /// </summary>
    private List<ShapeImpl> shapes;
    /// <summary>
    /// Handle of the client that owns the shapes; the validating constructors reject any shape
    /// whose Client differs from it.
    /// </summary>
    private ClientHandle client;

    IFactory IFactoryChild.Factory { get { return 꼖.GetFactory(); } }

    #region interface members
    TextBody ITextBodySource.GetTextBody(int index)
    {
        // The range is validated before EnsureText runs on the indexed shape.
        Check();
        return shapes[index].EnsureText();
    }

    ShapeProperty.ShapePropertyList IShapePropertySource.this[int index]
    {
        get { return shapes[index].Properties; }
    }

    /// <summary>
    /// Unlike the public indexer, this one skips Check. Loops that go through IShapeList therefore
    /// validate once, through Count, rather than once per element.
    /// </summary>
    ShapeImpl IShapeList.this[int index]
    {
        get { return shapes[index]; }
    }

    bool IShapeList.IsShape
    {
        // A range reports false here even when it holds a single shape.
        get { return false; }
    }
    #endregion

    #region public IShapeRange methods
    public override bool Equals(object obj)
    {
        // Ranges are equal only when they hold the very same shape objects in the same order, so
        // [A,B] and [B,A] differ. Count runs Check on both sides.
        ShapeRange that = obj as ShapeRange;
        if (that != null)
        {
            int count = Count;
            if (count == that.Count)
            {
                for (int i = 0; i < count; i++)
                    if (!Object.ReferenceEquals(shapes[i], that.shapes[i]))
                        return false;
                return true;
            }
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Stays consistent with Equals: equal ranges hold the same shapes in the same order, so
        // they combine the same IDs in the same sequence. Each this[i] runs Check.
        int count = Count;
        int c = HashHelper.Combine(count);
        for (int i = 0; i < count; i++)
            c = HashHelper.Combine(c, this[i].ID);
        return c;
    }

    public IShape this[int index]
    {
        // Checks validity on every access, so a loop through this indexer repeats the check for
        // each element.
        get { Check(); return shapes[index]; }
    }

    internal ShapeImpl GetShapeNoCheck(int index)
    {
        // For callers that have already validated the range.
        return shapes[index];
    }

    public AutoShapeType AutoShapeType
    {
        // The getter returns the first shape's value. The setter relies on Count for its single
        // Check and then writes to every shape.
        get { Check(); return ((IShapeList)this)[0].AutoShapeType; }
        set
        {
            int count = Count;
            IShapeList self = this;
            for (int i = 0; i < count; i++)
                self[i].AutoShapeType = value;
        }
    }

    public ShapeType ShapeType
    {
        get
        {
            int count = Count;
            // Returns ShapeTypeMixed as soon as any shape differs from the first. A one-shape
            // range returns that shape's type.
            ShapeType type = this[0].Type;
            for (int i = 1; i < count; i++)
                if (this[i].Type != type)
                    return ShapeType.ShapeTypeMixed;
            return type;
        }
    }

    public bool AutoShapeTypeDefined
    {
        get
        {
            // True when every shape has the first shape's AutoShapeType, so a one-shape range is
            // always defined.
            int count = Count;
            IShapeList self = this;
            AutoShapeType type = self[0].AutoShapeType;
            for (int i = 1; i < count; i++)
                if (self[i].AutoShapeType != type)
                    return false;
            return true;
        }
    }
    #endregion

    #region internal IShapeRange methods
    internal int GetCountNoCheck()
    {
        // Reads the list size without the validity check that Count performs.
        return shapes.Count;
    }

    public int Count
    {
        get { Check(); return shapes.Count; }
    }

    public IFillFormat Fill
    {
        get
        {
            // Each call returns a new fill wrapper bound to this range.
            return new ShapeFillFormat(this, false);
        }
    }

    internal bool HasChild
    {
        get
        {
            // True if any member is a child shape; Ungroup refuses such ranges.
            int count = Count;
            IShapeList self = this;
            for (int i = 0; i < count; i++)
                if (self[i].IsChild)
                    return true;
            return false;
        }
    }

    internal bool HasChartControl
    {
        get
        {
            // Applies only to chart clients: true when members disagree on HasChartControl. For
            // example, [true, false] gives true and [true, true] gives false; any other client
            // gives false.
            if (client.ClientType == ShapeFactory.ShapeClientKind.Chart)
            {
                int count = Count;
                IShapeList self = this;
                bool b = self[0].HasChartControl;
                for (int i = 1; i < count; i++)
                    if (b != self[i].HasChartControl)
                        return true;
            }
            return false;
        }
    }

    internal bool HasGroup
    {
        get
        {
            // True if any member is a group; Ungroup requires this.
            int count = Count;
            IShapeList self = this;
            for (int i = 0; i < count; i++)
                if (self[i].IsGroup)
                    return true;
            return false;
        }
    }

    public double Height
    {
        get { Check(); return ((IShapeRange)this)[0].Height; }
        set
        {
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            for (int i = 0; i < count; i++)
                self[i].Height = value;
        }
    }

    public bool HeightDefined
    {
        get
        {
            // Uses exact double comparison, so 10.0 and 10.0000001 count as different heights.
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            double height = self[0].Height;
            for (int i = 1; i < count; i++)
                if (self[i].Height != height)
                    return false;
            return true;
        }
    }

    public bool IsDisposed
    {
        get
        {
            // Skips Check and returns true if any single member is disposed.
            List<ShapeImpl> list = this.shapes;
            for (int i = 0, count = list.Count; i < count; i++)
                if (list[i].IsDisposed)
                    return true;
            return false;
        }
    }

    internal bool IsValid
    {
        get
        {
            // Reads shapes.Count instead of Count because Count calls Check, which reads IsValid;
            // using Count here would recurse without end.
            int count = shapes.Count;
            IShapeList self = this;
            for (int i = 0; i < count; i++)
                if (!self[i].IsValid)
                    return false;
            return true;
        }
    }

    public double Left
    {
        get { Check(); return ((IShapeRange)this)[0].Left; }
        set
        {
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            for (int i = 0; i < count; i++)
                self[i].Left = value;
        }
    }

    public bool LeftDefined
    {
        get
        {
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            double left = self[0].Left;
            for (int i = 1; i < count; i++)
                if (self[i].Left != left)
                    return false;
            return true;
        }
    }

    public ILineFormat Line
    {
        get
        {
            return new ShapeLineFormat(this);
        }
    }

    public bool LockAspectRatio
    {
        get { Check(); return ((IShapeList)this)[0].LockAspectRatio; }
        set
        {
            int count = Count;
            IShapeList self = this;
            for (int i = 0; i < count; i++)
                self[i].LockAspectRatio = value;
        }
    }

    public bool LockAspectRatioDefined
    {
        get
        {
            int count = Count;
            IShapeList self = this;
            bool b = self[0].LockAspectRatio;
            for (int i = 1; i < count; i++)
            {
                if (self[i].LockAspectRatio != b)
                    return false;
            }
            return true;
        }
    }

    public bool Locked
    {
        get { Check(); return ((IShapeList)this)[0].Locked; }
        set
        {
            // The setter goes through the public indexer, so Check runs once for each shape on top
            // of the one in Count.
            int count = Count;
            for (int i = 0; i < count; i++)
                this[i].Locked = value;
        }
    }

    public bool LockedDefined
    {
        get
        {
            int count = Count;
            IShapeList self = this;
            bool locked = self[0].Locked;
            for (int i = 1; i < count; i++)
                if (self[i].Locked != locked)
                    return false;
            return true;
        }
    }


    public Placement Placement
    {
        get { Check(); return ((IShapeList)this)[0].Placement; }
        set
        {
            int count = Count;
            IShapeList self = this;
            for (int i = 0; i < count; i++)
                self[i].Placement = value;
        }
    }

    public bool PlacementDefined
    {
        get
        {
            int count = Count;
            IShapeList self = this;
            Placement placement = self[0].Placement;
            for (int i = 1; i < count; i++)
                if (self[i].Placement != placement)
                    return false;
            return true;
        }
    }

    public bool PrintObject
    {
        get { Check(); return ((IShapeList)this)[0].PrintObject; }
        set
        {
            int count = Count;
            IShapeList self = this;
            for (int i = 0; i < count; i++)
                self[i].PrintObject = value;
        }
    }

    public bool PrintObjectDefined
    {
        get
        {
            int count = Count;
            IShapeList self = this;
            bool print = self[0].PrintObject;
            for (int i = 1; i < count; i++)
                if (self[i].PrintObject != print)
                    return false;
            return true;
        }
    }

    public ISheet Sheet
    {
        get { return GetHost(); }
    }

    public SpreadsheetGear.Shapes.ITextFrame TextFrame
    {
        get { return new ShapeTextFrame(this); }
    }

    public double Top
    {
        get { Check(); return ((IShapeRange)this)[0].Top; }
        set
        {
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            for (int i = 0; i < count; i++)
                self[i].Top = value;
        }
    }

    public bool TopDefined
    {
        get
        {
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            double top = self[0].Top;
            for (int i = 1; i < count; i++)
                if (self[i].Top != top)
                    return false;
            return true;
        }
    }

    public double Width
    {
        get { Check(); return ((IShapeRange)this)[0].Width; }
        set
        {
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            for (int i = 0; i < count; i++)
                self[i].Width = value;
        }
    }

    public bool WidthDefined
    {
        get
        {
            int count = Count;
            IShapeRange self = (IShapeRange)this;
            double width = self[0].Width;
            for (int i = 1; i < count; i++)
                if (self[i].Width != width)
                    return false;
            return true;
        }
    }

    public ShapeStyle GetStyle()
    {
        return shapes[0].Style;
    }

    public Worksheet GetHost()
    {
        // Every host lookup goes through the client handle, so all members resolve to one
        // worksheet.
        return GetClient().Worksheet;
    }

    /// <summary>
    /// A change to the range is reported to the client once, for the range as a whole.
    /// </summary>
    public void NotifyChanged(ShapeChange change)
    {
        GetClient().Update(this, change);
    }

    public Workbook GetWorkbook()
    {
        return GetHost().GetWorkbook();
    }
    #endregion

    #region IEnumerable methods
    public System.Collections.IEnumerator GetEnumerator()
    {
        Check();
        return shapes.GetEnumerator();
    }
    #endregion

    #region private methods
    private ShapeImpl[] GetArray()
    {
        // The owner supplies the members as an array. The layering methods and Group iterate this
        // array, not the shapes list.
        return client.Owner.GetShapesIn(this);
    }

    /// <summary>A rectangle in points: left, top, width and height.</summary>
    private struct RangeRectangle
    {
        internal readonly double Left, Top, Width, Height;

        internal RangeRectangle(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
    }

    private RangeRectangle GetBounds()
    {
        // Takes the union of the members' boxes. Example: A at left 10, top 20, size 30×40 and B
        // at left 0, top 50, size 20×20 give left 0, top 20, right 40 and bottom 70, so width 40
        // and height 50.
        double top = shapes[0].Top;
        double bot = top + shapes[0].Height;
        double lft = shapes[0].Left;
        double rgt = lft + shapes[0].Width;

        for (int i = 1; i < shapes.Count; i++)
        {
            double t = shapes[i].Top;
            double b = t + shapes[i].Height;
            double l = shapes[i].Left;
            double r = l + shapes[i].Width;
            if (t < top)
                top = t;
            if (b > bot)
                bot = b;
            if (l < lft)
                lft = l;
            if (r > rgt)
                rgt = r;
        }
        return new RangeRectangle(lft, top, rgt - lft, bot - top);
    }
    #endregion

    #region public methods
    public void BringForward()
    {
        // Walks the array from its last entry to its first. A shape is brought forward only when
        // its Next is not the entry handled just before it; the last entry moves only when its
        // Next is not null.
        Check();
        ShapeImpl[] array = GetArray();
        ShapeImpl right = null;
        for (int i = array.Length - 1; i >= 0; i--)
        {
            ShapeImpl shape = array[i];
            if (shape.Next != right)
                array[i].BringForward();
            right = shape;
        }
    }

    public void BringToFront()
    {
        Check();
        ShapeImpl[] array = GetArray();
        // Brings each entry to the front in array order, the opposite direction to SendToBack.
        for (int i = 0; i < array.Length; i++)
            array[i].BringToFront();
    }

    public void Delete()
    {
        // Count checks validity once, before any shape is deleted.
        int count = Count;
        for (int i = 0; i < count; i++)
            shapes[i].Delete();
    }

    public void IncrementLeft(double increment)
    {
        int count = Count;
        IShapeRange self = (IShapeRange)this;
        for (int i = 0; i < count; i++)
            self[i].IncrementLeft(increment);
    }

    public void IncrementTop(double increment)
    {
        int count = Count;
        IShapeRange self = (IShapeRange)this;
        for (int i = 0; i < count; i++)
            self[i].IncrementTop(increment);
    }

    public void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position)
    {
        int count = Count;
        IShapeRange self = (IShapeRange)this;
        // The same factor, flag and position are passed unchanged to every member.
        for (int i = 0; i < count; i++)
            self[i].ScaleHeight(factor, useOriginalSize, position);
    }

    public void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position)
    {
        int count = Count;
        IShapeRange self = (IShapeRange)this;
        for (int i = 0; i < count; i++)
            self[i].ScaleWidth(factor, useOriginalSize, position);
    }

    #endregion

    #region internal methods
    internal bool Contains(ShapeRange that)
    {
        // Requires the same size and requires every member of this range to be found in that one,
        // so order is ignored: [A,B] contains [B,A] although Equals says they differ.
        if (that != null)
        {
            int count = Count;
            if (count == that.Count)
            {
                for (int i = 0; i < count; i++)
                    if (!that.Contains(shapes[i]))
                        return false;
                return true;
            }
        }
        return false;
    }
    #endregion

    public void Select(bool replace)
    {
        // replace is passed on to the window's SetSelection; Ungroup calls this with true.
        GetHost().GetWindowInfo().SetSelection(this, replace);
    }

    public void SendBackward()
    {
        // Mirrors BringForward: it walks from first to last and skips a shape whose Prev is the
        // entry handled just before it. The first entry is skipped when its Prev is null.
        Check();
        ShapeImpl[] array = GetArray();
        ShapeImpl left = null;
        for (int i = 0; i < array.Length; i++)
        {
            ShapeImpl shape = array[i];
            if (shape.Prev != left)
                array[i].SendBackward();
            left = shape;
        }
    }

    public void SendToBack()
    {
        Check();
        ShapeImpl[] array = GetArray();
        // Walks from the last entry to the first, the reverse of BringToFront.
        for (int i = array.Length - 1; i >= 0; i--)
            array[i].SendToBack();
    }

    /// <summary>
    /// With validate false the items are taken as they are. With validate true every item must
    /// share the client, and in a chart client a range of two or more shapes may not contain a
    /// shape with a chart.
    /// </summary>
    internal ShapeRange(ClientHandle client, IShape[] items, bool validate = true)
    {
        this.client = client;
        this.shapes = new List<ShapeImpl>(items.Length);
        bool noCharts = validate && items.Length > 1 && client.ClientType == ShapeFactory.ShapeClientKind.Chart;
        for (int i = 0; i < items.Length; i++)
        {
            ShapeImpl shape = items[i] as ShapeImpl;
            if (validate)
            {
                if (shape.Client != client || noCharts && shape.HasChart)
                    throw new InvalidOperationException(client.Worksheet.cjn().ShapeRangeInvalidShapes);
            }
            this.shapes.Add(shape);
        }
    }

    /// <summary>
    /// Builds a single-shape range without validation; the cast throws if shape is not a ShapeImpl.
    /// </summary>
    internal ShapeRange(ClientHandle client, IShape shape)
    {
        this.client = client;
        this.shapes = new List<ShapeImpl>(1);
        this.shapes.Add((ShapeImpl)shape);
    }

    /// <summary>
    /// The given list becomes this range's list without a copy, so the caller's later changes to it
    /// show through. It is checked by the same client and chart rules as the validating array
    /// constructor.
    /// </summary>
    internal ShapeRange(ClientHandle client, List<ShapeImpl> items)
    {
        this.client = client;
        bool noCharts = items.Count > 1 && client.ClientType == ShapeFactory.ShapeClientKind.Chart;
        foreach (ShapeImpl shape in items)
        {
            if (shape.Client != client || noCharts && shape.HasChart)
                throw new InvalidOperationException(client.Worksheet.cjn().ShapeRangeInvalidShapes);
        }
        this.shapes = items;
    }

    /// <summary>
    /// Appends second after first without dropping duplicates, and takes the client from first. In
    /// a chart client it refuses when the first shape of either range has a chart.
    /// </summary>
    internal ShapeRange(IShapeRange first, IShapeRange second)
    {
        ShapeRange a = Validation.ToImpl(first);
        ShapeRange b = Validation.ToImpl(second);
        client = a.client;
        if (client.ClientType == ShapeFactory.ShapeClientKind.Chart)
        {
            if (a[0].HasChart || b[0].HasChart)
                throw new InvalidOperationException(client.Worksheet.cjn().ShapeRangeInvalidShapes);
        }
        shapes = new List<ShapeImpl>(a.Count + b.Count);
        shapes.AddRange(a.shapes);
        shapes.AddRange(b.shapes);
    }

    internal ClientHandle GetClient()
    {
        return client;
    }

    internal ChartImpl GetChartClient()
    {
        return GetClient() as ChartImpl;
    }

    private void Check()
    {
        // IsValid walks every member, so each Check costs one pass over the list.
        GetHost().cjl();
        if (!IsValid)
            throw new InvalidOperationException(GetWorkbook().GetWorkbookSetCulture().ShapeRangeNoLongerValid);
    }

    private void CheckEdit()
    {
        // Adds the host's editability test for this range after the validity check.
        Check();
        GetHost().CheckShapeEditable(this);
    }

    /// <summary>
    /// Checks run in this order: the chart client's selection protection, then each member's chart,
    /// then host editability. Member validity is not checked here.
    /// </summary>
    internal void CheckSelect()
    {
        ChartImpl chartClient = GetChartClient();
        if (chartClient != null && chartClient.IsSelectionProtected())
            throw new InvalidOperationException(GetHost().cjn().ShapeSelectionProtected);
        for (int i = 0; i < shapes.Count; i++)
        {
            ShapeImpl shape = shapes[i];
            if (shape.HasChart && shape.Chart.ProtectSelection)
                throw new InvalidOperationException(GetHost().cjn().ShapeSelectionProtected);
        }
        GetHost().CheckShapeEditable(this);
    }

    private void CheckFormat()
    {
        // Like CheckSelect but for formatting; Count here runs Check before the protection tests.
        int count = Count;
        ChartImpl chartClient = GetChartClient();
        if (chartClient != null && chartClient.IsFormattingProtected())
            throw new InvalidOperationException(GetHost().cjn().ShapeFormattingProtected);
        for (int i = 0; i < count; i++)
        {
            ShapeImpl shape = shapes[i];
            if (shape.HasChart && shape.Chart.ProtectFormatting)
                throw new InvalidOperationException(GetHost().cjn().ShapeFormattingProtected);
        }
        GetHost().CheckShapeEditable(this);
    }

    /// <summary>
    /// Text edits skip the member validity walk and use the host's text test in place of its shape
    /// test.
    /// </summary>
    private void CheckText()
    {
        GetHost().cjl();
        GetHost().CheckTextEditable(this);
    }

    void IShapePropertySource.CheckRead()
    {
        Check();
    }

    void IShapePropertySource.CheckWrite()
    {
        // Property writes must pass the formatting protections, not just the editability test.
        CheckFormat();
    }

    void ITextBodySource.CheckRead()
    {
        Check();
    }

    void ITextBodySource.CheckWrite()
    {
        CheckEdit();
    }

    void ITextBodySource.CheckTextWrite(bool value)
    {
        // value is not consulted, so every text write gets the same check.
        CheckText();
    }

    internal bool Contains(ShapeImpl shape)
    {
        return shapes.Contains(shape);
    }

    public IShape Group()
    {
        Check();
        GetHost().CheckShapeEditable(this);
        // Grouping needs at least two members, none of them a child, comment or internal control,
        // and all agreeing with the first on HasChartControl.
        if (GetCountNoCheck() < 2)
            throw new InvalidOperationException(GetHost().cjn().ShapeRangeCannotGroupWithOneShape);
        bool hasChartControl = shapes[0].HasChartControl;

        foreach (ShapeImpl shape in shapes)
            if (shape.IsChild || shape.IsComment || shape.IsInternalControl || hasChartControl != shape.HasChartControl)
                throw new InvalidOperationException(GetHost().cjn().ShapeRangeCannotGroupInvalidShape);

        // The group is sized to the members' union. Afterwards this range holds only the new
        // group, so the same object now stands for it.
        ShapeImpl[] array = GetArray();
        RangeRectangle bounds = GetBounds();
        ShapeImpl group = client.Owner.CreateGroup(array, bounds.Left, bounds.Top, bounds.Width, bounds.Height, true);
        shapes = new List<ShapeImpl>(1);
        shapes.Add(group);
        return group;
    }

    public IShapeRange Ungroup()
    {
        CheckEdit();
        if (!HasGroup)
            throw new InvalidOperationException(GetWorkbook().GetWorkbookSetCulture().ShapeRangeCannotUngroupNoGroups);
        if (HasChild)
            throw new InvalidOperationException(GetWorkbook().GetWorkbookSetCulture().ShapeRangeCannotUngroupWithChildren);
        int count = GetCountNoCheck();
        // Each group adds its child count minus the one slot it gives up. Example: [A, G with 4
        // children, B] gives a capacity of 3 + 3 = 6.
        int capacity = count;
        for (int i = 0; i < count; i++)
            if (shapes[i].Type == ShapeType.Group)
            {
                int childCount = shapes[i].ChildShapes.Count;
                capacity += (childCount - 1);
            }

        List<ShapeImpl> oldShapes = shapes;
        shapes = new List<ShapeImpl>(capacity);
        // Both loops run backwards, so the result is reversed: [A, G(c1, c2), B] becomes [B, c2,
        // c1, A].
        for (int i = count - 1; i >= 0; i--)
        {
            ShapeImpl shape = oldShapes[i];
            if (shape.Type == ShapeType.Group)
            {
                IShapeRange childShapeRange = shape.UngroupCore(false);
                for (int j = childShapeRange.Count - 1; j >= 0; j--)
                    shapes.Add((ShapeImpl)childShapeRange[j]);
            }
            else
                shapes.Add(shape);
        }
        // After the list is rebuilt, the client is updated and the new members replace the current
        // selection; the same range object is returned.
        GetClient().Update(this, true, ObjRecord.ValueSourceKind.None);
        Select(true);
        return this;
    }
}
