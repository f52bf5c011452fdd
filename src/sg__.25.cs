/*
 * Keeps the ordered views for one host's shapes and lays them out, paints them and hit-tests them.
 * yl finds or creates a view per shape in its placement method, while PrepareLayout resets the
 * per-pass counters and asks the host to place shapes with the graphics held. The async update
 * reads the host's flags and rebuilds, re-places and prunes, or only re-lays out the views; 욚 runs
 * that update before painting the views in list order. sg_쮷 is the per-shape base that stores
 * shape, bounds and clip and paints content translated to its own origin. sg_쬾 wraps a chart view
 * and acts as the container for shapes inside the chart.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal abstract class sg_쮷 : sg_쬨.t
{
	internal class yl : sg_쬨.t
	{
		/// <summary>
		/// Views in paint order: index 0 is drawn first and hit tests scan from the end, so later
		/// entries are on top.
		/// </summary>
		private readonly List<sg_쮷> views;

		private readonly sg_쮋 host;

		private readonly sg_쮡 tracker;

		private sg_켑 cache;

		private sg_쪃 area;

		/// <summary>
		/// Non-null only while PrepareLayout runs; 뻿 and 뼊 return null at other times.
		/// </summary>
		private sg_짞 layoutGraphics;

		private bool hasCharts;

		private bool hasFormControls;

		/// <summary>
		/// Views placed in the current layout pass; PrepareLayout resets it, and the update
		/// compares it with the list size to tell whether stale views remain.
		/// </summary>
		private int placedCount;

		/// <summary>
		/// Views placed in this pass whose placement is 뻿; new views of that kind are inserted at
		/// this index, ahead of the others.
		/// </summary>
		private int frontCount;

		internal yl(sg_쮋 owner)
		{
			host = owner;
			views = new List<sg_쮷>();
			tracker = new sg_쮡(this);
		}

		internal sg_쮷 this[int idx] => views[idx];

		[SpecialName]
		internal int 뼠()
		{
			return views.Count;
		}

		[SpecialName]
		internal sg_쮷 뼕()
		{
			// While a layout is pending the tracker's view may not match the shapes, so none is
			// reported.
			if (!IsLayoutPending())
			{
				return 빥().빏();
			}
			return null;
		}

		[SpecialName]
		internal sg_즽 뼊()
		{
			if (뻿() == null)
			{
				return null;
			}
			return 뻿().뺧();
		}

		[SpecialName]
		internal sg_짞 뻿()
		{
			return layoutGraphics;
		}

		[SpecialName]
		internal bool 뻴()
		{
			return hasCharts;
		}

		[SpecialName]
		internal bool 뻩()
		{
			return hasFormControls;
		}

		[SpecialName]
		internal int 뻞()
		{
			return area.뺑();
		}

		[SpecialName]
		internal int 뻓()
		{
			return area.뺆();
		}

		[SpecialName]
		internal int 뺽()
		{
			return area.빚();
		}

		[SpecialName]
		internal int 뺲()
		{
			return area.비();
		}

		[SpecialName]
		internal sg_쮖 빰()
		{
			return host.뺜();
		}

		[SpecialName]
		internal sg_쮡 빥()
		{
			return tracker;
		}

		[SpecialName]
		internal sg_쮋 빚()
		{
			return host;
		}

		[SpecialName]
		internal sg_켑 빏()
		{
			if (cache == null)
			{
				cache = new sg_켑();
			}
			return cache;
		}

		/// <summary>
		/// Finds or creates the view for shape, lays it out, gives it bounds and clip and marks it
		/// in use for this pass. Returns null for shapes that sg_쭟.빚 rejects, for shapes that
		/// sg_쭟.빰 flags and the host refuses, and for types that get no view.
		/// </summary>
		internal sg_쮷 븹(IShape shape, sg_쪃 bounds, sg_쪃 clipBounds)
		{
			sg_쭔 flags = 빚().뺽();
			sg_팦.eu shapeImpl = (sg_팦.eu)shape;
			if (!sg_쭟.빚(shape))
			{
				return null;
			}
			if (sg_쭟.빰(shape) && !빚().뺑(shape))
			{
				return null;
			}
			ShapeType type = shape.Type;
			// With the rebuild flag the list has just been cleared, so no lookup is made and every
			// view is new.
			bool rebuild = (flags & sg_쭔.빥) != 0;
			sg_쮷 view = rebuild ? null : 븹(shape);
			bool created = view == null;
			if (created)
			{
				// The host gets the first chance to supply a view; the type switch is only a
				// fallback, and unlisted types leave view null.
				view = 빚().뺑(this, shape);
				if (view == null)
				{
					switch (type)
					{
					case ShapeType.AutoShape:
					case ShapeType.Comment:
					case ShapeType.Line:
					case ShapeType.Picture:
					case ShapeType.TextBox:
						view = new sg_쬳(this);
						break;
					case ShapeType.Chart:
						view = new sg_쬾(this);
						break;
					case ShapeType.Group:
						view = new sg_쭵(this);
						break;
					case ShapeType.FormControl:
						view = 빚().뺜(this, shape);
						break;
					}
				}
			}
			if (view == null)
			{
				return null;
			}
			// Placement comes from the shape's 쁟 value when there is one, otherwise from a fixed
			// default.
			sg_퐮.anp placement = shapeImpl.쁟() != null ? (sg_퐮.anp)(int)shapeImpl.쁟().빏() : (sg_퐮.anp)30;
			if (created)
			{
				// 뻿 views go at frontCount so they stay ahead of the other views placed in this
				// pass. In a rebuild other views are appended; otherwise they go at placedCount,
				// just after the views already placed. Example: with placedCount 3 and frontCount
				// 1, a 뻿 view lands at index 1 and any other view at index 3.
				if (placement == sg_퐮.anp.뻿)
				{
					views.Insert(frontCount, view);
				}
				else if (rebuild)
				{
					views.Add(view);
				}
				else
				{
					views.Insert(placedCount, view);
				}
				view.Init(shape);
				// A new view is always laid out with 빰, whatever flags the host reported.
				flags = sg_쭔.빰;
			}
			view.Layout(뻿(), flags);
			bounds.븹(뻞(), 뻓());
			clipBounds.븹(뻞(), 뻓());
			view.SetBounds(bounds);
			view.왍(clipBounds);
			// The in-use mark is what keeps this view when the update prunes views that were not
			// placed.
			view.븹(true);
			placedCount++;
			if (placement == sg_퐮.anp.뻿)
			{
				frontCount++;
			}
			if (type == ShapeType.Chart)
			{
				hasCharts = true;
			}
			else if (type == ShapeType.FormControl)
			{
				hasFormControls = true;
			}
			return view;
		}

		/// <summary>
		/// A rebuild flag clears and re-places every view; a 빚 flag re-places shapes and removes
		/// views that were not placed; any other nonzero flags only re-lay out existing views.
		/// Charts then receive the change set, and the host's flags and changes are reset.
		/// </summary>
		internal async Task 븹(sg_팅 context, sg_짞 g)
		{
			sg_졇 calculator = g.빏();
			// The calculator's calculation setting is saved here and restored as the last step.
			Calculation calculation = calculator.뽭();
			줘(g);
			base.븹(g, false);
			sg_쭔 flags = await sg_판.븹<sg_쭔>(g, context, 빚().뺑(context));
			if (flags != 0)
			{
				if ((flags & sg_쭔.빥) != 0)
				{
					비(g, false);
					PrepareLayout(g, context != null);
				}
				else if ((flags & sg_쭔.빚) != 0)
				{
					// Clearing every in-use mark first lets the placement pass mark only the
					// shapes that are still present.
					for (int i = 0; i < 뼠(); i++)
					{
						views[i].븹(false);
					}
					PrepareLayout(g, context != null);
					// Stale views can exist only when the list is longer than placedCount. Walking
					// backward keeps RemoveAt from shifting entries not yet visited.
					if (뼠() > placedCount)
					{
						int index = 뼠();
						while (index-- > 0)
						{
							sg_쮷 view = views[index];
							if (!view.비())
							{
								view.Dispose();
								view.RemoveUIElements(g, sg_쥄.빚);
								views.RemoveAt(index);
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < 뼠(); j++)
					{
						views[j].Layout(g, flags);
					}
				}
			}
			sg_챆 changes = 빚().뺧();
			if (changes != 0 || flags != 0)
			{
				// The change pass runs only when a chart was placed in the last layout.
				if (뻴())
				{
					for (int k = 0; k < 뼠(); k++)
					{
						views[k].왹(changes, flags);
					}
				}
			}
			빚().뺑(sg_쭔.빰);
			빚().뺑(sg_챆.뻈);
			base.비(g, false);
			calculator.븹(calculation);
		}

		/// <summary>
		/// Strips UI elements from g when one is given, wrapped in the base begin and end calls if
		/// notify is set. Then disposes the views from last to first, empties the list and clears
		/// the cache.
		/// </summary>
		internal void 비(sg_짞 g, bool notify)
		{
			if (g != null)
			{
				if (notify)
				{
					base.븹(g, false);
				}
				g.RemoveUIElements();
				if (notify)
				{
					base.비(g, false);
				}
			}
			int index = 뼠();
			while (index-- > 0)
			{
				sg_쮷 view = views[index];
				view.Dispose();
				view.빰(false);
			}
			views.Clear();
			if (cache != null)
			{
				cache.빥();
			}
		}

		internal sg_쮷 븹(IShape shape)
		{
			for (int i = 0; i < 뼠(); i++)
			{
				sg_쮷 view = views[i];
				if (view.뻩() == shape)
				{
					return view;
				}
			}
			return null;
		}

		/// <summary>
		/// Disposed views have a null shape, so the null check skips them before 뻞 reads the
		/// shape's ID.
		/// </summary>
		internal sg_쮷 븹(int id)
		{
			for (int i = 0; i < 뼠(); i++)
			{
				sg_쮷 view = views[i];
				if (view.뻩() != null && view.뻞() == id)
				{
					return view;
				}
			}
			return null;
		}

		internal sg_쪃 븹(sg_좵 part)
		{
			return 빚().뺑(area, part);
		}

		/// <summary>
		/// Returns the topmost view whose own test accepts the point. Returns null when a layout is
		/// pending or the point lies outside the area. The host's device is released in finally,
		/// even if a view's test throws.
		/// </summary>
		internal sg_쮷 븹(int tolerance, int x, int y)
		{
			if (!IsLayoutPending() && area.빏(x, y))
			{
				sg_즽 device = 빚().뺑();
				try
				{
					int index = 뼠();
					while (index-- > 0)
					{
						sg_쮷 view = views[index];
						if (view.옷(device, tolerance, x, y))
						{
							return view;
						}
					}
				}
				finally
				{
					빚().뻈();
				}
			}
			return null;
		}

		internal sg_쮷 븹(int x, int y)
		{
			if (!IsLayoutPending() && area.빏(x, y))
			{
				return 빥().븹(x, y);
			}
			return null;
		}

		internal void 븹(int x, int y, bool extended, out sg_쫅 hit, out sg_쮷 view)
		{
			if (!IsLayoutPending() && area.빏(x, y))
			{
				빥().븹(x, y, extended, out hit, out view);
				return;
			}
			// Outside the area, or while a layout is pending, reports enz and no view.
			hit = sg_쫅.enz;
			view = null;
		}

		internal bool 븹(sg_쮷 view)
		{
			return !IsLayoutPending() && area.븹(view.뾙());
		}

		/// <summary>
		/// Runs the layout update first so painting never sees a pending layout, then paints the
		/// views in list order under the area clip.
		/// </summary>
		internal override async Task 욚(sg_팅 context, sg_짞 g)
		{
			await sg_판.븹(g, context, 븹(context, g));
			base.븹(g, true);
			int count = 뼠();
			if (count > 0)
			{
				g.SetClip(븹(sg_좵.빏));
				// In selective mode only shapes the host accepts through 뺜 are painted, and
				// nothing is deferred.
				bool selective = g.빻();
				sg_쮷 deferred = null;
				for (int i = 0; i < count; i++)
				{
					sg_쮷 view = views[i];
					IShape shape = view.뻩();
					if (selective)
					{
						if (빚().뺜(shape))
						{
							await sg_판.븹(g, context, view.욚(context, g));
						}
					}
					else if (((sg_팦.eu)shape).쀝() != 0 && !sg_쭟.빰(shape))
					{
						// Such a view is held back and painted after the others, on top. The
						// variable keeps only the latest match, so an earlier match is not painted
						// in this pass.
						deferred = view;
					}
					else
					{
						await sg_판.븹(g, context, view.욚(context, g));
					}
				}
				if (deferred != null)
				{
					await sg_판.븹(g, context, deferred.욚(context, g));
				}
				g.ResetClip();
			}
			base.비(g, true);
		}

		internal void 븹(sg_짞 g, sg_쮡 target)
		{
			for (int count = 뼠(), i = 0; i < count; i++)
			{
				views[i].욄(g, target);
			}
		}

		internal void 븹(int left, int top, int width, int height)
		{
			area.빰(left);
			area.빥(top);
			area.빚(width);
			area.빏(height);
		}

		/// <summary>
		/// Returns true as soon as one view shows a drop-down; skipped entirely unless a form
		/// control was placed.
		/// </summary>
		internal bool 비()
		{
			if (뻩())
			{
				for (int i = 0; i < 뼠(); i++)
				{
					if (views[i].ShowDropDown())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A 빚 or 빥 flag means the views do not yet match the shapes; hit tests and the tracker's
		/// view are suppressed until the update runs.
		/// </summary>
		private bool IsLayoutPending()
		{
			sg_쭔 flags = 빚().뺽();
			return (flags & sg_쭔.빚) != 0 || (flags & sg_쭔.빥) != 0;
		}

		/// <summary>
		/// Clears the counters and flags before the host places shapes, so placement can count them
		/// afresh. The graphics is exposed through 뻿 only for this call and cleared even if the
		/// call throws.
		/// </summary>
		private void PrepareLayout(sg_짞 g, bool full)
		{
			layoutGraphics = g;
			try
			{
				placedCount = 0;
				frontCount = 0;
				hasCharts = false;
				hasFormControls = false;
				빚().뺑(full);
			}
			finally
			{
				layoutGraphics = null;
			}
		}
	}

	private yl owner;

	private IShape shape;

	private ShapeType shapeType;

	private sg_쪃 bounds;

	private sg_쪃 clipBounds;

	private bool disposed;

	/// <summary>
	/// In-use mark for the current layout pass; the owner's update removes views left unmarked.
	/// </summary>
	private bool inUse;

	/// <summary>
	/// Fill visibility as last read by a brush method; false until one runs.
	/// </summary>
	private bool fillVisible;

	/// <summary>
	/// Line width as last measured; the chart view sets it from its border weight and uses it to
	/// widen its hit area.
	/// </summary>
	private int lineWidth;

	private sg_쮀 state;

	internal sg_쮷(yl owner)
	{
		this.owner = owner;
	}

	internal abstract bool 옷(sg_즽 device, int tolerance, int x, int y);

	internal abstract void PaintContent(sg_짞 g);

	internal override sg_쥏 UIElementType => sg_쥏.뻩;

	[SpecialName]
	internal sg_쪃 뾙()
	{
		return bounds;
	}

	[SpecialName]
	internal sg_쪃 뾎()
	{
		// Same size as bounds but placed at the origin, which matches the translated coordinates
		// PaintContent draws in.
		return new sg_쪃(0, 0, 뽭(), 뽢());
	}

	[SpecialName]
	internal int 뾃()
	{
		return bounds.뺑();
	}

	[SpecialName]
	internal int 뽸()
	{
		return bounds.뺆();
	}

	[SpecialName]
	internal int 뽭()
	{
		return bounds.빻();
	}

	[SpecialName]
	internal int 뽢()
	{
		return bounds.빰();
	}

	[SpecialName]
	internal bool 뽗()
	{
		return fillVisible;
	}

	[SpecialName]
	internal bool 뽌()
	{
		return 뻓().쁔();
	}

	[SpecialName]
	internal bool 뽁()
	{
		return 뻓().샂() != 뻓().삷();
	}

	[SpecialName]
	internal bool 뼶()
	{
		return disposed;
	}

	[SpecialName]
	internal bool 뼫()
	{
		return sg_쭟.뺑(뻩());
	}

	[SpecialName]
	internal bool 뼠()
	{
		return sg_쭟.뺆(뻩());
	}

	[SpecialName]
	internal bool 뼕()
	{
		return sg_쭟.빻(뻩());
	}

	[SpecialName]
	internal int 뼊()
	{
		return lineWidth;
	}

	[SpecialName]
	internal void 븹(int width)
	{
		lineWidth = width;
	}

	[SpecialName]
	internal float 뻿()
	{
		return 0f;
	}

	[SpecialName]
	internal sg_쮖 뻴()
	{
		return owner.빰();
	}

	/// <summary>
	/// Bounds in outer coordinates: when the host has a container, the container's 뺑 and 뺆 are
	/// added. Example: 10,20 inside a container at 100,50 becomes 110,70.
	/// </summary>
	[SpecialName]
	internal virtual sg_쪃 뾤()
	{
		sg_쪃 rect = bounds;
		sg_첿 container = 뺲().뺲();
		if (container != null)
		{
			sg_쪃 offset = container.뺜();
			rect.빰(rect.뺑() + offset.뺑());
			rect.빥(rect.뺆() + offset.뺆());
		}
		return rect;
	}

	[SpecialName]
	internal virtual sg_쫐.ye 올()
	{
		return sg_쫐.ye.븹;
	}

	[SpecialName]
	internal IShape 뻩()
	{
		return shape;
	}

	[SpecialName]
	internal int 뻞()
	{
		return shape.ID;
	}

	[SpecialName]
	internal sg_팦.eu 뻓()
	{
		return (sg_팦.eu)뻩();
	}

	[SpecialName]
	internal yl 뺽()
	{
		return owner;
	}

	[SpecialName]
	internal sg_쮋 뺲()
	{
		return 뺽().빚();
	}

	[SpecialName]
	internal ShapeType 빰()
	{
		return shapeType;
	}

	[SpecialName]
	internal ITextFrame 빥()
	{
		if (!뽌())
		{
			return null;
		}
		return 뻩().TextFrame;
	}

	[SpecialName]
	internal sg_켑 빚()
	{
		return 뺽().빏();
	}

	[SpecialName]
	internal bool 빏()
	{
		return 뻓().쀳() != 뻓().쀨();
	}

	[SpecialName]
	internal bool 비()
	{
		return inUse;
	}

	[SpecialName]
	internal void 븹(bool value)
	{
		inUse = value;
	}

	internal virtual void ForEachComObject<T>(sg_질 graphicsInfo, Action<T> action)
	{
	}

	/// <summary>
	/// Sets the base flag that 욄 checks: true only when 뼫 is false and the 뻴 object accepts the
	/// shape.
	/// </summary>
	internal virtual void 욏()
	{
		비(!뼫() && 뻴().비(뻩()));
	}

	/// <summary>
	/// Clears shape and owner, so members that read them, such as 뻞 or 뺲, cannot be used
	/// afterwards.
	/// </summary>
	internal virtual void Dispose()
	{
		shape = null;
		owner = null;
		disposed = true;
	}

	[SpecialName]
	protected sg_즽 븹()
	{
		// Uses the owner's layout device while a layout pass holds graphics, otherwise one
		// obtained from the shape.
		sg_즽 device = 뺽().뼊();
		if (device == null)
		{
			device = 뻓().촌().삷();
		}
		return device;
	}

	protected sg_졾 비(sg_짞 g)
	{
		IFillFormat fill = 뻩().Fill;
		fillVisible = fill.Visible;
		// The brush covers the local rectangle from 뾎, because painting happens after translation
		// to the view's origin.
		return g.GetBrush(fill, 뾎(), true, true, false, false);
	}

	protected sg_졾 븹(sg_짞 g, sg_쩌 region)
	{
		IFillFormat fill = 뻩().Fill;
		fillVisible = fill.Visible;
		return g.GetBrush(fill, region, false);
	}

	protected sg_쩗 븹(sg_짞 g)
	{
		ILineFormat line = 뻩().Line;
		sg_쩗 pen = g.GetPen(line);
		// The pen width is truncated to an int; with no pen it is 0.
		lineWidth = pen != null ? (int)pen.Width : 0;
		return pen;
	}

	internal virtual void 븹(sg_짞 g, sg_쫐 adorner)
	{
		adorner.븹(올());
		sg_죷 handles = sg_죷.뺜;
		// Lines get one of two handle pairs, chosen by whether 빏 and 뽁 agree. Other shapes keep
		// the default set, plus 뺧 when a chart protects formatting or, failing that, when the
		// shape's model reports 삖.
		if (shapeType == ShapeType.Line)
		{
			if (빏() == 뽁())
			{
				handles = sg_죷.비 | sg_죷.뺑;
			}
			else
			{
				handles = sg_죷.빚 | sg_죷.빻;
			}
		}
		else if (shape.HasChart && shape.Chart.ProtectFormatting)
		{
			handles |= sg_죷.뺧;
		}
		else
		{
			sg_쾶 model = 뻓().뿐();
			if (model != null && model.삖())
			{
				handles |= sg_죷.뺧;
			}
		}
		adorner.븹(g, 뾤(), handles);
	}

	internal virtual void 비(sg_짞 g, sg_쫐 adorner)
	{
		adorner.븹(올());
		adorner.븹(g, 뾤());
	}

	/// <summary>
	/// Must run before Layout, painting or hit tests, which read the stored shape and type.
	/// </summary>
	internal virtual void Init(IShape shape)
	{
		this.shape = shape;
		shapeType = shape.Type;
	}

	internal virtual void 왹(sg_챆 changes, sg_쭔 flags)
	{
	}

	internal virtual void Layout(sg_짞 g, sg_쭔 layoutFlags)
	{
	}

	internal virtual void SetBounds(sg_쪃 rect)
	{
		bounds = rect;
	}

	internal virtual void 왍(sg_쪃 rect)
	{
		clipBounds = rect;
	}

	[SpecialName]
	internal virtual sg_쮀 왘()
	{
		return state;
	}

	[SpecialName]
	internal virtual void 왣(sg_쮀 value)
	{
		state = value;
	}

	internal virtual bool ShowDropDown()
	{
		return false;
	}

	/// <summary>
	/// Content is drawn in view-local coordinates: the transform moves to the bounds origin and is
	/// undone afterwards. The extra clip is applied only when sg_쪃.빏 holds for bounds and
	/// clipBounds.
	/// </summary>
	internal override void Paint(sg_짞 g)
	{
		줘(g);
		븹(g, true);
		왂(g);
		bool clipped = sg_쪃.빏(bounds, clipBounds);
		if (clipped)
		{
			g.IntersectClip(clipBounds);
		}
		g.TranslateTransform(뾃(), 뽸());
		PaintContent(g);
		g.TranslateTransform(-뾃(), -뽸());
		if (clipped)
		{
			g.ResetClip();
		}
		비(g, true);
	}

	protected virtual void 왂(sg_짞 g)
	{
	}

	/// <summary>
	/// Refreshes the base flag first, so target only receives this view when that flag is currently
	/// set.
	/// </summary>
	internal virtual void 욄(sg_짞 g, sg_쮡 target)
	{
		욏();
		if (base.비())
		{
			target.비().빚().븹(g, this);
		}
	}
}

/// <summary>
/// Chart shape view that paints through its own chart view and is the container for shapes drawn
/// inside the chart.
/// </summary>
internal class sg_쬾 : sg_쮷, sg_첿
{
	private sg_쯹 chartView;

	[SpecialName]
	internal IChart 빚()
	{
		return 뻩().Chart;
	}

	[SpecialName]
	internal sg_쯹 빏()
	{
		return chartView;
	}

	/// <summary>
	/// Returns the 뻴 object's 뽢 value only when that object recognises this chart, otherwise null.
	/// </summary>
	[SpecialName]
	internal sg_쾶.adk 비()
	{
		sg_쮖 sg_쮖2 = 뻴();
		if (sg_쮖2 != null && sg_쮖2.븹(빚()))
		{
			return sg_쮖2.빏().뽢();
		}
		return null;
	}

	internal sg_쬾(sg_쮷.yl owner)
		: base(owner)
	{
		chartView = new sg_쯹(this);
	}

	/// <summary>
	/// Releases the chart view with no graphics before the base clears shape and owner.
	/// </summary>
	internal override void Dispose()
	{
		if (chartView != null)
		{
			chartView.비((sg_짞)null);
			chartView = null;
		}
		base.Dispose();
	}

	internal override bool 옷(sg_즽 device, int tolerance, int x, int y)
	{
		// The hit area is the bounds grown by the larger of the tolerance and half the line width.
		// For tolerance 2 and line width 6 it grows by 3.
		int num = Math.Max(tolerance, base.뼊() / 2);
		sg_쪃 sg_쪃2 = base.뾙();
		sg_쪃2.비(num, num);
		return sg_쪃2.빏(x, y);
	}

	internal override void Init(IShape shape)
	{
		base.Init(shape);
		ChartLayout().븹(sg_챆.뻈, sg_쭔.빰);
	}

	internal override void 왹(sg_챆 changes, sg_쭔 flags)
	{
		ChartLayout().븹(changes, flags);
	}

	internal override void PaintContent(sg_짞 g)
	{
		chartView.Paint(g);
		// The chart border weight is converted through the graphics and stored as the line width
		// that the hit test uses.
		base.븹(g.뺧().비(빏().뾤().Format.Line.Weight));
	}

	internal override void 욄(sg_짞 g, sg_쮡 target)
	{
		base.욄(g, target);
		// Shapes inside the chart are offered to target after the chart itself.
		if (chartView.뽌())
		{
			chartView.빥().븹(g, target);
		}
	}

	internal override void SetBounds(sg_쪃 rect)
	{
		base.SetBounds(rect);
		// The chart view gets only the size; the position is applied by the translation in Paint.
		chartView.븹(rect.빻(), rect.빰());
	}

	private sg_쳠 ChartLayout()
	{
		return chartView.뼫();
	}

	[SpecialName]
	IChart sg_첿.뺆()
	{
		return 빚();
	}

	[SpecialName]
	sg_쾶.adk sg_첿.뺑()
	{
		return 비();
	}

	void sg_첿.뺆(object value)
	{
		base.뺲().뺑(value);
	}

	void sg_첿.뺑(object value)
	{
		base.뺲().뺜(value);
	}

	sg_쭪 sg_첿.뺆(yl owner, IShape shape)
	{
		return base.뺲().뺑(owner, shape);
	}

	sg_쭪 sg_첿.뺑(yl owner, IShape shape)
	{
		return base.뺲().뺜(owner, shape);
	}

	sg_쪃 sg_첿.뺜()
	{
		return base.뾙();
	}

	sg_쪃 sg_첿.뺆(sg_쪃 rect, sg_좵 part)
	{
		// For parts 0, 1 and 빚, the owning collection's rectangle is made chart-local by
		// subtracting the chart's origin. The host resolves every other part.
		if ((uint)part <= 1u || part == sg_좵.빚)
		{
			sg_쪃 sg_쪃2 = base.뺽().븹(part);
			sg_쪃2.빰(sg_쪃2.뺑() - base.뾃());
			sg_쪃2.빥(sg_쪃2.뺆() - base.뽸());
			return sg_쪃2;
		}
		return base.뺲().뺑(rect, part);
	}

	sg_쮖 sg_첿.뺧()
	{
		return base.뺲().뺜();
	}

	sg_즽 sg_첿.뻩()
	{
		return base.뺲().뺑();
	}

	void sg_첿.뻴()
	{
		base.뺲().뻈();
	}

	/// <summary>
	/// Moves a point from chart-local to outer coordinates by adding the chart's origin, whatever
	/// the level.
	/// </summary>
	void sg_첿.뺆(int level, ref int x, ref int y)
	{
		x += 뾃();
		y += 뽸();
	}
}
