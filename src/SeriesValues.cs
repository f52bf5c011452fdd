/*
 * Keeps an ordered list of value holders, each pairing a lazily created rp.ᤏ array with a sg_嶙
 * range and a kd sheet, and treats their values as one flat sequence. A flat index runs through
 * the items in list order, so GetValue, GetNumber and GetCell subtract each item's count until the
 * index falls inside one item. ComputeStatistics or FillSequence fills the cached minimum,
 * maximum, sums, smallest step and ascending flag, which the getters and CopyFrom only read. Those
 * cached values stay as they were last computed until one of the two methods runs again.
 */
using SpreadsheetGear;
using System;
using System.Collections.Generic;

internal class SeriesValues
{
    /// <summary>
    /// Treats the items' value arrays as one sequence in list order and caches statistics over
    /// them; inColumns starts true and decides which dimension of an array GetMaxDepth and
    /// GetValue(depth, index) use.
    /// </summary>
    internal class Collection
    {
        private readonly List<SeriesValues> items;

        /// <summary>
        /// Read only by GetCell, for an item that has no sheet.
        /// </summary>
        private readonly sg_ⅷ owner;

        private bool inColumns;

        private int pointCount;

        private double minimum;

        private double maximum;

        private double sum;

        private double maxAbs;

        private double absSum;

        /// <summary>
        /// The smallest absolute difference between consecutive included values; it is 0 when fewer
        /// than two values were included.
        /// </summary>
        private double minDelta;

        private bool ascending;

        internal Collection(sg_ⅷ owner)
        {
            this.owner = owner;
            items = new List<SeriesValues>();
            inColumns = true;
        }

