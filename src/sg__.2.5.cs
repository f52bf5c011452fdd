using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// Paints the hit list and rebuilds the hit tests on each paint, so lookups by point match the last
/// paint.
/// </summary>
internal class sg_쮡 : sg_쬨.t
{
    private readonly sg_쮷.yl m_hitList;
    /// <summary>
    /// Refilled on every Paint. Entries are kept in paint order, with the bottom-most first.
    /// </summary>
    private readonly sg_쮡.yj.yk m_hitTests;

    /// <summary>
    /// Initialize a hit test manager to work on the specified hit list.
    /// </summary>
    /// <param name="hitList"/>
    internal sg_쮡(sg_쮷.yl hitList)
    {
        this.m_hitList = hitList;
        this.m_hitTests = new sg_쮡.yj.yk(this);
    }

    /// <summary>
    /// Return the hit test at the specified point.  Returns
    /// <see langword="null"/> if nothing was found at the specified point.
    /// </summary>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    internal sg_쮷 Find(int x, int y)
    {
        return this.HitTests().Find(x, y);
    }

    /// <summary>
    /// Return the hit and the hit test found at the specified point.
    /// </summary>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <param name="deep">Is a deep hit test desired?</param>
    /// <param name="hit">Returns the hit found.</param>
    /// <param name="hitTest">Returns the hit test found.</param>
    internal void Find(int x, int y, bool deep, out sg_쫅 hit, out sg_쮷 hitTest)
    {
        this.HitTests().Find(x, y, deep, out hit, out hitTest);
    }

    /// <summary>
    /// Paints all existing hits
    /// </summary>
    /// <param name="g">Graphics to paint into.</param>
    internal override void Paint(RenderContext g)
    {
        븹(g, true);

        g.RemoveUIElements();

        // Hit tests from the previous paint are dropped before the hit list paints again.
        m_hitTests.Clear();

        // An empty hit list leaves the collection empty, so both Find overloads then report
        // nothing.
        if (m_hitList.뼠() > 0)
        {
            g.SetClip(m_hitList.븹(sg_좵.빚));

            m_hitList.븹(g, this);

            // The clip is reset here so it does not carry into the closing 비(g, true) call.
            g.ResetClip();
        }

        비(g, true);
    }

    /// <summary>
    /// Gets the child of the first hit test that was added to the collection.
    /// </summary>
    internal sg_쮷 TopHitTest()
    {
        return this.m_hitTests.Top();
    }

    /// <summary>
    /// Gets the collection used for nesting hit test objects.
    /// </summary>
    internal sg_쮡.yj.yk HitTests()
    {
        return this.m_hitTests;
    }

    /// <summary>
    /// Gets top-level list of HitTest objects.
    /// </summary>
    internal sg_쮷.yl HitList()
    {
        return this.m_hitList;
    }

    /// <summary>
    /// A single hit test holding a hit and the child painted on top of it.
    /// </summary>
    internal class yj
    {
        private readonly sg_쮡.yj.yk m_collection;
        private readonly sg_쫐 m_hit;
        private sg_쮷 m_child;

        /// <summary>
        /// Create a new, empty HitTest object in the specified HitTestCollection.
        /// </summary>
        internal yj(sg_쮡.yj.yk manager)
        {
            this.m_collection = manager;
            this.m_hit = new sg_쫐();
        }

        /// <summary>
        /// Gets the host for the hit.
        /// </summary>
        internal sg_쫐 Hit()
        {
            return this.m_hit;
        }

        /// <summary>
        /// Gets the child HitTest that is just on top of this HitTest.
        /// </summary>
        internal sg_쮷 Child()
        {
            return this.m_child;
        }

        /// <summary>
        /// Paint this HitTest to the graphics.
        /// </summary>
        internal void Paint(RenderContext g, sg_쮷 manager)
        {
            // The child is replaced on every paint. For types 비 and 빏, the 비 and 븹 calls always
            // run before the 븹 and 비 pair.
            this.m_child = manager;
            if (manager.올() == sg_쫐.ye.비 || manager.올() == sg_쫐.ye.빏)
            {
                manager.비(g, this.Hit());
                this.Hit().븹(g);
            }
            manager.븹(g, this.Hit());
            this.Hit().비(g);
        }

