using System.Collections.Generic;

/// <summary>
/// The preset gradients of shape fills (brass .. wheat, in PresetGradientType order): their stops,
/// and the preset that a list of stops matches.
/// </summary>
internal static class PresetGradients
{
	/// <summary>
	/// The offset arrives in fixed form and is turned back into a float. Each table offset is
	/// therefore the value the fixed form can hold, not the literal written beside it.
	/// FindPresetType converts both sides the same way, so every table still matches itself.
	/// </summary>
	private static ShapeFill.GradientStop CreateStop(uint offset, int rgb)
	{
		return new ShapeFill.GradientStop(ShapeProperty.FixedToFloat(offset), new ThemeColor(rgb));
	}

	/// <summary>
	/// Without mirror, the shared preset array itself is returned (and reverse has no effect), so
	/// callers must not write into it or the built-in table changes for every later caller.
	/// </summary>
	internal static ShapeFill.GradientStop[] GetStops(SpreadsheetGear.Shapes.PresetGradientType type, bool reverse, bool mirror)
	{
		// The enum value is used directly as an index into presets, so the order of presets must
		// match PresetGradientType numbering.
		if ((int)type < 0 || (int)type >= presets.Length)
		{
			// Any value outside 0 to 23, the 24 table positions, throws. This check runs before
			// mirror or reverse are looked at.
			throw new System.ArgumentException();
		}
		// This is the shared table. The code below only reads from it.
		ShapeFill.GradientStop[] stops = presets[(int)type];
		if (mirror)
		{
			// Only the first stop of each run of equal offsets is counted; a table with offsets 0,
			// 0.5, 0.5, 1 gives 3.
			int distinctCount = 1;
			// Starting the count at 1 counts the first stop. Every table here has at least one
			// stop.
			for (int i = 1; i < stops.Length; i++)
			{
				// Positions are compared as exact floats, so two stops count as one only when
				// their offsets are exactly equal.
				if (stops[i].GetPosition() != stops[i - 1].GetPosition())
				{
					distinctCount++;
				}
			}
			// Every distinct stop goes into the first half, and all but the last are copied again,
			// giving 2n - 1. For 3 distinct stops the result holds 5.
			int resultLength = distinctCount * 2 - 1;
			// Every entry is a newly built stop, so the result shares no stop objects with the
			// table.
			ShapeFill.GradientStop[] result = new ShapeFill.GradientStop[resultLength];
			// previous is null only before the first stop, so the first stop is always taken.
			ShapeFill.GradientStop previous = null;
			int sourceIndex = 0;
			// With reverse, daybreak's first half is roughly 0, 0.15, 0.3 and 0.5. It holds the
			// colours of offsets 1, 0.7, 0.4 and 0 in that order.
			int targetIndex = 0;
			// Daybreak (0, 0.4, 0.7, 1) gives 0, 0.2, 0.35 and 0.5 in the first half, then 0.65,
			// 0.8 and 1: seven stops in all.
			while (sourceIndex < stops.Length)
			{
				ShapeFill.GradientStop stop = stops[sourceIndex];
				// A stop that repeats the previous offset is dropped along with its colour, so the
				// first stop of a run wins.
				if (previous == null || stop.GetPosition() != previous.GetPosition())
				{
					// Offsets are halved into 0 to 0.5, after flipping with 1 - offset when
					// reverse is set; for example, 0.4 becomes 0.2, or 0.3 when reversed. Reversed
					// offsets fall, so they fill the first half from its end and it still rises.
					result[reverse ? distinctCount - 1 - targetIndex++ : targetIndex++] = new ShapeFill.GradientStop((reverse ? 1f - stop.GetPosition() : stop.GetPosition()) / 2f, stop.GetColor());
					previous = stop;
				}
				sourceIndex++;
			}
			// The second half is filled from the end of the first half backwards with offset 1 - x,
			// so the entry at 0.25 yields one at 0.75.
			for (int i = distinctCount; i < resultLength; i++)
			{
				// The entry at 0.5, the last of the first half, is never copied, so the middle
				// colour appears once.
				ShapeFill.GradientStop source = result[resultLength - 1 - i];
				result[i] = new ShapeFill.GradientStop(1f - source.GetPosition(), source.GetColor());
			}
			return result;
		}
		return stops;
	}

	internal static ShapeFill.GradientStop[] GetStops(SpreadsheetGear.Shapes.PresetGradientType type)
	{
		// Neither reversed nor mirrored, so this returns the shared table itself.
		return GetStops(type, false, false);
	}

