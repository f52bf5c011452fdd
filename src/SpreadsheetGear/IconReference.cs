using System;
using SpreadsheetGear;

// Left empty on purpose: Workbook.cs still says `using SpreadsheetGear.Data.Core.Icons;` (this class
// lived there in another build). Remove both once that using is gone.
namespace SpreadsheetGear.Data.Core.Icons
{
}

/// <summary>One icon of a built-in icon set (V1 name 脡; readable copy IconReference of another build):
/// 뽔() = index in the set, 삾() = the icon, 쀉() = the set, 뽔(脡) = same set and index.</summary>
class IconReference : IIcon
{
	internal int GetIndex()
	{
		return index;
	}

	internal Icon GetIcon()
	{
		return iconSet.GetIcon(GetIndex());
	}

	internal IconSet GetIconSet()
	{
		return iconSet.GetId();
	}

	internal bool IsSameIcon(IconReference other)
	{
		return GetIndex() == other.GetIndex() && GetIconSet() == other.GetIconSet();
	}

	public override int GetHashCode()
	{
		return HashHelper.Combine((int)GetIconSet(), GetIndex());
	}

	/// <summary>The file names of the built-in icon sets ("3Arrows", "4Rating", ...): 뽔(IconSet) gives the name
	/// (null for Custom), 뽔(string) the set (Custom for an unknown name). Joined from this class's
	/// IconSetEntry.ToName/FromName (no V1 member holds them); V1 callers name it 脡.IconSetNames.</summary>
	internal static class IconSetNames
	{
		internal static string ToName(IconSet iconSet)
		{
			switch (iconSet)
			{
				case IconSet.ThreeArrows:
					return "3Arrows";
				case IconSet.ThreeArrowsGray:
					return "3ArrowsGray";
				case IconSet.ThreeFlags:
					return "3Flags";
				case IconSet.ThreeTrafficLights1:
					return "3TrafficLights1";
				case IconSet.ThreeTrafficLights2:
					return "3TrafficLights2";
				case IconSet.ThreeSigns:
					return "3Signs";
				case IconSet.ThreeSymbols:
					return "3Symbols";
				case IconSet.ThreeSymbols2:
					return "3Symbols2";
				case IconSet.FourArrows:
					return "4Arrows";
				case IconSet.FourArrowsGray:
					return "4ArrowsGray";
				case IconSet.FourRedToBlack:
					return "4RedToBlack";
				case IconSet.FourCRV:
					return "4Rating";
				case IconSet.FourTrafficLights:
					return "4TrafficLights";
				case IconSet.FiveArrows:
					return "5Arrows";
				case IconSet.FiveArrowsGray:
					return "5ArrowsGray";
				case IconSet.FiveCRV:
					return "5Rating";
				case IconSet.FiveQuarters:
					return "5Quarters";
				case IconSet.ThreeStars:
					return "3Stars";
				case IconSet.ThreeTriangles:
					return "3Triangles";
				case IconSet.FiveBoxes:
					return "5Boxes";
			}
			return null;
		}

		internal static IconSet FromName(string name)
		{
			switch (name)
			{
				case "3Arrows":
					return IconSet.ThreeArrows;
				case "3ArrowsGray":
					return IconSet.ThreeArrowsGray;
				case "3Flags":
					return IconSet.ThreeFlags;
				case "3TrafficLights1":
					return IconSet.ThreeTrafficLights1;
				case "3TrafficLights2":
					return IconSet.ThreeTrafficLights2;
				case "3Signs":
					return IconSet.ThreeSigns;
				case "3Symbols":
					return IconSet.ThreeSymbols;
				case "3Symbols2":
					return IconSet.ThreeSymbols2;
				case "4Arrows":
					return IconSet.FourArrows;
				case "4ArrowsGray":
					return IconSet.FourArrowsGray;
				case "4RedToBlack":
					return IconSet.FourRedToBlack;
				case "4Rating":
					return IconSet.FourCRV;
				case "4TrafficLights":
					return IconSet.FourTrafficLights;
				case "5Arrows":
					return IconSet.FiveArrows;
				case "5ArrowsGray":
					return IconSet.FiveArrowsGray;
				case "5Rating":
					return IconSet.FiveCRV;
				case "5Quarters":
					return IconSet.FiveQuarters;
				case "3Stars":
					return IconSet.ThreeStars;
				case "3Triangles":
					return IconSet.ThreeTriangles;
				case "5Boxes":
					return IconSet.FiveBoxes;
			}
			return IconSet.Custom;
		}
	}

	int IIcon.Index
	{
		get { return GetIndex(); }
	}

	internal IconReference(IconReference.IconSetEntry set, int iconIndex)
	{
		iconSet = set;
		index = iconIndex;
	}

	private int index;

	private IconReference.IconSetEntry iconSet;

	internal class IconSetEntry : IIconSet
	{
		internal int GetCount()
		{
			return GetIcons().Length;
		}

		internal IconSet GetId()
		{
			return (IconSet)GetSetIndex();
		}

		internal int GetSetIndex()
		{
			return setIndex;
		}

		internal Icon GetIcon(int iconIndex)
		{
			return GetIcons()[iconIndex];
		}

		internal Icon[] GetIcons()
		{
			return iconSets.GetIcons(GetSetIndex());
		}

