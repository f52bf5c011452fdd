internal partial class sg_炝
{
	internal partial class 淂 : sg_炝.rq
	{
		/// <summary>
		/// Resolves the names A_2 and A_3 to table entries, checks that their categories fit, then
		/// scales A_1 by the from side's factor, maps it between categories and divides by the to
		/// side's factor; any failure sets NA on A_0 and returns 0.0.
		/// </summary>
		private double 査(ref sg_犛.wc A_0, double A_1, sg_皆 A_2, sg_皆 A_3)
		{
			// When A_0.槗() is true, nothing is computed and 0.0 is returned.
			if (!A_0.槗())
			{
				int fromLength = A_2.桲();
				int toLength = A_3.桲();
				if (fromLength == 0 || toLength == 0)
				{
					A_0.査(SpreadsheetGear.ValueError.NA);
					return 0.0;
				}
				double fromFactor = 1.0;
				double toFactor = 1.0;
				int fromPower = 0;
				int toPower = 0;
				int fromIndex = 査(A_2);
				int toIndex = -1;
				int fromCategory;
				int toCategory;
				int tableIndex;
				// A name not found whole, with at least two characters, gets up to three prefix
				// attempts in order: "da", one character found in 梶, and a two-character pair from
				// 棩. Each attempt runs only while fromIndex is still -1.
				if (fromIndex == -1 && fromLength > 1)
				{
					char fromFirstChar = A_2.栿(0);
					int fromPrefixIndex = -1;
					if (fromLength > 2 && A_2.栿(0) == 'd' && A_2.栿(1) == 'a')
					{
						A_2.梶(fromLength - 2);
						fromIndex = 査(A_2);
						if (fromIndex >= 0)
						{
							fromPower = 梃[fromIndex];
							// A remainder whose power entry is 0 takes no prefix, so the index is
							// reset to -1 and later attempts still run.
							if (fromPower == 0)
							{
								fromIndex = -1;
								A_2.査(0, "da");
							}
							else
							{
								fromFactor = 棇[梔];
							}
						}
						else
						{
							A_2.査(0, "da");
						}
					}
					if (fromIndex < 0)
					{
						fromPrefixIndex = 梶.栌(fromFirstChar, 0);
						if (fromPrefixIndex >= 0)
						{
							A_2.梶(fromLength - 1);
							fromIndex = 査(A_2);
							if (fromIndex >= 0)
							{
								fromPower = 梃[fromIndex];
								if (fromPower == 0)
								{
									fromIndex = -1;
									A_2.栌(0, 梶.栿(fromPrefixIndex));
								}
								else
								{
									fromFactor = 棇[fromPrefixIndex];
								}
							}
							else
							{
								A_2.栌(0, 梶.栿(fromPrefixIndex));
							}
						}
					}
					// The pair attempt needs more than two characters so that something remains
					// after the prefix. Its power and factor come from 棘 and 棺 instead of 梃 and 棇.
					if (fromIndex == -1 && fromLength > 2)
					{
						fromPrefixIndex = 査(ref A_2);
						if (fromPrefixIndex >= 0)
						{
							A_2.梶(fromLength - 2);
							fromIndex = 査(A_2);
							if (fromIndex >= 0)
							{
								fromPower = 棘[fromIndex];
								if (fromPower == 0)
								{
									fromIndex = -1;
								}
								else
								{
									fromFactor = 棺[fromPrefixIndex];
								}
							}
						}
					}
				}
				// The to name is resolved only once the from name is found. Otherwise toIndex
				// stays -1 and the check below reports NA.
				if (fromIndex >= 0)
				{
					toIndex = 査(A_3);
					if (toIndex == -1 && toLength > 1)
					{
						char toFirstChar = A_3.栿(0);
						int toPrefixIndex = -1;
						if (toLength > 2 && A_3.栿(0) == 'd' && A_3.栿(1) == 'a')
						{
							A_3.梶(toLength - 2);
							toIndex = 査(A_3);
							if (toIndex >= 0)
							{
								toPower = 梃[toIndex];
								if (toPower == 0)
								{
									toIndex = -1;
									A_3.査(0, "da");
								}
								else
								{
									toFactor = 棇[梔];
								}
							}
							else
							{
								A_3.査(0, "da");
							}
						}
						if (toIndex < 0)
						{
							toPrefixIndex = 梶.栌(toFirstChar, 0);
							if (toPrefixIndex >= 0)
							{
								A_3.梶(toLength - 1);
								toIndex = 査(A_3);
								if (toIndex >= 0)
								{
									toPower = 梃[toIndex];
									if (toPower == 0)
									{
										toIndex = -1;
										A_3.栌(0, 梶.栿(toPrefixIndex));
									}
									else
									{
										toFactor = 棇[toPrefixIndex];
									}
								}
								else
								{
									A_3.栌(0, 梶.栿(toPrefixIndex));
								}
							}
						}
						if (toIndex == -1 && toLength > 2)
						{
							toPrefixIndex = 査(ref A_3);
							if (toPrefixIndex >= 0)
							{
								A_3.梶(toLength - 2);
								toIndex = 査(A_3);
								if (toIndex >= 0)
								{
									toPower = 棘[toIndex];
									if (toPower == 0)
									{
										toIndex = -1;
									}
									else
									{
										toFactor = 棺[toPrefixIndex];
									}
								}
							}
						}
					}
				}
				if (fromIndex == -1 || toIndex == -1)
				{
					A_0.査(SpreadsheetGear.ValueError.NA);
					return 0.0;
				}
				fromCategory = 栝[fromIndex];
				toCategory = 栝[toIndex];
				// A toCategory outside the range 栮[fromIndex]..栿[fromIndex] fails. The exception
				// is when either side is entry 桡 and the other category fits 桲's range; that side
				// is then replaced by 桲 with power 1 and factor 棇[梥].
				if (toCategory < 栮[fromIndex] || toCategory > 栿[fromIndex])
				{
					if (fromIndex == 桡 && toCategory >= 栮[桲] && toCategory <= 栿[桲])
					{
						fromIndex = 桲;
						fromPower = 1;
						fromFactor = 棇[梥];
						fromCategory = 栝[fromIndex];
					}
					else if (toIndex == 桡 && fromCategory >= 栮[桲] && fromCategory <= 栿[桲])
					{
						toIndex = 桲;
						toPower = 1;
						toFactor = 棇[梥];
						toCategory = 栝[toIndex];
					}
					else
					{
						A_0.査(SpreadsheetGear.ValueError.NA);
						return 0.0;
					}
				}
				// This is the offset of toCategory from the lower bound stored for toIndex, and it
				// selects the column of 桐.
				tableIndex = toCategory - 栮[toIndex];
				// A power of 2 squares the prefix factor and a power of 3 cubes it. For example, a
				// factor of 10 with power 3 becomes 1000.
				if (fromPower == 2)
				{
					fromFactor *= fromFactor;
				}
				else if (fromPower == 3)
				{
					fromFactor *= fromFactor * fromFactor;
				}
				if (toPower == 2)
				{
					toFactor *= toFactor;
				}
				else if (toPower == 3)
				{
					toFactor *= toFactor * toFactor;
				}
				// Trace: A_1 = 2 with fromFactor 1000, a 桐 value of 1 and toFactor 10 gives 2 ×
				// 1000 × 1 / 10 = 200.
				A_1 *= fromFactor;
				if (fromCategory <= 4)
				{
					A_1 = 査(A_1, (sg_炝.淂.rx)fromCategory, (sg_炝.淂.rx)toCategory);
				}
				else
				{
					A_1 *= 桐[fromCategory - 5][tableIndex];
				}
				return A_0.梃(A_1 / toFactor);
			}
			return 0.0;
		}
		/// <summary>
		/// Scans 棩 two characters at a time against A_0's first two characters and returns the pair
		/// number. A match at i = 4 returns 2; no match returns -1.
		/// </summary>
		private int 査(ref sg_皆 A_0)
		{
			for (int i = 0; i < 棩.桲(); i += 2)
			{
				if (棩.栿(i) == A_0.栿(0) && 棩.栿(i + 1) == A_0.栿(1))
				{
					return i >> 1;
				}
			}
			return -1;
		}
		/// <summary>
		/// Binary search over 栌 using A_0's comparison result. A result of -1 keeps the lower half
		/// and 1 the upper half. It returns the matching index, or -1 once the range is empty.
		/// </summary>
		private int 査(sg_皆 A_0)
		{
			int low = 0;
			int high = 栌.Length;
			int middle = high / 2;
			while (true)
			{
				switch (A_0.栿(ref 栌[middle]))
				{
				case -1:
					if (middle == low)
					{
						return -1;
					}
					high = middle;
					middle = (low + high) / 2;
					continue;
				case 0:
					return middle;
				case 1:
					break;
				default:
					continue;
				}
				if (middle == high)
				{
					return -1;
				}
				low = middle + 1;
				if (low >= high)
				{
					return -1;
				}
				middle = (low + high) / 2;
			}
		}
	}
}
