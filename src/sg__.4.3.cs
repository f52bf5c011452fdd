using System;
using System.Threading.Tasks;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// A hit region for one shape. Most of its interface members are no-ops or return fixed values.
/// </summary>
internal class sg_쯂 : sg_쮋
{
    #region Fields
    #region Private Members

    private sg_쮷.yl m_hitList;
    private IShape m_shape;
    private sg_쪃 m_absRect;
    private sg_즽 m_resizeImage;

    #endregion	// Private Members
    #endregion	// Fields

    #region Public Interface
    #region Constructors

    /// <summary>
    /// Create a new ShapeHitRegion.
    /// </summary>
    /// <param name="shape">The <see cref="IShape"/> this region is associated with.</param>
    internal sg_쯂(IShape shape)
    {
        // AutoShapes are accepted only when sg_쭟.븹 accepts their AutoShapeType. Any other shape
        // type throws InvalidOperationException before any field is set.
        bool ok = false;
        switch (shape.Type)
        {
            case ShapeType.AutoShape:
                ok = sg_쭟.븹(shape.AutoShapeType);
                break;
            case ShapeType.Chart:
            case ShapeType.Line:
            case ShapeType.Picture:
            case ShapeType.TextBox:
                ok = true;
                break;
        }
        if (!ok)
            throw new InvalidOperationException("Unsupported shape type: " + shape.Type);

        m_shape = shape;
        m_hitList = new sg_쮷.yl(this);
    }
    #endregion	// Constructors

    #region Methods

    /// <summary>
    /// Resets the hit list.
    /// </summary>
    internal void Reset()
    {
        // Passes null graphics.
        this.m_hitList.비((sg_짞)null, false);
    }

    /// <summary>
    /// Updates the region from the specified graphics and rectangles.
    /// </summary>
    /// <param name="g">Graphics.</param>
    /// <param name="rect">Rectangle of the region.</param>
    /// <param name="absoluteRect">Absolute rectangle of the region.</param>
    internal void Update(sg_짞 g, sg_쪃 rect, sg_쪃 absoluteRect)
    {
        // Keeps the absolute rectangle for the later 뺑(bool) call. Only the relative rectangle's
        // four values go to the hit list.
        SetResizeImage(g.뺧());
        m_absRect = absoluteRect;
        m_hitList.븹(rect.뺑(), rect.뺆(), rect.빻(), rect.빰());
        sg_판.븹(m_hitList.욚(null, g));
    }

    #endregion	// Methods
    #endregion	// Public Interface

    #region Private Interface
    #region Properties

    /// <summary>
    /// Gets the resize image.
    /// </summary>
    private sg_즽 ResizeImage()
    {
        return this.m_resizeImage;
    }

    /// <summary>
    /// Sets the resize image.
    /// </summary>
    private void SetResizeImage(sg_즽 image)
    {
        this.m_resizeImage = image;
    }
    #endregion	// Properties
    #endregion	// Private Interface

    void sg_쮋.뺑(sg_챆 value)
    {
    }

    void sg_쮋.뺑(sg_쭔 value)
    {
    }

    void sg_쮋.뺑(object value)
    {
    }

    void sg_쮋.뺜(object value)
    {
    }

    sg_쭪 sg_쮋.뺑(sg_쮷.yl hitList, IShape shape) => null;

    sg_쭪 sg_쮋.뺜(sg_쮷.yl hitList, IShape shape) => null;

    /// <summary>
    /// Returns the given rectangle unchanged.
    /// </summary>
    sg_쪃 sg_쮋.뺑(sg_쪃 rect, sg_좵 point) => rect;

    /// <summary>
    /// The image from the last Update. 뻈 sets it to null until the next Update.
    /// </summary>
    sg_즽 sg_쮋.뺑() => this.ResizeImage();

    void sg_쮋.뻈() => this.SetResizeImage(null);

    bool sg_쮋.뺑(IShape shape) => false;

    sg_쮖 sg_쮋.뺜() => null;

    sg_챆 sg_쮋.뺧() => sg_챆.뻈;

    sg_첿 sg_쮋.뺲() => null;

    /// <summary>
    /// Wraps the same value that 뺽 returns.
    /// </summary>
    Task<sg_쭔> sg_쮋.뺑(sg_팅 paintTask)
    {
        return sg_판.븹<sg_쭔>(sg_쭔.빰);
    }

    sg_쭔 sg_쮋.뺽() => sg_쭔.빰;

    /// <summary>
    /// The visualized flag is ignored. m_absRect is passed as both rectangles, and it keeps its
    /// default until Update runs.
    /// </summary>
    void sg_쮋.뺑(bool visualized)
    {
        m_hitList.븹(m_shape, m_absRect, m_absRect);
    }

