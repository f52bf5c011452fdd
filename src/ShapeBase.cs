/*
 * Keeps one renderer object for each spreadsheet shape a view shows. It matches those renderers to
 * their IShape instances, updates them when the view host reports changes, and hit-tests and
 * paints them in list order. PaintAsync first awaits UpdateShapesAsync, which asks the host to
 * process and reads back change bits. A rebuild bit clears the list and reloads it. A layout bit
 * marks every renderer not live, reloads, and then drops the ones AddShape did not mark live
 * again. Any other change is passed to each renderer's Update. The counters and the chart and
 * form-control flags are shared state: Reload resets them and AddShape raises them. ChartShape is
 * a renderer that owns a ChartRenderer and forwards the chart's host calls to the outer view host,
 * converting coordinates between the chart and the outer collection.
 */
using SGC = SpreadsheetGear.Charts;
using SGS = SpreadsheetGear.Shapes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using IShape = SpreadsheetGear.Shapes.IShape;

/// <summary>
/// Base renderer for one shape. It holds the user shape, its bounds in collection coordinates, its
/// clip bounds and a live flag. Subclasses supply hit testing and content drawing, and can hook
/// initialization, updates, format changes and selection drawing.
/// </summary>
internal abstract class ShapeBase : UIElement.Appearance {

	#region ShapeCollection
	/// <summary>
	/// List order is paint order: later entries are painted over earlier ones, and the tolerance
	/// hit test walks from the end so the topmost shape wins. Group boxes are inserted at the front
	/// so they stay underneath.
	/// </summary>
	internal class ShapeCollection : UIElement.Appearance {
		readonly List<ShapeBase> shapes;
		readonly IViewHost viewHost;
		readonly ShapeDrawer drawer;
		/// <summary>
		/// Created lazily by GetCache and reset, not discarded, by Clear.
		/// </summary>
		ScanContext cache;
		/// <summary>
		/// Area the collection covers. AddShape shifts incoming frames by its origin, and the hit
		/// tests reject any point outside it before looking at shapes.
		/// </summary>
		IntRect bounds;
		/// <summary>
		/// Non-null only while Reload runs, so GetDrawingContext returns null at all other times.
		/// </summary>
		RenderContext renderContext;
		/// <summary>
		/// Set by AddShape when a chart is added and cleared by Reload. When false,
		/// UpdateShapesAsync skips the per-shape format-change pass.
		/// </summary>
		bool mayHaveCharts;
		/// <summary>
		/// Set by AddShape when a form control is added and cleared by Reload. When false,
		/// AnyNeedsRedraw returns false without scanning.
		/// </summary>
		bool mayHaveFormControls;
		/// <summary>
		/// Number of shapes added since the last Reload. It is also the insertion index for new
		/// shapes, so a new renderer lands after those already counted in this pass and ahead of
		/// stale entries left from the previous layout.
		/// </summary>
		int shapeCount;
		/// <summary>
		/// Group boxes added since the last Reload, used as the insertion index that keeps them
		/// together at the front of the list.
		/// </summary>
		int groupBoxCount;

		internal ShapeCollection( IViewHost host ) {
			this.viewHost = host;
			this.shapes = new List<ShapeBase>();
			this.drawer = new ShapeDrawer( this );
		}

		[SpecialName] internal int GetCount() {
			return this.shapes.Count;
		}

		[SpecialName] internal ShapeBase GetItem( int index ) {
			return this.shapes[ index ];
		}

		[SpecialName] internal ShapeBase GetActiveShape() {
			// Returns no active shape while a layout or rebuild is pending, because the renderers
			// may not match the sheet yet.
			return ! IsLayoutPending() ? GetDrawer().FirstShape() : null;
		}

		[SpecialName] internal RenderDevice GetDrawingContext() {
			// Null whenever no render context is held, which is the case outside Reload.
			return GetRenderContext() == null ? null : GetRenderContext().GetDevice();
		}

		[SpecialName] internal RenderContext GetRenderContext() {
			return renderContext;
		}

		[SpecialName] internal int GetShapeCount() {
			return shapeCount;
		}

		[SpecialName] internal int GetGroupBoxCount() {
			return groupBoxCount;
		}

		[SpecialName] internal bool MayHaveCharts() {
			return mayHaveCharts;
		}

		[SpecialName] internal bool MayHaveFormControls() {
			return mayHaveFormControls;
		}

		[SpecialName] internal int GetX() {
			return bounds.GetX();
		}

		[SpecialName] internal int GetY() {
			return bounds.GetY();
		}

		[SpecialName] internal int GetWidth() {
			return bounds.GetWidth();
		}

		[SpecialName] internal int GetHeight() {
			return bounds.GetHeight();
		}

