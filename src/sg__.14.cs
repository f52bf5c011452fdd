/*
 * Implements one drawing shape on a sheet: its flip and visibility flags, size, z-order moves,
 * scaling, selection, copying, lookup by id or name, group-bounds upkeep and drawing. Most public
 * mutators first call 빏, which runs 촌().삡(), optionally the protection check 뼕, and then
 * 촌().빚(this); after changing state they report the change through 쳶 with a sg_왣 kind. A shape's
 * parent is bwv and its children live in bwe, so size changes, searches, copies and drawing
 * recurse through that tree. Geometry comes from bwf when it is set; otherwise it comes from bwg
 * as fractions of the parent's size.
 */
using System;

internal partial class sg_팦 : sg_포 {

	internal partial class eu : SpreadsheetGear.Shapes.IShape, SpreadsheetGear.IFactoryChild, sg_퐂, sg_폖, sg_포, sg_팱.agw, sg_퐍
	{
		/// <summary>
		/// The setter runs 빏(false) before writing the bit and reports sg_왣.빏 afterwards. The
		/// getter reads only this shape's own bit; 쀨 gives the combined flip of its ancestors.
		/// </summary>
		public bool VerticalFlip { get => 쀳(); set { this.빏(false); this.빰(value); this.쳶(sg_왣.빏); } }

		internal bool 쀳() => (bwi & akn.뺆) != 0;

		internal void 빰(bool flip) { if (flip) { bwi |= akn.뺆; } else { bwi &= ~akn.뺆; } }

		/// <summary>
		/// XORs the flip bits of every ancestor, leaving out this shape's own bit. Example: parent
		/// flipped and grandparent flipped gives false; only the parent flipped gives true. A
		/// top-level shape returns false.
		/// </summary>
		internal bool 쀨() { if (bwv != null) { eu parent = bwv; bool flipped = parent.쀳(); while (parent.bwv != null) { parent = parent.bwv; flipped = (flipped != parent.쀳()); } return flipped; } return false; }

		public bool Visible
		{
			get
			{
				this.뼫();
				// A hidden comment reports false before the shape's own hidden flag is read.
				if (this.섄() is sg_푻 comment && !comment.Visible)
					return false;
				this.뿛().뺆(false);
				return !this.쀒();
			}
			// A write happens only when the hidden flag equals the requested visibility, which
			// means the state actually differs, so setting the current value does nothing. Shapes
			// holding a chart for which bwd.뾯() is true throw instead.
			set { this.뼫(); if (this.HasChart && this.bwd.뾯()) throw new InvalidOperationException(this.촌().삋().뼫); if (this.쀒() == value) { this.빥(value); this.쳶(sg_왣.븹); } }
		}

		internal akb 쀝() => bwz;

		/// <summary>
		/// 쳶 is raised only when the anchor value really changes.
		/// </summary>
		internal void 븹(akb anchor) { if (this.쀝() != anchor) { this.bwz = anchor; this.쳶(sg_왣.뺧); } }

		/// <summary>
		/// Hidden state is the 2 flag of property 필받. 빥 writes that same flag with the inverse
		/// value.
		/// </summary>
		internal bool 쀒() => this.쳠().븹(sg_팼.뻴.필받, 2u, 33281u);

		internal void 빥(bool visible) => this.쳠().븹(sg_팼.뻴.필받, 2u, !visible);

		/// <summary>
		/// Relative width times the parent's width, for example 0.5 × 200 = 100. Needs bwv, so it
		/// is reached only for shapes without bwf.
		/// </summary>
		internal double 쀇() => this.bwg.빏() * this.bwv.뿼();

		internal double 뿼() => (this.bwf != null) ? this.bwf.뻞() : this.쀇();

