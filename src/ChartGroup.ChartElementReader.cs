/*
 * Reads the children of one chart-group XML element into a ChartGroup. ChartGroup.ReadXml fills a
 * ChartElementReader's fields, then passes Handle as the callback that runs once for each child
 * element. Each recognised element name is checked against the parts mask, or the bubble and
 * of-pie flags, for the group's XML kind, and an element that kind does not allow is reported as
 * corrupt. Series elements create a new series in the chart-wide collection under this group's
 * index and register it with the converter's adapter. DataLabelsReader plays the same role for the
 * children of a dLbls element.
 */
using SpreadsheetGear.Charts;

internal partial class ChartGroup
{
	private sealed class ChartElementReader
	{
		/// <summary>
		/// Reader positioned on the current child element; Handle reads from it each time
		/// ReadChildren calls back.
		/// </summary>
		public StyleElementReader node;

		/// <summary>
		/// Mask of elements allowed for the group's XML kind, taken from GetXmlParts; every gated
		/// element is tested against it through Allowed.
		/// </summary>
		public ChartXmlParts parts;

		public ChartGroup group;

		public ChartImpl model;

		/// <summary>
		/// Converter-side adapter for this group; new series, bar shape, label properties and axis
		/// ids are passed to it as they are read.
		/// </summary>
		public ChartConverter.SeriesAdapter adapter;

		/// <summary>
		/// Series layout for this XML kind, forwarded unchanged to each series' ReadXml.
		/// </summary>
		public SeriesXmlKind seriesKind;

		/// <summary>
		/// Set from the BubbleProps bit of parts; it gates bubble3D, bubbleScale, showNegBubbles
		/// and sizeRepresents, which share that one bit.
		/// </summary>
		public bool hasBubbleProps;

		/// <summary>
		/// Set from the OfPie bit of parts; it gates the five of-pie elements, all of which are
		/// stored in the group's split settings.
		/// </summary>
		public bool hasOfPie;

