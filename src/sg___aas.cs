/// <summary>
/// Tracks painted cell items, each with a column, a left edge, a width, flags, a pixel offset and a
/// painted payload (ezy), and keeps them positioned, hit-tested and drawn. The nested list stores
/// these items in order and also owns an entries buffer into which every item, and finally the
/// bound context, appends payload records. Callers bind a context with 븹(sg_칀) before a pass and
/// release it with 븹() afterwards; the draw pass does both itself. When the sheet changes, 비(sg_칀)
/// shifts or drops items so their columns stay in step.
/// </summary>
internal class sg_쵃 : sg_쵙, sg_쨕
{
	internal class aas : 咖<sg_쵙>, 快, sg_셽, sg_쵤
	{
		private sg_솞<sg_컏, sg_솓> entries;

		private sg_켑 context;

		internal int 빰()
		{
			// Returns the first item's column, or -1 for an empty list; 빥 below does the same for
			// the last item.
			if (base.빰() <= 0)
			{
				return -1;
			}
			return this[0].뺧();
		}

		internal int 빥()
		{
			if (base.빰() <= 0)
			{
				return -1;
			}
			return this[base.빰() - 1].뺧();
		}

		internal sg_쵙 빚()
		{
			if (base.빰() <= 0)
			{
				return null;
			}
			return this[0];
		}

		internal sg_쵙 빏()
		{
			if (base.빰() <= 0)
			{
				return null;
			}
			return this[base.빰() - 1];
		}

		private sg_켑 비()
		{
			return context;
		}

		private void 븹(sg_켑 A_0)
		{
			context = A_0;
		}

		internal aas()
		{
			// The entries buffer is initialised here, before any item can append payload records
			// to it.
			entries.빏();
		}

		/// <summary>
		/// Binds the context, then realigns items to the column shift the change describes; if the
		/// change reports no shift, nothing moves. Each dropped item releases its payload through
		/// 뺧(this) before its slot is nulled and the tail is cut.
		/// </summary>
		internal void 비(sg_칀 A_0)
		{
			븹(A_0);
			sg_캍 change = A_0.뼠().빚();
			sg_캍.aby shift = change.뺽();
			if (!change.뺧())
			{
				return;
			}
			int start = shift.빰();
			int end = shift.빥();
			int delta = shift.뺆();
			// Negative shift: items at or past start are compacted to the front and shifted,
			// earlier ones dropped. Example: columns [1,4,6], start 3, delta -2 gives [2,4]: 1 is
			// dropped, 4 and 6 move to slots 0 and 1, then one trailing slot is removed.
			if (delta < 0)
			{
				int i = 0;
				int kept = 0;
				for (; i < base.빰(); i++)
				{
					sg_쵙 item = this[i];
					if (item.뺧() >= start)
					{
						int index = kept++;
						sg_쵙 target = this[index];
						if (target != item)
						{
							target = item;
							this[index] = item;
							this[i] = null;
						}
						target.죡(delta, 0);
						continue;
					}
					item.뺧(this);
					this[i] = null;
				}
				base.븹(kept, base.빰() - kept);
				return;
			}
			// Positive shift: walking backwards, items at or before end are shifted and later ones
			// dropped. Only the tail is cut, so this relies on the dropped items sitting after the
			// kept ones.
			if (delta > 0)
			{
				int i = base.빰() - 1;
				int removed = 0;
				for (; i >= 0; i--)
				{
					sg_쵙 item = this[i];
					if (item.뺧() <= end)
					{
						item.죡(delta, 0);
						continue;
					}
					item.뺧(this);
					this[i] = null;
					removed++;
				}
				base.븹(base.빰() - removed, removed);
			}
			else
			{
				// No shift: items at indexes from the limit onward are released and trimmed, so at
				// most limit items stay.
				int limit = A_0.뼠().뾎().뺑();
				if (limit < base.빰())
				{
					for (int j = limit; j < base.빰(); j++)
					{
						this[j].뺧(this);
						this[j] = null;
					}
					base.븹(limit, base.빰() - limit);
				}
			}
		}

		/// <summary>
		/// Binds the context from the pass and registers this list with it; 븹() below must follow
		/// to release it.
		/// </summary>
		internal void 븹(sg_칀 A_0)
		{
			븹(A_0.뻩());
			비().비(this);
		}

		internal void 븹()
		{
			비().빚();
			븹(null);
		}

