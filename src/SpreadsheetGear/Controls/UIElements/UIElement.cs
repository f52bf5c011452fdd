/*
 * Defines an abstract UI element whose visible, dirty, measured, highlighted and focused states
 * share one flags field, plus surface subclasses and a pooled list of elements. UIList keeps an
 * array of slots, a live count and a high-water mark, and slots past the count keep their elements
 * so later acquisitions reinitialize them instead of allocating. Elements leaving the list are
 * stashed in a spare list, and new elements come first from the recycled buffer, then from that
 * spare list, and only then from CreateUIElement. Release picks its pass from UIElementsMode,
 * clearing either the slots between count and high-water mark or every slot. SurfaceCollection
 * brackets painting and removal with SetSurface and ResetSurface calls on its own surface.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

#nullable disable

  /// <summary>
  /// The constructor calls the virtual Initialize, so a subclass override runs before that
  /// subclass's own constructor body.
  /// </summary>
  internal abstract class UIElement
  {
    private object tag;
    /// <summary>
    /// Each setter below sets or clears only its own bit, e.g. flags 3 (Visible|Dirty) after
    /// SetDirty(false) become 1.
    /// </summary>
    private UIElementFlags flags;

    internal abstract UIElementKind GetElementKind();

    internal UIElement()
    {
      this.Initialize();
    }

    [SpecialName]
    internal bool HasTag() => this.GetTag() != null;

    [SpecialName]
    internal bool IsVisible() => (this.flags & UIElementFlags.Visible) != 0;

    [SpecialName]
    internal void SetVisible(bool value)
    {
      if (value)
        this.flags |= UIElementFlags.Visible;
      else
        this.flags &= ~UIElementFlags.Visible;
    }

    [SpecialName]
    internal bool IsDirty() => (this.flags & UIElementFlags.Dirty) != 0;

    [SpecialName]
    internal void SetDirty(bool value)
    {
      if (value)
        this.flags |= UIElementFlags.Dirty;
      else
        this.flags &= ~UIElementFlags.Dirty;
    }

    [SpecialName]
    internal void SetAddToDirty(bool value)
    {
      if (value)
        this.flags |= UIElementFlags.AddToDirty;
      else
        this.flags &= ~UIElementFlags.AddToDirty;
    }

    [SpecialName]
    internal bool IsMeasured() => (this.flags & UIElementFlags.Measured) != 0;

    [SpecialName]
    internal void SetMeasured(bool value)
    {
      if (value)
        this.flags |= UIElementFlags.Measured;
      else
        this.flags &= ~UIElementFlags.Measured;
    }

    [SpecialName]
    internal bool IsHighlighted() => (this.flags & UIElementFlags.Highlighted) != 0;

    [SpecialName]
    internal void SetHighlighted(bool value)
    {
      if (value)
        this.flags |= UIElementFlags.Highlighted;
      else
        this.flags &= ~UIElementFlags.Highlighted;
    }

    [SpecialName]
    internal void SetFocused(bool value)
    {
      if (value)
        this.flags |= UIElementFlags.Focused;
      else
        this.flags &= ~UIElementFlags.Focused;
    }

    [SpecialName]
    internal object GetTag() => this.tag;

    [SpecialName]
    internal void SetTag(object value) => this.tag = value;

    /// <summary>
    /// Returns GetElementKind unless a subclass overrides it.
    /// </summary>
    internal virtual UIElementKind UIElementTypeFont => this.GetElementKind();

    /// <summary>
    /// Resets every flag, Visible included, along with the tag.
    /// </summary>
    internal virtual void ClearUIElements()
    {
      this.tag = null;
      this.flags = UIElementFlags.None;
    }

    internal virtual void CopyFrom(UIElement sourceUIElements) => this.CopyDirtyState(sourceUIElements);

    /// <summary>
    /// A dirty element keeps its own state; otherwise flags and tag are copied wholesale, so the
    /// target also takes the source's Dirty bit. A null source on a non-dirty target throws
    /// NullReferenceException.
    /// </summary>
    internal void CopyDirtyState(UIElement sourceUIElements)
    {
      if (this.IsDirty())
        return;
      this.flags = sourceUIElements.flags;
      this.tag = sourceUIElements.tag;
    }

    internal virtual void Initialize()
    {
    }

    internal virtual void Offset(int dx, int dy)
    {
    }

    /// <summary>
    /// Passes null brush and pen, so overriding the three-argument overload also changes this path.
    /// </summary>
    internal virtual void Paint(RenderContext g) => this.Paint(g, null, null);

    /// <summary>
    /// Paints synchronously and returns an already completed task.
    /// </summary>
    internal virtual Task PaintAsync(LockedObject token, RenderContext g)
    {
      this.Paint(g);
      return TaskHelpers.CompletedTask;
    }

    internal virtual void Paint(RenderContext g, RenderBrush brush, RenderPen pen) => g.Prepare(this, brush, pen);

    /// <summary>
    /// The base ignores mode and only calls g.BeginItem; UIList calls this just before stashing an
    /// element.
    /// </summary>
    internal virtual void RemoveUIElements(RenderContext g, UIElementsMode mode)
    {
      g.BeginItem(this);
    }

    internal virtual void Reset()
    {
    }

    internal abstract class Appearance : UIElement
    {
      internal override UIElementKind GetElementKind() => UIElementKind.Surface;

      internal virtual void AddUIElement(RenderContext g) => g.BeginRender(this);

      internal void InsertUIElement(RenderContext g, int index) => g.RestoreState(index, this);

      /// <summary>
      /// The AddToDirty bit is written before the element is passed to g.BeginSeries.
      /// </summary>
      internal void ResetSurface(RenderContext g, bool addToDirty)
      {
        this.SetAddToDirty(addToDirty);
        g.BeginSeries(this);
      }

      /// <summary>
      /// Same as ResetSurface but ends with g.EndSeries.
      /// </summary>
      internal void SetSurface(RenderContext g, bool addToDirty)
      {
        this.SetAddToDirty(addToDirty);
        g.EndSeries(this);
      }

      internal abstract class AppearanceVariant : UIElement.Appearance
      {
        internal override UIElementKind GetElementKind() => UIElementKind.NestedSurface;
      }
    }

    internal abstract class UIList<TElement> where TElement : UIElement
    {
      /// <summary>
      /// Shared by every list of this TElement, so a new or recycled list allocates no slot array
      /// until EnsureCapacity grows it.
      /// </summary>
      private static readonly TElement[] Empty = new TElement[0];
      private TElement[] items;
      private ValueList<TElement> recycled;
      /// <summary>
      /// Only the top list is ever used, and a list is pushed only when the stack is empty, so the
      /// stack holds at most one list.
      /// </summary>
      private Stack<List<TElement>> spareLists;
      private int count;
      /// <summary>
      /// Largest count seen since the last release; slots from count up to this value still hold
      /// elements awaiting release.
      /// </summary>
      private int highWater;

      internal abstract UIElement CreateUIElement();

      internal UIList()
      {
        this.items = UIList<TElement>.Empty;
        this.spareLists = new Stack<List<TElement>>();
        this.recycled.SetEmpty();
      }

      internal TElement this[int index]
      {
        get => this.items[index];
        set => this.items[index] = value;
      }

      [SpecialName]
      internal int Capacity() => this.items.Length;

      [SpecialName]
      internal void EnsureCapacity(int value)
      {
        if (value <= this.items.Length)
          return;
        // Grows to at least 3 and at least five thirds of the old length, e.g. length 6 asked for
        // 7 becomes 10, and an empty array asked for 1 becomes 3.
        TElement[] newItems = new TElement[Math.Max(value, Math.Max(3, this.items.Length * 5 / 3))];
        ArrayHelper<TElement>.Copy(this.items, newItems, this.items.Length);
        this.items = newItems;
      }

      [SpecialName]
      internal int Count() => this.count;

      /// <summary>
      /// First and Last return default(TElement) when the list is empty.
      /// </summary>
      [SpecialName]
      internal TElement First() => this.Count() <= 0 ? default (TElement) : this.items[0];

      [SpecialName]
      internal bool HasRecycled() => this.RecycledCount() > 0;

      [SpecialName]
      internal TElement Last() => this.Count() <= 0 ? default (TElement) : this.items[this.Count() - 1];

      [SpecialName]
      internal int RecycledCount() => this.recycled.Count;

      /// <summary>
      /// Takes the slot at count and then increments it; AcquireNext uses the same slot without
      /// incrementing, so repeated calls hand back the same element, reinitialized each time.
      /// </summary>
      internal TElement Acquire() => this.AcquireAt(this.count++);

      /// <summary>
      /// Only increments count, making whatever the next slot already holds live.
      /// </summary>
      internal void AcquireWithoutReset(TElement value) => ++this.count;

      /// <summary>
      /// Skips RemoveUIElements here; Release calls it for buffered elements later.
      /// </summary>
      internal void RecycleWithoutReset(TElement value) => this.recycled.Push(value);

      /// <summary>
      /// After releasing, drops the slot array so capacity returns to zero and clears the spare
      /// list, so elements just stashed by Release are dropped too.
      /// </summary>
      internal void Recycle(RenderContext g, UIElementsMode mode)
      {
        this.Release(g, mode);
        this.items = UIList<TElement>.Empty;
        List<TElement> list;
        this.spareLists.TryPeek(out list);
        if (list != null)
          list.Clear();
        this.count = 0;
        this.highWater = 0;
      }

      /// <summary>
      /// Acquire puts the new element at the last live slot; the loop then shifts slots up by one
      /// from the end, and the element is written at index. E.g. count 3, index 1: count becomes 4,
      /// slot 2 moves to 3, slot 1 to 2, and the element lands in slot 1.
      /// </summary>
      internal TElement Insert(int index)
      {
        TElement element = this.Acquire();
        for (int index1 = this.Count() - 1; index1 - 1 >= index; --index1)
          this[index1] = this[index1 - 1];
        this.items[index] = element;
        return element;
      }

      internal TElement AcquireNext() => this.AcquireAt(this.count);

      internal TElement Reuse() => this.TakeRecycled();

      /// <summary>
      /// Calls Offset on every live element; the base Offset does nothing.
      /// </summary>
      internal void Remove(int index, int count)
      {
        for (int index1 = 0; index1 < this.Count(); ++index1)
          this.items[index1].Offset(index, count);
      }

      internal virtual void Paint(RenderContext g)
      {
        for (int index = 0; index < this.Count(); ++index)
          this.items[index].Paint(g);
      }

      internal virtual void Paint(RenderContext g, RenderBrush brush, RenderPen pen)
      {
        for (int index = 0; index < this.Count(); ++index)
          this.items[index].Paint(g, brush, pen);
      }

      /// <summary>
      /// Sets count to zero but leaves elements in their slots and records the old count as
      /// high-water mark for the next Release; an empty list keeps its mark.
      /// </summary>
      internal virtual void Trim(int requested)
      {
        this.EnsureCapacity(requested);
        if (this.count <= 0)
          return;
        this.highWater = Math.Max(this.count, this.highWater);
        this.count = 0;
      }

      /// <summary>
      /// E.g. count 5 and count argument 2 gives Truncate(3).
      /// </summary>
      internal void RemoveRange(int index, int count) => this.Truncate(this.count - count);

      internal void Reverse()
      {
        int index1 = 0;
        for (int index2 = this.Count() - 1; index1 < index2; ++index1)
        {
          TElement element = this.items[index1];
          this.items[index1] = this.items[index2];
          this.items[index2] = element;
          --index2;
        }
      }

      /// <summary>
      /// Only null live slots are filled, each through CreateOrReuse.
      /// </summary>
      internal void Fill()
      {
        for (int index = 0; index < this.Count(); ++index)
        {
          if (this.items[index] == null)
            this.items[index] = this.CreateOrReuse();
        }
      }

      /// <summary>
      /// Growing acquires each new slot in turn; shrinking leaves the elements in place above
      /// newCount for Release. E.g. count 2, highWater 5, Truncate(4): highWater stays 5, slots 2
      /// and 3 are acquired, count becomes 4.
      /// </summary>
      internal void Truncate(int newCount)
      {
        if (this.count == newCount)
          return;
        this.highWater = Math.Max(this.count, this.highWater);
        this.EnsureCapacity(newCount);
        for (int index = this.count; index < newCount; ++index)
          this.Acquire();
        this.count = newCount;
      }

      /// <summary>
      /// Empty slots are skipped; otherwise the element is told to remove its UI elements, stashed,
      /// and its slot cleared.
      /// </summary>
      internal void ResetAt(RenderContext g, int index, UIElementsMode mode)
      {
        TElement element = this.items[index];
        if (element != null)
        {
          element.RemoveUIElements(g, mode);
          this.Stash(element);
          this.items[index] = default (TElement);
        }
      }

      /// <summary>
      /// An unlisted mode skips the slot pass, but buffered recycled elements are still released
      /// and stashed.
      /// </summary>
      internal void Release(RenderContext g, UIElementsMode mode)
      {
        switch (mode)
        {
          case UIElementsMode.CalculateSizes:
            this.ReleaseForCalculateSizes(g);
            break;
          case UIElementsMode.Paint:
            this.ReleaseForPaint(g);
            break;
          case UIElementsMode.PageBreaks:
            this.ReleaseForPageBreaks(g);
            break;
        }
        if (!this.HasRecycled())
          return;
        for (int index = 0; index < this.RecycledCount(); ++index)
        {
          TElement element = this.recycled[index];
          element.RemoveUIElements(g, mode);
          this.Stash(element);
        }
        this.recycled.Clear();
      }

      /// <summary>
      /// Walks down from highWater-1 to count, e.g. count 2 and highWater 5 reset slots 4, 3 and 2;
      /// if highWater is at most count nothing is reset.
      /// </summary>
      private void ReleaseForCalculateSizes(RenderContext g)
      {
        int index = this.highWater;
        while (index-- > this.count)
          this.ResetAt(g, index, UIElementsMode.CalculateSizes);
        this.highWater = 0;
      }

      /// <summary>
      /// Same pass as for CalculateSizes but with Paint passed to each element.
      /// </summary>
      private void ReleaseForPaint(RenderContext g)
      {
        int index = this.highWater;
        while (index-- > this.count)
          this.ResetAt(g, index, UIElementsMode.Paint);
        this.highWater = 0;
      }

      private void ReleaseForPageBreaks(RenderContext g)
      {
        // Page breaks reset every slot below the count or the high-water mark, whichever is
        // higher, and the count drops to zero.
        int index = Math.Max(this.count, this.highWater);
        while (index-- > 0)
          this.ResetAt(g, index, UIElementsMode.PageBreaks);
        this.count = 0;
        this.highWater = 0;
      }

      /// <summary>
      /// A reused element is reinitialized; a created one is cast, so a CreateUIElement override
      /// returning another type throws InvalidCastException.
      /// </summary>
      private TElement CreateOrReuse()
      {
        TElement element = this.TakeRecycled();
        if (element != null)
        {
          element.Initialize();
          return element;
        }
        return (TElement) (object) this.CreateUIElement();
      }

      private void Stash(TElement element)
      {
        List<TElement> list;
        this.spareLists.TryPeek(out list);
        if (list == null)
        {
          list = new List<TElement>();
          this.spareLists.Push(list);
        }
        list.Add(element);
      }

      /// <summary>
      /// Takes the newest element from the recycled buffer, else from the end of the spare list,
      /// else returns default. Reuse returns this directly, without Initialize.
      /// </summary>
      private TElement TakeRecycled()
      {
        TElement element = default (TElement);
        if (this.HasRecycled())
        {
          int index = this.recycled.Count - 1;
          element = this.recycled[index];
          this.recycled.Count = index;
        }
        else
        {
          List<TElement> list;
          this.spareLists.TryPeek(out list);
          if (list != null)
          {
            int num = list.Count;
            if (num > 0)
            {
              int index = num - 1;
              element = list[index];
              list.RemoveAt(index);
            }
          }
        }
        return element;
      }

      /// <summary>
      /// Past capacity the array grows first; an existing element in the slot is reinitialized, and
      /// an empty slot is filled through CreateOrReuse.
      /// </summary>
      private TElement AcquireAt(int index)
      {
        TElement existing;
        if (index >= this.Capacity())
        {
          this.EnsureCapacity(index + 1);
          TElement created;
          this.items[index] = created = this.CreateOrReuse();
          return created;
        }
        existing = this.items[index];
        if (existing != null)
        {
          existing.Initialize();
          return existing;
        }
        TElement element;
        this.items[index] = element = this.CreateOrReuse();
        return element;
      }

      internal abstract class SurfaceCollection : UIList<TElement>
      {
        private UIElement.Appearance surface;

        /// <summary>
        /// CreateSurface is virtual and called here, so NestedSurfaceCollection's variant surface
        /// is in place before its own constructor body runs.
        /// </summary>
        internal SurfaceCollection() => this.surface = this.CreateSurface();

        [SpecialName]
        internal UIElement.Appearance GetSurface() => this.surface;

        internal void AddSurface(RenderContext g) => this.GetSurface().AddUIElement(g);

        internal virtual UIElement.Appearance CreateSurface() => new DefaultAppearance();

        /// <summary>
        /// Brackets a CalculateSizes release with SetSurface, which calls g.EndSeries, and
        /// ResetSurface, which calls g.BeginSeries, both with AddToDirty cleared; Paint uses the
        /// same order with it set.
        /// </summary>
        internal virtual void RemoveAll(RenderContext g)
        {
          this.SetSurface(g, false);
          base.Release(g, UIElementsMode.CalculateSizes);
          this.ResetSurface(g, false);
        }

        internal override void Paint(RenderContext g)
        {
          this.SetSurface(g, true);
          base.Paint(g);
          this.ResetSurface(g, true);
        }

        internal void ResetSurface(RenderContext g, bool addToDirty) => this.GetSurface().ResetSurface(g, addToDirty);

        internal void SetSurface(RenderContext g, bool addToDirty) => this.GetSurface().SetSurface(g, addToDirty);

        internal abstract class NestedSurfaceCollection : UIList<TElement>.SurfaceCollection
        {
          internal override UIElement.Appearance CreateSurface() => new DefaultAppearanceVariant();
        }
      }
    }
  }

  /// <summary>
  /// State bits of a UI element.
  /// </summary>
  [Flags]
  internal enum UIElementFlags
  {
    /// <summary>
    /// ClearUIElements restores this value.
    /// </summary>
    None = 0,
    Visible = 1,
    Dirty = 2,
    AddToDirty = 4,
    Measured = 8,
    Highlighted = 16,
    Focused = 32
  }

  /// <summary>
  /// The pass for which a UI element list releases the elements it no longer uses.
  /// </summary>
  internal enum UIElementsMode
  {
    /// <summary>
    /// CalculateSizes and Paint reset only slots between count and highWater; PageBreaks resets
    /// every slot and sets count to zero.
    /// </summary>
    CalculateSizes,
    Paint,
    PageBreaks
  }
