/// <summary>
/// Holds one chart marker (a centre, size, style, point index and flags) and draws it as the shape
/// its style selects. The nested zs collects a series' markers in order and draws them on a
/// context. It first draws line segments through the marker centres when enabled, then every marker
/// that has a size and a style, using a point format where one exists. zs must be reset with
/// 븹(capacity, first, second) before markers are added, since that reset is the only place its
/// options are cleared.
/// </summary>
internal struct sg_쳶
{
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺧()
	{
		// pointIndex is not compared, so a marker that differs only by point index still passes
		// this test.
		return this.centerX == 0 && this.centerY == 0 && this.size == 0 && this.style == 0 && this.flags == sg_챲.븹;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 뺜()
	{
		return this.centerX;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 뺑()
	{
		return this.centerY;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal 헹 뺆()
	{
        int _half_width;
        int _half_height;

		_half_width = this.size / 2;
        _half_height = this.size / 2;

        // Bounding box centred on the marker: centre (10,10) and size 7 give a half size of 3 and
        // a 7 by 7 box at (7,7).
        return new 헹(this.centerX - _half_width, this.centerY - _half_height, this.size, this.size);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빻()
	{
		return this.size > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빰()
	{
		return this.style != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빥()
	{
		return (this.flags & sg_챲.빏) != (sg_챲)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빚()
	{
		return (this.flags & sg_챲.비) != (sg_챲)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(bool value)
	{
		if (value)
		{
			this.flags |= sg_챲.비;
		}
		else
		{
			this.flags &= ~sg_챲.비;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빏()
	{
		// Drawable only with a positive size and a non-zero style.
		return this.빻() && this.빰();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal 팥 비()
	{
		return new 팥(this.뺜(), this.뺑());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int 븹()
	{
		return this.pointIndex;
	}

	/// <summary>
	/// Styles not handled in the switch draw nothing; Circle and Square use the same centred box as
	/// 뺆.
	/// </summary>
	internal void 븹(RenderContext graphics, 더 fill, 퉰 line)
	{
		int _half_size;

		_half_size = this.size / 2;
		SpreadsheetGear.Charts.MarkerStyle markerStyle;

		markerStyle = this.style;

		switch (markerStyle)
		{
			case SpreadsheetGear.Charts.MarkerStyle.Circle:
				{
					int left;

					left = this.centerX - _half_size;

					int top;

					top = this.centerY - _half_size;
					graphics.Ellipse(fill, line, left, top, this.size, this.size);
				} break;
			case SpreadsheetGear.Charts.MarkerStyle.Diamond:
				{
					int left;
					int top;
					int right;
					int bottom;

					left = this.centerX - _half_size;
					top = this.centerY - _half_size;
					right = this.centerX + _half_size;
					bottom = this.centerY + _half_size;
					팥[] points;

					points = new 팥[4];
					// Diamond corners run left middle, top centre, right middle, bottom centre.
					points[0].비(left);
					points[0].븹(this.centerY);
					points[1].비(this.centerX);
					points[1].븹(top);
					points[2].비(right);
					points[2].븹(this.centerY);
					points[3].비(this.centerX);
					points[3].븹(bottom);
					graphics.Polygon(fill, line, points, 0, points.Length);
				} break;
			case SpreadsheetGear.Charts.MarkerStyle.Triangle:
				{
					// Forcing the half size odd turns 4 into 5 while 5 stays 5, so the triangle
					// can reach one pixel past the marker box.
					_half_size |= 1;

					int left;
					int top;
					int right;
					int bottom;

					left = this.centerX - _half_size;
					top = this.centerY - _half_size;
					right = this.centerX + _half_size;
					bottom = this.centerY + _half_size;
					팥[] points;

					// Apex at the top centre, with the base along the bottom edge.
					points = new 팥[3];
					points[0].비(left);
					points[0].븹(bottom);
					points[1].비(this.centerX);
					points[1].븹(top);
					points[2].비(right);
					points[2].븹(bottom);
					graphics.Polygon(fill, line, points, 0, points.Length);
				} break;
			case SpreadsheetGear.Charts.MarkerStyle.X:
			case SpreadsheetGear.Charts.MarkerStyle.Star:
			case SpreadsheetGear.Charts.MarkerStyle.Plus:
				{
					int left;
					int top;
					int right;
					int bottom;

					left = this.centerX - _half_size;
					top = this.centerY - _half_size;
					right = this.centerX + _half_size;
					bottom = this.centerY + _half_size;
					// Fill and line are each optional here. X and Star draw both diagonals, and
					// Plus and Star draw the two centre lines, so Star gets four strokes.
					if (fill != null)
					{
						헹 area;

						area = 헹.븹(left, top, right, bottom);
						area.비(2, 2);
						graphics.Rectangle(fill, area);
					}
					if (line != null)
					{
						bool isX;
						bool isPlus;
						bool isStar;
						
						isX = this.style == SpreadsheetGear.Charts.MarkerStyle.X;
						isPlus = this.style == SpreadsheetGear.Charts.MarkerStyle.Plus;
						isStar = this.style == SpreadsheetGear.Charts.MarkerStyle.Star;

						if (isX || isStar)
						{
							graphics.Line(line, left, top, right, bottom);
							graphics.Line(line, left, bottom, right, top);
						}
                        if (isPlus || isStar)
                        {
							graphics.Line(line, this.centerX, top, this.centerX, bottom);
							graphics.Line(line, left, this.centerY, right, this.centerY);
                        }
					}
				} break;
			case SpreadsheetGear.Charts.MarkerStyle.Dash:
				{
					int width;
					int height;
					int left;
					int top;

					// A dash is one wider than the size and at least 2 tall: size 8 gives 9 by 2,
					// centred.
					width = this.size + 1;
					height = System.Math.Max(2, this.size / 4);
					left = this.centerX - width / 2;
					top = this.centerY - height / 2;
					graphics.Rectangle(fill, line, left, top, width, height);
				} break;
			case SpreadsheetGear.Charts.MarkerStyle.Dot:
				{
					int width;
					int height;
					int left;
					int top;

					// A dot starts at the centre rather than around it: size 9 gives a 5 by 2 bar
					// extending right.
					width = (this.size + 1) / 2;
					height = System.Math.Max(2, this.size / 5);
					left = this.centerX;
					top = this.centerY - height / 2;
					graphics.Rectangle(fill, line, left, top, width, height);
				} break;
			case SpreadsheetGear.Charts.MarkerStyle.Square:
                {
                    int left;
                    int top;

                    left = this.centerX - _half_size;
                    top = this.centerY - _half_size;
                    graphics.Rectangle(fill, line, left, top, this.size, this.size);
                } break;
		}
	}

	internal void 븹(int x, int y, int size, SpreadsheetGear.Charts.MarkerStyle style, int pointIndex, sg_챲 flags)
	{
		this.centerX = x;
		this.centerY = y;
		this.size = size;
		this.style = style;
		this.pointIndex = pointIndex;
		this.flags = flags;
	}

	private int centerX;

	private int centerY;

	private int size;

	private int pointIndex;

	private SpreadsheetGear.Charts.MarkerStyle style;

	private sg_챲 flags;

	/// <summary>
	/// Default value that callers copy and then fill with 븹; as sg_쳶 is a struct, filling a copy
	/// never alters this field.
	/// </summary>
	internal static readonly sg_쳶 evt;
	
    /// <summary>
    /// Markers of one series, plus option bits that summarise them.
    /// </summary>
    internal class zs
	{
		internal zs(sg_촸.aag owner)
		{
			this.owner = owner;
			this.markers = new 咖<sg_쳶>();
		}

		internal sg_쳶 this[int index]
		{
			get
			{
				return this.markers[index];
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int 빰()
		{
			return this.markers.빰();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 빥()
		{
			return (this.options & sg_챽.비) != (sg_챽)0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 빚()
		{
			return (this.options & sg_챽.빚) != (sg_챽)0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 빏()
		{
			return (this.options & sg_챽.빥) != (sg_챽)0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool 비()
		{
			return (this.options & sg_챽.빏) != (sg_챽)0;
		}

		internal void 븹(int x, int y, int size, SpreadsheetGear.Charts.MarkerStyle style, int pointIndex, sg_챲 flags)
		{
			sg_쳶 marker;

			marker = sg_쳶.evt;
			marker.븹(x, y, size, style, pointIndex, flags);
            // The first marker added always has flag 비 cleared, so the segment pass starts a new
            // run with it.
            if (this.빰() == 0) {
				marker.븹(false);
			}
            // Options only gain bits as markers are added: 빚 once any marker has flag 비, and 빥
            // once any marker is drawable.
            if(marker.빚()) {
				this.options |= sg_챽.빚;
			}
			if (marker.빏())
			{
				this.options |= sg_챽.빥;
			}
			this.markers.빚(marker);
		}

		/// <summary>
		/// Clears markers only; option bits stay until the next reset.
		/// </summary>
		internal void 븹()
		{
			this.markers.빚();
		}

		internal void 븹(sg_촁 context)
		{
			bool primaryPass;
			RenderContext _graphics;
			int count;

			// Segments and the per-point marker branch draw only when context.뺽() equals 㤈.빚.
			primaryPass = context.뺽() == 㤈.빚;
			_graphics = context.뿛();
			count = this.빰();
			sg_틙.agf.agg.agh series;

			series = this.owner.뻓().빻();
			sg_퉠 seriesFormat;
			SpreadsheetGear.Charts.IChartFormat _chart_format;

			seriesFormat = series.빻();
			_chart_format = series.뺆();

			SpreadsheetGear.Shapes.ILineFormat lineFormat;
			퉰 line;

			lineFormat = _chart_format.Line;
			line = context.븹(lineFormat, 1584, sg_퍳.븹, sg_퍾.빏);

			// Segments need at least two markers. Each marker with flag 비 hands line_helper a
			// line: its point's line format when series.븹 returns one, else the series line. A
			// marker without the flag flushes the collected points and starts a new run. Every
			// centre is then appended, and the last run is flushed after the loop.
			if (this.빚() && primaryPass && count > 1)
			{
				咖<팥> points;
				sg_쪺.yd line_helper;
				float offset;
	
				points = context.비(0, count);
				line_helper = context.비();
                // Offset is 0.5 when the reset's second option was set, else 0.
                offset = this.비() ? 0.5f : 0;

				for (int j = 0; j < count; j++)
				{
					sg_쳶 marker;

					marker = this.markers[j];

					if (marker.빚())
					{
						퉰 segmentLine;

						SpreadsheetGear.Charts.IChartFormat pointFormat;

						pointFormat = series.븹(marker.븹(), false, true, false);
						if (pointFormat != null)
						{
							SpreadsheetGear.Shapes.ILineFormat pointLine;

							pointLine = pointFormat.Line;
							segmentLine = context.븹(pointLine, 1584, sg_퍳.븹, sg_퍾.빏);
						}
						else
						{
							segmentLine = line;
						}
						line_helper.븹(segmentLine, offset);
					}
					else
					{
						line_helper.븹(points);
						points.빚();
					}
					points.빚(marker.비());
				}
				line_helper.븹(points);
				line_helper.븹(_graphics, context.뻓().졨());
			}

			if (this.빏() && count > 0)
			{
				// With the reset's first option, markers draw only in the primary pass, each with
				// its point format or else the series fill and line.
				if (this.빥())
				{
					if (!primaryPass)
					{
						return;
					}
					SpreadsheetGear.Shapes.IFillFormat seriesFill;

					seriesFill = _chart_format.Fill;

					for (int j = 0; j < count; j++)
					{
						sg_쳶 marker;

						marker = this.markers[j];
						if (marker.빏())
						{
							SpreadsheetGear.Charts.IChartFormat _marker_chart_format;
							SpreadsheetGear.Shapes.IFillFormat _fill_format;
							SpreadsheetGear.Shapes.ILineFormat _line_format;
							더 markerFill;
							퉰 markerLine;

							_marker_chart_format = series.븹(marker.븹(), true, false, false);
							if (_marker_chart_format != null)
							{
								_fill_format = _marker_chart_format.Fill;
								_line_format = _marker_chart_format.Line;
							}
							else
							{
								_fill_format = seriesFill;
								_line_format = lineFormat;
							}
							markerFill = context.븹(_fill_format, marker.뺆(), false, false, marker.빥(), true);
							markerLine = context.븹(_line_format);
							marker.븹(_graphics, markerFill, markerLine);
						}
					}
				}
				else
				{
					// Otherwise markers draw in the primary pass when the series line exists and
					// in the other pass when it does not. The defaults come from the series marker
					// format, and point marker formats override them.
					if (primaryPass ? line == null : line != null) return;
                    // context.빻() and context.빏(0, 0) bracket this loop and stay paired.
                    context.빻();
    				sg_쿁 defaultFormat;

					defaultFormat = seriesFormat.뺽().뼕();
					SpreadsheetGear.Shapes.IFillFormat _default_fill_format;
					SpreadsheetGear.Shapes.ILineFormat _default_line_format;

					_default_fill_format = ((SpreadsheetGear.Charts.IChartFormat)defaultFormat).Fill;
					_default_line_format = ((SpreadsheetGear.Charts.IChartFormat)defaultFormat).Line;

					for (int j = 0; j < count; j++)
					{
						sg_쳶 marker;

						marker = this.markers[j];
						if (marker.빏())
						{
                            SpreadsheetGear.Shapes.IFillFormat _fill_format;
							SpreadsheetGear.Shapes.ILineFormat _line_format;
							sg_퉠 pointFormat;

							pointFormat = series.비(marker.븹(), false, true, true);
                            if (pointFormat != null) {
								sg_쿁 markerFormat;

								markerFormat = pointFormat.뺽().뼕();
								_fill_format = ((SpreadsheetGear.Charts.IChartFormat)markerFormat).Fill;
								_line_format = ((SpreadsheetGear.Charts.IChartFormat)markerFormat).Line;
							}
							else
							{
								_fill_format = _default_fill_format;
								_line_format = _default_line_format;
							}
							더 markerFill;
							퉰 markerLine;

							markerFill = context.븹(_fill_format, marker.뺆(), false, false, marker.빥(), true);
							markerLine = context.븹(_line_format);
							marker.븹(_graphics, markerFill, markerLine);
						}
					}
					context.빏(0, 0);
				}
			}
		}

		/// <summary>
		/// Clears the markers, sets the capacity and replaces all option bits, so flags from
		/// earlier markers are dropped; call this before adding markers.
		/// </summary>
		internal void 븹(int capacity, bool first, bool second)
		{
			this.븹();
			this.markers.비(capacity);
			this.options = sg_챽.븹;
			if (first)
			{
				this.options |= sg_챽.비;
			}
			if (second)
			{
				this.options |= sg_챽.빏;
			}
		}

		private readonly sg_촸.aag owner;

		private readonly 咖<sg_쳶> markers;

		/// <summary>
		/// Bits from the reset arguments plus summaries of the markers added since.
		/// </summary>
		private sg_챽 options;
	}
}