		/// <summary>
		/// Adds one painted item. If the painter reports 빰() true it is stored itself; otherwise a
		/// new cell item copies its column, left, width and flags and the painter paints into it.
		/// </summary>
		internal void 븹(sg_칀 A_0, sg_춼 A_1, bool A_2)
		{
			비().븹((sg_쵙)A_1);
			A_1.븹(A_0);
			sg_쵙 item;
			if (A_1.빰())
			{
				A_0.빥();
				item = A_1;
			}
			else
			{
				RenderContext graphics = A_0.뿐();
				sg_쵃 painter = new sg_쵃();
				painter.빏(A_1.뽸());
				painter.비(((LayoutElement)A_1).비());
				painter.븹(((LayoutElement)A_1).빏());
				painter.븹(A_1.뽢());
				A_1.븹(graphics, 비(), painter);
				item = painter;
			}
			// With A_2 set, an item whose column is below the pass's bound is inserted at the
			// pass's index; otherwise it is appended.
			if (A_2 && item.뺧() < A_0.뼕())
			{
				븹(A_0.뼊(), item);
			}
			else
			{
				빚(item);
			}
		}

		internal sg_춼 븹(sg_칀 A_0, int A_1)
		{
			sg_춼 painter = A_0.뺆();
			비().븹((sg_쵙)painter);
			return painter;
		}

		/// <summary>
		/// Hit test: the target is bound to this list, items are asked in order until one answers
		/// true, and the target is always released before returning.
		/// </summary>
		internal bool 븹(sg_칀 A_0, int A_1, int A_2, int A_3)
		{
			bool result = false;
			sg_켑 target = A_0.뻩();
			target.븹(this);
			for (int i = 0; i < base.빰(); i++)
			{
				if (this[i].뺧(A_0, A_1, A_2, A_3))
				{
					result = true;
					break;
				}
			}
			target.빏();
			return result;
		}

		internal void 븹(int A_0, int A_1)
		{
			for (int i = 0; i < base.빰(); i++)
			{
				this[i].죡(A_0, A_1);
			}
		}

		/// <summary>
		/// Draw pass over all items, with the context bound at the start and released at the end.
		/// </summary>
		internal void 븹(sg_칀 A_0, int A_1, int A_2)
		{
			븹(A_0);
			RenderContext graphics = A_0.뿐();
			sg_춛 area = A_0.뼶().뽢();
			sg_칷 visible = A_0.뽭();
			bool draw = A_0.뽸();
			sg_죖 mode = A_0.뿅();
			bool drawAll;
			int offset;
			// In modes vah and vai every item is drawn at offset 0; otherwise items are drawn at
			// A_1 and only when their column is visible.
			switch (mode)
			{
			case sg_죖.vah:
			case sg_죖.vai:
				drawAll = true;
				offset = 0;
				break;
			default:
				drawAll = false;
				offset = A_1;
				break;
			}
			for (int i = 0; i < base.빰(); i++)
			{
				sg_쵙 item = this[i];
				// Overflowing items are drawn and their rectangle added to the area even when
				// their column is not visible.
				if (item.뻩())
				{
					if (draw)
					{
						item.뺧(graphics, 비(), offset, A_2);
					}
					area.븹(A_0, item.뺧(A_1, A_2));
				}
				else if (draw && (drawAll || visible.빏(item.뺧())))
				{
					item.뺧(graphics, 비(), offset, A_2);
				}
			}
			븹();
		}

		internal void 븹(int A_0)
		{
			base.빚();
			entries.빏();
		}

		bool 快.뻓()
		{
			return true;
		}

		int 快.뻓(ref sg_컏 A_0, int A_1, int A_2)
		{
			// Reserves a slot in the entries buffer and stores the record at index plus A_2; the
			// returned index is the base of the reservation.
			int index = entries.븹(A_1, A_2, A_2 + 1, this);
			entries[index + A_2] = A_0;
			return index;
		}

		void 快.뻓(int A_0, out int A_1, out double A_2)
		{
			// Reads straight from the buffer's backing array, so A_0 must be an index returned by
			// a reservation.
			sg_컏[] bhw = entries.bhw;
			A_1 = bhw[A_0].fih;
			A_2 = bhw[A_0].fii;
		}

		void 快.뻓(int A_0, out ushort A_1, out double A_2)
		{
			sg_컏[] bhw = entries.bhw;
			A_1 = bhw[A_0].fij;
			A_2 = bhw[A_0].fii;
		}

