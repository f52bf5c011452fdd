using System;

internal class ShapeGeometry : System.IDisposable
{
	/// <summary>
	/// Geometry held either as paths, as a point polygon or as a rectangle, with an optional
	/// secondary shape; a Data built from another ShapeGeometry forwards every query to that
	/// source.
	/// </summary>
	internal struct Data
	{
		private readonly sg_죡 kind;
		private readonly ShapeGeometry source;
		private readonly IntPoint[] points;
		private readonly IntPoint[] secondaryPoints;
		private readonly FloatRectangle rectangle;
		private readonly FloatRectangle? secondaryRectangle;
		private readonly bool hasSecondary;
		private readonly bool atOrigin;
		private readonly bool ownsPaths;
		private sg_짓 path;
		private sg_짓 secondaryPath;
		/// <summary>
		/// Forwarding form: owns nothing, so Release leaves the source's paths alone.
		/// </summary>
		internal Data(ShapeGeometry source)
		{
			this.kind = sg_죡.븹;
			this.source = source;
			this.hasSecondary = false;
			this.atOrigin = false;
			this.ownsPaths = false;
			this.path = (this.secondaryPath = null);
			this.points = (this.secondaryPoints = null);
			this.rectangle = default(FloatRectangle);
			this.secondaryRectangle = null;
		}
		/// <summary>
		/// When used as secondary, the same path object fills both slots, so HasSecondary is true.
		/// </summary>
		internal Data(sg_짓 path, bool useAsSecondary, bool ownsPaths) : this(path, useAsSecondary ? path : null, ownsPaths)
		{
		}
		internal Data(sg_짓 path, sg_짓 secondaryPath, bool ownsPaths)
		{
			this.kind = sg_죡.븹;
			this.source = null;
			this.hasSecondary = (secondaryPath != null);
			this.atOrigin = false;
			this.ownsPaths = ownsPaths;
			this.path = path;
			this.secondaryPath = secondaryPath;
			this.points = (this.secondaryPoints = null);
			this.rectangle = default(FloatRectangle);
			this.secondaryRectangle = null;
		}
		internal Data(IntPoint[] points, bool useAsSecondary) : this(points, useAsSecondary ? points : null)
		{
		}
		/// <summary>
		/// Point and rectangle forms mark ownership so paths built later from them are disposed on
		/// release.
		/// </summary>
		internal Data(IntPoint[] points, IntPoint[] secondaryPoints)
		{
			this.kind = sg_죡.비;
			this.source = null;
			this.hasSecondary = (secondaryPoints != null);
			this.atOrigin = false;
			this.ownsPaths = true;
			this.path = (this.secondaryPath = null);
			this.points = points;
			this.secondaryPoints = secondaryPoints;
			this.rectangle = default(FloatRectangle);
			this.secondaryRectangle = null;
		}
		/// <summary>
		/// With atOrigin set, the reported bounds keep the size but move to 0,0.
		/// </summary>
		internal Data(FloatRectangle rectangle, FloatRectangle? secondaryRectangle, bool atOrigin)
		{
			this.kind = sg_죡.빏;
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
		internal bool IsEmpty()
		{
			if (this.source != null)
			{
				return this.source.data.IsEmpty();
			}
			// Only a path-kind Data with no path counts as empty; point and rectangle forms never
			// do.
			return this.path == null && this.kind == sg_죡.븹;
		}
		internal sg_짓 GetPath()
		{
			if (this.source != null)
			{
				return this.source.data.GetPath();
			}
			return this.path;
		}
		internal FloatRectangle GetBounds()
		{
			if (this.source != null)
			{
				return this.source.data.GetBounds();
			}
			switch (this.kind)
			{
			case sg_죡.비:
				// Secondary points win over the primary points when both are present.
				if (this.secondaryPoints != null)
				{
					return sg_쥚.븹(this.secondaryPoints);
				}
				return sg_쥚.븹(this.points);
			case sg_죡.빏:
				if (this.atOrigin)
				{
					return new FloatRectangle(0f, 0f, this.rectangle.GetWidth(), this.rectangle.GetHeight());
				}
				return this.rectangle;
			default:
				// The secondary path wins when present; with neither path set this call throws.
				if (this.secondaryPath != null)
				{
					return this.secondaryPath.GetBounds();
				}
				return this.path.GetBounds();
			}
		}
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
					this.path.Dispose();
				}
				if (this.secondaryPath != null)
				{
					this.secondaryPath.Dispose();
				}
			}
		}
		internal sg_짓 GetSecondaryPath(sg_즽 factory)
		{
			if (this.source != null)
			{
				return this.source.data.GetSecondaryPath(factory);
			}
			// The secondary path is built on first request and cached in the field, then reused.
			if (this.secondaryPath == null && this.hasSecondary)
			{
				sg_죡 currentKind = this.kind;
				if (currentKind != sg_죡.비)
				{
					if (currentKind == sg_죡.빏)
					{
						FloatRectangle? clip = this.secondaryRectangle;
						if (clip.HasValue)
						{
							FloatRectangle value = clip.Value;
							sg_짓 created = this.secondaryPath = factory.GetPath();
							created.AddRectangle(value);
							// When the secondary rectangle equals the primary one, the built path
							// also becomes the primary path.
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
						sg_짓 created = this.secondaryPath = factory.GetPath();
						created.AddPolygon(this.secondaryPoints);
						// A reference check, not an element compare: only a shared array makes the
						// built path the primary path too.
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

	internal static readonly ShapeGeometry Empty = new ShapeGeometry();

	private ShapeGeometry.Data data;

	internal ShapeGeometry()
	{
		this.data = default(ShapeGeometry.Data);
	}
	internal ShapeGeometry(sg_짓 path, bool useAsSecondary, bool ownsPaths)
	{
		this.data = new ShapeGeometry.Data(path, useAsSecondary, ownsPaths);
	}
	internal ShapeGeometry(sg_짓 path, sg_짓 secondaryPath, bool ownsPaths)
	{
		this.data = new ShapeGeometry.Data(path, secondaryPath, ownsPaths);
	}
	internal bool IsEmpty() => this.data.IsEmpty();
	internal sg_짓 GetPath() => this.data.GetPath();
	public void Dispose()
	{
		this.data.Release();
		// Reset to default so later queries see an empty geometry and the paths are not released
		// again.
		this.data = default(ShapeGeometry.Data);
	}
}