		/// <summary>
		/// Sets the width and returns whether anything changed. With bwf and 삀() true, the height
		/// keeps the ratio: 100×50 resized to width 200 becomes height 50 × (200 / 100) = 100. When
		/// the current width is 0, the new width is also used as the height.
		/// </summary>
		internal bool 븹(double width) {
			bool changed = false;
			if (this.bwf != null) {
				this.븹(true, this.삀());
				if (this.삀()) {
					if (this.bwf.뻞() == 0)
						changed = this.bwf.빚(width);
					else
						changed = this.bwf.빚(this.bwf.뻓() * (width / this.bwf.뻞()));
				}
				changed |= this.bwf.븹(width);
				// Any change through bwf calls bwl.빏(false).
				if (changed) this.bwl.빏(false);
			}
			else {
				// A shape without bwf moves its right edge by the difference, for example 80 → 100
				// moves it by +20. The parent's 뻴 and 뻩 run an action over each of its children
				// around the edit, and the parent's 뻿 then rebuilds the group bounds.
				double current = this.쀇();
				if (width != current) {
					double delta = width - current;
					this.bwv.뻴();
					{
						ajf layout = this.bwg;
						layout.비(layout.빥() + delta);
					}
					this.bwv.뻿(); this.bwv.뻩(); changed = true;
				}
			}
			if (changed && this.bwk != null)
				this.bwk.뺜();
			return changed;
		}

		double SpreadsheetGear.Shapes.IShape.Width
		{
			get { this.뼫(); return this.뿼(); }
			// Checks protection first. bwf.뿦 and the 쳶 notification run only when 븹 reports a
			// change.
			set { this.빏(true); if (this.븹(value)) { if (this.bwf != null) { this.bwf.뿦(); } this.쳶(sg_왣.븹); } }
		}

		public int ZOrderPosition
		{
			// Position within the owner's shape list, obtained from 븹(true).
			get { this.뼫(); return this.bww.븹(true).빻(this); }
		}

		public void BringForward()
		{
			this.빏(false);
			// Children are reordered within their parent's child list and top-level shapes within
			// the owner's list. The same split is used by all four z-order methods.
			if (this.IsChild) this.bwv.뿦().뺑(this);
			else this.bww.븹(true).뺑(this);
			this.쳶(sg_왣.빻);
		}

		public void BringToFront()
		{
			this.빏(false);
			if (this.IsChild) this.bwv.뿦().뺆(this);
			else this.bww.븹(true).뺆(this);
			this.쳶(sg_왣.빻);
		}

		public void Delete()
		{
			this.빏(false);
			this.빚(true);
		}

		/// <summary>
		/// While bwo is set (see 촢), the call is forwarded to 빚(false). Otherwise bwe, bwd and bwf
		/// are each notified in turn.
		/// </summary>
		internal void 뿱()
		{
			if (this.bwo) {
				this.빚(false);
			}
			else {
				eu parent = this.bwv;
				if (this.bwe != null) {
					this.bwe.빻();
					// The extra bwe.뺆 call runs only for child shapes on a sheet whose kind byte
					// is 0.
					if (parent != null && (byte)this.뿛().뺆() == 0) this.bwe.뺆();
				}
				if (this.bwd != null) this.bwd.쀝();
				if (this.bwf != null) this.bwf.뿛();
			}
		}

		/// <summary>
		/// The result is clamped at 0: Left 10 with increment −25 gives 0. IncrementTop does the
		/// same for Top.
		/// </summary>
		void SpreadsheetGear.Shapes.IShape.IncrementLeft(double increment) { this.빏(true); ((SpreadsheetGear.Shapes.IShape)this).Left = Math.Max(((SpreadsheetGear.Shapes.IShape)this).Left + increment, 0); }

		void SpreadsheetGear.Shapes.IShape.IncrementTop(double increment) { this.빏(true); ((SpreadsheetGear.Shapes.IShape)this).Top = Math.Max(((SpreadsheetGear.Shapes.IShape)this).Top + increment, 0); }

		void SpreadsheetGear.Shapes.IShape.ScaleHeight(double factor, bool relativeToOriginalSize, SpreadsheetGear.Shapes.ScaleFrom scaleFrom)
		{
			this.빏(true);
			SpreadsheetGear.Shapes.IShape shape = this;
			double oldTop = shape.Top, newTop = oldTop;
			// Height never goes below 0.5, even for factor 0.
			double oldHeight = shape.Height, newHeight = Math.Max(oldHeight * factor, 0.5), newWidth = 0;
			if (relativeToOriginalSize) {
				if (this.Type == SpreadsheetGear.Shapes.ShapeType.Picture) {
					this.촌().삷().GetImageMetrics().븹(this.PictureFormat, out double pixelWidth, out double pixelHeight, out double dpiX, out double dpiY);
					// Pictures measured against their original size use pixel size and dpi: 300 px
					// at 96 dpi with factor 1 gives 300 × 72 / 96 = 225. Other shape types scale
					// their current height.
					newHeight = Math.Max(pixelHeight * 72.0 / dpiY * factor, 0.5);
					if (this.삀()) newWidth = Math.Max(pixelWidth * 72.0 / dpiX * factor, 0.5);
				}
			}
			// Middle raises the top by half the growth: 100 → 150 moves it by −25. Any other
			// non-TopLeft value moves it by the full growth.
			if (scaleFrom != SpreadsheetGear.Shapes.ScaleFrom.TopLeft) {
				if (scaleFrom == SpreadsheetGear.Shapes.ScaleFrom.Middle) newTop -= ((newHeight - oldHeight) * .5);
				else newTop -= (newHeight - oldHeight);
			}
			if (oldTop != newTop) shape.Top = newTop;
			// 뺑(false) switches off the 삀 setting while both sides are written, so setting Height
			// does not rescale Width. The previous value is restored afterwards.
			if (newWidth != 0) { bool keepRatio = this.삀(); this.뺑(false); shape.Height = newHeight; shape.Width = newWidth; this.뺑(keepRatio); }
			else if (oldHeight != newHeight) shape.Height = newHeight;
		}

