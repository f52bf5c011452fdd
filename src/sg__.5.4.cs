/*
 * Provides the gradient stops shared by the fills of a shape range, with indexing, counting,
 * enumeration, insertion and deletion. Counts and bounds come from the first fill's stop list,
 * while each edit is passed to ModifyFills for every fill. The static 비 is the check that stops
 * are accessible, and 븹 is its throwing form; the fill and single-stop classes call them before
 * any stop access. Stops are handed out as sg_펟 objects that hold only the range, flag and index,
 * so each access reads the current data.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using System;
using System.Collections;
using System.Collections.Generic;

internal class sg_펪 : IGradientStops, IEnumerable<IGradientStop>, IEnumerable
{
	private readonly sg_폖 shapeRange;

	private readonly bool forLine;

	public IGradientStop this[int index]
	{
		get
		{
			CheckRead();
			EnsureGradientStops();
			List<sg_풑.aoh> list = GetFill().빻();
			// Throws IndexOutOfRangeException instead of the ArgumentOutOfRangeException a List
			// would raise.
			if (index < 0 || index >= list.Count)
			{
				throw new IndexOutOfRangeException();
			}
			return new sg_펟(shapeRange, forLine, index);
		}
	}

	public int Count
	{
		get
		{
			CheckRead();
			EnsureGradientStops();
			return GetFill().빻().Count;
		}
	}

	internal sg_펪(sg_폖 A_0, bool A_1)
	{
		shapeRange = A_0;
		forLine = A_1;
	}

	private sg_풑 GetFill()
	{
		return shapeRange[0].비(forLine);
	}

	private void ModifyFills(Action<sg_풑> change)
	{
		sg_팼.aea.븹(shapeRange, forLine, change);
	}

	private void CheckRead()
	{
		shapeRange.빻();
	}

	private void CheckWrite()
	{
		shapeRange.뺆();
	}

	public void Delete(int index)
	{
		StopRemover remover = new StopRemover();
		remover.index = index;
		CheckWrite();
		EnsureGradientStops();
		// Keeps at least two stops, so with three stops Delete succeeds once and then throws. The
		// index itself is checked only by List.RemoveAt.
		if (GetFill().빻().Count <= 2)
		{
			throw new IndexOutOfRangeException();
		}
		ModifyFills(remover.Apply);
	}

	public void Insert(Color rgb, double position)
	{
		// -1 means append after the last stop.
		InsertAt(-1, rgb, position);
	}

	public void Insert(Color rgb, double position, double transparency)
	{
		InsertAt(-1, rgb, position, transparency);
	}

	public void InsertAt(int index, Color rgb, double position)
	{
		InsertStop(index, new sg_퍇(rgb), position);
	}

	public void InsertAt(int index, Color rgb, double position, double transparency)
	{
		sg_퍇.alo group;
		sg_퍇.alo group2 = new sg_퍇.alo(rgb);
		// The transparency is applied to a builder made from rgb before the color is fixed with 뻩.
		group2.비(transparency);
		group = group2;
		InsertStop(index, group.뻩(), position);
	}

	private void InsertStop(int index, sg_퍇 color, double position)
	{
		StopInserter inserter = new StopInserter();
		inserter.index = index;
		CheckWrite();
		EnsureGradientStops();
		// A negative index becomes the current count, which appends the stop.
		if (inserter.index < 0)
		{
			inserter.index = GetFill().빻().Count;
		}
		// A target index of 10 or more is silently ignored, so appending to ten stops does
		// nothing. An index above the count but below 10 makes List.Insert throw. position is not
		// range-checked.
		if (inserter.index < 10)
		{
			inserter.stop = new sg_풑.aoh((float)position, color);
			ModifyFills(inserter.Apply);
		}
	}

	public IEnumerator<IGradientStop> GetEnumerator()
	{
		CheckRead();
		EnsureGradientStops();
		return new StopEnumerator(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal static bool 비(sg_폖 A_0, bool A_1)
	{
		StopsMatcher matcher = new StopsMatcher();
		matcher.reference = A_0[0].비(A_1);
		// StopsMatcher compares each fill's stop list with the first fill's through sg_쇠.븹.
		return matcher.reference.뻩() == sg_풑.any.빏 && sg_팼.aea.븹(A_0, A_1, matcher.Matches);
	}

	internal static void 븹(sg_폖 A_0, bool A_1)
	{
		if (!비(A_0, A_1))
		{
			throw sg_펉.븹();
		}
	}

	private void EnsureGradientStops()
	{
		븹(shapeRange, forLine);
	}

	private class StopEnumerator : IEnumerator<IGradientStop>, IEnumerator, IDisposable
	{
		private readonly sg_펪 owner;

		/// <summary>
		/// -1 places the enumerator before the first stop until MoveNext is called.
		/// </summary>
		private int index = -1;

		public IGradientStop Current
		{
			get
			{
				owner.CheckRead();
				owner.EnsureGradientStops();
				try
				{
					return owner[index];
				}
				catch (IndexOutOfRangeException ex)
				{
					// Reading Current before MoveNext or past the end reports
					// InvalidOperationException, as enumerators are expected to.
					throw new InvalidOperationException(ex.Message, ex);
				}
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}

		internal StopEnumerator(sg_펪 A_0)
		{
			owner = A_0;
		}

		public void Dispose()
		{
			owner.CheckRead();
		}

		public bool MoveNext()
		{
			owner.CheckRead();
			owner.EnsureGradientStops();
			// Count is read on every call, so removing stops during enumeration shortens it.
			if (index >= owner.Count - 1)
			{
				return false;
			}
			index++;
			return true;
		}

		public void Reset()
		{
			owner.CheckRead();
			owner.EnsureGradientStops();
			index = -1;
		}
	}

	private sealed class StopsMatcher
	{
		public sg_풑 reference;

		internal bool Matches(sg_풑 fill)
		{
			return fill.뻩() == sg_풑.any.빏 && sg_쇠.븹<sg_풑.aoh>(reference.빻(), fill.빻());
		}
	}

	private sealed class StopRemover
	{
		public int index;

		internal void Apply(sg_풑 fill)
		{
			fill.빻().RemoveAt(index);
		}
	}

	private sealed class StopInserter
	{
		public int index;

		public sg_풑.aoh stop;

		internal void Apply(sg_풑 fill)
		{
			fill.빻().Insert(index, stop);
		}
	}
}