		void 快.뻓(int A_0, out double A_1, out bool A_2)
		{
			sg_컏[] bhw = entries.bhw;
			A_1 = bhw[A_0].fii;
			A_2 = bhw[A_0].븹();
		}

		void 快.뻓(int A_0, int A_1)
		{
			entries.븹(A_0, A_1);
		}

		int 快.뻓(ref int A_0, ref int A_1, sg_컏[] A_2, int A_3, int A_4, ref int A_5, int A_6, int A_7)
		{
			return entries.븹(ref A_0, ref A_1, A_2, A_3, A_4, ref A_5, A_6, A_7, flag: true);
		}

		void sg_셽.빏<븹, 비>(ref sg_솞<븹, 비> A_0, 븹[] A_1, int A_2, int A_3, ref int A_4, int A_5, int A_6)
		{
			// The generic array is cast to sg_컏[]; each item appends in turn, advancing the A_2
			// cursor it returns, and the context's own records come last.
			sg_컏[] array = (sg_컏[])(object)A_1;
			for (int i = 0; i < base.빰(); i++)
			{
				A_2 = this[i].뺧(this, array, A_2, A_3, ref A_4, A_5, A_6);
			}
			A_2 = this.비().뻴().뺧(this, array, A_2, A_3, ref A_4, A_5, A_6);
		}

		void sg_쵤.빏(int A_0)
		{
			븹(A_0);
		}

		int sg_쵤.뻓()
		{
			return 빰();
		}

		void sg_쵤.뻓(sg_칀 A_0)
		{
			비(A_0);
		}

		void sg_쵤.뻿()
		{
			븹();
		}

		sg_춼 sg_쵤.뻓(sg_칀 A_0, int A_1)
		{
			return 븹(A_0, A_1);
		}

		int sg_쵤.뻞()
		{
			return 빥();
		}

		sg_춼.abm sg_쵤.뼊()
		{
			return null;
		}

		sg_쵙 sg_쵤.뻩()
		{
			return 빏();
		}

		sg_쵃.aas sg_쵤.뼕()
		{
			return this;
		}

		int sg_쵤.뻴()
		{
			return base.빰();
		}

		sg_쵙 sg_쵤.this[int A_0] => this[A_0];

		void sg_쵤.뻓(int A_0, int A_1)
		{
			븹(A_0, A_1);
		}

		bool sg_쵤.뻓(sg_칀 A_0, int A_1, int A_2, int A_3)
		{
			return 븹(A_0, A_1, A_2, A_3);
		}

		void sg_쵤.뻓(sg_칀 A_0, int A_1, int A_2)
		{
			븹(A_0, A_1, A_2);
		}
	}

	private int column;

	private int left;

	private int width;

	private RENNOTIA.Drawing.SS.CellPainterFlags flags;

	private double offsetX;

	private double offsetY;

	/// <summary>
	/// Painted payload; when it reports 뺽() true the cell draws nothing.
	/// </summary>
	internal sg_컥.acc ezy;

	internal int 뺲()
	{
		return column;
	}

	internal void 빏(int A_0)
	{
		column = A_0;
	}

	internal int 뺧()
	{
		return left;
	}

	internal void 비(int A_0)
	{
		left = A_0;
	}

	internal int 뺜()
	{
		return width;
	}

	internal void 븹(int A_0)
	{
		width = A_0;
	}

	internal RENNOTIA.Drawing.SS.CellPainterFlags 뺑()
	{
		return flags;
	}

	internal void 븹(RENNOTIA.Drawing.SS.CellPainterFlags A_0)
	{
		flags = A_0;
	}

	internal bool 뺆()
	{
		return (뺑() & RENNOTIA.Drawing.SS.CellPainterFlags.ExtendsRight) != 0;
	}

	internal bool 빻()
	{
		return (뺑() & RENNOTIA.Drawing.SS.CellPainterFlags.Formula) != 0;
	}

	internal double 빰()
	{
		return offsetX;
	}

	internal void 비(double A_0)
	{
		offsetX = A_0;
	}

	internal double 빥()
	{
		return offsetY;
	}

	internal void 븹(double A_0)
	{
		offsetY = A_0;
	}

	/// <summary>
	/// True when the cell overflows to the left or to the right.
	/// </summary>
	internal bool 빚()
	{
		if (!빏())
		{
			return 비();
		}
		return true;
	}

	internal bool 빏()
	{
		return (뺑() & RENNOTIA.Drawing.SS.CellPainterFlags.OverflowsLeft) != 0;
	}

