/*
 * Represents one gradient stop, chosen by index, across the fills of a shape range. It also acts
 * as the sg_폀 color source that its own Color wrapper reads and writes. Each access first calls
 * EnsureGradientStops, which throws unless sg_펪.비 accepts the fills' stop lists, and then reads
 * the stop from the first fill. Writes build a new stop from the first fill's stop and assign it
 * at the same index in every fill through StopSetter.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using System;

internal class sg_펟 : IGradientStop, sg_폀
{
	private readonly sg_폖 shapeRange;

	private readonly bool forLine;

	/// <summary>
	/// Fixed at construction and not checked again here. An index beyond the first fill's list
	/// makes List indexing throw ArgumentOutOfRangeException.
	/// </summary>
	private readonly int index;

	public IColorFormat Color
	{
		get
		{
			CheckRead();
			EnsureGradientStops();
			return new sg_퍒(shapeRange, this);
		}
	}

	public float Position
	{
		get
		{
			CheckRead();
			EnsureGradientStops();
			return GetStop().븹();
		}
		set
		{
			CheckWrite();
			EnsureGradientStops();
			// Keeps the stop's color and replaces only its position.
			SetStop(new sg_풑.aoh(value, GetStop().비()));
		}
	}

	public float Transparency
	{
		get
		{
			CheckRead();
			EnsureGradientStops();
			return (float)GetStop().비().뻈();
		}
		set
		{
			CheckWrite();
			EnsureGradientStops();
			sg_풑.aoh aoh = GetStop();
			// Changes the stop color's 븹(double) value and keeps the current position.
			SetStop(new sg_풑.aoh(GetStop().븹(), aoh.비().븹((double)value)));
		}
	}

	internal sg_펟(sg_폖 A_0, bool A_1, int A_2)
	{
		shapeRange = A_0;
		forLine = A_1;
		index = A_2;
	}

	private bool AllFillsMatch(Predicate<sg_풑> match)
	{
		return sg_팼.aea.븹(shapeRange, forLine, match);
	}

	private void ModifyFills(Action<sg_풑> change)
	{
		sg_팼.aea.븹(shapeRange, forLine, change);
	}

	private bool HasGradientStops()
	{
		return sg_펪.비(shapeRange, forLine);
	}

	private void EnsureGradientStops()
	{
		sg_펪.븹(shapeRange, forLine);
	}

	private void CheckRead()
	{
		shapeRange.빻();
	}

	private void CheckWrite()
	{
		shapeRange.뺆();
	}

	sg_퍇 sg_폀.츔()
	{
		CheckRead();
		EnsureGradientStops();
		return GetStop().비().뻩();
	}

	void sg_폀.츟(sg_퍇 A_0)
	{
		CheckWrite();
		EnsureGradientStops();
		sg_풑.aoh aoh = GetStop();
		SetStop(new sg_풑.aoh(GetStop().븹(), aoh.비().비(A_0)));
	}

	/// <summary>
	/// Returns false instead of throwing when the stop lists are not accepted, then compares this
	/// stop's color in every fill with Equals.
	/// </summary>
	bool sg_폀.츪()
	{
		StopColorMatcher matcher = new StopColorMatcher();
		matcher.owner = this;
		if (!HasGradientStops())
		{
			return false;
		}
		matcher.color = GetStop().비();
		return AllFillsMatch(matcher.Matches);
	}

	private sg_풑.aoh GetStop()
	{
		return shapeRange[0].비(forLine).빻()[index];
	}

	private void SetStop(sg_풑.aoh stop)
	{
		StopSetter setter = new StopSetter();
		setter.owner = this;
		setter.stop = stop;
		ModifyFills(setter.Apply);
	}

	private sealed class StopSetter
	{
		public sg_펟 owner;

		public sg_풑.aoh stop;

		internal void Apply(sg_풑 fill)
		{
			fill.빻()[owner.index] = stop;
		}
	}

	private sealed class StopColorMatcher
	{
		public sg_퍇 color;

		public sg_펟 owner;

		internal bool Matches(sg_풑 fill)
		{
			return color.Equals((object)fill.빻()[owner.index].비());
		}
	}
}
