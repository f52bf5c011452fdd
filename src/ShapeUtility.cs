/*
 * Static helpers that answer questions about spreadsheet shapes: fill and line colors with
 * transparency applied, capability flag sets, protection checks, polygon outlines and support
 * tests. Capabilities flow from a per-type table, through a per-shape step that clears 뻓 when the
 * shape has a 뿐() control, to a range step that ANDs the sets of every shape and group member.
 * SupportsText and SupportsLine each test one flag from the per-shape step. IsSelectionLocked and
 * IsTextLocked both let HasActiveObject override locking. Many helpers cast the shape to sg_팦.eu,
 * so they expect shapes of that type.
 */
using System;

internal class ShapeUtility : sg_쥚
{
	/// <summary>
	/// Only comment shapes are forwarded, and every other shape type is ignored. The shape is cast
	/// to sg_팦.eu and its 섄() result to IComment, and the comment overload does the work, so a
	/// comment shape of another class throws InvalidCastException.
	/// </summary>
	internal static void Apply(SpreadsheetGear.Shapes.IShape A_0, sg_팦.eu.akb A_1)
	{
		if (A_0.Type == SpreadsheetGear.Shapes.ShapeType.Comment)
		{
			Apply((SpreadsheetGear.IComment)((sg_팦.eu)A_0).섄(), A_1);
		}
	}

	/// <summary>
	/// Goes from the comment back to its shape and calls 븹 with A_1 on it; the direct cast throws
	/// if the comment's Shape is not an sg_팦.eu.
	/// </summary>
	internal static void Apply(SpreadsheetGear.IComment A_0, sg_팦.eu.akb A_1)
	{
		((sg_팦.eu)A_0.Shape).븹(A_1);
	}

	/// <summary>
	/// A_1 is a transparency. Only exactly 1.0 yields Colors.Transparent outright; any other value
	/// goes through ApplyTransparency, so 0.999 still returns the RGB color, combined with the
	/// computed value round(0.255) = 0 rather than the Transparent constant.
	/// </summary>
	internal static SpreadsheetGear.Color GetColor(SpreadsheetGear.Shapes.IColorFormat A_0, double A_1)
	{
		if (A_1 != 1.0)
		{
			return ApplyTransparency(A_0.RGB, A_1);
		}
		return SpreadsheetGear.Colors.Transparent;
	}

	/// <summary>
	/// Back and fore colors share the fill's single Transparency value, so both overloads fade by
	/// the same amount.
	/// </summary>
	internal static SpreadsheetGear.Color GetBackColor(SpreadsheetGear.Shapes.IFillFormat A_0)
	{
		return GetColor(A_0.BackColor, A_0.Transparency);
	}

	internal static SpreadsheetGear.Color GetForeColor(SpreadsheetGear.Shapes.IFillFormat A_0)
	{
		return GetColor(A_0.ForeColor, A_0.Transparency);
	}

	/// <summary>
	/// Returns sg_퐮.ane.븹 when the shape has no 쁟() object, which is why IsLinkedOrEmbedded answers
	/// false for such shapes.
	/// </summary>
	internal static sg_퐮.ane GetObjectKind(SpreadsheetGear.Shapes.IShape A_0)
	{
		sg_퐮 obj = ((sg_팦.eu)A_0).쁟();
		if (obj != null)
		{
			return obj.뺧();
		}
		return sg_퐮.ane.븹;
	}

	/// <summary>
	/// With A_1 true the line's transparency is ignored, and an empty or transparent fore color
	/// falls back to SystemColors.WindowText. With A_1 false the color goes through GetColor and
	/// becomes Colors.Transparent when Transparency is exactly 1.
	/// </summary>
	internal static SpreadsheetGear.Color GetLineColor(SpreadsheetGear.Shapes.ILineFormat A_0, bool A_1)
	{
		if (A_1)
		{
			SpreadsheetGear.Color rGB = A_0.ForeColor.RGB;
			if (rGB.IsEmptyOrTransparent)
			{
				return SpreadsheetGear.SystemColors.WindowText;
			}
			return rGB;
		}
		return GetColor(A_0.ForeColor, A_0.Transparency);
	}