	/// <summary>
	/// Stops match a preset only when the lists compare equal element by element, with offsets
	/// compared after passing through ShapeProperty.FloatToFixed and colours by Equals. The returned value is the
	/// matching index cast to the enum, and Mixed is returned when nothing matches.
	/// </summary>
	internal static SpreadsheetGear.Shapes.PresetGradientType FindPresetType(IList<ShapeFill.GradientStop> stops)
	{
		// Tables are tried in index order and the first equal one wins. If two tables held the
		// same stops, the later one would never be reported.
		for (int i = 0; i < presets.Length; i++)
		{
			// Passing both offsets through FloatToFixed means two floats that land on the same
			// fixed value compare equal even if they differ slightly. A list that GetStops built
			// with mirror set is compared against the raw tables as well.
			if (ArrayUtil.SequenceEqual<ShapeFill.GradientStop>(presets[i], stops, (left, right) => ShapeProperty.FloatToFixed(left.GetPosition()) == ShapeProperty.FloatToFixed(right.GetPosition()) && left.GetColor().Equals(right.GetColor())))
			{
				return (SpreadsheetGear.Shapes.PresetGradientType)i;
			}
		}
		// Any stop list that no table equals gets Mixed, whatever its length or colours.
		return SpreadsheetGear.Shapes.PresetGradientType.Mixed;
	}