		/// <summary>
		/// Mirrors ScaleHeight along the horizontal axis, clamping the width at 0.5 and shifting
		/// Left instead of Top.
		/// </summary>
		void SpreadsheetGear.Shapes.IShape.ScaleWidth(double factor, bool relativeToOriginalSize, SpreadsheetGear.Shapes.ScaleFrom scaleFrom)
		{
			this.빏(true);
			SpreadsheetGear.Shapes.IShape shape = this;
			double oldLeft = shape.Left, newLeft = oldLeft;
			double oldWidth = shape.Width, newWidth = Math.Max(oldWidth * factor, 0.5), newHeight = 0;
			if (relativeToOriginalSize) {
				if (this.Type == SpreadsheetGear.Shapes.ShapeType.Picture) {
					this.촌().삷().GetImageMetrics().븹(this.PictureFormat, out double pixelWidth, out double pixelHeight, out double dpiX, out double dpiY);
					newWidth = Math.Max(pixelWidth * 72.0 / dpiX * factor, 0.5);
					if (this.삀()) newHeight = Math.Max(pixelHeight * 72.0 / dpiY * factor, 0.5);
				}
			}
			if (scaleFrom != SpreadsheetGear.Shapes.ScaleFrom.TopLeft) {
				if (scaleFrom == SpreadsheetGear.Shapes.ScaleFrom.Middle) newLeft -= ((newWidth - oldWidth) * .5);
				else newLeft -= (newWidth - oldWidth);
			}
			if (oldLeft != newLeft) shape.Left = newLeft;
			if (newHeight != 0) { bool keepRatio = this.삀(); this.뺑(false); shape.Height = newHeight; shape.Width = newWidth; this.뺑(keepRatio); }
			else if (oldWidth != newWidth) shape.Width = newWidth;
		}

		public void Select(bool replace)
		{
			this.뼫();
			this.촌().빚(this);

			// Selection is refused when the chart protects its selection or the sheet, viewed as
			// sg_쾶, reports 삀(). Otherwise the window selection is set or extended with this
			// shape.
			if (!this.HasChart || !this.Chart.ProtectSelection) {
				sg_쾶 chart = this.뿐();
				if (chart == null || !chart.삀()) {
					((SpreadsheetGear.IWorksheetWindowInfo)this.촌().섻()).SetSelection(new sg_푥(this.뿛(), this), replace); return;
				}
			}
			throw new InvalidOperationException(this.촌().삋().뽁);
		}

		public void SendBackward()
		{
			this.빏(false);
			if (this.IsChild) this.bwv.뿦().빰(this);
			else this.bww.븹(true).빰(this);
			this.쳶(sg_왣.빻);
		}

		public void SendToBack()
		{
			this.빏(false);
			if (this.IsChild) this.bwv.뿦().빥(this);
			else this.bww.븹(true).빥(this);
			this.쳶(sg_왣.빻);
		}

		internal eu(sg_썀 sheet, ev owner, eu parent, bool register = true)
		{
			this.bwu = sheet;
			this.bww = owner;
			this.bwv = parent;
			this.bwl = new sg_팼.aea(this);
			// Registers with the owner through 비(1) unless register is false. Copies made in 븹
			// always register.
			if ((owner != null) && register) owner.비(1);
		}

		internal ajr 뿦() => this.bwe;

