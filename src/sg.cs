/*
 * Chart data points hold a raw value, category, series and order coordinates, computed magnitude,
 * offset and extent, and two kinds whose higher one decides how the point is treated.
 * DataPointCollection owns a list of points, grows it through GetOrAdd, and sorts it either by
 * kind, category, order and value or by descending magnitude then value. AxisGroupSettings keeps
 * an axis group kind that Reset returns to None.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Charts;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

internal class DataPoint {
	private double value, categoryValue, seriesValue, orderValue, magnitude, offset, extent;
	/// <summary>
	/// ownKind comes with the source data and is copied by CopyFrom; overrideKind is set from
	/// outside and cleared by Reset.
	/// </summary>
	private PointKind ownKind, overrideKind;

	internal DataPoint() {
		 ownKind = PointKind.Normal;
		 overrideKind = PointKind.Normal;
	}

	internal bool IsNormal {
		get {
			return EffectiveKind == PointKind.Normal;
		}
	}

	internal bool IsHidden {
		get {
			return EffectiveKind == PointKind.Hidden;
		}
	}

	internal bool IsEmpty {
		get {
			return EffectiveKind == PointKind.Empty;
		}
	}

	internal bool IsInvalid {
		get {
			return EffectiveKind == PointKind.Invalid;
		}
	}

	/// <summary>
	/// NaN marks an absent extent; Reset stores 0.0, so a point has an extent after Reset until NaN
	/// is set.
	/// </summary>
	internal bool HasExtent {
		get {
			return !double.IsNaN(extent);
		}
	}

	/// <summary>
	/// An override can raise a point's kind but never lower it below its own.
	/// </summary>
	internal PointKind EffectiveKind {
		get {
			return (ownKind <= overrideKind) ? overrideKind : ownKind;
		}
	}

	internal PointKind OwnKind {
		get {
			return ownKind;
		}
	}

	internal PointKind OverrideKind {
		get {
			return overrideKind;
		}
		set {
			overrideKind = value;
		}
	}

	internal double Value {
		get {
			return value;
		}
		set {
			this.value = value;
		}
	}

	internal double CategoryValue {
		get {
			return categoryValue;
		}
	}

	internal double SeriesValue {
		get {
			return seriesValue;
		}
	}

	internal double OrderValue {
		get {
			return orderValue;
		}
	}

	internal double Magnitude {
		get {
			return magnitude;
		}
		set {
			magnitude = value;
		}
	}

	internal double Offset {
		get {
			return offset;
		}
	}

	internal double Extent {
		get {
			return extent;
		}
		set {
			extent = value;
		}
	}

	/// <summary>
	/// Magnitude, offset, extent and overrideKind keep this point's current values.
	/// </summary>
	internal void CopyFrom(DataPoint A_0) {
		value = A_0.value;
		categoryValue = A_0.categoryValue;
		seriesValue = A_0.seriesValue;
		orderValue = A_0.orderValue;
		ownKind = A_0.ownKind;
	}

	internal void Set(double A_0, double A_1, double A_2, double A_3, double A_4, double A_5, double A_6, PointKind A_7, PointKind A_8) {
		value = A_0;
		categoryValue = A_1;
		seriesValue = A_2;
		orderValue = A_3;
		magnitude = A_4;
		offset = A_5;
		extent = A_6;
		ownKind = A_7;
		overrideKind = A_8;
	}

	/// <summary>
	/// Source data and ownKind are left intact.
	/// </summary>
	internal void Reset() {
		magnitude = (offset = (extent = 0.0));
		overrideKind = PointKind.Normal;
	}

	/// <summary>
	/// Category and order value are compared only when both points' own kind is the enum's zero
	/// value; every tie then falls back to Value. For example, two such points with categories 2
	/// and 1 put the second first whatever their values.
	/// </summary>
	internal int ComparePrimary(DataPoint A_0) {
		PointKind A_ = A_0.OwnKind;
		if (OwnKind < A_) {
			return -1;
		}
		if (OwnKind > A_) {
			return 1;
		}
		double A_2;
		if (OwnKind == 0) {
			double A_3 = A_0.CategoryValue;
			if (CategoryValue < A_3) {
				return -1;
			}
			if (CategoryValue > A_3) {
				return 1;
			}
			double A_4 = A_0.OrderValue;
			if (OrderValue < A_4) {
				return -1;
			}
			if (OrderValue > A_4) {
				return 1;
			}
		}
		A_2 = A_0.Value;
		if (Value < A_2) {
			return -1;
		}
		if (Value > A_2) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Magnitude is compared in reverse so larger magnitudes come first, e.g. magnitudes 5 and 3
	/// give -1 for the 5 point; equal magnitudes fall back to ascending Value.
	/// </summary>
	internal int CompareSecondary(DataPoint A_0) {
		double A_ = A_0.Magnitude;
		if (Magnitude > A_) {
			return -1;
		}
		if (Magnitude < A_) {
			return 1;
		}
		double A_2 = A_0.Value;
		if (Value < A_2) {
			return -1;
		}
		if (Value > A_2) {
			return 1;
		}
		return 0;
	}

	internal class DataPointCollection {
		private readonly ListWrapper<DataPoint> items;

		internal DataPointCollection() {
			items = new ListWrapper<DataPoint>();
		}

		internal DataPoint this[int A_0] {
			get {
				return items[A_0];
			}
		}

		internal int Count {
			get {
				return items.Count;
			}
		}

		internal DataPoint Add() {
			DataPoint A = new DataPoint();
			items.Add(A);
			return A;
		}

		/// <summary>
		/// Past the end, a new point is appended at the end of the list, so with Count 3,
		/// GetOrAdd(3) returns the new fourth point.
		/// </summary>
		internal DataPoint GetOrAdd(int A_0) {
			DataPoint point = GetAt(A_0);
			return point == null ? Add() : point;
		}

		internal DataPoint GetAt(int A_0) {
			return (A_0 < Count) ? items[A_0] : null;
		}

		internal void RemoveAt(int A_0) {
			items.RemoveAt(A_0);
		}

		/// <summary>
		/// Any other mode leaves the order unchanged.
		/// </summary>
		internal void Sort(DataPoint.SortMode A_0) {
			switch (A_0) {
			case DataPoint.SortMode.Primary:
				items.Sort((IComparer<DataPoint>)new PrimaryComparer());
				break;
			case DataPoint.SortMode.Secondary:
				items.Sort((IComparer<DataPoint>)new SecondaryComparer());
				break;
			}
		}

		private class PrimaryComparer : IComparer<DataPoint> {
			int IComparer<DataPoint>.Compare(DataPoint A_0, DataPoint A_1) {
				return A_0.ComparePrimary(A_1);
			}
		}

		private class SecondaryComparer : IComparer<DataPoint> {
			int IComparer<DataPoint>.Compare(DataPoint A_0, DataPoint A_1) {
				return A_0.CompareSecondary(A_1);
			}
		}
	}

	internal enum SortMode {
		Primary,
		Secondary
	}
}

internal class AxisGroupSettings
{
    private AxisGroupKind kind;

    private AxisType axisType;

    private int offset;

    private int lowerIndex;

    private int upperIndex;

    internal AxisGroupSettings()
    {
        Reset();
    }

    internal bool IsSet
    {
        get
        {
            return kind != default(AxisGroupKind);
        }
    }

    internal AxisGroupKind Kind
    {
        get
        {
            return kind;
        }
    }

    internal void Reset()
    {
        kind = AxisGroupKind.None;
        axisType = AxisType.Category;
        offset = (lowerIndex = (upperIndex = 0));
    }

    /// <summary>
    /// Clearing first keeps the type and indices of an earlier group from carrying over.
    /// </summary>
    internal void Reset(AxisGroupKind A_0)
    {
        Reset();
        kind = A_0;
    }
}
