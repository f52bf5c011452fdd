using SpreadsheetGear.Charts;

internal partial class ChartGroup
{
	/// <summary>
	/// A lazy view of the model's series whose group index matches the owner; Invalidate drops it,
	/// and it is rebuilt on next access.
	/// </summary>
	internal class SeriesCollection2 : ISeriesCollection
	{
		private ChartGroup owner;

		private ItemList<ChartSeries2> items;

		public ISeries this[int index]
		{
			get
			{
				return GetList().Get(index);
			}
		}

		public int Count => GetList().GetCount();

		public ISeries Add()
		{
			// Series can only be added through the main chart series collection.
			ChartUtil.ThrowInvalidOperation("This operation is only valid on the main chart series collection.");
			return null;
		}

		internal 沥 GetModel()
		{
			return owner.GetModel();
		}

		internal ItemList<ChartSeries2> GetList()
		{
			EnsureLoaded();
			return items;
		}

		internal ChartSeries2 GetFirst()
		{
			// Throws or fails on an empty list; callers check HasAny first.
			return GetList().Get(0);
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
			ItemList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.Get(i).ApplyFormat(format);
			}
		}

		internal void RefreshAll()
		{
			ItemList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.Get(i).Refresh();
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
			ItemList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.Get(i).SetChartGroupIndex(groupIndex);
			}
		}

		internal void ApplyChartType(ChartType chartType, int axisGroup)
		{
			ItemList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.Get(i).ApplyChartType(chartType, axisGroup);
			}
		}

		internal void SetBarShape(BarShape shape)
		{
			ItemList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.Get(i).SetBarShape(shape);
			}
		}

		internal void Invalidate()
		{
			if (items != null)
			{
				items.Clear();
				items = null;
			}
		}

		internal void EnsureLoaded()
		{
			if (items != null)
			{
				return;
			}
			沥 model = GetModel();
			// Filters on the owner's current Index, so a reindex without Invalidate leaves stale
			// members.
			int num = owner.Index;
			items = new ItemList<ChartSeries2>();
			ItemList<ChartSeries2> all = model.GetSeriesCollection().GetList();
			int num2 = all.GetCount();
			for (int i = 0; i < num2; i++)
			{
				ChartSeries2 series = all.Get(i);
				if (series.GetChartGroupIndex() == num)
				{
					items.Add(series);
				}
			}
		}

		internal void ReadCustomSplit(StyleElementReader reader)
		{
			if (HasAny())
			{
				GetFirst().GetCustomSplit().Read(reader);
			}
		}

		internal void WriteCustomSplit(XmlChartWriter writer)
		{
			if (HasAny())
			{
				GetFirst().GetCustomSplit().Write(writer);
			}
		}

		internal void WriteXml(XmlChartWriter writer, ChartGroup group, SeriesXmlKind seriesKind)
		{
			ItemList<ChartSeries2> list = GetList();
			int num = list.GetCount();
			for (int i = 0; i < num; i++)
			{
				list.Get(i).WriteXml(writer, group, seriesKind);
			}
		}

		internal void ReadCustomSplitBiff(BiffRecordStream stream)
		{
			if (HasAny())
			{
				GetFirst().GetCustomSplit().ReadBiff(stream);
			}
		}

		internal void WriteCustomSplitBiff(BiffRecordStream stream)
		{
			if (HasAny())
			{
				GetFirst().GetCustomSplit().WriteBiff(stream);
			}
		}

		internal SeriesCollection2(ChartGroup owner)
		{
			this.owner = owner;
		}
	}
}