		[SpecialName] internal int GetRight() {
			return bounds.GetRight();
		}

		[SpecialName] internal int GetBottom() {
			return bounds.GetBottom();
		}

		[SpecialName] internal ShapeSelection2 GetShapeSelection() {
			return viewHost.GetSelection();
		}

		[SpecialName] internal ShapeDrawer GetDrawer() {
			return drawer;
		}

		[SpecialName] internal IViewHost GetViewHost() {
			return viewHost;
		}

		// The collection's text layout state (V0 sg_켑 = V1 慕 = ScanContext), made on first use.
		[SpecialName] internal ScanContext GetCache() {
			if ( cache == null )
				cache = new ScanContext();
			return cache;
		}

		/// <summary>
		/// Returns null for unsupported shapes, for value-source shapes the host hides, and for
		/// types that get no renderer. Frames arrive relative to the collection and are shifted by
		/// its origin; for example, with the collection at (100,50), a frame at (10,10) becomes
		/// shape bounds at (110,60).
		/// </summary>
		internal ShapeBase AddShape( IShape shape, IntRect frame, IntRect clipFrame ) {
			ChangeFlags flags = GetViewHost().GetChanges();
			ShapeFactory.ShapeImpl impl = (ShapeFactory.ShapeImpl)shape;

			// Skip unsupported shape types.
			if ( !ShapeUtilities.IsSupported( shape ) )
				return null;

			// Skip the autofilter and validation drop-downs the host does not show.
			if ( ShapeUtilities.HasValueSource( shape ) && ! GetViewHost().IsVisible( shape ) )
				return null;

			SGS.ShapeType type = shape.Type;
			// Change bits (V0 twin sg__.25.cs, sg_쭔 in member order): Value8 = rebuild (fresh
			// views), Value4 = layout (partial), All = the value the host is cleared with.
			bool rebuild = ( flags & ChangeFlags.Value8 ) != 0;
			// With the rebuild bit the list has just been cleared, so a new renderer is always
			// made instead of searching.
			ShapeBase result = rebuild ? null : Find( shape );
			bool isNew = result == null;
			if ( isNew ) {
				// The host gets the first chance to supply a renderer; the switch below is used
				// only when it returns null.
				result = GetViewHost().CreateTool( this, shape );
				if ( result == null ) {
					switch ( type ) {
						case SGS.ShapeType.Comment:
						case SGS.ShapeType.Picture:
						case SGS.ShapeType.Line:
						case SGS.ShapeType.TextBox:
							result = new ShapeRenderer( this );
							break;
						case SGS.ShapeType.AutoShape:
							result = new ShapeRenderer( this );
							break;
						case SGS.ShapeType.Group:
							result = new ChartAwareShapeTool( this );
							break;
						case SGS.ShapeType.Chart:
							result = new ChartShape( this );
							break;
						case SGS.ShapeType.FormControl:
							// This may also return null, in which case the form control is skipped
							// by the check below.
							result = GetViewHost().CreateLockedTool( this, shape );
							break;
						default:
							break;
					}
				}
			}

			if ( result == null )
				return null;

			// Shapes with no Obj record are treated as plain drawings; only the GroupBox type
			// changes placement and counting.
			ObjRecord.ObjType objType = impl.Obj != null ? impl.Obj.GetObjType() : ObjRecord.ObjType.MSODrawing;
			if ( isNew ) {

				// To enable proper sort (rendering) order we don't always add at the end.
				if ( objType == ObjRecord.ObjType.GroupBox )
					shapes.Insert( groupBoxCount, result );
				else if ( rebuild )
					shapes.Add( result );
				else
					shapes.Insert( shapeCount, result );

				// Initialize must come first so that Update and the bounds setters see the user
				// shape and its type.
				result.Initialize( shape );

				// A newly created renderer has no earlier layout, so it gets every change bit (All,
				// V0 sg_쭔.빰; ChartShapeHost's GetChanges answers the same 6th member, 식).
				flags = ChangeFlags.All;
			}

			// A reused renderer gets the host's current change bits. The context passed is
			// non-null only when this runs during Reload.
			result.Update( GetRenderContext(), flags );

			frame.Offset( GetX(), GetY() );
			clipFrame.Offset( GetX(), GetY() );
			result.SetBounds( frame );
			result.SetClipBounds( clipFrame );
			// Marking the renderer live keeps the layout pass in UpdateShapesAsync from disposing
			// it.
			result.SetLive( true );
			shapeCount++;
			if ( objType == ObjRecord.ObjType.GroupBox )
				groupBoxCount++;

			switch ( type ) {
				case SGS.ShapeType.Chart:
					mayHaveCharts = true;
					break;
				case SGS.ShapeType.FormControl:
					mayHaveFormControls = true;
					break;
			}
			return result;
		}

