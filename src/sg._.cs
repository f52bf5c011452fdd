internal partial class sg_桀
{
	internal sealed partial class 鶫 : sg_桀.sk
	{
		/// <summary>
		/// Evaluates the arguments cell by cell when some of them carry the dqs flag. Flagged
		/// arguments set the result's column and row counts. Unflagged arguments are copied once
		/// into a scratch block. Then every cell is evaluated in turn through the per-cell overload
		/// below, and the filled result replaces the first argument's slot.
		/// </summary>
		private void 쐲(ref sg_羒.zf A_0, int A_1)
		{
			// Does nothing when A_0.ᦽ() is false, so an error that is already set stays as it is.
			if (!A_0.ᦽ())
			{
				return;
			}
			int columnCount = 0;
			int rowCount = 0;
			// The column and row positions are overwritten for each cell, so they are saved here
			// and restored after the loops.
			int savedColumn = A_0.eho;
			int savedRow = A_0.ehp;
			sg_桀.狪 results = null;
			bool savedState = A_0.㓲();
			A_0.즣(this.켔());
			// The scratch block is the last 켔() slots ending at ekp(). With ekp() at 10 and four
			// arguments, it covers slots 7 to 10, one per argument. It is released by 죜 at the
			// end.
			int scratchStart = A_0.ekp() - this.켔() + 1;
			bool firstIsScalar = false;
			for (int i = 0; i < this.켔(); i++)
			{
				sg_桀.爣 argument = A_0.ekm()[A_1 + i];
				// A flagged argument is not copied here; it only adds to the result dimensions,
				// and its per-cell value is pulled inside the loop.
				if (argument.dqs)
				{
					argument.쐲(ref columnCount, ref rowCount);
					continue;
				}
				// Position 3 is never pre-copied, because its handling depends on the number read
				// from position 0 in each cell.
				if (i == 3)
				{
					continue;
				}
				if (i == 0)
				{
					firstIsScalar = true;
				}
				A_0.ekm()[scratchStart + i].쐲(ref A_0, argument, true);
			}
			results = A_0.ekm()[A_1].쐲(ref A_0, columnCount, rowCount, firstIsScalar);
			int resultIndex = 0;
			// Cells are visited row by row. With 2 rows and 3 columns, resultIndex runs from 0 to
			// 5, and row 1, column 2 is index 5.
			for (int row = 0; row < rowCount; row++)
			{
				A_0.ehp = row;
				for (int column = 0; column < columnCount; column++)
				{
					A_0.eho = column;
					// ekt() is the same call the file makes after recording an error before going
					// on, so each cell starts fresh.
					A_0.ekt();
					// Position 0 is always visited before position 3 in the inner loop, so this
					// placeholder is replaced before it is read.
					int functionNumber = int.MaxValue;
					for (int argumentIndex = 0; argumentIndex < this.켔(); argumentIndex++)
					{
						sg_桀.爣 argument = A_0.ekm()[A_1 + argumentIndex];
						sg_桀.爣 current = A_0.ekm()[scratchStart + argumentIndex];
						// For this cell, each flagged argument except position 3 writes its
						// element into its scratch slot.
						if (argument.dqs && argumentIndex != 3)
						{
							argument.엀(ref A_0, current);
						}
						if (argumentIndex == 0)
						{
							functionNumber = current.욇(ref A_0, 1, 19);
						}
						if (argumentIndex == 3)
						{
							if (A_0.ᦽ())
							{
								// Numbers 1 to 13 copy the argument into the scratch slot. Numbers
								// 14 to 19 have the argument write into it through 욇. Any other
								// number is a value error.
								byte kind = (byte)functionNumber;
								if (kind >= 1 && kind <= 13)
								{
									current.쐲(ref A_0, argument, true);
									continue;
								}
								if (kind >= 14 && kind <= 19)
								{
									argument.욇(ref A_0, current);
									continue;
								}
								A_0.쐲(SpreadsheetGear.ValueError.Value);
							}
							else
							{
								A_0.쐲(SpreadsheetGear.ValueError.Value);
							}
						}
						else if (current.ᰒ())
						{
							A_0.쐲(current.ᦽ());
						}
					}
					this.쐲(ref A_0, A_0.ekm()[scratchStart], scratchStart, results.쐲(resultIndex));
					// An error is stored in this cell's element, and the next cell clears it
					// through ekt(), so one failing cell does not stop the others.
					if (A_0.ekh())
					{
						results.쐲(resultIndex).욇(A_0.풅());
					}
					resultIndex++;
				}
			}
			A_0.쐲(savedState);
			A_0.eho = savedColumn;
			A_0.ehp = savedRow;
			A_0.ekt();
			A_0.ekm()[A_1].쐲(ref A_0, results);
			A_0.죜(this.켔());
		}

		/// <summary>
		/// Computes one cell from the scratch block starting at A_2. Every ejg field that it
		/// changes is saved first and put back in the finally block, so nested or following
		/// evaluations see the earlier values.
		/// </summary>
		private void 쐲(ref sg_羒.zf A_0, sg_桀.爣 A_1, int A_2, sg_桀.戈 A_3)
		{
			double savedDgz = A_0.ejg.dgz;
			double savedDha = A_0.ejg.dha;
			int savedDhn = A_0.ejg.dhn;
			int savedDhm = A_0.ejg.dhm;
			bool savedFlag1 = A_0.ejg.틷;
			bool savedFlag2 = A_0.ejg.펾;
			bool savedFlag3 = A_0.ejg.풅;
			bool savedFlag4 = A_0.ejg.핌;
			sg_桀.埭.tv savedKind = A_0.ejg.훚;
			int savedPosition = A_0.ejg.쿛();
			int savedCount = A_0.ejg.춆();
			sg_桀.ur savedNode = A_0.ejg.dhl;
			bool iterated = false;
			sg_桀.埭.tu savedMode = A_0.ejg.혓;
			try
			{
				A_0.ejg.dgz = (A_0.ejg.dha = 0.0);
				A_0.ejg.dhn = (A_0.ejg.dhm = 0);
				// The number in the first scratch slot, limited to 1 to 19, selects the kind. The
				// second slot gives an option value from 0 to 7.
				A_0.ejg.훚 = (sg_桀.埭.tv)(byte)A_1.욇(ref A_0, 1, 19);
				int options = A_0.ekm()[A_2 + 1].욇(ref A_0, 0, 7);
				// 틷 needs any bit of dso, 펾 needs every bit of 쓹, and 핌 is set only when no bit of
				// 엀 is present.
				A_0.ejg.틷 = ((options & this.dso) != 0);
				A_0.ejg.펾 = ((options & this.쓹) == this.쓹);
				A_0.ejg.핌 = ((options & this.엀) == 0);
				A_0.ejg.혓 = sg_桀.埭.tu.쐲;
				A_0.ejg.dhl = this;
				byte kind = (byte)A_0.ejg.훚;
				// For kinds 1 to 13, each argument from index 2 must resolve to an sg_杹 area, and
				// checking stops at the first error. A count of 255 or more arguments is also a
				// value error.
				if (kind >= 1 && kind <= 13)
				{
					for (int i = 2; A_0.ᦽ() && i < this.켔(); i++)
					{
						sg_桀.爣 reference = A_0.ekm()[A_2 + i];
						sg_熔 area = null;
						if (reference.쩪())
						{
							area = reference.쐲();
						}
						else
						{
							reference.혓(ref A_0);
							reference.쐲(ref A_0, out area);
						}
						if (!(area is sg_杹))
						{
							A_0.쐲(SpreadsheetGear.ValueError.Value);
						}
					}
					if (this.켔() >= 255)
					{
						A_0.쐲(SpreadsheetGear.ValueError.Value);
					}
				}
				else if (kind >= 14 && kind <= 19)
				{
					// Kinds 14 to 19 accept exactly four arguments. Two arguments give NA, while
					// three or five give a value error.
					if (this.켔() > 4 || this.켔() == 3)
					{
						A_0.쐲(SpreadsheetGear.ValueError.Value);
					}
					else if (this.켔() < 3)
					{
						A_0.쐲(SpreadsheetGear.ValueError.NA);
					}
				}
				// An error found during validation goes into the result slot before any iteration.
				// iterated stays false, so the finally block does not restore the position.
				if (A_0.ekh())
				{
					A_3.욇(A_0.풅());
					return;
				}
				do
				{
					// Each pass asks ejg for a step kind. For 1 to 13, every argument from index 2
					// is fed through 즣. For 14 to 19, only index 2 is fed, together with the
					// options. The loop ends when ejg.쐲 returns true or an error appears.
					byte step = (byte)A_0.ejg.쬱();
					if (step >= 1 && step <= 13)
					{
						A_0.ejg.즣();
						iterated = true;
						int argumentIndex = 2;
						while (A_0.ᦽ() && argumentIndex < this.켔())
						{
							A_0.ekm()[A_2 + argumentIndex].즣(ref A_0);
							argumentIndex++;
						}
					}
					else if (step >= 14 && step <= 19)
					{
						A_0.ekm()[A_2 + 2].쓹(ref A_0, options);
						iterated = true;
					}
					else
					{
						return;
					}
					if (A_0.ekh())
					{
						return;
					}
				}
				while (!A_0.ejg.쐲(ref A_0, A_3, A_2, savedPosition));
			}
			finally
			{
				A_0.ejg.dgz = savedDgz;
				A_0.ejg.dha = savedDha;
				A_0.ejg.dhn = savedDhn;
				A_0.ejg.dhm = savedDhm;
				A_0.ejg.틷 = savedFlag1;
				A_0.ejg.펾 = savedFlag2;
				A_0.ejg.풅 = savedFlag3;
				A_0.ejg.핌 = savedFlag4;
				A_0.ejg.훚 = savedKind;
				A_0.ejg.dhl = savedNode;
				A_0.ejg.혓 = savedMode;
				// Position and count are restored only after the loop has run, since only then
				// were they advanced.
				if (iterated)
				{
					A_0.ejg.쬱(savedPosition);
					A_0.ejg.쩪(savedCount);
					A_0.ejg.쩪();
				}
			}
		}
	}

	/// <summary>
	/// Turns text or a number into a number, with an optional decimal separator and an optional
	/// group separator given as the second and third arguments.
	/// </summary>
	internal sealed class 鹲 : sg_桀.sk
	{
		/// <summary>
		/// One empty text shared by the scalar and slot paths, so an empty value is parsed exactly
		/// like "".
		/// </summary>
		private sg_겨 emptyText = new sg_겨("");

		internal 鹲(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, sg_桀.矌.쩪 | sg_桀.矌.쿛, A_2, A_3)
		{
		}

		internal override void ꊍ(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			((sg_桀.戈)A_1).쓹(this.謻(ref A_0));
		}

		/// <summary>
		/// The operand is in slot A_1. The separators follow it in A_1+1 and A_1+2, and they are
		/// passed only when the argument count reaches 2 or 3.
		/// </summary>
		internal override void 慁(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2)
		{
			sg_桀.爣 value = A_0.ekm()[A_1];
			// Keeps unwrapping the value until it becomes text, a number, an error or an
			// unsupported kind. Empty is parsed as empty text, as in the scalar path, while the
			// unsupported kind gives a value error.
			while (true)
			{
				switch (value.켔())
				{
				case sg_桀.玱.쓹:
					A_2.쓹(this.쐲(ref A_0, value, (this.켔() >= 2) ? A_0.ekm()[A_1 + 1] : null, (this.켔() == 3) ? A_0.ekm()[A_1 + 2] : null));
					return;
				case sg_桀.玱.엀:
					A_2.쓹(this.쐲(ref A_0, value.Ↄ(), (this.켔() >= 2) ? A_0.ekm()[A_1 + 1] : null, (this.켔() == 3) ? A_0.ekm()[A_1 + 2] : null));
					return;
				case sg_桀.玱.읎:
					A_2.쓹(ref A_0, value.ᦽ());
					return;
				case sg_桀.玱.쐲:
					A_2.쓹(this.쐲(ref A_0, this.emptyText, (this.켔() >= 2) ? A_0.ekm()[A_1 + 1] : null, (this.켔() == 3) ? A_0.ekm()[A_1 + 2] : null));
					return;
				case sg_桀.玱.욇:
					A_2.쓹(ref A_0, SpreadsheetGear.ValueError.Value);
					return;
				}
				value.툰(ref A_0);
			}
		}

		/// <summary>
		/// Pushes one slot per argument and evaluates each argument into its slot. The pops at the
		/// end match: one, two or three, counted by which separators were set.
		/// </summary>
		internal override double 謻(ref sg_羒.zf A_0)
		{
			sg_桀.爣 decimalSeparator = null;
			sg_桀.爣 groupSeparator = null;
			A_0.㐫();
			sg_桀.爣 value = A_0.켔();
			this.엀(ref A_0, this.don[0], value);
			if (this.켔() >= 2)
			{
				A_0.㐫();
				decimalSeparator = A_0.켔();
				this.쐲(ref A_0, this.don[1], decimalSeparator);
				if (this.켔() == 3)
				{
					A_0.㐫();
					groupSeparator = A_0.켔();
					this.쐲(ref A_0, this.don[2], groupSeparator);
				}
			}
			// When the value is an error or of an unsupported kind, the error is recorded and 0.0
			// is returned.
			double result = 0.0;
			switch (value.켔())
			{
			case sg_桀.玱.쓹:
				result = this.쐲(ref A_0, value, decimalSeparator, groupSeparator);
				break;
			case sg_桀.玱.엀:
				result = this.쐲(ref A_0, value.Ↄ(), decimalSeparator, groupSeparator);
				break;
			case sg_桀.玱.읎:
				A_0.쐲(value.ᦽ());
				break;
			case sg_桀.玱.쐲:
				result = this.쐲(ref A_0, this.emptyText, decimalSeparator, groupSeparator);
				break;
			default:
				A_0.쐲(SpreadsheetGear.ValueError.Value);
				break;
			}
			if (decimalSeparator != null)
			{
				A_0.ㄏ();
				if (groupSeparator != null)
				{
					A_0.ㄏ();
				}
			}
			A_0.ㄏ();
			return result;
		}

		/// <summary>
		/// A separator must pass Ἦ() and be non-empty text, and only its first character is used,
		/// so ".," acts as '.'. A missing separator stays '\0'. Any failed check sets a value
		/// error, and 0.0 is returned without parsing.
		/// </summary>
		internal double 쐲(ref sg_羒.zf A_0, sg_겨 A_1, sg_桀.爣 A_2, sg_桀.爣 A_3)
		{
			char decimalChar = '\0';
			if (A_2 != null)
			{
				if (A_2.Ἦ() && A_2.Ↄ().즣() > 0)
				{
					decimalChar = A_2.Ↄ().읎(0);
				}
				else
				{
					A_0.쐲(SpreadsheetGear.ValueError.Value);
				}
			}
			char groupChar = '\0';
			if (A_3 != null)
			{
				if (A_3.Ἦ() && A_3.Ↄ().즣() > 0)
				{
					groupChar = A_3.Ↄ().읎(0);
				}
				else
				{
					A_0.쐲(SpreadsheetGear.ValueError.Value);
				}
			}
			if (A_0.ᦽ())
			{
				sg_굯 parser = new sg_굯(A_0.ᭋ(), A_1);
				return parser.쐲(ref A_0, decimalChar, groupChar);
			}
			return 0.0;
		}

		/// <summary>
		/// A number is first written as text into the value's dmk buffer, which is given 0 through
		/// 정 and then the number and ᭋ() through 쓹. That text is then parsed with the same
		/// separator rules as text.
		/// </summary>
		internal double 쐲(ref sg_羒.zf A_0, sg_桀.爣 A_1, sg_桀.爣 A_2, sg_桀.爣 A_3)
		{
			double number = A_1.dmq();
			A_1.dmk.정(0);
			A_1.dmk.쓹(number, A_0.ᭋ());
			return this.쐲(ref A_0, A_1.dmk, A_2, A_3);
		}
	}

	/// <summary>
	/// Evaluates the first argument, and only when that gives an error is the error cleared and the
	/// second argument evaluated in its place.
	/// </summary>
	internal class 鼹 : sg_桀.sk
	{
		/// <summary>
		/// Created on the first 餹 call and reused after that.
		/// </summary>
		private sg_桀.鼹.FallbackNode fallback;

		internal 鼹(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, sg_桀.矌.쿛, A_2, A_3)
		{
		}

		internal override void ꊍ(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			// dng() decides whether each argument is evaluated through 镖 or ꊍ.
			if (this.don[0].dng())
			{
				this.don[0].镖(ref A_0, A_1);
			}
			else
			{
				this.don[0].ꊍ(ref A_0, A_1);
			}
			A_1.텩(ref A_0);
			if (A_0.ekh())
			{
				A_0.ekt();
				if (this.don[1].dng())
				{
					this.don[1].镖(ref A_0, A_1);
				}
				else
				{
					this.don[1].ꊍ(ref A_0, A_1);
				}
				A_1.텩(ref A_0);
			}
		}

		/// <summary>
		/// When the first slot holds a usable value, it is copied into A_2 unless it is already the
		/// same object. Otherwise the error is cleared and the second slot is copied.
		/// </summary>
		internal override void 慁(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2)
		{
			A_0.ekt();
			sg_桀.爣 value = A_0.ekm()[A_1];
			value.텩(ref A_0);
			if (!A_0.ekh() && !value.ᰒ())
			{
				if ((object)value != (object)A_2)
				{
					value.쓹(ref A_0, A_2);
				}
			}
			else
			{
				A_0.ekt();
				A_0.ekm()[A_1 + 1].쓹(ref A_0, A_2);
			}
		}

		internal override void 镖(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			A_0.ekt();
			this.don[0].镖(ref A_0, A_1);
			// When 욇 reports true, the second argument is evaluated into a pushed slot and merged
			// through 읎. depth is taken before the push and passed to 쓹, and the pushed slot is
			// popped afterwards.
			if (this.욇(ref A_0, this.don[0], A_1))
			{
				int depth = A_0.ekp();
				A_0.㐫();
				sg_桀.爣 fallbackValue = A_0.켔();
				this.don[1].镖(ref A_0, fallbackValue);
				this.읎(ref A_0, this.don[1], fallbackValue);
				A_0.ekt();
				this.쓹(ref A_0, depth, false);
				A_0.ㄏ();
			}
			else if (A_0.ekh())
			{
				A_0.ekt();
				this.don[1].镖(ref A_0, A_1);
			}
		}

		internal override void 旫(ref sg_羒.zf A_0)
		{
			sg_桀.爣 value = A_0.켔();
			if (this.욇(ref A_0, this.don[0], value))
			{
				if (value.핌(ref A_0))
				{
					sg_桀.ur fallbackArgument = this.don[1];
					// The eeq marker two entries down on the ekn stack is pushed by FallbackNode
					// just below this node. When it is found, it is swapped for eer and the second
					// argument is scheduled.
					if ((object)A_0.ekn()[A_0.eko() - 2] == (object)A_0.eje.eeq)
					{
						A_0.ekn()[A_0.eko() - 2] = A_0.eje.eer;
						fallbackArgument.餹(ref A_0);
						return;
					}
					sg_桀.爣 fallbackValue = A_0.켔();
					if (!fallbackValue.핌(ref A_0))
					{
						return;
					}
					this.읎(ref A_0, fallbackArgument, fallbackValue);
					A_0.え();
					A_0.え();
					A_0.ekt();
					this.쓹(ref A_0, A_0.ekp() - 1, false);
					A_0.ㄏ();
				}
			}
			else
			{
				if (!this.첿(ref A_0, value))
				{
					return;
				}
				A_0.え();
				A_0.え();
				if (A_0.ekh())
				{
					A_0.ekt();
					A_0.ㄏ();
					this.don[1].餹(ref A_0);
				}
			}
		}

		internal override void 餹(ref sg_羒.zf A_0)
		{
			// Only one FallbackNode is made for each instance.
			if (this.fallback == null)
			{
				this.fallback = new sg_桀.鼹.FallbackNode(this);
			}
			this.fallback.餹(ref A_0);
		}

		/// <summary>
		/// A continuation node that, when the preceding step ended in an error, pushes a slot and
		/// calls ṧ on it. Otherwise it pushes the eeq marker and then its owner, so the owner's 旫
		/// later finds the marker at eko() - 2, and then schedules the owner's first argument.
		/// </summary>
		private class FallbackNode : sg_桀.瘾
		{
			private readonly sg_桀.鼹 owner;

			internal FallbackNode(sg_桀.鼹 A_0)
				: base(SpreadsheetGear.ValueError.None)
			{
				this.owner = A_0;
			}

			internal override void 旫(ref sg_羒.zf A_0)
			{
				A_0.え();
				if (A_0.ekh())
				{
					A_0.㐫();
					A_0.켔().ṧ(ref A_0);
					return;
				}
				A_0.쐲((sg_桀.ur)A_0.eje.eeq);
				A_0.쐲((sg_桀.ur)this.owner);
				this.owner.荵(0).餹(ref A_0);
			}
		}
	}

	/// <summary>
	/// Runs the shared criteria evaluation in mode 쓹, which gives the accumulated total.
	/// </summary>
	internal class ꀀ : sg_桀.ꉕ
	{
		internal ꀀ(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, A_2, A_3)
		{
		}

		internal override void ꊍ(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			this.쐲(ref A_0, A_1, wv.쓹);
		}

		internal override void 慁(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2)
		{
			this.쐲(ref A_0, A_1, A_2, wv.쓹);
		}

		internal override void 镖(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			this.쓹(ref A_0, A_1, wv.쓹);
		}

		/// <summary>
		/// True only for even non-zero values: 2 and 4 are true, while 0, 1 and 3 are false.
		/// </summary>
		internal override bool 雤(int A_0)
		{
			if ((A_0 & 1) == 0)
			{
				return A_0 != 0;
			}
			return false;
		}
	}

	/// <summary>
	/// Evaluates a leading value range, except in mode 엀, followed by pairs of criteria range and
	/// criteria. All ranges must share one shape.
	/// </summary>
	internal class ꉕ : sg_桀.sk
	{
		/// <summary>
		/// In the core method, 엀 skips the value range and gives a row-times-column figure, 쓹
		/// returns the total, and 욇 divides the total by matcher.엀.
		/// </summary>
		internal enum wv : ushort
		{
			쐲,
			쓹,
			엀,
			욇
		}

		internal ꉕ(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, sg_桀.矌.쩪 | sg_桀.矌.쿛, A_2, A_3)
		{
		}

		/// <summary>
		/// Every slot pushed after baseDepth is popped in the finally block, and any error left at
		/// that point is stored into A_1.
		/// </summary>
		internal void 쐲(ref sg_羒.zf A_0, sg_桀.爣 A_1, wv A_2, bool A_3)
		{
			int baseDepth = A_0.ekp();
			try
			{
				int rowCount = -1;
				int columnCount = -1;
				sg_桀.爣 valueRange = null;
				bool deferred = false;
				int index = 0;
				if (A_2 != wv.엀)
				{
					index = 1;
					A_0.㐫();
					valueRange = A_0.켔();
					valueRange.dqs = false;
					this.don[0].ꊍ(ref A_0, valueRange);
					valueRange.혓(ref A_0);
					valueRange.dqs = false;
					if (A_0.ekh())
					{
						return;
					}
					// Bounds are inclusive, so dqu 2 and dqv 5 give 4 rows.
					rowCount = valueRange.dqv - valueRange.dqu + 1;
					columnCount = valueRange.dqr - valueRange.dqq + 1;
				}
				while (index < this.켔())
				{
					// A criteria range in the last position has no criteria after it. In mode 쓹
					// with four arguments, the pair (1,2) is accepted, but index 3 is the last and
					// gives a value error.
					if (index == this.켔() - 1)
					{
						A_0.쐲(SpreadsheetGear.ValueError.Value);
						break;
					}
					A_0.㐫();
					sg_桀.爣 criteriaRange = A_0.켔();
					criteriaRange.dqs = false;
					this.don[index].ꊍ(ref A_0, criteriaRange);
					criteriaRange.혓(ref A_0);
					criteriaRange.dqs = false;
					if (A_0.ekh())
					{
						break;
					}
					if (rowCount == -1)
					{
						rowCount = criteriaRange.dqv - criteriaRange.dqu + 1;
						columnCount = criteriaRange.dqr - criteriaRange.dqq + 1;
					}
					else if (rowCount != criteriaRange.dqv - criteriaRange.dqu + 1 || columnCount != criteriaRange.dqr - criteriaRange.dqq + 1)
					{
						A_0.쐲(SpreadsheetGear.ValueError.Value);
						break;
					}
					A_0.㐫();
					sg_桀.爣 criteria = A_0.켔();
					sg_桀.ur criteriaArgument = this.don[index + 1];
					// An NA error raised while evaluating the criteria, when 틷() has changed since
					// this mark, stops the loop. Any other error is stored inside the criteria
					// value and cleared, so it acts as the criterion itself.
					int errorMark = A_0.틷();
					if (A_3)
					{
						criteriaArgument.镖(ref A_0, criteria);
						if (criteriaArgument.Ἦ())
						{
							criteria.텩(ref A_0);
						}
						else if (this.읎(ref A_0, this.don[index + 1], criteria))
						{
							// When 읎 reports true, the result is resolved later through 쓹 and
							// copied from the first pushed slot, not computed here.
							deferred = true;
						}
					}
					else
					{
						criteriaArgument.ꊍ(ref A_0, criteria);
						criteria.텩(ref A_0);
					}
					if (A_0.ekh())
					{
						if (A_0.풅() == SpreadsheetGear.ValueError.NA && errorMark != A_0.틷())
						{
							break;
						}
						criteria.욇(A_0.풅());
						A_0.ekt();
					}
					index += 2;
				}
				if (A_0.ᦽ())
				{
					if (deferred)
					{
						this.쓹(ref A_0, baseDepth + 1, false);
						A_1.쐲(ref A_0, A_0.ekm()[baseDepth + 1], false);
					}
					else
					{
						// Pushed slots begin at baseDepth + 1, which is where the core method
						// expects the first range.
						this.쐲(ref A_0, baseDepth + 1, (sg_桀.戈)A_1, A_2, rowCount, columnCount);
					}
				}
			}
			finally
			{
				if (A_0.ekh())
				{
					A_1.욇(A_0.풅());
				}
				A_0.죜(A_0.ekp() - baseDepth);
			}
		}

		internal void 쐲(ref sg_羒.zf A_0, sg_桀.爣 A_1, wv A_2)
		{
			this.쐲(ref A_0, A_1, A_2, false);
		}

		/// <summary>
		/// Same checks as the scalar path, but the arguments are already in consecutive slots from
		/// A_1, and position walks through them.
		/// </summary>
		internal void 쐲(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2, wv A_3)
		{
			sg_桀.爣 range = A_0.ekm()[A_1];
			int rowCount = -1;
			int columnCount = -1;
			int position = A_1;
			if (A_3 != wv.엀)
			{
				range.혓(ref A_0);
				if (A_0.ekh())
				{
					A_2.욇(A_0.풅());
					return;
				}
				rowCount = range.dqv - range.dqu + 1;
				columnCount = range.dqr - range.dqq + 1;
				position++;
			}
			int index = (A_3 == wv.엀) ? 0 : 1;
			while (index < this.켔())
			{
				if (index == this.켔() - 1)
				{
					A_0.쐲(SpreadsheetGear.ValueError.Value);
					break;
				}
				range = A_0.ekm()[position++];
				range.혓(ref A_0);
				if (A_0.ekh())
				{
					break;
				}
				if (rowCount == -1)
				{
					rowCount = range.dqv - range.dqu + 1;
					columnCount = range.dqr - range.dqq + 1;
				}
				else if (rowCount != range.dqv - range.dqu + 1 || columnCount != range.dqr - range.dqq + 1)
				{
					A_0.쐲(SpreadsheetGear.ValueError.Value);
					break;
				}
				range = A_0.ekm()[position++];
				int errorMark = A_0.틷();
				range.텩(ref A_0);
				if (A_0.ekh())
				{
					if (A_0.풅() == SpreadsheetGear.ValueError.NA && errorMark != A_0.틷())
					{
						break;
					}
					A_0.ekt();
				}
				index += 2;
			}
			if (A_0.ᦽ())
			{
				this.쐲(ref A_0, A_1, A_2, A_3, rowCount, columnCount);
			}
			if (A_0.ekh())
			{
				A_2.욇(A_0.풅());
			}
		}

		internal void 쓹(ref sg_羒.zf A_0, sg_桀.爣 A_1, wv A_2)
		{
			this.쐲(ref A_0, A_1, A_2, true);
		}

		/// <summary>
		/// A_5 is reused as the number of columns in use, while allColumns keeps the full width. A
		/// range's column count is its width minus its 쿛(), never below 0. With a width of 10 and a
		/// value-range 쿛() of 3, the limit is 7.
		/// </summary>
		private void 쐲(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2, wv A_3, int A_4, int A_5)
		{
			sg_羒.yz matcher = default(sg_羒.yz);
			sg_桀.爣 valueRange = null;
			int firstCriteria = 0;
			int allColumns = A_5;
			int columnLimit = A_5;
			A_5 = 0;
			if (A_3 != wv.엀)
			{
				firstCriteria = 1;
				valueRange = A_0.ekm()[A_1];
				columnLimit = (A_5 = Math.Max(allColumns - valueRange.쿛(), 0));
			}
			for (int i = firstCriteria; i < this.켔(); i += 2)
			{
				sg_桀.爣 criteriaRange = A_0.ekm()[A_1 + i];
				sg_桀.爣 criteria = A_0.ekm()[A_1 + i + 1];
				matcher.egc.쐲(ref A_0, criteria, false, sg_ꃿ.abc.엀);
				int usedColumns = Math.Min(Math.Max(allColumns - criteriaRange.쿛(), 0), columnLimit);
				// A narrower criteria range whose matcher does not report 죜 lowers the limit for
				// all later pairs, and a limit of 0 stops at once. Otherwise the used count can
				// grow up to the limit. With a limit of 8 and a criteria range giving 5, both
				// become 5.
				if (usedColumns < columnLimit && !matcher.egc.죜)
				{
					if ((A_5 = (columnLimit = usedColumns)) == 0)
					{
						matcher.쓹.egg(A_4, A_5);
						break;
					}
				}
				else if (usedColumns > A_5)
				{
					A_5 = Math.Min(usedColumns, columnLimit);
				}
				matcher.쓹.egg(A_4, A_5);
				// Each column of the criteria range is scanned over the row bounds set in ehw and
				// ehy.
				A_0.ehw = criteriaRange.dqu;
				A_0.ehy = criteriaRange.dqv;
				int scanColumns = Math.Min(usedColumns, A_5);
				matcher.욇 = 0;
				while (matcher.욇 < scanColumns)
				{
					criteriaRange.쐲().텩(criteriaRange.dqq + matcher.욇).쐲(ref A_0, ref matcher);
					matcher.욇++;
				}
			}
			if (A_3 == wv.엀)
			{
				// For example, 4 rows, 3 columns in use, egg() of 5 and an equal limit give 12 - 5
				// + 0 = 7. A limit of 5 would add 4 × 2 = 8.
				A_2.쓹((double)A_4 * (double)A_5 - matcher.쓹.egg() + (double)A_4 * (double)(columnLimit - A_5));
				return;
			}
			// ehs is saved, reset, filled from the value range, read and restored, so an enclosing
			// total is left as it was.
			sg_羒.zf.zi savedTotal = A_0.ehs;
			A_0.ehs.쐲();
			A_0.ehw = valueRange.dqu;
			A_0.ehy = valueRange.dqv;
			matcher.욇 = 0;
			while (matcher.욇 < A_5)
			{
				valueRange.쐲().텩(valueRange.dqq + matcher.욇).쓹(ref A_0, ref matcher);
				matcher.욇++;
			}
			double total = A_0.ehs.쐲(ref A_0);
			A_0.ehs = savedTotal;
			if (A_3 == wv.쓹)
			{
				A_2.쓹(total);
				return;
			}
			// A zero divisor gives a Div0 error in place of a result.
			if (matcher.엀 == 0.0)
			{
				A_0.쐲(SpreadsheetGear.ValueError.Div0);
				A_2.욇(A_0.풅());
			}
			else
			{
				A_2.쓹(total / matcher.엀);
			}
		}
	}

	internal class ꃇ : sg_桀.ꉕ
	{
		internal ꃇ(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, A_2, A_3)
		{
		}

		internal override void ꊍ(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			this.쐲(ref A_0, A_1, wv.엀);
		}

		internal override void 慁(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2)
		{
			this.쐲(ref A_0, A_1, A_2, wv.엀);
		}

		internal override void 镖(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			this.쓹(ref A_0, A_1, wv.엀);
		}

		internal override bool 雤(int A_0)
		{
			return (A_0 & 1) == 1;
		}
	}

	internal class ꆎ : sg_桀.ꉕ
	{
		internal ꆎ(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, A_2, A_3)
		{
		}

		internal override void ꊍ(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			this.쐲(ref A_0, A_1, wv.욇);
		}

		internal override void 慁(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2)
		{
			this.쐲(ref A_0, A_1, A_2, wv.욇);
		}

		internal override void 镖(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			this.쓹(ref A_0, A_1, wv.욇);
		}

		internal override bool 雤(int A_0)
		{
			if ((A_0 & 1) == 0)
			{
				return A_0 != 0;
			}
			return false;
		}
	}

	/// <summary>
	/// Takes a range, a criteria value and an optional third range, and divides the total collected
	/// under the criteria by matcher.욇.
	/// </summary>
	internal sealed class ꌜ : sg_桀.sk
	{
		internal ꌜ(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, sg_桀.矌.쩪 | sg_桀.矌.쿛, A_2, A_3)
		{
		}

		internal override void ꊍ(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			// The range is evaluated straight into the result slot A_1, so only the criteria slot
			// and the optional third slot are pushed, and 죜 pops 켔() - 1 slots.
			this.don[0].ꊍ(ref A_0, A_1);
			A_1.혓(ref A_0);
			if (!A_0.ᦽ())
			{
				return;
			}
			A_0.㐫();
			sg_桀.爣 criteria = A_0.켔();
			this.don[1].ꊍ(ref A_0, criteria);
			criteria.텩(ref A_0);
			if (A_0.ekh())
			{
				criteria.욇(A_0.풅());
				A_0.ekt();
			}
			sg_桀.爣 averageRange = null;
			if (this.켔() == 3)
			{
				A_0.㐫();
				averageRange = A_0.켔();
				this.don[2].ꊍ(ref A_0, averageRange);
				averageRange.혓(ref A_0);
			}
			if (A_0.ᦽ())
			{
				this.쐲(ref A_0, A_1, criteria, averageRange, (sg_桀.戈)A_1);
			}
			A_0.죜(this.켔() - 1);
		}

		internal override void 慁(ref sg_羒.zf A_0, int A_1, sg_桀.戈 A_2)
		{
			sg_桀.爣 range = A_0.ekm()[A_1];
			sg_桀.爣 criteria = A_0.ekm()[A_1 + 1];
			range.혓(ref A_0);
			if (A_0.ᦽ())
			{
				criteria.텩(ref A_0);
				if (A_0.ekh())
				{
					A_0.ekt();
				}
				sg_桀.爣 averageRange = null;
				if (this.켔() == 3)
				{
					averageRange = A_0.ekm()[A_1 + 2];
					averageRange.혓(ref A_0);
				}
				if (A_0.ᦽ())
				{
					this.쐲(ref A_0, range, criteria, averageRange, A_2);
				}
				else
				{
					A_2.욇(A_0.풅());
				}
			}
		}

		/// <summary>
		/// Works only when 툰() or A_0.핌() holds; otherwise the current error is written to A_1.
		/// When nothing is deferred, the arguments are evaluated again through ꊍ. Either way,
		/// everything pushed here is popped and the saved state is restored.
		/// </summary>
		internal override void 镖(ref sg_羒.zf A_0, sg_桀.爣 A_1)
		{
			if (this.툰() || A_0.핌())
			{
				bool savedState = A_0.㓲();
				int baseDepth = A_0.ekp();
				A_0.㐫();
				sg_桀.爣 range = A_0.켔();
				this.don[0].ꊍ(ref A_0, range);
				range.혓(ref A_0);
				if (A_0.ekh())
				{
					A_0.ㄏ();
					A_1.욇(A_0.풅());
					A_0.쐲(savedState);
					return;
				}
				A_0.㐫();
				sg_桀.爣 criteria = A_0.켔();
				sg_桀.ur criteriaArgument = this.don[1];
				if (criteriaArgument.dng())
				{
					criteriaArgument.镖(ref A_0, criteria);
				}
				else
				{
					criteriaArgument.ꊍ(ref A_0, criteria);
				}
				bool deferred = this.읎(ref A_0, this.don[1], criteria);
				if (A_0.ekh())
				{
					criteria.욇(A_0.풅());
					A_0.ekt();
				}
				if (this.켔() == 3)
				{
					A_0.㐫();
					sg_桀.爣 averageRange = A_0.켔();
					this.don[2].ꊍ(ref A_0, averageRange);
					averageRange.혓(ref A_0);
				}
				if (A_0.ᦽ())
				{
					if (deferred)
					{
						this.쓹(ref A_0, baseDepth + 1, false);
						A_1.쐲(ref A_0, A_0.ekm()[baseDepth + 1], false);
					}
					else
					{
						this.ꊍ(ref A_0, A_1);
					}
				}
				else
				{
					A_1.욇(A_0.풅());
				}
				A_0.죜(A_0.ekp() - baseDepth);
				A_0.쐲(savedState);
			}
			else
			{
				A_1.욇(A_0.풅());
			}
		}

		internal override void ꍔ(ref sg_羒.zf A_0, ref sg_杹.na A_1)
		{
			A_1.쐲(ref A_0, this.謻(ref A_0));
		}

		internal override bool 雤(int A_0)
		{
			// True only for the value 1.
			return A_0 == 1;
		}

		/// <summary>
		/// Sizes come from the first range. When a third range is given, its sizes are cut so that
		/// it fits within 1048576 rows and 16384 columns. Starting at row 1048570 with 10 rows
		/// leaves 6.
		/// </summary>
		private void 쐲(ref sg_羒.zf A_0, sg_桀.爣 A_1, sg_桀.爣 A_2, sg_桀.爣 A_3, sg_桀.戈 A_4)
		{
			sg_羒.zf.zi savedTotal = A_0.ehs;
			A_0.ehs.쐲();
			int rowCount = A_1.dqv - A_1.dqu + 1;
			int columnCount = A_1.dqr - A_1.dqq + 1;
			if (A_3 != null)
			{
				if (A_3.dqu + rowCount > 1048576)
				{
					rowCount = 1048576 - A_3.dqu;
				}
				if (A_3.dqq + columnCount > 16384)
				{
					columnCount = 16384 - A_3.dqq;
				}
			}
			if (A_0.ᦽ())
			{
				sg_羒.yy matcher;
				matcher = default(sg_羒.yy);
				matcher.ega.쐲(ref A_0, A_2, false, sg_ꃿ.abc.엀);
				matcher.쐲(A_1, A_3, false, true);
				int trailing = A_1.쿛();
				// When the first range's 쿛() is non-zero and the matcher does not report 죜, the
				// columns are reduced by it. They are further limited by the third range's width
				// minus the count returned by 칍.
				if (trailing != 0 && !matcher.ega.죜)
				{
					columnCount -= trailing;
					if (A_3 != null)
					{
						int firstColumn = A_3.dqq;
						int usedColumns = A_3.dqr - firstColumn + 1;
						if (usedColumns > columnCount)
						{
							usedColumns = columnCount;
						}
						usedColumns -= A_3.쐲().칍(A_3.dqu, firstColumn, A_3.dqv, firstColumn + usedColumns - 1);
						if (usedColumns < columnCount)
						{
							columnCount = usedColumns;
						}
					}
				}
				A_0.ehw = A_1.dqu;
				A_0.ehy = A_1.dqv;
				matcher.읎 = 0;
				while (matcher.읎 < columnCount)
				{
					A_1.쐲().텩(A_1.dqq + matcher.읎).쐲(ref A_0, ref matcher);
					matcher.읎++;
				}
				if (matcher.욇 > 0.0)
				{
					A_4.쓹(A_0.ehs.쐲(ref A_0) / matcher.욇);
				}
				else
				{
					A_0.쐲(SpreadsheetGear.ValueError.Div0);
					A_4.욇(A_0.풅());
				}
			}
			// ehs is restored on every path, including after a Div0 error.
			A_0.ehs = savedTotal;
		}
	}

	internal partial class ꏣ : sg_桀.sk
	{
		internal ꏣ(sg_羒 A_0, sg_桀.徳.쓹 A_1, sg_桀.ur[] A_2, sg_桀.ur A_3)
			: base(A_0, A_1, sg_桀.矌.쩪 | sg_桀.矌.쿛, A_2, A_3)
		{
		}
	}
}