		/// <summary>
		/// Dispatches on the current element's local name. Each branch consumes only that element,
		/// and ReadChildren calls Handle again for the next sibling.
		/// </summary>
		internal void Handle()
		{
			switch (node.LocalName())
			{
			case "barDir":
				if (Allowed(ChartXmlParts.BarDirection))
				{
					ReadBarDirection();
				}
				break;
			case "grouping":
				// Both grouping masks accept the same element name; ReadGrouping then checks which
				// one applies, to choose the default and to decide whether "clustered" is legal.
				if (Allowed(ChartXmlParts.Grouping | ChartXmlParts.BarGrouping))
				{
					ReadGrouping();
				}
				break;
			case "radarStyle":
				if (Allowed(ChartXmlParts.RadarStyle))
				{
					ReadRadarStyle();
				}
				break;
			case "scatterStyle":
				if (Allowed(ChartXmlParts.ScatterStyle))
				{
					ReadScatterStyle();
				}
				break;
			case "wireframe":
				if (Allowed(ChartXmlParts.Wireframe))
				{
					// The XML stores wireframe and the model stores the opposite, so wireframe
					// true means not filled.
					group.filled = !node.ReadBool();
				}
				break;
			case "varyColors":
				if (Allowed(ChartXmlParts.VaryColors))
				{
					group.varyByCategories = node.ReadBool();
				}
				break;
			case "ser":
			{
				// The series is created in the chart-wide collection under this group's index, so
				// the group's lazily built series list picks it up when it is next loaded.
				ChartSeries2 series = model.GetSeriesCollection().CreateSeries(group.Index);
				ChartConverter.SeriesAdapter.DataPointAdapter pointAdapter = adapter.AddPoint(series);
				series.ReadXml(node, pointAdapter, group, seriesKind);
				break;
			}
			case "dLbls":
				if (Allowed(ChartXmlParts.DataLabels))
				{
					group.ReadDataLabels(node, adapter);
				}
				break;
			case "dropLines":
				if (Allowed(ChartXmlParts.DropLines))
				{
					group.EnsureDropLines(true).Read(node);
				}
				break;
			case "hiLowLines":
				if (Allowed(ChartXmlParts.HiLowLines))
				{
					group.EnsureHiLoLines(true).Read(node);
				}
				break;
			case "serLines":
				if (Allowed(ChartXmlParts.SeriesLines))
				{
					group.EnsureSeriesLines(true).Read(node);
				}
				break;
			case "upDownBars":
				if (Allowed(ChartXmlParts.UpDownBars))
				{
					group.EnsureUpDownBars(true).Read(node);
				}
				break;
			case "bandFmts":
				if (Allowed(ChartXmlParts.BandFormats))
				{
					// Band formats are flagged as unsupported and their content is discarded.
					node.MarkUnsupported();
					node.SkipElement();
				}
				break;
			case "gapWidth":
				if (Allowed(ChartXmlParts.GapWidth))
				{
					group.ReadGapWidth(node);
				}
				break;
			case "gapDepth":
				if (Allowed(ChartXmlParts.GapDepth))
				{
					// A missing value falls back to 150.
					model.GetView3D().SetGapDepth((short)node.ReadOptionalIntVal(0, 500, 150));
				}
				break;
			case "overlap":
				if (Allowed(ChartXmlParts.Overlap))
				{
					// Overlap range is -100..100, with 0 when the value is absent.
					group.overlap = (short)node.ReadOptionalIntVal(-100, 100, 0);
				}
				break;
			case "shape":
				if (Allowed(ChartXmlParts.Shape))
				{
					// The shape read into the group's series format is also handed to the adapter.
					BarShape shape = group.seriesFormat.GetBarShape().Read(node);
					adapter.SetBarShape(shape);
				}
				break;
			case "bubble3D":
				// Bubble elements are gated by the flag rather than by a parts bit, so a
				// non-bubble kind makes Allowed report the element as corrupt.
				if (Allowed(hasBubbleProps))
				{
					group.seriesFormat.GetSmooth().ReadBubble3D(node);
				}
				break;
			case "bubbleScale":
				if (Allowed(hasBubbleProps))
				{
					// Range 0..300, with 100 when the value is missing.
					group.bubbleScale = (ushort)node.ReadOptionalIntVal(0, 300, 100);
				}
				break;
			case "showNegBubbles":
				if (Allowed(hasBubbleProps))
				{
					group.showNegativeBubbles = node.ReadBool();
				}
				break;
			case "sizeRepresents":
				if (Allowed(hasBubbleProps))
				{
					ReadSizeRepresents();
				}
				break;
			case "firstSliceAng":
				if (Allowed(ChartXmlParts.FirstSliceAngle))
				{
					// Range 0..360, with 0 when the value is missing.
					group.firstSliceAngle = (ushort)node.ReadOptionalIntVal(0, 360, 0);
				}
				break;
			case "holeSize":
				if (Allowed(ChartXmlParts.HoleSize))
				{
					// A missing value falls back to 10, so a doughnut read here keeps a hole.
					group.holeSize = (ushort)node.ReadOptionalIntVal(10, 90, 10);
				}
				break;
			case "ofPieType":
				if (Allowed(hasOfPie))
				{
					group.split.ReadOfPieType(node);
				}
				break;
			case "splitType":
				if (Allowed(hasOfPie))
				{
					group.split.ReadSplitType(node);
				}
				break;
			case "splitPos":
				if (Allowed(hasOfPie))
				{
					group.split.ReadSplitPos(node);
				}
				break;
			case "custSplit":
				if (Allowed(hasOfPie))
				{
					group.split.ReadCustomSplit(node);
				}
				break;
			case "secondPieSize":
				if (Allowed(hasOfPie))
				{
					group.split.ReadSecondPieSize(node);
				}
				break;
			case "marker":
				if (Allowed(ChartXmlParts.Marker))
				{
					// True gives automatic markers and false turns them off. In both cases lines
					// stay on and smoothing stays off.
					MarkerStyle style = (node.ReadBool() ? MarkerStyle.Automatic : MarkerStyle.None);
					group.seriesFormat.ApplyLineAndMarkers(true, false, style);
				}
				break;
			case "smooth":
				if (Allowed(ChartXmlParts.Smooth))
				{
					group.seriesFormat.GetSmooth().ReadSmooth(node);
				}
				break;
			case "axId":
				if (Allowed(ChartXmlParts.AxisIds))
				{
					// Axis ids are read unsigned and cast to int; the adapter collects them for
					// this group.
					int axisId = (int)node.ReadUIntVal();
					adapter.AddGroupIndex(axisId);
				}
				break;
			case "extLst":
				node.SkipElement();
				break;
			default:
				// Any other name goes to SkipIgnorable instead of being reported as corrupt
				// directly.
				node.SkipIgnorable();
				break;
			}
		}

		/// <summary>
		/// True when the element's bit is present in parts; otherwise Allowed reports the element
		/// as corrupt.
		/// </summary>
		private bool Allowed(ChartXmlParts part)
		{
			return Allowed((parts & part) != 0);
		}

		/// <summary>
		/// Calls ThrowCorrupt when the element is not supported. It returns the flag so that
		/// callers can use it as the guard of an if.
		/// </summary>
		private bool Allowed(bool supported)
		{
			if (!supported)
			{
				node.ThrowCorrupt();
			}
			return supported;
		}