		/// <summary>
		/// Falls back to the sheet itself when there is no owner.
		/// </summary>
		internal ev.ew 뿛() => (this.bww != null) ? this.bww.뽌() : this.촌();

		internal sg_쾶 뿐() => (object)this.뿛() as sg_쾶;

		internal akm 뿅() => this.뿛().뺆();

		internal sg_퐮.ane 뾺() { sg_퐮 info = this.bwk; return (info != null) ? info.뺧() : sg_퐮.ane.븹; }

		public bool IsChild => (this.bwi & akn.비) != 0;

		internal bool 뾯() => (this.bwi & akn.븹) != 0;

		internal bool 뾤() => (this.bwi & akn.빏) != 0;

		internal bool 뾙() => this.bwo;

		internal bool 뾎() => (this.bwi & akn.빚) == 0;

		/// <summary>
		/// True only on sheets whose kind byte is 0, when this shape or its first-child chain is a
		/// form control.
		/// </summary>
		internal bool 뾃() => (byte)this.뿛().뺆() == 0 && (this.뽸() || this.뽭());

		private bool 뽸() => this.bwk != null && sg_팦.븹(this.bwk.빏()) == SpreadsheetGear.Shapes.ShapeType.FormControl;

		/// <summary>
		/// Examines only the child returned by 뻩, the head of the sibling chain walked in 뻿, and
		/// recurses downward through it. Its siblings are not checked.
		/// </summary>
		private bool 뽭() { eu.ajr children = this.bwe; return (children != null) && (children.뻴() > 0) && (children.뻩().뽸() || children.뻩().뽭()); }

		internal ev 뽢() => this.bww;

		internal ajr 뽗() => (this.bwv != null) ? this.bwv.뿦() : this.bww.뻩();

		internal eu 뽌() => this.bwb;

		internal eu 뽁() => this.bwc;

		internal sg_팦.뻈 뼶() => this.bwn;

		internal void 븹(sg_팦.뻈 value) { this.bwn = value; }

		public sg_썀 촌() => this.bwu;

		public sg_쌵 촗() => this.bwu.bvi;

		private void 뼫() => this.촌().삡();

		private void 빏(bool checkProtection = false) { this.촌().삡(); if (checkProtection) { this.뼕(); } this.촌().빚(this); }

		/// <summary>
		/// The non-short-circuit | makes chartLocked get evaluated whenever there is a chart, and
		/// the exception message is then chosen from it.
		/// </summary>
		private void 뼠() { bool chartLocked = false; if ((this.HasChart && (this.bwd.삡() | (chartLocked = this.bwd.뾯()))) || (this.뿐() != null && this.뿐().삖())) throw new InvalidOperationException(chartLocked ? this.촌().삋().뼫 : this.촌().삋().뼠); this.촌().빚(this); }

		private void 뼕() { if (this.HasChart && this.bwd.뾯()) { throw new InvalidOperationException(this.촌().삋().뼫); } if (this.뿐() != null && this.뿐().삖()) { throw new InvalidOperationException(this.촌().삋().뼠); } }

		private void 뼊() { this.촌().삡(); this.촌().비(this); }

		/// <summary>
		/// Rebuilds group bounds as the union of the children's rectangles and requires at least
		/// one child. Example: children spanning left/top/right/bottom 0/0/0.5/0.4 and
		/// 0.2/0.3/1/0.9 give left 0, top 0, width 1, height 0.9.
		/// </summary>
		private void 뻿()
		{
			eu child = this.bwe.뻩();
			ajf bounds = child.bwg;
			double minLeft = bounds.빻(), minTop = bounds.빰(), maxRight = bounds.빥(), maxBottom = bounds.빚();
			while ((child = child.뽌()) != null) {
				bounds = child.bwg;
				if (bounds.빻() < minLeft) minLeft = bounds.빻();
				if (bounds.빰() < minTop) minTop = bounds.빰();
				if (bounds.빥() > maxRight) maxRight = bounds.빥();
				if (bounds.빚() > maxBottom) maxBottom = bounds.빚();
			}

			double width = maxRight - minLeft, height = maxBottom - minTop;

			// A top-level group writes the union into bwf and reports only when a value differs.
			if (this.bwf != null) {
				if (this.bwf.뻴() != minLeft || this.bwf.뻩() != minTop || this.bwf.뻞() != width || this.bwf.뻓() != height) {
					this.bwf.븹(minLeft, minTop, width, height);
					this.쳶(sg_왣.븹);
				}
			}
			else {
				// A nested group stores the union in bwg. If that changes, the parent's 뻿 runs
				// too, so the recalculation climbs to the top.
				this.bwv.뻴();
				if (this.bwg.븹(minLeft, minTop, width, height)) {
					this.쳶(sg_왣.븹);
					this.bwv.뻿();
				}
				this.bwv.뻩();
			}
		}

