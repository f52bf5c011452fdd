/*
 * Presents the series of one chart group as a view over the chart-wide series collection.
 * EnsureLoaded builds the list lazily from the series whose group index matches the owner's index,
 * and Invalidate drops it so that the next access rebuilds it. The other members pass a call to
 * each series in that view, or to the first series for custom-split data; adding series through
 * this view is refused.
 */
using SpreadsheetGear.Charts;

internal partial class ChartGroup
{
	internal class SeriesCollection2 : ISeriesCollection
	{
		private ChartGroup owner;

		/// <summary>
		/// Null until first access and again after Invalidate; every read goes through GetList,
		/// which reloads the list.
		/// </summary>
		private FastList<ChartSeries2> items;

		public ISeries this[int index]
		{
			get
			{
				return GetList().GetItem(index);
			}
		}

		public int Count => GetList().GetCount();

		public ISeries Add()
		{
			// Refused: series are added through the chart's main series collection.
			ChartHelper.ThrowInvalidOperation("This operation is only valid on the main chart series collection.");
			return null;
		}

		internal ChartImpl GetModel()
		{
			return owner.GetModel();
		}

		internal FastList<ChartSeries2> GetList()
		{
			EnsureLoaded();
			return items;
		}

		/// <summary>
		/// Precondition: the group has at least one series.
		/// </summary>
		internal ChartSeries2 GetFirst()
		{
			return GetList().GetItem(0);
		}

		internal bool HasAny()
		{
			return Count > 0;
		}

		internal bool HasOne()
		{
			return Count == 1;
		}

		internal bool HasMany()
		{
			return Count > 1;
		}

		internal bool IsEmpty()
		{
			return Count == 0;
		}

		internal void ApplyFormat(DataSeriesFormat format)
		{
			FastList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.GetItem(i).FinishLoading(format);
			}
		}

		internal void RefreshAll()
		{
			FastList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.GetItem(i).EvaluateReferences();
			}
		}

		internal void Dispose()
		{
			Invalidate();
			owner = null;
			items = null;
		}

		internal void SetChartGroupIndex(int groupIndex)
		{
			FastList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.GetItem(i).SetGroupIndex(groupIndex);
			}
		}

		internal void ApplyChartType(ChartType chartType, int axisGroup)
		{
			FastList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.GetItem(i).OnChartTypeChanged(chartType, axisGroup);
			}
		}

		internal void SetBarShape(BarShape shape)
		{
			FastList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.GetItem(i).ApplyBarShape(shape);
			}
		}

		internal void Invalidate()
		{
			if (items != null)
			{
				items.RemoveAll();
				items = null;
			}
		}

		/// <summary>
		/// Filters the chart-wide list by group index. The result depends on owner.Index, so it
		/// must be invalidated whenever indexes are reassigned or a series changes group.
		/// </summary>
		internal void EnsureLoaded()
		{
			if (items != null)
			{
				return;
			}
			ChartImpl model = GetModel();
			int num = owner.Index;
			items = new FastList<ChartSeries2>();
			FastList<ChartSeries2> all = model.GetSeriesCollection().GetItems();
			int num2 = all.GetCount();
			for (int i = 0; i < num2; i++)
			{
				ChartSeries2 series = all.GetItem(i);
				if (series.GetGroupIndex() == num)
				{
					items.Add(series);
				}
			}
		}

		/// <summary>
		/// Custom split data lives on the first series' points; with no series, nothing is read.
		/// </summary>
		internal void ReadCustomSplit(StyleElementReader reader)
		{
			if (HasAny())
			{
				GetFirst().GetPoints().ReadCustomSplit(reader);
			}
		}

		internal void WriteCustomSplit(XmlPartWriter writer)
		{
			if (HasAny())
			{
				GetFirst().GetPoints().WriteCustomSplit(writer);
			}
		}

		/// <summary>
		/// Writes each series in list order, passing the group and series kind so that each series
		/// can shape its element.
		/// </summary>
		internal void WriteXml(XmlPartWriter writer, ChartGroup group, SeriesXmlKind seriesKind)
		{
			FastList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.GetItem(i).WriteXml(writer, group, seriesKind);
			}
		}

		internal void ReadCustomSplitBiff(BiffRecordStream stream)
		{
			if (HasAny())
			{
				GetFirst().GetPoints().ReadSplitRecord(stream);
			}
		}

		internal void WriteCustomSplitBiff(BiffRecordStream stream)
		{
			if (HasAny())
			{
				GetFirst().GetPoints().WriteSplitRecord(stream);
			}
		}

		internal SeriesCollection2(ChartGroup owner)
		{
			this.owner = owner;
		}
	}
}