        /// <summary>
        /// Builds a sg_솖 flag set by ORing in one flag per value: kind 親 adds 親, kind 詝 adds 詝,
        /// kind 裷 adds nothing, an error adds 親 unless it is ValueError.NA, and any other kind adds
        /// 親.
        /// </summary>
        internal sg_솖 GetValueKinds()
        {
            sg_솖 result = sg_솖.裷;
            for (int i = 0; i < items.Count; i++)
            {
                rp.ᤏ array = items[i].GetValues();
                int count = array.謐();
                for (int j = 0; j < count; j++)
                {
                    rp.ᵅ value = array.裷(j);
                    switch (value.ꖢ())
                    {
                        case rp.ᧂ.裷:
                            break;
                        case rp.ᧂ.親:
                            result |= sg_솖.親;
                            break;
                        case rp.ᧂ.詝:
                            result |= sg_솖.詝;
                            break;
                        case rp.ᧂ.诃:
                            if (value.鴾() != ValueError.NA)
                            {
                                result |= sg_솖.親;
                            }
                            break;
                        default:
                            result |= sg_솖.親;
                            break;
                    }
                    // Once the flags reach sg_솖.謐, the remaining values are not scanned.
                    if (result == sg_솖.謐)
                    {
                        return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True for an empty list; it becomes false after CopyFrom or ClearSheet until SetSource
        /// gives every item a sheet.
        /// </summary>
        internal bool HasAllSheets()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].sheet == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// False when there are no items; otherwise it tests only the first item's 诃() count.
        /// </summary>
        internal bool IsFirstMultiple()
        {
            return items.Count > 0 && items[0].GetValues().诃() > 1;
        }

        internal bool HasTwoDimensional()
        {
            for (int i = 0; i < items.Count; i++)
            {
                rp.ᤏ array = items[i].GetValues();
                if (array.诃() > 1 && array.親() > 1)
                {
                    return true;
                }
            }
            return false;
        }

        internal bool IsSingle()
        {
            return GetItemCount() == 1;
        }

        internal bool IsAscending()
        {
            return ascending;
        }

        /// <summary>
        /// Only arrays with both 诃() and 親() above 1 count; inColumns selects 親(), otherwise 诃() is
        /// used, and the result is never below 1. Example: arrays of 5x3 and 4x2 with inColumns
        /// true give 3.
        /// </summary>
        internal int GetMaxDepth()
        {
            int depth = 1;
            for (int i = 0; i < items.Count; i++)
            {
                rp.ᤏ array = items[i].GetValues();
                int first = array.诃();
                int second = array.親();
                if (first > 1 && second > 1)
                {
                    if (inColumns)
                    {
                        depth = Math.Max(depth, second);
                    }
                    else
                    {
                        depth = Math.Max(depth, first);
                    }
                }
            }
            return depth;
        }

        internal void SetInColumns(bool value)
        {
            inColumns = value;
        }

        internal int GetItemCount()
        {
            return items.Count;
        }

        /// <summary>
        /// Grows by appending new SeriesValues or shrinks by removing from the end, so the items
        /// before value keep their contents; an equal count changes nothing.
        /// </summary>
        internal void SetItemCount(int value)
        {
            int count = items.Count;
            if (count < value)
            {
                while (items.Count < value)
                {
                    items.Add(new SeriesValues());
                }
            }
            else if (count > value)
            {
                items.RemoveRange(value, count - value);
            }
        }

        internal double GetMinimum()
        {
            return minimum;
        }

        internal double GetMinDelta()
        {
            return minDelta;
        }

        internal double GetMaximum()
        {
            return maximum;
        }

        internal double GetMaxAbs()
        {
            return maxAbs;
        }

        internal double GetAbsSum()
        {
            return absSum;
        }

        internal int GetPointCount()
        {
            return pointCount;
        }

        /// <summary>
        /// Stored as given and not checked against the items; Resize sets it and FillSequence reads
        /// it.
        /// </summary>
        internal void SetPointCount(int value)
        {
            pointCount = value;
        }

        /// <summary>
        /// Returns the live list, so changes made through it bypass SetItemCount.
        /// </summary>
        internal List<SeriesValues> GetItems()
        {
            return items;
        }

        /// <summary>
        /// Resizes to other's item count and copies each item, then copies the orientation flag and
        /// every cached statistic; the copied items have no sheet because SeriesValues.CopyFrom
        /// clears it.
        /// </summary>
        internal void CopyFrom(SeriesValues.Collection other)
        {
            int count = other.GetItemCount();
            SetItemCount(count);
            for (int i = 0; i < count; i++)
            {
                items[i].CopyFrom(other.items[i]);
            }
            inColumns = other.inColumns;
            minimum = other.minimum;
            minDelta = other.minDelta;
            maximum = other.maximum;
            maxAbs = other.maxAbs;
            ascending = other.ascending;
            sum = other.sum;
            absSum = other.absSum;
            pointCount = other.pointCount;
        }

        /// <summary>
        /// index is a flat position across all items, and each item's 謐() count is subtracted until
        /// the index falls inside one item. An index at or past the total runs off the list, and
        /// the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        internal sg_㭖 GetCell(int index)
        {
            int itemIndex = 0;
            SeriesValues item;
            while (true)
            {
                item = items[itemIndex];
                int count = item.GetValues().謐();
                if (index < count)
                {
                    break;
                }
                index -= count;
                itemIndex++;
            }
            kd sheet = item.GetSheet();
            if (sheet != null)
            {
                sg_嶙 range = item.GetRange();
                int rowCount = range.鈎();
                int columnCount = range.豶();
                // skipHidden is set when range.贩() differs from the item's value count; counting
                // then passes over rows for which sheet.鋁(row) is true, or columns for which
                // sheet.鈎(column) is true.
                bool skipHidden = range.贩() != item.GetValues().謐();
                int row;
                int column;
                // With at least as many rows as columns, the index runs across each row first;
                // otherwise it runs down each column first.
                if (rowCount >= columnCount)
                {
                    if (skipHidden)
                    {
                        row = range.邨();
                        while (true)
                        {
                            if (!sheet.鋁(row))
                            {
                                if (index < columnCount)
                                {
                                    column = range.謐() + index;
                                    break;
                                }
                                index -= columnCount;
                            }
                            row++;
                        }
                    }
                    else
                    {
                        // Example: columnCount 3 and index 7 give row 2 and column 1, and both are
                        // then offset by range.邨() and range.謐().
                        row = index / columnCount;
                        column = index - row * columnCount + range.謐();
                        row += range.邨();
                    }
                }
                else if (skipHidden)
                {
                    column = range.謐();
                    while (true)
                    {
                        if (!sheet.鈎(column))
                        {
                            if (index < rowCount)
                            {
                                row = range.邨() + index;
                                break;
                            }
                            index -= rowCount;
                        }
                        column++;
                    }
                }
                else
                {
                    // Column-major counterpart: rowCount 4 and index 9 give column 2 and row 1
                    // before the range offsets are added.
                    column = index / rowCount;
                    row = index - column * rowCount + range.邨();
                    column += range.謐();
                }
                return sheet.鈎(row, column);
            }
            // An item without a sheet falls back to owner.麤().親(0).
            return owner.麤().親(0);
        }

        /// <summary>
        /// Returns the value at a flat index across the items, or null when the index is at or past
        /// the total count.
        /// </summary>
        internal rp.ᵅ GetValue(int index)
        {
            int offset = 0;
            for (int i = 0; i < items.Count; i++)
            {
                rp.ᤏ array = items[i].GetValues();
                int count = array.謐();
                if (index < offset + count)
                {
                    return array.裷(index - offset);
                }
                offset += count;
            }
            return null;
        }

        /// <summary>
        /// The position counts from the far end of the chosen dimension. With 親() equal to 3 and
        /// inColumns true, depth 0 reads position 2, depth 2 reads position 0, and depth 3 gives
        /// null. index runs over 诃() when inColumns is true and over 親() otherwise.
        /// </summary>
        internal rp.ᵅ GetValue(int depth, int index)
        {
            int offset = 0;
            for (int i = 0; i < items.Count; i++)
            {
                rp.ᤏ array = items[i].GetValues();
                if (inColumns)
                {
                    int count = array.诃();
                    if (index < offset + count)
                    {
                        int position = array.親() - depth - 1;
                        if (position < 0)
                        {
                            return null;
                        }
                        return array.親(index - offset, position);
                    }
                    offset += count;
                }
                else
                {
                    int count = array.親();
                    if (index < offset + count)
                    {
                        int position = array.诃() - depth - 1;
                        if (position < 0)
                        {
                            return null;
                        }
                        return array.親(position, index - offset);
                    }
                    offset += count;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts the value at a flat index to a double and reports its kind through kind. Kind 親
        /// gives dfd, a boolean gives 1 or 0, ValueError.Num gives kind 詝 with dfd, and
        /// ValueError.NA gives kind 謐 with 0. A missing value or kind 裷 gives kind 親 with 0, and
        /// any other case leaves kind 裷 and returns 0.
        /// </summary>
        internal double GetNumber(int index, out sg_츬 kind)
        {
            rp.ᵅ value = GetValue(index);
            double result = 0;
            kind = sg_츬.裷;
            if (value != null)
            {
                rp.ᧂ valueKind = value.ꖢ();
                switch (valueKind)
                {
                    case rp.ᧂ.裷:
                        kind = sg_츬.親;
                        break;
                    case rp.ᧂ.親:
                        result = value.dfd;
                        break;
                    case rp.ᧂ.謐:
                        {
                            bool boolean = value.dfc;
                            if (boolean)
                            {
                                result = 1.0;
                            }
                            else
                            {
                                result = 0;
                            }
                            break;
                        }
                    case rp.ᧂ.诃:
                        switch (value.鴾())
                        {
                            case ValueError.Num:
                                kind = sg_츬.詝;
                                result = value.dfd;
                                break;
                            case ValueError.NA:
                                kind = sg_츬.謐;
                                break;
                        }
                        break;
                }
            }
            else
            {
                kind = sg_츬.親;
            }
            return result;
        }

        /// <summary>
        /// Scans every value in list order and recomputes all cached statistics. When recalculate
        /// is true, ꂽ is first called on each value with context, so this must run before the
        /// getters are read.
        /// </summary>
        internal void ComputeStatistics(ref sg_㟗.ze context, sg_쭠 options, bool recalculate)
        {
            double min = 0.0;
            double max = 0.0;
            double total = 0;
            double largestAbs = 0.0;
            double totalAbs = 0.0;
            double smallestDelta = double.MaxValue;
            double previous = 0.0;
            bool isAscending = true;
            bool hasValue = false;
            // With sg_쭠.親 set, values for which ꀊ() is false count as 0 instead of being skipped.
            bool includeNonNumeric = (options & sg_쭠.親) != 0;
            bool positiveOnly = (options & sg_쭠.詝) != 0;
            for (int i = 0; i < items.Count; i++)
            {
                rp.ᤏ array = items[i].GetValues();
                int count = array.謐();
                for (int j = 0; j < count; j++)
                {
                    rp.ᵅ value = array.裷(j);
                    if (recalculate)
                    {
                        value.ꂽ(ref context);
                    }
                    bool include;
                    double number;
                    if (value.ꀊ())
                    {
                        number = value.dfd;
                        include = true;
                    }
                    else
                    {
                        number = 0.0;
                        include = includeNonNumeric;
                    }
                    // With sg_쭠.詝 set, zero and negative numbers are excluded, and a value for
                    // which 齗() is false is changed through 謐(ValueError.Num), so this pass can
                    // modify the data.
                    if (positiveOnly && number <= 0.0)
                    {
                        if (!value.齗())
                        {
                            value.謐(ValueError.Num);
                        }
                        include = false;
                    }
                    if (include)
                    {
                        double abs = Math.Abs(number);
                        if (abs > largestAbs)
                        {
                            largestAbs = abs;
                        }
                        totalAbs += abs;
                        total += number;
                        // Deltas and the ascending flag compare each included value with the
                        // previous included one. Example: 3, 1, 4 give minimum 1, maximum 4, sum
                        // 8, smallest step 2 and ascending false.
                        if (hasValue)
                        {
                            if (number < min)
                            {
                                min = number;
                            }
                            else if (number > max)
                            {
                                max = number;
                            }
                            double delta = Math.Abs(number - previous);
                            if (delta < smallestDelta)
                            {
                                smallestDelta = delta;
                            }
                            if (number < previous)
                            {
                                isAscending = false;
                            }
                        }
                        else
                        {
                            // The first included value seeds both min and max; because min never
                            // exceeds max afterwards, the else-if above cannot miss a new extreme.
                            min = (max = number);
                            hasValue = true;
                        }
                        previous = number;
                    }
                }
            }
            // When nothing was included, every result stays 0 and ascending stays true.
            minimum = min;
            maximum = max;
            sum = total;
            maxAbs = largestAbs;
            absSum = totalAbs;
            minDelta = ((smallestDelta != double.MaxValue) ? smallestDelta : 0.0);
            ascending = isAscending;
        }

        /// <summary>
        /// Overwrites every value with 1, 2, 3 and so on when increment is true, or with 1
        /// throughout when false, and sets the statistics to match. Three values incrementing give
        /// minimum 1, maximum 3, sum 6 and step 1. A point count of 0 skips the writes and zeroes
        /// everything except ascending.
        /// </summary>
        internal void FillSequence(bool increment)
        {
            double min = 0.0;
            double max = 0.0;
            double total = 0.0;
            double delta = 0.0;
            if (GetPointCount() != 0)
            {
                double current = 1.0;
                min = current;
                delta = current;
                for (int i = 0; i < items.Count; i++)
                {
                    rp.ᤏ array = items[i].GetValues();
                    int count = array.謐();
                    for (int j = 0; j < count; j++)
                    {
                        total += current;
                        max = current;
                        array.裷(j).親(current);
                        if (increment)
                        {
                            current += 1.0;
                        }
                    }
                }
            }
            minimum = min;
            maxAbs = (maximum = max);
            absSum = (sum = total);
            minDelta = delta;
            ascending = true;
        }

        /// <summary>
        /// Example: 2 items of 3 by 4 give a point count of 24; each item's array receives the new
        /// rows and columns through 謐(rows, columns).
        /// </summary>
        internal void Resize(int itemCount, int rows, int columns)
        {
            SetItemCount(itemCount);
            for (int i = 0; i < items.Count; i++)
            {
                items[i].GetValues().謐(rows, columns);
            }
            SetPointCount(itemCount * rows * columns);
        }
    }

    private rp.ᤏ values;

    private sg_嶙 range;

    private kd sheet;

    /// <summary>
    /// Creates a rp.ᤏ(1, 1) on first use, so callers never get null.
    /// </summary>
    internal rp.ᤏ GetValues()
    {
        rp.ᤏ result;
        if (values != null)
        {
            result = values;
        }
        else
        {
            result = (values = new rp.ᤏ(1, 1));
        }
        return result;
    }

    internal sg_嶙 GetRange()
    {
        return range;
    }

    internal kd GetSheet()
    {
        return sheet;
    }

    internal void ClearSheet()
    {
        sheet = null;
    }

    /// <summary>
    /// values comes from new rp.ᤏ(other.values), range is assigned directly and sheet is cleared,
    /// so a copied item has no sheet until SetSource is called.
    /// </summary>
    internal void CopyFrom(SeriesValues other)
    {
        if (other.values != null)
        {
            values = new rp.ᤏ(other.values);
        }
        else
        {
            values = null;
        }
        range = other.range;
        sheet = null;
    }

    /// <summary>
    /// Records the sheet and passes the corner coordinates to range.豶.
    /// </summary>
    internal void SetSource(kd source, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        sheet = source;
        range.豶(firstRow, firstColumn, lastRow, lastColumn);
    }
}