		private void 뻴() => this.bwe.븹(akd.gno ?? (akd.gno = new Action<eu>(akd.gnn.비)));

		private void 뻩() => this.bwe.븹(akd.gnp ?? (akd.gnp = new Action<eu>(akd.gnn.븹)));

		private void 뻞() { if (this.뿅() != akm.빏) throw new InvalidOperationException("Operation is only valid on worksheets."); }

		void sg_폖.빻() { this.촌().삡(); }

		/// <summary>
		/// After the 뼠 checks, the listed bwk kinds always throw.
		/// </summary>
		void sg_폖.뺆() { this.뼠(); if (this.bwk != null) { switch (this.bwk.빏()) { case sg_퐮.anp.뺆: case sg_퐮.anp.뻈: case sg_퐮.anp.퐊: case sg_퐮.anp.퐋: case sg_퐮.anp.퐌: case sg_퐮.anp.퐍: case sg_퐮.anp.퐎: throw new InvalidOperationException(this.촗().뿼().뾎); } } }

		void sg_팱.agw.빥() { this.빏(false); }

		void sg_퐍.빻() { this.촌().삡(); }

		void sg_퐍.뺆() { this.빏(false); }

		void sg_퐍.빻(bool value) { this.뼊(); }

		internal bool 뻓() => this.bwp != null;

		internal void 븹(sg_퐮.anp kind) { if (this.bww != null) this.bww.븹(kind); }

		/// <summary>
		/// Deep-copies this shape under the given sheet, owner and parent. Ids are assigned by the
		/// owner, or kept when there is no owner.
		/// </summary>
		internal eu 븹(sg_썀 sheet, ev owner, eu parent)
		{
			eu copy = new eu(sheet, owner, parent, true);

			int id; int lastId; int index;
			if (owner != null) {
				// When 뾤() is true, the owner's next id is used and the copy is added through
				// owner.비. Otherwise owner.븹 assigns the id, last id and index from this shape's
				// kind and settings.
				if (this.뾤()) { id = owner.빥(); lastId = owner.빏(); index = 0; owner.비(copy); }
				else { bool nested = this.뾯() && (byte)this.뿅() == 0 && this.뽭(); owner.븹(this.bwk.빏(), this.bwk.뺧(), nested, out id, out lastId, out index); }
			}
			else { id = this.bwj; lastId = this.bwq; index = 0; }

			copy.bwj = id; copy.bwq = lastId;

			if (this.bwd != null) copy.bwd = this.bwd.븹(sheet, copy);
			if (this.bwe != null) this.bwe.븹(owner, parent?.bwe, copy, ref copy.bwe);
			if (this.bwf != null) copy.bwf = this.bwf.븹(copy);
			if (this.bwg != null) copy.븹().븹(this.bwg);
			if (this.bwk != null) copy.bwk = this.bwk.븹(copy, index);
			copy.bwh = this.bwh; copy.bwi = this.bwi;
			if (this.bwm != null) copy.bwm = this.bwm.층(copy);
			// The copy gets a new property set owned by itself, which is then given this shape's
			// set through 빏.
			copy.bwl = new sg_팼.aea(copy);
			copy.bwl.빏(this.bwl);
			if (this.bwp != null) copy.bwp = new sg_푰(this.bwp);
			copy.bwn = this.bwn;
			copy.bwt = this.bwt;

			return copy;
		}

		internal bool 비(string name) { return this.촌().삋().븹(this.Name, name); }

		/// <summary>
		/// Checks this shape first and then searches its children. Returns null when neither
		/// matches.
		/// </summary>
		internal eu 비(int id) => (this.빻() == id) ? this : this.bwe?.빥(id);

		internal eu 븹(int id) => (this.사() == id) ? this : this.bwe?.빚(id);

		/// <summary>
		/// The name comparison uses string.Equals, so it is ordinal and case-sensitive.
		/// </summary>
		internal eu 븹(string name) { int index; var property = this.bwl.븹(sg_팼.뻴.필도, out index); if (property != null && string.Equals(name, property.빥())) return this; return this.bwe?.비(name); }