	/// <summary>
	/// Only a positive A_1 changes the color: it computes (1 - A_1) * 255, rounded, and passes that
	/// with the color to Color.븹. For A_1 = 0.25 that is round(191.25) = 191, and for 0.5 it is
	/// round(127.5) = 128, since Math.Round takes halves to the even neighbour. Zero or negative
	/// values return the color unchanged.
	/// </summary>
	internal static SpreadsheetGear.Color ApplyTransparency(SpreadsheetGear.Color A_0, double A_1)
	{
		if (A_1 > 0.0)
		{
			A_0 = SpreadsheetGear.Color.븹((int)Math.Round((1.0 - A_1) * 255.0), A_0);
		}
		return A_0;
	}

	/// <summary>
	/// Starts from the type table and clears 뻓 whenever 뿐() returns a control, so such a shape
	/// never reports that flag. The code expects an sg_팦.eu: for any other shape the `as` cast
	/// yields null and the call on it throws NullReferenceException.
	/// </summary>
	private static sg_쭉 GetCapabilities(SpreadsheetGear.Shapes.IShape A_0)
	{
		sg_쭉 result = GetCapabilities(A_0.Type, A_0.FormControlType);
		if ((A_0 as sg_팦.eu).뿐() != null)
		{
			result &= ~sg_쭉.뻓;
		}
		return result;
	}

	/// <summary>
	/// A null or empty range gives sg_쭉.븹. The first shape's set is taken as is, and each later
	/// set, plus the items of any group, is ANDed in, so the result keeps only flags that every
	/// shape and every group member carries.
	/// </summary>
	internal static sg_쭉 GetCapabilities(SpreadsheetGear.Shapes.IShapeRange A_0)
	{
		sg_쭉 result = sg_쭉.븹;
		if (A_0 != null)
		{
			int count = A_0.Count;
			for (int i = 0; i < count; i++)
			{
				SpreadsheetGear.Shapes.IShape shape = A_0[i];
				sg_쭉 capabilities = GetCapabilities(shape);
				if (i == 0)
				{
					result = capabilities;
				}
				else
				{
					result &= capabilities;
				}
				// A group is narrowed by the combined set of its members, computed recursively. A
				// single group holding an AutoShape and a Chart keeps only 뻓 and 뻿: the members
				// share 뻓, 뻿 and 뼊, and the group entry lacks 뼊.
				if (shape.Type == SpreadsheetGear.Shapes.ShapeType.Group)
				{
					result &= GetCapabilities(shape.GroupItems.Range);
				}
			}
			// With two or more shapes in the range, 뺜, 뺽 and 뼠 are removed even if each shape has
			// them, so two text boxes together lose the 뼠 flag that SupportsText tests. The
			// recursive call applies the same rule inside any group with several members.
			if (count > 1)
			{
				result = result
					& ~sg_쭉.뺜
					& ~sg_쭉.뺽
					& ~sg_쭉.뼠;
			}
		}
		return result;
	}

