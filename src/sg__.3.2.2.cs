/*
 * Exposes the text-frame settings of a shape range. Every member first calls 栝(), which calls
 * shapeRange.榵(), and most also call the empty 栮(). Getters read only the first shape. Setters
 * either loop over every shape and then post one change code through shapeRange.楱, or pass the
 * whole list to an sg_瀄.査 helper with (sg_潫)2. The Defined properties report whether all shapes
 * agree, either by comparing values here or by delegating to sg_瀄.査. Members that use GetShapes
 * throw InvalidOperationException unless the range is an sg_澍.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class sg_灙 : ITextFrame
{
	private sg_澞 shapeRange;

	public bool AutoMargins
	{
		get
		{
			this.栝();
			this.栮();
			// Reads shape 0 only, while AutoMarginsDefined checks the same property code 191 with
			// the same arguments across all shapes.
			return this.GetShapes().栌(0).楏().査((sg_溎.検)191, 8u, 16u);
		}
		set
		{
			this.栝();
			this.栮();
			sg_瀄.査(this.GetShapes(), (sg_溎.検)191, 8u, value, (sg_潫)2);
		}
	}

	public bool AutoMarginsDefined
	{
		get
		{
			this.栝();
			this.栮();
			return sg_瀄.査(this.GetShapes(), (sg_溎.検)191, 8u, 16u);
		}
	}

	public bool AutoSize
	{
		get
		{
			this.栝();
			this.栮();
			return this.GetShapes().栌(0).楏().櫧();
		}
		set
		{
			this.栝();
			this.栮();
			sg_澍 shapes = this.GetShapes();
			int i = 0;
			// Unlike the other setters, this one marks each shape itself through 槗((sg_潫)2) and
			// posts no range-level change code.
			while (i < shapes.Count)
			{
				sg_湬.dl shape = shapes.栌(i);
				shape.楏().桲(value);
				shape.槗((sg_潫)2);
				i++;
			}
		}
	}

	public bool AutoSizeDefined
	{
		get
		{
			this.栝();
			this.栮();
			// Uses property code 191 like AutoMargins, but with 2u in place of 8u.
			return sg_瀄.査(this.GetShapes(), (sg_溎.検)191, 2u, 16u);
		}
	}

	internal void 栝()
	{
		shapeRange.榵();
	}

	private double GetMargin(sg_溎.検 property)
	{
		this.栮();
		// Converts the raw value of shape 0 through sg_溎.査, and SetMargin converts back the same
		// way before storing it on all shapes.
		return sg_溎.査(this.GetShapes().栌(0).楏().栌(property).梃());
	}

	private void SetMargin(sg_溎.検 property, double value)
	{
		this.栮();
		sg_瀄.査(this.GetShapes(), property, sg_溎.査(value), (sg_潫)2);
	}

	private bool IsDefined(sg_溎.検 property)
	{
		this.栮();
		return sg_瀄.査(this.GetShapes(), property);
	}

	public double MarginTop
	{
		get
		{
			this.栝();
			return this.GetMargin((sg_溎.検)130);
		}
		set
		{
			this.栝();
			this.SetMargin((sg_溎.検)130, value);
		}
	}

	public bool MarginTopDefined
	{
		get
		{
			this.栝();
			return this.IsDefined((sg_溎.検)130);
		}
	}

	public double MarginLeft
	{
		get
		{
			this.栝();
			return this.GetMargin((sg_溎.検)129);
		}
		set
		{
			this.栝();
			this.SetMargin((sg_溎.検)129, value);
		}
	}

	public bool MarginLeftDefined
	{
		get
		{
			this.栝();
			return this.IsDefined((sg_溎.検)129);
		}
	}

	public double MarginBottom
	{
		get
		{
			this.栝();
			return this.GetMargin((sg_溎.検)132);
		}
		set
		{
			this.栝();
			this.SetMargin((sg_溎.検)132, value);
		}
	}

	public bool MarginBottomDefined
	{
		get
		{
			this.栝();
			return this.IsDefined((sg_溎.検)132);
		}
	}

	public double MarginRight
	{
		get
		{
			this.栝();
			return this.GetMargin((sg_溎.検)131);
		}
		set
		{
			this.栝();
			this.SetMargin((sg_溎.検)131, value);
		}
	}

	public bool MarginRightDefined
	{
		get
		{
			this.栝();
			return this.IsDefined((sg_溎.検)131);
		}
	}

	public HAlign HorizontalAlignment
	{
		get
		{
			this.栝();
			this.栮();
			return this.査(0).梃();
		}
		set
		{
			this.栝();
			this.栮();
			// Sets every shape and only then posts one 栝 change for the whole range.
			for (int i = 0; i < shapeRange.Count; i++)
			{
				this.査(i).査(value);
			}
			shapeRange.楱(sg_璻.栝);
		}
	}

	internal sg_湽 査(int index)
	{
		return shapeRange.歯(index);
	}

	public bool HorizontalAlignmentDefined
	{
		get
		{
			this.栝();
			this.栮();
			HAlign hAlign = this.査(0).梃();
			// Starts from index 1 because shape 0 supplies the reference value. A single shape
			// always yields true, and Left, Left, Center returns false at i = 2.
			for (int i = 1; i < shapeRange.Count; i++)
			{
				if (hAlign != this.査(i).梃())
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool LockText
	{
		get
		{
			this.栝();
			this.栮();
			return this.査(0).梔();
		}
		set
		{
			this.栝();
			this.栮();
			for (int i = 0; i < shapeRange.Count; i++)
			{
				this.査(i).栝(value);
			}
			// Lock text posts change code 栿, while the alignment and orientation setters post 栝.
			shapeRange.楱(sg_璻.栿);
		}
	}

	public bool LockTextDefined
	{
		get
		{
			this.栝();
			this.栮();
			bool flag = this.査(0).梔();
			for (int i = 1; i < shapeRange.Count; i++)
			{
				if (flag != this.査(i).梔())
				{
					return false;
				}
			}
			return true;
		}
	}

	public TextOrientation Orientation
	{
		get
		{
			this.栝();
			this.栮();
			return this.査(0).棺();
		}
		set
		{
			this.栝();
			this.栮();
			int num = shapeRange.Count;
			for (int i = 0; i < num; i++)
			{
				this.査(i).査(value);
			}
			shapeRange.楱(sg_璻.栝);
		}
	}

	public bool OrientationDefined
	{
		get
		{
			this.栝();
			this.栮();
			// Unlike the alignment checks, agreement here is decided by sg_瀄.査 on the shape list.
			return sg_瀄.査(this.GetShapes(), (sg_溎.検)136);
		}
	}

	public VAlign VerticalAlignment
	{
		get
		{
			this.栝();
			this.栮();
			return this.査(0).梥();
		}
		set
		{
			this.栝();
			this.栮();
			for (int i = 0; i < shapeRange.Count; i++)
			{
				this.査(i).査(value);
			}
			shapeRange.楱(sg_璻.栝);
		}
	}

	public bool VerticalAlignmentDefined
	{
		get
		{
			this.栝();
			this.栮();
			VAlign vAlign = this.査(0).梥();
			for (int i = 1; i < shapeRange.Count; i++)
			{
				if (vAlign != this.査(i).梥())
				{
					return false;
				}
			}
			return true;
		}
	}

	private void EnsureSingleShape()
	{
		// Both an empty range and a range of several shapes fail this check.
		if (shapeRange.Count != 1)
		{
			throw new InvalidOperationException("Invalid operation for IShapeRange with multiple shapes.");
		}
	}

	internal void 栮()
	{
	}

	private sg_澍 GetShapes()
	{
		sg_澍 shapes = shapeRange as sg_澍;
		if (shapes != null)
		{
			return shapes;
		}
		// A range that is not an sg_澍 cannot supply per-shape property bags, so every GetShapes
		// caller throws here.
		throw new InvalidOperationException();
	}

	public ICharacters Characters
	{
		get
		{
			this.栝();
			this.栮();
			this.EnsureSingleShape();
			// Spans the text of the single shape from position 0 with length 32767.
			return new sg_櫧(this.査(0), 0, 32767);
		}
	}

	public ICharacters GetCharacters(int start, int length)
	{
		this.栝();
		this.栮();
		this.EnsureSingleShape();
		return new sg_櫧(this.査(0), start, length);
	}

	internal sg_灙(sg_澞 range)
	{
		shapeRange = range;
	}
}
