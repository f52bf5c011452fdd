/*
 * Holds shape geometry given as drawing canvases, a point polygon or a rectangle, with an optional
 * secondary shape alongside the main one. ShapeGeometry keeps a single Data value that answers
 * emptiness, bounds and path queries from its own fields. When Data is built with a source, it
 * forwards those queries to that source's data. For point and rectangle data the secondary canvas
 * is built on first request from a RenderDevice and cached, and it also becomes the main path when
 * the two shapes match. Dispose releases owned canvases and returns the data to its default, empty
 * state.
 */
using System;

internal class ShapeGeometry : System.IDisposable
{
	/// <summary>
	/// What a Data holds: paths, a point polygon or a rectangle.
	/// </summary>
	private enum GeometryKind
	{
		Path,
		Points,
		Rectangle
	}

	/// <summary>
	/// Only path and secondaryPath are writable, because GetSecondaryPath fills them lazily. Since
	/// Data is a struct, that cache sticks only when called on a stored field, not on a copy.
	/// </summary>
	internal struct Data
	{
		private readonly GeometryKind kind;
		private readonly ShapeGeometry source;
		private readonly PixelPoint[] points;
		private readonly PixelPoint[] secondaryPoints;
		private readonly FloatRect rectangle;
		private readonly FloatRect? secondaryRectangle;
		private readonly bool hasSecondary;
		private readonly bool atOrigin;
		private readonly bool ownsPaths;
		private ShapeCanvas path;
		private ShapeCanvas secondaryPath;
		/// <summary>
		/// Forwarding form: every query reads source.data, and Release does nothing, so the source
		/// keeps ownership of its canvases.
		/// </summary>
		internal Data(ShapeGeometry source)
		{
			this.kind = GeometryKind.Path;
			this.source = source;
			this.hasSecondary = false;
			this.atOrigin = false;
			this.ownsPaths = false;
			this.path = (this.secondaryPath = null);
			this.points = (this.secondaryPoints = null);
			this.rectangle = default(FloatRect);
			this.secondaryRectangle = null;
		}
		/// <summary>
		/// With useAsSecondary the same canvas serves as both the main and secondary path.
		/// </summary>
		internal Data(ShapeCanvas path, bool useAsSecondary, bool ownsPaths) : this(path, useAsSecondary ? path : null, ownsPaths)
		{
		}
		internal Data(ShapeCanvas path, ShapeCanvas secondaryPath, bool ownsPaths)
		{
			this.kind = GeometryKind.Path;
			this.source = null;
			this.hasSecondary = (secondaryPath != null);
			this.atOrigin = false;
			this.ownsPaths = ownsPaths;
			this.path = path;
			this.secondaryPath = secondaryPath;
			this.points = (this.secondaryPoints = null);
			this.rectangle = default(FloatRect);
			this.secondaryRectangle = null;
		}
		/// <summary>
		/// Passing the same array twice lets GetSecondaryPath later see matching references and
		/// share one canvas for both roles.
		/// </summary>
		internal Data(PixelPoint[] points, bool useAsSecondary) : this(points, useAsSecondary ? points : null)
		{
		}
		internal Data(PixelPoint[] points, PixelPoint[] secondaryPoints)
		{
			this.kind = GeometryKind.Points;
			this.source = null;
			this.hasSecondary = (secondaryPoints != null);
			this.atOrigin = false;
			this.ownsPaths = true;
			this.path = (this.secondaryPath = null);
			this.points = points;
			this.secondaryPoints = secondaryPoints;
			this.rectangle = default(FloatRect);
			this.secondaryRectangle = null;
		}
		internal Data(FloatRect rectangle, FloatRect? secondaryRectangle, bool atOrigin)
		{
			this.kind = GeometryKind.Rectangle;
			this.source = null;
			this.path = (this.secondaryPath = null);
			this.hasSecondary = secondaryRectangle.HasValue;
			this.atOrigin = atOrigin;
			this.ownsPaths = true;
			this.points = (this.secondaryPoints = null);
			this.rectangle = rectangle;
			this.secondaryRectangle = secondaryRectangle;
		}
		internal bool HasSecondary()
		{
			if (this.source != null)
			{
				return this.source.data.HasSecondary();
			}
			return this.hasSecondary;
		}
		/// <summary>
		/// Only the Path kind with no canvas is empty. default(Data) has that kind and a null path,
		/// so default data is empty, while point and rectangle data never are.
		/// </summary>
		internal bool IsEmpty()
		{
			if (this.source != null)
			{
				return this.source.data.IsEmpty();
			}
			return this.path == null && this.kind == GeometryKind.Path;
		}
		internal ShapeCanvas GetPath()
		{
			if (this.source != null)
			{
				return this.source.data.GetPath();
			}
			return this.path;
		}
		/// <summary>
		/// The secondary shape's bounds win when present. For the Path kind the canvas must be
		/// non-null, because its GetSize is called directly.
		/// </summary>
		internal FloatRect GetBounds()
		{
			if (this.source != null)
			{
				return this.source.data.GetBounds();
			}
			switch (this.kind)
			{
			case GeometryKind.Points:
				if (this.secondaryPoints != null)
				{
					return Data.GetBounds(this.secondaryPoints);
				}
				return Data.GetBounds(this.points);
			case GeometryKind.Rectangle:
				// With atOrigin the stored position is ignored and only the size is kept, at
				// (0,0).
				if (this.atOrigin)
				{
					return new FloatRect(0f, 0f, this.rectangle.GetWidth(), this.rectangle.GetHeight());
				}
				return this.rectangle;
			default:
				if (this.secondaryPath != null)
				{
					return this.secondaryPath.GetSize();
				}
				return this.path.GetSize();
			}
		}
		/// <summary>
		/// The smallest rectangle holding every point.
		/// </summary>
		private static FloatRect GetBounds(PixelPoint[] points)
		{
			int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
			foreach (PixelPoint point in points)
			{
				left = Math.Min(left, point.GetX());
				top = Math.Min(top, point.GetY());
				right = Math.Max(right, point.GetX());
				bottom = Math.Max(bottom, point.GetY());
			}
			return new FloatRect(left, top, right - left, bottom - top);
		}
		/// <summary>
		/// Owned canvases get Reset rather than being dropped. Forwarding data and unowned canvases
		/// are left alone.
		/// </summary>
		internal void Release()
		{
			if (this.source != null)
			{
				return;
			}
			if (this.ownsPaths)
			{
				if (this.path != null)
				{
					this.path.Reset();
				}
				if (this.secondaryPath != null)
				{
					this.secondaryPath.Reset();
				}
			}
		}
		/// <summary>
		/// A canvas is built at most once: later calls find secondaryPath set and return it without
		/// using factory. For the Path kind nothing is built, so the result is whatever canvas was
		/// passed in, possibly null.
		/// </summary>
		internal ShapeCanvas GetSecondaryPath(RenderDevice factory)
		{
			if (this.source != null)
			{
				return this.source.data.GetSecondaryPath(factory);
			}
			if (this.secondaryPath == null && this.hasSecondary)
			{
				GeometryKind currentKind = this.kind;
				if (currentKind != GeometryKind.Points)
				{
					if (currentKind == GeometryKind.Rectangle)
					{
						FloatRect? clip = this.secondaryRectangle;
						if (clip.HasValue)
						{
							FloatRect value = clip.Value;
							ShapeCanvas created = this.secondaryPath = factory.CreateCanvas();
							created.AddRectangle(value);
							// When the secondary rectangle equals the main one, the new canvas
							// also becomes the main path, so GetPath returns it. The canvas uses
							// the rectangle's stored position even when atOrigin is set.
							if (value.Equals(this.rectangle))
							{
								this.path = created;
							}
						}
					}
				}
				else
				{
					if (this.secondaryPoints != null)
					{
						ShapeCanvas created = this.secondaryPath = factory.CreateCanvas();
						created.DrawPolygon(this.secondaryPoints);
						// This is a reference comparison: only the same array, as from the
						// useAsSecondary constructor, shares the canvas as the main path.
						if (this.points == this.secondaryPoints)
						{
							this.path = created;
						}
					}
				}
			}
			return this.secondaryPath;
		}
	}

	/// <summary>
	/// Shared instance with default data, so it reports empty and has a null path.
	/// </summary>
	internal static readonly ShapeGeometry Empty = new ShapeGeometry();

	private ShapeGeometry.Data data;

	internal ShapeGeometry()
	{
		this.data = default(ShapeGeometry.Data);
	}
	internal ShapeGeometry(ShapeCanvas path, bool useAsSecondary, bool ownsPaths)
	{
		this.data = new ShapeGeometry.Data(path, useAsSecondary, ownsPaths);
	}
	internal ShapeGeometry(ShapeCanvas path, ShapeCanvas secondaryPath, bool ownsPaths)
	{
		this.data = new ShapeGeometry.Data(path, secondaryPath, ownsPaths);
	}
	internal bool IsEmpty() => this.data.IsEmpty();
	internal ShapeCanvas GetPath() => this.data.GetPath();
	/// <summary>
	/// After Release the data is reset to default, so IsEmpty turns true, GetPath returns null, and
	/// a second Dispose finds nothing owned to release.
	/// </summary>
	public void Dispose()
	{
		this.data.Release();
		this.data = default(ShapeGeometry.Data);
	}
}