	/// <summary>
	/// Fixed flag sets per shape type, and per control type for form controls. Every listed entry
	/// includes 뻓; Comment and TextBox differ only in 뼊, and GroupBox and Label share one set. Any
	/// shape or control type missing here gets sg_쭉.븹. The IsSupported overloads accept the same
	/// shape and control types, though an AutoShape of an unsupported kind still gets the AutoShape
	/// set.
	/// </summary>
	private static sg_쭉 GetCapabilities(SpreadsheetGear.Shapes.ShapeType A_0, SpreadsheetGear.Shapes.FormControlType A_1)
	{
		switch (A_0)
		{
		case SpreadsheetGear.Shapes.ShapeType.AutoShape:
			return sg_쭉.뺧 | sg_쭉.뺲 | sg_쭉.뻈 | sg_쭉.뻓 | sg_쭉.뻿 | sg_쭉.뼊 | sg_쭉.뼕;
		case SpreadsheetGear.Shapes.ShapeType.Chart:
			return sg_쭉.뻓 | sg_쭉.뻿 | sg_쭉.뼊;
		case SpreadsheetGear.Shapes.ShapeType.Group:
			return sg_쭉.뺧 | sg_쭉.뺲 | sg_쭉.뻈 | sg_쭉.뻓 | sg_쭉.뻿;
		case SpreadsheetGear.Shapes.ShapeType.Line:
			return sg_쭉.뺲 | sg_쭉.뻈 | sg_쭉.뻓 | sg_쭉.뻿 | sg_쭉.뼊;
		case SpreadsheetGear.Shapes.ShapeType.Comment:
			return sg_쭉.비 | sg_쭉.뺧 | sg_쭉.뺽 | sg_쭉.뻈 | sg_쭉.뻓 | sg_쭉.뻞 | sg_쭉.뻩 | sg_쭉.뻿 | sg_쭉.뼠;
		case SpreadsheetGear.Shapes.ShapeType.TextBox:
			return sg_쭉.비 | sg_쭉.뺧 | sg_쭉.뺽 | sg_쭉.뻈 | sg_쭉.뻓 | sg_쭉.뻞 | sg_쭉.뻩 | sg_쭉.뻿 | sg_쭉.뼊 | sg_쭉.뼠;
		case SpreadsheetGear.Shapes.ShapeType.Picture:
			return sg_쭉.뺧 | sg_쭉.뺲 | sg_쭉.뻈 | sg_쭉.뻓 | sg_쭉.뻴 | sg_쭉.뻿 | sg_쭉.뼊;
		case SpreadsheetGear.Shapes.ShapeType.FormControl:
			switch (A_1)
			{
			case SpreadsheetGear.Shapes.FormControlType.ButtonControl:
				return sg_쭉.비 | sg_쭉.뺜 | sg_쭉.뺽 | sg_쭉.뻓 | sg_쭉.뻩 | sg_쭉.뻿;
			case SpreadsheetGear.Shapes.FormControlType.CheckBox:
				return sg_쭉.빏 | sg_쭉.빚 | sg_쭉.빰 | sg_쭉.뺜 | sg_쭉.뺧 | sg_쭉.뻓;
			case SpreadsheetGear.Shapes.FormControlType.DropDown:
				return sg_쭉.빥 | sg_쭉.빰 | sg_쭉.빻 | sg_쭉.뻓;
			case SpreadsheetGear.Shapes.FormControlType.GroupBox:
				return sg_쭉.뺜 | sg_쭉.뻓 | sg_쭉.뻿;
			case SpreadsheetGear.Shapes.FormControlType.Label:
				return sg_쭉.뺜 | sg_쭉.뻓 | sg_쭉.뻿;
			case SpreadsheetGear.Shapes.FormControlType.ListBox:
				return sg_쭉.빰 | sg_쭉.빻 | sg_쭉.뻓;
			case SpreadsheetGear.Shapes.FormControlType.OptionButton:
				return sg_쭉.빏 | sg_쭉.빰 | sg_쭉.뺜 | sg_쭉.뺧 | sg_쭉.뻓;
			case SpreadsheetGear.Shapes.FormControlType.ScrollBar:
				return sg_쭉.빰 | sg_쭉.뺆 | sg_쭉.뺑 | sg_쭉.뻓;
			case SpreadsheetGear.Shapes.FormControlType.Spinner:
				return sg_쭉.빰 | sg_쭉.뺆 | sg_쭉.뻓 | sg_쭉.뻿;
			default:
				return sg_쭉.븹;
			}
		default:
			return sg_쭉.븹;
		}
	}