    bool sg_쮋.뺜(IShape shape) => true;
}
/// <summary>
/// This class contains image data for a chart, autoshape or any other type of shape.
/// </summary>
internal class sg_쯍
{
    #region Private Interface
    #region Fields
    #region Private Members

    /// <summary>
    /// Null until yo.Add sets it, so PointCount throws on an instance built only by the
    /// constructor.
    /// </summary>
    private sg_쩢[] m_rectPoints;

    #endregion	// Private Members
    #endregion	// Fields
    #endregion	// Private Interface

    #region Public Interface
    #region Properties
    #region Private Members

    /// <summary>
    /// Gets the rectangle points.
    /// </summary>
    internal sg_쩢[] Points() => this.m_rectPoints;

    /// <summary>
    /// Returns the number of points used to create the shape.
    /// </summary>
    internal int PointCount() => this.m_rectPoints.Length;
    #endregion	// Private Members
    #endregion	// Properties
    #endregion	// Public Interface

    #region Public Interface
    #region Constructors

    /// <summary>
    /// Creates a new instance of the class.
    /// </summary>
    public sg_쯍()
    {
    }
    #endregion	// Constructors
    #endregion

    internal class yo
    {
        private readonly sg_촸.aag m_drawingManager;
        private readonly sg_쌉<sg_쯍> m_shapes;

        internal sg_쯍 this[int index] => this.m_shapes[index];

        /// <summary>
        /// Gets the number of shapes.
        /// </summary>
        internal int Count() => this.m_shapes.빰();

        /// <summary>
        /// Clears the shapes.
        /// </summary>
        internal void Clear()
        {
            this.m_shapes.빚();
        }

        /// <summary>
        /// Clears the shapes and resets the list with the specified index.
        /// </summary>
        internal void Reset(int index)
        {
            Clear();
            m_shapes.비(index);
        }

        /// <summary>
        ///	Paints any snapshot shapes.
        /// </summary>
        internal void Paint(sg_촁 options)
        {
            // Nothing is drawn when the list is empty. Fill and outline come from one chart format
            // and are shared by all shapes. The pen is made once, and a brush is made per shape
            // because it takes the points.
            int shapes = Count();
            if (shapes > 0)
            {
                sg_짞 graphics = options.뿛();
                sg_쿁 specifics = this.m_drawingManager.뻓().빻().뺆();
                IFillFormat solidFill = ((IChartFormat)specifics).Fill;
                ILineFormat outline = ((IChartFormat)specifics).Line;

                sg_쩗 strokePen = options.븹(outline);

                for (int i = 0; i < shapes; i++)
                {
                    sg_쩢[] points = this.m_shapes[i].Points();
                    sg_졾 brush = options.븹(solidFill, points, false, true);
                    graphics.Polygon(brush, strokePen, points, 0, points.Length);
                }
            }
        }

        /// <summary>
        /// Add a "snapshot" shape rectangle.
        /// </summary>
        /// <param name="rect">Absolute.</param>
        internal void Add(sg_쩢[] rect)
        {
            sg_쯍 shapeInfo = new sg_쯍();
            // The caller's array is stored as given, so later changes to it show up when painting.
            shapeInfo.m_rectPoints = rect;
            this.m_shapes.빚(shapeInfo);
        }

        /// <summary>
        /// Add 'snapshot' shape rectangle.
        /// </summary>
        /// <param name="absRect"></param>
        internal void Add(sg_쌉<sg_쩢> absRect)
        {
            // Fewer than two points adds nothing.
            if (absRect.빰() > 1)
            {
                sg_쩢[] arr = absRect.비();
                Add(arr);
            }
        }

        /// <summary>
        /// This function combines points from the absolute rectangle points and the relative
        /// rectangle points, the relative points in reverse order.
        /// </summary>
        internal void Add(sg_쌉<sg_쩢> absRect, sg_쌉<sg_쩢> relRect)
        {
            // relRect must hold at least count points. For a count of 3, the result is a0 a1 a2 r2
            // r1 r0, which runs out along the absolute points and back along the relative ones.
            int count = absRect.빰();
            if (count > 1)
            {
                sg_쩢[] rp = new sg_쩢[count * 2];
                int index = count * 2 - 1;
                for (int itr = 0; itr < count; itr++)
                {
                    rp[itr] = absRect[itr];
                    rp[index--] = relRect[itr];
                }
                Add(rp);
            }
        }

        internal yo(sg_촸.aag drawingManager)
        {
            this.m_drawingManager = drawingManager;
            this.m_shapes = new sg_쌉<sg_쯍>();
        }
    }
}