		/// <summary>
		/// Runs before every paint. The order of steps is fixed: calculation is suspended, the
		/// surface is set, the host processes and returns change bits, the shapes are brought in
		/// line with those bits, charts receive format changes, the host's pending bits are
		/// cleared, and finally the surface and calculation are restored.
		/// </summary>
		internal async Task UpdateShapesAsync( LockedObject lockedObject, RenderContext context ) {
			// Keep the calculation setting so that it can be restored when done.
			꼖 state = context.GetWorkbookSet();
			SpreadsheetGear.Calculation calculation = state.SuspendCalculation();

			this.AddUIElement( context );
			base.SetSurface( context, false );

			// The returned bits pick the branch below; zero means nothing changed since the last
			// paint.
			ChangeFlags changes = await TaskHelpers.Track( context, lockedObject, this.GetViewHost().ProcessAsync( lockedObject ) );

			if ( changes != 0 ) {
				// Rebuild: every renderer is dropped and recreated, because AddShape skips Find
				// while this bit is set.
				if ( ( changes & ChangeFlags.Value8 ) != 0 ) {

					// Clear runs without rendering here because SetSurface has already been
					// called above.
					this.Clear( context, false );
					this.Reload( context, lockedObject != null );

				} else if ( ( changes & ChangeFlags.Value4 ) != 0 ) {

					// Mark all shapes as unused, reloading flags the ones still present.
					for ( int i = 0, c_i = this.GetCount( ); i < c_i; i++ )
						shapes[ i ].SetLive( false );

					// Reload runs with the shapes marked not live, so each one added again is
					// flagged live once more.
					this.Reload( context, lockedObject != null );

					// Unused shape clean-up.
					if ( this.GetCount() > this.shapeCount ) {
						int v = this.GetCount();
						while ( v-- > 0 ) {
							ShapeBase shape = shapes[ v ];
							if ( !shape.IsLive() ) {
								shape.Dispose();
								shape.RemoveUIElements( context, (UIElementsMode)3 );
								shapes.RemoveAt( v );
							}
						}
					}

				} else {

					// Neither the layout nor the rebuild bit is set, so the existing renderers are
					// kept and each one is told what changed.
					for ( int i = 0; i < this.GetCount(); i++ )
						shapes[ i ].Update( context, changes );
				}
			}

			{
				InvalidateFlags formatChanges = this.GetViewHost().GetPendingInvalidation();
				if ( formatChanges != 0 || changes != 0 ) {
					// Only chart renderers raise this flag, so sheets without charts skip the
					// pass.
					if ( this.MayHaveCharts() )
						for ( int i = 0; i < this.GetCount(); i++ )
							shapes[ i ].ApplyFormatChanges( formatChanges, changes );
				}
			}

			// The host's Invalidate clears the bits it is given (ChartRenderer: Dirty.Clear), so All
			// clears the layout and rebuild bits. Until then, hit testing and the active shape are
			// suppressed by IsLayoutPending.
			this.GetViewHost().Invalidate( ChangeFlags.All );
			this.GetViewHost().Invalidate( InvalidateFlags.All );
			base.ResetSurface( context, false );
			// Restored last, after ResetSurface, so nothing done during the update can leave its own
			// setting in place.
			state.RestoreCalculation( calculation );
		}

		/// <summary>
		/// Disposes every renderer from last to first, clears each one's focus and empties the
		/// list. The counters and flags are left for Reload to reset.
		/// </summary>
		internal void Clear( RenderContext context, bool render ) {
			if ( context != null ) {
				if ( render )
					base.SetSurface( context, false );
				// When a context is given, an empty group is opened to drop what was drawn for the
				// old shapes. SetSurface brackets it only when the caller is not already
				// rendering.
				context.BeginGroup();
				if ( render )
					base.ResetSurface( context, false );
			}
			int v = this.GetCount();
			while ( v-- > 0 ) {
				ShapeBase shape = shapes[ v ];
				shape.Dispose( );
				shape.SetFocused( false );
			}
			shapes.Clear();
			if ( cache != null )
				cache.Reset();
		}

		/// <summary>
		/// Matches by reference to the user shape with a linear scan, returning the first hit or
		/// null.
		/// </summary>
		internal ShapeBase Find( IShape userShape ) {
			for ( int i = 0; i < this.GetCount(); i++ ) {
				ShapeBase shape = shapes[ i ];
				if ( shape.GetShape() == userShape )
					return shape;
			}
			return null;
		}

		/// <summary>
		/// Disposed renderers have no user shape, so the null check skips them before the ID is
		/// read.
		/// </summary>
		internal ShapeBase FindById( int id ) {
			for ( int i = 0; i < this.GetCount(); i++ ) {
				ShapeBase shape = shapes[ i ];
				if ( shape.GetShape() != null && shape.GetShapeId() == id )
					return shape;
			}
			return null;
		}