	/// <summary>
	/// Linear search by reference, since == on interface values compares references; returns -1
	/// when the shape is not in the collection. Count is read again on each pass.
	/// </summary>
	internal static int IndexOf(SpreadsheetGear.Shapes.IShapes A_0, SpreadsheetGear.Shapes.IShape A_1)
	{
		for (int i = 0; i < A_0.Count; i++)
		{
			if (A_0[i] == A_1)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Checks run in a fixed order. When 촌().셲() is true, an active object unlocks at once and
	/// skips the chart and control tests, and otherwise Locked makes the shape locked; when it is
	/// false, Locked is ignored. Next, a chart with ProtectSelection locks, and last a 뿐() control
	/// decides through 삀(). A shape that matches none of these is unlocked.
	/// </summary>
	internal static bool IsSelectionLocked(SpreadsheetGear.Shapes.IShape A_0)
	{
		sg_팦.eu shape = A_0 as sg_팦.eu;
		if (shape.촌().셲())
		{
			if (HasActiveObject(A_0))
			{
				return false;
			}
			if (A_0.Locked)
			{
				return true;
			}
		}
		if (A_0.HasChart && A_0.Chart.ProtectSelection)
		{
			return true;
		}
		sg_쾶 control;
		if ((control = shape.뿐()) != null)
		{
			return control.삀();
		}
		return false;
	}

	/// <summary>
	/// Only shapes whose 촌().셲() is true can have locked text. For those, an active object unlocks;
	/// otherwise text is locked when 쁔() is false or the text frame's LockText is set. Example: 셲()
	/// true, no active object, 쁔() true and LockText false gives false.
	/// </summary>
	internal static bool IsTextLocked(SpreadsheetGear.Shapes.IShape A_0)
	{
		sg_팦.eu shape = A_0 as sg_팦.eu;
		if (shape.촌().셲())
		{
			if (HasActiveObject(A_0))
			{
				return false;
			}
			return !shape.쁔() || A_0.TextFrame.LockText;
		}
		return false;
	}

	/// <summary>
	/// Unlike the two checks above, this one ignores 셲() and active objects. A chart with either
	/// ProtectSelection or ProtectFormatting is protected. Otherwise a 뿐() control answers through
	/// 쁵(), and a shape with neither is not protected.
	/// </summary>
	internal static bool IsFormattingProtected(SpreadsheetGear.Shapes.IShape A_0)
	{
		if (A_0.HasChart)
		{
			if (A_0.Chart.ProtectSelection || A_0.Chart.ProtectFormatting)
			{
				return true;
			}
		}
		sg_쾶 control;
		if ((control = (A_0 as sg_팦.eu).뿐()) != null)
		{
			return control.쁵();
		}
		return false;
	}

	/// <summary>
	/// Outline corners for polygon AutoShapes in a box running from -1 to 1 on each axis; the
	/// UpArrow tip at (0, -1) and the DownArrow tip at (0, 1) show that y grows downward. Related
	/// types share one table, such as Diamond and FlowchartDecision. A new array is built on every
	/// call. Types without a table, including Oval, Arc and FlowchartConnector, which IsSupported
	/// accepts, get null, so callers must check for it.
	/// </summary>
	internal static sg_쩭[] GetPolygonPoints(SpreadsheetGear.Shapes.AutoShapeType A_0)
	{
		sg_쩭[] array;
		switch (A_0)
		{
		case SpreadsheetGear.Shapes.AutoShapeType.Cross:
			array = new sg_쩭[12]
			{
				new sg_쩭(-0.5f, -1f),
				new sg_쩭(0.5f, -1f),
				new sg_쩭(0.5f, -0.5f),
				new sg_쩭(1f, -0.5f),
				new sg_쩭(1f, 0.5f),
				new sg_쩭(0.5f, 0.5f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(-0.5f, 1f),
				new sg_쩭(-0.5f, 0.5f),
				new sg_쩭(-1f, 0.5f),
				new sg_쩭(-1f, -0.5f),
				new sg_쩭(-0.5f, -0.5f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.Diamond:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartDecision:
			array = new sg_쩭[4]
			{
				new sg_쩭(0f, -1f),
				new sg_쩭(1f, 0f),
				new sg_쩭(0f, 1f),
				new sg_쩭(-1f, 0f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.DownArrow:
			array = new sg_쩭[7]
			{
				new sg_쩭(-0.5f, -1f),
				new sg_쩭(0.5f, -1f),
				new sg_쩭(0.5f, 0.5f),
				new sg_쩭(1f, 0.5f),
				new sg_쩭(0f, 1f),
				new sg_쩭(-1f, 0.5f),
				new sg_쩭(-0.5f, 0.5f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.DownArrowCallout:
			array = new sg_쩭[11]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(-1f, 0.3f),
				new sg_쩭(-0.25f, 0.3f),
				new sg_쩭(-0.25f, 0.6f),
				new sg_쩭(-0.5f, 0.6f),
				new sg_쩭(0f, 1f),
				new sg_쩭(0.5f, 0.6f),
				new sg_쩭(0.25f, 0.6f),
				new sg_쩭(0.25f, 0.3f),
				new sg_쩭(1f, 0.3f),
				new sg_쩭(1f, -1f)
			};
			break;
		// The edges cross at the centre and the last point repeats the first, giving two triangles
		// that meet tip to tip at (0, 0).
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartCollate:
			array = new sg_쩭[5]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(1f, -1f),
				new sg_쩭(-1f, 1f),
				new sg_쩭(1f, 1f),
				new sg_쩭(-1f, -1f)
			};
			break;
		// Only the top-left corner is lowered to -0.6, which gives the top edge its slant.
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartManualInput:
			array = new sg_쩭[4]
			{
				new sg_쩭(-1f, -0.6f),
				new sg_쩭(1f, -1f),
				new sg_쩭(1f, 1f),
				new sg_쩭(-1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartMerge:
			array = new sg_쩭[3]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(1f, -1f),
				new sg_쩭(0f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartOffpageConnector:
			array = new sg_쩭[5]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(1f, -1f),
				new sg_쩭(1f, 0.6f),
				new sg_쩭(0f, 1f),
				new sg_쩭(-1f, 0.6f)
			};
			break;
		// The points walk the upper triangle, come back along the middle line from (1, 0) to (-1,
		// 0), then walk the lower triangle, so the diamond's horizontal diagonal is part of the
		// outline.
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartSort:
			array = new sg_쩭[6]
			{
				new sg_쩭(-1f, 0f),
				new sg_쩭(0f, -1f),
				new sg_쩭(1f, 0f),
				new sg_쩭(-1f, 0f),
				new sg_쩭(0f, 1f),
				new sg_쩭(1f, 0f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.Hexagon:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartPreparation:
			array = new sg_쩭[6]
			{
				new sg_쩭(-0.5f, -1f),
				new sg_쩭(0.5f, -1f),
				new sg_쩭(1f, 0f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(-0.5f, 1f),
				new sg_쩭(-1f, 0f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.IsoscelesTriangle:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartExtract:
			array = new sg_쩭[3]
			{
				new sg_쩭(0f, -1f),
				new sg_쩭(1f, 1f),
				new sg_쩭(-1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.LeftArrow:
			array = new sg_쩭[7]
			{
				new sg_쩭(1f, -0.5f),
				new sg_쩭(-0.5f, -0.5f),
				new sg_쩭(-0.5f, -1f),
				new sg_쩭(-1f, 0f),
				new sg_쩭(-0.5f, 1f),
				new sg_쩭(-0.5f, 0.5f),
				new sg_쩭(1f, 0.5f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.LeftArrowCallout:
			array = new sg_쩭[11]
			{
				new sg_쩭(1f, -1f),
				new sg_쩭(-0.3f, -1f),
				new sg_쩭(-0.3f, -0.25f),
				new sg_쩭(-0.6f, -0.25f),
				new sg_쩭(-0.6f, -0.5f),
				new sg_쩭(-1f, 0f),
				new sg_쩭(-0.6f, 0.5f),
				new sg_쩭(-0.6f, 0.25f),
				new sg_쩭(-0.3f, 0.25f),
				new sg_쩭(-0.3f, 1f),
				new sg_쩭(1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.LeftRightArrow:
			array = new sg_쩭[10]
			{
				new sg_쩭(-1f, 0f),
				new sg_쩭(-0.6f, -1f),
				new sg_쩭(-0.6f, -0.5f),
				new sg_쩭(0.6f, -0.5f),
				new sg_쩭(0.6f, -1f),
				new sg_쩭(1f, 0f),
				new sg_쩭(0.6f, 1f),
				new sg_쩭(0.6f, 0.5f),
				new sg_쩭(-0.6f, 0.5f),
				new sg_쩭(-0.6f, 1f)
			};
			break;
		// A central box from -0.5 to 0.5 wide, with an arrow on each side whose shaft is ±0.25
		// high and whose head is ±0.5 high, ending in tips at x = ±1.
		case SpreadsheetGear.Shapes.AutoShapeType.LeftRightArrowCallout:
			array = new sg_쩭[18]
			{
				new sg_쩭(-0.5f, -1f),
				new sg_쩭(0.5f, -1f),
				new sg_쩭(0.5f, -0.25f),
				new sg_쩭(0.75f, -0.25f),
				new sg_쩭(0.75f, -0.5f),
				new sg_쩭(1f, 0f),
				new sg_쩭(0.75f, 0.5f),
				new sg_쩭(0.75f, 0.25f),
				new sg_쩭(0.5f, 0.25f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(-0.5f, 1f),
				new sg_쩭(-0.5f, 0.25f),
				new sg_쩭(-0.75f, 0.25f),
				new sg_쩭(-0.75f, 0.5f),
				new sg_쩭(-1f, 0f),
				new sg_쩭(-0.75f, -0.5f),
				new sg_쩭(-0.75f, -0.25f),
				new sg_쩭(-0.5f, -0.25f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.Octagon:
			array = new sg_쩭[8]
			{
				new sg_쩭(-0.4f, -1f),
				new sg_쩭(0.4f, -1f),
				new sg_쩭(1f, -0.4f),
				new sg_쩭(1f, 0.4f),
				new sg_쩭(0.4f, 1f),
				new sg_쩭(-0.4f, 1f),
				new sg_쩭(-1f, 0.4f),
				new sg_쩭(-1f, -0.4f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.Parallelogram:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartData:
			array = new sg_쩭[4]
			{
				new sg_쩭(-0.5f, -1f),
				new sg_쩭(1f, -1f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(-1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.Rectangle:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartProcess:
			array = new sg_쩭[4]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(1f, -1f),
				new sg_쩭(1f, 1f),
				new sg_쩭(-1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.RegularPentagon:
			array = new sg_쩭[5]
			{
				new sg_쩭(0f, -1f),
				new sg_쩭(1f, -0.25f),
				new sg_쩭(0.6f, 1f),
				new sg_쩭(-0.6f, 1f),
				new sg_쩭(-1f, -0.25f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.RightArrow:
			array = new sg_쩭[7]
			{
				new sg_쩭(-1f, -0.5f),
				new sg_쩭(0.5f, -0.5f),
				new sg_쩭(0.5f, -1f),
				new sg_쩭(1f, 0f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(0.5f, 0.5f),
				new sg_쩭(-1f, 0.5f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.RightArrowCallout:
			array = new sg_쩭[11]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(0.3f, -1f),
				new sg_쩭(0.3f, -0.25f),
				new sg_쩭(0.6f, -0.25f),
				new sg_쩭(0.6f, -0.5f),
				new sg_쩭(1f, 0f),
				new sg_쩭(0.6f, 0.5f),
				new sg_쩭(0.6f, 0.25f),
				new sg_쩭(0.3f, 0.25f),
				new sg_쩭(0.3f, 1f),
				new sg_쩭(-1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.RightTriangle:
			array = new sg_쩭[3]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(1f, 1f),
				new sg_쩭(-1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.Trapezoid:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartManualOperation:
			array = new sg_쩭[4]
			{
				new sg_쩭(-1f, -1f),
				new sg_쩭(1f, -1f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(-0.5f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.UpArrow:
			array = new sg_쩭[7]
			{
				new sg_쩭(-0.5f, 1f),
				new sg_쩭(0.5f, 1f),
				new sg_쩭(0.5f, -0.5f),
				new sg_쩭(1f, -0.5f),
				new sg_쩭(0f, -1f),
				new sg_쩭(-1f, -0.5f),
				new sg_쩭(-0.5f, -0.5f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.UpArrowCallout:
			array = new sg_쩭[11]
			{
				new sg_쩭(-1f, 1f),
				new sg_쩭(-1f, -0.3f),
				new sg_쩭(-0.25f, -0.3f),
				new sg_쩭(-0.25f, -0.6f),
				new sg_쩭(-0.5f, -0.6f),
				new sg_쩭(0f, -1f),
				new sg_쩭(0.5f, -0.6f),
				new sg_쩭(0.25f, -0.6f),
				new sg_쩭(0.25f, -0.3f),
				new sg_쩭(1f, -0.3f),
				new sg_쩭(1f, 1f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrow:
			array = new sg_쩭[10]
			{
				new sg_쩭(0f, -1f),
				new sg_쩭(1f, -0.6f),
				new sg_쩭(0.5f, -0.6f),
				new sg_쩭(0.5f, 0.6f),
				new sg_쩭(1f, 0.6f),
				new sg_쩭(0f, 1f),
				new sg_쩭(-1f, 0.6f),
				new sg_쩭(-0.5f, 0.6f),
				new sg_쩭(-0.5f, -0.6f),
				new sg_쩭(-1f, -0.6f)
			};
			break;
		case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrowCallout:
			array = new sg_쩭[18]
			{
				new sg_쩭(-1f, -0.5f),
				new sg_쩭(-0.25f, -0.5f),
				new sg_쩭(-0.25f, -0.75f),
				new sg_쩭(-0.5f, -0.75f),
				new sg_쩭(0f, -1f),
				new sg_쩭(0.5f, -0.75f),
				new sg_쩭(0.25f, -0.75f),
				new sg_쩭(0.25f, -0.5f),
				new sg_쩭(1f, -0.5f),
				new sg_쩭(1f, 0.5f),
				new sg_쩭(0.25f, 0.5f),
				new sg_쩭(0.25f, 0.75f),
				new sg_쩭(0.5f, 0.75f),
				new sg_쩭(0f, 1f),
				new sg_쩭(-0.5f, 0.75f),
				new sg_쩭(-0.25f, 0.75f),
				new sg_쩭(-0.25f, 0.5f),
				new sg_쩭(-1f, 0.5f)
			};
			break;
		// Oval, Arc, FlowchartConnector and every unlisted type end here with null.
		default:
			array = null;
			break;
		}
		return array;
	}

	/// <summary>
	/// Arc passes IsSupported, but GetPolygonPoints returns null for it.
	/// </summary>
	internal static bool IsArc(SpreadsheetGear.Shapes.AutoShapeType A_0)
	{
		return A_0 == SpreadsheetGear.Shapes.AutoShapeType.Arc;
	}

	/// <summary>
	/// Every type that has a polygon table is listed here, plus Oval, Arc and FlowchartConnector,
	/// which have none.
	/// </summary>
	internal static bool IsSupported(SpreadsheetGear.Shapes.AutoShapeType A_0)
	{
		switch (A_0)
		{
		case SpreadsheetGear.Shapes.AutoShapeType.Rectangle:
		case SpreadsheetGear.Shapes.AutoShapeType.Parallelogram:
		case SpreadsheetGear.Shapes.AutoShapeType.Trapezoid:
		case SpreadsheetGear.Shapes.AutoShapeType.Diamond:
		case SpreadsheetGear.Shapes.AutoShapeType.Octagon:
		case SpreadsheetGear.Shapes.AutoShapeType.IsoscelesTriangle:
		case SpreadsheetGear.Shapes.AutoShapeType.RightTriangle:
		case SpreadsheetGear.Shapes.AutoShapeType.Oval:
		case SpreadsheetGear.Shapes.AutoShapeType.Hexagon:
		case SpreadsheetGear.Shapes.AutoShapeType.Cross:
		case SpreadsheetGear.Shapes.AutoShapeType.RegularPentagon:
		case SpreadsheetGear.Shapes.AutoShapeType.Arc:
		case SpreadsheetGear.Shapes.AutoShapeType.RightArrow:
		case SpreadsheetGear.Shapes.AutoShapeType.LeftArrow:
		case SpreadsheetGear.Shapes.AutoShapeType.UpArrow:
		case SpreadsheetGear.Shapes.AutoShapeType.DownArrow:
		case SpreadsheetGear.Shapes.AutoShapeType.LeftRightArrow:
		case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrow:
		case SpreadsheetGear.Shapes.AutoShapeType.RightArrowCallout:
		case SpreadsheetGear.Shapes.AutoShapeType.LeftArrowCallout:
		case SpreadsheetGear.Shapes.AutoShapeType.UpArrowCallout:
		case SpreadsheetGear.Shapes.AutoShapeType.DownArrowCallout:
		case SpreadsheetGear.Shapes.AutoShapeType.LeftRightArrowCallout:
		case SpreadsheetGear.Shapes.AutoShapeType.UpDownArrowCallout:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartProcess:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartDecision:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartData:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartPreparation:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartManualInput:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartManualOperation:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartConnector:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartOffpageConnector:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartCollate:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartSort:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartExtract:
		case SpreadsheetGear.Shapes.AutoShapeType.FlowchartMerge:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// These are the same nine control types that have flag sets in the capability table.
	/// </summary>
	internal static bool IsSupported(SpreadsheetGear.Shapes.FormControlType A_0)
	{
		switch (A_0)
		{
		case SpreadsheetGear.Shapes.FormControlType.ButtonControl:
		case SpreadsheetGear.Shapes.FormControlType.CheckBox:
		case SpreadsheetGear.Shapes.FormControlType.DropDown:
		case SpreadsheetGear.Shapes.FormControlType.GroupBox:
		case SpreadsheetGear.Shapes.FormControlType.Label:
		case SpreadsheetGear.Shapes.FormControlType.ListBox:
		case SpreadsheetGear.Shapes.FormControlType.OptionButton:
		case SpreadsheetGear.Shapes.FormControlType.ScrollBar:
		case SpreadsheetGear.Shapes.FormControlType.Spinner:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Two nulls count as equal and a single null as unequal; otherwise the first range's Equals
	/// decides.
	/// </summary>
	internal static bool AreEqual(SpreadsheetGear.Shapes.IShapeRange A_0, SpreadsheetGear.Shapes.IShapeRange A_1)
	{
		if (A_0 == null && A_1 == null)
		{
			return true;
		}
		if (A_0 != null && A_1 != null)
		{
			return A_0.Equals(A_1);
		}
		return false;
	}

	/// <summary>
	/// False when the shape has no 쁟() object; otherwise that object's 뻓() decides. The direct cast
	/// throws InvalidCastException for shapes that are not sg_팦.eu.
	/// </summary>
	internal static bool HasActiveObject(SpreadsheetGear.Shapes.IShape A_0)
	{
		sg_퐮 obj = ((sg_팦.eu)A_0).쁟();
		return obj != null && obj.뻓();
	}

	/// <summary>
	/// True only for kinds 빏 and 빥. A shape with no 쁟() object gets 븹 from GetObjectKind and so
	/// returns false.
	/// </summary>
	internal static bool IsLinkedOrEmbedded(SpreadsheetGear.Shapes.IShape A_0)
	{
		sg_퐮.ane kind = GetObjectKind(A_0);
		if (kind == sg_퐮.ane.빏 || kind == sg_퐮.ane.빥)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Accepts the same shape types that the capability table lists. AutoShapes and form controls
	/// are filtered further by the type-specific overloads, so an Oval AutoShape passes and an
	/// unlisted control type does not.
	/// </summary>
	internal static bool IsSupported(SpreadsheetGear.Shapes.IShape A_0)
	{
		switch (A_0.Type)
		{
		case SpreadsheetGear.Shapes.ShapeType.AutoShape:
			return IsSupported(A_0.AutoShapeType);
		case SpreadsheetGear.Shapes.ShapeType.Chart:
		case SpreadsheetGear.Shapes.ShapeType.Comment:
		case SpreadsheetGear.Shapes.ShapeType.Group:
		case SpreadsheetGear.Shapes.ShapeType.Line:
		case SpreadsheetGear.Shapes.ShapeType.Picture:
		case SpreadsheetGear.Shapes.ShapeType.TextBox:
			return true;
		case SpreadsheetGear.Shapes.ShapeType.FormControl:
			return IsSupported(A_0.FormControlType);
		default:
			return false;
		}
	}

	/// <summary>
	/// Uses the single-shape flags, where only Comment and TextBox carry 뼠. The range step drops 뼠
	/// when there are several shapes, but this per-shape check does not.
	/// </summary>
	internal static bool SupportsText(SpreadsheetGear.Shapes.IShape A_0)
	{
		return (GetCapabilities(A_0) & sg_쭉.뼠) != 0;
	}

	/// <summary>
	/// True for AutoShape, Group, Line and Picture, the types whose table entry includes 뺲.
	/// Clearing 뻓 for controls does not affect this flag.
	/// </summary>
	internal static bool SupportsLine(SpreadsheetGear.Shapes.IShape A_0)
	{
		return (GetCapabilities(A_0) & sg_쭉.뺲) != 0;
	}

	/// <summary>
	/// Looks the shape up by index and wraps it as a one-shape range.
	/// </summary>
	internal static SpreadsheetGear.Shapes.IShapeRange GetShapeRange(SpreadsheetGear.Shapes.IShapes A_0, int A_1)
	{
		return GetShapeRange(A_0, A_0[A_1]);
	}

	/// <summary>
	/// Builds a one-element array so the collection can return a range that holds only A_1.
	/// </summary>
	internal static SpreadsheetGear.Shapes.IShapeRange GetShapeRange(SpreadsheetGear.Shapes.IShapes A_0, SpreadsheetGear.Shapes.IShape A_1)
	{
		SpreadsheetGear.Shapes.IShape[] shapes = new SpreadsheetGear.Shapes.IShape[1] { A_1 };
		return A_0.GetShapeRange(shapes);
	}

	/// <summary>
	/// False unless the comment is an sg_푻 whose 비() is non-null; only then is its shape tested.
	/// </summary>
	internal static bool IsAttached(SpreadsheetGear.IComment A_0)
	{
		sg_푻 comment = A_0 as sg_푻;
		if (comment != null && ((sg_팱)comment).비() != null)
		{
			return IsAttached(A_0.Shape);
		}
		return false;
	}

	/// <summary>
	/// A shape counts as attached when 쳠() returns an object. For a shape that is not an sg_팦.eu,
	/// the `as` cast yields null and the call throws.
	/// </summary>
	internal static bool IsAttached(SpreadsheetGear.Shapes.IShape A_0)
	{
		return (A_0 as sg_팦.eu).쳠() != null;
	}

	/// <summary>
	/// Downward maps to -90 and Upward to 90. Both vertical orientations return 255, which lies
	/// outside that ±90 range, and any other orientation returns 0.
	/// </summary>
	internal static int GetRotation(SpreadsheetGear.Shapes.TextOrientation A_0)
	{
		int result = 0;
		switch (A_0)
		{
		default:
			return result;
		case SpreadsheetGear.Shapes.TextOrientation.Downward:
			return -90;
		case SpreadsheetGear.Shapes.TextOrientation.Upward:
			return 90;
		case SpreadsheetGear.Shapes.TextOrientation.VerticalFarEast:
		case SpreadsheetGear.Shapes.TextOrientation.Vertical:
			return 255;
		}
	}
}
