/*
 * Exposes a chart sheet through the public chart-sheet interfaces by passing protection and window
 * state through to the Worksheet that the base class holds. Protection properties test and set
 * flags on that worksheet's protection object. The public interface setters pass true as the last
 * SetFlag argument, while the internal Set methods pass false. Window infos are built on request
 * as WindowInfo2 wrappers around the worksheet's ActiveCellState objects. The sheet object itself
 * serves as the window-info collection, so Count and the indexer read the worksheet's WindowInfos.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

internal class ChartSheetImpl : SheetBase, IChartSheet, ISheet, IPrintable, IFactoryChild, IChartSheetWindowInfos
{
	/// <summary>
	/// Wraps one ActiveCellState and keeps nothing of its own beyond it. Every property reads or
	/// writes that state, so a change made through the wrapper lands in the state object.
	/// </summary>
	internal class WindowInfo2 : IChartSheetWindowInfo
	{
		private readonly ChartSheetImpl chartSheet;

		private readonly Worksheet.ActiveCellState state;

		SpreadsheetGear.IChartSheet SpreadsheetGear.IChartSheetWindowInfo.ChartSheet
		{
			get
			{
				return this.chartSheet;
			}
		}

		int SpreadsheetGear.IChartSheetWindowInfo.Index
		{
			get
			{
				return this.GetState().Index;
			}
		}

		SpreadsheetGear.Shapes.IShapeRange SpreadsheetGear.IChartSheetWindowInfo.ShapeSelection
		{
			get
			{
				return this.GetState().ShapeSelection;
			}
			set
			{
				this.GetState().ShapeSelection = value;
			}
		}

		int SpreadsheetGear.IChartSheetWindowInfo.Zoom
		{
			get
			{
				return this.GetState().Zoom;
			}
			set
			{
				this.GetState().Zoom = value;
			}
		}

		bool SpreadsheetGear.IChartSheetWindowInfo.ZoomToFit
		{
			get
			{
				return this.GetState().FitZoom;
			}
			set
			{
				this.GetState().FitZoom = value;
			}
		}

		internal WindowInfo2(ChartSheetImpl chartSheet, Worksheet.ActiveCellState state)
		{
			this.chartSheet = chartSheet;
			this.state = state;
		}

		void SpreadsheetGear.IChartSheetWindowInfo.SetSelection(SpreadsheetGear.Shapes.IShapeRange shapes, bool replace)
		{
			this.GetState().SetSelection(shapes, replace);
		}

		internal Worksheet GetSheet()
		{
			return this.GetState().GetOwnerSheet();
		}

		internal Worksheet.ActiveCellState GetState()
		{
			return this.state;
		}
	}

	private ChartImpl chart;

	SpreadsheetGear.IFactory SpreadsheetGear.IFactoryChild.Factory
	{
		get
		{
			return 꼖.GetFactory();
		}
	}

	public SpreadsheetGear.Charts.IChart Chart
	{
		get
		{
			return this.chart;
		}
	}

	bool SpreadsheetGear.IChartSheet.ProtectContents
	{
		get
		{
			return base.GetWorksheet().getProtection().HasAny(SheetProtectionFlags.ProtectContents);
		}
		set
		{
			// The public setter passes true as the third SetFlag argument, where the internal
			// SetProtectContents below passes false for the same flag.
			base.GetWorksheet().getProtection().SetFlag(value, SheetProtectionFlags.ProtectContents, true);
		}
	}

	bool SpreadsheetGear.IChartSheet.ProtectDrawingObjects
	{
		get
		{
			return base.GetWorksheet().getProtection().HasAny(SheetProtectionFlags.ProtectDrawingObjects);
		}
		set
		{
			base.GetWorksheet().getProtection().SetFlag(value, SheetProtectionFlags.ProtectDrawingObjects, true);
		}
	}

	bool SpreadsheetGear.IChartSheet.ProtectionMode
	{
		get
		{
			return base.GetWorksheet().getProtection().HasAny(SheetProtectionFlags.UserInterfaceOnly);
		}
		set
		{
			base.GetWorksheet().getProtection().SetFlag(value, SheetProtectionFlags.UserInterfaceOnly, true);
		}
	}

	SpreadsheetGear.IChartSheetWindowInfo SpreadsheetGear.IChartSheet.WindowInfo
	{
		get
		{
			return this.GetActiveWindowInfo();
		}
	}

	SpreadsheetGear.IChartSheetWindowInfos SpreadsheetGear.IChartSheet.WindowInfos
	{
		get
		{
			return this;
		}
	}

	int SpreadsheetGear.IChartSheetWindowInfos.Count
	{
		get
		{
			return base.GetWorksheet().WindowInfos.Count;
		}
	}

	SpreadsheetGear.IChartSheet SpreadsheetGear.IChartSheetWindowInfos.ChartSheet
	{
		get
		{
			return this;
		}
	}

	SpreadsheetGear.IChartSheetWindowInfo SpreadsheetGear.IChartSheetWindowInfos.this[int index]
	{
		get
		{
			// The bounds check uses the same WindowInfos count that Count reports. An index
			// outside 0..Count-1 throws instead of returning null.
			base.GetWorksheet().cjl();
			bool flag = index < 0 || index >= base.GetWorksheet().WindowInfos.Count;
			if (flag)
			{
				throw new IndexOutOfRangeException("Invalid IChartSheetWindowInfo index.");
			}
			return this.GetWindowInfo(index);
		}
	}

	internal ChartSheetImpl(Worksheet sheet, ChartImpl chart) : base(sheet)
	{
		this.chart = chart;
	}

	internal bool GetProtectContents()
	{
		return base.GetWorksheet().getProtection().HasAny(SheetProtectionFlags.ProtectContents);
	}

	internal void SetProtectContents(bool value)
	{
		base.GetWorksheet().getProtection().SetFlag(value, SheetProtectionFlags.ProtectContents, false);
	}

	internal bool GetProtectDrawingObjects()
	{
		return base.GetWorksheet().getProtection().HasAny(SheetProtectionFlags.ProtectDrawingObjects);
	}

	internal void SetProtectDrawingObjects(bool value)
	{
		base.GetWorksheet().getProtection().SetFlag(value, SheetProtectionFlags.ProtectDrawingObjects, false);
	}

	public void Protect(string password, bool protectDrawingObjects, bool protectContents, bool userInterfaceOnly)
	{
		// Update receives a fixed mask and the flags built from the three booleans. For example,
		// Protect(p, true, false, false) leaves flags holding ProtectDrawingObjects alone.
		SheetProtectionFlags allFlags = (SheetProtectionFlags)4026533887u;
		SheetProtectionFlags flags = SheetProtectionFlags.None;
		ChartSheetImpl.AddFlag(SheetProtectionFlags.ProtectDrawingObjects, protectDrawingObjects, ref flags);
		ChartSheetImpl.AddFlag(SheetProtectionFlags.ProtectContents, protectContents, ref flags);
		ChartSheetImpl.AddFlag(SheetProtectionFlags.UserInterfaceOnly, userInterfaceOnly, ref flags);
		base.GetWorksheet().getProtection().Update(password, allFlags, flags, true, true);
	}

	/// <summary>
	/// Only ORs the bit in when enabled is true. A false argument never clears a bit that is
	/// already present in flags.
	/// </summary>
	private static void AddFlag(SheetProtectionFlags flag, bool enabled, ref SheetProtectionFlags flags)
	{
		bool isEnabled = enabled;
		if (isEnabled)
		{
			flags |= flag;
		}
	}

	public void Unprotect(string password)
	{
		// Unlike Protect, this refreshes the worksheet's protection flags first. It then passes
		// ProtectionBits with None as the new flags, and false where Protect passes true for the
		// fourth argument.
		base.GetWorksheet().UpdateProtectionFlags();
		base.GetWorksheet().getProtection().Update(password, SheetProtectionFlags.ProtectionBits, SheetProtectionFlags.None, false, true);
	}

	/// <summary>
	/// Builds a new wrapper on each call rather than caching one, around the worksheet's current
	/// window state.
	/// </summary>
	internal ChartSheetImpl.WindowInfo2 GetActiveWindowInfo()
	{
		return new ChartSheetImpl.WindowInfo2(this, base.GetWorksheet().GetWindowInfo());
	}

	internal ChartSheetImpl.WindowInfo2 GetWindowInfo(int index)
	{
		return new ChartSheetImpl.WindowInfo2(this, base.GetWorksheet().GetWindowState(index));
	}
}