		internal void 븹(sg_썋.쌉 context)
		{
			if (this.bwe != null) this.bwe.븹(context);
			if (this.bwk != null) this.bwk.븹(context);
			if (this.bwd != null) this.bwd.븹(context);
			if (this.bwf != null) this.bwf.븹(context);
			if (this.bwm != null) this.bwm.칀(context, this.촌());
		}

		/// <summary>
		/// Post-order: children are visited before the shape itself.
		/// </summary>
		internal void 븹(Action<eu> action) { if (this.bwe != null) this.bwe.비(action); action(this); }

		internal void 뻈() { if (this.bwe != null) this.bwe.빰(); if (this.bwk != null) this.bwk.뽗(); if (this.bwd != null) this.bwd.뺽(); }

		internal void 뺽() { if (this.bwe != null) this.bwe.빥(); if (this.bwk != null) this.bwk.븹(); if (this.bwd != null) this.bwd.뺲(); }

		internal bool 뺲() => this.bwk != null && this.bwk.빏() == sg_퐮.anp.뼕;

		internal bool 뺧() => this.뺲() && this.쁔() && this.쳠().뺑();

		sg_팱 sg_퐍.빻(int index) => this.뺜();

		/// <summary>
		/// Created on first request and cached in bwm.
		/// </summary>
		internal sg_팱 뺜() { if (this.bwm != null) { return this.bwm; } else return this.bwm = new sg_팱(this, (string)null, sg_팱.akq.빤); }

		internal bool 뺑() => (this.bwe != null && this.bwe.빚() || (this.bwf != null && this.bwf.뽌()));

		/// <summary>
		/// Row or column inserts and deletes go to the children, to bwf and to bwd, in that order.
		/// </summary>
		internal void 븹(int startRow, int startColumn, int rowCount, int columnCount, bool isInsert, bool isRows, bool adjust) { if (this.bwe != null) this.bwe.븹(startRow, startColumn, rowCount, columnCount, isInsert, isRows, adjust); if (this.bwf != null) this.bwf.븹(startRow, startColumn, rowCount, columnCount, isInsert, isRows, adjust); this.븹(isRows, isInsert); }

		internal void 비(bool isRows, bool isInsert) { if (this.bwe != null) this.bwe.븹(isRows, isInsert); if (this.bwf != null) this.bwf.븹(isRows, isInsert); this.븹(isRows, isInsert); }

		private void 븹(bool isRows, bool isInsert) { if (this.bwd != null) this.bwd.비(isRows, isInsert); }

		internal sg_쾶 뺆() { if (this.bwd != null) { return this.bwd; } return this.bwd = new sg_쾶(this.촌(), this); }

		internal ajr 븹(ajr template) { if (this.bwe != null) { return this.bwe; } new eu.ajr(this.뿛(), template, ref this.bwe); return this.bwe; }

