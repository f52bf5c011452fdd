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

		internal bool 쐲(ref sg_羒.zf A_0, sg_桀.戈 A_1, int A_2 = 0, int A_3 = 0)
		{
			// Each branch turns the accumulated state into the function's result. Division-based
			// cases report #DIV/0! rather than producing NaN or Infinity.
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
					// These are the n - 1 (sample) forms, so a single value already counts as too
					// few.
					if (dhn < 2)
					{
						A_1.쓹(ref A_0, SpreadsheetGear.ValueError.Div0);
						break;
					}
					// This is a two-pass scheme. The first pass leaves the sum in dgz, and here it
					// becomes the mean. Returning false asks the caller for another pass, and dha
					// is then read as the accumulated spread around that mean. Setting dhm stops
					// the second call from dividing again.
					if (dhm == 0)
					{
						dgz /= (double) dhn;
						dhm = 1;
						// The early return skips the final return true. Callers must treat false
						// as "run again", not as a result.
						return false;
					}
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
				// This case takes the slice from A_3 up to the current value count. An empty slice
				// gives #NUM!.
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
					// The last dhn entries of the frequency array line up with the last dhn
					// entries of the value array. That is why both arrays are indexed from their
					// own end minus count.
					int count = dhn;
					int bestIndex = -1;
					// Starting at 1 means a value must occur at least twice to win. If every value
					// is unique, the result is #N/A.
					int bestFrequency = 1;
					int[] frequencies = this.첿();
					int offset = this.춆() - count;
					for (int i = 0; i < count; i++)
					{
						int frequency = frequencies[offset + i];
						// Strict > keeps the earliest value on a tie.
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
						A_0.쐲(SpreadsheetGear.ValueError.NA);
					}
					break;
				}
				case sg_桀.埭.tv.켔:
				case sg_桀.埭.tv.쿛:
				{
					// The argument at A_2 + 3 is only evaluated when A_0.ᦽ() holds. Otherwise
					// nothing is written.
					int count = this.쿛() - A_3;
					if (A_0.ᦽ())
					{
						double k = A_0.ekm()[A_2 + 3].쿛(ref A_0);
						// An error while evaluating k is cleared and replaced by #VALUE!.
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
								// The range check tests the raw k against count but the integer
								// rank against 1. For example, with count = 5, a k of 5.0 passes
								// and a k of 6 fails.
								if (rank >= 1 && k <= (double) count)
								{
									// This counts back from the end of the slice. With 5 values,
									// rank 1 reads index A_3 + 4 and rank 5 reads index A_3.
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
									// This counts forward from the start of the slice, so rank 1
									// reads index A_3.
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
							// For the quartile forms, an argument in 0..4 is first mapped onto
							// 0..1 in quarter steps. Anything outside 0..4 falls through unchanged
							// and is then rejected by the 0..1 test.
							if (((this.쬱() == sg_桀.埭.tv.텩 || this.쬱() == sg_桀.埭.tv.틷) && position >= 0.0 && position <= 4.0))
							{
								position = A_0.쿛(position) * 0.25;
							}
							if (position >= 0.0 && position <= 1.0)
							{
								// The two scalings give two percentile conventions. For example,
								// with count = 5 and p = 0.3: the (count - 1) form gives 1.2,
								// which blends indices 1 and 2 with a weight of 0.2. The (count +
								// 1) form gives 0.3 * 6 - 1 = 0.8, which blends indices 0 and 1
								// with a weight of 0.8.
								if (this.쬱() == sg_桀.埭.tv.텩 || this.쬱() == sg_桀.埭.tv.킢)
								{
									position *= (double) (count - 1);
								}
								else
								{
									// The (count + 1) form can go below zero for small p. The
									// floor >= 0 test below then returns #NUM!.
									position *= (double) (count + 1);
									position -= 1.0;
								}
								double floor = Math.Floor(position);
								int index = (int) floor;
								// Interpolation needs index + 1, so it is only done while floor is
								// below the last index.
								if (floor >= 0.0 && floor < (double) (count - 1))
								{
									double fraction = position - floor;
									// A fraction within one double epsilon of the position is
									// treated as rounding noise. In that case the exact element is
									// returned and no blend is done.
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
			return true;
		}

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
			// This sorts or arranges only the values from A_0 to the end. Earlier entries belong
			// to another group and are left as they are.
			sg_ꯡ.욇(this.켔(), A_0, this.쿛() - A_0);
		}

		internal static bool 쐲(sg_桀.埭.tv A_0)
		{
			// This relies on the declaration order of tv. Members from index 14 onward are the
			// cases that read an extra argument or an ordered slice, so new members must not be
			// inserted before them.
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

	internal sealed partial class 墴 : sg_錁<sg_桀.墴, sg_桀.墴.tw>, sg_裦<sg_桀.墴>
	{
		[DefaultMember("Item")]
		internal sealed partial class tw : sg_錁<sg_桀.墴, sg_桀.墴.tw>.ef
		{
			private int dhy;

			internal readonly sg_桀.쮈 dhz;

			internal tw(sg_桀.쮈 A_0)
				: base(A_0.千(), 0)
			{
				dhz = A_0;
				this.쓹(true);
			}

			internal sg_桀.墴 쐲(sg_歜 A_0, int A_1)
			{
				// An out-of-range index goes through A_0.ꜷ() before the lookup. The collection's
				// items start at offset dhy in the shared list.
				if (A_1 < 0 || dhy + A_1 >= A_0.duw.읎.Count)
				{
					A_0.ꜷ();
				}
				return A_0.duw.읎.쐲(dhy + A_1);
			}

			internal sg_桀.墴 쐲(int A_0, sg_굯 A_1)
			{
				sg_桀.墴 A_2 = this.쿛();
				A_1.엀(ref A_2.dht);
				A_2.dhu = A_0;
				// First try the name scoped to the given sheet, then fall back to the unscoped
				// (-1) entry. The probe item is released afterwards in either case.
				sg_桀.墴 item = this.즣(A_2);
				if (item == null && A_0 != -1)
				{
					A_2.dhu = -1;
					item = this.즣(A_2);
				}
				this.욇(A_2);
				return item;
			}

			internal override sg_桀.墴 틷()
			{
				return new sg_桀.墴(this);
			}

			internal void 쐲(sg_氣 A_0)
			{
				// The offset is recorded only when the first item is read. It marks where this
				// collection's items begin in the shared list.
				if (this.킢() == 0)
				{
					dhy = A_0.duw.읎.Count;
				}
				sg_桀.墴.uf uf = (sg_桀.墴.uf) A_0.ᭋ();
				// The file stores the sheet 1-based, with 0 for none. Subtracting 1 gives the -1
				// "no sheet" value.
				int sheetIndex = A_0.dvw() - 1;
				A_0.펾(2);
				int nameLength = A_0.힡();
				int nameOptions = A_0.힡();
				sg_桀.ur ur = null;
				sg_桀.墴 item = this.쿛();
				A_0.쐲(nameLength, nameOptions, ref item.dht);
				this.즣().읎(ref item.dht);
				byte[] bytes = null;
				if (A_0.칍() > 0)
				{
					// A formula that is not kept is still skipped by its length. Otherwise the
					// reader would be misaligned for the next record.
					if (this.dhz.즣())
					{
						int formulaLength = A_0.ᭋ();
						if (formulaLength > 0)
						{
							if (A_0.틷().SaveLinkValues || this.dhz.죜())
							{
								ur = A_0.펾().fab.쐲(formulaLength, A_0, item, false, true, sg_荵.쓹, null, true, false, false, false);
							}
							else
							{
								A_0.펾(formulaLength);
							}
						}
					}
					else
					{
						// When the link is not of this kind, the rest of the record is kept as raw
						// bytes so it can be written back unchanged.
						bytes = A_0.쩪(A_0.칍());
					}
				}
				item.쐲(sheetIndex, ur, uf, bytes);
				if ((uf & sg_桀.墴.uf.정) != 0)
				{
					this.dhz.욇().dun = true;
				}
				if (!this.dhz.쬱())
				{
					sg_굯 parser = new sg_굯(this.쬱().ⱥ(), item.dht);
					sg_ꟾ reference;
					// A name that reads as an A1 reference would be confused with a cell address.
					// A '_' is put at index 0 to prevent this.
					if (parser.쐲(0, 0, out reference, SpreadsheetGear.ReferenceStyle.A1))
					{
						item.dht.쓹(0, '_');
					}
				}
				item = this.읎(item);
				A_0.duw.읎.쐲(item);
			}

			internal void 쐲(cl A_0)
			{
				A_0.엀(new sg_䧯(delegate
				{
					if (A_0.apn() == "ddeItems")
					{
						A_0.쓹(new sg_䧯(delegate
						{
							if (A_0.apn() == "ddeItem")
							{
								sg_桀.墴 item = this.쿛();
								item.쐲(A_0);
								item = this.읎(item);
								A_0.쩪().bbh.읎.쐲(item);
								this.죜().핌();
								return;
							}
							A_0.apv();
						}));
						return;
					}
					A_0.apv();
				}));
			}

			internal void 쐲(cs A_0)
			{
				A_0.쓹("ddeItems");
				this.쐲(delegate(sg_桀.墴 xk)
				{
					xk.쐲(A_0);
				});
				A_0.즣();
			}

			internal void 쓹(cl A_0)
			{
				A_0.엀(new sg_䧯(delegate
				{
					if (A_0.apn() == "oleItems")
					{
						A_0.쓹(new sg_䧯(delegate
						{
							if (A_0.apn() == "oleItem")
							{
								sg_桀.墴 item = this.쿛();
								item.쓹(A_0);
								item = this.읎(item);
								A_0.쩪().bbh.읎.쐲(item);
								this.죜().핌();
								return;
							}
							A_0.apv();
						}));
						return;
					}
					A_0.apv();
				}));
			}

			internal void 쓹(cs A_0)
			{
				A_0.쓹("oleItems");
				this.쐲(delegate(sg_桀.墴 xk)
				{
					xk.쓹(A_0);
				});
				A_0.즣();
			}

			internal void 엀(cl A_0)
			{
				// The owning link is set only for the duration of the read, so items can resolve
				// against it. It is then cleared again.
				this.쬱().쐲(dhz);
				A_0.쓹(new sg_䧯(delegate
				{
					if (A_0.apn() == "definedName")
					{
						sg_桀.墴 item = this.쿛();
						item.엀(A_0);
						item = this.읎(item);
						A_0.쩪().bbh.읎.쐲(item);
						this.죜().핌();
						return;
					}
					A_0.apv();
				}));
				this.쬱().쐲((sg_桀.쮈) null);
			}

			internal void 엀(cs A_0)
			{
				if (this.킢() != 0)
				{
					this.쬱().쐲(dhz);
					A_0.쓹("definedNames");
					this.쐲(delegate(sg_桀.墴 xk)
					{
						xk.엀(A_0);
					});
					A_0.즣();
					this.쬱().쐲((sg_桀.쮈) null);
				}
			}

			internal void 쐲()
			{
				this.쓹(delegate(sg_桀.墴 xk)
				{
					xk.쓹(true);
				});
			}

			internal void 쐲(sg_暲 A_0)
			{
				this.쓹(delegate(sg_桀.墴 xk)
				{
					xk.쐲(A_0);
				});
			}

			internal sg_桀.墴 쐲(int A_0, sg_굯 A_1, string A_2, sg_桀.ur A_3, sg_桀.瑸 A_4, sg_桀.墴.uf A_5)
			{
				sg_桀.墴 item = this.쿛();
				if (A_2 != null)
				{
					item.dht.정(A_2);
				}
				else
				{
					A_1.엀(ref item.dht);
				}
				item.쐲(A_0, A_3, A_5, null);
				item = this.읎(item);
				// An existing entry is rebound unless it is already bound to this same target.
				if (item.䴋() != 0 && (object) item.dhr == (object) A_4)
					return item;
				item.쓹(false);
				return item;
			}
		}

		private sg_桀.墴.uf dhp;

		private bool dhq;

		private sg_桀.瑸 dhr;

		private int dhs;

		private sg_겨 dht;

		private int dhu;

		private sg_桀.ur dhv;

		private int dhw;

		private byte[] dhx;

		bool sg_裦<sg_桀.墴>.芮(sg_桀.墴 A_0)
		{
			return 쐲(A_0);
		}

		internal 墴(sg_桀.墴.tw A_0)
			: base(A_0)
		{
			dhs = -1;
			dht = sg_겨.eux;
		}

		internal SpreadsheetGear.CustomFunctions.Function 욇()
		{
			return this.吊().fab.쐲(쐲(true));
		}

		internal bool 읎()
		{
			return dhs >= 0;
		}

		internal string 쐲(bool A_0)
		{
			// The argument picks between the full text and the text from offset 6. The offset form
			// is only used when dht.쬱() holds.
			return dht.춆((A_0 || !dht.쬱()) ? 0 : 6);
		}

		internal sg_桀.瑸 정()
		{
			return dhr;
		}

		internal sg_桀.쮈 쬱()
		{
			return this.剼().dhz;
		}

		internal bool 죜()
		{
			return this.쬱().쬱();
		}

		internal sg_桀.ur 쯸()
		{
			return dhv;
		}

		internal sg_桀.矌 첿()
		{
			if (dhr != null)
			{
				return dhr.ᠯ();
			}
			if (dhv != null)
			{
				return dhv.쿛();
			}
			return sg_桀.矌.쐲;
		}

		internal override sg_桀.墴 킢()
		{
			return this;
		}

		internal override void 檕()
		{
			this.쬱().哑();
			if (dhv != null)
			{
				dhv.绋();
			}
		}

		internal sg_겨 즣()
		{
			return dht;
		}

		internal void 쐲(ref sg_겨 A_0, bool A_1)
		{
			if (A_1 || !dht.쬱())
			{
				A_0.쓹(ref dht);
			}
			else
			{
				A_0.엀(ref dht);
			}
		}

		internal int 쩪()
		{
			return dhu;
		}

		internal sg_桀.ur.ut 쐲(ref sg_羒.zf A_0, int A_1, sg_桀.拏 A_2, bool A_3)
		{
			if (dhr != null)
			{
				return dhr.쐲(ref A_0, A_1, A_2, A_3);
			}
			if (dhv != null && A_0.쐲((object) dhv))
			{
				sg_桀.ur.ut result = dhv.邬(ref A_0, A_1, A_2, A_3);
				A_0.쓹((object) dhv);
				return result;
			}
			return sg_桀.ur.ut.쓹 | sg_桀.ur.ut.엀;
		}

		internal override void 텩()
		{
			base.텩();
			dhr = null;
			dht = sg_겨.eux;
			dhv = null;
			dhp = sg_桀.墴.uf.쐲;
			dhq = false;
			dhu = 0;
		}

		internal override void 툰(sg_桀.墴 A_0)
		{
			this.쐲(ref A_0.dht, A_0.dhu, A_0.dhv, A_0.dhp, sg_㣕.쐲(A_0.dhx));
		}

		internal void 쐲(ref sg_겨 A_0, int A_1, sg_桀.ur A_2, sg_桀.墴.uf A_3, byte[] A_4)
		{
			dht = new sg_겨(ref A_0);
			this.쐲(A_1, A_2, A_3, A_4);
		}

		internal void 쐲(int A_0, sg_桀.ur A_1, sg_桀.墴.uf A_2, byte[] A_3)
		{
			dhp = A_2;
			dhu = A_0;
			dhv = A_1;
			dhx = A_3;
			this.埭();
		}

		internal sg_桀.矌 춆()
		{
			쓹(false);
			return this.첿();
		}

		internal sg_桀.奻 쐲(sg_暲 A_0, int A_1, int A_2)
		{
			sg_桀.쮈 owner = this.쬱();
			sg_桀.쮈.xq first = null;
			sg_桀.쮈.xq last = null;
			if (A_1 >= 0 && A_2 >= 0)
			{
				first = owner.쐲(A_1);
				last = owner.쐲(A_2);
			}
			return A_0.ᦽ().쐲(owner, first, last, false);
		}

		internal override void 歜()
		{
			dht = sg_겨.eux;
			if (dhv != null)
			{
				dhv.臧(this.쬱().亙());
			}
			this.쬱().圦();
		}

		internal void 쐲(sg_暲 A_0)
		{
			if (dhr != null && (object) dhr.千() == (object) A_0)
			{
				쓹(true);
			}
		}

		internal void 쓹(bool A_0)
		{
			sg_桀.墴.tw collection = this.剼();
			sg_羒 calc = collection.쬱().fab;
			sg_桀.쮈 link = collection.dhz;
			sg_暲 source = link.쿛();
			sg_桀.瑸 target = null;
			int sheet = dhu;
			sg_桀.ur formula = dhv;
			// Rebinding first tries a name on the recorded sheet, then a workbook-level name. On
			// the fallback the sheet becomes -1.
			if (source != null && !link.죜())
			{
				if (sheet >= 0 && sheet < source.Ↄ())
				{
					target = source.ᠯ().쐲(dht, source.엀(sheet), true);
				}
				else
				{
					sheet = -1;
				}
				if (target == null)
				{
					target = source.ᠯ().쐲(dht, (sg_杹) null, true);
					if (target != null)
					{
						sheet = -1;
					}
				}
				// Without a resolved target, or with link values not saved, no cached formula is
				// kept.
				if (target == null || !this.千().SaveLinkValues)
				{
					formula = null;
				}
			}
			// The state is only touched on a real change, which avoids needless recalculation.
			if ((object) target != (object) dhr || sheet != dhu || (object) formula != (object) dhv)
			{
				bool recalculate = false;
				sg_桀.矌 previousKind = this.첿();
				uint state = this.噟();
				if ((object) target != (object) dhr)
				{
					if (target != null && this.千().SaveLinkValues)
					{
						bool savedFlag = calc.풅();
						formula = null;
						sg_桀.ur sourceFormula = target.ᝨ();
						if (sourceFormula != null)
						{
							// The source name's formula is copied into this workbook's context.
							// When no copy results, a #REF! formula is used instead.
							sg_桀.嬉 copier = new sg_桀.嬉(source.엀(0), collection.dhz.千().엀(0), false, default(sg_ꣅ), default(sg_ꣅ), false, false);
							recalculate = calc.eek.쐲() == 0 && state != 0u;
							copier.쐲(true);
							formula = copier.쐲(sourceFormula, 0, 0, 0, 0, sg_荵.쓹, (sg_杹) null, false);
						}
						if (formula == null)
						{
							formula = calc.쓹((sg_桀.ur) calc.쐲(SpreadsheetGear.ValueError.Ref));
						}
						// This restores the calc flag that was saved before the copy.
						calc.욇(savedFlag);
					}
					dhr = target;
				}
				if ((object) formula != (object) dhv)
				{
					// Formulas are attached or detached only while state is nonzero.
					if (state != 0u)
					{
						if (formula != null)
						{
							formula.绋();
						}
						if (dhv != null)
						{
							dhv.臧(this.吊().fab);
						}
					}
					dhv = formula;
				}
				dhu = sheet;
				base.쐲(state);
				if (A_0 && state != 0u)
				{
					if (sg_桀.쓹(previousKind))
					{
						calc.훚();
					}
					calc.ᠯ();
				}
				if (recalculate)
				{
					calc.핌();
				}
			}
		}

		/// <summary>
		/// The hash covers the same fields as the equality test below, the name and the sheet.
		/// </summary>
		public override int GetHashCode()
		{
			return sg_詴.쐲(dht.텩(), dhu);
		}

		internal bool 쐲(sg_桀.墴 A_0)
		{
			return this.僮().욇(ref dht, ref A_0.dht) && dhu == A_0.dhu;
		}

		internal void 쐲(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			if (dhr != null)
			{
				dhr.쐲(ref A_0, A_1);
				return;
			}
			bool flag;
			int num2;
			// dhs guards against re-entry through a circular name. When the guard refuses, the
			// error value is returned.
			if (dhv != null && A_0.쐲((object) this, ref dhs, out flag, out num2))
			{
				dhv.ꊍ(ref A_0, A_1);
				A_0.쐲((object) this, ref dhs, flag, num2);
				return;
			}
			((sg_桀.戈) A_1).쓹(ref A_0, this.엀());
		}

		/// <summary>
		/// An unresolved name gives #NAME?. For a link where 죜() holds, it gives #REF! instead.
		/// </summary>
		private SpreadsheetGear.ValueError 엀()
		{
			if (!this.죜())
			{
				return SpreadsheetGear.ValueError.Name;
			}
			return SpreadsheetGear.ValueError.Ref;
		}

		internal void 쓹(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			if (dhr != null)
			{
				dhr.쐲(ref A_0, A_1);
				return;
			}
			bool flag;
			int num2;
			if (dhv != null && A_0.쐲((object) this, ref dhs, out flag, out num2))
			{
				dhv.镖(ref A_0, A_1);
				A_0.쐲((object) this, ref dhs, flag, num2);
				return;
			}
			((sg_桀.戈) A_1).쓹(ref A_0, this.엀());
		}

		internal void 쐲(ref sg_羒.zf A_0)
		{
			if (dhr != null)
			{
				dhr.엀(ref A_0);
				return;
			}
			if (dhv != null && this.켔())
			{
				dhw = A_0.eko();
				dhv.餹(ref A_0);
				return;
			}
			if (this.읎() && dhw > 0 && dhw == A_0.eko())
			{
				dhw = 0;
				this.칍();
				A_0.え();
			}
			else
			{
				A_0.え();
				A_0.㐫();
				((sg_桀.戈) A_0.켔()).쓹(ref A_0, this.엀());
			}
		}

		internal void 칍()
		{
			dhs = -1;
		}

		/// <summary>
		/// This claims the guard once. It returns false if evaluation is already in progress (dhs
		/// is not -1).
		/// </summary>
		internal bool 켔()
		{
			if (dhs != -1)
			{
				return false;
			}
			dhs = 0;
			return true;
		}

		internal void 쓹(ref sg_羒.zf A_0)
		{
			if (dhv != null && this.켔())
			{
				dhv.羒(ref A_0);
				this.칍();
			}
		}

		internal void 쐲(out sg_굯 A_0)
		{
			A_0 = new sg_굯(this.吊().ⱥ(), dht);
		}

		internal void 쐲(cl A_0)
		{
			sg_桀.墴.ug ug = new sg_桀.墴.ug();
			ug.dil = A_0;
			ug.dim = this;
			dhp = sg_桀.墴.uf.죜;
			ug.dil.쐲(new sg_䧯(ug.쐲));
			ug.dil.엀(new sg_䧯(ug.쓹));
			this.埭();
		}

		internal void 쓹(cl A_0)
		{
			sg_桀.墴.uh uh = new sg_桀.墴.uh();
			uh.din = A_0;
			uh.쓹 = this;
			dhp = sg_桀.墴.uf.정;
			uh.din.쐲(new sg_䧯(uh.쐲));
			uh.din.apw();
			this.埭();
		}

		internal void 엀(cl A_0)
		{
			sg_桀.墴.ui ui = new sg_桀.墴.ui();
			ui.dio = A_0;
			ui.쓹 = this;
			ui.욇 = this.吊();
			ui.욇.fag.정(0);
			ui.엀 = -1;
			ui.dio.쐲(new sg_䧯(ui.쐲));
			sg_桀.ur ur = null;
			if (ui.욇.fag.즣() != 0)
			{
				sg_굯 parser = new sg_굯(ui.dio.즣(), ui.욇.fag);
				sg_羒 fab = ui.욇.fab;
				parser.읎('=');
				ur = fab.쐲(ref parser, this.千().읎(0), 0, 0, sg_荵.쓹, SpreadsheetGear.ReferenceStyle.A1, null, (sg_羒.zb.zc) 2, false, true, false, false);
			}
			this.쐲(ui.엀, ur, (sg_桀.墴.uf) 0, null);
		}

		internal void 쐲(cs A_0)
		{
			A_0.쓹("ddeItem");
			A_0.쓹("name", ref dht);
			if ((dhp & sg_桀.墴.uf.읎) != 0)
			{
				A_0.쐲("ole", true);
			}
			if ((dhp & sg_桀.墴.uf.엀) != 0)
			{
				A_0.쐲("advise", true);
			}
			if ((dhp & sg_桀.墴.uf.욇) != 0)
			{
				A_0.쐲("preferPic", true);
			}
			A_0.즣();
		}

		internal void 쓹(cs A_0)
		{
			A_0.쓹("oleItem");
			A_0.쓹("name", ref dht);
			if (dhq)
			{
				A_0.쐲("icon", true);
			}
			if ((dhp & sg_桀.墴.uf.엀) != 0)
			{
				A_0.쐲("advise", true);
			}
			if ((dhp & sg_桀.墴.uf.욇) != 0)
			{
				A_0.쐲("preferPic", true);
			}
			A_0.즣();
		}

		internal void 엀(cs A_0)
		{
			A_0.쓹("definedName");
			A_0.쓹("name", ref dht);
			if (dhv is sg_桀.杁 || dhv is sg_桀.檕)
			{
				if (this.千().SaveLinkValues)
				{
					sg_뛃 book = this.吊();
					book.fag.정(0);
					book.fag.욇('=');
					book.fab.쐲(ref book.fab.efx().ehj, this.千().엀(0), 0, 0, dhv, SpreadsheetGear.ReferenceStyle.A1, ref book.fag);
					A_0.쓹("refersTo", ref book.fag);
				}
			}
			if (dhu >= 0 && dhu < this.쬱().켔())
			{
				A_0.쐲("sheetId", dhu);
			}
			A_0.즣();
		}

		internal void 쐲(sg_氣 A_0, int A_1)
		{
			this.쩪(A_1);
			A_0.쐲((sg_氣.xy) 35);
			A_0.ᝨ((int) dhp);
			// This writes the sheet 1-based, with 0 meaning no sheet or out of range, mirroring
			// the read above.
			A_0.ᝨ((dhu >= 0 && dhu < this.쬱().켔()) ? (dhu + 1) : 0);
			A_0.ᠯ(2);
			A_0.dva.정(ref dht);
			int builtInIndex = this.僮().정(ref A_0.dva);
			// A built-in name is written as a single character holding its index instead of its
			// text.
			if (builtInIndex >= 0)
			{
				A_0.dva.정(1);
				A_0.dva.쐲(0, (char) builtInIndex);
			}
			int length = A_0.dva.즣();
			int wide = A_0.dva.읎() ? 0 : 1;
			A_0.핌(length);
			A_0.핌(wide);
			A_0.쐲(ref A_0.dva, length, wide);
			if (dhv is sg_桀.杁 || dhv is sg_桀.檕)
			{
				if (this.千().SaveLinkValues)
				{
					sg_羒 fab = A_0.펾().fab;
					sg_桀.徳.욇 head;
					sg_桀.徳.욇 tail;
					A_0.펾().fab.쐲(dhv, true, false, out head, out tail);
					A_0.ᝨ(head.쓹());
					A_0.쓹(head.쐲(), 0, head.쓹());
					if (tail.쓹() != 0)
					{
						A_0.쓹(tail.쐲(), 0, tail.쓹());
					}
				}
			}
			else if (!this.죜())
			{
				A_0.ᝨ(0);
			}
			else if (dhx != null)
			{
				A_0.쐲(dhx);
			}
			A_0.쯸();
		}

		[SpecialName]
		internal sg_桀.墴.uf 쿛()
		{
			return dhp;
		}
	}
}