	/// <summary>
	/// The tables must stay declared above presets. Static fields initialise in text order, so
	/// presets would otherwise capture null entries. Every table lists offsets rising from 0 to 1;
	/// the mirror code relies on that order, and FindPresetType compares position by position.
	/// </summary>
	private static readonly ShapeFill.GradientStop[] brass = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 8541696), CreateStop(ShapeProperty.FloatToFixed(0.13f), 16754688), CreateStop(ShapeProperty.FloatToFixed(0.28f), 8541696), CreateStop(ShapeProperty.FloatToFixed(0.43f), 16754688), CreateStop(ShapeProperty.FloatToFixed(0.58f), 8541696), CreateStop(ShapeProperty.FloatToFixed(0.72f), 16754688), CreateStop(ShapeProperty.FloatToFixed(0.87f), 8541696), CreateStop(ShapeProperty.FloatToFixed(1f), 16754688),
	};

	private static readonly ShapeFill.GradientStop[] calmWater = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 13421823), CreateStop(ShapeProperty.FloatToFixed(0.18f), 10079487), CreateStop(ShapeProperty.FloatToFixed(0.36f), 10053375), CreateStop(ShapeProperty.FloatToFixed(0.61f), 13408767), CreateStop(ShapeProperty.FloatToFixed(0.82f), 10079487), CreateStop(ShapeProperty.FloatToFixed(1f), 13421823),
	};

	private static readonly ShapeFill.GradientStop[] chrome = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16777215), CreateStop(ShapeProperty.FloatToFixed(0.16f), 2039583), CreateStop(ShapeProperty.FloatToFixed(0.18f), 16777215), CreateStop(ShapeProperty.FloatToFixed(0.42f), 6513507), CreateStop(ShapeProperty.FloatToFixed(0.53f), 13619151), CreateStop(ShapeProperty.FloatToFixed(0.66f), 13619151), CreateStop(ShapeProperty.FloatToFixed(0.76f), 2039583), CreateStop(ShapeProperty.FloatToFixed(0.79f), 16777215), CreateStop(ShapeProperty.FloatToFixed(1f), 8355711),
	};

	private static readonly ShapeFill.GradientStop[] chromeII = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 13355979), CreateStop(ShapeProperty.FloatToFixed(0.13f), 6250335), CreateStop(ShapeProperty.FloatToFixed(0.21f), 6250335), CreateStop(ShapeProperty.FloatToFixed(0.63f), 16777215), CreateStop(ShapeProperty.FloatToFixed(0.67f), 11711154), CreateStop(ShapeProperty.FloatToFixed(0.69f), 2697513), CreateStop(ShapeProperty.FloatToFixed(0.82f), 7829367), CreateStop(ShapeProperty.FloatToFixed(1f), 15395562),
	};

	private static readonly ShapeFill.GradientStop[] daybreak = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 6201087), CreateStop(ShapeProperty.FloatToFixed(0.4f), 8766207), CreateStop(ShapeProperty.FloatToFixed(0.7f), 12900075), CreateStop(ShapeProperty.FloatToFixed(1f), 16772090),
	};

	private static readonly ShapeFill.GradientStop[] desert = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16555979), CreateStop(ShapeProperty.FloatToFixed(0.13f), 16298057), CreateStop(ShapeProperty.FloatToFixed(0.21f), 16298057), CreateStop(ShapeProperty.FloatToFixed(0.63f), 16705522), CreateStop(ShapeProperty.FloatToFixed(0.67f), 16339616), CreateStop(ShapeProperty.FloatToFixed(0.69f), 12912713), CreateStop(ShapeProperty.FloatToFixed(0.82f), 11812485), CreateStop(ShapeProperty.FloatToFixed(1f), 16298057),
	};

	private static readonly ShapeFill.GradientStop[] earlySunset = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 130), CreateStop(ShapeProperty.FloatToFixed(0.3f), 6684815), CreateStop(ShapeProperty.FloatToFixed(0.65f), 12189798), CreateStop(ShapeProperty.FloatToFixed(0.9f), 16711680), CreateStop(ShapeProperty.FloatToFixed(1f), 16744960),
	};

	private static readonly ShapeFill.GradientStop[] fire = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16773632), CreateStop(ShapeProperty.FloatToFixed(0.45f), 16742912), CreateStop(ShapeProperty.FloatToFixed(0.7f), 16712448), CreateStop(ShapeProperty.FloatToFixed(1f), 5048328),
	};

	private static readonly ShapeFill.GradientStop[] fog = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 8685764), CreateStop(ShapeProperty.FloatToFixed(0.53f), 13950719), CreateStop(ShapeProperty.FloatToFixed(0.83f), 13950719), CreateStop(ShapeProperty.FloatToFixed(1f), 9874324),
	};

	private static readonly ShapeFill.GradientStop[] gold = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 15129772), CreateStop(ShapeProperty.FloatToFixed(0.12f), 15128458), CreateStop(ShapeProperty.FloatToFixed(0.3f), 13085772), CreateStop(ShapeProperty.FloatToFixed(0.45f), 15128458), CreateStop(ShapeProperty.FloatToFixed(0.77f), 13085772), CreateStop(ShapeProperty.FloatToFixed(1f), 15129772),
	};

	private static readonly ShapeFill.GradientStop[] goldII = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16508078), CreateStop(ShapeProperty.FloatToFixed(0.13f), 12423722), CreateStop(ShapeProperty.FloatToFixed(0.21f), 12423722), CreateStop(ShapeProperty.FloatToFixed(0.63f), 16508078), CreateStop(ShapeProperty.FloatToFixed(0.67f), 12423722), CreateStop(ShapeProperty.FloatToFixed(0.69f), 8609303), CreateStop(ShapeProperty.FloatToFixed(0.82f), 10651977), CreateStop(ShapeProperty.FloatToFixed(1f), 16442295),
	};

	private static readonly ShapeFill.GradientStop[] horizon = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 14478325), CreateStop(ShapeProperty.FloatToFixed(0.08f), 8628163), CreateStop(ShapeProperty.FloatToFixed(0.13f), 7770041), CreateStop(ShapeProperty.FloatToFixed(0.21f), 8628163), CreateStop(ShapeProperty.FloatToFixed(0.52f), 16777215), CreateStop(ShapeProperty.FloatToFixed(0.56f), 10249571), CreateStop(ShapeProperty.FloatToFixed(0.58f), 8400941), CreateStop(ShapeProperty.FloatToFixed(0.71f), 12603982), CreateStop(ShapeProperty.FloatToFixed(0.94f), 15456980), CreateStop(ShapeProperty.FloatToFixed(1f), 5580316),
	};

	private static readonly ShapeFill.GradientStop[] lateSunset = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 0), CreateStop(ShapeProperty.FloatToFixed(0.2f), 64), CreateStop(ShapeProperty.FloatToFixed(0.5f), 4194368), CreateStop(ShapeProperty.FloatToFixed(0.75f), 9371712), CreateStop(ShapeProperty.FloatToFixed(0.9f), 15889152), CreateStop(ShapeProperty.FloatToFixed(1f), 16760576),
	};

	private static readonly ShapeFill.GradientStop[] mahogany = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 14070172), CreateStop(ShapeProperty.FloatToFixed(0.3f), 13934188), CreateStop(ShapeProperty.FloatToFixed(0.7f), 10900776), CreateStop(ShapeProperty.FloatToFixed(1f), 6696978),
	};

	private static readonly ShapeFill.GradientStop[] moss = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 14543823), CreateStop(ShapeProperty.FloatToFixed(0.5f), 10270830), CreateStop(ShapeProperty.FloatToFixed(1f), 1403667),
	};

	private static readonly ShapeFill.GradientStop[] nightfall = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 0), CreateStop(ShapeProperty.FloatToFixed(0.4f), 660108), CreateStop(ShapeProperty.FloatToFixed(0.7f), 1580231), CreateStop(ShapeProperty.FloatToFixed(0.88f), 7341524), CreateStop(ShapeProperty.FloatToFixed(1f), 9190801),
	};

	private static readonly ShapeFill.GradientStop[] ocean = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 251048), CreateStop(ShapeProperty.FloatToFixed(0.25f), 2217696), CreateStop(ShapeProperty.FloatToFixed(0.75f), 34790), CreateStop(ShapeProperty.FloatToFixed(1f), 23743),
	};

	private static readonly ShapeFill.GradientStop[] parchment = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16773073), CreateStop(ShapeProperty.FloatToFixed(0.65f), 15789013), CreateStop(ShapeProperty.FloatToFixed(1f), 13747103),
	};

	private static readonly ShapeFill.GradientStop[] peacock = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 3381759), CreateStop(ShapeProperty.FloatToFixed(0.16f), 52428), CreateStop(ShapeProperty.FloatToFixed(0.47f), 10066431), CreateStop(ShapeProperty.FloatToFixed(0.6f), 3041170), CreateStop(ShapeProperty.FloatToFixed(0.71f), 3355596), CreateStop(ShapeProperty.FloatToFixed(0.81f), 1143039), CreateStop(ShapeProperty.FloatToFixed(1f), 26265),
	};

	private static readonly ShapeFill.GradientStop[] rainbow = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 10879915), CreateStop(ShapeProperty.FloatToFixed(0.21f), 530939), CreateStop(ShapeProperty.FloatToFixed(0.35f), 1740104), CreateStop(ShapeProperty.FloatToFixed(0.52f), 16776960), CreateStop(ShapeProperty.FloatToFixed(0.73f), 15613719), CreateStop(ShapeProperty.FloatToFixed(0.88f), 15210342), CreateStop(ShapeProperty.FloatToFixed(1f), 10879915),
	};

	private static readonly ShapeFill.GradientStop[] rainbowII = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16724889), CreateStop(ShapeProperty.FloatToFixed(0.25f), 16737843), CreateStop(ShapeProperty.FloatToFixed(0.5f), 16776960), CreateStop(ShapeProperty.FloatToFixed(0.75f), 108431), CreateStop(ShapeProperty.FloatToFixed(1f), 3368703),
	};

	private static readonly ShapeFill.GradientStop[] sapphire = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 130), CreateStop(ShapeProperty.FloatToFixed(0.13f), 18431), CreateStop(ShapeProperty.FloatToFixed(0.28f), 130), CreateStop(ShapeProperty.FloatToFixed(0.43f), 18431), CreateStop(ShapeProperty.FloatToFixed(0.58f), 130), CreateStop(ShapeProperty.FloatToFixed(0.72f), 18431), CreateStop(ShapeProperty.FloatToFixed(0.87f), 130), CreateStop(ShapeProperty.FloatToFixed(1f), 18431),
	};

	private static readonly ShapeFill.GradientStop[] silver = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16777215), CreateStop(ShapeProperty.FloatToFixed(0.07f), 15132390), CreateStop(ShapeProperty.FloatToFixed(0.32f), 8225942), CreateStop(ShapeProperty.FloatToFixed(0.47f), 15132390), CreateStop(ShapeProperty.FloatToFixed(0.85f), 8225942), CreateStop(ShapeProperty.FloatToFixed(1f), 15132390),
	};

	private static readonly ShapeFill.GradientStop[] wheat = new ShapeFill.GradientStop[]
	{
		CreateStop(ShapeProperty.FloatToFixed(0f), 16509639), CreateStop(ShapeProperty.FloatToFixed(0.18f), 16705522), CreateStop(ShapeProperty.FloatToFixed(0.36f), 16435069), CreateStop(ShapeProperty.FloatToFixed(0.61f), 16492925), CreateStop(ShapeProperty.FloatToFixed(0.82f), 16503964), CreateStop(ShapeProperty.FloatToFixed(1f), 16705522),
	};

	/// <summary>
	/// Position here is the PresetGradientType value, used by GetStops and FindPresetType, so
	/// entries must not be reordered or removed.
	/// </summary>
	private static readonly ShapeFill.GradientStop[][] presets = new ShapeFill.GradientStop[][]
	{
		brass, calmWater, chrome, chromeII, daybreak, desert, earlySunset, fire, fog, gold, goldII, horizon, lateSunset, mahogany, moss, nightfall, ocean, parchment, peacock, rainbow, rainbowII, sapphire, silver, wheat,
	};
}
