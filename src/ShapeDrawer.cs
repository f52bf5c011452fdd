/*
 * Paints a shape collection's selection frames and handles, and hit-tests them afterwards. Each
 * ShapeDrawPass records one drawn shape together with its own SelectionHandles. DrawPassList keeps
 * these passes in drawing order. Paint clears that list before the collection queues its shapes,
 * so the hit tests only see passes from the latest paint. Both hit tests walk the passes from last
 * to first, so the most recently added pass wins where they overlap.
 */
using System.Collections.Generic;

internal class ShapeDrawer : UIElement.Appearance {
	internal class ShapeDrawPass {
		private readonly DrawPassList owner;

		private readonly SelectionHandles handles;

		private ShapeBase shape;

		internal ShapeDrawPass(DrawPassList list) {
			owner = list;
			handles = new SelectionHandles();
		}

		internal SelectionHandles Handles() {
			return handles;
		}

		internal ShapeBase Shape() {
			return shape;
		}

		internal void Draw(RenderContext context, ShapeBase target) {
			// The shape is recorded first, so hit tests can report it later.
			shape = target;
			// The frame is drawn only for Framed or Dashed modes, and always before the handles,
			// which are drawn in every mode.
			if (target.GetHandleMode() == SelectionHandles.HandleMode.Framed || target.GetHandleMode() == SelectionHandles.HandleMode.Dashed) {
				target.DrawSelectionFrame(context, Handles());
				Handles().DrawFrame(context);
			}
			target.DrawSelectionHandles(context, Handles());
			Handles().Draw(context);
		}

		internal class DrawPassList {
			private readonly ShapeDrawer drawer;

			private readonly List<ShapeDrawPass> passes;

			internal DrawPassList(ShapeDrawer owner) {
				drawer = owner;
				passes = new List<ShapeDrawPass>();
			}

			internal int Count() {
				return passes.Count;
			}

			internal ShapeDrawPass Add() {
				ShapeDrawPass pass = new ShapeDrawPass(this);
				passes.Add(pass);
				return pass;
			}

			/// <summary>
			/// Returns null when no pass has been added since the last Clear.
			/// </summary>
			internal ShapeDrawPass First() {
				if (Count() > 0) {
					return passes[0];
				}
				return null;
			}

			internal ShapeBase FirstShape() {
				if (Count() > 0) {
					return First().Shape();
				}
				return null;
			}

			/// <summary>
			/// Only passes whose handles were drawn in Framed or Dashed mode take part. The first
			/// non-empty frame hit, searching from the end, decides the result.
			/// </summary>
			internal ShapeBase HitTest(int x, int y) {
				int index = Count();
				while (index-- > 0) {
					ShapeDrawPass current = passes[index];
					SelectionHandles handles = current.Handles();
					SelectionHandles.HandleMode mode = handles.DrawMode;
					if ((mode == SelectionHandles.HandleMode.Framed || mode == SelectionHandles.HandleMode.Dashed) && !handles.HitTestFrame(x, y).IsEmpty()) {
						return current.Shape();
					}
				}
				return null;
			}

			internal void HitTestHandle(int x, int y, bool extended, out EdgeHandle handle, out ShapeBase shape) {
				// With no hit, the handle stays Unset and the shape stays null. Otherwise the
				// search stops at the first hit from the end.
				handle = EdgeHandle.Unset;
				shape = null;
				int index = Count();
				while (index-- > 0) {
					ShapeDrawPass current = passes[index];
					handle = current.Handles().HitTestHandle(x, y, extended);
					if (!handle.IsUnset) {
						shape = current.Shape();
						break;
					}
				}
			}

			internal void Clear() {
				passes.Clear();
			}
		}
	}

	private readonly ShapeBase.ShapeCollection shapes;

	private readonly ShapeDrawPass.DrawPassList passes;

	internal ShapeDrawer(ShapeBase.ShapeCollection collection) {
		shapes = collection;
		passes = new ShapeDrawPass.DrawPassList(this);
	}

	internal ShapeBase HitTest(int x, int y) {
		return Passes().HitTest(x, y);
	}

	internal void HitTestHandle(int x, int y, bool extended, out EdgeHandle handle, out ShapeBase shape) {
		Passes().HitTestHandle(x, y, extended, out handle, out shape);
	}

	internal override void Paint(RenderContext context) {
		// The whole paint is bracketed by SetSurface/ResetSurface and a context group.
		SetSurface(context, true);
		context.BeginGroup();
		// Passes from the previous paint are discarded before new ones are queued.
		passes.Clear();
		// The clip is set and reset only when there are shapes to queue.
		if (Shapes().GetCount() > 0) {
			context.SetClip(Shapes().GetAreaBounds(ShapeViewArea.DrawerClip));
			Shapes().QueueShapes(context, this);
			context.ResetClip();
		}
		ResetSurface(context, true);
	}

	internal ShapeBase FirstShape() {
		return Passes().FirstShape();
	}

	internal ShapeDrawPass.DrawPassList Passes() {
		return passes;
	}

	internal ShapeBase.ShapeCollection Shapes() {
		return shapes;
	}
}

/// <summary>
/// The view area a shape collection's bounds are taken in (IViewHost.Transform): 뽔, 쀉 and 셳 are
/// the areas a chart's own collection answers in its local coordinates, 삾 is the area a
/// collection clips its shapes to, 셳 the one the drawer clips its passes to.
/// </summary>
internal enum ShapeViewArea
{
	뽔 = 0,
	쀉 = 1,
	ShapeClip = 2,
	DrawerClip = 3
}