		/// <summary>
		/// Draws a shape that has bwf, clipped to visibleRange. A comment shape first draws its
		/// cell marker, and returns early when its row or column tests true on the sheet.
		/// </summary>
		internal void 븹(sg_폷 renderer, sg_즽 metrics, bool drawHidden, ref sg_읠 visibleRange, ref sg_읠 sheetRange)
		{
			if (this.bwf == null) { return; }
			this.bwf.뽗(); this.bwf.뺧();
			int firstRow = this.bwf.뾎(), firstColumn = this.bwf.뽸(), lastRow = this.bwf.뾯(), lastColumn = this.bwf.뾙();
			bool cellVisible = false;
			sg_푻 comment = this.섄();
			sg_읠 cellRange = default(sg_읠);
			if (comment != null) {
				int commentRow = comment.빚(), commentColumn = comment.빰();
				if (this.촌().빰(commentRow) || this.촌().뺆(commentColumn)) {
					return;
				}
				cellRange = new sg_읠(commentRow, commentColumn); this.촌().빚(ref cellRange);
				sg_읠 combined = cellRange; combined.븹(firstRow, lastRow, firstColumn, lastColumn);
				if (visibleRange.비(combined)) { renderer.비(metrics, this, cellRange); cellVisible = true; }
			}
			akb anchor = this.쀝();
			bool anchored = anchor != akb.븹;
			bool draw;
			// The draw decision depends on the 뾺 kind: visible and in range; anchored and in
			// range; or, by default, the comment and drawHidden rules.
			switch (this.뾺()) {
				case sg_퐮.ane.빏:
					draw = (!this.쀒() && visibleRange.비(firstRow, lastRow, firstColumn, lastColumn));
					break;
				case sg_퐮.ane.빥:
					draw = (anchored && visibleRange.비(firstRow, lastRow, firstColumn, lastColumn));
					break;
				default:
					draw = (comment == null) ? (!this.쀒() && drawHidden && visibleRange.비(firstRow, lastRow, firstColumn, lastColumn)) : (anchored || (!this.쀒() && drawHidden && cellVisible));
					break;
			}
			if (draw) { if (this.bwf.븹(metrics, this.촌(), visibleRange.뺽(), visibleRange.뼕(), out int left, out int top, out int width, out int height, out int outerWidth, out int outerHeight)) {
					// Anchor kind 비 on a comment repositions the box next to its cell, and skips
					// drawing when that cell is off-screen.
					if (anchor == akb.비 && comment != null) {
						if (!cellVisible) return;
						this.촌().븹(this.bwf.뻞(), this.bwf.뻓(), ref cellRange, ref visibleRange, ref sheetRange, out double x, out double y);
						left = metrics.비(x); top = metrics.븹(y);
					}
					// The outer rectangle grows by the converted line width plus 1, half on each
					// side. A converted width of 4 gives outerLeft = left − 2 and outerWidth + 4.
					double lineWidth = this.bwl.빚().빏();
					int lineX = metrics.비(lineWidth) + 1, lineY = metrics.븹(lineWidth) + 1;
					int outerLeft = left - lineX / 2, outerTop = top - lineY / 2;
					outerWidth += lineX; outerHeight += lineY;
					if ((outerWidth > 0 && outerHeight > 0) || cellVisible) { sg_쪃 inner = new sg_쪃(left, top, width, height); sg_쪃 outer = new sg_쪃(outerLeft, outerTop, outerWidth, outerHeight); renderer.비(metrics, this, inner, outer);
						if (this.bwe != null)
							this.bwe.븹(renderer, metrics, ref inner);
					}
				}
			}
		}

		/// <summary>
		/// Ignores ranges and draws the whole frame rectangle, then its children, but only when
		/// drawHidden is set and the shape is not hidden.
		/// </summary>
		internal void 븹(sg_폷 renderer, sg_즽 metrics, bool drawHidden) { if (drawHidden && !this.쀒() && this.bwf != null) { this.bwf.븹(metrics, out int left, out int top, out int width, out int height); sg_쪃 rect = new sg_쪃(left, top, width, height); renderer.비(metrics, this, rect, rect); if (this.bwe != null) this.bwe.븹(renderer, metrics, ref rect); } }

		/// <summary>
		/// Child rectangles come from fractions of the parent rectangle: parent (10,20,200,100)
		/// with fractions 0.25/0.5/0.5/0.5 gives (60,70,100,50). Nothing is drawn when the parent
		/// has zero size.
		/// </summary>
		internal void 븹(sg_폷 renderer, sg_즽 metrics, ref sg_쪃 parentRect) { int parentWidth = parentRect.빻(), parentHeight = parentRect.빰(); if (parentWidth > 0 && parentHeight > 0) { int parentLeft = parentRect.뺑(), parentTop = parentRect.뺆(), left = parentLeft + (int)Math.Round(this.bwg.빥(this) * parentWidth), top = parentTop + (int)Math.Round(this.bwg.빚(this) * parentHeight), width = (int)Math.Round(this.bwg.빏() * parentWidth), height = (int)Math.Round(this.bwg.비() * parentHeight);

					sg_쪃 rect = new sg_쪃(left, top, width, height);
					renderer.비(metrics, this, rect, rect);
					if (this.bwe != null)
						this.bwe.븹(renderer, metrics, ref rect);
				}
			}

