/*
 * Keeps a chart's ordered list of chart groups consistent with its series and axes. Groups are
 * created on demand by GetOrCreate and Add, and each one takes its list position as its index;
 * series refer to their group by that index. SetSeriesChartType moves a series into a matching
 * group, creating one if needed. Reorder then drops empty groups, repairs axis-group assignments,
 * sorts with ChartGroup.CompareTo, and renumbers the groups and their series so that the indexes
 * stay aligned. The remaining methods pass a call to every group, or count and find groups by axis
 * group.
 */
using System.Collections.Generic;
using SpreadsheetGear.Charts;

internal partial class ChartGroup
{
	internal class ChartGroupCollection : IChartGroups, IComparer<ChartGroup>
	{
		private ChartImpl model;

		/// <summary>
		/// After Reorder, a group's position in this list equals its index, and series find their
		/// group through that index.
		/// </summary>
		private FastList<ChartGroup> items;

		public IChartGroup this[int index]
		{
			get
			{
				return items.GetItem(index);
			}
		}

		public int Count => items.GetCount();

		internal ChartImpl GetModel()
		{
			return model;
		}

		/// <summary>
		/// Precondition: the list is not empty.
		/// </summary>
		internal ChartGroup GetFirst()
		{
			return items.GetItem(0);
		}

		internal FastList<ChartGroup> GetList()
		{
			return items;
		}

		internal bool IsExtended()
		{
			return false;
		}

		/// <summary>
		/// Appends one group at position Count through GetOrCreate, which initializes it with that
		/// index.
		/// </summary>
		internal ChartGroup Add()
		{
			return GetOrCreate(Count);
		}

		/// <summary>
		/// Disposes each group with the worksheet context, then drops the list and model
		/// references; the collection cannot be used afterwards.
		/// </summary>
		internal void Dispose(Worksheet context)
		{
			DisposeGroups(context);
			items = null;
			model = null;
		}

