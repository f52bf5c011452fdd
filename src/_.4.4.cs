/// <summary>
/// Holds the fill and line formatting of one chart element and resolves it lazily from an agh
/// source, which supplies a parts mask (fill, line or both) and default colors, pattern and width.
/// Each part has an auto flag plus a pending state: setters and readers only mark what must be
/// derived, and EnsureFill or EnsureLine later pull values from the source into the base shape
/// formatting. The same state is loaded and saved as fixed-layout binary records through sg_烲 and
/// as XML through sg_殳 and sg_毄, with two nested reader classes dispatching XML child elements. The
/// nested agi applies the same operations to a list of formats fetched from a provider and reloaded
/// when the provider's version number changes.
/// </summary>
internal class sg_綐 : sg_溎.fs, sg_潼, sg_潚, SpreadsheetGear.Charts.IChartFormat
{
	private readonly sg_綐.agh source;
	/// <summary>
	/// Pending fill work: zero means resolved, 栌 means rebuild automatic fill from the source's
	/// colors, 栝 means take an explicit stored color from the source; EnsureFill consumes it and
	/// resets it to 査.
	/// </summary>
	private sg_縺 fillState;
	/// <summary>
	/// Pending line work with the same meaning as fillState, consumed by EnsureLine.
	/// </summary>
	private sg_繋 lineState;
	private bool autoFill;
	private bool invertIfNegative;
	private bool autoLine;
	/// <summary>
	/// Set when an XML ln element is not fully taken by the base parser; EnsureLine then reapplies
	/// a solid line from the source colors while keeping the current width. Every line-mode change
	/// clears it.
	/// </summary>
	private bool pendingLineReset;
	private bool lineAxisFlag;

	SpreadsheetGear.Shapes.IFillFormat SpreadsheetGear.Charts.IChartFormat.Fill
	{
		get
		{
			// The source's parts mask must include fill; otherwise sg_膿.桐() is called before
			// anything is resolved.
			if (!HasFill())
			{
				sg_膿.桐();
			}
			// Pending state is resolved first so the returned wrapper sees real values rather than
			// an unapplied default.
			EnsureFill();
			return new sg_滴(this, false);
		}
	}

