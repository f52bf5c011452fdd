/*
 * Holds preset gradient stop tables and builds mirrored or reversed copies of them, and lets a
 * list of shapes on one sheet be read and changed as one. PresetGradients maps each
 * PresetGradientType value to a preset by array index, and maps a stop list back to a type.
 * ShapeRange keeps the shapes and exposes them through sg_潚, whose 査(index) gives each shape's
 * sg_溎.fs. ShapeRangeColorFormat and ShapeRangeFormatHelper go through that interface to read a
 * value from the first shape, test whether all shapes agree, or write a value to every shape.
 * TextInsets is a small value type that stores right and bottom as complements of the insets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// The preset tables are static and shared, so every caller sees the same array instances.
/// </summary>
internal static class PresetGradients
{
	/// <summary>
	/// Builds one entry from the offset, passed through sg_溎.gc.栌, and from the int wrapped in a
	/// new sg_溟.
	/// </summary>
	private static sg_灪.iw CreateStop(sg_溎.gc offset, int rgb)
	{
		return new sg_灪.iw(sg_溎.gc.栌(offset), new sg_溟(rgb));
	}

	/// <summary>
	/// Returns the preset for type, or a new mirrored array when mirror is set. Without mirror, the
	/// shared static array itself comes back and reverse has no effect, so callers must not write
	/// into the result.
	/// </summary>
	internal static sg_灪.iw[] GetStops(SpreadsheetGear.Shapes.PresetGradientType type, bool reverse, bool mirror)
	{
		// Types are used directly as indexes into presets, so any value outside 0 to 23 (presets
		// has 24 entries) throws ArgumentException.
		if ((int)type < 0 || (int)type >= presets.Length)
		{
			throw new System.ArgumentException();
		}
		sg_灪.iw[] stops = presets[(int)type];
		if (mirror)
		{
			// Counts runs of adjacent entries with equal 栌() values. Only the first entry of each
			// run is kept, so the mirrored array has one entry per run in each half.
			int distinctCount = 1;
			for (int i = 1; i < stops.Length; i++)
			{
				if (stops[i].栌() != stops[i - 1].栌())
				{
					distinctCount++;
				}
			}
			// The middle entry is shared by both halves. For example, moss has 3 entries, which
			// gives 3 * 2 - 1 = 5 slots.
			int resultLength = distinctCount * 2 - 1;
			sg_灪.iw[] result = new sg_灪.iw[resultLength];
			sg_灪.iw previous = null;
			int sourceIndex = 0;
			int targetIndex = 0;
			while (sourceIndex < stops.Length)
			{
				sg_灪.iw stop = stops[sourceIndex];
				// previous is the last entry kept, so a run of equal values collapses to its first
				// member.
				if (previous == null || stop.栌() != previous.栌())
				{
					// Offsets are halved into 0 to 0.5, after flipping with 1 - offset when
					// reverse is set; for example, 0.4 becomes 0.2, or 0.3 when reversed. Reversed
					// offsets fall, so they fill the first half from its end and it still rises.
					result[reverse ? distinctCount - 1 - targetIndex++ : targetIndex++] = new sg_灪.iw((reverse ? 1f - stop.栌() : stop.栌()) / 2f, stop.査());
					previous = stop;
				}
				sourceIndex++;
			}
			// The second half is filled from the end of the first half backwards with offset 1 - x,
			// so the entry at 0.25 yields one at 0.75.
			for (int i = distinctCount; i < resultLength; i++)
			{
				// Reading result[resultLength - 1 - i] walks back from the middle. For moss, slot
				// 3 copies slot 1 and slot 4 copies slot 0, giving offsets 0, 0.25, 0.5, 0.75 and
				// 1.
				sg_灪.iw source = result[resultLength - 1 - i];
				result[i] = new sg_灪.iw(1f - source.栌(), source.査());
			}
			return result;
		}
		return stops;
	}

	internal static sg_灪.iw[] GetStops(SpreadsheetGear.Shapes.PresetGradientType type)
	{
		return GetStops(type, false, false);
	}

	/// <summary>
	/// Scans presets in table order and returns the first one that sg_沐.査 accepts against stops
	/// under the lambda. The lambda pairs entries by their 栌() values, compared through sg_溎.gc,
	/// and by their 査() values, compared with Equals. The index is cast back to the enum, and Mixed
	/// comes back when no preset matches.
	/// </summary>
	internal static SpreadsheetGear.Shapes.PresetGradientType FindPresetType(IList<sg_灪.iw> stops)
	{
		for (int i = 0; i < presets.Length; i++)
		{
			if (sg_沐.査<sg_灪.iw>(presets[i], stops, (left, right) => sg_溎.gc.栌(sg_溎.gc.査(left.栌()), sg_溎.gc.査(right.栌())) && left.査().Equals(right.査())))
			{
				return (SpreadsheetGear.Shapes.PresetGradientType)i;
			}
		}
		return SpreadsheetGear.Shapes.PresetGradientType.Mixed;
	}

	/// <summary>
	/// Each preset lists offsets rising from 0 to 1, with one int per entry passed to sg_溟. brass
	/// alternates two values over 8 entries.
	/// </summary>
	private static readonly sg_灪.iw[] brass = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 8541696), CreateStop(sg_溎.gc.査(0.13f), 16754688), CreateStop(sg_溎.gc.査(0.28f), 8541696), CreateStop(sg_溎.gc.査(0.43f), 16754688), CreateStop(sg_溎.gc.査(0.58f), 8541696), CreateStop(sg_溎.gc.査(0.72f), 16754688), CreateStop(sg_溎.gc.査(0.87f), 8541696), CreateStop(sg_溎.gc.査(1f), 16754688),
	};

	private static readonly sg_灪.iw[] calmWater = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 13421823), CreateStop(sg_溎.gc.査(0.18f), 10079487), CreateStop(sg_溎.gc.査(0.36f), 10053375), CreateStop(sg_溎.gc.査(0.61f), 13408767), CreateStop(sg_溎.gc.査(0.82f), 10079487), CreateStop(sg_溎.gc.査(1f), 13421823),
	};

	private static readonly sg_灪.iw[] chrome = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16777215), CreateStop(sg_溎.gc.査(0.16f), 2039583), CreateStop(sg_溎.gc.査(0.18f), 16777215), CreateStop(sg_溎.gc.査(0.42f), 6513507), CreateStop(sg_溎.gc.査(0.53f), 13619151), CreateStop(sg_溎.gc.査(0.66f), 13619151), CreateStop(sg_溎.gc.査(0.76f), 2039583), CreateStop(sg_溎.gc.査(0.79f), 16777215), CreateStop(sg_溎.gc.査(1f), 8355711),
	};

	private static readonly sg_灪.iw[] chromeII = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 13355979), CreateStop(sg_溎.gc.査(0.13f), 6250335), CreateStop(sg_溎.gc.査(0.21f), 6250335), CreateStop(sg_溎.gc.査(0.63f), 16777215), CreateStop(sg_溎.gc.査(0.67f), 11711154), CreateStop(sg_溎.gc.査(0.69f), 2697513), CreateStop(sg_溎.gc.査(0.82f), 7829367), CreateStop(sg_溎.gc.査(1f), 15395562),
	};

	private static readonly sg_灪.iw[] daybreak = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 6201087), CreateStop(sg_溎.gc.査(0.4f), 8766207), CreateStop(sg_溎.gc.査(0.7f), 12900075), CreateStop(sg_溎.gc.査(1f), 16772090),
	};

	private static readonly sg_灪.iw[] desert = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16555979), CreateStop(sg_溎.gc.査(0.13f), 16298057), CreateStop(sg_溎.gc.査(0.21f), 16298057), CreateStop(sg_溎.gc.査(0.63f), 16705522), CreateStop(sg_溎.gc.査(0.67f), 16339616), CreateStop(sg_溎.gc.査(0.69f), 12912713), CreateStop(sg_溎.gc.査(0.82f), 11812485), CreateStop(sg_溎.gc.査(1f), 16298057),
	};

	private static readonly sg_灪.iw[] earlySunset = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 130), CreateStop(sg_溎.gc.査(0.3f), 6684815), CreateStop(sg_溎.gc.査(0.65f), 12189798), CreateStop(sg_溎.gc.査(0.9f), 16711680), CreateStop(sg_溎.gc.査(1f), 16744960),
	};

	private static readonly sg_灪.iw[] fire = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16773632), CreateStop(sg_溎.gc.査(0.45f), 16742912), CreateStop(sg_溎.gc.査(0.7f), 16712448), CreateStop(sg_溎.gc.査(1f), 5048328),
	};

	private static readonly sg_灪.iw[] fog = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 8685764), CreateStop(sg_溎.gc.査(0.53f), 13950719), CreateStop(sg_溎.gc.査(0.83f), 13950719), CreateStop(sg_溎.gc.査(1f), 9874324),
	};

	private static readonly sg_灪.iw[] gold = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 15129772), CreateStop(sg_溎.gc.査(0.12f), 15128458), CreateStop(sg_溎.gc.査(0.3f), 13085772), CreateStop(sg_溎.gc.査(0.45f), 15128458), CreateStop(sg_溎.gc.査(0.77f), 13085772), CreateStop(sg_溎.gc.査(1f), 15129772),
	};

	private static readonly sg_灪.iw[] goldII = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16508078), CreateStop(sg_溎.gc.査(0.13f), 12423722), CreateStop(sg_溎.gc.査(0.21f), 12423722), CreateStop(sg_溎.gc.査(0.63f), 16508078), CreateStop(sg_溎.gc.査(0.67f), 12423722), CreateStop(sg_溎.gc.査(0.69f), 8609303), CreateStop(sg_溎.gc.査(0.82f), 10651977), CreateStop(sg_溎.gc.査(1f), 16442295),
	};

	private static readonly sg_灪.iw[] horizon = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 14478325), CreateStop(sg_溎.gc.査(0.08f), 8628163), CreateStop(sg_溎.gc.査(0.13f), 7770041), CreateStop(sg_溎.gc.査(0.21f), 8628163), CreateStop(sg_溎.gc.査(0.52f), 16777215), CreateStop(sg_溎.gc.査(0.56f), 10249571), CreateStop(sg_溎.gc.査(0.58f), 8400941), CreateStop(sg_溎.gc.査(0.71f), 12603982), CreateStop(sg_溎.gc.査(0.94f), 15456980), CreateStop(sg_溎.gc.査(1f), 5580316),
	};

	private static readonly sg_灪.iw[] lateSunset = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 0), CreateStop(sg_溎.gc.査(0.2f), 64), CreateStop(sg_溎.gc.査(0.5f), 4194368), CreateStop(sg_溎.gc.査(0.75f), 9371712), CreateStop(sg_溎.gc.査(0.9f), 15889152), CreateStop(sg_溎.gc.査(1f), 16760576),
	};

	private static readonly sg_灪.iw[] mahogany = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 14070172), CreateStop(sg_溎.gc.査(0.3f), 13934188), CreateStop(sg_溎.gc.査(0.7f), 10900776), CreateStop(sg_溎.gc.査(1f), 6696978),
	};

	private static readonly sg_灪.iw[] moss = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 14543823), CreateStop(sg_溎.gc.査(0.5f), 10270830), CreateStop(sg_溎.gc.査(1f), 1403667),
	};

	private static readonly sg_灪.iw[] nightfall = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 0), CreateStop(sg_溎.gc.査(0.4f), 660108), CreateStop(sg_溎.gc.査(0.7f), 1580231), CreateStop(sg_溎.gc.査(0.88f), 7341524), CreateStop(sg_溎.gc.査(1f), 9190801),
	};

	private static readonly sg_灪.iw[] ocean = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 251048), CreateStop(sg_溎.gc.査(0.25f), 2217696), CreateStop(sg_溎.gc.査(0.75f), 34790), CreateStop(sg_溎.gc.査(1f), 23743),
	};

	private static readonly sg_灪.iw[] parchment = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16773073), CreateStop(sg_溎.gc.査(0.65f), 15789013), CreateStop(sg_溎.gc.査(1f), 13747103),
	};

	private static readonly sg_灪.iw[] peacock = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 3381759), CreateStop(sg_溎.gc.査(0.16f), 52428), CreateStop(sg_溎.gc.査(0.47f), 10066431), CreateStop(sg_溎.gc.査(0.6f), 3041170), CreateStop(sg_溎.gc.査(0.71f), 3355596), CreateStop(sg_溎.gc.査(0.81f), 1143039), CreateStop(sg_溎.gc.査(1f), 26265),
	};

	private static readonly sg_灪.iw[] rainbow = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 10879915), CreateStop(sg_溎.gc.査(0.21f), 530939), CreateStop(sg_溎.gc.査(0.35f), 1740104), CreateStop(sg_溎.gc.査(0.52f), 16776960), CreateStop(sg_溎.gc.査(0.73f), 15613719), CreateStop(sg_溎.gc.査(0.88f), 15210342), CreateStop(sg_溎.gc.査(1f), 10879915),
	};

	private static readonly sg_灪.iw[] rainbowII = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16724889), CreateStop(sg_溎.gc.査(0.25f), 16737843), CreateStop(sg_溎.gc.査(0.5f), 16776960), CreateStop(sg_溎.gc.査(0.75f), 108431), CreateStop(sg_溎.gc.査(1f), 3368703),
	};

	private static readonly sg_灪.iw[] sapphire = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 130), CreateStop(sg_溎.gc.査(0.13f), 18431), CreateStop(sg_溎.gc.査(0.28f), 130), CreateStop(sg_溎.gc.査(0.43f), 18431), CreateStop(sg_溎.gc.査(0.58f), 130), CreateStop(sg_溎.gc.査(0.72f), 18431), CreateStop(sg_溎.gc.査(0.87f), 130), CreateStop(sg_溎.gc.査(1f), 18431),
	};

	private static readonly sg_灪.iw[] silver = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16777215), CreateStop(sg_溎.gc.査(0.07f), 15132390), CreateStop(sg_溎.gc.査(0.32f), 8225942), CreateStop(sg_溎.gc.査(0.47f), 15132390), CreateStop(sg_溎.gc.査(0.85f), 8225942), CreateStop(sg_溎.gc.査(1f), 15132390),
	};

	private static readonly sg_灪.iw[] wheat = new sg_灪.iw[]
	{
		CreateStop(sg_溎.gc.査(0f), 16509639), CreateStop(sg_溎.gc.査(0.18f), 16705522), CreateStop(sg_溎.gc.査(0.36f), 16435069), CreateStop(sg_溎.gc.査(0.61f), 16492925), CreateStop(sg_溎.gc.査(0.82f), 16503964), CreateStop(sg_溎.gc.査(1f), 16705522),
	};

	/// <summary>
	/// This order defines the mapping between PresetGradientType values and presets. GetStops and
	/// FindPresetType both use the enum's integer value as the index, so inserting an entry shifts
	/// every later type.
	/// </summary>
	private static readonly sg_灪.iw[][] presets = new sg_灪.iw[][]
	{
		brass, calmWater, chrome, chromeII, daybreak, desert, earlySunset, fire, fog, gold, goldII, horizon, lateSunset, mahogany, moss, nightfall, ocean, parchment, peacock, rainbow, rainbowII, sapphire, silver, wheat,
	};
}

/// <summary>
/// Presents one color of a whole shape range as a single value: it reads from the first shape and
/// writes to all of them. useSecondaryFormat picks which sg_灪 of each shape's format is used.
/// useAlternateColor picks between the 梃/栌 pair and the 梔/栝 pair.
/// </summary>
internal class ShapeRangeColorFormat : sg_漸
{
	private readonly sg_潚 shapes;

	private readonly bool useSecondaryFormat;

	private readonly bool useAlternateColor;

	internal ShapeRangeColorFormat(sg_潚 shapes, bool useSecondaryFormat, bool useAlternateColor)
	{
		this.shapes = shapes;
		this.useSecondaryFormat = useSecondaryFormat;
		this.useAlternateColor = useAlternateColor;
	}

	/// <summary>
	/// Without the secondary flag, the format comes straight from 欫(); with it, the format comes
	/// from 欼().栌().
	/// </summary>
	private sg_灪 GetFormat(sg_溎.fs shapeFormat)
	{
		if (!useSecondaryFormat)
		{
			return shapeFormat.欫();
		}
		return shapeFormat.欼().栌();
	}

	private sg_灪 GetFormat(int index)
	{
		return GetFormat(shapes.査(index));
	}

	/// <summary>
	/// Reads only shape 0. Call 歞() to learn whether the other shapes agree with it.
	/// </summary>
	public sg_溟 欼()
	{
		if (!useAlternateColor)
		{
			return GetFormat(0).梃();
		}
		return GetFormat(0).梔();
	}

	/// <summary>
	/// Writes color into every shape through ForEach, using 栝 for the alternate color and 栌
	/// otherwise.
	/// </summary>
	public void 歍(sg_溟 color)
	{
		if (useAlternateColor)
		{
			ForEach(format => format.栝(color));
		}
		else
		{
			ForEach(format => format.栌(color));
		}
	}

	/// <summary>
	/// Takes shape 0's color as the reference. It then asks AllSatisfy whether the matching color
	/// of the shapes Equals it.
	/// </summary>
	public bool 歞()
	{
		sg_溟 color = 欼();
		if (useAlternateColor)
		{
			return AllSatisfy(format => color.Equals(format.梔()));
		}
		return AllSatisfy(format => color.Equals(format.梃()));
	}

	/// <summary>
	/// AllSatisfy and ForEach both hand the whole shape list and the useSecondaryFormat flag to
	/// sg_溎.fs.査 overloads.
	/// </summary>
	private bool AllSatisfy(Predicate<sg_灪> predicate)
	{
		return sg_溎.fs.査(shapes, useSecondaryFormat, predicate);
	}

	private void ForEach(Action<sg_灪> action)
	{
		sg_溎.fs.査(shapes, useSecondaryFormat, action);
	}
}

/// <summary>
/// Static helpers that test whether every shape agrees on a property, or write a property to every
/// shape.
/// </summary>
internal class ShapeRangeFormatHelper
{
	/// <summary>
	/// Compares the 桲() of each shape's property value with shape 0's and stops at the first
	/// difference. A single shape returns true without reading anything.
	/// </summary>
	internal static bool HaveSameValue(sg_潚 shapes, sg_溎.検 property)
	{
		int count = shapes.Count;
		if (count == 1)
		{
			return true;
		}
		int first = shapes.査(0).栌(property).桲();
		for (int i = 1; i < count; i++)
		{
			if (shapes.査(i).栌(property).桲() != first)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Compares each shape's 査(property, mask, expected) result with shape 0's. So the answer is
	/// true when all give true or all give false, not only when all match expected.
	/// </summary>
	internal static bool HaveSameFlag(sg_潚 shapes, sg_溎.検 property, uint mask, uint expected)
	{
		int count = shapes.Count;
		if (count == 1)
		{
			return true;
		}
		bool first = shapes.査(0).査(property, mask, expected);
		for (int i = 1; i < count; i++)
		{
			if (shapes.査(i).査(property, mask, expected) != first)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// For each shape in list order, writes the flag and then calls 栝(context) on that same shape
	/// before moving to the next.
	/// </summary>
	internal static void SetFlag(sg_潚 shapes, sg_溎.検 property, uint mask, bool value, sg_潫 context)
	{
		int count = shapes.Count;
		for (int i = 0; i < count; i++)
		{
			sg_溎.fs shapeFormat = shapes.査(i);
			shapeFormat.査(property, mask, value);
			shapeFormat.栝(context);
		}
	}

	/// <summary>
	/// Keeps the same per-shape order as SetFlag: the value is written first, then 栝(context) is
	/// called.
	/// </summary>
	internal static void SetValue(sg_潚 shapes, sg_溎.検 property, uint value, sg_潫 context)
	{
		int count = shapes.Count;
		for (int i = 0; i < count; i++)
		{
			sg_溎.fs shapeFormat = shapes.査(i);
			shapeFormat.査(property, value);
			shapeFormat.栝(context);
		}
	}
}

/// <summary>
/// Keeps left and top as given but stores right and bottom as 1 minus the inset. For example, a
/// right inset of 0.1 is kept as rightEdge 0.9.
/// </summary>
internal struct TextInsets
{
	internal float leftInset;

	internal float topInset;

	/// <summary>
	/// Holds 1 minus the right inset; GetRightInset turns it back into the inset.
	/// </summary>
	internal float rightEdge;

	internal float bottomEdge;

	internal TextInsets(float left, float top, float right, float bottom)
	{
		leftInset = left;
		topInset = top;
		rightEdge = 1f - right;
		bottomEdge = 1f - bottom;
	}

	/// <summary>
	/// Compares all four stored fields with exact float equality. IsNotEqual and Equals both go
	/// through this method.
	/// </summary>
	public static bool IsEqual(TextInsets first, TextInsets second)
	{
		return first.leftInset == second.leftInset && first.topInset == second.topInset && first.rightEdge == second.rightEdge && first.bottomEdge == second.bottomEdge;
	}

	public static bool IsNotEqual(TextInsets first, TextInsets second)
	{
		return !IsEqual(first, second);
	}

	public override bool Equals(object obj)
	{
		if (obj is TextInsets)
		{
			return IsEqual(this, (TextInsets)obj);
		}
		return false;
	}

	/// <summary>
	/// Scales each field by 255, truncates it to an int and shifts it into its own byte before the
	/// XOR; for example, leftInset 0.5 gives 127 &lt;&lt; 24. Structs that IsEqual accepts hash
	/// alike because both use the same four fields.
	/// </summary>
	public override int GetHashCode()
	{
		return (int)(leftInset * 255f) << 24 ^ (int)(topInset * 255f) << 16 ^ (int)(rightEdge * 255f) << 8 ^ (int)(bottomEdge * 255f);
	}

	/// <summary>
	/// Tests the stored fields, so it is true for left 0, top 0, right inset 1 and bottom inset 1,
	/// and also for default(TextInsets). new TextInsets(0, 0, 0, 0) is not empty, because its edges
	/// are 1.
	/// </summary>
	internal bool IsEmpty()
	{
		if (leftInset == 0f && topInset == 0f && rightEdge == 0f)
		{
			return bottomEdge == 0f;
		}
		return false;
	}

	internal float GetLeftInset()
	{
		return leftInset;
	}

	internal void SetLeftInset(float value)
	{
		leftInset = value;
	}

	internal float GetTopInset()
	{
		return topInset;
	}

	internal void SetTopInset(float value)
	{
		topInset = value;
	}

	internal float GetRightInset()
	{
		return 1f - rightEdge;
	}

	internal void SetRightInset(float value)
	{
		rightEdge = 1f - value;
	}

	internal float GetBottomInset()
	{
		return 1f - bottomEdge;
	}

	internal void SetBottomInset(float value)
	{
		bottomEdge = 1f - value;
	}

	/// <summary>
	/// Prints the stored rightEdge and bottomEdge under the inset labels, so a right inset of 0.1
	/// shows as 0.9.
	/// </summary>
	public override string ToString()
	{
		return $"leftInset = {leftInset}, topInset = {topInset}, rightInset = {rightEdge}, bottomInset = {bottomEdge}";
	}
}

/// <summary>
/// Holds an ordered list of shapes from one sheet. Most members call 榵() first. Getters read shape
/// 0, and setters loop over every shape in list order.
/// </summary>
internal class ShapeRange : sg_澍, sg_潚, IShapeRange, IEnumerable, sg_澞
{
	/// <summary>
	/// Setters, Delete and enumeration follow this list order. The list keeps a shape twice if it
	/// appears in both ranges passed to the combining constructor.
	/// </summary>
	private readonly List<sg_湬.dl> shapes;

	private readonly sg_炌 sheet;

	public sg_湽 歯(int index)
	{
		return shapes[index].樽();
	}

	/// <summary>
	/// Two ranges are equal when they hold the very same shape instances in the same order. The
	/// sheet is not compared.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj is ShapeRange other)
		{
			int count = Count;
			if (count == other.Count)
			{
				for (int i = 0; i < count; i++)
				{
					if (!object.ReferenceEquals(shapes[i], other.shapes[i]))
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Seeds the hash with the count and folds in each shape's ID in list order through sg_玚.査. So
	/// ranges that Equals accepts, holding the same instances, hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		int count = Count;
		int hash = sg_玚.査(count);
		for (int i = 0; i < count; i++)
		{
			hash = sg_玚.査(hash, this[i].ID);
		}
		return hash;
	}

	/// <summary>
	/// Gives the per-shape sg_溎.fs that ShapeRangeColorFormat and ShapeRangeFormatHelper use when
	/// this range is passed as sg_潚.
	/// </summary>
	sg_溎.fs sg_潚.査(int index)
	{
		return shapes[index].楏();
	}

	sg_湬.dl sg_澍.栌(int index)
	{
		return shapes[index];
	}

	/// <summary>
	/// Always false for a range.
	/// </summary>
	bool sg_澍.概()
	{
		return false;
	}

	public IShape this[int index]
	{
		get
		{
			榵();
			return shapes[index];
		}
	}

	public AutoShapeType AutoShapeType
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).AutoShapeType;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).AutoShapeType = value;
			}
		}
	}

	/// <summary>
	/// Like every *Defined property here, it is true when each shape matches shape 0's value, with
	/// the loop starting at index 1. A one-shape range is always defined.
	/// </summary>
	public bool AutoShapeTypeDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			AutoShapeType first = range.栌(0).AutoShapeType;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).AutoShapeType != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	public int Count
	{
		get
		{
			榵();
			return shapes.Count;
		}
	}

	/// <summary>
	/// Each read builds a new sg_滴 wrapper over this range, passing false; nothing is cached.
	/// </summary>
	public IFillFormat Fill => new sg_滴(this, false);

	public double Height
	{
		get
		{
			return (this as sg_澍).栌(0).Height;
		}
		set
		{
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).Height = value;
			}
		}
	}

	public bool HeightDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			double first = range.栌(0).Height;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).Height != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Becomes true as soon as any one shape is disposed, so a partly disposed range reports itself
	/// as disposed.
	/// </summary>
	public bool IsDisposed
	{
		get
		{
			List<sg_湬.dl> list = shapes;
			foreach (sg_湬.dl item in list)
			{
				if (item.IsDisposed)
				{
					return true;
				}
			}
			return false;
		}
	}

	public double Left
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).Left;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).Left = value;
			}
		}
	}

	public bool LeftDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			double first = range.栌(0).Left;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).Left != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// A new sg_澯 over this range is made on every read.
	/// </summary>
	public ILineFormat Line => new sg_澯(this);

	public bool LockAspectRatio
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).LockAspectRatio;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).LockAspectRatio = value;
			}
		}
	}

	public bool LockAspectRatioDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			bool first = range.栌(0).LockAspectRatio;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).LockAspectRatio != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool Locked
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).Locked;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).Locked = value;
			}
		}
	}

	public bool LockedDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			bool first = range.栌(0).Locked;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).Locked != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	public Placement Placement
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).Placement;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).Placement = value;
			}
		}
	}

	public bool PlacementDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			Placement first = range.栌(0).Placement;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).Placement != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	public bool PrintObject
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).PrintObject;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).PrintObject = value;
			}
		}
	}

	public bool PrintObjectDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			bool first = range.栌(0).PrintObject;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).PrintObject != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	public ISheet Sheet => sheet;

	public ITextFrame TextFrame => new sg_灙(this);

	public double Top
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).Top;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).Top = value;
			}
		}
	}

	public bool TopDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			double first = range.栌(0).Top;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).Top != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	public double Width
	{
		get
		{
			榵();
			return (this as sg_澍).栌(0).Width;
		}
		set
		{
			榵();
			sg_澍 range = this as sg_澍;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				range.栌(i).Width = value;
			}
		}
	}

	public bool WidthDefined
	{
		get
		{
			榵();
			sg_澍 range = this as sg_澍;
			double first = range.栌(0).Width;
			int count = Count;
			for (int i = 1; i < count; i++)
			{
				if (range.栌(i).Width != first)
				{
					return false;
				}
			}
			return true;
		}
	}

	public sg_瀷 楠()
	{
		return shapes[0].楠();
	}

	public sg_炌 榓()
	{
		return sheet;
	}

	/// <summary>
	/// Reads the sheet's coj field.
	/// </summary>
	public sg_灻 榤()
	{
		return sheet.coj;
	}

	public IEnumerator GetEnumerator()
	{
		榵();
		return ((IEnumerable)shapes).GetEnumerator();
	}

	/// <summary>
	/// Returns the range's shapes in the order produced by the sheet's 歍().査. The z-order methods
	/// below walk this array rather than the list.
	/// </summary>
	private sg_湬.dl[] GetShapesInOrder()
	{
		return sheet.歍().査(this);
	}

	/// <summary>
	/// Walks the ordered array from its end. A shape is moved only when its 槗() result differs from
	/// the entry handled just before it. For [A, B, C], visited as C, B, A, B stays put if B.槗()
	/// returns C. previous is updated even for shapes that are skipped.
	/// </summary>
	public void BringForward()
	{
		榵();
		sg_湬.dl[] ordered = GetShapesInOrder();
		sg_湬.dl previous = null;
		for (int i = ordered.Length - 1; i >= 0; i--)
		{
			sg_湬.dl current = ordered[i];
			if (current.槗() != previous)
			{
				ordered[i].BringForward();
			}
			previous = current;
		}
	}

	/// <summary>
	/// Visits the ordered array from first to last, so the final entry receives the last
	/// BringToFront call.
	/// </summary>
	public void BringToFront()
	{
		榵();
		sg_湬.dl[] ordered = GetShapesInOrder();
		foreach (sg_湬.dl shape in ordered)
		{
			shape.BringToFront();
		}
	}

	public void Delete()
	{
		榵();
		// Count is read once before the loop, so every shape present at the start receives Delete.
		int count = Count;
		for (int i = 0; i < count; i++)
		{
			shapes[i].Delete();
		}
	}

	public void IncrementLeft(double increment)
	{
		榵();
		int count = Count;
		for (int i = 0; i < count; i++)
		{
			shapes[i].IncrementLeft(increment);
		}
	}

	public void IncrementTop(double increment)
	{
		榵();
		int count = Count;
		for (int i = 0; i < count; i++)
		{
			shapes[i].IncrementTop(increment);
		}
	}

	public void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position)
	{
		榵();
		int count = Count;
		for (int i = 0; i < count; i++)
		{
			shapes[i].ScaleHeight(factor, useOriginalSize, position);
		}
	}

	public void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position)
	{
		榵();
		int count = Count;
		for (int i = 0; i < count; i++)
		{
			shapes[i].ScaleWidth(factor, useOriginalSize, position);
		}
	}

	public void 楱(sg_璻 target)
	{
		sheet.査((sg_澍)this, target);
	}

	/// <summary>
	/// Hands this range to the sheet's 槹().SetSelection, passing replace through unchanged.
	/// </summary>
	public void Select(bool replace)
	{
		榵();
		sheet.槹().SetSelection((IShapeRange)this, replace);
	}

	/// <summary>
	/// Works like BringForward in the other direction: it walks from the start and skips a shape
	/// whose 槨() returns the entry handled just before it.
	/// </summary>
	public void SendBackward()
	{
		榵();
		sg_湬.dl[] ordered = GetShapesInOrder();
		sg_湬.dl previous = null;
		for (int i = 0; i < ordered.Length; i++)
		{
			sg_湬.dl current = ordered[i];
			if (current.槨() != previous)
			{
				ordered[i].SendBackward();
			}
			previous = current;
		}
	}

	public void SendToBack()
	{
		榵();
		sg_湬.dl[] ordered = GetShapesInOrder();
		// Goes from last to first, so the first ordered entry receives the last SendToBack call.
		for (int i = ordered.Length - 1; i >= 0; i--)
		{
			ordered[i].SendToBack();
		}
	}

	/// <summary>
	/// Copies the array into a new list and casts each entry to sg_湬.dl. An IShape of another type
	/// throws InvalidCastException.
	/// </summary>
	internal ShapeRange(sg_炌 sheet, IShape[] shapes)
	{
		this.sheet = sheet;
		this.shapes = new List<sg_湬.dl>(shapes.Length);
		for (int i = 0; i < shapes.Length; i++)
		{
			this.shapes.Add((sg_湬.dl)shapes[i]);
		}
	}

	internal ShapeRange(sg_炌 sheet, IShape shape)
	{
		this.sheet = sheet;
		shapes = new List<sg_湬.dl>(1) { (sg_湬.dl)shape };
	}

	/// <summary>
	/// Keeps the caller's list itself, not a copy, so later changes to that list show up in this
	/// range.
	/// </summary>
	internal ShapeRange(sg_炌 sheet, List<sg_湬.dl> shapes)
	{
		this.sheet = sheet;
		this.shapes = shapes;
	}

	/// <summary>
	/// Both arguments must be ShapeRange instances, or the casts throw. The sheet comes from the
	/// first range, and the second range's shapes follow the first's, with duplicates kept.
	/// </summary>
	internal ShapeRange(IShapeRange first, IShapeRange second)
	{
		ShapeRange firstRange = (ShapeRange)first;
		ShapeRange secondRange = (ShapeRange)second;
		sheet = firstRange.sheet;
		shapes = new List<sg_湬.dl>(firstRange.Count + secondRange.Count);
		shapes.AddRange(firstRange.shapes);
		shapes.AddRange(secondRange.shapes);
	}

	/// <summary>
	/// Runs the sheet's 櫧() check; most members call this before touching the list.
	/// </summary>
	public void 榵()
	{
		榓().櫧();
	}

	/// <summary>
	/// Uses List.Contains, so the match relies on the Equals of sg_湬.dl.
	/// </summary>
	internal bool Contains(sg_湬.dl shape)
	{
		return shapes.Contains(shape);
	}
}