		IIcon IIconSet.this[int iconIndex]
		{
			get
			{
				if (iconIndex < 0 || iconIndex >= GetCount())
				{
					throw new IndexOutOfRangeException("Invalid icon index.");
				}
				return new IconReference(this, iconIndex);
			}
		}

		int IIconSet.Count
		{
			get { return GetCount(); }
		}

		IconSet IIconSet.ID
		{
			get { return GetId(); }
		}

		internal IconSetEntry(IconReference.IconSetEntry.IconSetCollection sets, int index)
		{
			iconSets = sets;
			setIndex = index;
		}

		private int setIndex;

		private IconReference.IconSetEntry.IconSetCollection iconSets;

		internal class IconSetCollection : IIconSets
		{
			int IIconSets.Count
			{
				get
				{
					return IconTable.Length - 1;
				}
			}

			IIconSet IIconSets.this[IconSet iconSet]
			{
				get
				{
					if (iconSet == IconSet.Custom)
					{
						throw new ArgumentException("Invalid icon set type.");
					}
					return new IconReference.IconSetEntry(this, (int)iconSet);
				}
			}

			internal Icon[] GetIcons(int setIndex)
			{
				return IconTable[setIndex];
			}

			internal IconReference Find(Icon icon)
			{
				for (int i = 0; i < IconTable.Length; i++)
				{
					Icon[] array = IconTable[i];
					for (int j = 0; j < array.Length; j++)
					{
						if (array[j] == icon)
						{
							return new IconReference(new IconReference.IconSetEntry(this, i), j);
						}
					}
				}
				return null;
			}

			internal IconReference Create(IconSet iconSet, int iconIndex)
			{
				return new IconReference(new IconReference.IconSetEntry(this, (int)iconSet), iconIndex);
			}

			private static readonly Icon[][] IconTable = new Icon[][]
			{
				new Icon[]
				{
					Icon.NoCellIcon
				},
				new Icon[]
				{
					Icon.RedDownArrow,
					Icon.YellowSideArrow,
					Icon.GreenUpArrow
				},
				new Icon[]
				{
					Icon.GrayDownArrow,
					Icon.GraySideArrow,
					Icon.GrayUpArrow
				},
				new Icon[]
				{
					Icon.RedFlag,
					Icon.YellowFlag,
					Icon.GreenFlag
				},
				new Icon[]
				{
					Icon.RedCircleWithBorder,
					Icon.YellowCircle,
					Icon.GreenCircle
				},
				new Icon[]
				{
					Icon.RedTrafficLight,
					Icon.YellowTrafficLight,
					Icon.GreenTrafficLight
				},
				new Icon[]
				{
					Icon.RedDiamond,
					Icon.YellowTriangle,
					Icon.GreenCircle
				},
				new Icon[]
				{
					Icon.RedCrossSymbol,
					Icon.YellowExclamationSymbol,
					Icon.GreenCheckSymbol
				},
				new Icon[]
				{
					Icon.RedCross,
					Icon.YellowExclamation,
					Icon.GreenCheck
				},
				new Icon[]
				{
					Icon.RedDownArrow,
					Icon.YellowDownInclineArrow,
					Icon.YellowUpInclineArrow,
					Icon.GreenUpArrow
				},
				new Icon[]
				{
					Icon.GrayDownArrow,
					Icon.GrayDownInclineArrow,
					Icon.GrayUpInclineArrow,
					Icon.GrayUpArrow
				},
				new Icon[]
				{
					Icon.BlackCircle,
					Icon.GrayCircle,
					Icon.PinkCircle,
					Icon.RedCircle
				},
				new Icon[]
				{
					Icon.OneBar,
					Icon.TwoBars,
					Icon.ThreeBars,
					Icon.FourBars
				},
				new Icon[]
				{
					Icon.BlackCircleWithBorder,
					Icon.RedCircleWithBorder,
					Icon.YellowCircle,
					Icon.GreenCircle
				},
				new Icon[]
				{
					Icon.RedDownArrow,
					Icon.YellowDownInclineArrow,
					Icon.YellowSideArrow,
					Icon.YellowUpInclineArrow,
					Icon.GreenUpArrow
				},
				new Icon[]
				{
					Icon.GrayDownArrow,
					Icon.GrayDownInclineArrow,
					Icon.GraySideArrow,
					Icon.GrayUpInclineArrow,
					Icon.GrayUpArrow
				},
				new Icon[]
				{
					Icon.ZeroBars,
					Icon.OneBar,
					Icon.TwoBars,
					Icon.ThreeBars,
					Icon.FourBars
				},
				new Icon[]
				{
					Icon.WhiteCircleAllWhiteQuarters,
					Icon.CircleWithThreeWhiteQuarters,
					Icon.CircleWithTwoWhiteQuarters,
					Icon.CircleWithOneWhiteQuarter,
					Icon.BlackCircle
				},
				new Icon[]
				{
					Icon.SilverStar,
					Icon.HalfGoldStar,
					Icon.GoldStar
				},
				new Icon[]
				{
					Icon.RedDownTriangle,
					Icon.YellowDash,
					Icon.GreenUpTriangle
				},
				new Icon[]
				{
					Icon.ZeroFilledBoxes,
					Icon.OneFilledBox,
					Icon.TwoFilledBoxes,
					Icon.ThreeFilledBoxes,
					Icon.FourFilledBoxes
				}
			};
		}
	}
}
