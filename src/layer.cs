/*
 * Lays out, hit-tests and paints two outline strips beside a sheet view, and reads group levels
 * and SpreadsheetGear's SummaryRow and SummaryColumn settings from the owner's sheet. The outer
 * class stores each strip's start and size and splits points between two abq instances: fcy, built
 * with true, and fcz, built with false. Each abq keeps one abn per outline level. Each abn sizes
 * its level button and opens and closes abo brackets as abq walks sheet indices group by group.
 * Painting runs the layout method 비(sg_칀) first. If layout set fdh, painting caches brushes and
 * pens in fields that both abq instances read back, then nulls them.
 */
using System;
using System.Collections.Generic;

internal class sg_층 : sg_쬨.t.yf
{
	internal sg_층(sg_칖 A_0)
	{
		this.fcx = A_0;
		// The flag picks the orientation: abq branches on it, and with true it reads SummaryRow,
		// with false SummaryColumn.
		this.fcy = new sg_층.abq(this, true);
		this.fcz = new sg_층.abq(this, false);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뾙()
	{
		// Exclusive end of the fdc span, e.g. fdc=20 and fdd=15 give 35. The hit tests use it as
		// the A_1 bound they must stay below.
		return this.fdc + this.fdd;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 뾎()
	{
		// fcz takes this rectangle as fea when it lays out; its first coordinate starts where the
		// fda span ends.
		return new sg_쪃(this.뼕(), this.뽁(), this.빥().뻓(), this.뾃());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뾃()
	{
		return this.fdd;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_층.abq 뽸()
	{
		return this.fcz;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 뽭()
	{
		// Spans the same A_0 range that 뺑 tests, from 빥().뻩() up to 빥().뼠(); fcz takes it as fdz.
		return new sg_쪃(this.빥().뻩(), this.뽁(), this.빥().뼠() - this.빥().뻩(), this.뾃());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뽢()
	{
		return this.빏().빏() + this.뻴();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뽗()
	{
		return this.빏().비() + this.뽁();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뽌()
	{
		return this.fdd > 0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뽁()
	{
		return this.fdc;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 뼶()
	{
		// fcy takes this rectangle as fea; it starts just past the fdc span, at fdc + fdd.
		return new sg_쪃(this.뻴(), this.뾙(), this.뻿(), this.빥().뼫());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_층.abq 뼫()
	{
		return this.fcy;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 뼠()
	{
		// Covers the same ranges that 빚 tests, A_0 in the fda span and A_1 from 빥().뼶() to
		// 빥().뻴(); fcy takes it as fdz.
		return new sg_쪃(this.뻴(), this.빥().뼶(), this.뻿(), this.빥().뻴() - this.빥().뼶());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뼕()
	{
		// Exclusive end of the fda span, used as the A_0 bound by 빚, 빏 and 븹(int, int).
		return this.fda + this.fdb;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뼊()
	{
		return this.fdb > 0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뻿()
	{
		return this.fdb;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal int 뻴()
	{
		return this.fda;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal sg_쪃 뻩()
	{
		// Packs the fields in the same order the four-int 븹 takes its arguments, so this rectangle
		// and the setter line up.
		return new sg_쪃(this.fda, this.fdc, this.fdb, this.fdd);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 뻞()
	{
		// True only when both spans have positive size; gates the corner hit test and the corner
		// rectangle drawn while painting.
		return this.뼊() && this.뽌();
	}

	internal void 비(sg_칀 A_0)
	{
		// Layout is skipped entirely unless the owner's 뽌().뼊() check passes, and fdh then keeps
		// its last value.
		if (!this.fcx.뽌().뼊())
		{
			return;
		}
		sg_짞 context = A_0.뿐();
		// Marks that the next paint pass must draw; the paint method sets this back to false once
		// it has drawn.
		this.븹(true);
		// This and the closing 비(context, false) bracket the layout; the paint method calls the
		// same pair with true.
		this.븹(context, false);
		// A strip with positive size rebuilds its levels and geometry; otherwise its abq clears
		// them, so it draws nothing and hit-tests nothing.
		if (this.뼊())
		{
			this.fcy.븹(context);
		}
		else
		{
			this.fcy.비(context);
		}
		if (this.뽌())
		{
			this.fcz.븹(context);
		}
		else
		{
			this.fcz.비(context);
		}
		this.비(context, false);
		this.fcx.뽌().비(sg_췝.빥);
	}

	internal bool 뺜(int A_0, int A_1)
	{
		return this.비(A_0, A_1) || this.빻(A_0, A_1);
	}

	internal bool 뺑(int A_0, int A_1)
	{
		// A_1 must lie in the fdc span and A_0 from 빥().뻩() up to 빥().뼠(). 뺆 tests the span just
		// before, from 빥().뺽() to 빥().뻩(), so 빻 covers both with no overlap.
		return this.뽌() && A_0 >= this.빥().뻩() && A_0 < this.빥().뼠() && A_1 >= this.뽁() && A_1 < this.뾙();
	}

	internal bool 뺆(int A_0, int A_1)
	{
		return this.뽌() && A_0 >= this.빥().뺽() && A_0 < this.빥().뻩() && A_1 >= this.뽁() && A_1 < this.뾙();
	}

	internal bool 빻(int A_0, int A_1)
	{
		return this.뺑(A_0, A_1) || this.뺆(A_0, A_1);
	}

	internal sg_층.abn.abo 빰(int A_0, int A_1)
	{
		// 빚 points go to fcy's bracket lookup and 뺑 points to fcz's; 빥(int, int) sends 빏 and 뺆
		// points to each abq's level-button lookup instead.
		if (this.빚(A_0, A_1))
		{
			return this.fcy.비(A_0, A_1);
		}
		if (this.뺑(A_0, A_1))
		{
			return this.fcz.비(A_0, A_1);
		}
		return null;
	}

	internal sg_층.abn 빥(int A_0, int A_1)
	{
		if (this.빏(A_0, A_1))
		{
			return this.fcy.븹(A_0, A_1);
		}
		if (this.뺆(A_0, A_1))
		{
			return this.fcz.븹(A_0, A_1);
		}
		return null;
	}

	internal bool 빚(int A_0, int A_1)
	{
		// 빚 and 빏 share the fda span for A_0 and split A_1 at 빥().뼶(): 빏 covers from 빥().뼊() up to
		// that split, 빚 from it up to 빥().뻴().
		return this.뼊() && A_0 >= this.뻴() && A_0 < this.뼕() && A_1 >= this.빥().뼶() && A_1 < this.빥().뻴();
	}

	internal bool 빏(int A_0, int A_1)
	{
		return this.뼊() && A_0 >= this.뻴() && A_0 < this.뼕() && A_1 >= this.빥().뼊() && A_1 < this.빥().뼶();
	}

	internal bool 비(int A_0, int A_1)
	{
		return this.빚(A_0, A_1) || this.빏(A_0, A_1);
	}

	internal bool 븹(int A_0, int A_1)
	{
		return this.뻞() && A_0 >= this.뻴() && A_0 < this.뼕() && A_1 >= this.뽁() && A_1 < this.뾙();
	}

	internal void 븹(int A_0, int A_1, int A_2, int A_3)
	{
		// Argument order is fda, fdc, fdb, fdd, the same order 뻩 passes them on.
		this.fda = A_0;
		this.fdc = A_1;
		this.fdb = A_2;
		this.fdd = A_3;
	}

	internal void 븹(sg_칀 A_0)
	{
		// Layout runs first, so painting always uses the spans and levels as they are at this
		// moment.
		this.비(A_0);
		if (this.빚())
		{
			sg_짞 context = A_0.뿐();
			this.븹(context, true);
			context.RemoveUIElements();
			if (this.뼊() || this.뽌())
			{
				sg_켑 painter = A_0.뻩();
				// Each cached brush or pen is read back by abq through a private getter: fdf via 뺽
				// as the background, fdg via 뺲 as the symbol brush, 뺧 via 빰, fde via 뻓 as the
				// border, 뻈 via 븹 and the 2.0-wide pen fdi via 비.
				this.비(context.GetBrush(sg_줮.뺆));
				this.븹(context.GetBrush(sg_줮.빚));
				this.빏(context.GetPen(sg_줣.븹));
				this.빚(context.GetPen(sg_줣.비));
				this.븹(context.GetPen(sg_줣.빥));
				this.비(context.GetPen(sg_쥚.뺲, 2.0));
				this.fcy.븹(context, painter);
				this.fcz.븹(context, painter);
				if (this.뻞())
				{
					// Fills the corner where the two strips meet, using the background brush and
					// the border pen.
					context.Rectangle(this.뺽(), this.뻓(), this.뻩());
				}
				// The fields are non-null only during this block, so abq drawing outside it would
				// receive nulls.
				this.비((sg_졾)null);
				this.븹((sg_졾)null);
				this.빏((sg_쩗)null);
				this.빚((sg_쩗)null);
				this.븹((sg_쩗)null);
				this.비((sg_쩗)null);
			}
			this.비(context, true);
			this.븹(false);
		}
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_쩗 뻓()
	{
		return this.fde;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private void 빚(sg_쩗 A_0)
	{
		this.fde = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_졾 뺽()
	{
		return this.fdf;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private void 비(sg_졾 A_0)
	{
		this.fdf = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_졾 뺲()
	{
		return this.fdg;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private void 븹(sg_졾 A_0)
	{
		this.fdg = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_쩗 빰()
	{
		return this.뺧;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private void 빏(sg_쩗 A_0)
	{
		this.뺧 = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_췾 빥()
	{
		return this.fcx.뽗();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private bool 빚()
	{
		return this.fdh;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private void 븹(bool A_0)
	{
		this.fdh = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_칖 빏()
	{
		return this.fcx;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_쩗 비()
	{
		return this.fdi;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private void 비(sg_쩗 A_0)
	{
		this.fdi = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_쩗 븹()
	{
		return this.뻈;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private void 븹(sg_쩗 A_0)
	{
		this.뻈 = A_0;
	}

	private readonly sg_칖 fcx;

	private readonly sg_층.abq fcy;

	private readonly sg_층.abq fcz;

	private int fda;

	private int fdb;

	private int fdc;

	private int fdd;

	private sg_쩗 fde;

	private sg_졾 fdf;

	private sg_졾 fdg;

	private sg_쩗 뺧;

	private bool fdh;

	private sg_쩗 fdi;

	private sg_쩗 뻈;

	internal class abq : sg_컻
	{
		internal abq(sg_층 A_0, bool A_1)
		{
			this.fdw = A_0;
			this.fdx = new List<sg_층.abn>();
			this.fdy.빻();
			this.feb = A_1;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal bool 빰()
		{
			// True only when both measures of fea are positive; gates placing and drawing the
			// level buttons. 븹() tests fdz the same way before the bracket area is drawn.
			return this.fea.빻() > 0 && this.fea.빰() > 0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal bool 빥()
		{
			return this.feb;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal List<sg_층.abn> 빚()
		{
			return this.fdx;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal int 빏()
		{
			return this.fdx.Count;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal sg_층 비()
		{
			return this.fdw;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal bool 븹()
		{
			return this.fdz.빻() > 0 && this.fdz.빰() > 0;
		}

		internal void 비(sg_짞 A_0)
		{
			this.fdz = sg_쪃.emz;
			this.fea = sg_쪃.emz;
			// Emptying and trimming the level list means a later relayout recreates every abn from
			// level 1.
			this.fdx.Clear();
			this.fdx.TrimExcess();
			this.fdy.빰();
		}

		internal sg_층.abn.abo 비(int A_0, int A_1)
		{
			int count = this.빏();
			for (int i = 0; i < count; i++)
			{
				// Levels are asked in list order and the first abo that claims the point wins.
				sg_층.abn.abo button = this.fdx[i].븹(this.비(), A_0, A_1);
				if (button != null)
				{
					return button;
				}
			}
			return null;
		}

		internal sg_층.abn 븹(int A_0, int A_1)
		{
			int count = this.빏();
			for (int i = 0; i < count; i++)
			{
				sg_층.abn levelButton = this.fdx[i];
				sg_쪃 bounds = ((sg_쪤)levelButton.빻()).빰();
				// Shrinks each button by 20% of bounds.빻() before testing, e.g. 17 gives 17*20/100
				// = 3 after integer division, so points near the edges miss.
				int inset = bounds.빻() * 20 / 100;
				bounds.비(inset, inset);
				if (bounds.빏(A_0, A_1))
				{
					return levelButton;
				}
			}
			return null;
		}

		internal void 븹(sg_짞 A_0)
		{
			sg_칖 owner = this.비().빏();
			sg_칡 layout = owner.뺧();
			sg_썀 sheet = owner.빰();
			sg_칬.abw groups;
			bool summaryFirst;
			int levelCount;
			if (this.feb)
			{
				levelCount = sheet.뽗();
				summaryFirst = (sheet.get_Outline().SummaryRow == global::SpreadsheetGear.SummaryRow.Above);
				groups = layout.뾃();
			}
			else
			{
				levelCount = sheet.뽢();
				summaryFirst = (sheet.get_Outline().SummaryColumn == global::SpreadsheetGear.SummaryColumn.Left);
				groups = layout.뾎();
			}
			// Resizes the level list to the sheet's level count and resets each level before any
			// geometry is placed.
			this.븹(A_0, levelCount);
			int buttonSize;
			int buttonOffset;
			int extent;
			int tickLength;
			sg_쥚.븹(A_0.뺧(), out buttonSize, out buttonOffset, out extent, out tickLength);
			if (this.feb)
			{
				this.fdz = this.비().뼠();
				this.fea = this.비().뼶();
				for (int i = 0; i < levelCount; i++)
				{
					sg_층.abn levelButton = this.fdx[i];
					sg_쪃 bounds = sg_쪃.emz;
					// Levels are placed side by side, one button size apart. Example: offset 2,
					// size 16, level 3 puts the band at fdz.뺑() + 2 + 32.
					int left = this.fdz.뺑() + buttonOffset + buttonSize * (levelButton.빚() - 1);
					bounds.빰(left);
					bounds.빥(this.fdz.뺆());
					bounds.빚(buttonSize);
					bounds.빏(this.fdz.빰());
					levelButton.븹(bounds);
					if (this.빰())
					{
						sg_컥 button = levelButton.빻();
						// Centres the button across fea, e.g. fea.빰()=20 and size 16 give a shift
						// of 2.
						int top = this.fea.뺆() + (this.fea.빰() - buttonSize) / 2;
						button.빚(left, top, buttonSize, buttonSize);
						((sg_쬒)button).븹(sg_쥚.뺲);
					}
				}
			}
			else
			{
				this.fdz = this.비().뽭();
				this.fea = this.비().뾎();
				for (int j = 0; j < levelCount; j++)
				{
					sg_층.abn levelButton = this.fdx[j];
					sg_쪃 bounds = sg_쪃.emz;
					int top = this.fdz.뺆() + buttonOffset + buttonSize * (levelButton.빚() - 1);
					bounds.빰(this.fdz.뺑());
					bounds.빥(top);
					bounds.빚(this.fdz.빻());
					bounds.빏(buttonSize);
					levelButton.븹(bounds);
					if (this.빰())
					{
						sg_컥 button = levelButton.빻();
						int left = this.fea.뺑() + (this.fea.빻() - buttonSize) / 2;
						button.빚(left, top, buttonSize, buttonSize);
						((sg_쬒)button).븹(sg_쥚.뺲);
					}
				}
			}
			// Unless groups.븹() reports true, the groups are walked in the summary direction:
			// forward when summaryFirst, otherwise from the last group back, with position moving
			// by each group's 븹() the same way.
			if (!groups.븹())
			{
				int previousIndex = -1;
				int previousLevel = 1;
				int position;
				if (summaryFirst)
				{
					position = (this.feb ? layout.쁵() : layout.삀());
				}
				else
				{
					position = (this.feb ? layout.쀨() : layout.쀝());
				}
				int previousPosition = position;
				int groupCount = groups.뺑();
				int i;
				for (i = 0; i < groupCount; i++)
				{
					int groupIndex = summaryFirst ? i : (groupCount - i - 1);
					sg_칬 group = groups[groupIndex];
					int index = group.비();
					int level = 비(sheet, index, this.feb);
					int current = index;
					if (previousIndex == -1)
					{
						// For the first group above level 1, the search runs from the group's
						// index toward index 0 or toward the limit (1048575 for the true
						// orientation, 16383 otherwise). If it returns -1, the walk starts at the
						// limit and takes the group's level as the previous level.
						if (level > 1)
						{
							int limit;
							if (summaryFirst)
							{
								limit = 0;
								current = sheet.븹(index, limit, 1, true, this.feb);
							}
							else
							{
								limit = (this.feb ? 1048575 : 16383);
								current = sheet.비(index, limit, 1, true, this.feb);
							}
							if (current == -1)
							{
								current = limit;
								previousLevel = level;
							}
						}
					}
					else
					{
						// Later groups resume just past the previous group's index, so each index
						// between groups is visited once.
						current = (summaryFirst ? (previousIndex + 1) : (previousIndex - 1));
					}
					// Indices between groups go to every level with isStart true. The next index
					// comes from sheet.비 or sheet.븹 keyed by currentLevel, not from stepping by
					// one.
					while (summaryFirst ? (current >= 0 && current < index) : (current > index))
					{
						int currentLevel = 비(sheet, current, this.feb);
						bool flagged = 븹(sheet, current, this.feb);
						this.븹(currentLevel, previousLevel, position, previousPosition, current, extent, this.feb, summaryFirst, flagged, true);
						previousLevel = currentLevel;
						if (summaryFirst)
						{
							current = sheet.비(current, index - 1, currentLevel, false, this.feb);
						}
						else
						{
							current = sheet.븹(current, index + 1, currentLevel, false, this.feb);
						}
						previousPosition = position;
					}
					// The group's own index always goes in flagged, then position moves past the
					// group and 619 adds the level's tick at the new position.
					this.븹(level, previousLevel, position, previousPosition, index, extent, this.feb, summaryFirst, true, true);
					previousIndex = index;
					previousLevel = level;
					previousPosition = position;
					if (summaryFirst)
					{
						position += group.븹();
					}
					else
					{
						position -= group.븹();
					}
					this.븹(level, position, previousPosition, tickLength, this.feb);
				}
				int end;
				int start;
				if (summaryFirst)
				{
					// One past the limit used above, so the trailing loop reaches end exactly once
					// and feeds a level-1 entry there. Because levels are numbered from 1, that
					// entry closes every bracket still open.
					end = (this.feb ? 1048576 : 16384);
					start = previousIndex + 1;
					i = start;
				}
				else
				{
					end = -1;
					start = previousIndex - 1;
					i = start;
				}
				while (summaryFirst ? (i <= end) : (i >= end))
				{
					int currentLevel;
					bool flagged;
					bool isStart;
					if (i == end)
					{
						currentLevel = 1;
						flagged = false;
						isStart = false;
					}
					else
					{
						currentLevel = 비(sheet, i, this.feb);
						flagged = 븹(sheet, i, this.feb);
						isStart = (i == start);
					}
					// Only flagged indices move position, by 10 each.
					int step = flagged ? 10 : 0;
					// Stops once no level holds an open abo, so the walk rarely has to run to the
					// sheet's end.
					if (!this.븹(currentLevel, previousLevel, position, previousPosition, i, extent, this.feb, summaryFirst, flagged, isStart))
					{
						return;
					}
					previousLevel = currentLevel;
					previousPosition = position;
					if (summaryFirst)
					{
						int limit = this.feb ? 1048575 : 16383;
						i = sheet.비(i, limit, currentLevel, false, this.feb);
						position += step;
					}
					else
					{
						int limit = 0;
						i = sheet.븹(i, limit, currentLevel, false, this.feb);
						position -= step;
					}
					// -1 means the search found nothing further, so the loop jumps to end to close
					// the remaining brackets.
					if (i == -1)
					{
						i = end;
					}
				}
			}
		}

		/// <summary>
		/// The true orientation reads 뻞 from the sheet, the other reads 뻴; 븹 below pairs 빥 with 빻
		/// the same way.
		/// </summary>
		private static int 비(sg_썀 A_0, int A_1, bool A_2)
		{
			if (!A_2)
			{
				return A_0.뻴(A_1);
			}
			return A_0.뻞(A_1);
		}

		private static bool 븹(sg_썀 A_0, int A_1, bool A_2)
		{
			if (!A_2)
			{
				return A_0.빻(A_1);
			}
			return A_0.빥(A_1);
		}

		internal void 븹(sg_짞 A_0, sg_켑 A_1)
		{
			// Fills and borders fdz, then clips to it so level lines and boxes cannot spill past
			// the strip, and resets the clip afterwards.
			if (this.븹())
			{
				sg_졾 backgroundBrush = this.비().뺽();
				sg_졾 symbolBrush = this.비().뺲();
				sg_쩗 symbolPen = this.비().빰();
				sg_쩗 borderPen = this.비().뻓();
				sg_쩗 linePen = this.비().븹();
				sg_쩗 thickPen = this.비().비();
				A_0.Rectangle(backgroundBrush, borderPen, this.fdz);
				A_0.IntersectClip(this.fdz);
				int count = this.빏();
				for (int i = 0; i < count; i++)
				{
					this.fdx[i].븹(A_0, symbolBrush, symbolPen, linePen, thickPen);
				}
				A_0.ResetClip();
			}
			if (this.빰())
			{
				sg_졾 backgroundBrush2 = this.비().뺽();
				sg_졾 symbolBrush2 = this.비().뺲();
				sg_쩗 symbolPen2 = this.비().빰();
				sg_쩗 borderPen2 = this.비().뻓();
				A_0.Rectangle(backgroundBrush2, borderPen2, this.fea);
				A_0.IntersectClip(this.fea);
				// When A_0.뺲() is true, button drawing is bracketed by A_1.비(this) and A_1.빚().
				if (A_0.뺲())
				{
					A_1.비((sg_컻)this);
				}
				int count2 = this.빏();
				for (int j = 0; j < count2; j++)
				{
					this.fdx[j].븹(A_0, A_1, symbolBrush2, symbolPen2);
				}
				A_0.ResetClip();
				if (A_0.뺲())
				{
					A_1.빚();
				}
			}
		}

		private bool 븹(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5, bool A_6, bool A_7, bool A_8, bool A_9)
		{
			sg_썀 sheet = this.비().빏().빰();
			bool active = false;
			int count = this.빏();
			for (int i = 0; i < count; i++)
			{
				// Every level is visited with no early exit; the OR reports whether any level
				// still has an open abo.
				active |= this.fdx[i].븹(sheet, A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9);
			}
			return active;
		}

		private void 븹(int A_0, int A_1, int A_2, int A_3, bool A_4)
		{
			int count = this.빏();
			for (int i = 0; i < count; i++)
			{
				this.fdx[i].븹(A_0, A_1, A_2, A_3, A_4);
			}
		}

		private void 븹(sg_짞 A_0, int A_1)
		{
			int count = this.빏();
			if (A_1 > count)
			{
				// New levels are numbered count+1 up to A_1, e.g. going from 2 to 4 adds levels 3
				// and 4; a smaller count drops levels from the tail.
				for (int i = count; i < A_1; i++)
				{
					this.fdx.Add(new sg_층.abn(this, i + 1));
				}
			}
			else if (A_1 < count)
			{
				this.fdx.RemoveRange(A_1, count - A_1);
				this.fdx.TrimExcess();
			}
			for (int j = 0; j < A_1; j++)
			{
				this.fdx[j].븹();
			}
			this.fdy.빰();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		bool sg_컻.뻓()
		{
			return false;
		}

		int sg_컻.뻓(ref sg_컏 A_0, int A_1, int A_2)
		{
			// Stores the entry; when A_2 is 0 the index returned is that of the last stored entry.
			this.fdy.빰(A_0);
			if (A_2 == 0)
			{
				return this.fdy.뺜() - 1;
			}
			return A_1;
		}

		void sg_컻.뻓(int A_0, out int A_1, out double A_2)
		{
			sg_컏[] entries = this.fdy.뺑();
			A_1 = entries[A_0].fih;
			A_2 = entries[A_0].fii;
		}

		void sg_컻.뻓(int A_0, out ushort A_1, out double A_2)
		{
			sg_컏[] entries = this.fdy.뺑();
			A_1 = entries[A_0].fij;
			A_2 = entries[A_0].fii;
		}

		void sg_컻.뻓(int A_0, out double A_1, out bool A_2)
		{
			sg_컏[] entries = this.fdy.뺑();
			A_1 = entries[A_0].fii;
			A_2 = entries[A_0].븹();
		}

		void sg_컻.뻓(int A_0, int A_1)
		{
		}

		int sg_컻.뻓(ref int A_0, ref int A_1, sg_컏[] A_2, int A_3, int A_4, ref int A_5, int A_6, int A_7)
		{
			return -1;
		}

		private readonly sg_층 fdw;

		private readonly List<sg_층.abn> fdx;

		private sg_싾<sg_컏> fdy;

		private sg_쪃 fdz;

		private sg_쪃 fea;

		private bool feb;
	}

	internal class abn
	{
		internal abn(sg_층.abq A_0, int A_1)
		{
			this.fdl = A_0;
			this.fdo = A_1;
			this.fdj = new sg_층.abn.abo.abp();
			this.fdk = new sg_쪯.yc();
			this.fdm = new sg_컥();
			this.fdm.빏(8.5);
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal int 뺆()
		{
			return this.fdj.뺲();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal sg_컥 빻()
		{
			return this.fdm;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal bool 빰()
		{
			return this.fdl.빥();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal sg_층.abn.abo.abp 빥()
		{
			return this.fdj;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal int 빚()
		{
			return this.fdo;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal void 븹(sg_쪃 A_0)
		{
			this.fdn = A_0;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal int 빏()
		{
			// A point 40% into fdn from 뺑(), e.g. 뺑()=100 and 빻()=16 give 106; 비() does the same
			// with 뺆() and 빰().
			return this.fdn.뺑() + this.fdn.빻() * 40 / 100;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal int 비()
		{
			return this.fdn.뺆() + this.fdn.빰() * 40 / 100;
		}

		internal bool 븹(sg_썀 A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, bool A_7, bool A_8, bool A_9, bool A_10)
		{
			// A bracket opens only on an isStart entry whose level is deeper than this one while
			// the previous entry sat exactly at this level. Example: level 2 opens on a move from
			// 2 to 3, and a later entry at level 2 or less closes it.
			if (A_1 > this.fdo)
			{
				if (A_10 && this.fdp == null && A_2 == this.fdo)
				{
					this.fdp = this.fdj.빰();
					this.fdp.븹(ref this.fdn, A_3, A_4, A_5, A_7, A_9, A_8);
				}
			}
			else if (this.fdp != null)
			{
				// When the close step reports something to draw, the abo is handed to fdj.빏;
				// either way fdp is cleared so the next group can open a new bracket.
				if (this.fdp.븹(A_0, A_3, A_5, A_6))
				{
					this.fdj.빏(this.fdp);
				}
				this.fdp = null;
			}
			return this.fdp != null;
		}

		internal void 븹(int A_0, int A_1, int A_2, int A_3, bool A_4)
		{
			// Level 1 draws no tick, and a tick is drawn only for the level that A_0 names.
			if (this.fdo <= 1 || A_0 != this.fdo)
			{
				return;
			}
			// Example: A_1=40 and A_2=50 give 46; the tick runs A_3 long from the level's 40%
			// point.
			int middle = (A_1 + A_2) / 2 + 1;
			int x1;
			int x2;
			int y1;
			int y2;
			if (A_4)
			{
				x1 = this.빏();
				x2 = x1 + A_3;
				y1 = middle;
				y2 = middle;
			}
			else
			{
				x1 = middle;
				x2 = middle;
				y1 = this.비();
				y2 = y1 + A_3;
			}
			this.fdk.븹(x1, y1, x2, y2);
		}

		internal sg_층.abn.abo 븹(sg_층 A_0, int A_1, int A_2)
		{
			int count = this.뺆();
			for (int i = 0; i < count; i++)
			{
				sg_층.abn.abo button = this.fdj[i];
				if (button.븹(A_0, A_1, A_2))
				{
					return button;
				}
			}
			return null;
		}

		internal void 븹(sg_짞 A_0, sg_졾 A_1, sg_쩗 A_2, sg_쩗 A_3, sg_쩗 A_4)
		{
			this.fdk.븹(A_0, A_3);
			int count = this.뺆();
			for (int i = 0; i < count; i++)
			{
				this.fdj[i].븹(A_0, A_1, A_2, A_3, A_4);
			}
		}

		internal void 븹(sg_짞 A_0, sg_켑 A_1, sg_졾 A_2, sg_쩗 A_3)
		{
			((sg_쬨)this.빻()).빰(false);
			this.빻().븹(A_0, A_1);
			this.빻().왮(A_0, A_1, A_2, A_3);
		}

		internal void 븹()
		{
			// Resetting reuses the pooled abo instances, relabels the button with the level number
			// and drops any half-open bracket.
			this.fdj.빏(0);
			this.fdk.븹();
			((sg_쬒)this.fdm).븹(this.빚().ToString());
			this.fdp = null;
		}

		private readonly abo.abp fdj;

		private readonly sg_쪯.yc fdk;

		private readonly sg_층.abq fdl;

		private readonly sg_컥 fdm;

		private sg_쪃 fdn;

		private int fdo;

		private abo fdp;

		internal class abo : sg_쬨
		{
			[global::System.Runtime.CompilerServices.SpecialName]
			internal sg_쪃 뻿()
			{
				return this.fds;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal bool 뻴()
			{
				// Tests 빰() when fdt is set and 빻() otherwise. The start method clamps the box
				// between low and high, so a narrow group can leave it no room and hide it.
				if (!this.fdt)
				{
					return this.fds.빻() > 0;
				}
				return this.fds.빰() > 0;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 뻩()
			{
				return this.fds.뺑() + this.fds.빻() * 40 / 100;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 뻞()
			{
				return this.fds.뺆() + this.fds.빰() * 40 / 100;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal bool 뻓()
			{
				return this.fdu;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal bool 뺽()
			{
				return this.fdv;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal bool 뺲()
			{
				return this.fdt;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 빰()
			{
				return this.fdq.비();
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 빥()
			{
				return this.뺜;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 빚()
			{
				return this.뺑;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 빏()
			{
				return this.뺆;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 비()
			{
				return this.빻;
			}

			[global::System.Runtime.CompilerServices.SpecialName]
			internal int 븹()
			{
				if (!this.fdv)
				{
					// The index next to the group's anchor index 빻, on the side fdv selects: one
					// less when fdv is set, one more otherwise.
					return this.빻 + 1;
				}
				return this.빻 - 1;
			}

			internal override sg_쥏 UIElementType
			{
				get
				{
					return sg_쥏.빰;
				}
			}

			internal bool 븹(sg_썀 A_0, int A_1, int A_2, int A_3)
			{
				// Closing at the same position the bracket opened at draws nothing and returns
				// false.
				if (A_1 != this.뺑)
				{
					if (this.fdv)
					{
						this.뺜 = A_1 - 2;
						this.뺆 = A_2 - 1;
					}
					else
					{
						this.뺜 = A_1 + 3;
						this.뺆 = A_2 + 1;
					}
					int low = global::System.Math.Min(this.빻, this.뺆) - 1;
					int high = global::System.Math.Max(this.빻, this.뺆);
					// fdu records whether the sheet search over min(빻, 뺆)-1 to max(빻, 뺆) found a
					// match inside that range. When it is set, a line along the group and a short
					// end tick A_3 long are added.
					int next = this.fdt ? A_0.뼕(low, high) : A_0.뻿(low, high);
					this.fdu = (next <= high);
					if (this.fdu || this.뻴())
					{
						if (this.fdu)
						{
							if (this.fdt)
							{
								int x = this.뻩();
								int x2 = x;
								int y = this.빚();
								int y2 = this.빥();
								this.fdq.븹(x, y, x2, y2);
								x--;
								this.fdq.븹(x, y2, x + A_3, y2);
							}
							else
							{
								int x = this.빚();
								int x2 = this.빥();
								int y = this.뻞();
								int y2 = y;
								this.fdq.븹(x, y, x2, y2);
								y--;
								this.fdq.븹(x2, y, x2, y + A_3);
							}
						}
						if (this.뻴())
						{
							// The sign spans 50% of fds.빻(), e.g. 16 gives 8 with a margin of 4.
							// The crossing stroke is added only when fdu is false.
							int signSize = this.fds.빻() * 50 / 100;
							if (signSize > 0)
							{
								int margin = (this.fds.빻() - signSize) / 2;
								int left = this.fds.뺑() + margin + 1;
								int top = this.fds.뺆() + margin + 1;
								int right = this.fds.빚() - margin;
								int bottom = this.fds.비() - margin;
								int middleY = (top + bottom) / 2;
								this.fdr.븹(left, middleY, right, middleY);
								if (!this.fdu)
								{
									int middleX = (left + right) / 2;
									this.fdr.븹(middleX, top, middleX, bottom);
								}
							}
						}
						return true;
					}
				}
				return false;
			}

			internal bool 븹(sg_층 A_0, int A_1, int A_2)
			{
				return this.비(A_0).빏(A_1, A_2) || this.븹(A_0).빏(A_1, A_2);
			}

			internal override void 줍()
			{
				this.fds = sg_쪃.emz;
			}

			internal void 븹(ref sg_쪃 A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5, bool A_6)
			{
				this.fdu = A_5;
				this.fdv = A_6;
				this.빻 = A_3;
				// Centres the box on the midpoint of A_1 and A_2 and clamps it between them.
				// Example: 30 and 50 with size 16 give 뺑=40 and an extent from 32 to 48.
				this.뺑 = (A_1 + A_2) / 2;
				int low = global::System.Math.Min(A_1, A_2);
				int high = global::System.Math.Max(A_1, A_2);
				this.fdt = A_4;
				if (A_4)
				{
					int size = A_0.빻();
					int left = A_0.뺑();
					int top = global::System.Math.Max(this.뺑 - size / 2, low);
					int right = left + size;
					int bottom = global::System.Math.Min(top + size, high);
					this.fds = sg_쪃.븹(left, top, right, bottom);
				}
				else
				{
					int size = A_0.빰();
					int left = global::System.Math.Max(this.뺑 - size / 2, low);
					int top = A_0.뺆();
					int right = global::System.Math.Min(left + size, high);
					int bottom = top + size;
					this.fds = sg_쪃.븹(left, top, right, bottom);
				}
			}

			internal void 븹(sg_짞 A_0, sg_졾 A_1, sg_쩗 A_2, sg_쩗 A_3, sg_쩗 A_4)
			{
				this.fdq.븹(A_0, A_3);
				if (this.뻴())
				{
					A_0.Rectangle(A_1, A_2, this.fds);
				}
				this.fdr.븹(A_0, A_4);
			}

			internal override void Reset()
			{
				this.fdq.븹(0);
				this.fdr.븹(0);
				this.fds = sg_쪃.emz;
			}

			private sg_쪃 비(sg_층 A_0)
			{
				if (this.뻴())
				{
					sg_쪃 bounds = this.fds;
					int inset = bounds.빻() * 20 / 100;
					bounds.비(inset, inset);
					return bounds;
				}
				return sg_쪃.emz;
			}

			private sg_쪃 븹(sg_층 A_0)
			{
				// A line hit area exists only when the close step added exactly its two lines; it
				// spans from 뺑 to 뺜 across the second line's coordinates.
				if (this.fdu && this.빰() == 2)
				{
					sg_쪯 line = this.fdq[1];
					int low = global::System.Math.Min(this.뺑, this.뺜);
					int high = global::System.Math.Max(this.뺑, this.뺜);
					sg_쪃 result;
					if (this.fdt)
					{
						result = sg_쪃.븹(line.빚(), low, line.빏(), high);
					}
					else
					{
						result = sg_쪃.븹(low, line.비(), high, line.븹());
					}
					return result;
				}
				return sg_쪃.emz;
			}

			private sg_쪃 fds;

			private bool fdt;

			private bool fdu;

			private bool fdv;

			private int 빻;

			private int 뺆;

			private int 뺑;

			private int 뺜;

			private readonly sg_쪯.yc fdq = new sg_쪯.yc();

			private readonly sg_쪯.yc fdr = new sg_쪯.yc();

			internal class abp : sg_쬨.w<sg_층.abn.abo>
			{
				internal override sg_쬨 CreateUIElement()
				{
					return new sg_층.abn.abo();
				}

				internal override void 빏(int A_0)
				{
					// Each element present is reset before the base call, so reused abo instances
					// start empty.
					for (int i = 0; i < this.뺲(); i++)
					{
						this[i].Reset();
					}
					base.빏(A_0);
				}
			}
		}
	}
}