	internal bool 비()
	{
		return (뺑() & RENNOTIA.Drawing.SS.CellPainterFlags.OverflowsRight) != 0;
	}

	internal bool 븹()
	{
		return (뺑() & RENNOTIA.Drawing.SS.CellPainterFlags.Clip) != 0;
	}

	internal void 븹(bool A_0)
	{
		if (A_0)
		{
			븹(뺑() | RENNOTIA.Drawing.SS.CellPainterFlags.Clip);
		}
		else
		{
			븹(뺑() & ~RENNOTIA.Drawing.SS.CellPainterFlags.Clip);
		}
	}

	/// <summary>
	/// Builds a rectangle from the cell's left edge, A_0, its width and A_1.
	/// </summary>
	internal 헹 븹(int A_0, int A_1)
	{
		return new 헹(뺧(), A_0, 뺜(), A_1);
	}

	/// <summary>
	/// For a formula cell whose value at row A_1 holds a formula, repaints it into a fresh painter
	/// and compares with the stored payload, which may be updated through ezy. A false comparison
	/// yields true; every other case falls back to the pass's row check.
	/// </summary>
	internal bool 븹(sg_칀 A_0, int A_1, int A_2, int A_3)
	{
		if (빻())
		{
			SpreadsheetGear.Advanced.Cells.IValue value = A_0.뻈()[A_1, 뺲()];
			if (value?.HasFormula == true)
			{
				SpreadsheetGear.IRange range = A_0.뿦()[A_1, 뺲()];
				sg_춼 painter = A_0.뺆();
				painter.븹(A_1, 뺲());
				painter.빚(뺧(), A_2, 뺜(), A_3);
				painter.븹(A_0, range, value);
				painter.븹(A_0, range);
				sg_켑 target = A_0.뻩();
				快 first = target.뻩();
				快 second = target.뻞();
				if (!((sg_컥)painter).빥().븹(first, second, ref ezy))
				{
					return true;
				}
			}
		}
		return A_0.뼫().븹(A_1);
	}

	/// <summary>
	/// Moves the cell's left edge by A_0.
	/// </summary>
	internal virtual void 죡(int A_0, int A_1)
	{
		비(뺧() + A_0);
	}

	/// <summary>
	/// Clips to the cell's rectangle only when the Clip flag is set, and resets the clip afterwards
	/// so later cells are unaffected.
	/// </summary>
	internal void 븹(RenderContext A_0, sg_켑 A_1, int A_2, int A_3)
	{
		if (ezy.뺽())
		{
			return;
		}
		if (븹())
		{
			A_0.IntersectClip(븹(A_2, A_3));
		}
		// The payload is drawn at the left edge plus offsetX and at A_2 plus offsetY.
		ezy.븹(A_0, A_1.뻩(), 뺧() + 빰(), A_2 + 빥());
		if (븹())
		{
			A_0.ResetClip();
		}
	}

	int sg_쵙.뺧()
	{
		return 뺲();
	}

	bool sg_쵙.뻞()
	{
		return 뺆();
	}

	bool sg_쵙.뻩()
	{
		return 빚();
	}

	헹 sg_쵙.뺧(int A_0, int A_1)
	{
		return 븹(A_0, A_1);
	}

	bool sg_쵙.뺧(sg_칀 A_0, int A_1, int A_2, int A_3)
	{
		return 븹(A_0, A_1, A_2, A_3);
	}

	void sg_쵙.죡(int A_0, int A_1)
	{
		죡(A_0, A_1);
	}

	void sg_쵙.뺧(RenderContext A_0, sg_켑 A_1, int A_2, int A_3)
	{
		븹(A_0, A_1, A_2, A_3);
	}

	void sg_쵙.뺧(快 A_0)
	{
		ezy.븹(A_0);
	}

	int sg_쵙.뺧(快 A_0, sg_컏[] A_1, int A_2, int A_3, ref int A_4, int A_5, int A_6)
	{
		return ezy.븹(A_0, A_1, A_2, A_3, ref A_4, A_5, A_6);
	}

	/// <summary>
	/// Installs a payload with its offsets and sets or clears the Clip flag from A_3.
	/// </summary>
	void sg_쨕.비(sg_컥.acc A_0, double A_1, double A_2, bool A_3)
	{
		ezy = A_0;
		비(A_1);
		븹(A_2);
		븹(A_3);
	}
}