		internal void 븹(ref sg_읠 range)
		{
			ev owner = this.bww;
			// Updates the owner's bxj totals in place through a ref, flagging any shape whose id
			// is still 0.
			ref var stats = ref owner.bxj; stats.뺆 |= (this.bwj == 0); if (!this.뾯()) stats.빏++;
			if (this.뿅() == akm.븹) {
				if (this.뽸() && !this.bwk.뻓()) { stats.븹++; if (this.bwk.빏() == sg_퐮.anp.뺲) stats.비++; }
			}
			else { eu.ajg frame = null; sg_푻 comment = 섄();
				// Comment rows and columns widen the min/max bounds kept in stats.
				if (comment != null) { int row = comment.빚(), column = comment.빰();
					if (row < stats.빚) stats.빚 = row;
					if (row > stats.빥) stats.빥 = row;
					if (column < stats.빰) stats.빰 = column;
					if (column > stats.빻) stats.빻 = column;
					if (this.촌().솓().PrintComments == SpreadsheetGear.PrintLocation.InPlace) { range.븹(row, column); frame = this.bwf; }
				}
				else {
					if (this.뽸() && !this.bwk.뻓()) { stats.븹++; if (this.bwk.빏() == sg_퐮.anp.뺲) stats.비++; }
					if (this.쁉()) frame = this.bwf;
				}

				// The range grows by the frame's cell span unless drawing objects are set to Hide.
				if (frame != null && this.촌().bvi.DisplayDrawingObjects != SpreadsheetGear.DisplayDrawingObjects.Hide) { frame.뽗(); frame.뺧(); range.븹(frame.뾎(), frame.뾯(), frame.뽸(), frame.뾙()); }
			}
			if (this.bwe != null) this.bwe.븹(ref range);
			if (this.bwd != null) this.bwd.븹(ref range);
		}

		internal int 빻() => this.bwk != null ? this.bwk.뻞() : -1;

		internal sg_팱 빰() { if (this.bwm != null) { return this.bwm; } return this.bwm = (this.Type != SpreadsheetGear.Shapes.ShapeType.Comment) ? new sg_팱(this, null) : new sg_푻(this, null); }

		/// <summary>
		/// Removes the child. When the last one is gone, bwe is cleared and this shape is removed
		/// as well.
		/// </summary>
		private void 븹(eu child, bool deleting) { this.bwe.비(child); if (this.bwe.뻴() == 0) { this.bwe = null; this.빚(deleting); } }

		public void 빥() => this.bwo = false;

		public void 촢() => this.bwo = true;

		/// <summary>
		/// For change 빏 with bwf, MoveAndSize placement becomes Move when 쳠().뺑() is true, and
		/// bwf.뻈 runs before reporting.
		/// </summary>
		public void 촭(sg_폡 change) { sg_왣 kind = sg_왣.빏; if (change == sg_폡.비) kind = sg_왣.빚; else if (change == sg_폡.빏 && this.bwf != null) { if (this.쳠().뺑() && this.bwf.뻿() == SpreadsheetGear.Shapes.Placement.MoveAndSize) this.bwf.븹(SpreadsheetGear.Shapes.Placement.Move); this.bwf.뻈(); } this.쳶(kind); }

		internal void 빚() {
			this.빏(); if (this.bwk != null) this.bwk.븹(this); if (this.bwe != null) this.bwe.뺲(); if (this.bwd != null) this.bwd.쀨();
		}

		private void 빏()
		{
			// The id is assigned lazily, once, while it is still 0. A 필도 name property is written
			// only when none exists.
			if (this.bwj == 0) { this.bwj = this.뽢().빥();
				if (!this.뾤() && this.뾺() == sg_퐮.ane.븹 && this.bwj != this.bwq && this.bwl.븹(sg_팼.뻴.필도, out _) == null)
					this.bwl.븹(sg_팼.뻴.필도, this.Name);
			}
		}

		private void 비(bool value)
		{
			sg_팼.aea properties = this.bwl;
			SpreadsheetGear.Shapes.ShapeType type = this.Type;
			switch (type)
			{
				case SpreadsheetGear.Shapes.ShapeType.Comment:
				case SpreadsheetGear.Shapes.ShapeType.Line:
					this.븹(type); break;
				case SpreadsheetGear.Shapes.ShapeType.AutoShape:
					this.븹(this.AutoShapeType); break;
				case SpreadsheetGear.Shapes.ShapeType.Chart:
					// Chart shapes receive fixed values for five properties. Comment, Line and
					// AutoShape use type-based defaults.
					properties.븹(sg_팼.뻴.피, 17039620u); properties.븹(sg_팼.뻴.픝, 524296u); properties.븹(sg_팼.뻴.픾, 134217806u); properties.븹(sg_팼.뻴.픿, 1048592u); properties.븹(sg_팼.뻴.필받, 131072u); break;
				default:
					break;
			}
		}
	}
}