		/// <summary>
		/// The host maps the collection bounds into the requested area, for example the clip used
		/// while painting.
		/// </summary>
		internal IntRect GetAreaBounds( ShapeViewArea kind ) {
			return this.GetViewHost().Transform( this.bounds, kind );
		}

		/// <summary>
		/// Tests shapes from last to first, so the one painted on top is returned. Refresh runs in
		/// the finally block whenever the point is inside the bounds, even when a shape matches and
		/// returns early.
		/// </summary>
		internal ShapeBase HitTest( int tolerance, int x, int y ) {
			if ( !this.IsLayoutPending() ) {
				if ( this.bounds.Contains( x, y ) ) {
					RenderDevice drawingContext = this.GetViewHost().GetMetrics();
					try {
						int c_i = this.GetCount();
						while ( c_i-- > 0 ) {
							ShapeBase shape = shapes[ c_i ];
							if ( shape.HitTest( drawingContext, tolerance, x, y ) )
								return shape;
						}
					} finally {
						this.GetViewHost().Refresh();
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Positional hit testing without tolerance is left to the drawer, behind the same layout
		/// and bounds checks.
		/// </summary>
		internal ShapeBase HitTest( int x, int y ) {
			if ( !this.IsLayoutPending() && this.bounds.Contains( x, y ) )
				return this.GetDrawer().HitTest( x, y );
			return null;
		}

		/// <summary>
		/// Both outputs are always assigned; when the lookup is skipped they are Unset and null.
		/// </summary>
		internal void HitTestHandle( int x, int y, bool selectedOnly, out EdgeHandle handle, out ShapeBase shape ) {
			if ( !this.IsLayoutPending() && this.bounds.Contains( x, y ) ) {
				this.GetDrawer().HitTestHandle( x, y, selectedOnly, out handle, out shape );
			} else {
				handle = EdgeHandle.Unset;
				shape = null;
			}
		}

		/// <summary>
		/// Reports no intersection while a layout is pending.
		/// </summary>
		internal bool IntersectsWith( ShapeBase shape ) {
			return ! this.IsLayoutPending() && this.bounds.IntersectsWith( shape.GetBounds() );
		}

		/// <summary>
		/// Shapes are brought up to date before anything is drawn, and the whole list is painted
		/// under the shape-clip area of the host.
		/// </summary>
		internal override async Task PaintAsync( LockedObject lockedObject, RenderContext context ) {
			await TaskHelpers.Track( context, lockedObject, this.UpdateShapesAsync( lockedObject, context ) );

			base.SetSurface( context, true );
			int count = this.GetCount();
			if ( count > 0 ) {
				context.SetClip( this.GetAreaBounds( ShapeViewArea.ShapeClip ) );
				// When the context adjusts colors, only shapes the host reports as selected are
				// painted, and popped-up shapes are not held back.
				bool printing = context.AdjustsColors();

				// A popped up shape is drawn last so that it stays on top.
				ShapeBase poppedUp = null;
				for ( int i = 0; i < count; i++ ) {
					ShapeBase shape = shapes[ i ];
					IShape userShape = shape.GetShape();
					if ( printing ) {
						if ( this.GetViewHost().IsSelected( userShape ) )
							await TaskHelpers.Track( context, lockedObject, shape.PaintAsync( lockedObject, context ) );
					} else if ( ( (ShapeFactory.ShapeImpl)userShape ).PoppedUp != 0 && !ShapeUtilities.HasValueSource( userShape ) ) {
						poppedUp = shape;
					} else {
						await TaskHelpers.Track( context, lockedObject, shape.PaintAsync( lockedObject, context ) );
					}
				}

				if ( poppedUp != null )
					await TaskHelpers.Track( context, lockedObject, poppedUp.PaintAsync( lockedObject, context ) );

				context.ResetClip();
			}
			base.ResetSurface( context, true );
		}

		/// <summary>
		/// Lets each shape queue its selection passes on the drawer. Chart shapes also queue their
		/// nested shapes.
		/// </summary>
		internal void QueueShapes( RenderContext context, ShapeDrawer shapeDrawer ) {
			for ( int i = 0, c_i = this.GetCount(); i < c_i; i++ )
				shapes[ i ].Schedule( context, shapeDrawer );
		}

		/// <summary>
		/// Left and top are set before right and bottom.
		/// </summary>
		internal void SetBounds( int left, int top, int right, int bottom ) {
			this.bounds.SetX( left );
			this.bounds.SetY( top );
			this.bounds.SetRight( right );
			this.bounds.SetBottom( bottom );
		}

		internal bool AnyNeedsRedraw() {
			if ( this.MayHaveFormControls() ) {
				for ( int i = 0; i < this.GetCount(); i++ ) {
					if ( shapes[ i ].NeedsRedraw() )
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A layout is pending while either the layout or the rebuild bit is still set in the host;
		/// UpdateShapesAsync clears both at its end.
		/// </summary>
		[SpecialName] bool IsLayoutPending() {
			ChangeFlags flags = this.GetViewHost().GetChanges();
			return ( flags & ChangeFlags.Value4 ) != 0 || ( flags & ChangeFlags.Value8 ) != 0;
		}

		/// <summary>
		/// Resets the counters and flags, then exposes the context through GetRenderContext while
		/// the host's SetSuspended call runs. The finally block clears it again even if that call
		/// throws.
		/// </summary>
		void Reload( RenderContext context, bool locked ) {
			renderContext = context;

			try {
				shapeCount = 0;
				groupBoxCount = 0;
				mayHaveCharts = false;
				mayHaveFormControls = false;

				this.GetViewHost().SetSuspended( locked );
			} finally {
				renderContext = null;
			}
		}
	}
	#endregion

	#region Members
	ShapeCollection container;
	IShape userShape;
	SGS.ShapeType shapeType;
	IntRect bounds;
	IntRect clipBounds;
	bool disposed;
	/// <summary>
	/// Set by AddShape and cleared in bulk before a layout pass; a renderer still false after
	/// Reload is removed.
	/// </summary>
	bool live;
	bool fillVisible;
	/// <summary>
	/// Pixel width of the outline, set by CreateLinePen and by the chart draw. ChartShape uses it
	/// to widen its hit area.
	/// </summary>
	int lineWidth;
	LayerInfo layer;
	#endregion

	#region Constructors
	/// <summary>
	/// Coordinates are in the collection's space, like the shape bounds.
	/// </summary>
	internal abstract bool HitTest( RenderDevice drawingContext, int tolerance, int x, int y );
	internal abstract void DrawContent( RenderContext context );

	internal ShapeBase( ShapeCollection container ) {
		this.container = container;
	}
	#endregion

	#region Properties
	[SpecialName] internal IntRect GetBounds() {
		return this.bounds;
	}

	[SpecialName] internal IntRect GetLocalBounds() {
		// Same size as the bounds but with a zero origin, because content is drawn after the
		// context has been offset to the shape.
		return new IntRect( 0, 0, this.GetWidth(), this.GetHeight() );
	}

	[SpecialName] internal int GetX() {
		return this.bounds.GetX();
	}

	[SpecialName] internal int GetY() {
		return this.bounds.GetY();
	}

	[SpecialName] internal int GetWidth() {
		return this.bounds.GetWidth();
	}

	[SpecialName] internal int GetHeight() {
		return this.bounds.GetHeight();
	}

	[SpecialName] internal int GetBottom() {
		return this.bounds.GetBottom();
	}

	[SpecialName] internal int GetRight() {
		return this.bounds.GetRight();
	}

	[SpecialName] internal bool IsFillVisible() {
		return this.fillVisible;
	}

	[SpecialName] internal void SetFillVisible( bool value ) {
		this.fillVisible = value;
	}

	[SpecialName] internal bool HasText() {
		return this.GetShapeImpl().HasText;
	}
	[SpecialName] internal bool IsFlippedHorizontally() {
		// The shape counts as flipped when exactly one of its own flag and its group's flag is
		// set; when both are set, the flips cancel.
		return this.GetShapeImpl().IsHorizontalFlip != this.GetShapeImpl().IsParentGroupHorizontalFlip;
	}
	[SpecialName] internal bool IsDisposed() {
		return disposed;
	}
	[SpecialName] internal bool IsForeign() {
		return ShapeUtilities.IsPartOfChart( this.GetShape() );
	}
	[SpecialName] internal bool IsEditable() {
		return ShapeUtilities.CanEditText( this.GetShape() );
	}
	[SpecialName] internal int GetLineWidth() {
		return this.lineWidth;
	}

	[SpecialName] internal void SetLineWidth( int value ) {
		this.lineWidth = value;
	}

	[SpecialName] internal float GetRotation() {
		return 0;
	}

	[SpecialName] internal ShapeSelection2 GetShapeSelection() {
		return container.GetShapeSelection();
	}

	/// <summary>
	/// Inside a chart, bounds are relative to the chart, so the chart origin is added. For example,
	/// (5,5) in a chart at (200,100) gives (205,105).
	/// </summary>
	[SpecialName] internal virtual IntRect GetAbsoluteBounds() {
		IntRect result = this.bounds;
		IChartHost host = this.GetViewHost().GetChartHost();
		if ( host != null ) {
			IntRect offset = host.GetBounds();
			result.SetX( result.GetX() + offset.GetX() );
			result.SetY( result.GetY() + offset.GetY() );
		}
		return result;
	}

	[SpecialName] internal virtual SelectionHandles.HandleMode GetHandleMode() {
		return SelectionHandles.HandleMode.Normal;
	}

	[SpecialName] internal IShape GetShape() {
		return userShape;
	}

	[SpecialName] internal int GetShapeId() {
		return userShape.ID;
	}

	[SpecialName] internal ShapeFactory.ShapeImpl GetShapeImpl() {
		return (ShapeFactory.ShapeImpl)this.GetShape();
	}

	[SpecialName] internal ShapeCollection GetContainer() {
		return container;
	}

	[SpecialName] internal IViewHost GetViewHost() {
		return this.GetContainer().GetViewHost();
	}
	[SpecialName] internal SpreadsheetGear.Shapes.ShapeType GetShapeType() {
		return this.shapeType;
	}
	[SpecialName] internal SpreadsheetGear.Shapes.ITextFrame GetTextFrame() {
		return this.HasText() ? this.GetShape().TextFrame : null;
	}

	[SpecialName] internal ScanContext GetCache() {
		return this.GetContainer().GetCache();
	}

	// The shape kind is 16 (V0 sg_쥏.뻩 = 16 by the value order of UIElementKind; V1's name for it is not declared).
	internal override UIElementKind GetElementKind() {
		return (UIElementKind)16;
	}

	[SpecialName] internal bool IsFlippedVertically() {
		return this.GetShapeImpl().IsVerticalFlip != this.GetShapeImpl().IsParentGroupVerticalFlip;
	}
	[SpecialName] internal bool IsLive() {
		return this.live;
	}
	[SpecialName] internal void SetLive( bool value ) {
		this.live = value;
	}

	[SpecialName] internal SpreadsheetGear.IWorkbookSet GetWorkbookSet() {
		return this.GetShape().Sheet.WorkbookSet;
	}
	#endregion

	#region Rendering

	// V0 ForEachComObject<T>(GraphicsInfo, ..): V0 GraphicsInfo is V1 RenderAction.
	internal virtual void Visit<T>( RenderAction context, Action<T> action ) {
	}

	internal virtual void PrepareFrame() {
		// A shape gets its selection handles (Schedule queues it on the drawer) only while it still
		// has a user shape, is not foreign, and the selection holds it (V0 twin: selection.비(shape)).
		// Disposed renderers are therefore never scheduled.
		base.SetVisible( this.GetShape() != null && !this.IsForeign() && this.GetShapeSelection().Contains( this.GetShape() ) );
	}

	/// <summary>
	/// After this, GetShape returns null, so FindById skips the renderer and PrepareFrame hides its
	/// selection.
	/// </summary>
	internal virtual void Dispose() {
		this.userShape = null;
		this.container = null;
		this.disposed = true;
	}

	[SpecialName] protected RenderDevice GetDrawingContext() {
		RenderDevice drawingContext = this.GetContainer().GetDrawingContext();
		// Outside Reload there is no render context, so the worksheet's zoom state is used
		// instead.
		return drawingContext != null ? drawingContext : this.GetShapeImpl().Worksheet.getZoomState();
	}

	/// <summary>
	/// Records the fill's visibility as a side effect, so IsFillVisible reflects the last brush
	/// made.
	/// </summary>
	protected RenderBrush CreateFillBrush( RenderContext context ) {
		SpreadsheetGear.Shapes.IFillFormat fill = this.GetShape().Fill;
		this.fillVisible = fill.Visible;
		return context.CreateRectangleFill( fill, this.GetLocalBounds(), true, true, false, false );
	}

	protected RenderPen CreateLinePen( RenderContext context ) {
		SpreadsheetGear.Shapes.ILineFormat line = this.GetShape().Line;
		RenderPen pen = context.CreateLinePen( line );
		// The pen width is truncated to whole pixels, and a missing pen counts as width zero.
		this.lineWidth = pen != null ? (int)pen.GetWidth() : 0; // 셽(): the pen width (RenderPen's one float)
		return pen;
	}

	// Handle points (HandleOptions, SelectionHandles.cs; V0 sg_죷 in member order): 얱 = all eight (the frame),
	// 쀉/쓼 = top left/bottom right, 셳/쎒 = top right/bottom left, 왦 = locked (not hit-tested).
	internal virtual void DrawSelectionHandles( RenderContext context, SelectionHandles handles ) {
		// Lines get only their two end handles. When both or neither axis is flipped, the line
		// runs from top left to bottom right; otherwise it runs from top right to bottom left.
		// Other shapes get all handles, marked Locked when chart formatting is protected through
		// either the chart or the client chart.
		handles.ResetPoints( this.GetHandleMode() );

		HandleOptions flags = HandleOptions.All;

		if ( this.shapeType == SpreadsheetGear.Shapes.ShapeType.Line ) {
			if ( this.IsFlippedVertically() == this.IsFlippedHorizontally() )
				flags = HandleOptions.TopLeft | HandleOptions.BottomRight;
			else
				flags = HandleOptions.TopRight | HandleOptions.BottomLeft;
		} else {
			bool locked = this.userShape.HasChart && this.userShape.Chart.ProtectFormatting;
			if ( !locked ) {
				ChartImpl chart = this.GetShapeImpl().ClientChart;
				locked = chart != null && chart.IsFormattingProtected();
			}

			if ( locked )
				flags |= HandleOptions.Locked;
		}
		handles.Add( context, this.GetAbsoluteBounds(), flags );
	}

	internal virtual void DrawSelectionFrame( RenderContext context, SelectionHandles handles ) {
		// Draws only the frame, reset to this shape's handle mode and sized to its absolute
		// bounds.
		handles.ResetPoints( this.GetHandleMode() );
		handles.Resize( context, this.GetAbsoluteBounds() );
	}

	/// <summary>
	/// The steps are: register, set the surface, draw the background, narrow the clip if needed,
	/// draw content offset to the shape origin, undo the offset and clip, then reset the surface.
	/// Each undo mirrors its setup.
	/// </summary>
	internal override void Paint( RenderContext context ) {
		this.AddUIElement( context );
		base.SetSurface( context, true );
		this.DrawBackground( context );
		// The clip is only narrowed when the clip bounds differ from the shape bounds, for example
		// when the shape extends past a pane edge. (RenderContext.ExcludeClip stands where V0's
		// surface declares IntersectClip(rect), between IsVisible(rect) and the list overload.)
		bool clip = !this.bounds.Equals( this.clipBounds );
		if ( clip )
			context.ExcludeClip( this.clipBounds );
		context.SetOffset( this.GetX(), this.GetY() );
		this.DrawContent( context );
		// The negative offset restores the origin so the next shape is drawn in collection
		// coordinates.
		context.SetOffset( -this.GetX(), -this.GetY() );
		if ( clip )
			context.ResetClip();
		this.ResetSurface( context, true );
	}

	protected virtual void DrawBackground( RenderContext context ) {
	}

	// Queues the shape's selection handles on the drawer: one draw pass per selected shape.
	internal virtual void Schedule( RenderContext context, ShapeDrawer drawer ) {
		// PrepareFrame decides visibility first, so only shapes that are selected, not foreign and
		// not disposed add a pass.
		this.PrepareFrame();
		if ( base.IsVisible() )
			drawer.Passes().Add().Draw( context, this );
	}

	internal virtual bool NeedsRedraw() {
		return false;
	}
	#endregion

	#region Initializers
	/// <summary>
	/// Called once, right after AddShape creates the renderer and before its first Update.
	/// </summary>
	internal virtual void Initialize( IShape shape ) {
		this.userShape = shape;
		this.shapeType = shape.Type;
	}

	internal virtual void ApplyFormatChanges( InvalidateFlags formatChanges, ChangeFlags changes ) {
	}

	internal virtual void Update( RenderContext context, ChangeFlags changes ) {
	}

	/// <summary>
	/// Bounds are already in collection coordinates, since AddShape offsets the frame before
	/// calling this.
	/// </summary>
	internal virtual void SetBounds( IntRect value ) {
		this.bounds = value;
	}

	internal virtual void SetClipBounds( IntRect value ) {
		this.clipBounds = value;
	}
	#endregion

	#region Layer
	[SpecialName] internal virtual LayerInfo GetLayer() {
		return this.layer;
	}

	[SpecialName] internal virtual void SetLayer( LayerInfo value ) {
		this.layer = value;
	}
	#endregion
}

#region ChartShape
/// <summary>
/// Renders a chart shape through its own ChartRenderer. It keeps the renderer sized to the shape
/// bounds and passes pending changes into the renderer's Dirty state. As the chart's host, it
/// forwards calls to the outer view host and converts positions between the chart and the outer
/// collection.
/// </summary>
internal class ChartShape : ShapeBase, IChartHost {

	ChartRenderer renderer;

	internal ChartShape( ShapeCollection container )
		: base( container ) {
		this.renderer = new ChartRenderer( this );
	}

	[SpecialName] internal SGC.IChart GetChart() {
		return this.GetShape().Chart;
	}

	[SpecialName] internal ChartRenderer GetChartRenderer() {
		return renderer;
	}

	[SpecialName] internal ChartImpl.ChartFormatState GetChartFormatState() {
		ShapeSelection2 selection = this.GetShapeSelection();
		// A format state is returned only when this chart is the selected chart; otherwise the
		// result is null.
		return selection != null && selection.IsSelectedChart( this.GetChart() ) ? selection.Chart().GetFormatState() : null;
	}

	internal override void Dispose() {
		if ( renderer != null ) {
			// Releases the chart's pass and shapes (V0 chartView.비(null)).
			renderer.InvalidateShapes( null );
			renderer = null;
		}
		base.Dispose();
	}

	internal override bool HitTest( RenderDevice drawingContext, int tolerance, int x, int y ) {
		// The hit area grows by the larger of the tolerance and half the outline width. For
		// example, tolerance 2 with a 6-pixel line inflates by 3 on every side.
		int inflate = System.Math.Max( tolerance, this.GetLineWidth() / 2 );
		IntRect rect = this.GetBounds();
		rect.Inflate( inflate, inflate );
		return rect.Contains( x, y );
	}

	internal override void Initialize( IShape shape ) {
		base.Initialize( shape );
		// A new chart starts with every part and every change bit pending, so its first render
		// lays out everything.
		this.GetChartUpdater().Add( (PendingParts)InvalidateFlags.All, ChangeFlags.All );
	}

	internal override void ApplyFormatChanges( InvalidateFlags formatChanges, ChangeFlags changes ) {
		this.GetChartUpdater().Add( (PendingParts)formatChanges, changes );
	}

	internal override void DrawContent( RenderContext context ) {
		renderer.Render( context );
		// The width is taken after rendering, from the chart area's line weight converted from
		// points to pixels.
		base.SetLineWidth( context.GetDevice().PointsToPixelsX( this.GetChartRenderer().ChartArea.Format.Line.Weight ) );
	}

	internal override void Schedule( RenderContext context, ShapeDrawer drawer ) {
		base.Schedule( context, drawer );
		// The chart's own nested shapes are queued after the chart itself.
		if ( renderer.HasShapes )
			renderer.Shapes.QueueShapes( context, drawer );
	}

	internal override void SetBounds( IntRect value ) {
		base.SetBounds( value );
		// The renderer is resized whenever the bounds change, so the chart lays out to the new
		// size.
		renderer.SetSize( value.GetWidth(), value.GetHeight() );
	}

	// The chart's pending changes (V0 chartView.뼫(): the layout state given (changes, flags)).
	[SpecialName] PendingChanges GetChartUpdater() {
		return renderer.Dirty;
	}

	#region IChartHost Members
	[SpecialName] SGC.IChart IChartHost.GetChart() {
		return this.GetChart();
	}
	[SpecialName] ChartImpl.ChartFormatState IChartHost.GetFormatState() {
		return this.GetChartFormatState();
	}
	void IChartHost.Attach( object value ) {
		base.GetViewHost().Attach( value );
	}
	void IChartHost.Detach( object value ) {
		base.GetViewHost().Detach( value );
	}
	LockableShapeTool IChartHost.CreateTool( ShapeCollection collection, IShape shape ) {
		return base.GetViewHost().CreateTool( collection, shape );
	}
	LockableShapeTool IChartHost.CreateLockedTool( ShapeCollection collection, IShape shape ) {
		return base.GetViewHost().CreateLockedTool( collection, shape );
	}
	IntRect IChartHost.GetBounds() {
		return this.GetBounds();
	}
	/// <summary>
	/// The listed kinds come from the outer collection and are shifted into chart-local
	/// coordinates. For example, an area at (0,0) with the chart at (100,40) becomes (-100,-40).
	/// </summary>
	IntRect IChartHost.Transform( IntRect frame, ShapeViewArea kind ) {
		// Areas 뽔, 쀉 and 셳 come from the outer collection, converted into this chart's
		// local coordinates. Other kinds are passed on to the view host unchanged.
		if ( kind == ShapeViewArea.뽔 || kind == ShapeViewArea.쀉 || kind == ShapeViewArea.DrawerClip )
		{
			IntRect result = base.GetContainer().GetAreaBounds( kind );
			result.SetX( result.GetX() - this.GetX() );
			result.SetY( result.GetY() - this.GetY() );
			return result;
		} else {
			return base.GetViewHost().Transform( frame, kind );
		}
	}
	ShapeSelection2 IChartHost.GetSelection() {
		return base.GetViewHost().GetSelection();
	}
	RenderDevice IChartHost.GetMetrics() {
		return base.GetViewHost().GetMetrics();
	}
	void IChartHost.Refresh() {
		base.GetViewHost().Refresh();
	}
	void IChartHost.AdjustPosition( int index, ref int x, ref int y ) {
		// Positions are shifted from chart-local to collection coordinates by adding the chart's
		// origin.
		x = x + this.GetX();
		y = y + this.GetY();
	}
	#endregion
}
#endregion