		internal void UpdateReferences(FormulaCore.FormulaAdjuster update)
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				items.GetItem(i).UpdateReferences(update);
			}
		}

		internal void RefreshLabels()
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				items.GetItem(i).RefreshLabels();
			}
		}

		internal void InvalidateLabels()
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				items.GetItem(i).InvalidateLabels();
			}
		}

		/// <summary>
		/// Counts groups rather than series on the given axis group (0 primary, 1 secondary, as
		/// SetSeriesChartType uses them).
		/// </summary>
		internal int CountInAxisGroup(int axisGroup)
		{
			int num = 0;
			int num2 = items.GetCount();
			for (int i = 0; i < num2; i++)
			{
				if (items.GetItem(i).axisGroup == axisGroup)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// Returns the first group in list order on that axis group, or null if there is none.
		/// </summary>
		internal ChartGroup FindInAxisGroup(int axisGroup)
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				ChartGroup group = items.GetItem(i);
				if (group.axisGroup == axisGroup)
				{
					return group;
				}
			}
			return null;
		}

		/// <summary>
		/// Sums the series counts of all groups on the axis group. SetSeriesChartType uses it to
		/// require more than one series on primary before it lets a series move to secondary.
		/// </summary>
		internal int CountSeriesInAxisGroup(int axisGroup)
		{
			int num = 0;
			int num2 = items.GetCount();
			for (int i = 0; i < num2; i++)
			{
				ChartGroup group = items.GetItem(i);
				if (group.axisGroup == axisGroup)
				{
					num += group.GetSeries().Count;
				}
			}
			return num;
		}

		/// <summary>
		/// Replaces the contents with one fresh group per source group, owned by this collection.
		/// ChartGroup.CopyFrom also copies the source index, so order and indexes match the source.
		/// </summary>
		internal void CopyFrom(ChartGroupCollection source, FormulaCore.CopyContext context)
		{
			items.RemoveAll();
			FastList<ChartGroup> sourceItems = source.items;
			int num = sourceItems.GetCount();
			items.EnsureCapacity(num);
			for (int i = 0; i < num; i++)
			{
				ChartGroup sourceGroup = sourceItems.GetItem(i);
				ChartGroup copy = new ChartGroup(this);
				copy.CopyFrom(sourceGroup, context);
				items.Add(copy);
			}
		}

		internal void Invalidate(InvalidateScope invalidate)
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				items.GetItem(i).Invalidate(invalidate);
			}
		}

		/// <summary>
		/// Disposes every group and empties the list, but unlike Dispose it keeps the collection
		/// usable.
		/// </summary>
		internal void Clear()
		{
			DisposeGroups(model.GetSheet());
		}

		/// <summary>
		/// Grows the list until index is valid, initializing each new group with its position. For
		/// example, with 1 group, GetOrCreate(2) creates groups 1 and 2 and returns group 2; an
		/// existing group is returned unchanged.
		/// </summary>
		internal ChartGroup GetOrCreate(int index)
		{
			while (Count < index + 1)
			{
				ChartGroup group = new ChartGroup(this);
				group.Initialize(Count);
				items.Add(group);
			}
			return items.GetItem(index);
		}

		/// <summary>
		/// Puts the series into a group that fits chartType on an axis group. It first checks
		/// whether the new family shares axes with the groups already on primary and on secondary,
		/// and invalid requests throw with the message chosen below.
		/// </summary>
		internal ChartGroup SetSeriesChartType(ChartSeries2 series, ChartType chartType, int axisGroup, bool changeType)
		{
			ChartGroupType plotKind = ChartHelper.GetPlotKind(chartType);
			ChartTypeInternal family = ChartHelper.GetAxisLayout(chartType);
			string message;
			bool valid = false;
			bool primaryOk;
			bool secondaryOk;
			GetAxisCompatibility(family, out primaryOk, out secondaryOk);
			if (changeType)
			{
				// When the type changes, at least one axis group must be compatible and every
				// group must have a 2D layout. A requested axis group that is incompatible is
				// swapped for the other one.
				valid = (primaryOk | secondaryOk) && AllSupportSecondaryAxis();
				message = "This operation is not valid on the current chart type.";
				if (valid)
				{
					switch (axisGroup)
					{
					case 0:
						if (!primaryOk)
						{
							axisGroup = 1;
						}
						break;
					case 1:
						if (!secondaryOk)
						{
							axisGroup = 0;
						}
						break;
					}
				}
			}
			else
			{
				message = "Unable to share axis with this series type.";
				// Without a type change, the request is only checked: primary must be compatible,
				// and secondary also needs more than one series to stay on primary.
				switch (axisGroup)
				{
				case 0:
					valid = primaryOk;
					break;
				case 1:
					if (secondaryOk)
					{
						valid = CountSeriesInAxisGroup(0) > 1;
						if (!valid)
						{
							message = "At least one series must remain on primary axis.";
						}
					}
					break;
				}
			}
			if (!valid)
			{
				ChartHelper.ThrowInvalidOperation(message);
			}
			// An existing group with the same family, plot kind and axis group is reused; a new
			// group always receives the full chart type.
			ChartGroup group = Find(family, plotKind, axisGroup);
			bool applyType;
			if (group == null)
			{
				applyType = true;
				group = Add();
			}
			else
			{
				applyType = changeType;
			}
			ChartGroup current = series.GetChartGroup();
			// Moving the series changes which groups list it, so the cached series list of every
			// group is dropped.
			if (group != current)
			{
				series.SetGroupIndex(group.Index);
				Invalidate(InvalidateScope.Series);
			}
			if (applyType)
			{
				group.SetChartType(chartType, axisGroup);
			}
			else
			{
				group.SetAxisGroup(axisGroup);
			}
			// Reorder removes the old group if this left it empty and renumbers all groups, so the
			// returned group's index may change.
			Reorder(true);
			return group;
		}

		internal void Normalize()
		{
			RemoveEmpty();
			FixAxisGroups();
		}

		/// <summary>
		/// Walks from the end so that a removal does not shift items not yet visited. A group is
		/// removed only while more than one remains, so the chart keeps at least one group;
		/// EnsureLoaded makes emptiness reflect the current series assignment.
		/// </summary>
		internal void RemoveEmpty()
		{
			int num = items.GetCount();
			int num2 = num;
			while (num2-- > 0)
			{
				ChartGroup group = items.GetItem(num2);
				SeriesCollection2 series = group.GetSeries();
				series.EnsureLoaded();
				if (series.IsEmpty() && num > 1)
				{
					Remove(group);
					num = items.GetCount();
				}
			}
		}

		/// <summary>
		/// If no group is on the primary axis group, the first group is moved there. If nothing
		/// then remains on secondary, the axes are cut to one set; for example, a single group on
		/// axis group 1 is moved to 0 and the secondary axes are dropped.
		/// </summary>
		internal void FixAxisGroups()
		{
			bool flag = false;
			bool flag2 = false;
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				switch (items.GetItem(i).GetAxisGroup())
				{
				default:
					continue;
				case 0:
					flag = true;
					continue;
				case 1:
					break;
				}
				flag2 = true;
			}
			if (!flag)
			{
				items.GetItem(0).SetAxisGroup(0);
				flag2 = num > 1;
			}
			if (!flag2)
			{
				model.GetAxes().SetCount(1);
			}
		}

		/// <summary>
		/// After the optional sort, each group and its series are renumbered to the group's list
		/// position, so series group indexes stay in step. The model is then marked changed for
		/// chart type and series.
		/// </summary>
		internal void Reorder(bool sort)
		{
			RemoveEmpty();
			FixAxisGroups();
			if (sort)
			{
				items.Sort((IComparer<ChartGroup>)this);
			}
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				ChartGroup group = items.GetItem(i);
				group.index = i;
				group.GetSeries().SetChartGroupIndex(i);
			}
			GetModel().MarkChanged(ModifyTypeInternal.ChartType | ModifyTypeInternal.Series);
		}

		/// <summary>
		/// Adds groups up to count, or removes the group at position count repeatedly, disposing
		/// each one, until only count remain.
		/// </summary>
		internal void SetCount(int count)
		{
			while (Count < count)
			{
				Add();
			}
			while (count < Count)
			{
				Remove(items.GetItem(count));
			}
		}

		internal void WriteXml(XmlPartWriter writer)
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				items.GetItem(i).WriteXml(writer);
			}
		}

		/// <summary>
		/// Writes only the groups on the given axis group, in list order.
		/// </summary>
		internal void WriteBiff(BiffRecordStream stream, int axisGroup)
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				ChartGroup group = items.GetItem(i);
				if (group.axisGroup == axisGroup)
				{
					group.WriteBiff(stream);
				}
			}
		}

		/// <summary>
		/// Disposes the group before taking it out of the list.
		/// </summary>
		private void Remove(ChartGroup group)
		{
			group.Dispose(model.GetSheet());
			items.Remove(group);
		}

		private void DisposeGroups(Worksheet context)
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				items.GetItem(i).Dispose(context);
			}
			items.RemoveAll();
		}

		private ChartGroup Find(ChartTypeInternal family, ChartGroupType plotKind, int axisGroup)
		{
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				ChartGroup group = items.GetItem(i);
				if (group.GetAxisGroup() == axisGroup && group.GetPlotKind() == plotKind && group.GetChartFamily() == family)
				{
					return group;
				}
			}
			return null;
		}

		/// <summary>
		/// Both results start true. Each group on primary or secondary sets the matching result
		/// from whether its family shares axes with the new family.
		/// </summary>
		private void GetAxisCompatibility(ChartTypeInternal family, out bool primaryOk, out bool secondaryOk)
		{
			primaryOk = (secondaryOk = true);
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				ChartGroup group = items.GetItem(i);
				switch (group.GetAxisGroup())
				{
				case 0:
					primaryOk = ChartHelper.HaveSameAxes(group.GetChartFamily(), family);
					break;
				case 1:
					secondaryOk = ChartHelper.HaveSameAxes(group.GetChartFamily(), family);
					break;
				}
			}
		}

		/// <summary>
		/// True when every group has a 2D layout; an empty list also gives true.
		/// </summary>
		private bool AllSupportSecondaryAxis()
		{
			bool flag = true;
			int num = items.GetCount();
			for (int i = 0; i < num; i++)
			{
				if (!ChartHelper.Is2DLayout(items.GetItem(i).GetChartFamily()))
				{
					flag = false;
					break;
				}
			}
			return flag;
		}

		/// <summary>
		/// Lets Sort take the collection itself as comparer, deferring to ChartGroup.CompareTo.
		/// </summary>
		int IComparer<ChartGroup>.Compare(ChartGroup x, ChartGroup y)
		{
			return x.CompareTo(y);
		}

		internal ChartGroupCollection(ChartImpl model)
		{
			this.model = model;
			items = new FastList<ChartGroup>();
		}
	}
}