        /// <summary>
        /// This class manages a list of hit test objects in a linked-list
        /// like fashion.
        /// </summary>
        internal class yk
        {
            private readonly sg_쮡 m_hitTestManager;
            private readonly List<sg_쮡.yj> m_hitTests;
            #region Constructors

            /// <summary>
            /// Create a new, empty HitTestCollection.
            /// </summary>
            internal yk(sg_쮡 manager)
            {
                this.m_hitTestManager = manager;
                this.m_hitTests = new List<sg_쮡.yj>();
            }
            #endregion

            #region Public Interface
            #region Properties

            /// <summary>
            /// Gets the number of hit test objects contained in this collection.
            /// </summary>
            internal int Count()
            {
                return this.m_hitTests.Count;
            }

            /// <summary>
            /// Gets the first hit test that was added to the collection.  This is the bottom most hit test.
            /// </summary>
            internal sg_쮡.yj First()
            {
                // Returns null on an empty collection instead of throwing.
                if (Count() <= 0)
                    return null;
                return this.m_hitTests[0];
            }

            /// <summary>
            /// Gets the child of the first hit test added to the collection.
            /// </summary>
            internal sg_쮷 Top()
            {
                if (Count() <= 0)
                    return null;
                // Null when the collection is empty, or when the bottom-most entry has not been
                // painted yet.
                return this.First().Child();
            }

            #endregion	// Properties
            #region Methods

            /// <summary>
            /// Create a new HitTest and add it to the collection.
            /// </summary>
            /// <returns>A new HitTest.</returns>
            internal sg_쮡.yj Add()
            {
                sg_쮡.yj yj = new sg_쮡.yj(this);
                this.m_hitTests.Add(yj);

                return yj;
            }

            /// <summary>
            /// Return the hit test at the specified point.
            /// </summary>
            /// <param name="x">X coordinate.</param>
            /// <param name="y">Y coordinate.</param>
            /// <returns>Hit test found at the specified point.</returns>
            internal sg_쮷 Find(int x, int y)
            {
                int count = Count();
                // Walks from the last added entry to the first, so the entry painted on top wins.
                // Only hits of type 비 or 빏 are tested.
                while (count-- > 0)
                {
                    sg_쮡.yj hitTest = this.m_hitTests[count];
                    sg_쫐 hit = hitTest.Hit();
                    sg_쫐.ye type = hit.븹();
                    if (type == sg_쫐.ye.비 || type == sg_쫐.ye.빏)
                    {
                        if (!hit.븹(x, y).븹())
                        {
                            return hitTest.Child();
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Return the hit and the hit test found at the specified point.
            /// </summary>
            /// <param name="x">X coordinate.</param>
            /// <param name="y">Y coordinate.</param>
            /// <param name="deep">Is a deep hit test desired?</param>
            /// <param name="hit">Returns the hit found.</param>
            /// <param name="hitTest">Returns the hit test found.</param>
            internal void Find(int x, int y, bool deep, out sg_쫅 hit, out sg_쮷 hitTest)
            {
                // Every entry is tested, whatever its type. With no match, hit keeps the result of
                // the bottom-most entry, and stays enz only when the collection is empty. hitTest
                // stays null in both cases.
                hit = sg_쫅.enz;
                hitTest = null;
                int count = Count();
                while (count-- > 0)
                {
                    sg_쮡.yj item = this.m_hitTests[count];
                    hit = item.Hit().븹(x, y, deep);
                    if (!hit.빚())
                    {
                        hitTest = item.Child();
                        return;
                    }
                }
            }

            /// <summary>
            /// Removes all hit test objects from this collection.
            /// </summary>
            internal void Clear()
            {
                this.m_hitTests.Clear();
            }
            #endregion	// Methods
            #endregion	// Public Interface
        }
    }
}
