internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
	/// <summary>
	/// Reports the bsw flag: 븹 sets it after the first entry it forwards, 쇊 recomputes it from the
	/// filter object and 뺜 clears it together with the filter.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 쇕()
	{
		return bsw;
	}

	internal void 븹(int row, int column, int index, sg_썀.ey.ez.fa entry)
	{
		// Passing !bsw means only the first entry after a reset gets a true flag; every later call
		// sees false until 쇊 or 뺜 changes bsw.
		base[column].븹(row, index, !bsw, entry);
		bsw = true;
	}

	internal void 쇊()
	{
		// With no filter object the flag is false; otherwise bsv decides it.
		bsw = ((this.bsv != null) ? this.bsv.빥() : false);
	}

	internal void 빻(sg_팦.eu source)
	{
		// Does nothing while the sheet has no filter.
		if (this.bsv != null)
		{
			this.bsv.비(source);
		}
	}

	internal bool 빰(sg_팦.eu source)
	{
		// False whenever no filter exists, without consulting source.
		return this.bsv != null && this.bsv.븹(source);
	}

	private int 븹(ref sg_쓌.rs state, int column, int firstRow, int lastRow)
	{
		// The value read here is written back after the column has run, so the column's work
		// cannot leave its own value in state.dpk for the caller; it is also the return value.
		int previous = state.dpk.비();
		state.dpk.뻈();
		// A column past the end of bvk gets only the 뻈 call, and the saved value is not written
		// back in that case.
		if (column < this.bvk.Length)
		{
			// The row span is stored on the state before the column reads it in 뼊.
			state.dnx = firstRow;
			state.dnz = lastRow;
			if (this.bvk[column].븹(false, firstRow, lastRow, false))
			{
				this.bvg.eew.빚(false);
			}
			this.bvk[column].뼊(ref state);
			state.dpk.빏(previous);
		}
		return previous;
	}

	private double 빰(int column, int firstRow, int lastRow)
	{
		// The result is sum divided by count as filled in by the range overload; for example a sum
		// of 6 over a count of 2 gives 3.
		double sum = 0.0;
		int count = 0;
		if (firstRow <= lastRow)
		{
			this.븹(firstRow, column, lastRow, column, ref sum, ref count);
		}
		// An inverted row span skips the scan, so count stays 0 and this exception is thrown as
		// for a range with no counted values.
		if (count == 0)
		{
			throw new System.InvalidOperationException("Dynamic averages require at least one numeric value.");
		}
		return sum / (double)count;
	}

	private void 븹(ref sg_쓌.rs state, int value)
	{
		state.dpk.븹(value);
	}

	internal sg_썀.ey.ez 뼫(int index)
	{
		// Null when no filter exists.
		if (this.bsv != null)
		{
			return this.bsv.븹(index);
		}
		return null;
	}

	/// <summary>
	/// Callers must check that bsv is non-null first, since it is dereferenced at once.
	/// </summary>
	private void 뺜(bool notify)
	{
		// The range is taken before bsv is cleared because it is still needed for the final call.
		sg_썀.js range = this.bsv.뺑();
		this.bsv.븹(notify);
		this.bsv = null;
		this.bsw = false;
		// The sheet name keyed by 삋().뿱 is deleted only if it exists; a missing name is not an
		// error.
		SpreadsheetGear.IName name = this.Names[this.삋().뿱];
		if (name != null)
		{
			name.Delete();
		}
		this.뺆();
		range.븹(sg_왘.едБ);
	}

	private bool 븹(out sg_썋.켲 name, out sg_읠 area)
	{
		// The name is returned through the out parameter even when the method returns false
		// because its reference is not an sg_썋.oi.
		name = (sg_썋.켲)this.Names[this.삋().뿱];
		if (name != null)
		{
			sg_썋.oi reference = name.뻴() as sg_썋.oi;
			if (reference != null)
			{
				reference.븹(0, 0, out area);
				return true;
			}
		}
		area = default(sg_읠);
		return false;
	}

	/// <summary>
	/// area is a copy, so the caller's value is unchanged; 빥 may grow or trim the copy, and a
	/// filter is built only when the adjusted area is non-empty.
	/// </summary>
	private void 빏(sg_읠 area)
	{
		if (this.빥(ref area))
		{
			this.bsv = new sg_썀.ey(this, area);
			this.bsv.뺲();
		}
	}

	private void 븹(sg_읠 area, int field, object criteria1, SpreadsheetGear.AutoFilterOperator filterOperator, object criteria2, bool visibleDropDown)
	{
		bool hadFilter = this.bsv != null;
		if (!hadFilter)
		{
			// With no filter yet, one is built for the area; a filter whose 븹 check rejects the
			// area is torn down and rebuilt instead.
			this.빏(area);
		}
		else if (!this.bsv.븹(area))
		{
			this.뺜(true);
			this.빏(area);
		}
		// bsv can still be null here when 빥 found nothing to cover; then no criteria are applied
		// and no exception is raised.
		if (this.bsv != null)
		{
			try
			{
				this.bsv.븹(field, criteria1, filterOperator, criteria2, visibleDropDown);
			}
			catch
			{
				// On failure, only a filter created by this call is removed; a filter that existed
				// before stays, even one just rebuilt for a new area. The exception is then
				// rethrown unchanged.
				if (!hadFilter && this.bsv != null)
				{
					this.뺜(true);
				}
				throw;
			}
		}
	}

	private static bool 비(sg_쏏[] columns, int column, int firstRow, int lastRow)
	{
		// Columns beyond the end of the array count as false.
		return column < columns.Length && columns[column].뺑(firstRow, lastRow);
	}

	private static bool 븹(sg_쏏[] columns, int row, int firstColumn, int lastColumn)
	{
		// lastColumn is clamped to the array, and an empty span returns false; true comes from the
		// first column in the span whose 뻞 check passes for the row.
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
		}
		while (firstColumn <= lastColumn)
		{
			if (columns[firstColumn++].뻞(row))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves row upward. For each column reaching row, while the row just above current lies in a
	/// block (at or below that block's 븹() bound), current jumps to the block's dgp. For example, a
	/// block with dgp 3 and bound 7 takes current from 8 to 3, and row 2 is then tested. The pass
	/// over all columns repeats until nothing moves.
	/// </summary>
	private static bool 비(sg_쏏[] columns, ref int row, int firstColumn, int lastColumn)
	{
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
		}
		int current = row;
		int previous;
		do
		{
			previous = current;
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				sg_쏏 column = columns[i];
				if (current <= column.빥())
				{
					while (current != 0)
					{
						int block = column.뺜(current - 1);
						if (current - 1 > column.dfa.bik[block].븹())
						{
							break;
						}
						current = column.dfa.bik[block].dgp;
					}
				}
			}
		}
		while (current != previous);
		// Returns true only when the row actually moved, and writes it back only then.
		if (current != row)
		{
			row = current;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The downward counterpart: each column advances current while the row after it is not of kind
	/// 빥, jumping to an entry's dga or to the block's 븹() bound. It stops at an entry whose 뽢().뾎()
	/// check holds, and the passes repeat until nothing moves.
	/// </summary>
	private static bool 븹(sg_쏏[] columns, ref int row, int firstColumn, int lastColumn)
	{
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
		}
		int current = row;
		int previous;
		do
		{
			previous = current;
			for (int i = firstColumn; i <= lastColumn; i++)
			{
				sg_쏏 column = columns[i];
				for (;;)
				{
					int block = column.뺜(current + 1);
					sg_쏏.qw kind = column.뺧(current + 1, block);
					if (kind == sg_쏏.qw.빥)
					{
						break;
					}
					if (kind == sg_쏏.qw.비)
					{
						// The dfc index is the block's dgr offset plus the row's distance from the
						// block start dgp; for example dgr 10, dgp 5 and row 7 read dfc[12].
						int entryIndex = column.dfc[column.dfa.bik[block].dgr + (current + 1 - column.dfa.bik[block].dgp)].뻴();
						sg_쏏.qt[] entries = column.뺧();
						if (entries[entryIndex].뽢().뾎())
						{
							break;
						}
						current = entries[entryIndex].dga;
					}
					else
					{
						current = column.dfa.bik[block].븹();
					}
				}
			}
		}
		while (current != previous);
		if (current != row)
		{
			row = current;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the largest 빥()-1 over the span; for example values 5 and 9 give 8. Unlike its
	/// siblings it does not clamp, so firstColumn through lastColumn must already be inside the
	/// array.
	/// </summary>
	private static int 븹(sg_쏏[] columns, int firstColumn, int lastColumn)
	{
		int maxRow = columns[firstColumn].빥() - 1;
		while ((firstColumn = firstColumn + 1) <= lastColumn)
		{
			int lastRow = columns[firstColumn].빥() - 1;
			if (maxRow < lastRow)
			{
				maxRow = lastRow;
			}
		}
		return maxRow;
	}

	internal bool 빥(ref sg_읠 area)
	{
		// When area.뻞() is false, only the bottom edge is ever extended, since the left, right and
		// top checks are enabled from extend alone. When it is true, all four edges grow.
		bool extend = area.뻞();
		bool extendTop = extend;
		bool checkTop = extend;
		bool checkBottom = true;
		bool checkLeft = extend;
		bool checkRight = extend;
		sg_쏏[] columns = this.bvk;
		int firstRow = area.뺽();
		int lastRow = area.뺲();
		int firstColumn = area.뼕();
		int lastColumn = area.뼊();
		// Each edge is checked again only when the other dimension changed: new rows can bring in
		// neighbouring columns, and new columns can bring in rows above or below. The loop ends
		// once a full round changes nothing.
		do
		{
			if (checkTop)
			{
				if (sg_썀.비(columns, ref firstRow, firstColumn, lastColumn))
				{
					checkLeft = (checkRight = extend);
				}
				checkTop = false;
			}
			if (checkBottom)
			{
				if (sg_썀.븹(columns, ref lastRow, firstColumn, lastColumn))
				{
					checkLeft = (checkRight = extend);
				}
				checkBottom = false;
			}
			if (checkLeft)
			{
				// Absorbs columns to the left one at a time while the neighbouring column passes 비
				// for the current row span.
				while (firstColumn != 0 && sg_썀.비(columns, firstColumn - 1, firstRow, lastRow))
				{
					firstColumn--;
					checkTop = extendTop;
					checkBottom = true;
				}
				checkLeft = false;
			}
			if (!checkRight)
			{
				continue;
			}
			while (lastColumn < columns.Length - 1 && sg_썀.비(columns, lastColumn + 1, firstRow, lastRow))
			{
				lastColumn++;
				checkTop = extendTop;
				checkBottom = true;
			}
			checkRight = false;
		}
		while (checkTop || checkBottom || checkLeft || checkRight);
		// The caller's area can reach past the allocated columns, so lastColumn is clamped before
		// trimming.
		if (lastColumn >= columns.Length)
		{
			lastColumn = columns.Length - 1;
			checkRight = false;
		}
		// Trimming: leading columns that fail 비 are skipped. At the first column that passes,
		// trailing columns are dropped, lastRow is capped at the span's largest row, and both row
		// edges move inward to rows that pass 븹.
		while (firstColumn <= lastColumn)
		{
			if (sg_썀.비(columns, firstColumn, firstRow, lastRow))
			{
				while (lastColumn > firstColumn && !sg_썀.비(columns, lastColumn, firstRow, lastRow))
				{
					lastColumn--;
				}
				int maxRow = sg_썀.븹(columns, firstColumn, lastColumn);
				if (lastRow > maxRow)
				{
					lastRow = maxRow;
				}
				while (!sg_썀.븹(columns, firstRow, firstColumn, lastColumn))
				{
					firstRow++;
				}
				while (lastRow > firstRow && !sg_썀.븹(columns, lastRow, firstColumn, lastColumn))
				{
					lastRow--;
				}
				// If no column passes, firstColumn ends past lastColumn and the method returns
				// false without changing area.
				break;
			}
			firstColumn++;
		}
		if (firstRow <= lastRow && firstColumn <= lastColumn)
		{
			area.빏(firstRow, firstColumn, lastRow, lastColumn);
			return true;
		}
		return false;
	}

	public SpreadsheetGear.IFactory Factory
	{
		get
		{
			return sg_졇.섰();
		}
	}

	/// <summary>
	/// The cache is created once with double-checked locking on this sheet. Lookups and inserts are
	/// serialized on the cache object, while the entry's own update at the end runs outside that
	/// lock.
	/// </summary>
	internal void 븹(int row, int column, sg_쇊 source, bool enabled)
	{
		if (this.bsx == null)
		{
			lock (this)
			{
				if (this.bsx == null)
				{
					this.bsx = new sg_썀.gw.gx();
				}
			}
		}
		sg_썀.gz entry;
		sg_썀.gw.gx cache = this.bsx;
		lock (cache)
		{
			entry = (sg_썀.gz)this.bsx.븹(row, column);
			if (entry == null)
			{
				entry = new sg_썀.gz(row, column);
				this.bsx.빏(entry);
			}
		}
		entry.븹(this.bvg, source, enabled);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쑴 솿()
	{
		return this.bvb;
	}

	SpreadsheetGear.Color SpreadsheetGear.ITab.Color
	{
		get
		{
			this.삡();
			return this.bvb.빥(this.bvi, false);
		}
		set
		{
			this.삡();
			// Like the other tab colour setters, this stores the new colour and raises the change
			// only when sg_쑴.븹 accepts the pair. Otherwise the value is dropped without
			// notification.
			sg_쑴 right = sg_쑴.비(value, false);
			if (sg_쑴.븹(this.bvb, right))
			{
				this.bvb = right;
				this.븹(sg_왮.едБ);
			}
		}
	}

	int SpreadsheetGear.ITab.ColorIndex
	{
		get
		{
			this.삡();
			return sg_윈.븹(this.bvb.븹(this.bvi, false));
		}
		set
		{
			this.삡();
			sg_쑴 right = sg_쑴.븹(value);
			if (sg_쑴.븹(this.bvb, right))
			{
				this.bvb = right;
				this.븹(sg_왮.едБ);
			}
		}
	}

	SpreadsheetGear.Themes.ColorSchemeIndex SpreadsheetGear.ITab.ThemeColor
	{
		get
		{
			this.삡();
			return this.bvb.빰();
		}
		set
		{
			this.삡();
			// The theme index changes while the current colour's 뻓() value is carried over.
			sg_쑴 left = sg_쑴.븹(value, this.bvb.뻓());
			if (sg_쑴.븹(left, this.bvb))
			{
				this.bvb = left;
				this.븹(sg_왮.едБ);
			}
		}
	}

	double SpreadsheetGear.ITab.TintAndShade
	{
		get
		{
			this.삡();
			return this.bvb.뻞();
		}
		set
		{
			this.삡();
			// The tint is applied only when the current colour is of kind sg_쑴.ra.빚; for any other
			// colour the assignment is ignored.
			if (this.bvb.뺆() == sg_쑴.ra.빚)
			{
				sg_쑴 left = sg_쑴.븹(this.bvb.빰(), sg_쑴.븹(value));
				if (sg_쑴.븹(this.bvb, left))
				{
					this.bvb = left;
					this.븹(sg_왮.едБ);
				}
			}
		}
	}

	SpreadsheetGear.Advanced.Cells.IValue SpreadsheetGear.Advanced.Cells.IValues.this[int row, int column]
	{
		get
		{
			return base.빚(row, column);
		}
	}

	void SpreadsheetGear.Advanced.Cells.IValues.ForEachNumber(int firstRow, int firstColumn, int lastRow, int lastColumn, System.Action<double> action)
	{
		// Columns beyond bvk are skipped by clamping; for example, with 5 allocated columns a
		// lastColumn of 9 becomes 4. The row span is passed to each column unchanged.
		if (lastColumn + 1 > this.bvk.Length)
		{
			lastColumn = this.bvk.Length - 1;
		}
		while (firstColumn <= lastColumn)
		{
			this.bvk[firstColumn++].븹(firstRow, lastRow, action);
		}
	}

	void SpreadsheetGear.Advanced.Cells.IValues.Clear(int row, int column)
	{
		// A missing column, or a row that fails the 뻞 check, makes this a no-op.
		if (column < this.bvk.Length)
		{
			sg_쏏 cells = this.bvk[column];
			if (cells.뻞(row))
			{
				cells.븹(row, 1, true);
				// Every value setter here ends with these two calls; only the formula path passes
				// true to the first.
				this.븹(column, false);
				this.빥(row, column, false);
			}
		}
	}

	bool SpreadsheetGear.Advanced.Cells.IValues.IsValidNumber(double number)
	{
		// number is a by-value parameter, so any change the helper makes through ref never reaches
		// the caller.
		return sg_뻈.빏(ref number);
	}

	void SpreadsheetGear.Advanced.Cells.IValues.SetError(int row, int column, SpreadsheetGear.ValueError error)
	{
		base.븹(row, column, error);
		this.븹(column, false);
		this.빥(row, column, false);
	}

	private void 븹(int row, int column, sg_썋.od formula)
	{
		base.비(column)[column].븹(row, formula, true);
	}

	private bool 븹(ref sg_잢 parser, int row, int column, SpreadsheetGear.ReferenceStyle referenceStyle)
	{
		// A null result from the parser means the text did not form a formula; nothing is stored
		// and the caller reports the failure.
		sg_썋.od formula = base.비().븹(ref parser, this, row, column, sg_씎.븹, referenceStyle, this, sg_쓌.ro.rp.дБ, false, false, true, false);
		if (formula == null)
		{
			return false;
		}
		this.븹(row, column, formula);
		// This runs only after a formula has been stored.
		base.비().뼶();
		return true;
	}

	private void 뿅(int row, int column)
	{
		// Parses whatever text is currently in the shared buffer bvg.efb, so each caller must load
		// that buffer immediately before calling.
		sg_잢 parser = new sg_잢(this.삋(), this.bvg.efb);
		parser.뺆('=');
		if (!this.븹(ref parser, row, column, this.bvg.섄()))
		{
			// Nothing is stored when parsing fails, so the cell keeps its previous content.
			throw new System.ArgumentException("Invalid cell formula.");
		}
		this.븹(column, true);
		this.빥(row, column, false);
	}

	void SpreadsheetGear.Advanced.Cells.IValues.SetFormula(int row, int column, string formula)
	{
		// Loads the text into the buffer that 뿅 parses.
		this.bvg.efb.빥(formula);
		this.뿅(row, column);
	}

	void SpreadsheetGear.Advanced.Cells.IValues.SetFormula(int row, int column, System.Text.StringBuilder formula)
	{
		this.bvg.efb.빏(formula);
		this.뿅(row, column);
	}

	void SpreadsheetGear.Advanced.Cells.IValues.SetLogical(int row, int column, bool logical)
	{
		base.븹(row, column, logical);
		this.븹(column, false);
		this.빥(row, column, false);
	}

	void SpreadsheetGear.Advanced.Cells.IValues.SetNumber(int row, int column, double number)
	{
		base.비(row, column, number, true);
		this.븹(column, false);
		this.빥(row, column, false);
	}

	internal void 솴()
	{
		// bug is optional; btm.빚 runs in either case.
		if (this.bug != null)
		{
			this.bug.뽭();
		}
		this.btm.빚();
	}

	void SpreadsheetGear.Advanced.Cells.IValues.SetText(int row, int column, string text)
	{
		this.bvg.efb.빥(text);
		// Text passes through bvi.뿛().븹 before it is stored; the StringBuilder overload below does
		// the same inline.
		this.비(row, column, ref this.bvg.efb);
		this.븹(column, false);
		this.빥(row, column, false);
	}

	private void 비(int row, int column, ref sg_잗 text)
	{
		base.븹(row, column, this.bvi.뿛().븹(ref text));
	}

	void SpreadsheetGear.Advanced.Cells.IValues.SetText(int row, int column, System.Text.StringBuilder text)
	{
		this.bvg.efb.빏(text);
		base.븹(row, column, this.bvi.뿛().븹(ref this.bvg.efb));
		this.븹(column, false);
		this.빥(row, column, false);
	}

	bool SpreadsheetGear.Advanced.Cells.IValues.ValidateNumber(ref double number)
	{
		// NaN and infinities fail the comparison, since Math.Abs keeps them, and return false.
		// Values below the smallest normal double are flushed to zero and accepted; for example
		// 1e-310 becomes 0.0 with true.
		double magnitude = System.Math.Abs(number);
		if (magnitude <= double.MaxValue)
		{
			if (magnitude < 2.2250738585072014E-308)
			{
				number = 0.0;
			}
			return true;
		}
		return false;
	}

	public override string ToString()
	{
		// The bracketed form is used only while the workbook exists and the name passes both
		// checks; anything else yields the fixed marker.
		if (this.bvi != null && this.btv.뼊() && this.btv.뻿() != 0)
		{
			return "[" + this.bvi.ToString() + "]" + this.btv.ToString();
		}
		return "#InvalidIWorksheet!";
	}

	public override bool Equals(object obj)
	{
		sg_썀 other = obj as sg_썀;
		return other != null && this.비(other);
	}

	internal bool 비(sg_썀 other)
	{
		// Reference equality wins first. Otherwise two sheets match only when this name's 뻿() is
		// nonzero and the workbook set's comparer accepts both names.
		return (object)this == (object)other || (this.btv.뻿() != 0 && this.bvg.뼕().비(ref this.btv, ref other.btv));
	}

	public override int GetHashCode()
	{
		// The hash comes from the name value alone.
		return this.btv.빻();
	}

	public SpreadsheetGear.IAutoFilter AutoFilter
	{
		get
		{
			return this.bsv;
		}
	}

	public bool AutoFilterMode
	{
		get
		{
			return this.bsv != null;
		}
		set
		{
			this.삡();
			this.븹(sg_윿.븹);
			// Setting false removes any filter; setting true always throws, but only after the two
			// preceding checks have run.
			if (!value)
			{
				if (this.bsv != null)
				{
					this.뺜(true);
				}
				return;
			}
			throw new System.InvalidOperationException("AutoFilterMode cannot be set to true, Use IRange.AutoFilter().");
		}
	}

	public SpreadsheetGear.IRange Cells
	{
		get
		{
			// Built once to cover every row 0 to 1048575 and every column 0 to 16383. After
			// disposal, when bvi is null, it is not created and null is returned.
			if (this.btg == null && this.bvi != null)
			{
				this.btg = new sg_썀.js(this, new sg_읠(0, 0, 1048575, 16383));
			}
			return this.btg;
		}
	}

	public SpreadsheetGear.IComments Comments
	{
		get
		{
			return this.뽌();
		}
	}

	public bool DisplayAutomaticPageBreaks
	{
		get
		{
			return this.btn;
		}
		set
		{
			this.삡();
			if (this.btn != value)
			{
				this.btn = value;
				this.븹(sg_왮.еБ);
			}
		}
	}

	public SpreadsheetGear.IHPageBreaks HPageBreaks
	{
		get
		{
			return this.btq;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_썀.jk 솩()
	{
		return this.btq;
	}

	public SpreadsheetGear.IHyperlinks Hyperlinks
	{
		get
		{
			return this.buz;
		}
	}

	public bool IsDisposed
	{
		get
		{
			return this.bvi == null;
		}
	}

	public int Index
	{
		get
		{
			return this.btr;
		}
	}

	public string Name
	{
		get
		{
			return this.btv.ToString();
		}
		set
		{
			this.삡();
			this.bvi.뽸();
			sg_웆.빚(value);
			SpreadsheetGear.ISheet sheet = this.bvi.Sheets[value];
			// Assigning the sheet's current name to itself is allowed; only a different sheet with
			// that name causes the exception.
			if (sheet != null && (object)sheet != (object)this)
			{
				throw new System.InvalidOperationException("Cannot give two sheets the same name.");
			}
			this.뾙();
			// The name changes between the 뾙 and 뾎 calls, so whatever those calls bracket sees the
			// old name before the change and the new one after.
			this.btv.빚(value);
			this.뾎();
			base.비().bqz.비(true);
			this.븹(sg_왮.비);
		}
	}

	public SpreadsheetGear.INames Names
	{
		get
		{
			// Created on first access, and not created after disposal.
			if (this.btw == null && this.bvi != null)
			{
				this.btw = this.bvi.쁉().븹(this);
			}
			return this.btw;
		}
	}

	public SpreadsheetGear.IOutline Outline
	{
		get
		{
			return this.btx;
		}
	}

	SpreadsheetGear.IPageSetup SpreadsheetGear.IWorksheet.PageSetup
	{
		get
		{
			return this.쁵();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_썀.jo 솓()
	{
		return this.쁵();
	}

	public bool TransitionExpEval
	{
		get
		{
			return this.bul;
		}
		set
		{
			this.삡();
			if (this.bul != value)
			{
				this.bul = value;
				this.븹(sg_왮.еБ);
			}
		}
	}

	public bool TransitionFormEntry
	{
		get
		{
			return this.bum;
		}
		set
		{
			this.삡();
			if (this.bum != value)
			{
				this.bum = value;
				this.븹(sg_왮.еБ);
			}
		}
	}

	bool SpreadsheetGear.IWorksheet.ProtectContents
	{
		get
		{
			return this.샮().빚(sg_윿.뻩);
		}
		set
		{
			// Public protection setters pass true as the last argument, while the internal setters
			// such as 뺑 pass false.
			this.샮().븹(value, sg_윿.뻩, true);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 솈()
	{
		return this.샮().빚(sg_윿.뻩);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 뺑(bool protect)
	{
		this.샮().븹(protect, sg_윿.뻩, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 셽()
	{
		return this.샮().빏(sg_윿.뻩);
	}

	bool SpreadsheetGear.IWorksheet.ProtectDrawingObjects
	{
		get
		{
			return this.샮().빚(sg_윿.뻴);
		}
		set
		{
			this.샮().븹(value, sg_윿.뻴, true);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 셲()
	{
		return this.샮().빚(sg_윿.뻴);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 뺆(bool protect)
	{
		this.샮().븹(protect, sg_윿.뻴, false);
	}

	bool SpreadsheetGear.IWorksheet.ProtectScenarios
	{
		get
		{
			return this.샮().빚(sg_윿.뻿);
		}
		set
		{
			this.샮().븹(value, sg_윿.뻿, true);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 셧()
	{
		return this.샮().빚(sg_윿.뻿);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 빻(bool protect)
	{
		this.샮().븹(protect, sg_윿.뻿, false);
	}

	public SpreadsheetGear.IRange Range
	{
		get
		{
			return this.Cells;
		}
	}

	public SpreadsheetGear.Shapes.IShapes Shapes
	{
		get
		{
			return this.뽌();
		}
	}

	public double StandardWidth
	{
		get
		{
			this.삡();
			// Returns 0 whenever flag sg_썀.lq.비 is set in 사().
			if ((this.사() & sg_썀.lq.비) != 0)
			{
				return 0.0;
			}
			sg_즽 metrics = this.삷();
			int width = this.btj.뻓();
			return metrics.뺽(width);
		}
		set
		{
			this.삡();
			// The first assignment always takes effect because btp is still false. After that,
			// only a change from the current getter value does.
			if (value != this.StandardWidth || !this.btp)
			{
				sg_웆.빏(value);
				// The width is kept as an integer in btj, converted through the sheet's metrics in
				// both directions.
				int width = this.삷().빏(value);
				this.btj.뻩(width);
				this.btp = true;
				this.븹(sg_왮.еБ);
			}
		}
	}

	public SpreadsheetGear.ITab Tab
	{
		get
		{
			return this;
		}
	}

	public SpreadsheetGear.SheetType Type
	{
		get
		{
			return this.빰();
		}
	}

	public SpreadsheetGear.IRange UsedRange
	{
		get
		{
			this.삡();
			// 뼕 runs on every access, but the range object is built from buv only once and the
			// same object is returned afterwards.
			this.뼕();
			if (this.buo != null)
			{
				return this.buo;
			}
			return this.buo = new sg_썀.js(this, this.buv);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IRange 셜()
	{
		this.뼕();
		// Unlike UsedRange, a new range over buq is built on every call.
		return new sg_썀.js(this, this.buq);
	}

	public SpreadsheetGear.SheetVisibility Visible
	{
		get
		{
			return this.buw;
		}
	}

	public SpreadsheetGear.IVPageBreaks VPageBreaks
	{
		get
		{
			return this.bux;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_썀.jk 셑()
	{
		return this.bux;
	}

	SpreadsheetGear.IWorksheetWindowInfo SpreadsheetGear.IWorksheet.WindowInfo
	{
		get
		{
			return this.buy;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_썀.li 섻()
	{
		return this.buy;
	}

	SpreadsheetGear.IWorkbook SpreadsheetGear.ISheet.Workbook
	{
		get
		{
			return this.bvi;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쌵 섥()
	{
		return this.bvi;
	}

	SpreadsheetGear.IWorkbookSet SpreadsheetGear.ISheet.WorkbookSet
	{
		get
		{
			return this.bvg;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_졇 섚()
	{
		return this.bvg;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_썀.jd 섏()
	{
		return this.btm;
	}

	public void 비(ref sg_삀 ranges, int first, int last, bool after)
	{
		this.삡();
		// 1048575 is the last row index; the result picks protection flag 4 when ranges.뺽() equals
		// it and flag 2 otherwise.
		this.븹((sg_윿)(sg_썀.븹(ref ranges) ? 4u : 2u));
		if (after)
		{
			// The neighbouring entry just outside the span, after it or before it, is updated with
			// bit 16, provided it exists.
			if (last < ranges.뺽())
			{
				ranges.븹(last + 1, last + 1, 16, false);
			}
		}
		else if (first > 0)
		{
			ranges.븹(first - 1, first - 1, 16, false);
		}
		int allFlags = 0;
		int start;
		int end;
		int flags;
		do
		{
			ranges.븹(first, out start, out end, out flags);
			if (end > last)
			{
				end = last;
			}
			// Only runs carrying a bit in mask 23 are changed and have their flags collected. For
			// example, flags 9 are included and record bit 8, while flags 8 alone are skipped and
			// record nothing.
			if ((flags & 23) != 0)
			{
				allFlags |= flags;
				ranges.비(first, end, -32, 0);
			}
		}
		while ((first = end + 1) <= last);
		// The follow-up runs only when some changed run carried bit 8, and it picks 뾯 or 뾤 with
		// the same test as the protection check.
		if ((allFlags & 8) != 0)
		{
			if (sg_썀.븹(ref ranges))
			{
				this.뾯();
				return;
			}
			this.뾤();
		}
	}

	private static bool 븹(ref sg_삀 ranges)
	{
		return ranges.뺽() == 1048575;
	}

	public SpreadsheetGear.ISheet CopyAfter(SpreadsheetGear.ISheet sheet)
	{
		this.삡();
		sg_웆.븹(sheet, "sheet");
		sg_쌵 workbook = (sg_쌵)sheet.Workbook;
		workbook.뽸();
		workbook.븹(sg_욄.븹);
		// The copy goes into the target sheet's workbook, which may differ from this one, right
		// after the target; CopyBefore uses the target's own index.
		sg_썀 copy = workbook.븹(sheet.Index + 1, this.Type);
		copy.븹(this);
		workbook.비(sg_왹.едБ);
		return sg_쌵.ed.븹(copy);
	}

	public SpreadsheetGear.ISheet CopyBefore(SpreadsheetGear.ISheet sheet)
	{
		this.삡();
		sg_웆.븹(sheet, "sheet");
		sg_쌵 workbook = (sg_쌵)sheet.Workbook;
		workbook.뽸();
		workbook.븹(sg_욄.븹);
		sg_썀 copy = workbook.븹(sheet.Index, this.Type);
		copy.븹(this);
		workbook.비(sg_왹.едБ);
		return sg_쌵.ed.븹(copy);
	}

	public SpreadsheetGear.IRange EvaluateRange(string formula)
	{
		this.삡();
		sg_웆.뺜(formula.Length);
		return this.븹(formula, this.bvg.섄());
	}

	public SpreadsheetGear.IRange[] EvaluateRanges(string formula)
	{
		this.삡();
		sg_웆.뺜(formula.Length);
		this.bvg.efb.빥(formula);
		sg_잢 parser = new sg_잢(this.삋(), this.bvg.efb);
		System.Collections.Generic.List<SpreadsheetGear.IRange> list = new System.Collections.Generic.List<SpreadsheetGear.IRange>();
		// The list is returned only when 뽌 holds right after an item. A null item, or 뻴 failing,
		// makes the whole result null, so a partial list is never returned.
		do
		{
			SpreadsheetGear.IRange range = this.븹(ref parser, sg_쓌.ro.rp.еБ, this.bvg.섄());
			if (range == null)
			{
				break;
			}
			list.Add(range);
			parser.뺑();
			if (parser.뽌())
			{
				return list.ToArray();
			}
		}
		while (parser.뻴());
		return null;
	}

	public object EvaluateValue(string formula)
	{
		this.삡();
		sg_웆.뺜(formula.Length);
		this.bvg.efb.빥(formula);
		sg_잢 parser = new sg_잢(this.삋(), this.bvg.efb);
		object obj = this.븹(ref parser, sg_쓌.ro.rp.дБ);
		if (obj != null)
		{
			parser.뺑();
			// Leftover text after the value makes the result null.
			if (!parser.뽌())
			{
				obj = null;
			}
		}
		return obj;
	}

	public object[] EvaluateValues(string formula)
	{
		this.삡();
		sg_웆.뺜(formula.Length);
		this.bvg.efb.빥(formula);
		sg_잢 parser = new sg_잢(this.삋(), this.bvg.efb);
		System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
		do
		{
			object obj = this.븹(ref parser, sg_쓌.ro.rp.еБ);
			if (obj == null)
			{
				break;
			}
			list.Add(obj);
			parser.뺑();
			if (parser.뽌())
			{
				return list.ToArray();
			}
		}
		while (parser.뻴());
		return null;
	}

	public void Delete()
	{
		this.삡();
		sg_쌵 workbook = this.bvi;
		workbook.뽸();
		workbook.븹(sg_욄.븹);
		// The sheet is removed by its own index, between the same bracketing calls used by copy
		// and move.
		workbook.븹(this.Index, this.Index);
		workbook.뽢();
		workbook.비(sg_왹.едБ);
	}

	public SpreadsheetGear.ISheet MoveAfter(SpreadsheetGear.ISheet sheet)
	{
		this.삡();
		this.븹(sheet, "Move sheet");
		this.bvi.뽸();
		int index = sheet.Index;
		// When the target is this sheet, nothing changes and no bracketing calls are made.
		if (index != this.Index)
		{
			this.bvi.븹(sg_욄.븹);
			// For example, this sheet at 4 moving after the sheet at 1 gives index 2, while this
			// sheet at 1 moving after the sheet at 3 keeps 3.
			if (this.Index > sheet.Index)
			{
				index++;
			}
			this.bvi.븹(this, index);
			this.bvi.비(sg_왹.едБ);
		}
		return sg_쌵.ed.븹(this);
	}

	public SpreadsheetGear.ISheet MoveBefore(SpreadsheetGear.ISheet sheet)
	{
		this.삡();
		this.븹(sheet, "Move sheet");
		this.bvi.뽸();
		int index = sheet.Index;
		if (index != this.Index)
		{
			this.bvi.븹(sg_욄.븹);
			// For example, this sheet at 1 moving before the sheet at 3 gives 2, while this sheet
			// at 4 moving before the sheet at 1 keeps 1.
			if (this.Index < sheet.Index)
			{
				index--;
			}
			this.bvi.븹(this, index);
			this.bvi.비(sg_왹.едБ);
		}
		return sg_쌵.ed.븹(this);
	}

	public void Select()
	{
		this.삡();
		this.bvi.븹(this);
	}

	internal sg_쟯 븹(string text)
	{
		// Created only for non-empty text, so null is returned when no instance exists yet; 섄
		// below always creates one.
		if (this.bsz == null && text != null && text.Length != 0)
		{
			this.bsz = new sg_쟯(this.bvg);
		}
		return this.bsz;
	}

	internal sg_쟯 섄()
	{
		if (this.bsz == null)
		{
			this.bsz = new sg_쟯(this.bvg);
		}
		return this.bsz;
	}

	SpreadsheetGear.EnableSelection SpreadsheetGear.IWorksheet.EnableSelection
	{
		get
		{
			return this.bta;
		}
		set
		{
			this.삡();
			if (this.bta != value)
			{
				this.bta = value;
				// The value is stored regardless; 뼊 and the notification run only while contents
				// are protected.
				if (this.솈())
				{
					this.뼊();
					this.븹(sg_왮.븹);
				}
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.EnableSelection 샹()
	{
		return this.bta;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.EnableSelection selection)
	{
		// Stores the value without the check, refresh or notification done by the public setter.
		this.bta = selection;
	}

	SpreadsheetGear.IProtection SpreadsheetGear.IWorksheet.Protection
	{
		get
		{
			return this.bsy;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_읊 샮()
	{
		return this.bsy;
	}

	bool SpreadsheetGear.IWorksheet.ProtectionMode
	{
		get
		{
			return this.샮().빚(sg_윿.뻞);
		}
		set
		{
			this.샮().븹(value, sg_윿.뻞, true);
		}
	}

	internal bool 빏(sg_윿 flags)
	{
		return this.bsy.븹(flags);
	}

	internal bool 비(sg_윿 flags)
	{
		return this.bsy.비(flags);
	}

	internal bool 븹(sg_윿 flags, bool includeFirst, bool includeSecond)
	{
		if (!includeFirst)
		{
			// Mask ~148 clears bits 4, 16 and 128, and ~74 clears bits 2, 8 and 64; for example,
			// 255 with includeFirst false becomes 107.
			flags &= (sg_윿)~148u;
		}
		if (!includeSecond)
		{
			flags &= (sg_윿)~74u;
		}
		return this.bsy.븹(flags);
	}

	/// <summary>
	/// The current filter; null means the sheet has no filter, which is what AutoFilterMode
	/// reports.
	/// </summary>
	sg_썀.ey bsv;

	bool bsw;

	/// <summary>
	/// Created on first use under a lock and never reset here.
	/// </summary>
	sg_썀.gw.gx bsx;

	readonly sg_읊 bsy;

	sg_쟯 bsz;

	SpreadsheetGear.EnableSelection bta;

	internal bool btc;

	bool btd;

	bool bte;

	bool btf;

	sg_썀.js btg;

	sg_삋[] bth;

	sg_삀 bti;

	internal sg_삀 btj;

	sg_삋 btk;

	sg_썀.ho btl;

	sg_썀.jd btm;

	bool btn;

	sg_즽 bto;

	/// <summary>
	/// False until StandardWidth is first assigned, so the first assignment always takes effect.
	/// </summary>
	bool btp;

	sg_썀.jk btq;

	int btr;

	bool bts;

	sg_썀.hg btt;

	long btu;

	sg_잗 btv;

	internal sg_썋.켲.pb.pc btw;

	sg_썀.jj btx;

	sg_썀.jo bty;

	bool btz;

	bool bua;

	sg_솩<sg_잗> bub;

	sg_삀 buc;

	internal sg_삀 bud;

	bool bue;

	sg_삋 buf;

	sg_팦.eu.ev bug;

	sg_팦.eu.ev buh;

	sg_썀.hm bui;

	internal bool buj;

	SpreadsheetGear.ISheet buk;

	bool bul;

	bool bum;

	SpreadsheetGear.SheetType bun;

	/// <summary>
	/// Cached UsedRange object, reused once built.
	/// </summary>
	sg_썀.js buo;

	sg_싾<sg_썀.li> bup;

	sg_읠 buq;

	sg_읠 bur;

	sg_읠 bus;

	bool but;

	bool buu;

	sg_읠 buv;

	SpreadsheetGear.SheetVisibility buw;

	sg_썀.jk bux;

	sg_썀.li buy;

	sg_얇.ti buz;

	internal sg_잗 bva;

	internal sg_쑴 bvb;

	System.Collections.Generic.LinkedList<sg_썀.js.kn> bvc;

	bool bve;
}