		private void ReadBarDirection()
		{
			// A missing val defaults to "col" (not horizontal); any value other than bar or col is
			// corrupt.
			switch (node.ReadOptionalStringAttribute("val", "col"))
			{
			case "bar":
				group.horizontal = true;
				break;
			case "col":
				group.horizontal = false;
				break;
			default:
				node.ThrowCorrupt();
				break;
			}
		}

		private void ReadGrouping()
		{
			// barGrouping is true when only the BarGrouping bit is set, which makes "clustered"
			// the default. For example, a barChart has BarGrouping but not Grouping, so a grouping
			// element without val reads as clustered.
			bool barGrouping = (parts & ChartXmlParts.Grouping) == 0;
			switch (node.ReadOptionalStringAttribute("val", barGrouping ? "clustered" : "standard"))
			{
			case "standard":
				break;
			// "clustered" is legal only for bar groupings. It marks the 3D view as clustered only
			// when the chart is a right-angle 3D view, so 2D charts are left unchanged.
			case "clustered" when barGrouping:
				if (model.IsView3DRightAngle())
				{
					model.GetView3D().SetClustered(true);
				}
				break;
			case "percentStacked":
				// Percent stacking sets both flags; GetChartType and WriteXml test stacked100 only
				// inside stacked cases.
				group.stacked = (group.stacked100 = true);
				break;
			case "stacked":
				group.stacked = true;
				break;
			default:
				node.ThrowCorrupt();
				break;
			}
		}

		private void ReadRadarStyle()
		{
			// The default is standard. Every style keeps lines and sets a marker style; "filled"
			// also sets the filled flag, which the flags and GetChartType turn into RadarFilled.
			switch (node.ReadOptionalStringAttribute("val", "standard"))
			{
			case "standard":
				group.seriesFormat.ApplyLineAndMarkers(true, false, MarkerStyle.None);
				break;
			case "marker":
				group.seriesFormat.ApplyLineAndMarkers(true, false, MarkerStyle.Automatic);
				break;
			case "filled":
				group.filled = true;
				group.seriesFormat.ApplyLineAndMarkers(true, false, MarkerStyle.None);
				break;
			default:
				node.ThrowCorrupt();
				break;
			}
		}

		private void ReadScatterStyle()
		{
			// The default is marker. The arguments are (lines, smooth, marker style): for example,
			// lineMarker gives lines with automatic markers, and smooth gives smoothed lines with
			// no markers.
			switch (node.ReadOptionalStringAttribute("val", "marker"))
			{
			case "none":
				group.seriesFormat.ApplyLineAndMarkers(false, false, MarkerStyle.None);
				break;
			case "line":
				group.seriesFormat.ApplyLineAndMarkers(true, false, MarkerStyle.None);
				break;
			case "lineMarker":
				group.seriesFormat.ApplyLineAndMarkers(true, false, MarkerStyle.Automatic);
				break;
			case "marker":
				group.seriesFormat.ApplyLineAndMarkers(false, false, MarkerStyle.Automatic);
				break;
			case "smooth":
				group.seriesFormat.ApplyLineAndMarkers(true, true, MarkerStyle.None);
				break;
			case "smoothMarker":
				group.seriesFormat.ApplyLineAndMarkers(true, true, MarkerStyle.Automatic);
				break;
			default:
				node.ThrowCorrupt();
				break;
			}
		}

		private void ReadSizeRepresents()
		{
			// A missing val means area, and "w" selects width; anything else is corrupt.
			switch (node.ReadOptionalStringAttribute("val", "area"))
			{
			case "area":
				group.sizeRepresents = SizeRepresents.Area;
				break;
			case "w":
				group.sizeRepresents = SizeRepresents.Width;
				break;
			default:
				node.ThrowCorrupt();
				break;
			}
		}
	}

	/// <summary>
	/// Handles the children of a group-level dLbls element. Per-point dLbl and delete elements are
	/// reported as corrupt here, leader-line elements go to the group, and every other element is
	/// read into the group-scope label format together with the adapter's label property state.
	/// </summary>
	private sealed class DataLabelsReader
	{
		public StyleElementReader node;

		public ChartGroup group;

		public ChartConverter.SeriesAdapter adapter;

		internal void Handle()
		{
			switch (node.LocalName())
			{
			case "dLbl":
			case "delete":
				node.ThrowCorrupt();
				break;
			case "showLeaderLines":
			case "leaderLines":
				group.ReadLeaderLines(node);
				break;
			case "extLst":
				node.SkipElement();
				break;
			default:
			{
				DataLabelFormat labels = group.GetLabels(DataLabelScope.Group);
				ChartConverter.SeriesAdapter.DataPointAdapter.DataLabelAdapter.DefinedProperties state = adapter.GetLabelProperties();
				labels.ReadElement(node, state);
				break;
			}
			}
		}
	}
}
