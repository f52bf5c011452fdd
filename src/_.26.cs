/*
 * Computes the final result of an aggregate held in struct 埭 and writes it through an sg_桀.戈 or as
 * an error on the sg_羒.zf context. The accessors expose the frequency and value arrays and their
 * counters. Method 쐲 switches on the tv kind and derives the result from the running sum dgz, the
 * count dhn, dha and the values buffer 켔() between A_3 and 쿛(). Kinds that divide dha need two
 * calls: the first turns dgz into dgz / dhn and returns false, and the second uses dha.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

internal partial class sg_桀
{
	internal partial struct 埭
	{
		internal int[] 첿()
		{
			return dhf;
		}

		internal int 춆()
		{
			return dhg;
		}

		internal void 쩪(int A_0)
		{
			dhg = A_0;
		}

		internal int 칍()
		{
			return dhh;
		}

		internal double[] 켔()
		{
			return dhi;
		}

		internal int 쿛()
		{
			return dhj;
		}

		internal void 쬱(int A_0)
		{
			dhj = A_0;
		}

		internal int 킢()
		{
			return dhk;
		}

		/// <summary>
		/// Returns false only to ask for another call in the dha-based kinds; every other path
		/// writes a value or an error and returns true. A_2 locates the extra argument, and A_3 is
		/// the start of the values slice.
		/// </summary>
		internal bool 쐲(ref sg_羒.zf A_0, sg_桀.戈 A_1, int A_2 = 0, int A_3 = 0)
		{
			switch (쬱())
			{
				case sg_桀.埭.tv.죜:
				case sg_桀.埭.tv.쬱:
					A_1.욇(ref A_0, ref dgz);
					break;
				case sg_桀.埭.tv.엀:
				case sg_桀.埭.tv.욇:
					A_1.쓹((double) dhn);
					break;
				case sg_桀.埭.tv.쓹:
					// Dividing by a zero count reports Div0 rather than producing NaN.
					if (dhn == 0)
					{
						A_1.쓹(ref A_0, SpreadsheetGear.ValueError.Div0);
						break;
					}
					A_1.쐲(ref A_0, dgz / ((double) dhn));
					break;
				case sg_桀.埭.tv.읎:
				case sg_桀.埭.tv.정:
					A_1.쓹(dgz);
					break;
				case sg_桀.埭.tv.즣:
					// Kinds that divide by dhn - 1 need at least two items, so a count of 0 or 1
					// gives Div0.
					if (dhn < 2)
					{
						A_1.쓹(ref A_0, SpreadsheetGear.ValueError.Div0);
						break;
					}
					// dhm marks the pass: at 0, dgz is replaced by dgz / dhn (for example 12 / 4 =
					// 3) and the method stops so the caller can call it again.
					if (dhm == 0)
					{
						dgz /= (double) dhn;
						dhm = 1;
						return false;
					}
					// Example: dha = 8 and dhn = 3 gives Math.Sqrt(8 / 2) = 2.
					A_1.쐲(ref A_0, Math.Sqrt(dha / ((double) (dhn - 1))));
					break;
				case sg_桀.埭.tv.쩪:
					if (dhn == 0)
					{
						A_1.쓹(ref A_0, SpreadsheetGear.ValueError.Div0);
						break;
					}
					if (dhm == 0)
					{
						dgz /= (double) dhn;
						dhm = 1;
						return false;
					}
					A_1.쐲(ref A_0, Math.Sqrt(dha / ((double) dhn)));
					break;
				case sg_桀.埭.tv.쯸:
					if (dhn < 2)
					{
						A_1.쓹(ref A_0, SpreadsheetGear.ValueError.Div0);
						break;
					}
					if (dhm == 0)
					{
						dgz /= (double) dhn;
						dhm = 1;
						return false;
					}
					A_1.쐲(ref A_0, dha / ((double) (dhn - 1)));
					break;
				case sg_桀.埭.tv.첿:
					if (dhn == 0)
					{
						A_1.쓹(ref A_0, SpreadsheetGear.ValueError.Div0);
						break;
					}
					if (dhm == 0)
					{
						dgz /= (double) dhn;
						dhm = 1;
						return false;
					}
					A_1.쐲(ref A_0, dha / ((double) dhn));
					break;
				case sg_桀.埭.tv.춆:
				{
					int start = A_3;
					int count = this.쿛() - start;
					if (count != 0)
					{
						A_1.쐲(ref A_0, sg_죜.엀(this.켔(), start, count));
					}
					else
					{
						A_0.쐲(SpreadsheetGear.ValueError.Num);
					}
					break;
				}
				case sg_桀.埭.tv.칍:
				{
					int count = dhn;
					int bestIndex = -1;
					// Starting at 1 means a frequency must be at least 2 to win, and only a
					// strictly greater frequency replaces the current best, so ties keep the
					// earliest index. With frequencies [1, 3, 3], index 1 is chosen.
					int bestFrequency = 1;
					int[] frequencies = this.첿();
					// The last dhn frequency entries line up with the last dhn values, so the same
					// bestIndex is applied from 쿛() - count in the values array.
					int offset = this.춆() - count;
					for (int i = 0; i < count; i++)
					{
						int frequency = frequencies[offset + i];
						if (frequency > bestFrequency)
						{
							bestFrequency = frequency;
							bestIndex = i;
						}
					}
					if (bestIndex >= 0)
					{
						A_1.쐲(ref A_0, this.켔()[this.쿛() - count + bestIndex]);
					}
					else
					{
						// If no frequency is above 1, the result is NA.
						A_0.쐲(SpreadsheetGear.ValueError.NA);
					}
					break;
				}
				case sg_桀.埭.tv.켔:
				case sg_桀.埭.tv.쿛:
				{
					int count = this.쿛() - A_3;
					if (A_0.ᦽ())
					{
						double k = A_0.ekm()[A_2 + 3].쿛(ref A_0);
						// If reading the argument raised an error, the flag is cleared with ekt
						// and Value is reported.
						if (A_0.ekh())
						{
							A_0.ekt();
							A_0.쐲(SpreadsheetGear.ValueError.Value);
						}
						else if (count != 0)
						{
							double[] values = this.켔();
							if (this.쬱() == sg_桀.埭.tv.켔)
							{
								int rank = A_0.킢(k);
								// Both the rank and the raw k must fall in 1..count. With count 5
								// and rank 2, 켔 reads A_3 + 3 and 쿛 reads A_3 + 1.
								if (rank >= 1 && k <= (double) count)
								{
									A_1.쓹(values[A_3 + (count - rank)]);
								}
								else
								{
									A_0.쐲(SpreadsheetGear.ValueError.Num);
								}
							}
							else if (this.쬱() == sg_桀.埭.tv.쿛)
							{
								int rank = A_0.킢(k);
								if (rank >= 1 && k <= (double) count)
								{
									A_1.쓹(values[A_3 + (rank - 1)]);
								}
								else
								{
									A_0.쐲(SpreadsheetGear.ValueError.Num);
								}
							}
						}
						else
						{
							A_0.쐲(SpreadsheetGear.ValueError.Num);
						}
					}
					break;
				}
				case sg_桀.埭.tv.킢:
				case sg_桀.埭.tv.텩:
				case sg_桀.埭.tv.툰:
				case sg_桀.埭.tv.틷:
				{
					int count = this.쿛() - A_3;
					if (A_0.ᦽ())
					{
						double position = A_0.ekm()[A_2 + 3].쿛(ref A_0);
						if (A_0.ekh())
						{
							A_0.ekt();
							A_0.쐲(SpreadsheetGear.ValueError.Value);
						}
						else if (count != 0)
						{
							double[] values = this.켔();
							// For 텩 and 틷, an argument from 0 to 4 is mapped to a fraction from 0
							// to 1 in steps of 0.25.
							if (((this.쬱() == sg_桀.埭.tv.텩 || this.쬱() == sg_桀.埭.tv.틷) && position >= 0.0 && position <= 4.0))
							{
								position = A_0.쿛(position) * 0.25;
							}
							if (position >= 0.0 && position <= 1.0)
							{
								if (this.쬱() == sg_桀.埭.tv.텩 || this.쬱() == sg_桀.埭.tv.킢)
								{
									// For 킢 and 텩, the position is p·(n − 1). With n 5 and p 0.3,
									// this gives 1.2, which yields values[1] + 0.2·(values[2] −
									// values[1]).
									position *= (double) (count - 1);
								}
								else
								{
									// For the other two kinds, the position is p·(n + 1) − 1. With
									// n 5 and p 0.1, this gives −0.4, whose floor of −1 falls
									// through to Num.
									position *= (double) (count + 1);
									position -= 1.0;
								}
								double floor = Math.Floor(position);
								int index = (int) floor;
								if (floor >= 0.0 && floor < (double) (count - 1))
								{
									double fraction = position - floor;
									// A fraction within one double epsilon of the position is
									// treated as an exact index, which avoids interpolating on
									// rounding noise.
									if (fraction <= position * 2.2204460492503131E-16)
									{
										A_1.쓹(values[index]);
									}
									else
									{
										A_1.쐲(ref A_0, values[index] + (values[index + 1] - values[index]) * fraction);
									}
								}
								else if (floor == (double) (count - 1) && sg_죜.쐲(ref position, ref floor) == 0)
								{
									// A floor on the last index is accepted only when sg_죜.쐲
									// returns 0 for the position and the floor; otherwise the case
									// reports Num.
									A_1.쓹(values[index]);
								}
								else
								{
									A_0.쐲(SpreadsheetGear.ValueError.Num);
								}
							}
							else
							{
								A_0.쐲(SpreadsheetGear.ValueError.Num);
							}
						}
						else
						{
							A_0.쐲(SpreadsheetGear.ValueError.Num);
						}
					}
					break;
				}
			}
			// Kind 쐲 has no case, so it writes nothing and still returns true.
			return true;
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to these empty methods are removed in builds
		/// without DEBUG.
		/// </summary>
		[Conditional("DEBUG")]
		private void 엀()
		{
		}

		[Conditional("DEBUG")]
		private void 쓹()
		{
		}

		[Conditional("DEBUG")]
		private void 쐲()
		{
		}

		internal void 즣(int A_0)
		{
			// Passes the part of the values buffer from A_0 up to 쿛() to sg_ꯡ.욇.
			sg_ꯡ.욇(this.켔(), A_0, this.쿛() - A_0);
		}

		internal static bool 쐲(sg_桀.埭.tv A_0)
		{
			// Byte values 14 to 19 are 켔 through 틷, the six kinds that read the extra argument at
			// A_2 + 3.
			return (byte) A_0 >= 14;
		}

		internal enum tt
		{
			쐲,
			쓹,
			엀,
			욇,
			읎,
			정,
			죜,
			즣,
			쩪,
			쬱
		}

		internal struct ts
		{
			internal sg_桀.埭.tt 쐲;

			internal sg_熔 쓹;

			internal sg_ꜷ 엀;

			internal sg_ꣅ 욇;

			internal int 읎;

			internal int 정;

			internal int 죜;
		}

		internal enum tu
		{
			쐲,
			쓹,
			엀
		}

		/// <summary>
		/// Member order sets the byte values, and the threshold check in 쐲 depends on that order.
		/// </summary>
		internal enum tv: byte
		{
			쐲,
			쓹,
			엀,
			욇,
			읎,
			정,
			죜,
			즣,
			쩪,
			쬱,
			쯸,
			첿,
			춆,
			칍,
			켔,
			쿛,
			킢,
			텩,
			툰,
			틷
		}
	}
}