	SpreadsheetGear.Shapes.ILineFormat SpreadsheetGear.Charts.IChartFormat.Line
	{
		get
		{
			if (!HasLine())
			{
				sg_膿.桐();
			}
			EnsureLine();
			return new sg_澯(this);
		}
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Color 梶()
	{
		EnsureFill();
		// The color is rebuilt from R, G and B only, so any alpha from the palette lookup is
		// dropped: for example (128, 10, 20, 30) comes back as an opaque 10, 20, 30.
		SpreadsheetGear.Color result = 欫().査(GetPalette().椭());
		return SpreadsheetGear.Color.FromArgb((int)result.R, (int)result.G, (int)result.B);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void 査(SpreadsheetGear.Color color)
	{
		// Switching to explicit first marks fill as resolved, so a later EnsureFill cannot
		// overwrite the color just set with source defaults.
		桐(false);
		欫().査(color);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Color 棇()
	{
		EnsureLine();
		SpreadsheetGear.Color result = 欼().栌().査(GetPalette().椭());
		return SpreadsheetGear.Color.FromArgb((int)result.R, (int)result.G, (int)result.B);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void 栌(SpreadsheetGear.Color color)
	{
		// Same ordering as the fill color setter: the line becomes explicit before its color is
		// written.
		桡(false);
		欼().栌().査(color);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 棘()
	{
		// Reads the flags as they stand without resolving pending line state.
		return autoLine || !IsLineDefault();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 棩()
	{
		EnsureFill();
		return autoFill;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void 査(bool automatic)
	{
		// Every change is bracketed by BeginChange and NotifyChanged; kind 0 is the fill kind and
		// 1 is the line kind.
		BeginChange();
		桐(automatic);
		NotifyChanged((sg_潫)0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 棺()
	{
		EnsureFill();
		return IsFillDefault();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 椋()
	{
		// True while an explicit stored color is still waiting in the source, that is, after 槨 or
		// a binary read with the auto bit set.
		return fillState == sg_縺.栝;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 検()
	{
		EnsureLine();
		return autoLine;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void 栌(bool automatic)
	{
		BeginChange();
		桡(automatic);
		NotifyChanged((sg_潫)1);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 椭()
	{
		EnsureLine();
		return IsLineDefault();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 椾()
	{
		return lineAxisFlag;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void 栝(bool value)
	{
		lineAxisFlag = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 楏()
	{
		return lineState == sg_繋.栝;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal bool 楱()
	{
		return invertIfNegative;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void 栮(bool value)
	{
		invertIfNegative = value;
	}

	/// <summary>
	/// Copies another format's state for each part present in this source's mask. Where the other
	/// is automatic but still holds a pending stored color, the deferred state is copied via 槨 or 樛
	/// instead of forcing a fresh automatic rebuild. Base formatting is copied once, and only when
	/// some part was explicit.
	/// </summary>
	internal void 査(sg_綐 other)
	{
		bool flag = false;
		if (HasFill())
		{
			if (other.autoFill)
			{
				if (other.椋())
				{
					槨();
				}
				else
				{
					桐(true);
				}
			}
			else
			{
				桐(false);
				flag = true;
			}
			invertIfNegative = other.invertIfNegative;
		}
		if (HasLine())
		{
			if (other.autoLine)
			{
				if (other.楏())
				{
					樛();
				}
				else
				{
					桡(true);
				}
			}
			else
			{
				桡(false);
				flag = true;
			}
			lineAxisFlag = other.lineAxisFlag;
		}
		if (flag)
		{
			base.査((sg_溎.fs)other);
		}
	}

	/// <summary>
	/// Equality checks the two flags first and then fill and line, stopping at the first mismatch.
	/// </summary>
	internal bool 栌(sg_綐 other)
	{
		bool flag = invertIfNegative == other.invertIfNegative && lineAxisFlag == other.lineAxisFlag;
		if (flag)
		{
			flag = 栝(other);
		}
		if (flag)
		{
			flag = 栮(other);
		}
		return flag;
	}

	internal bool 栝(sg_綐 other)
	{
		EnsureFill();
		other.EnsureFill();
		bool flag = autoFill == other.autoFill;
		// Automatic fills compare equal on the flag alone; two explicit fills that are both
		// default also match without comparing base formatting.
		if (flag && !autoFill)
		{
			if (!IsFillDefault() || !other.IsFillDefault())
			{
				flag = base.栌((sg_溎.fs)other);
			}
		}
		return flag;
	}

	internal bool 栮(sg_綐 other)
	{
		EnsureLine();
		other.EnsureLine();
		bool flag = autoLine == other.autoLine;
		if (flag && !autoLine)
		{
			if (!IsLineDefault() || !other.IsLineDefault())
			{
				flag = base.栝((sg_溎.fs)other);
			}
		}
		return flag;
	}

	internal double 概()
	{
		return 欼().栝();
	}

	/// <summary>
	/// Resets every part present in the mask to automatic and clears that part's extra flag.
	/// </summary>
	internal void 榓()
	{
		if (HasFill())
		{
			桐(true);
			invertIfNegative = false;
		}
		if (HasLine())
		{
			桡(true);
			lineAxisFlag = false;
		}
	}

	internal void 査(sg_烲 reader)
	{
		// Binary layout: 8 skipped bytes, a color kind, a flags word whose bit 1 is auto and bit 2
		// is invert, then either 4 skipped bytes or a color and 2 skipped bytes. For example,
		// flags 3 gives auto plus invert, and the color is deferred to the source.
		reader.楏(8u);
		sg_胑 colorKind = (sg_胑)reader.樊();
		ushort num = reader.樊();
		autoFill = ((num & 1) != 0);
		invertIfNegative = ((num & 2) != 0);
		if (autoFill)
		{
			fillState = sg_縺.栝;
			reader.楏(4u);
			return;
		}
		fillState = sg_縺.査;
		SpreadsheetGear.Color color = reader.槹();
		reader.楏(2u);
		査(color, colorKind);
	}

	internal void 栌(sg_烲 reader)
	{
		// Extension records make the fill explicit; only kind 梶 and the two numeric kinds listed
		// here are passed to the base parser, and all others are read past.
		桐(false);
		sg_湛.査 records = reader.栝();
		while (records.栮())
		{
			records.棇();
			sg_湛.栝 kind = records.桐();
			if (kind == sg_湛.栝.梶 || (int)kind == 61729 || (int)kind == 61730)
			{
				sg_溎.fs.ft.査((sg_溎.fs)this, records, (sg_潼)this, true);
			}
		}
	}

	internal void 栝(sg_烲 reader)
	{
		// Line layout: 4 skipped bytes, pattern, weight, then flags whose bit 1 is auto and bit 4
		// is lineAxisFlag. For example, flags 5 sets both, skips 2 bytes and defers the color to
		// the source.
		reader.楏(4u);
		sg_耸 pattern = (sg_耸)reader.樊();
		sg_聉 weight = (sg_聉)reader.槗();
		ushort num = reader.樊();
		autoLine = ((num & 1) != 0);
		lineAxisFlag = ((num & 4) != 0);
		if (autoLine)
		{
			lineState = sg_繋.栝;
			reader.楏(2u);
			return;
		}
		lineState = sg_繋.査;
		SpreadsheetGear.Color color = reader.槹();
		base.査(color, pattern, weight);
	}

	internal void 栮(sg_烲 reader)
	{
	}

	internal bool 栿(sg_烲 writer)
	{
		EnsureFill();
		// Starts from window and window-text colors and the preset indices; the base 査 may replace
		// the color and index and reports whether the fill is solid and whether it handled the
		// whole fill.
		SpreadsheetGear.Color color = SpreadsheetGear.SystemColors.Window;
		int num = 78;
		bool isSolid;
		bool handled = 査(ref color, ref num, out isSolid);
		int argb = color.ToArgb();
		int argb2 = SpreadsheetGear.SystemColors.WindowText.ToArgb();
		int num2 = 77;
		sg_胑 pattern = (!isSolid) ? sg_胑.椭 : sg_胑.栌;
		writer.査(sg_烲.uw.璈);
		writer.榤(argb);
		writer.榤(argb2);
		writer.榵((int)pattern);
		int num3 = 0;
		// Only bit 2, the invert flag, is written in the flags word; the auto bit is never set
		// here.
		if (invertIfNegative)
		{
			num3 |= 2;
		}
		writer.榵((int)((ushort)num3));
		writer.榵(num);
		writer.榵(num2);
		writer.梥();
		// When this returns false, 桲 follows up with the extension records written by 桐.
		return handled;
	}

	internal void 桐(sg_烲 writer)
	{
		writer.査(sg_烲.uw.療);
		sg_湛.査 records = writer.栝();
		// When 棺 reports zero after the records are written, the record is finished with 楱 instead
		// of 梥.
		梔(true);
		sg_溎.fs.ft.査((sg_溎.fs)this, records);
		if (writer.棺() == 0)
		{
			writer.楱();
			return;
		}
		writer.梥();
	}

	internal void 桡(sg_烲 writer)
	{
		EnsureLine();
		SpreadsheetGear.Color color = SpreadsheetGear.SystemColors.WindowText;
		int colorIndex = 77;
		sg_耸 pattern = sg_耸.査;
		sg_聉 weight = sg_聉.査;
		// The base 査 may overwrite these defaults from the current line formatting.
		査(ref color, ref colorIndex, ref pattern, ref weight);
		int argb = color.ToArgb();
		writer.査(sg_烲.uw.皗);
		writer.榤(argb);
		writer.榵((int)pattern);
		writer.概((int)weight);
		int num = 0;
		if (lineAxisFlag)
		{
			num |= 4;
		}
		writer.榵((int)((ushort)num));
		writer.榵(colorIndex);
		writer.梥();
	}

	internal void 桲(sg_烲 writer)
	{
		// The line record is written before the area record, and the extension block only when the
		// area record could not carry the fill.
		桡(writer);
		if (!栿(writer))
		{
			桐(writer);
		}
	}

	internal void 査(sg_殳 reader)
	{
		invertIfNegative = reader.棺();
	}

	internal void 査(sg_毄 writer)
	{
		writer.栌("c", "invertIfNegative", invertIfNegative);
	}

	internal void 栌(sg_殳 reader)
	{
		// When the mask has no fill part, the reader's 栿 is called before the children are walked.
		// The listed picture elements go through 樬 and all others through 櫖.
		sg_綐.PictureOptionsReader state = new sg_綐.PictureOptionsReader();
		state.reader = reader;
		if (!HasFill())
		{
			state.reader.栿();
		}
		state.reader.栌(new sg_渆(state.ReadElement));
	}

	internal void 栌(sg_毄 writer)
	{
		槗();
	}

	internal bool 槗()
	{
		return false;
	}

	internal void 査(sg_殳 reader, double defaultLineWidth)
	{
		sg_綐.ShapePropertiesReader state = new sg_綐.ShapePropertiesReader();
		state.reader = reader;
		state.owner = this;
		state.defaultLineWidth = defaultLineWidth;
		// The mask is captured here so ShapePropertiesReader ignores fill or line elements for
		// parts this element does not have.
		state.readFill = HasFill();
		state.readLine = HasLine();
		state.reader.査(new sg_渆(state.ReadAttribute));
		state.reader.栌(sg_殑.avn, new sg_渆(state.ReadElement));
	}

	internal void 栝(sg_殳 reader)
	{
		査(reader, 0.75);
	}

	internal void 査(sg_毄 writer, bool includeFill, bool includeLine, double defaultLineWidth)
	{
		// c:spPr is written only when at least one requested, present part is explicit; automatic
		// parts are left out so that readers derive them again.
		if (査(true, includeFill, includeLine))
		{
			writer.栿("c", "spPr");
			if (includeFill && !autoFill)
			{
				栮(writer);
			}
			if (includeLine && !autoLine)
			{
				// The default width is converted through sg_溎.査 and passed to the base line
				// writer, which compares against it.
				int num = (int)sg_溎.査(defaultLineWidth);
				査(writer, num);
			}
			writer.桲();
		}
	}

	internal void 栝(sg_毄 writer)
	{
		査(writer, true, true, 0.75);
	}

	/// <summary>
	/// When ensure is true, pending state is resolved before the auto flags are read, because
	/// resolving a stored color can switch a part from automatic to explicit.
	/// </summary>
	internal bool 査(bool ensure, bool includeFill, bool includeLine)
	{
		bool flag = false;
		if (includeFill && HasFill())
		{
			if (ensure)
			{
				EnsureFill();
			}
			if (!autoFill)
			{
				flag = true;
			}
		}
		if (includeLine && HasLine())
		{
			if (ensure)
			{
				EnsureLine();
			}
			if (!autoLine)
			{
				flag = true;
			}
		}
		return flag;
	}

	internal bool 栿(bool ensure)
	{
		return 査(ensure, true, true);
	}

	internal void 桐(bool automatic)
	{
		// The assignment inside the condition sets autoFill and picks the state: automatic waits
		// for a rebuild from the source, and explicit counts as resolved.
		if (autoFill = automatic)
		{
			fillState = sg_縺.栌;
			return;
		}
		fillState = sg_縺.査;
	}

	internal void 槨()
	{
		// Automatic only until the next EnsureFill, which loads the source's stored color and
		// turns the fill explicit.
		autoFill = true;
		fillState = sg_縺.栝;
	}

	internal void 槹()
	{
		槨();
		樛();
	}

	internal void 樊()
	{
		桐(false);
	}

	internal void 桡(bool automatic)
	{
		if (autoLine = automatic)
		{
			lineState = sg_繋.栌;
		}
		else
		{
			lineState = sg_繋.査;
		}
		pendingLineReset = false;
	}

	internal void 樛()
	{
		autoLine = true;
		lineState = sg_繋.栝;
		pendingLineReset = false;
	}

	internal void 樬()
	{
		桡(false);
		// The line becomes explicit, then the line's own fill is reset through 桐.
		欼().栌().桐();
	}

	internal void 査(double width)
	{
		欼().査(width);
	}

	internal void 樽()
	{
		EnsureFill();
		EnsureLine();
	}

	/// <summary>
	/// For automatic, resolved parts in the mask, this requests a new rebuild from the source, for
	/// example after the source's defaults change.
	/// </summary>
	internal void 査(sg_繜 parts)
	{
		if ((parts & sg_繜.栌) != 0 && autoFill && fillState == 0)
		{
			fillState = sg_縺.栌;
		}
		if ((parts & sg_繜.栝) != 0 && autoLine && lineState == 0)
		{
			lineState = sg_繋.栌;
		}
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	sg_瀷 sg_潼.楠() { return null; }

	[global::System.Runtime.CompilerServices.SpecialName]
	sg_灻 sg_潼.榤() { return GetPalette(); }

	void sg_潼.槗(sg_潫 change)
	{
		// An edit made through the fill or line wrappers turns that part explicit before the
		// change is reported.
		switch (change)
		{
			case sg_潫.査:
				桐(false);
				break;
			case sg_潫.栌:
				桡(false);
				break;
		}
		NotifyChanged(change);
	}

	void sg_潼.槆() { GetContext().櫅(); }

	[global::System.Runtime.CompilerServices.SpecialName]
	sg_溎.fs sg_潚.査(int index)
	{
		// A single format acts as a one-item list for the wrappers, so every index returns this
		// object.
		return this;
	}

	int sg_潚.Count
	{
		get { return 1; }
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	sg_瀷 sg_潚.楠() { return null; }

	[global::System.Runtime.CompilerServices.SpecialName]
	sg_灻 sg_潚.榤() { return GetPalette(); }

	void sg_潚.榵() { BeginChange(); }

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_絿 GetContext()
	{
		return source.査();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private bool HasFill()
	{
		return (source.栌() & sg_繜.栌) != 0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private bool IsFillDefault()
	{
		if (欉())
		{
			return !base.査(sg_溎.fz.栿);
		}
		return 欫().栝() == sg_灪.il.査;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private bool HasLine()
	{
		return (source.栌() & sg_繜.栝) != 0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private bool IsLineDefault()
	{
		if (欚())
		{
			return !base.査(sg_溎.gd.栮);
		}
		return 欼().栌().栝() == sg_灪.il.査;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	private sg_灻 GetPalette()
	{
		return GetContext().榵();
	}

	private void BeginChange()
	{
		GetContext().樽();
	}

	private void NotifyChanged(sg_潫 change)
	{
		source.査(change);
		// Only kinds 0 and 1, fill and line, also send the extra change notice to the context.
		if ((int)change <= 1)
		{
			GetContext().査((sg_璙)8, sg_繾.査);
		}
	}

	private void EnsureFill()
	{
		// The source is told which part is about to be resolved before its values are read.
		source.査(sg_繜.栌);
		if (fillState != 0)
		{
			switch (fillState)
			{
				case sg_縺.栌:
				{
					sg_溟 colors;
					sg_胑 kind;
					source.査(out colors, out kind);
					sg_灪 fill = 欫();
					// The source colors are applied only when its kind is 栌, the value 栿 writes
					// for a solid fill; any other kind resets the fill.
					if (kind == sg_胑.栌)
					{
						fill.査(colors);
					}
					else
					{
						fill.桐();
					}
					break;
				}
				case sg_縺.栝:
				{
					SpreadsheetGear.Color color;
					sg_胑 kind;
					source.査(out color, out kind);
					査(color, kind);
					// A stored color always ends automatic mode, so a later 梶 returns that color
					// as explicit.
					autoFill = false;
					break;
				}
			}
			fillState = sg_縺.査;
		}
	}

	private void EnsureLine()
	{
		source.査(sg_繜.栝);
		if (lineState != 0)
		{
			switch (lineState)
			{
				case sg_繋.栌:
				{
					sg_溟 colors;
					sg_耸 pattern;
					float width;
					source.査(out colors, out pattern, out width);
					sg_激 line = 欼();
					// Pattern zero gives a solid line at the source width; any other pattern
					// resets the line's fill.
					if ((int)pattern == 0)
					{
						line.査(SpreadsheetGear.Shapes.LineDashStyle.Solid, (double)width, colors);
					}
					else
					{
						line.栌().桐();
					}
					break;
				}
				case sg_繋.栝:
				{
					SpreadsheetGear.Color color;
					sg_耸 pattern;
					sg_聉 weight;
					source.査(out color, out pattern, out weight);
					base.査(color, pattern, weight);
					autoLine = false;
					break;
				}
			}
			lineState = sg_繋.査;
			return;
		}
		// Runs only when nothing else was pending; the width is left as it is, and the solid style
		// and source colors are reapplied.
		if (pendingLineReset)
		{
			sg_溟 colors;
			sg_耸 pattern;
			float width;
			source.査(out colors, out pattern, out width);
			sg_激 line = 欼();
			line.査(SpreadsheetGear.Shapes.LineDashStyle.Solid, line.栝(), colors);
			pendingLineReset = false;
		}
	}

	internal sg_綐(sg_綐.agh source)
	{
		this.source = source;
	}

	[global::System.Reflection.DefaultMember("Item")]
	internal class agi : sg_潚, SpreadsheetGear.Charts.IChartFormat
	{
		private readonly sg_綐.agi.agj provider;
		private readonly sg_縩 scope;
		/// <summary>
		/// Filled by the provider and reloaded by Refresh whenever the provider's version differs
		/// from version.
		/// </summary>
		private readonly System.Collections.Generic.List<sg_綐> items;
		private long version;

		[global::System.Runtime.CompilerServices.SpecialName]
		private sg_綐 GetItem(int index)
		{
			return items[index];
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		private int GetCount()
		{
			Refresh();
			return items.Count;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal sg_綐 桲()
		{
			Refresh();
			// Needs at least one item; with an empty list the List indexer throws
			// ArgumentOutOfRangeException.
			return GetItem(0);
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal bool 梃()
		{
			return 桲().棩();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal void 査(bool automatic)
		{
			BeginChange();
			int num = GetCount();
			for (int i = 0; i < num; i++)
			{
				GetItem(i).桐(automatic);
			}
			NotifyChanged((sg_潫)0);
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal bool 梔()
		{
			return 桲().検();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal void 栌(bool automatic)
		{
			BeginChange();
			int num = GetCount();
			for (int i = 0; i < num; i++)
			{
				GetItem(i).桡(automatic);
			}
			NotifyChanged((sg_潫)1);
		}

		SpreadsheetGear.Shapes.IFillFormat SpreadsheetGear.Charts.IChartFormat.Fill
		{
			get
			{
				EnsureFill();
				return new sg_滴(this, false);
			}
		}

		SpreadsheetGear.Shapes.ILineFormat SpreadsheetGear.Charts.IChartFormat.Line
		{
			get
			{
				EnsureLine();
				return new sg_澯(this);
			}
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		sg_溎.fs sg_潚.査(int index)
		{
			// Relies on Count having been read first, since only GetCount refreshes the list.
			return GetItem(index);
		}

		int sg_潚.Count
		{
			get { return GetCount(); }
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		sg_瀷 sg_潚.楠()
		{
			return null;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		sg_灻 sg_潚.榤()
		{
			return GetPalette();
		}

		void sg_潚.榵()
		{
			BeginChange();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		private sg_絿 GetContext()
		{
			return provider.査();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		private sg_灻 GetPalette()
		{
			return GetContext().榵();
		}

		private void Refresh()
		{
			if (provider.栌() != version)
			{
				// The list is cleared before the provider refills it, so items dropped by the
				// provider do not linger.
				items.Clear();
				provider.査(items, scope);
				version = provider.栌();
			}
		}

		private void BeginChange()
		{
			GetContext().樽();
		}

		private void NotifyChanged(sg_潫 change)
		{
			provider.査(change, scope);
			if ((int)change <= 1)
			{
				GetContext().査((sg_璙)8, sg_繾.査);
			}
		}

		private void EnsureFill()
		{
			int num = GetCount();
			for (int i = 0; i < num; i++)
			{
				GetItem(i).EnsureFill();
			}
		}

		private void EnsureLine()
		{
			int num = GetCount();
			for (int i = 0; i < num; i++)
			{
				GetItem(i).EnsureLine();
			}
		}

		internal agi(sg_綐.agi.agj provider, sg_縩 scope)
		{
			this.provider = provider;
			this.scope = scope;
			items = new System.Collections.Generic.List<sg_綐>();
		}

		internal interface agj
		{
			[global::System.Runtime.CompilerServices.SpecialName]
			sg_絿 査();

			[global::System.Runtime.CompilerServices.SpecialName]
			long 栌();

			void 査(System.Collections.Generic.List<sg_綐> A_0, sg_縩 A_1);

			void 査(sg_潫 A_0, sg_縩 A_1);
		}
	}

	private sealed class PictureOptionsReader
	{
		public sg_殳 reader;

		public PictureOptionsReader()
		{
		}

		internal void ReadElement()
		{
			string text = reader.槗();
			// These picture elements go through 樬; anything else goes through 櫖.
			if (text == "applyToFront" || text == "applyToSides" || text == "applyToEnd" || text == "pictureFormat" || text == "pictureStackUnit")
			{
				reader.樬();
				return;
			}
			reader.櫖();
		}
	}

	private sealed class ShapePropertiesReader
	{
		public sg_殳 reader;

		public bool readFill;

		public sg_綐 owner;

		public bool readLine;

		public double defaultLineWidth;

		public ShapePropertiesReader()
		{
		}

		internal void ReadAttribute()
		{
			string text = reader.槆();
			// bwMode goes through 栿; every other attribute goes through 檒.
			if (text == "bwMode")
			{
				reader.栿();
				return;
			}
			reader.檒();
		}

		internal void ReadElement()
		{
			switch (reader.槗())
			{
				case "noFill":
				case "solidFill":
				case "gradFill":
				case "blipFill":
				case "pattFill":
				case "grpFill":
					// Fill elements count only when the mask has fill; they make the fill
					// explicit, and the base parser then reads the element.
					if (readFill)
					{
						owner.桐(false);
						owner.栮(reader);
						return;
					}
					reader.樬();
					return;
				case "ln":
					if (readLine)
					{
						owner.桡(false);
						int num = (int)sg_溎.査(defaultLineWidth);
						// When the base parser returns false, the line is marked for a solid reset
						// on the next EnsureLine.
						if (((sg_溎.fs)owner).査(reader, num))
						{
							break;
						}
						owner.pendingLineReset = true;
						return;
					}
					reader.栿();
					return;
				case "xfrm":
				case "custGeom":
				case "prstGeom":
					reader.栿();
					return;
				case "scene3d":
					reader.樬();
					return;
				case "effectDag":
				case "effectLst":
				case "sp3d":
					reader.樬();
					return;
				case "extLst":
					reader.樬();
					return;
				default:
					reader.櫖();
					break;
			}
		}
	}

	/// <summary>
	/// Source of one element's defaults and parts mask; the out overloads supply either a stored
	/// color with pattern and weight, or colors with a kind or width for automatic rebuilds.
	/// </summary>
	internal interface agh
	{
		[global::System.Runtime.CompilerServices.SpecialName]
		sg_絿 査();

		[global::System.Runtime.CompilerServices.SpecialName]
		sg_繜 栌();

		void 査(sg_繜 A_0);

		void 査(out SpreadsheetGear.Color A_0, out sg_胑 A_1);

		void 査(out SpreadsheetGear.Color A_0, out sg_耸 A_1, out sg_聉 A_2);

		void 査(out sg_溟 A_0, out sg_胑 A_1);

		void 査(out sg_溟 A_0, out sg_耸 A_1, out float A_2);

		void 査(sg_潫 A_0);
	}
}
