/*
 * Models one chart series along with the objects it owns. The collection class `age` keeps the
 * series in a list that can contain null slots. Each series (`sg_틙`) wraps a data holder (`agf`),
 * which has four data slots (name, values, x values, bubble sizes), a series-level point and a
 * point collection (`agh`). The point collection keeps per-point entries (`agg`) that can override
 * format and label, plus one series-wide label. Error bars (`agp`, collected by `agq`) and
 * trendlines (`ags`, collected by `agt`) each own a separate `agf` and register themselves as its
 * owner, so shared holder code can ask its owner how to behave. Reading XML goes through small
 * state classes whose method the reader calls once per child element. Writing goes to
 * `XmlPartWriter` and `BiffRecordStream` in a fixed element and record order. Most setters call a
 * private helper on the shared `沥` object before changing state and send a change notification
 * afterwards.
 */
using SpreadsheetGear;
using SpreadsheetGear.Charts;

using System;

/// <summary>
/// Series object. `geb` is the owning collection and `gec` the data holder; this object registers
/// as the holder's owner in the constructor. `ged` holds the trendlines and `gee` holds error bars,
/// created on first need. `gef` caches the chart group resolved from the group index `geg`.
/// </summary>
internal class sg_틙 : ISeries, sg_틤
{
	/// <summary>
	/// Series collection behind `ISeriesCollection`. `gei` holds series by position; slots can be
	/// null after `븹(sg_틙, int)` pads the list, and `뺧()` compacts them away.
	/// </summary>
	internal class age : ISeriesCollection
	{
		public int Count
		{
			// Counts slots, so a null slot left by padding is counted too.
			get {return gei.빰();}
		}

		ISeries ISeriesCollection.this[int A_0]
		{
			get {return gei[A_0];}
		}

		/// <summary>
		/// The new series goes at index Count in group 0. `븹(int,int)` grows the list through
		/// `븹(agf,int)` with a null holder, so the holder is built from that group's settings. The
		/// block then passes 1d to the new values slot and calls `뺑()` on the x-values slot before
		/// notifying with code 13.
		/// </summary>
		ISeries ISeriesCollection.Add()
		{
			geh.뻓();
			鰄.빥(this.Count);
			sg_틙 s;
			sg_틙 other;
			this.븹(this.Count, 0, out s, out other);
			{
				var d = s.뻓();
				d.뺜().븹(1d);
				d.뻈().뺑();
			}
			this.븹((sg_왍)13, 着.비 | 着.빥);
			return s;
		}

		/// <summary>
		/// Walks from the end so that removing slot i does not shift slots that are still to be
		/// visited.
		/// </summary>
		internal void 뺧()
		{
			for (int i = gei.빰() - 1; i >= 0; --i)
				if (gei[i] == null)
					gei.븹(i);
		}

		internal 咖<sg_틙> 뺜()
		{
			return gei;
		}

		internal void 븹(
			FontRecord A_0
			)
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].븹(A_0);
		}

		internal void 뺑()
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].뺆();
		}

		internal void 뺆()
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].빻();
		}

		/// <summary>
		/// Tear-down: releases every series and drops both references, so no other member of this
		/// collection may be called afterwards.
		/// </summary>
		internal void 비(
			sg_썀 A_0
			)
		{
			this.븹(A_0);
			gei = null;
			geh = null;
		}

		/// <summary>
		/// Removes one series. Its position comes from a list search (`뺽()`). That slot is released
		/// against the shared object's `뼠()` value and then removed, so later series shift down by
		/// one. The chart-group collection is notified afterwards.
		/// </summary>
		internal void 븹(
			sg_틙 A_0
			)
		{
			int pos = A_0.뺽();
			int len = 1;
			var csh = geh.쁉();
			for (int i = pos + len, j = pos; j < i; ++j)
				gei[j].븹(geh.뼠());
			gei.븹(pos, len);
			csh.븹(sg_큐.빚);
			csh.븹(false);
		}

		internal void 븹(
			壔.쌉 A_0
			)
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].븹(A_0);
		}

		internal void 빻()
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].뺜();
		}

		internal void 빰()
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].뺑();
		}

		internal void 빥()
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].빰();
		}

		/// <summary>
		/// Rebuilds this list as a deep copy of `A_0`. Each source series gets a fresh holder here
		/// and copies into it, so source order is kept and no holder is shared between the two
		/// collections.
		/// </summary>
		internal void 븹(
			sg_틙.age A_0,
			壔.쌔 A_1
			)
		{
			gei.빚();
			var S = A_0.gei;
			int sc = S.빰();
			gei.비(sc);
			for (int i = 0; i < sc; ++i)
			{
				var s = S[i];
				var d = 븹();
				d.븹(s, A_1);
				gei.빚(d);
			}
		}

		/// <summary>
		/// Builds a series in group `A_0` with its holder's slots reset (`agf.븹(true)` also calls
		/// `뺑()` on the x slot). The series is returned without being added to `gei`.
		/// </summary>
		internal sg_틙 빚(
			int A_0
			)
		{
			var s = 븹();
			s.뻓().븹(true);
			s.븹(A_0);
			return s;
		}

		/// <summary>
		/// Releases all series and empties the list, but keeps the list and the shared object, so
		/// unlike `비(sg_썀)` the collection stays usable.
		/// </summary>
		internal void 빚()
		{
			this.븹(geh.뼠());
		}

		/// <summary>
		/// Returns the smallest non-negative idx (the value written as c:idx) that no series uses.
		/// Example: idx values 0, 1, 3 give 2; idx values 0, 1, 2 for three series fall through to
		/// return 3. The scan is quadratic in the series count.
		/// </summary>
		internal int 빏()
		{
			int sc = gei.빰();
			for (int i = 0; i < sc; ++i)
				for (int j = 0;; ++j)
				{
					if (j == sc)
						return i;
					if (gei[j].뻞().뺜() == i)
						break;
				}
			return sc;
		}

		/// <summary>
		/// Returns the larger of Count and (highest idx + 1). Example: three series with idx 0, 5
		/// and 1 return 6, so a caller can size a table that covers every idx.
		/// </summary>
		internal int 비()
		{
			int R_0 = this.Count;
			int result = R_0;
			for (int i = 0; i < R_0; ++i)
			{
				int j = gei[i].뻞().뺜();
				if (j + 1 > result)
					result = j + 1;
			}
			return result;
		}

		/// <summary>
		/// Gets or creates the series at position `A_0` using group `A_1`; the second out value is
		/// set to null.
		/// </summary>
		internal void 븹(
			int A_0,
			int A_1,
			out sg_틙 A_2,
			out sg_틙 A_3
			)
		{
			A_2 = this.븹(A_0, A_1);
			A_3 = null;
		}

		/// <summary>
		/// Same as `븹(int,int)`, with the group set to the last entry in the shared object's group
		/// collection.
		/// </summary>
		internal sg_틙 빏(
			int A_0
			)
		{
			int A_1 = geh.쁉().Count - 1;
			return this.븹(A_0, A_1);
		}

		/// <summary>
		/// Appends one new series at a time, each with a freshly built holder in group `A_1`, until
		/// index `A_0` exists. An existing slot is returned unchanged, even when it is null.
		/// </summary>
		internal sg_틙 븹(
			int A_0,
			int A_1
			)
		{
			while (this.Count < A_0 + 1)
				this.븹((sg_틙.agf)null, A_1);

			return gei[A_0];
		}

		/// <summary>
		/// When no holder is supplied, builds one and records that chart membership changed, which
		/// triggers the notifications at the end. BopPop and Pie groups give the new series idx =
		/// Count and copy the group's point settings. Other groups take the first unused idx from
		/// `빏()` and pass the group's two values to the new point. Finally the holder's slots are
		/// reset.
		/// </summary>
		internal sg_틙 븹(
			sg_틙.agf A_0,
			int A_1
			)
		{
			bool chartMembersChanged = false;
			sg_쿌.aei csh = geh.쁉();
			if (A_0 == null)
			{
				A_0 = new sg_틙.agf(geh);
				sg_쿌 group = csh.비(A_1);
				var type = group.쀳();
				if (type == RENNOTIA.Charts.ChartGroupType.BopPop || type == RENNOTIA.Charts.ChartGroupType.Pie)
				{
					A_0.븹(this.Count, group.뿼());
				}
				else
				{
					A_0.븹(this.빏(), true).븹(group.쀨(), group.쁪());
				}
				A_0.븹(true);
				chartMembersChanged = true;
			}

			var result = new sg_틙(this, A_0);
			result.븹(A_1);
			gei.빚(result);
			if (chartMembersChanged)
			{
				csh.븹(sg_큐.빚);
				geh.븹(着.빏 | 着.빚);
			}

			return result;
		}

		/// <summary>
		/// Puts `A_0` at slot `A_1`, padding with nulls first. Whatever occupied the slot is
		/// overwritten without being released.
		/// </summary>
		internal void 븹(
			sg_틙 A_0,
			int A_1
			)
		{
			this.븹(A_1 + 1);
			gei[A_1] = A_0;
		}

		/// <summary>
		/// Resizes to exactly `A_0` series. Growing appends series in the last group. Shrinking
		/// removes the slot at `A_0` repeatedly, because each removal shifts the next one down.
		/// Example: Count 5 and `A_0` 3 removes slot 3 twice.
		/// </summary>
		internal void 비(
			int A_0
			)
		{
			while (this.Count < A_0)
				this.빏(this.Count);

			while (A_0 < this.Count)
				this.븹(gei[A_0]);
		}

		/// <summary>
		/// Writes in three passes with one running position. Series holders take 0..n-1, then
		/// trendline holders continue the numbering, then error bars. Example: two series, one
		/// trendline on the first and two error bars on the second give positions 0 and 1, then 2,
		/// then 3 and 4.
		/// </summary>
		internal void 비(
			BiffRecordStream A_0
			)
		{
			int pos = 0;
			int sc = gei.빰();
			for (int i = 0; i < sc; ++i)
				gei[i].gec.븹(A_0, pos++);

			for (int i = 0; i < sc; ++i)
				pos = gei[i].ged.비(A_0, pos);

			for (int i = 0; i < sc; ++i)
			{
				var s = gei[i];
				if (s.gee != null)
					pos = s.gee.븹(A_0, pos);
			}
		}

		/// <summary>
		/// Writes label records: first the per-series label records, numbered by series position,
		/// then the trendline label records, which continue the numbering.
		/// </summary>
		internal void 븹(
			BiffRecordStream A_0
			)
		{
			int pos = 0;
			int sc = gei.빰();
			for (int i = 0; i < sc; ++i)
				gei[i].뺲().븹(A_0, pos++);

			for (int i = 0; i < sc; ++i)
				pos = gei[i].ged.븹(A_0, pos);
		}

		/// <summary>
		/// Reserves capacity first, then appends nulls until there are `A_0` slots; an existing
		/// longer list is left as is.
		/// </summary>
		private void 븹(int A_0)
		{
			if (gei.빰() < A_0)
				gei.비(A_0);

			while (gei.빰() < A_0)
				gei.빚((sg_틙)null);
		}

		private sg_틙 븹()
		{
			var bgf = new sg_틙.agf(geh);
			return new sg_틙(this, bgf);
		}

		private void 븹(
			sg_왍 A_0,
			着 A_1
			)
		{
			geh.븹(A_0, A_1);
		}

		/// <summary>
		/// Releases every series against `A_0` and clears the list.
		/// </summary>
		private void 븹(sg_썀 A_0)
		{
			for (int i = 0, k = gei.빰(); i < k; ++i)
				gei[i].븹(A_0);
			gei.빚();
		}

		internal age(沥 A_0)
		{
			geh = A_0;
			gei = new 咖<sg_틙>();
		}

		/// <summary>
		/// `geh` is the shared object that every series here reports to; `gei` is the slot list
		/// described above.
		/// </summary>
		private 沥 geh;
		private 咖<sg_틙> gei;
	}

	/// <summary>
	/// Data holder shared by series, error bars and trendlines. `gej` is the owner that registered
	/// through `븹(sg_틤)`. `gem`, `gen`, `geo` and `gep` are the name, values, x-values and
	/// bubble-size slots. `geq` is the series-level point, created lazily. `ger` marks that `geq`
	/// was just created and still needs copying in `븹(sg_퉠)`. `gel` is the point collection.
	/// </summary>
	internal class agf : 鵮.빏.븹.aez, sg_트.afp, sg_퉠.aef
	{
		/// <summary>
		/// One point's entry. It implements `IPoint` and `IDataLabel`, and falls back to the
		/// series-wide settings wherever it has no override. `geu` is the format override, `gev`
		/// the label override and `gew` an extra per-point object (`sg_튢.afm`). `gex` marks the
		/// point for the secondary plot and `gey` is the point index.
		/// </summary>
		internal class agg : IPoint, IDataLabel, sg_퉠.aef
		{
			/// <summary>
			/// Point collection and series-wide data labels together. `gfa` holds entries by point
			/// index and can contain null slots. `gfb` is the series-wide label and `gfc` the
			/// series-wide `afm`. `gfd` is a scratch point reused for every index that has no
			/// override; `뺑()` clears it after changes. `gfe` and `gff` hold the lazily assigned
			/// identity number.
			/// </summary>
			internal class agh : IPoints, IDataLabels, 鵮.빏.븹.aez, sg_퉠.aef, sg_쿁.aeb.aec
			{
				/// <summary>
				/// Series-wide label. It has no computed text (`첓` returns null), and its
				/// notification hook clears every per-point label through `owner.뺲()` before
				/// notifying.
				/// </summary>
				internal class agi : sg_틙.agj
				{
					internal override FontRecord 챽(bool A_0)
					{
						return 뻿().뿼();
					}

					internal override sg_쿌 쳕()
					{
						return owner.뾎();
					}

					internal override string 첓()
					{
						return null;
					}

					internal override bool 첞()
					{
						return false;
					}

					internal override bool 첩(bool A_0)
					{
						return false;
					}

					internal override void 첿()
					{
						owner.뺲();
						this.븹((sg_왍)15, 着.븹);
					}

					internal override void 쳊(
						FontRecord A_0
						)
					{
					}

					internal agi(sg_틙.agf.agg.agh A_0, DataLabelFormat A_1)
						: base(A_1)
					{
						owner = A_0;
					}

					private sg_틙.agf.agg.agh owner;
				}

				/// <summary>
				/// Refreshes state through `비()` and then creates the entry on demand, so reading a
				/// point through `IPoints` leaves an entry in `gfa`.
				/// </summary>
				SpreadsheetGear.Charts.IPoint SpreadsheetGear.Charts.IPoints.this[int A_0]
				{
					get
					{
						this.비();
						return 뺜(A_0);
					}
				}

				/// <summary>
				/// Checks the range against the point count from the values slot, not against the
				/// size of `gfa`, then gets or creates the entry.
				/// </summary>
				private sg_틙.agf.agg 뺜(int A_0)
				{
					if (A_0 < 0 || A_0 >= 뾯())
						鰄.빻();
					return 비(A_0);
				}

				int SpreadsheetGear.Charts.IPoints.Count
				{
					get
					{
						this.비();
						return 뾯();
					}
				}

				/// <summary>
				/// The point count comes from the values slot (`gez.뺑().뽭()`) after `빥(false)` is
				/// called on the shared object.
				/// </summary>
				private int 뾯()
				{
					this.뾃().빥(false);
					return 뽸();
				}

				IDataLabel IDataLabels.this[int A_0]
				{
					get
					{
						this.비();
						return 뺜(A_0).DataLabel;
					}
				}

				int IDataLabels.Count
				{
					get
					{
						this.비();
						return 뾯();
					}
				}

				/// <summary>
				/// Only true is accepted. `false` is reported through `鰄.빏` with the message shown.
				/// True is applied to the series label and then to each per-point label override
				/// that exists.
				/// </summary>
				bool IDataLabels.AutoText
				{
					get {return 뽗().뻓();}
					set
					{
						if (!value)
							鰄.빏("Value must be true.");
						this.븹();
						뽗().븹();
						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_2 = gfa[j];
							if (R_2 != null)
							{
								var gev = R_2.gev;
								if (gev != null)
									gev.븹();
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				IFont IDataLabels.Font
				{
					get {return 뽗().뺑().뽌();}
				}

				SpreadsheetGear.Charts.IChartFormat IDataLabels.Format
				{
					get {return this.븹(sg_퀤.븹);}
				}

				/// <summary>
				/// The getter falls back to the values slot's format when the series label has
				/// none. The setter parses the text once and assigns the same result to the series
				/// label and to each label override.
				/// </summary>
				string IDataLabels.NumberFormat
				{
					get {this.비(); return 뾃().븹(뾙(), false).ToString();}
					set
					{
						this.븹();
						var csf = 뾃().븹(value);
						뽗().뻴().븹(csf);
						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.뻴().븹(csf);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				/// <summary>
				/// Linked means the label has no format of its own. Setting true clears it
				/// everywhere; setting false stores the values slot's current format on the series
				/// label and on each override.
				/// </summary>
				bool IDataLabels.NumberFormatLinked
				{
					get {this.비(); return !뽗().뻴().뿦();}
					set
					{
						this.븹();
						int sc = gfa.빰();
						NumberFormat A_0;
						if (value)
							A_0 = null;
						else
						{
							鰄.비(sc);
							A_0 = 뾃().븹(뾤());
						}
						뽗().뻴().븹(A_0);
						for (int i = 0; i < sc; ++i)
						{
							var R_3 = gfa[i];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.뻴().븹(A_0);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				private NumberFormat 뾤()
				{
					return 뽢().뺑().뾃();
				}

				private NumberFormat 뾙()
				{
					NumberFormat result = 뽗().뻴().뾎();
					if (result == null)
						result = 뾤();
					return result;
				}

				/// <summary>
				/// Only the series-label call passes true, so the value is validated once; each
				/// override receives it unchecked.
				/// </summary>
				int IDataLabels.Orientation
				{
					get {return 뽗().뺜();}
					set
					{
						this.븹();
						뽗().븹(value, true);
						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.븹(value, false);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				/// <summary>
				/// The series label is validated against the chart group (`agj.븹(pos, true)`);
				/// overrides take the value without the check and with no layout validation.
				/// </summary>
				DataLabelPosition IDataLabels.Position
				{
					get {this.비(); return 뽗().비(true);}
					set
					{
						this.븹();
						뽗().븹(value, true);
						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.븹(value, false);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				/// <summary>
				/// The series label goes through `agj.븹(DataLabelType, bool)`, which checks that
				/// the group supports bubble sizes, and only when the value changes. Each override
				/// flag is set directly on its format.
				/// </summary>
				bool IDataLabels.ShowBubbleSize
				{
					get {return 뽗().뺑().뻴();}
					set
					{
						this.븹();

						if (뽗().뺑().뻴() != value)
							뽗().븹(RENNOTIA.Charts.DataLabelType.BubbleSize, value);

						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.뺑().빻(value);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				bool IDataLabels.ShowCategoryName
				{
					get {return 뽗().뺑().뻞();}
					set
					{
						this.븹();

						if (뽗().뺑().뻞() != value)
							뽗().븹(RENNOTIA.Charts.DataLabelType.CategoryName, value);

						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.뺑().빥(value);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				/// <summary>
				/// Legend key has no group support check, so the series label and overrides are all
				/// set directly.
				/// </summary>
				bool IDataLabels.ShowLegendKey
				{
					get {return 뽗().뺑().뻩();}
					set
					{
						this.븹();
						뽗().뺑().빰(value);
						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.뺑().빰(value);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				bool IDataLabels.ShowPercentage
				{
					get {return 뽗().뺑().뻓();}
					set
					{
						this.븹();

						if (뽗().뺑().뻓() != value)
							뽗().븹(RENNOTIA.Charts.DataLabelType.Percentage, value);

						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.뺑().빚(value);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				bool IDataLabels.ShowValue
				{
					get {return 뽗().뺑().뻈();}
					set
					{
						this.븹();

						if (뽗().뺑().뻈() != value)
							뽗().븹(RENNOTIA.Charts.DataLabelType.Value, value);

						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var gev = R_3.gev;
								if (gev != null)
									gev.뺑().빏(value);
							}
						}
						this.븹((sg_왍)15, 着.븹);
					}
				}

				/// <summary>
				/// Pushes the shape to each point format override and then drops the scratch point,
				/// so it is rebuilt from the current series point the next time it is needed.
				/// </summary>
				internal void 븹(
					SpreadsheetGear.Charts.BarShape A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뻓().븹(A_0);
						}
					}
					this.뺑();
				}

				internal sg_쿌 뾎()
				{
					return gez.뻩();
				}

				internal 沥 뾃()
				{
					return gez.뻞();
				}

				internal int 뽸()
				{
					return gez.뺑().뽭();
				}

				internal int 뽭()
				{
					return gez.뺑().뽗();
				}

				internal sg_틙.agf 뽢()
				{
					return gez;
				}

				internal sg_틙.agj 뽗()
				{
					return gfb;
				}

				internal sg_틙.agj 뽌()
				{
					return gfb;
				}

				/// <summary>
				/// The series-wide label's format, or null when no series label exists.
				/// </summary>
				internal sg_쿁 뽁()
				{
					if (gfb == null)
						return null;
					return gfb.뼊();
				}

				/// <summary>
				/// Explosion broadcast to point overrides, used by the series `Explosion` setter;
				/// points without an override read the series value.
				/// </summary>
				internal void 뺑(
					int A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺲().븹(A_0);
						}
					}
					this.뺑();
				}

				/// <summary>
				/// 3D-effect broadcast to point overrides, used by `Has3DEffect`.
				/// </summary>
				internal void 빥(
					bool A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺑().비(A_0);
						}
					}
					this.뺑();
				}

				/// <summary>
				/// True when a series label exists and is visible, meaning it shows some content or
				/// has non-automatic text (see `agj.비()`).
				/// </summary>
				internal bool 뼶()
				{
					if (gfb != null && gfb.비())
						return true;
					return false;
				}

				/// <summary>
				/// Backs `HasDataLabels`. True ensures a series label exists and turns it on; false
				/// releases it. In both cases every per-point label override is released, so
				/// toggling this property discards individual label settings.
				/// </summary>
				internal void 빚(
					bool A_0
					)
				{
					sg_썀 mmr = 뾃().뼠();
					if (A_0)
						this.븹(sg_턋.비).빏(true);
					else
						this.비(mmr);
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
							R_3.비(mmr);
					}
				}

				/// <summary>
				/// Invert-if-negative broadcast to point overrides.
				/// </summary>
				internal void 빏(
					bool A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뻈().빚(A_0);
						}
					}
					this.뺑();
				}

				internal int 뼫()
				{
					return gfa.빰();
				}

				internal 咖<sg_틙.agf.agg> 뼠()
				{
					return gfa;
				}

				internal sg_튢.afm 뼕()
				{
					return gfc;
				}

				/// <summary>
				/// Marker background color broadcast; `븹(Color)` below does the foreground.
				/// </summary>
				internal void 비(
					SpreadsheetGear.Color A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺽().비(A_0);
						}
					}
					this.뺑();
				}

				internal void 븹(
					SpreadsheetGear.Color A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺽().븹(A_0);
						}
					}
					this.뺑();
				}

				/// <summary>
				/// Marker size broadcast; the value was already rounded by the caller.
				/// </summary>
				internal void 뺆(
					int A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺽().븹(A_0);
						}
					}
					this.뺑();
				}

				internal void 븹(
					SpreadsheetGear.Charts.MarkerStyle A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺽().비(A_0);
						}
					}
					this.뺑();
				}

				/// <summary>
				/// Smooth-line broadcast to point overrides, used by the series `Smooth` setter.
				/// </summary>
				internal void 비(
					bool A_0
					)
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺑().븹(A_0);
						}
					}
					this.뺑();
				}

				internal bool 뼊()
				{
					return this.뾎().뼊();
				}

				/// <summary>
				/// Reports the visible point count through the out value only when `뼊()` holds;
				/// otherwise it reports 0 and returns false.
				/// </summary>
				internal bool 븹(
					out int A_0
					)
				{
					bool result = this.뼊();
					A_0 = result ? this.뽸() : 0;
					return result;
				}

				internal 坪 뻿()
				{
					return 뾃().뼶();
				}

				/// <summary>
				/// Prefers an existing override, then a point built from the series flags, and
				/// finally the series-level point itself.
				/// </summary>
				sg_퉠 鵮.빏.븹.aez.빚(
					int A_0
					)
				{
					sg_퉠 result = this.비(A_0, true, true, true);
					if (result == null)
						result = this.빻();
					return result;
				}

				/// <summary>
				/// Category text for point `A_0`, taken from the x-values slot. The slot's number
				/// format is used only when the slot holds a value at that index.
				/// </summary>
				string 鵮.빏.븹.aez.빥(
					int A_0
					)
				{
					var tq = gez.뻈().뽌();
					var mmm = (壔.썷)null;
					var csf = (NumberFormat)null;
					if (tq != null)
					{
						mmm = tq.븹(A_0);
						if (mmm != null)
							csf = tq.비(A_0);
					}
					return this.뾃().븹(mmm, csf).ToString();
				}

				sg_튢.afm 鵮.빏.븹.aez.빰(
					int A_0
					)
				{
					var R_1 = this.빻(A_0);
					if (R_1 == null)
						return null;
					return R_1.뺆();
				}

				潹 sg_퉠.aef.빏()
				{
					return 뽢().뻴();
				}

				沥 sg_퉠.aef.빚()
				{
					return 뾃();
				}

				bool sg_퉠.aef.빏(
					out int A_0
					)
				{
					return this.븹(out A_0);
				}

				void sg_퉠.aef.빏(
					PropertyCategory A_0
					)
				{
				}

				沥 sg_쿁.aeb.aec.비()
				{
					return 뾃();
				}

				/// <summary>
				/// Assigns an identity number on first use from a per-collection counter. Example:
				/// the first call yields 1; after `뻴()` resets `gfe`, the next call yields 2, so
				/// cached format objects built for the old number no longer match.
				/// </summary>
				long sg_쿁.aeb.aec.빏()
				{
					if (gfe != 0)
						return gfe;
					return gfe = ++gff;
				}

				/// <summary>
				/// Gathers every format that a collective format object must cover. Category `븹`
				/// (used by `IDataLabels.Format`) gathers the series label and each label override.
				/// Category `빥` (used by the series `Format`) gathers the series point format and
				/// each point format override.
				/// </summary>
				void sg_쿁.aeb.aec.비(
					咖<sg_쿁> A_0,
					sg_퀤 A_1
					)
				{
					switch (A_1)
					{
					case sg_퀤.븹:
						if (gfb != null)
							A_0.빚(gfb.뼊());
						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var R_3 = gfa[j];
							if (R_3 != null)
							{
								var R_4 = R_3.gev;
								if (R_4 != null)
									A_0.빚(R_4.뼊());
							}
						}
						break;
					case sg_퀤.빥:
						A_0.빚(뽢().뺽().뻈());
						for (int i = gfa.빰(), j = 0; j < i; ++j)
						{
							var agg = gfa[j];
							if (agg != null)
							{
								var afk = agg.geu;
								if (afk != null)
								{
									A_0.빚(afk.뻈());
								}
							}
						}
						break;
					}
				}

				/// <summary>
				/// After a change to point formats (category `빥`) the scratch point is stale, so it
				/// is dropped.
				/// </summary>
				void sg_쿁.aeb.aec.비(
					PropertyCategory A_0,
					sg_퀤 A_1
					)
				{
					switch (A_1)
					{
					case sg_퀤.빥:
						this.뺑();
						break;
					}
				}

				internal void 뻴()
				{
					gfe = 0;
				}

				/// <summary>
				/// Tear-down: releases the series label, the series `afm` and every entry, then
				/// drops all references; the collection is unusable afterwards.
				/// </summary>
				internal void 빏(
					sg_썀 A_0
					)
				{
					this.비(A_0);
					this.븹(A_0);
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
							R_3.빏(A_0);
					}
					gfa.빚();
					gfa = null;
					gez = null;
					gfd = null;
				}

				internal void 븹(
					壔.쌉 A_0
					)
				{
					if (gfb != null)
						gfb.븹(A_0);
					if (gfc != null)
						gfc.븹(A_0);
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
							R_3.븹(A_0);
					}
				}

				internal void 뻩()
				{
					if (gfb != null)
						gfb.뺆();
					if (gfc != null)
						gfc.빏();
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
							R_3.빰();
					}
				}

				internal void 뻞()
				{
					if (gfb != null)
						gfb.빻();
					if (gfc != null)
						gfc.비();
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
							R_3.빥();
					}
				}

				/// <summary>
				/// Deep-copies `A_0`. Null entry slots stay null. The series label and `afm` are
				/// copied when the source has them and released otherwise. Finally the scratch
				/// point is dropped and the identity number reset.
				/// </summary>
				internal void 븹(
					sg_틙.agf.agg.agh A_0,
					壔.쌔 A_1
					)
				{
					this.gfa.빚();
					var S_0 = A_0.gfa;
					int sc = S_0.빰();
					gfa.비(sc);
					for (int i = 0; i < sc; ++i)
					{
						var R_3 = S_0[i];
						sg_틙.agf.agg copy = null;
						if (R_3 != null)
						{
							copy = this.뺜();
							copy.븹(R_3, A_1);
						}
						gfa.빚(copy);
					}

					var bgf = 뾃();
					var mmr = bgf.뼠();
					var source = A_0.gfb;
					if (source != null)
					{
						var dd = new DataLabelFormat(bgf);
						gfb = new sg_틙.agf.agg.agh.agi(this, dd);
						gfb.븹((sg_튌)source, A_1);
					}
					else
						this.비(mmr);

					var gc = A_0.gfc;
					if (gc != null)
						this.븹(false).븹(gc, A_1);
					else
						this.븹(mmr);
					this.뺑();
					this.뻴();
				}

				/// <summary>
				/// True when no point within the visible range has a format override. Entries past
				/// the point count from the values slot are ignored.
				/// </summary>
				internal bool 뻓()
				{
					gez.뺽();
					int sc = System.Math.Min(뼫(), 뽸());
					for (int i = 0; i < sc; ++i)
					{
						var R_3 = gfa[i];
						if (R_3 != null && R_3.geu != null)
							return false;
					}
					return true;
				}

				/// <summary>
				/// Hands out fonts. When the series label's format passes `뼶()`, points get the
				/// series label's font if `鰄.븹` accepts the shared object's `뼶()` value; otherwise
				/// the second font is null. Each entry passes the first two fonts to its label and
				/// the third, always `A_0`, to its `afm`. The series objects receive `A_0`
				/// directly.
				/// </summary>
				internal void 븹(
					FontRecord A_0
					)
				{
					var A_1 = A_0;
					var A_2 = A_0;
					var A_3 = A_0;
					if (gfb != null && gfb.뺑().뼶())
					{
						if (鰄.븹(this.뻿()))
							A_1 = gfb.뺑().뽗();
						else
							A_2 = null;
					}
					if (gfc != null)
						gfc.븹(A_0);
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var urr = gfa[j];
						if (urr != null)
							urr.븹(A_1, A_2, A_3);
					}
					if (gfb != null)
						gfb.븹(A_0);
				}

				internal void 뻈()
				{
					sg_썀 mmr = 뾃().뼠();
					if (gfb != null)
						gfb.빚();
					if (gfc != null)
						gfc.빏(mmr);
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var urr = gfa[j];
						if (urr != null)
							urr.빥(mmr);
					}
				}

				internal void 뺽()
				{
					sg_썀 mmr = 뾃().뼠();
					if (gfc != null)
						gfc.빏(mmr);
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var urr = gfa[j];
						if (urr != null)
							urr.빚(mmr);
					}
				}

				internal void 뺲()
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var urr = gfa[j];
						if (urr != null)
							urr.빻();
					}
				}

				internal void 뺧()
				{
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.뺆();
						}
					}
				}

				internal sg_쿁.aeb 븹(
					sg_퀤 A_0
					)
				{
					return new sg_쿁.aeb(this, A_0);
				}

				internal sg_틙.agf.agg 뺜()
				{
					return new sg_틙.agf.agg(this);
				}

				/// <summary>
				/// Returns null for any index past the end of `gfa`, and for a null slot.
				/// </summary>
				internal sg_틙.agf.agg 빻(
					int A_0
					)
				{
					if (A_0 >= gfa.빰())
						return null;
					return gfa[A_0];
				}

				/// <summary>
				/// The point override when one exists, otherwise the shared scratch point
				/// retargeted to `A_0`.
				/// </summary>
				internal sg_퉠 빰(
					int A_0
					)
				{
					var result = this.빻(A_0);
					if (result != null)
					{
						var afk = result.geu;
						if (afk != null)
							return afk;
					}
					return this.빥(A_0);
				}

				/// <summary>
				/// Without an override and when `뼊()` holds, builds a point from the series point,
				/// copying only the series settings selected by `A_1` to `A_3`. Every branch
				/// returns the same scratch object `gfd`, so a result is only valid until this
				/// method is called again with another index. Returns null when no branch applies.
				/// </summary>
				internal sg_퉠 비(
					int A_0,
					bool A_1,
					bool A_2,
					bool A_3
					)
				{
					var result = 빻(A_0);
					if (result != null)
					{
						var afk = result.geu;
						if (afk != null)
							return afk;
					}
					sg_퉠 y = null;

					if (뼊())
					{
						var dom = 뽢().뺽();
						if (A_1 && dom.뻈().뽌())
						{
							y = 빥(A_0);
							y.뻈().비(true);
						}

						if (A_2 && dom.뻈().뼫())
						{
							y = 빥(A_0);
							y.뻈().븹(true);
						}

						if (A_3)
						{
							var ok = dom.뺽();
							var format = ok.뼕();
							bool p = ok.뻿();
							bool q = format.뽌();
							bool r = format.뼫();
							if (p || q || r)
							{
								y = 빥(A_0);
								var okk = y.뺽();
								var usgn = okk.뼕();
								if (p)
									okk.븹(true);
								if (q)
									usgn.비(true);
								if (r)
									usgn.븹(true);
							}
						}
					}
					return y;
				}

				internal sg_쿁 븹(
					int A_0,
					bool A_1,
					bool A_2,
					bool A_3
					)
				{
					var afk = 비(A_0, A_1, A_2, A_3);
					if (afk == null)
						return null;
					return afk.뻈();
				}

				/// <summary>
				/// Creates the scratch point from the series-level point once, then only changes
				/// its index, so one object serves every index until `뺑()` discards it.
				/// </summary>
				internal sg_퉠 빥(
					int A_0
					)
				{
					if (gfd == null)
					{
						var R_1 = 뽢().뺽();
						gfd = new sg_퉠(this, R_1.뺜(), A_0);
						gfd.비(R_1);
					}
					gfd.븹(A_0);
					return gfd;
				}

				internal void 뺑()
				{
					gfd = null;
				}

				internal sg_쿁 뺆()
				{
					return 빻().뻈();
				}

				internal sg_퉠 빻()
				{
					return 뽢().뺽();
				}

				internal SpreadsheetGear.Charts.IChartFormat 빰()
				{
					return 뽁();
				}

				internal SpreadsheetGear.Charts.IChartFormat 빚(
					int A_0
					)
				{
					var R_1 = 빻(A_0);
					if (R_1 != null)
					{
						var csh = R_1.gev;
						if (csh != null)
							return csh.뼊();
					}
					return null;
				}

				/// <summary>
				/// The label for point `A_0`: its override when there is one, otherwise the
				/// series-wide label.
				/// </summary>
				internal sg_틙.agj 빏(
					int A_0
					)
				{
					var R_1 = 빻(A_0);
					if (R_1 != null && R_1.gev != null)
						return R_1.gev;
					return gfb;
				}

				/// <summary>
				/// Builds auto label text for point `A_1` from category, value, bubble size and
				/// percentage, joined with ", ". A shared builder is reused after being cleared to
				/// length 0, so the result must be taken before another call. When the label has no
				/// format of its own, each part uses its source slot's format at that index, and
				/// keeps the previous part's format if the slot has no value there. Example:
				/// category Q1 and value 10 give "Q1, 10".
				/// </summary>
				internal string 븹(
					DataLabelFormat A_0,
					int A_1,
					out SpreadsheetGear.Color A_2
					)
				{
					var mmr = this.뾃();
					var builder = mmr.뼫().efc;
					builder.뺲(0);
					var csf = A_0.뽢().뾎();
					A_2 = SpreadsheetGear.Colors.hav;
					var R_7 = ", ";
					bool R_8 = csf == null;
					bool R_9 = A_0.뻞();
					bool R_10 = A_0.뻈();
					bool R_11 = A_0.뻴();
					bool R_12 = A_0.뻓();
					bool R_13 = false;
					if (R_9)
					{
						var R_14 = gez.뻈();
						var R_15 = R_14.뽌();
						var R_16 = R_15.븹(A_1);
						// Category text counts as linked only when the x slot reports kind
						// `sg_텮.빚`; the value part below always passes linked = true.
						var R_17 = R_14.쀝() == sg_텮.빚;
						if (R_8 && R_16 != null)
							csf = R_15.비(A_1);
						mmr.븹(R_16, csf, R_17, ref builder, ref A_2);
						R_13 = true;
					}
					if (R_10)
					{
						if (R_13)
							builder.빰(R_7);
						var values = gez.뺜().뽌();
						var value = values.븹(A_1);
						var linked = true;
						if (R_8 && value != null)
							csf = values.비(A_1);
						mmr.븹(value, csf, linked, ref builder, ref A_2);
						R_13 = true;
					}
					if (R_11)
					{
						if (R_13)
							builder.빰(R_7);
						var sizes = gez.뻓().뽌();
						var size = sizes.븹(A_1);
						if (R_8 && size != null)
							csf = sizes.비(A_1);
						mmr.븹(size, csf, ref builder);
						R_13 = true;
					}
					// Percentage is |value| / total of the values slot. Example: value -25 with
					// total 100 gives 0.25, formatted with the shared default format. When the
					// total is 0 or less, nothing is appended, but any separator written before it
					// remains.
					if (R_12)
					{
						if (R_13)
							builder.빰(R_7);
						var values = gez.뺜().뽌();
						double total = values.빏();
						if (total > 0d)
						{
							鈞 kind;
							double percent = System.Math.Abs(values.븹(A_1, out kind)) / total;
							if (R_8)
								csf = mmr.뺑();
							mmr.븹(percent, csf, 11, ref builder);
						}
						R_13 = true;
					}
					return builder.ToString();
				}

				/// <summary>
				/// Gets or creates the entry for point `A_0`, padding `gfa` with nulls. A new entry
				/// starts with no overrides.
				/// </summary>
				internal sg_틙.agf.agg 비(
					int A_0
					)
				{
					this.븹(A_0 + 1);
					var R_1 = gfa[A_0];
					if (R_1 == null)
					{
						R_1 = this.뺜();
						R_1.븹(A_0);
						gfa[A_0] = R_1;
					}
					return R_1;
				}

				/// <summary>
				/// Creates the series label only when missing, filling its format from the chart
				/// group's defaults for kind `A_0`; an existing label is returned unchanged.
				/// </summary>
				internal sg_틙.agf.agg.agh.agi 븹(
					sg_턋 A_0
					)
				{
					if (gfb == null)
					{
						var R_1 = new DataLabelFormat(뾃());
						gfb = new sg_틙.agf.agg.agh.agi(this, R_1);
						var mmr = 뾎().븹(A_0);
						R_1.븹(mmr, (壔.쌔)null);
						R_1.뺆(false);
					}
					return gfb;
				}

				internal sg_틙.agf.agg.agh.agi 븹(
					DataLabelFormat A_0
					)
				{
					if (gfb == null)
						gfb = new sg_틙.agf.agg.agh.agi(this, A_0);
					else
						gfb.븹(A_0);
					return gfb;
				}

				/// <summary>
				/// Creates a series label with built-in defaults rather than group defaults; used
				/// when a trendline label is first needed.
				/// </summary>
				internal sg_틙.agf.agg.agh.agi 빥()
				{
					if (gfb == null)
					{
						var R_1 = new DataLabelFormat(뾃());
						gfb = new sg_틙.agf.agg.agh.agi(this, R_1);
						R_1.비(false);
						R_1.뺜(true);
						R_1.빥(true);
					}
					return gfb;
				}

				internal void 빚()
				{
					this.비(뾃().뼠());
				}

				internal sg_튢.afm 븹(
					bool A_0
					)
				{
					if (gfc == null)
					{
						gfc = new sg_튢.afm(뾃());
						if (A_0)
							gfc.븹();
					}
					return gfc;
				}

				/// <summary>
				/// Chart type change: the series label and each label override drop positions and
				/// flags the new group does not support, and each point format override is updated
				/// with the type and `A_1`.
				/// </summary>
				internal void 븹(
					SpreadsheetGear.Charts.ChartType A_0,
					int A_1
					)
				{
					if (gfb != null)
						gfb.븹(A_0);
					for (int i = gfa.빰(), j = 0; j < i; ++j)
					{
						var R_3 = gfa[j];
						if (R_3 != null)
						{
							var afk = R_3.geu;
							if (afk != null)
								afk.븹(A_0, A_1);
							var csh = R_3.gev;
							if (csh != null)
								csh.븹(A_0);
						}
					}
					this.뺑();
				}

				/// <summary>
				/// Puts an entry at index `A_1` and updates both the entry's own index and its
				/// point override's index, so the three agree.
				/// </summary>
				internal void 븹(
					sg_틙.agf.agg A_0,
					int A_1
					)
				{
					this.븹(A_1 + 1);
					gfa[A_1] = A_0;
					A_0.gey = A_1;
					var ay = A_0.geu;
					if (ay != null)
						ay.븹(A_1);
				}

				/// <summary>
				/// Reads the children of c:custSplit: each secondPiePt index marks that point
				/// (creating its entry) for the secondary plot; any other child is skipped.
				/// </summary>
				internal void 븹(
					sg_셆 A_0
					)
				{
					A_0.비(new SimpleCallback(ReadElement));

					void ReadElement()
					{
						string A_1 = A_0.LocalName();
						if (A_1 == "secondPiePt")
						{
							int A_2 = A_0.뺧();
							this.비(A_2).gex = true;
						}
						else
							((XmlPartReader)A_0).SkipIgnorable();
					}
				}

				/// <summary>
				/// Writes c:custSplit, listing only points within the visible range whose
				/// secondary-plot flag is set.
				/// </summary>
				internal void 븹(
					XmlPartWriter A_0
					)
				{
					A_0.WriteStartElement("c", "custSplit");
					int sc = System.Math.Min(뼫(), 뽸());
					for (int i = 0; i < sc; ++i)
					{
						var R_3 = gfa[i];
						if (R_3 != null)
						{
							if (R_3.gex)
								A_0.빏("c", "secondPiePt", R_3.뺑());
						}
					}
					A_0.WriteEndElement();
				}

				/// <summary>
				/// Reads the children of c:dLbls. A dLbl child goes to a single point. A delete
				/// child releases the series label. Leader-line children go to the chart group. Any
				/// other child creates the series label with group defaults of kind `비` and reads
				/// into it.
				/// </summary>
				internal void 븹(
					sg_셆 A_0,
					sg_샹.bs.bt.bu.bv A_1,
					sg_쿌 A_2
					)
				{
					var R_1 = A_1.비();
					A_0.비(new SimpleCallback(ReadElement));

					void ReadElement()
					{
						switch (A_0.LocalName())
						{
						case "dLbl":
							this.븹(A_0, A_1);
							break;
						case "delete":
							this.빚();
							break;
						case "showLeaderLines":
						case "leaderLines":
							A_2.비(A_0);
							break;
						case "extLst":
							((XmlPartReader)A_0).SkipElement();
							break;
						default:
							sg_턋 type = sg_턋.비;
							this.븹(type).븹(A_0, R_1);
							break;
						}
					}
				}

				/// <summary>
				/// Writes the labels element only when the series label or some override is
				/// visible. `A_1` selects cx:dataLabels, which omits the series-level content and
				/// the delete marker. An override is written only when it differs from the series
				/// label (`!R_1.빏(R_5)`). Without a visible series label the c:dLbls element ends
				/// with delete set to true.
				/// </summary>
				internal void 븹(
					XmlPartWriter A_0,
					bool A_1 = false
					)
				{
					int sc = System.Math.Min(gfa.빰(), 뽸());
					bool R_0 = gfb != null && gfb.비();
					DataLabelFormat R_1 = gfb != null ? gfb.뺑() : null;
					bool R_2 = R_0;
					if (!R_2)
					{
						for (int i = 0; i < sc; ++i)
						{
							var R_3 = gfa[i];
							if (R_3 != null && R_3.gev != null && R_3.gev.비())
							{
								R_2 = true;
								break;
							}
						}
					}
					if (R_2)
					{
						if (A_1)
							A_0.WriteStartElement("cx", "dataLabels");
						else
							A_0.WriteStartElement("c", "dLbls");
						for (int i = 0; i < sc; ++i)
						{
							var R_3 = gfa[i];
							if (R_3 != null)
							{
								var R_4 = R_3.gev;
								if (R_4 != null)
								{
									var R_5 = R_4.뺑();
									if (R_1 == null || !R_1.빏(R_5))
									{
										bool R_6 = R_1 != null && !R_1.븹(R_5);
										R_3.븹(A_0, R_1, R_6);
									}
								}
							}
						}

						if (R_0)
						{
							if (!A_1)
							{
								this.gfb.븹(A_0, (DataLabelFormat)null, false);
								this.뾎().븹(A_0);
							}
						}
						else if (!A_1)
							A_0.WriteExplicitBoolElement("c", "delete", true);
						A_0.WriteEndElement();
					}
				}

				/// <summary>
				/// Reads one c:dLbl. The idx child selects the entry, and each later child goes to
				/// that entry. After reading, an override whose `뺲()` is false is hidden. When no
				/// idx was read, the reader's `뻴()` is called instead.
				/// </summary>
				internal void 븹(
					sg_셆 A_0,
					sg_샹.bs.bt.bu.bv A_1
					)
				{
					var R_0 = new agm() { gfi = A_0, 빏 = this, 빥 = A_1, 비 = null, 빚 = null };
					A_0.비(new SimpleCallback(R_0.븹));

					if (R_0.비 != null)
					{
						var gev = R_0.비.gev;
						if (gev != null && !gev.뺲())
							gev.빏(false);
					}
					else
						A_0.뻴();
				}

				/// <summary>
				/// Writes a c:dPt for each entry within the visible range, comparing against the
				/// series point `dom`; the entry decides whether anything differs.
				/// </summary>
				internal void 븹(
					XmlPartWriter A_0,
					sg_탔 A_1,
					bool A_2,
					double A_3,
					bool A_4 = false
					)
				{
					var dom = 뽢().뺽();
					int sc = System.Math.Min(뼫(), 뽸());
					for (int i = 0; i < sc; ++i)
					{
						var R_3 = gfa[i];
						if (R_3 != null)
						{
							R_3.븹(A_0, A_1, dom, A_2, A_3);
						}
					}
				}

				/// <summary>
				/// Reads the secondary-plot bits. The array is padded at the front so that the last
				/// point uses the lowest bit of the last byte. Point i uses byte (pad+i)/8 and mask
				/// 0x80 &gt;&gt; ((pad+i)%8). Example: 5 points in one byte give pad 3, so point 0
				/// uses mask 0x10.
				/// </summary>
				internal void 빏(
					BiffRecordStream A_0
					)
				{
					int yc = ((sg_썷)A_0).빰();
					byte[] bits = A_0.뼠(A_0.뽁());
					int J = (bits.Length * 8 - yc) % 8;
					for (int i = 0; i < yc; ++i)
					{
						int k = J + i;
						int j = k / 8;
						int l = k - j * 8;
						var R_3 = (bits[j] << l & 0x80) != 0;
						this.비(i).gex = R_3;
					}
				}

				/// <summary>
				/// Mirrors the reader. The array has count/8+1 bytes and the same front padding.
				/// Example: 8 points give 2 bytes with pad 0, so points 0 to 7 fill byte 0 and byte
				/// 1 stays zero.
				/// </summary>
				internal void 비(
					BiffRecordStream A_0
					)
				{
					A_0.비(BiffRecordStream.qg.윴);
					int sc = System.Math.Min(gfa.빰(), 뽭());
					((sg_썷)A_0).빚(sc);
					byte[] Y = new byte[sc / 8 + 1];
					int csf = (Y.Length * 8 - sc) % 8;
					for (int i = 0; i < sc; ++i)
					{
						var R_3 = gfa[i];
						if (R_3 != null && R_3.gex)
						{
							int k = csf + i;
							int j = k / 8;
							int l = k - j * 8;
							Y[j] |= (byte)(((int)0x80) >> l);
						}
					}
					A_0.븹(Y);
					A_0.빏();
				}

				/// <summary>
				/// Runs only for a series owner and when `뼊()` holds, and only if the series point
				/// is missing or its format passes `뼶()`. It then creates a point format override
				/// for every point in the values slot, plus one more when the group's `뿐()` holds.
				/// Afterwards it turns the series point's label flag bits into a series label and
				/// clears those bits. The combined bit `빚` enables both category name and
				/// percentage.
				/// </summary>
				internal void 빏()
				{
					if (gez.gej.빰() && 뼊())
					{
						var urr = gez.뺽();
						if (urr == null || urr.뻈().뼶())
						{
							int R_1 = gez.뺜().뽢();
							if (뾎().뿐())
								++R_1;
							for (int i = 0; i < R_1; ++i)
							{
								this.비(i).비();
							}
						}
					}

					var R_3 = gez.geq;
					var R_4 = R_3.뻩();
					if (R_4 != 0)
					{
						bool R_5 = (R_4 & sg_쿗.빚) != 0;
						bool R_6 = (R_4 & sg_쿗.빻) != 0;
						bool R_8 = R_5 || (R_4 & sg_쿗.빰) != 0;
						bool R_9 = R_5 || (R_4 & sg_쿗.빏) != 0;
						bool R_10 = (R_4 & sg_쿗.비) != 0;
						if (R_6 || R_9 || R_10 || R_8)
						{
							// The flag mapping follows `agj.븹(DataLabelType)`: `빻` is bubble size,
							// `빥` category name, `빚` percentage and `빏` value. A category-name
							// label uses defaults of kind `븹`.
							var R_11 = R_8 ? sg_턋.븹 : sg_턋.비;
							var R_12 = 븹(R_11).뺑();
							R_12.빻(R_6);
							R_12.빥(R_8);
							R_12.빚(R_9);
							R_12.빏(R_10);
						}
						R_3.븹(sg_쿗.븹);
					}
				}

				/// <summary>
				/// Writes the series point and then point records. `A_2` is false only for Bar3D
				/// and Column3D groups. When `뼊()` holds, every point is written, using the series
				/// settings where there is no override; otherwise only overrides that differ from
				/// the series point are written. Nothing per-point is written for non-series owners
				/// or when the group's `쀒().뺜()` holds.
				/// </summary>
				internal void 비(
					BiffRecordStream A_0,
					int A_1
					)
				{
					var csh = 뾎();
					bool A_2;
					switch (csh.쀝())
					{
					case RENNOTIA.Charts.ChartTypeInternal.Bar3D:
					case RENNOTIA.Charts.ChartTypeInternal.Column3D:
						A_2 = false;
						break;
					default:
						A_2 = true;
						break;
					}

					var seriesPoint = 뽢().뺽();
					seriesPoint.븹(A_0, A_1, A_2);

					if (gez.gej.빰())
					{
						if (csh.쀒().뺜())
							return;

						if (this.뼊())
						{
							for (int i = 뽭(), j = 0; j < i; ++j)
							{
								var R_5 = this.비(j, true, true, true);
								if (R_5 != null)
									R_5.븹(A_0, A_1, A_2);
							}
						}
						else
						{
							for (int i = System.Math.Min(this.뼫(), 뽭()), j = 0; j < i; ++j)
							{
								var R_5 = gfa[j];
								if (R_5 != null)
								{
									var R_6 = R_5.geu;
									if (R_6 != null && !R_6.븹(seriesPoint))
									{
										R_6.븹(A_0, A_1, A_2);
									}
								}
							}
						}
					}
				}

				/// <summary>
				/// The series label is written with point index 65535, the index this file also
				/// uses for the series-level point; each override that differs from it follows with
				/// its own index.
				/// </summary>
				internal void 븹(
					BiffRecordStream A_0,
					int A_1
					)
				{
					DataLabelFormat R_0 = gfb != null ? gfb.뺑() : null;
					if (R_0 != null && gfb.비())
						R_0.븹(A_0, sg_톰.빥, A_1, 65535);
					int sc = System.Math.Min(뼫(), 뽭());
					for (int i = 0; i < sc; ++i)
					{
						var R_1 = gfa[i];
						if (R_1 != null)
						{
							var R_2 = R_1.gev != null ? R_1.gev.뺑() : null;
							if (R_2 != null)
							{
								if (R_0 == null || !R_0.빏(R_2))
									R_2.븹(A_0, sg_톰.빥, A_1, R_1.gey);
							}
						}
					}
				}

				/// <summary>
				/// Per-point `afm` records are skipped entirely when the group's `쀒().뺜()` holds;
				/// the series-wide one is written last with index 65535.
				/// </summary>
				internal void 븹(
					BiffRecordStream A_0
					)
				{
					int sc = System.Math.Min(뼫(), 뽭());
					if (뾎().쀒().뺜())
						sc = 0;

					for (int i = 0; i < sc; ++i)
					{
						var res = gfa[i];
						if (res != null)
						{
							var afm = res.gew;
							if (afm != null)
								afm.븹(A_0, i);
						}
					}
					if (gfc != null)
						gfc.븹(A_0, 65535);
				}

				/// <summary>
				/// Grows `gfa` with null slots up to `A_0` entries, reserving capacity first.
				/// </summary>
				private void 븹(int A_0)
				{
					if (gfa.빰() < A_0)
						gfa.비(A_0);

					while (gfa.빰() < A_0)
						gfa.빚((sg_틙.agf.agg)null);
				}

				private void 비()
				{
					this.뾃().뻞();
				}

				private void 븹()
				{
					this.뾃().뻓();
				}

				private void 븹(
					sg_왍 A_0,
					着 A_1
					)
				{
					this.뾃().븹(A_0, A_1);
				}

				private void 비(sg_썀 A_0)
				{
					if (gfb != null)
					{
						gfb.체(A_0);
						gfb = null;
					}
				}

				private void 븹(sg_썀 A_0)
				{
					if (gfc != null)
					{
						gfc.비(A_0);
						gfc = null;
					}
				}

				internal agh(sg_틙.agf A_0)
				{
					this.gez = A_0;

					this.gfa = new 咖<sg_틙.agf.agg>();
					this.gfb = null;
					this.gfc = null;
					this.gfd = null;
				}

				private sg_틙.agf gez;
				private 咖<sg_틙.agf.agg> gfa;
				private sg_틙.agf.agg.agh.agi gfb;
				private sg_튢.afm gfc;
				private sg_퉠 gfd;
				private long gfe;
				private long gff;

				/// <summary>
				/// Reading state for one c:dLbl element: the reader, the owning collection, the
				/// current entry, and the reading context for labels and for the current label.
				/// </summary>
				private sealed class agm
				{
					public sg_셆 gfi;
					public sg_틙.agf.agg 비;
					public agh 빏;
					public sg_샹.bs.bt.bu.비 빚;
					public sg_샹.bs.bt.bu.bv 빥;

					public void 븹()
					{
						// A second idx inside the same element is reported through `뻴()` and then
						// replaces the current entry.
						if (gfi.LocalName() == "idx")
						{
							if (this.비 != null)
								gfi.뻴();
							int index = gfi.뺧();
							this.비 = this.빏.비(index);
							this.빚 = this.빥.븹(this.비).븹();
							return;
						}
						if (this.비 != null)
							this.비.븹(gfi, this.빚);
					}
				}
			}

			/// <summary>
			/// Per-point label override. Its auto text comes from the point collection's text
			/// builder, and when fonts are not explicitly requested it inherits the series label's
			/// font.
			/// </summary>
			internal class agn : sg_틙.agj
			{
				internal override FontRecord 챽(bool A_0)
				{
					if (!A_0)
					{
						var labels = owner.ges.뽗();
						if (labels != null && labels.비())
							return labels.뺑().뽗();
					}
					return 뻿().뿼();
				}

				internal override sg_쿌 쳕()
				{
					return owner.뻈();
				}

				internal override string 첓()
				{
					return owner.븹(this.뺑());
				}

				internal override bool 첞()
				{
					return true;
				}

				internal override bool 첩(bool A_0)
				{
					return false;
				}

				internal override void 첿()
				{
					this.븹((sg_왍)15, 着.븹);
				}

				internal override void 쳊(
					FontRecord A_0
					)
				{
				}

				internal agn(sg_틙.agf.agg A_0, DataLabelFormat A_1)
					: base(A_1)
				{
					owner = A_0;
				}

				private sg_틙.agf.agg owner;
			}

			/// <summary>
			/// Returns this object only while the point shows a label; otherwise null.
			/// </summary>
			public SpreadsheetGear.Charts.IDataLabel DataLabel
			{
				get
				{
					if (HasDataLabel)
						return this;
					return null;
				}
			}

			/// <summary>
			/// The getter reads the override, or the scratch series point for this index. The
			/// setter requires a value of at least 0 and rounds it with `Math.Round` (to even at
			/// .5, so 2.5 gives 2). It creates an override only when the rounded value differs from
			/// the current one.
			/// </summary>
			public double Explosion
			{
				get
				{
					return 뺲().뺲().빏();
				}
				set
				{
					this.빏();
					鰄.븹(value, 0d, "Explosion");
					int R_1 = (int)System.Math.Round(value);
					if (Explosion != R_1)
					{
						this.비().뺲().븹(R_1);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			public SpreadsheetGear.Charts.IChartFormat Format
			{
				get {return 비().뻈();}
			}

			/// <summary>
			/// The getter returns false when the group does not support labels; otherwise the
			/// override decides, and without one the series label decides. The setter creates an
			/// override (copied from the series label) before switching it, so turning off one
			/// point never touches the series label.
			/// </summary>
			public bool HasDataLabel
			{
				get
				{
					빚();
					if (!뻈().삋())
						return false;
					if (gev != null)
						return gev.비();
					return ges.뽗() != null && ges.뽗().비();
				}

				set
				{
					뻈().삋();
					빏();
					if (HasDataLabel != value)
					{
						gev = 븹();
						gev.빏(value);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			/// <summary>
			/// As with explosion, the override is created only when the value actually changes.
			/// </summary>
			public bool InvertIfNegative
			{
				get
				{
					return 뺲().뻈().뻿();
				}

				set
				{
					this.빏();
					if (InvertIfNegative != value)
					{
						this.비().뻈().빚(value);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			public SpreadsheetGear.Color MarkerBackgroundColor
			{
				set
				{
					this.빏();
					if (MarkerBackgroundColor != value)
					{
						this.비().뺽().비(value);
						this.븹((sg_왍)8, 着.븹);
					}
				}

				get {return 뺲().뺽().뼫();}
			}

			public SpreadsheetGear.Color MarkerForegroundColor
			{
				set
				{
					this.빏();
					if (MarkerForegroundColor != value)
					{
						this.비().뺽().븹(value);
						this.븹((sg_왍)8, 着.븹);
					}
				}

				get {return 뺲().뺽().뼠();}
			}

			/// <summary>
			/// Accepts 2 to 72, rounds to an integer, and stores only on change.
			/// </summary>
			public double MarkerSize
			{
				set
				{
					this.빏();
					鰄.븹(value, 2d, 72d, "MarkerSize");
					int R_1 = (int)System.Math.Round(value);
					if (MarkerSize != R_1)
					{
						this.비().뺽().븹(R_1);
						this.븹((sg_왍)15, 着.븹);
					}
				}

				get {return 뺲().뺽().뻴();}
			}

			public SpreadsheetGear.Charts.MarkerStyle MarkerStyle
			{
				set
				{
					this.빏();
					鰄.븹(value);
					if (MarkerStyle != value)
					{
						this.비().뺽().비(value);
						this.븹((sg_왍)15, 着.븹);
					}
				}

				get {return 뺲().뺽().뻞();}
			}

			/// <summary>
			/// Has an effect only when the group's split type is Custom; otherwise the getter
			/// returns false and the setter neither stores the value nor notifies.
			/// </summary>
			public bool SecondaryPlot
			{
				get {return 뻈().SplitType == SpreadsheetGear.Charts.ChartSplitType.Custom && gex;}
				set
				{
					this.빏();
					if (뻈().SplitType == SpreadsheetGear.Charts.ChartSplitType.Custom)
					{
						gex = value;
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			/// <summary>
			/// Reads through the effective label (override or series-wide); writing creates an
			/// override, so only this point changes.
			/// </summary>
			bool SpreadsheetGear.Charts.IDataLabel.AutoText
			{
				get {return this.뺧().뻓();}
				set
				{
					if (뺧().뻓() != value)
						this.븹().븹(value);
				}
			}

			IFont SpreadsheetGear.Charts.IDataLabel.Font
			{
				get {return this.븹().뺑().뽌();}
			}

			SpreadsheetGear.Charts.IChartFormat SpreadsheetGear.Charts.IDataLabel.Format
			{
				get	{return this.븹().뼊();}
			}

			string SpreadsheetGear.Charts.IDataLabel.NumberFormat
			{
				get {this.빚(); return 뺽().븹(this.뻓(), false).ToString();}
				set
				{
					this.빏();
					this.븹().뻴().븹(뺽().븹(value));
					this.븹((sg_왍)15, 着.븹);
				}
			}

			/// <summary>
			/// Acts only when the requested linked state differs from the current one. Example: a
			/// linked label (`뿦()` false) set to false gets a copy of the values slot's format at
			/// this point's index.
			/// </summary>
			bool SpreadsheetGear.Charts.IDataLabel.NumberFormatLinked
			{
				get {this.빚(); return !this.뺧().뻴().뿦();}
				set
				{
					this.빏();
					if (this.뺧().뻴().뿦() == value)
					{
						var A_0 = this.븹();
						if (value)
							A_0.뻴().븹((NumberFormat)null);
						else
							A_0.뻴().븹(뺽().븹(this.뻞()));
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			private NumberFormat 뻞()
			{
				return ges.뽢().뺑().븹(gey);
			}

			private NumberFormat 뻓()
			{
				NumberFormat R_0 = this.뺧().뻴().뾎();
				if (R_0 == null)
					R_0 = 뻞();
				return R_0;
			}

			int SpreadsheetGear.Charts.IDataLabel.Orientation
			{
				get {return 뺧().뺜();}
				set
				{
					this.빏();
					this.븹().븹(value, true);
					this.븹((sg_왍)15, 着.븹);
				}
			}

			SpreadsheetGear.Charts.DataLabelPosition SpreadsheetGear.Charts.IDataLabel.Position
			{
				get {this.빚(); return 뺧().비(true);}
				set
				{
					this.빏();
					this.븹().븹(value, true);
					this.븹((sg_왍)15, 着.븹);
				}
			}

			bool SpreadsheetGear.Charts.IDataLabel.ShowBubbleSize
			{
				get {return 뺧().뺑().뻴();}
				set
				{
					this.빏();
					if (뺧().뺑().뻴() != value)
					{
						this.븹().븹(RENNOTIA.Charts.DataLabelType.BubbleSize, value);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			bool SpreadsheetGear.Charts.IDataLabel.ShowCategoryName
			{
				get {return 뺧().뺑().뻞();}
				set
				{
					this.빏();
					if (뺧().뺑().뻞() != value)
					{
						this.븹().븹(RENNOTIA.Charts.DataLabelType.CategoryName, value);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			bool SpreadsheetGear.Charts.IDataLabel.ShowLegendKey
			{
				get {return 뺧().뺑().뻩();}
				set
				{
					this.빏();
					if (뺧().뺑().뻩() != value)
					{
						this.븹().뺑().빰(value);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			bool SpreadsheetGear.Charts.IDataLabel.ShowPercentage
			{
				get {return 뺧().뺑().뻓();}
				set
				{
					this.빏();
					if (뺧().뺑().뻓() != value)
					{
						this.븹().븹(RENNOTIA.Charts.DataLabelType.Percentage, value);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			bool SpreadsheetGear.Charts.IDataLabel.ShowValue
			{
				get {return 뺧().뺑().뻈();}
				set
				{
					this.빏();
					if (뺧().뺑().뻈() != value)
					{
						this.븹().븹(RENNOTIA.Charts.DataLabelType.Value, value);
						this.븹((sg_왍)15, 着.븹);
					}
				}
			}

			/// <summary>
			/// Auto text is rebuilt from the point's data; otherwise the stored text is returned.
			/// Setting null or an empty string hides the label instead of storing empty text.
			/// </summary>
			string SpreadsheetGear.Charts.IDataLabel.Text
			{
				get
				{
					this.빚();
					var rez = 뺧();
					if (rez.뻓())
						return 븹(rez.뺑());
					return ((sg_튌)rez).븹(false);
				}
				set
				{
					this.빏();
					if (value != null && value.Length > 0)
						this.븹().비(value);
					else
						this.HasDataLabel = false;
				}
			}

			private sg_틙.agf.agg.agh ges;
			private sg_퉠 geu;
			private sg_틙.agf.agg.agn gev;
			private sg_튢.afm gew;
			private bool gex;
			private int gey;

			internal sg_쿌 뻈()
			{
				return ges.뾎();
			}

			internal 沥 뺽()
			{
				return ges.뾃();
			}

			/// <summary>
			/// The format override when there is one, otherwise the scratch point for this index;
			/// the scratch object is shared across indexes.
			/// </summary>
			internal sg_퉠 뺲()
			{
				if (geu != null)
					return geu;
				return this.ges.빥(gey);
			}

			/// <summary>
			/// Effective label: the override, else the series-wide label (which can be null).
			/// </summary>
			internal sg_틙.agj 뺧()
			{
				if (gev != null)
					return gev;
				return ges.뽗();
			}

			internal sg_틙.agj 뺜()
			{
				return gev;
			}

			internal int 뺑()
			{
				return gey;
			}

			internal sg_튢.afm 뺆()
			{
				return gew;
			}

			潹 sg_퉠.aef.빏()
			{
				return ges.뽢().뻴();
			}

			沥 sg_퉠.aef.빚()
			{
				return 뺽();
			}

			bool sg_퉠.aef.빏(out int A_0)
			{
				return ges.븹(out A_0);
			}

			void sg_퉠.aef.빏(PropertyCategory A_0)
			{
			}

			/// <summary>
			/// The label receives the first two fonts and the `afm` object the third, matching
			/// `agh.븹(FontRecord)`.
			/// </summary>
			internal void 븹(
				FontRecord A_0,
				FontRecord A_1,
				FontRecord A_2
				)
			{
				if (gev != null)
					gev.븹(A_0, A_1);
				if (gew != null)
					gew.븹(A_2);
			}

			internal void 빥(
				sg_썀 A_0
				)
			{
				this.빻();
				this.빚(A_0);
			}

			internal void 빻()
			{
				if (gev != null)
					gev.빚();
			}

			internal void 빚(
				sg_썀 A_0
				)
			{
				if (gew != null)
					gew.빏(A_0);
			}

			/// <summary>
			/// Tear-down of one entry: releases the label and `afm` overrides and drops the point
			/// and the owner reference.
			/// </summary>
			internal void 빏(
				sg_썀 A_0
				)
			{
				this.비(A_0);
				this.븹(A_0);
				geu = null;
				ges = null;
			}

			internal void 븹(
				壔.쌉 A_0
				)
			{
				if (gev != null)
					gev.븹(A_0);
				if (gew != null)
					gew.븹(A_0);
			}

			internal void 빰()
			{
				if (gev != null)
					gev.뺆();
				if (gew != null)
					gew.빏();
			}

			internal void 빥()
			{
				if (gev != null)
					gev.빻();
				if (gew != null)
					gew.비();
			}

			/// <summary>
			/// Creates the format override with the given ids only when missing; `A_2` additionally
			/// calls `빻()` on the new point.
			/// </summary>
			internal sg_퉠 븹(int A_0, int A_1, bool A_2)
			{
				if (geu == null)
				{
					geu = new sg_퉠(this, A_0, A_1);
					if (A_2)
						geu.빻();
				}
				return geu;
			}

			internal sg_틙.agf.agg.agn 비(
				DataLabelFormat A_0
				)
			{
				if (gev == null)
					gev = new sg_틙.agf.agg.agn(this, A_0);
				return gev;
			}

			internal sg_튢.afm 븹(
				bool A_0
				)
			{
				if (gew == null)
				{
					gew = new sg_튢.afm(뺽());
					if (A_0)
						gew.븹();
				}
				return gew;
			}

			/// <summary>
			/// Reads one c:dPt. An override is created from the series point first and its format
			/// passed `false` through `빚()` before any child is read. Only then are children routed
			/// through `ago`, so each child lands on a full copy of the series settings.
			/// </summary>
			internal void 븹(
				sg_셆 A_0,
				sg_탔 A_1,
				double A_2
				)
			{
				var A_3 = new ago() { gfj = A_0, 비 = this, 빏 = A_1, 빥 = A_2 };

				this.비();

				A_3.빚 = geu.뻈();
				A_3.빚.빚(false);

				A_0.비(new SimpleCallback(A_3.븹));
			}

			/// <summary>
			/// Writes c:dPt only when some allowed property differs from the series point `A_2`.
			/// The format counts as different when `븹` fails, or also when `비` fails if `A_3` is
			/// set. Once the element is written, invertIfNegative goes out whenever that flag is
			/// allowed, even if it is equal. Element order: idx, invertIfNegative, marker,
			/// explosion, spPr, pictureOptions.
			/// </summary>
			internal void 븹(
				XmlPartWriter A_0,
				sg_탔 A_1,
				sg_퉠 A_2,
				bool A_3,
				double A_4
				)
			{
				if (geu != null)
				{
					var A_5 = geu.뻈();
					var A_6 = A_2.뻈();
					bool A_invert = false;
					bool A_marker = false;
					bool A_7 = false;
					bool A_8 = false;
					bool A_9 = false;
					if ((A_1 & sg_탔.뺆) != 0)
						A_invert = !(A_5.뻿() == A_6.뻿());
					if ((A_1 & sg_탔.뺑) != 0)
						A_marker = !geu.뺽().븹(A_2.뺽());
					if ((A_1 & sg_탔.빻) != 0)
						A_7 = !(geu.뺲().빏() == A_2.뺲().빏());
					A_8 = !A_5.븹(A_6);
					if (A_3 && !A_8)
						A_8 = !A_5.비(A_6);
					if ((A_1 & sg_탔.뺜) != 0)
						A_9 = A_5.뻞();

					if (A_invert || A_marker || A_7 || A_8 || A_9)
					{
						A_0.WriteStartElement("c", "dPt");
						A_0.WriteCountValElement("c", "idx", gey);
						if ((A_1 & sg_탔.뺆) != 0)
							A_5.비(A_0);
						if (A_marker)
							geu.뺽().븹(A_0, true);
						if (A_7)
							geu.뺲().븹(A_0, true);
						if (A_8)
							A_5.븹(A_0, A_3, true, A_4, false);
						if (A_9)
							A_5.븹(A_0);
						A_0.WriteEndElement();
					}
				}
			}

			/// <summary>
			/// Every dLbl child creates the label override first. A delete child hides it and
			/// records deletion in the reading context. tx content is read into the label, and
			/// `A_1.bel(true)` is called when that returns true and the reader's `뼫().빰()` holds.
			/// </summary>
			internal void 븹(
				sg_셆 A_0,
				sg_샹.bs.bt.bu.비 A_1
				)
			{
				this.븹();

				switch (A_0.LocalName())
				{
					case "delete":
						this.gev.빏(false);
						A_1.빥(true);
						break;
					case "layout":
						this.gev.뺧().빚(A_0);
						break;
					case "tx":
						if (this.gev.비(A_0) && A_0.뼫().빰())
						{
							A_1.bel(true);
						}
						break;
					case "extLst":
						((XmlPartReader)A_0).SkipElement();
						break;
					default:
						this.gev.븹(A_0, A_1);
						break;
				}
			}

			/// <summary>
			/// Writes c:dLbl with idx and either the label content or delete = true. When the label
			/// writes its own text (`gev.븹(A_0)` returns true), the series label is no longer
			/// passed as the comparison base.
			/// </summary>
			internal void 븹(
				XmlPartWriter A_0,
				DataLabelFormat A_1,
				bool A_2
				)
			{
				A_0.WriteStartElement("c", "dLbl");
				A_0.WriteCountValElement("c", "idx", this.gey);
				if (gev.비())
				{
					this.gev.뺧().빏(A_0);
					if (this.gev.븹(A_0))
						A_1 = null;
					this.gev.븹(A_0, A_1, A_2);
				}
				else
					A_0.WriteExplicitBoolElement("c", "delete", true);
				A_0.WriteEndElement();
			}

			private void 빚()
			{
				this.뺽().뻞();
			}

			private void 빏()
			{
				this.뺽().뻓();
			}

			private void 븹(
				sg_왍 A_0,
				着 A_1
				)
			{
				this.뺽().븹(A_0, A_1);
			}

			private void 비(
				sg_썀 A_0
				)
			{
				if (gev != null)
				{
					gev.체(A_0);
					gev = null;
				}
			}

			private void 븹(
				sg_썀 A_0
				)
			{
				if (gew != null)
				{
					gew.비(A_0);
					gew = null;
				}
			}

			/// <summary>
			/// Copies index, secondary flag and the three overrides from `A_0`. Each missing source
			/// override is released here rather than kept.
			/// </summary>
			private void 븹(
				sg_틙.agf.agg A_0,
				壔.쌔 A_1
				)
			{
				var ih = this.뺽();
				var mmr = ih.뼠();

				this.gey = A_0.gey;
				this.gex = A_0.gex;

				var sourcePoint = A_0.geu;
				if (sourcePoint != null)
				{
					var index = sourcePoint.뺜();
					var pointIndex = sourcePoint.뺧();
					this.븹(index, pointIndex, false).비(sourcePoint);
				}
				else
					this.geu = null;

				var sourceLabel = A_0.gev;
				if (sourceLabel != null)
				{
					var text = new DataLabelFormat(ih);
					gev = new sg_틙.agf.agg.agn(this, text);
					gev.븹((sg_튌)sourceLabel, A_1);
				}
				else
					this.비(mmr);

				var sourceFormat = A_0.gew;
				if (sourceFormat != null)
					this.븹(false).븹(sourceFormat, A_1);
				else
					this.븹(mmr);
			}

			/// <summary>
			/// Resets the entry to a bare index with no overrides and no secondary-plot flag.
			/// </summary>
			private void 븹(
				int A_0
				)
			{
				this.gey = A_0;
				this.geu = null;
				this.gev = null;
				this.gew = null;
				this.gex = false;
			}

			/// <summary>
			/// Refreshes the holder's four slots through `agf.비()` before building the auto text
			/// for this index.
			/// </summary>
			private string 븹(
				DataLabelFormat A_0
				)
			{
				this.ges.뽢().비();
				SpreadsheetGear.Color R_2;
				return ges.븹(A_0, this.gey, out R_2);
			}

			/// <summary>
			/// Creates the format override as a copy of the series point and resets the
			/// collection's identity number, so collective format objects rebuild their member
			/// lists.
			/// </summary>
			private sg_퉠 비()
			{
				if (geu == null)
				{
					var R_1 = ges.뽢().뺽();
					geu = new sg_퉠(this, R_1.뺜(), this.gey);
					geu.비(R_1);
					ges.뻴();
				}
				return geu;
			}

			/// <summary>
			/// Creates the label override as a copy of the series label; without a series label it
			/// takes built-in defaults. It also resets the identity number.
			/// </summary>
			private sg_틙.agf.agg.agn 븹()
			{
				if (gev == null)
				{
					var R_1 = new DataLabelFormat(뺽());
					gev = new sg_틙.agf.agg.agn(this, R_1);
					var R_2 = ges.뽗();
					if (R_2 != null)
						gev.븹((sg_튌)R_2, (壔.쌔)null);
					else
					{
						R_1.비(false);
						R_1.뺜(true);
					}
					ges.뻴();
				}
				return gev;
			}

			internal agg(sg_틙.agf.agg.agh A_0)
			{
				this.ges = A_0;
			}

			/// <summary>
			/// Reading state for one c:dPt. `비` is the entry, `빏` the allowed-element flags, `빚`
			/// the override's format and `빥` the shape-property scale.
			/// </summary>
			private sealed class ago
			{
				public sg_셆 gfj;
				public sg_틙.agf.agg			비;
				public sg_탔 				빏;
				public sg_쿁 				빚;
				public double 				빥;
				
				internal void 븹()
				{
					switch (gfj.LocalName())
					{
						// The entry is created detached from the list; reading idx places it at
						// that index in its collection and updates its own index and its point's
						// index.
						case "idx":
							int index = gfj.뺧();
							this.비.ges.븹(this.비, index);
							break;
						case "invertIfNegative":
							if ((this.빏 & sg_탔.뺆) != 0)
								this.빚.빏(this.gfj);
							else
								gfj.뻴();
							break;
						case "marker":
							if ((this.빏 & sg_탔.뺑) != 0)
								this.비.geu.뺽().븹(gfj);
							else
								gfj.뻴();
							break;
						case "bubble3D":
							if ((this.빏 & sg_탔.비) != 0)
								this.비.geu.뺑().비(this.gfj);
							else
								gfj.뻴();
							break;
						case "explosion":
							if ((this.빏 & sg_탔.빻) != 0)
								this.비.geu.뺲().븹(gfj);
							else
								gfj.뻴();
							break;
						case "spPr":
							this.빚.븹(this.gfj, this.빥);
							break;
						case "pictureOptions":
							if ((this.빏 & sg_탔.뺜) != 0)
								this.빚.비(gfj);
							else
								gfj.뻴();
							break;
						case "extLst":
							((XmlPartReader)gfj).SkipElement();
							break;
						default:
							((XmlPartReader)gfj).SkipIgnorable();
							break;
					}
				}
			}
		}

		sg_퉠 鵮.빏.븹.aez.빚(int A_0)
		{
			return 뺽();
		}

		string 鵮.빏.븹.aez.빥(int A_0)
		{
			return gej.빚(A_0);
		}

		sg_튢.afm 鵮.빏.븹.aez.빰(int A_0)
		{
			return 빻().뼕();
		}

		潹 sg_퉠.aef.빏()
		{
			return 뻴();
		}

		沥 sg_퉠.aef.빚()
		{
			return gek;
		}

		/// <summary>
		/// A series holder is not itself a point, so it reports no point count.
		/// </summary>
		bool sg_퉠.aef.빏(out int A_0)
		{
			A_0 = 0;
			return false;
		}

		/// <summary>
		/// After any property change on the holder, the scratch point is dropped so it is rebuilt
		/// from current settings.
		/// </summary>
		void sg_퉠.aef.빏(PropertyCategory A_0)
		{
			빻().뺑();
		}

		沥 sg_트.afp.빥()
		{
			return gek;
		}

		string sg_트.afp.빰()
		{
			return null;
		}

		void sg_트.afp.빥(string A_0)
		{
		}

		sg_트 sg_트.afp.빥(sg_톄 A_0)
		{
			return 븹(A_0);
		}

		void sg_트.afp.빥(sg_톄 A_0, out sg_톚 A_1, out sg_텮 A_2)
		{
			gej.빚(A_0, out A_1, out A_2);
		}

		bool sg_트.afp.빰(sg_톄 A_0)
		{
			return gej.빚(A_0);
		}

		bool sg_트.afp.빻(sg_톄 A_0)
		{
			return false;
		}

		private 潹 뻴()
		{
			return gej.빚();
		}

		internal sg_쿌 뻩()
		{
			return gej.빥();
		}

		internal 沥 뻞()
		{
			return gek;
		}

		internal sg_트 뻓()
		{
			return gep;
		}

		internal sg_트 뻈()
		{
			return geo;
		}

		internal sg_퉠 뺽()
		{
			return geq;
		}

		internal sg_트 뺲()
		{
			return gem;
		}

		/// <summary>
		/// Calls `뼕()` on the name slot before returning it; `뺜()` above skips that step.
		/// </summary>
		internal sg_트 뺧()
		{
			gem.뼕();
			return gem;
		}

		internal sg_트 뺜()
		{
			return gen;
		}

		internal sg_트 뺑()
		{
			gen.뼕();
			return gen;
		}

		internal sg_틤 뺆()
		{
			return gej;
		}

		internal void 븹(sg_틤 A_0)
		{
			gej = A_0;
		}

		internal sg_틙.agf.agg.agh 빻()
		{
			return gel;
		}

		internal void 비(bool A_0)
		{
			ger = A_0;
		}

		/// <summary>
		/// Tear-down: releases the four slots and the point collection, then drops every reference,
		/// including the series point.
		/// </summary>
		internal void 븹(sg_썀 A_0)
		{
			gem.븹(A_0);
			gen.븹(A_0);
			geo.븹(A_0);
			gep.븹(A_0);
			gel.빏(A_0);
			gem = null;
			gen = null;
			geo = null;
			gep = null;
			geq = null;
			gel = null;
			gek = null;
		}

		internal void 븹(壔.쌉 A_0)
		{
			gem.븹(A_0);
			gen.븹(A_0);
			geo.븹(A_0);
			gep.븹(A_0);
			gel.븹(A_0);
		}

		internal void 빰()
		{
			gen.뼊();
			gep.뼊();
			geo.뼊();
			gem.뼊();
			gel.뻩();
		}

		internal void 빥()
		{
			gen.뻿();
			gep.뻿();
			geo.뻿();
			gem.뻿();
			gel.뻞();
		}

		internal void 븹(FontRecord A_0)
		{
			gel.븹(A_0);
		}

		internal void 빚()
		{
			gel.뻈();
		}

		internal void 빏()
		{
			gel.뺽();
		}

		/// <summary>
		/// Just after the series point was created (`ger` set), the supplied point, if any, is
		/// copied into it once. Every call then runs the point collection's `빏()`, which turns
		/// series flags into overrides and labels.
		/// </summary>
		internal void 븹(sg_퉠 A_0)
		{
			if (ger)
			{
				if (A_0 != null)
					geq.비(A_0);
				ger = false;
			}
			gel.빏();
		}

		internal sg_퉠 븹(int A_0, sg_퉠 A_1)
		{
			if (geq == null)
			{
				geq = 븹(A_0, false);
				geq.비(A_1);
			}
			return geq;
		}

		/// <summary>
		/// Creates the series-level point with point index 65535 and sets `ger`, so the next
		/// `븹(sg_퉠)` copies settings into it.
		/// </summary>
		internal sg_퉠 븹(int A_0, bool A_1)
		{
			if (geq == null)
			{
				geq = new sg_퉠(this, A_0, 65535);
				if (A_1)
					geq.빻();
				ger = true;
			}
			return geq;
		}

		/// <summary>
		/// Point index 65535 selects the series-level point; any other index creates or returns
		/// that entry's own format override.
		/// </summary>
		internal sg_퉠 븹(int A_0, int A_1, bool A_2)
		{
			if (A_1 == 65535)
				return 븹(A_0, A_2);
			return gel.비(A_1).븹(A_0, A_1, A_2);
		}

		/// <summary>
		/// Maps a slot kind to its slot: `븹` is the name, `비` the values, `빏` the x values, `빚` the
		/// bubble sizes; any other kind gives null.
		/// </summary>
		internal sg_트 븹(sg_톄 A_0)
		{
			switch (A_0)
			{
				case sg_톄.븹:
					return gem;
				case sg_톄.비:
					return gen;
				case sg_톄.빏:
					return geo;
				case sg_톄.빚:
					return gep;
				default:
					return null;
			}
		}

		internal void 비()
		{
			gen.뼕();
			gep.뼕();
			geo.뼕();
			gem.뼕();
		}

		internal void 븹()
		{
			gep.뻞();
			geo.뻞();
			gen.뻞();
			gem.뻞();
		}

		/// <summary>
		/// Deep copy: the four slots, then the series point (copied when the source has one,
		/// otherwise cleared), the point collection and the pending-copy flag.
		/// </summary>
		internal void 븹(sg_틙.agf A_0, 壔.쌔 A_1)
		{
			gep.븹(A_0.gep, A_1);
			geo.븹(A_0.geo, A_1);
			gem.븹(A_0.gem, A_1);
			gen.븹(A_0.gen, A_1);
			var sourcePoint = A_0.geq;
			if (sourcePoint != null)
				븹(sourcePoint.뺜(), false).비(sourcePoint);
			else
				geq = null;
			gel.븹(A_0.gel, A_1);
			ger = A_0.ger;
		}

		/// <summary>
		/// Resets all four slots; `A_0` additionally calls `뺑()` on the x slot, as new series do.
		/// </summary>
		internal void 븹(bool A_0)
		{
			gem.뻓();
			gen.뻓();
			geo.뻓();
			gep.뻓();
			if (A_0)
				geo.뺑();
		}

		/// <summary>
		/// The chart type itself is not used; only `뻞()` is called on each slot.
		/// </summary>
		internal void 븹(SpreadsheetGear.Charts.ChartType A_0)
		{
			븹();
		}

		/// <summary>
		/// Reads six integers in a fixed order: category kind, value kind, category count, value
		/// count, size kind and size count. The writer below emits the same order.
		/// </summary>
		internal void 븹(BiffRecordStream A_0)
		{
			var categoryKind = (sg_텹)((sg_썷)A_0).빰();
			var valueKind = (sg_텹)((sg_썷)A_0).빰();
			int categoryCount = ((sg_썷)A_0).빰();
			int valueCount = ((sg_썷)A_0).빰();
			var sizeKind = (sg_텹)((sg_썷)A_0).빰();
			int sizeCount = ((sg_썷)A_0).빰();
			geo.븹(categoryKind, categoryCount);
			gen.븹(valueKind, valueCount);
			gep.븹(sizeKind, sizeCount);
		}

		/// <summary>
		/// After the header record, subrecords are bracketed by `비()` and `븹()`. They are the four
		/// slots, point records, the owner's own record and then per-point `afm` records; the
		/// reader must see them in this order.
		/// </summary>
		internal void 븹(BiffRecordStream A_0, int A_1)
		{
			비();
			A_0.비(BiffRecordStream.qg.죋);
			((sg_썷)A_0).빚((int)geo.뿼());
			((sg_썷)A_0).빚((int)gen.뿼());
			((sg_썷)A_0).빚(geo.뽗());
			((sg_썷)A_0).빚(gen.뽗());
			((sg_썷)A_0).빚((int)gep.뿼());
			((sg_썷)A_0).빚(gep.뽗());
			A_0.빏();
			A_0.비();
			gem.빏(A_0);
			gen.빏(A_0);
			geo.빏(A_0);
			gep.빏(A_0);
			gel.비(A_0, A_1);
			gej.빚(A_0);
			gel.븹(A_0);
			A_0.븹();
		}

		/// <summary>
		/// The four slots and the point collection are created here and live as long as the holder;
		/// only the series point is created later.
		/// </summary>
		internal agf(沥 A_0)
		{
			gek = A_0;
			gem = new sg_트(this, sg_톄.븹);
			gen = new sg_트(this, sg_톄.비);
			geo = new sg_트(this, sg_톄.빏);
			gep = new sg_트(this, sg_톄.빚);
			gel = new sg_틙.agf.agg.agh(this);
		}

		private sg_틤 gej;
		private 沥 gek;
		private sg_틙.agf.agg.agh gel;
		private sg_트 gem;
		private sg_트 gen;
		private sg_트 geo;
		private sg_트 gep;
		private sg_퉠 geq;
		private bool ger;
	}

	/// <summary>
	/// Common base for series-wide, per-point and trendline labels. Content flags map to
	/// `DataLabelType` in `븹(DataLabelType, bool)`: value `빏`, category name `빥`, percentage `빚`,
	/// bubble size `빻`.
	/// </summary>
	internal abstract class agj : sg_튌
	{
		/// <summary>
		/// True when any of the four content kinds is shown.
		/// </summary>
		internal bool 빏()
		{
			var R_1 = 뺑();
			return R_1.뻈() || R_1.뻞() || R_1.뻓() || R_1.뻴();
		}

		/// <summary>
		/// True ensures some content by turning on value when nothing else shows; false clears all
		/// four.
		/// </summary>
		internal void 빚(
			bool A_0
			)
		{
			var R_0 = 뺑();
			if (A_0)
			{
				if (!this.빏())
					R_0.빏(true);
			}
			else
			{
				R_0.빻(false);
				R_0.빚(false);
				R_0.빥(false);
				R_0.빏(false);
			}
		}

		/// <summary>
		/// Visible means some content is shown or the text is not automatic.
		/// </summary>
		internal bool 비()
		{
			return this.빏() || !this.뻓();
		}

		/// <summary>
		/// Showing ensures content if the text is automatic. Hiding sets `base.빏(true)` and clears
		/// every content flag. The format's `뺑` flag takes false on show and true on hide.
		/// </summary>
		internal void 빏(
			bool A_0
			)
		{
			if (A_0)
			{
				if (this.뻓())
					this.빚(true);
				this.뺑().뺑(false);
			}
			else
			{
				base.빏(true);
				this.빚(false);
				this.뺑().뺑(true);
			}
		}

		/// <summary>
		/// After a chart type change, an unsupported position becomes Automatic and unsupported
		/// bubble-size and percentage flags are cleared.
		/// </summary>
		internal void 븹(
			SpreadsheetGear.Charts.ChartType A_0
			)
		{
			var R_0 = 쳕();
			if (!R_0.븹(뺑().뽭()))
				this.뺑().븹(SpreadsheetGear.Charts.DataLabelPosition.Automatic);
			if (!R_0.븹(RENNOTIA.Charts.DataLabelType.BubbleSize))
				this.뺑().빻(false);
			if (!R_0.븹(RENNOTIA.Charts.DataLabelType.Percentage))
				this.뺑().빚(false);
		}

		/// <summary>
		/// With `A_0` set and a layout that fails `뽢()`, Custom is reported. A stored position of 0
		/// is replaced by the group's default.
		/// </summary>
		internal SpreadsheetGear.Charts.DataLabelPosition 비(
			bool A_0
			)
		{
			SpreadsheetGear.Charts.DataLabelPosition result = this.뺑().뽭();
			if (A_0 && !this.뺑().뼕().뽢())
				result = SpreadsheetGear.Charts.DataLabelPosition.Custom;
			else if ((int)result == 0)
				result = this.쳕().삖();
			return result;
		}

		internal void 븹()
		{
			base.빏(true);
			this.빚(true);
			base.빏();
			base.비();
		}

		/// <summary>
		/// Turning auto text off first stores the currently computed text (`첓()`) as fixed text, so
		/// the label keeps displaying the same string.
		/// </summary>
		internal void 븹(
			bool A_0
			)
		{
			this.빰();

			if (A_0)
				this.븹();
			else if (this.뻓())
				this.븹(this.첓());

			this.첿();
		}

		internal void 븹(
			int A_0,
			bool A_1
			)
		{
			if (A_1)
				鰄.빏(A_0);
			this.뺑().븹(A_0);
		}

		/// <summary>
		/// With validation on, the value must be known and supported by the group. The layout is
		/// also marked through `뼕().비(true)`.
		/// </summary>
		internal void 븹(
			SpreadsheetGear.Charts.DataLabelPosition A_0,
			bool A_1
			)
		{
			if (A_1)
			{
				鰄.븹(A_0);
				if (!this.쳕().븹(A_0))
					鰄.빚();
			}
			this.뺑().븹(A_0);
			this.뺑().뼕().비(true);
		}

		/// <summary>
		/// Rejects a content kind the group does not support, through `鰄.빚()`, before setting the
		/// matching flag.
		/// </summary>
		internal void 븹(
			RENNOTIA.Charts.DataLabelType A_0,
			bool A_1
			)
		{
			var R_0 = this.쳕();
			if (!R_0.븹(A_0))
				鰄.빚();
			switch (A_0)
			{
			case RENNOTIA.Charts.DataLabelType.BubbleSize:
				this.뺑().빻(A_1);
				break;
			case RENNOTIA.Charts.DataLabelType.CategoryName:
				this.뺑().빥(A_1);
				break;
			case RENNOTIA.Charts.DataLabelType.Percentage:
				this.뺑().빚(A_1);
				break;
			case RENNOTIA.Charts.DataLabelType.Value:
				this.뺑().빏(A_1);
				break;
			}
		}

		internal abstract sg_쿌 쳕();

		internal agj(DataLabelFormat A_0)
			: base(A_0)
		{
		}
	}

	/// <summary>
	/// One error bar in one direction and sign. Kinds: `비` is X minus, `븹` X plus, `빚` Y minus, `빏`
	/// Y plus. `gfl` is its own holder, and `gfn`, `gfo` and `gfp` are type, end cap and amount.
	/// </summary>
	internal class agp : sg_틤
	{
		/// <summary>
		/// Error bars of one series, stored in slots indexed by (int)kind - 1, so a slot is null
		/// when that direction and sign are absent.
		/// </summary>
		internal class agq : IErrorBars, sg_쿁.aeb.aec
		{
			/// <summary>
			/// The getter takes the first present bar's cap. The setter validates once and then
			/// applies the cap to every present bar.
			/// </summary>
			SpreadsheetGear.Charts.EndStyleCap IErrorBars.EndStyle
			{
				get
				{
					return this.뺜().빰();
				}

				set
				{
					var R_0 = 뺲();
					R_0.뻓();
					鰄.븹(value);
					for (int i = gfr.빰(), j = 0; j < i; ++j)
					{
						var R_2 = gfr[j];
						if (R_2 != null)
							R_2.븹(value);
					}
					this.븹((sg_왍)16, 着.븹);
				}
			}

			/// <summary>
			/// Null when no bar exists, because `비(sg_퀤)` checks `븹(sg_퀤)` first.
			/// </summary>
			SpreadsheetGear.Charts.IChartFormat IErrorBars.Format
			{
				get
				{
					return 비(sg_퀤.비);
				}
			}

			internal 沥 뺲()
			{
				return gfq.뼕();
			}

			internal int 뺧()
			{
				return gfr.빰();
			}

			internal sg_틙.agp 뺜()
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
						return R_1;
				}
				return null;
			}

			internal 咖<sg_틙.agp> 뺑()
			{
				return gfr;
			}

			internal sg_틙 뺆()
			{
				return gfq;
			}

			沥 sg_쿁.aeb.aec.비()
			{
				return 뺲();
			}

			long sg_쿁.aeb.aec.빏()
			{
				if (gfs != 0)
					return gfs;
				return gfs = ++gft;
			}

			/// <summary>
			/// Category `비` gathers all bar formats, `빏` only X bars and `빚` only Y bars.
			/// </summary>
			void sg_쿁.aeb.aec.비(
				咖<sg_쿁> A_0,
				sg_퀤 A_1
				)
			{
				for (int i = gfr.빰(), j = 0; j < i; ++j)
				{
					var R_2 = gfr[j];
					if (R_2 != null)
					{
						bool R_3 = false;
						switch (R_2.빥())
						{
							case sg_턖.비:
							case sg_턖.븹:
								R_3 = A_1 == sg_퀤.비 || A_1 == sg_퀤.빏;
								break;
							case sg_턖.빚:
							case sg_턖.빏:
								R_3 = A_1 == sg_퀤.비 || A_1 == sg_퀤.빚;
								break;
						}
						if (R_3)
							A_0.빚(R_2.뺜());
					}
				}
			}

			void sg_쿁.aeb.aec.비(
				PropertyCategory A_0,
				sg_퀤 A_1
				)
			{
			}

			internal sg_쿁.aeb 비(
				sg_퀤 A_0
				)
			{
				if (this.븹(A_0))
					return new sg_쿁.aeb(this, A_0);
				return null;
			}

			private void 빻()
			{
				gfs = 0;
			}

			internal void 븹(
				sg_썀 A_0
				)
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
						R_1.븹(A_0);
				}
				gfr.빚();
				gfr = null;
				gfq = null;
			}

			/// <summary>
			/// Releases and clears the slot for one kind, and resets the identity number only if a
			/// bar was actually removed.
			/// </summary>
			internal void 븹(
				sg_턖 A_0
				)
			{
				int R_0 = (int)A_0 - 1;
				if (R_0 < this.뺧())
				{
					var R_1 = gfr[R_0];
					if (R_1 != null)
					{
						R_1.븹(뺲().뼠());
						gfr[R_0] = null;
						this.빻();
					}
				}
			}

			/// <summary>
			/// Removes both signs of one direction.
			/// </summary>
			internal void 비(
				SpreadsheetGear.Charts.ErrorBarDirection A_0
				)
			{
				switch (A_0)
				{
					case SpreadsheetGear.Charts.ErrorBarDirection.X:
						this.븹(sg_턖.비);
						this.븹(sg_턖.븹);
						break;
					case SpreadsheetGear.Charts.ErrorBarDirection.Y:
						this.븹(sg_턖.빚);
						this.븹(sg_턖.빏);
						break;
				}
			}

			internal void 븹(
				壔.쌉 A_0
				)
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
						R_1.븹(A_0);
				}
			}

			internal void 빰()
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
						R_1.비();
				}
			}

			internal void 빥()
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
						R_1.븹();
				}
			}

			/// <summary>
			/// Deep copy; missing source slots stay null and the identity number is reset.
			/// </summary>
			internal void 븹(
				sg_틙.agp.agq A_0,
				壔.쌔 A_1
				)
			{
				this.gfr.빚();
				var S = A_0.gfr;
				int sc = S.빰();
				gfr.비(sc);

				for (int i = 0; i < sc; ++i)
				{
					var R_2 = S[i];
					sg_틙.agp dd = null;
					if (R_2 != null)
					{
						dd = this.븹();
						dd.븹(R_2, A_1);
					}
					gfr.빚(dd);
				}
				this.빻();
			}

			internal void 빚()
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
						R_1.gfl.븹((sg_퉠)null);
				}
			}

			internal void 빏()
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
						R_1.뺆().뼕();
				}
			}

			/// <summary>
			/// Summarizes one direction into the ref values. Plus and minus together give Both. The
			/// type and cap come from the plus bar when there is one. Fixed, percent and
			/// standard-deviation types report the amount; Custom reports each sign's value-slot
			/// text.
			/// </summary>
			internal void 븹(
				SpreadsheetGear.Charts.ErrorBarDirection A_0,
				ref SpreadsheetGear.Charts.ErrorBarInclude A_1,
				ref SpreadsheetGear.Charts.ErrorBarType A_2,
				ref SpreadsheetGear.Charts.EndStyleCap A_3,
				ref double A_4,
				ref string A_5,
				ref string A_6
				)
			{
				sg_틙.agp R_2 = null;
				sg_틙.agp R_3 = null;
				int sc = gfr.빰();
				for (int i = 0; i < sc; ++i)
				{
					var R_7 = gfr[i];
					if (R_7 != null)
					{
						switch (R_7.빥())
						{
							case sg_턖.비:
								if (A_0 == SpreadsheetGear.Charts.ErrorBarDirection.X)
									R_3 = R_7;
								break;
							case sg_턖.븹:
								if (A_0 == SpreadsheetGear.Charts.ErrorBarDirection.X)
									R_2 = R_7;
								break;
							case sg_턖.빚:
								if (A_0 == SpreadsheetGear.Charts.ErrorBarDirection.Y)
									R_3 = R_7;
								break;
							case sg_턖.빏:
								if (A_0 == SpreadsheetGear.Charts.ErrorBarDirection.Y)
									R_2 = R_7;
								break;
						}
					}
				}
				bool R_8 = R_2 != null;
				bool R_9 = R_3 != null;
				if (R_8 || R_9)
				{
					var y = R_8 ? R_2 : R_3;
					if (R_8 && R_9)
						A_1 = SpreadsheetGear.Charts.ErrorBarInclude.Both;
					else if (R_8)
						A_1 = SpreadsheetGear.Charts.ErrorBarInclude.PlusValues;
					else
						A_1 = SpreadsheetGear.Charts.ErrorBarInclude.MinusValues;

					A_2 = y.빚();
					A_3 = y.빰();
					switch (A_2)
					{
					case SpreadsheetGear.Charts.ErrorBarType.FixedValue:
					case SpreadsheetGear.Charts.ErrorBarType.Percent:
					case SpreadsheetGear.Charts.ErrorBarType.StDev:
						A_4 = y.빏();
						break;
					case SpreadsheetGear.Charts.ErrorBarType.Custom:
						if (R_8)
							A_5 = R_2.뺆().뺽();
						if (R_9)
							A_6 = R_3.뺆().뺽();
						break;
					}
				}
			}

			internal bool 비()
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					if (gfr[i] != null)
						return true;
				}
				return false;
			}

			internal bool 븹(
				sg_퀤 A_0
				)
			{
				switch (A_0)
				{
					case sg_퀤.비:
						return 비();
					case sg_퀤.빏:
						return 븹(SpreadsheetGear.Charts.ErrorBarDirection.X);
					case sg_퀤.빚:
						return 븹(SpreadsheetGear.Charts.ErrorBarDirection.Y);
					default:
						return false;
				}
			}

			internal bool 븹(
				SpreadsheetGear.Charts.ErrorBarDirection A_0
				)
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_1 = gfr[i];
					if (R_1 != null)
					{
						switch (R_1.빥())
						{
							case sg_턖.비:
							case sg_턖.븹:
								if (A_0 == SpreadsheetGear.Charts.ErrorBarDirection.X)
									return true;
								break;
							case sg_턖.빚:
							case sg_턖.빏:
								if (A_0 == SpreadsheetGear.Charts.ErrorBarDirection.Y)
									return true;
								break;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Gets or creates the bar of kind `A_0`. A new bar adopts the holder `A_1`; for an
			/// existing slot `A_1` is ignored.
			/// </summary>
			internal sg_틙.agp 븹(
				sg_턖 A_0,
				sg_틙.agf A_1
				)
			{
				int R_0 = (int)A_0 - 1;
				this.븹(R_0 + 1);
				var R_1 = gfr[R_0];
				if (R_1 == null)
				{
					R_1 = new sg_틙.agp(this, A_1);
					R_1.븹(A_0);
					gfr[R_0] = R_1;
					this.빻();
				}
				return R_1;
			}

			/// <summary>
			/// Applies one direction. `None` removes both signs; otherwise requested signs are
			/// created or kept and the other sign is removed. `A_6` false, used while reading XML,
			/// leaves amount and custom sources untouched. Plus uses `A_4` and minus `A_5`. Returns
			/// the bars kept.
			/// </summary>
			internal 咖<sg_틙.agp> 븹(
				SpreadsheetGear.Charts.ErrorBarDirection A_0,
				SpreadsheetGear.Charts.ErrorBarInclude A_1,
				SpreadsheetGear.Charts.ErrorBarType A_2,
				double A_3,
				string A_4,
				string A_5,
				bool A_6
				)
			{
				var R_1 = new 咖<sg_틙.agp>();
				if (A_1 == SpreadsheetGear.Charts.ErrorBarInclude.None)
					this.비(A_0);
				else
				{
					switch (A_0)
					{
						case SpreadsheetGear.Charts.ErrorBarDirection.X:
							bool R_2 = true;
							bool R_3 = true;
							switch (A_1)
							{
								case SpreadsheetGear.Charts.ErrorBarInclude.MinusValues:
									R_3 = false;
									break;
								case SpreadsheetGear.Charts.ErrorBarInclude.PlusValues:
									R_2 = false;
									break;
							}
							if (R_2)
							{
								var R_4 = this.븹(sg_턖.비, A_2);
								if (A_6)
									R_4.븹(A_3, A_5);
								R_1.빚(R_4);
							}
							else
								this.븹(sg_턖.비);
							if (R_3)
							{
								var R_4 = this.븹(sg_턖.븹, A_2);
								if (A_6)
									R_4.븹(A_3, A_4);
								R_1.빚(R_4);
							}
							else
								this.븹(sg_턖.븹);
							break;
						case SpreadsheetGear.Charts.ErrorBarDirection.Y:
							bool withMinus = true;
							bool withPlus = true;
							switch (A_1)
							{
								case SpreadsheetGear.Charts.ErrorBarInclude.MinusValues:
									withPlus = false;
									break;
								case SpreadsheetGear.Charts.ErrorBarInclude.PlusValues:
									withMinus = false;
									break;
							}
							if (withMinus)
							{
								var R_4 = this.븹(sg_턖.빚, A_2);
								if (A_6)
									R_4.븹(A_3, A_5);
								R_1.빚(R_4);
							}
							else
								this.븹(sg_턖.빚);
							if (withPlus)
							{
								var R_4 = this.븹(sg_턖.빏, A_2);
								if (A_6)
									R_4.븹(A_3, A_4);
								R_1.빚(R_4);
							}
							else
								this.븹(sg_턖.빏);
							break;
					}
				}
				return R_1;
			}

			/// <summary>
			/// The reader may accept x direction when the group kind is `빏` or `빻`, or when the
			/// group's `뼫()` holds. With `뼫()` any errDir is stored as Y. Defaults are Y, Both and
			/// FixedValue. When no bars were created, the reader's `뻴()` is called.
			/// </summary>
			internal void 븹(
				sg_셆 A_0,
				sg_쿌 A_1,
				sg_탉 A_2
				)
			{
				var A_3 = new agr() { gfu = A_0, 뺆 = this };

				A_3.빚 = A_1.뼫();

				A_3.비 = false;
				if (A_2 == sg_탉.빏 || A_2 == sg_탉.빻)
					A_3.비 = true;
				else
					A_3.비 = A_3.빚;

				A_3.빻 = null;
				A_3.빏 = SpreadsheetGear.Charts.ErrorBarDirection.Y;
				A_3.빥 = SpreadsheetGear.Charts.ErrorBarInclude.Both;
				A_3.빰 = SpreadsheetGear.Charts.ErrorBarType.FixedValue;

				A_0.비(new SimpleCallback(A_3.븹));

				if (A_3.빻 == null)
					A_0.뻴();
			}

			/// <summary>
			/// Groups bars by direction and derives each include value. The last bar visited in
			/// each direction supplies type, cap, amount and format for that direction's element.
			/// </summary>
			internal void 븹(
				XmlPartWriter A_0,
				sg_쿌 A_1
				)
			{
				sg_틙.agp R_2 = null;
				sg_틙.agp R_3 = null;
				sg_틙.agp R_4 = null;
				sg_틙.agp R_5 = null;
				sg_틙.agp R_6 = null;
				sg_틙.agp R_7 = null;
				SpreadsheetGear.Charts.ErrorBarInclude R_8 = SpreadsheetGear.Charts.ErrorBarInclude.None;
				SpreadsheetGear.Charts.ErrorBarInclude R_9 = SpreadsheetGear.Charts.ErrorBarInclude.None;
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_11 = gfr[i];
					if (R_11 != null)
					{
						switch (R_11.빥())
						{
							case sg_턖.비:
								R_2 = R_4 = R_11;
								if (R_8 == SpreadsheetGear.Charts.ErrorBarInclude.None)
									R_8 = SpreadsheetGear.Charts.ErrorBarInclude.MinusValues;
								else
									R_8 = SpreadsheetGear.Charts.ErrorBarInclude.Both;
								break;
							case sg_턖.븹:
								R_2 = R_3 = R_11;
								if (R_8 == SpreadsheetGear.Charts.ErrorBarInclude.None)
									R_8 = SpreadsheetGear.Charts.ErrorBarInclude.PlusValues;
								else
									R_8 = SpreadsheetGear.Charts.ErrorBarInclude.Both;
								break;
							case sg_턖.빚:
								R_5 = R_7 = R_11;
								if (R_9 == SpreadsheetGear.Charts.ErrorBarInclude.None)
									R_9 = SpreadsheetGear.Charts.ErrorBarInclude.MinusValues;
								else
									R_9 = SpreadsheetGear.Charts.ErrorBarInclude.Both;
								break;
							case sg_턖.빏:
								R_5 = R_6 = R_11;
								if (R_9 == SpreadsheetGear.Charts.ErrorBarInclude.None)
									R_9 = SpreadsheetGear.Charts.ErrorBarInclude.PlusValues;
								else
									R_9 = SpreadsheetGear.Charts.ErrorBarInclude.Both;
								break;
						}
					}
				}
				this.븹(A_0, A_1, SpreadsheetGear.Charts.ErrorBarDirection.X, R_8, R_2, R_3, R_4);
				this.븹(A_0, A_1, SpreadsheetGear.Charts.ErrorBarDirection.Y, R_9, R_5, R_6, R_7);
			}

			private void 븹(
				XmlPartWriter A_0,
				sg_쿌 A_1,
				SpreadsheetGear.Charts.ErrorBarDirection A_2,
				SpreadsheetGear.Charts.ErrorBarInclude A_3,
				sg_틙.agp A_4,
				sg_틙.agp A_5,
				sg_틙.agp A_6
				)
			{
				// Written only for a direction with bars. Under a group whose `뼫()` holds, the
				// direction is written as x, mirroring the reader. Custom type writes plus and
				// minus sources only for the signs present; the three amount types write val.
				if (A_3 != SpreadsheetGear.Charts.ErrorBarInclude.None)
				{
					A_0.WriteStartElement("c", "errBars");
					if (A_1.뼫())
						A_2 = SpreadsheetGear.Charts.ErrorBarDirection.X;
					A_0.WriteValElement("c", "errDir", A_2 == SpreadsheetGear.Charts.ErrorBarDirection.Y ? "y" : "x");
					bool hasPlus = false;
					bool hasMinus = false;
					string s_1;
					switch (A_3)
					{
						case SpreadsheetGear.Charts.ErrorBarInclude.MinusValues:
							s_1 = "minus";
							hasMinus = true;
							break;
						case SpreadsheetGear.Charts.ErrorBarInclude.PlusValues:
							s_1 = "plus";
							hasPlus = true;
							break;
						default:
							s_1 = "both";
							hasPlus = hasMinus = true;
							break;
					}
					A_0.WriteValElement("c", "errBarType", s_1);
					bool writeValue = false;
					bool writePlus = false;
					bool writeMinus = false;
					string s_2;
					switch (A_4.빚())
					{
						case SpreadsheetGear.Charts.ErrorBarType.Percent:
							s_2 = "percentage";
							writeValue = true;
							break;
						case SpreadsheetGear.Charts.ErrorBarType.FixedValue:
							s_2 = "fixedVal";
							writeValue = true;
							break;
						case SpreadsheetGear.Charts.ErrorBarType.StDev:
							s_2 = "stdDev";
							writeValue = true;
							break;
						case SpreadsheetGear.Charts.ErrorBarType.StError:
							s_2 = "stdErr";
							break;
						default:
							s_2 = "cust";
							writePlus = hasPlus;
							writeMinus = hasMinus;
							break;
					}
					A_0.WriteValElement("c", "errValType", s_2);
					A_0.WriteExplicitBoolElement("c", "noEndCap", A_4.빰() == SpreadsheetGear.Charts.EndStyleCap.NoCap);
					if (writePlus)
						A_5.빻().븹(A_0, sg_킳.비, "plus");
					if (writeMinus)
						A_6.빻().븹(A_0, sg_킳.비, "minus");
					if (writeValue)
						A_0.WriteDoubleValElement("c", "val", A_4.빏());
					A_4.뺜().븹(A_0, false);
					A_0.WriteEndElement();
				}
			}

			/// <summary>
			/// Numbers bar holders consecutively from `A_1` and returns the next free number, so
			/// series-level writers can continue the sequence.
			/// </summary>
			internal int 븹(
				BiffRecordStream A_0,
				int A_1
				)
			{
				for (int i = 0, k = gfr.빰(); i < k; ++i)
				{
					var R_2 = gfr[i];
					if (R_2 != null)
					{
						R_2.gfl.븹(A_0, A_1);
						++A_1;
					}
				}
				return A_1;
			}

			private void 븹(int A_0)
			{
				if (gfr.빰() < A_0)
					gfr.비(A_0);

				while (gfr.빰() < A_0)
					gfr.빚((sg_틙.agp)null);
			}

			private sg_틙.agp 븹()
			{
				var R_1 = new sg_틙.agf(this.뺲());
				return new sg_틙.agp(this, R_1);
			}

			private void 븹(
				sg_왍 A_0,
				着 A_1
				)
			{
				this.뺲().븹(A_0, A_1);
			}

			/// <summary>
			/// Every call builds a holder using the series' idx, with slots reset. The holder is
			/// only used if the slot for `A_0` is empty; then the type is set on the returned bar.
			/// </summary>
			private sg_틙.agp 븹(
				sg_턖 A_0,
				SpreadsheetGear.Charts.ErrorBarType A_1
				)
			{
				var R_2 = new sg_틙.agf(this.뺲());
				R_2.븹(gfq.뻞().뺜(), true);

				R_2.븹(false);

				var result = this.븹(A_0, R_2);
				result.븹(A_1);
				return result;
			}

			internal agq(sg_틙 A_0)
			{
				this.gfq = A_0;
				this.gfr = new 咖<sg_틙.agp>();
			}

			private sg_틙 gfq;
			private 咖<sg_틙.agp> gfr;
			private long gfs;
			private long gft;

			/// <summary>
			/// Reading state for c:errBars: `비` allows x, `빚` forces y, then direction, include and
			/// type as read so far. `빻` holds the bars created once errValType is read.
			/// </summary>
			private sealed class agr
			{
				public sg_셆 gfu;
				public bool 					비;
				public SpreadsheetGear.Charts.ErrorBarDirection 빏;
				public bool 					빚;
				public SpreadsheetGear.Charts.ErrorBarInclude 빥;
				public SpreadsheetGear.Charts.ErrorBarType 빰;
				public 咖<sg_틙.agp> 		빻;
				public sg_틙.agp.agq			뺆;

				internal void 븹()
				{
					switch (gfu.LocalName())
					{
						case "errDir":
							string direction = ((XmlPartReader)gfu).ReadStringVal();
							switch (direction)
							{
								case "x":
									if (this.비)
										this.빏 = SpreadsheetGear.Charts.ErrorBarDirection.X;
									else
										gfu.뻴();
									break;
								case "y":
									this.빏 = SpreadsheetGear.Charts.ErrorBarDirection.Y;
									break;
								default:
									gfu.뻴();
									break;
							}
							if (this.빚)
								this.빏 = SpreadsheetGear.Charts.ErrorBarDirection.Y;
							break;

						case "errBarType":
							string include = ((XmlPartReader)gfu).ReadOptionalStringVal("both");
							switch (include)
							{
								case "both":
									this.빥 = SpreadsheetGear.Charts.ErrorBarInclude.Both;
									break;
								case "minus":
									this.빥 = SpreadsheetGear.Charts.ErrorBarInclude.MinusValues;
									break;
								case "plus":
									this.빥 = SpreadsheetGear.Charts.ErrorBarInclude.PlusValues;
									break;
								default:
									gfu.뻴();
									break;
							}
							break;

						case "errValType":
							string valueType = ((XmlPartReader)gfu).ReadOptionalStringVal("fixedVal");
							switch (valueType)
							{
								case "cust":
									this.빰 = SpreadsheetGear.Charts.ErrorBarType.Custom;
									break;
								case "fixedVal":
									this.빰 = SpreadsheetGear.Charts.ErrorBarType.FixedValue;
									break;
								case "percentage":
									this.빰 = SpreadsheetGear.Charts.ErrorBarType.Percent;
									break;
								case "stdDev":
									this.빰 = SpreadsheetGear.Charts.ErrorBarType.StDev;
									break;
								case "stdErr":
									this.빰 = SpreadsheetGear.Charts.ErrorBarType.StError;
									break;
								default:
									gfu.뻴();
									break;
							}
							// Bars are created only here, from the direction and include read so
							// far, with amount 0 and no sources. errDir and errBarType must come
							// before errValType to take effect, and the later children need the
							// bars.
							this.빻 = 뺆.븹(this.빏, this.빥, this.빰, 0d, (string)null, (string)null, false);
							break;

						case "noEndCap":
							if (this.빻 != null && gfu.뺽())
							{
								for (int i = 0, k = this.빻.빰(); i < k; ++i)
								{
									this.빻[i].븹(SpreadsheetGear.Charts.EndStyleCap.NoCap);
								}
							}
							break;

						// Reads the source into every custom plus bar; the element is skipped when
						// no bar took it.
						case "plus":
							if (this.빻 != null)
							{
								int plusCount = 0;
								for (int i = 0, k = this.빻.빰(); i < k; ++i)
								{
									var bar = this.빻[i];
									if (bar.빚() == SpreadsheetGear.Charts.ErrorBarType.Custom)
									{
										var kind = bar.빥();
										if (kind == sg_턖.븹 || kind == sg_턖.빏)
										{
											bar.뺆().븹(gfu, sg_킳.비);
											++plusCount;
										}
									}
								}
								if (plusCount == 0)
									((XmlPartReader)gfu).SkipElement();
							}
							break;

						case "minus":
							if (this.빻 != null)
							{
								int minusCount = 0;
								for (int i = 0, k = this.빻.빰(); i < k; ++i)
								{
									var bar = this.빻[i];
									if (bar.빚() == SpreadsheetGear.Charts.ErrorBarType.Custom)
									{
										var kind = bar.빥();
										if (kind == sg_턖.비 || kind == sg_턖.빚)
										{
											bar.뺆().븹(gfu, sg_킳.비);
											++minusCount;
										}
									}
								}
								if (minusCount == 0)
									((XmlPartReader)gfu).SkipElement();
							}
							break;

						// The amount goes to every fixed, percent or standard-deviation bar; when
						// none took it, the reader's `뻴()` is called.
						case "val":
							if (this.빻 != null)
							{
								var det = false;
								double amount = gfu.뺲();
								for (int i = 0, k = this.빻.빰(); i < k; ++i)
								{
									var bar = this.빻[i];
									switch (bar.빚())
									{
										case SpreadsheetGear.Charts.ErrorBarType.FixedValue:
										case SpreadsheetGear.Charts.ErrorBarType.Percent:
										case SpreadsheetGear.Charts.ErrorBarType.StDev:
											bar.븹(amount);
											det = true;
											break;
									}
								}
								if (!det)
									gfu.뻴();
							}
							break;

						// The first bar reads the shape properties and the others copy its format,
						// so all bars of the element share one look.
						case "spPr":
							if (this.빻 != null)
							{
								sg_쿁 format = null;
								for (int i = 0, k = this.빻.빰(); i < k; ++i)
								{
									var bar = this.빻[i];
									if (format == null)
									{
										format = bar.뺜();
										format.븹(gfu);
									}
									else
										bar.뺜().빚(format);
								}
							}
							break;
						case "extLst":
							((XmlPartReader)gfu).SkipElement();
							break;
						default:
							((XmlPartReader)gfu).SkipIgnorable();
							break;
					}
				}
			}
		}

		internal sg_쿁 뺜()
		{
			return 뺑().뻈();
		}

		internal sg_퉠 뺑()
		{
			return gfl.뺽();
		}

		/// <summary>
		/// X bars read from the holder's x-values slot and Y bars from its values slot.
		/// </summary>
		internal sg_트 뺆()
		{
			switch (gfm)
			{
				case sg_턖.비:
				case sg_턖.븹:
					return gfl.뻈();
				case sg_턖.빚:
				case sg_턖.빏:
					return gfl.뺜();
				default:
					return null;
			}
		}

		internal sg_트 빻()
		{
			var R_0 = 뺆();
			R_0.뼕();
			return R_0;
		}

		internal void 븹(sg_썀 A_0)
		{
			gfl.븹(A_0);
			gfl = null;
			gfk = null;
		}

		internal SpreadsheetGear.Charts.EndStyleCap 빰()
		{
			return gfo;
		}

		internal void 븹(SpreadsheetGear.Charts.EndStyleCap A_0)
		{
			gfo = A_0;
		}

		internal sg_턖 빥()
		{
			return gfm;
		}

		internal SpreadsheetGear.Charts.ErrorBarType 빚()
		{
			return gfn;
		}

		internal void 븹(SpreadsheetGear.Charts.ErrorBarType A_0)
		{
			gfn = A_0;
		}

		internal double 빏()
		{
			return gfp;
		}

		internal void 븹(double A_0)
		{
			gfp = A_0;
		}

		internal void 븹(壔.쌉 A_0)
		{
			gfl.븹(A_0);
		}

		internal void 비()
		{
			gfl.빰();
		}

		internal void 븹()
		{
			gfl.빥();
		}

		/// <summary>
		/// Reads type, end cap, one skipped byte, amount and value count. Only the Custom type
		/// sizes the value slot from that count.
		/// </summary>
		internal void 븹(BiffRecordStream A_0)
		{
			gfn = (SpreadsheetGear.Charts.ErrorBarType)((sg_썷)A_0).뺲();
			gfo = (SpreadsheetGear.Charts.EndStyleCap)((sg_썷)A_0).뺲();
			A_0.뺜(1);
			((sg_썷)A_0).븹(ref gfp);
			int R_0 = ((sg_썷)A_0).빰();
			if (gfn == SpreadsheetGear.Charts.ErrorBarType.Custom)
				뺆().븹(sg_텹.비, R_0);
		}

		/// <summary>
		/// Writes a linking record with the owning series' list position + 1. It then writes kind,
		/// type, cap, the constant 1, amount and the value count, which is 1 when the type is not
		/// Custom.
		/// </summary>
		void sg_틤.빚(BiffRecordStream A_0)
		{
			A_0.비(BiffRecordStream.qg.죬);
			((sg_썷)A_0).빚(gfk.뺆().뺽() + 1);
			A_0.빏();
			A_0.비(BiffRecordStream.qg.좪);
			A_0.뺆((int)(byte)gfm);
			A_0.뺆((int)(byte)gfn);
			A_0.뺆((int)(byte)gfo);
			A_0.뺆(1);
			((sg_썷)A_0).비(gfp);
			if (gfn == SpreadsheetGear.Charts.ErrorBarType.Custom)
				((sg_썷)A_0).빚(빻().뽗());
			else
				((sg_썷)A_0).빚(1);
			A_0.빏();
		}

		string sg_틤.빚(int A_0)
		{
			return null;
		}

		void sg_틤.빚(sg_톄 A_0, out sg_톚 A_1, out sg_텮 A_2)
		{
			A_1 = sg_톚.비;
			A_2 = sg_텮.빏;
		}

		bool sg_틤.빰()
		{
			return false;
		}

		/// <summary>
		/// Error-bar holders accept only x values and values in their slots.
		/// </summary>
		bool sg_틤.빚(sg_톄 A_0)
		{
			if (A_0 == sg_톄.빚)
				return false;
			return A_0 == sg_톄.빏 || A_0 == sg_톄.비;
		}

		潹 sg_틤.빚()
		{
			return 潹.비;
		}

		sg_쿌 sg_틤.빥()
		{
			return gfk.뺆().뼊();
		}

		private void 븹(sg_틙.agp A_0, 壔.쌔 A_1)
		{
			gfl.븹(A_0.gfl, A_1);
			gfo = A_0.gfo;
			gfm = A_0.gfm;
			gfn = A_0.gfn;
			gfp = A_0.gfp;
		}

		/// <summary>
		/// New bars start as fixed value, with cap, amount 0.
		/// </summary>
		private void 븹(sg_턖 A_0)
		{
			gfm = A_0;
			gfn = SpreadsheetGear.Charts.ErrorBarType.FixedValue;
			gfo = SpreadsheetGear.Charts.EndStyleCap.Cap;
			gfp = 0d;
		}

		/// <summary>
		/// Custom type stores the source text in the value slot; other types clear that slot.
		/// </summary>
		private void 븹(double A_0, string A_1)
		{
			gfp = A_0;
			if (gfn == SpreadsheetGear.Charts.ErrorBarType.Custom)
				뺆().비(A_1, false);
			else
				뺆().뺧();
		}

		internal agp(sg_틙.agp.agq A_0, sg_틙.agf A_1)
		{
			gfk = A_0;
			gfl = A_1;
			gfl.븹((sg_틤)this);
		}

		private sg_틙.agp.agq gfk;
		private sg_틙.agf gfl;
		private sg_턖 gfm;
		private SpreadsheetGear.Charts.ErrorBarType gfn;
		private SpreadsheetGear.Charts.EndStyleCap gfo;
		private double gfp;
	}

	/// <summary>
	/// One trendline: `gfx` and `gfy` store the type and order or period, `gga` and `ggb` forward
	/// and backward, `ggc` and `ggd` the intercept and whether it is automatic, `gge` and `ggf` the
	/// display flags, and `gfz` the index.
	/// </summary>
	internal class ags : ITrendline, IDataLabel, sg_틤
	{
		/// <summary>
		/// Trendlines of one series, kept in list order.
		/// </summary>
		internal class agt : ITrendlines
		{
			ITrendline ITrendlines.this[int A_0]
			{
				get
				{
					return ggh[A_0];
				}
			}

			public int Count
			{
				get {return ggh.빰();}
			}

			/// <summary>
			/// Runs the guards and then appends a trendline of the given type. Its holder uses idx
			/// = Count and its index is set to Count.
			/// </summary>
			ITrendline ITrendlines.Add(
				TrendlineType A_0
				)
			{
				뺆().뻓();
				뺑().뻈();
				鰄.븹(A_0);
				鰄.빚(this.Count);
				var result = this.븹((sg_틙.agf)null, A_0, true);
				this.븹((sg_왍)13, 着.비 | 着.빚 | 着.빥);
				return result;
			}

			internal sg_쿌 뺑()
			{
				return 빰().뼊();
			}

			internal 沥 뺆()
			{
				return ggg.뼕();
			}

			internal 咖<sg_틙.ags> 빻()
			{
				return ggh;
			}

			internal sg_틙 빰()
			{
				return ggg;
			}

			/// <summary>
			/// Releases and removes one trendline; the Index values of the remaining trendlines are
			/// not changed.
			/// </summary>
			internal void 븹(
				sg_틙.ags A_0
				)
			{
				A_0.븹(뺆().뼠());
				this.ggh.븹(A_0);
			}

			internal void 비(
				sg_썀 A_0
				)
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
				{
					var R_1 = ggh[i];
					R_1.븹(A_0);
				}
				ggh.빚();
			}

			internal void 븹(
				sg_썀 A_0
				)
			{
				비(A_0);
				ggh = null;
				ggg = null;
			}

			internal void 븹(
				壔.쌉 A_0
				)
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
					ggh[i].븹(A_0);
			}

			internal void 빥()
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
					ggh[i].빰();
			}

			internal void 빚()
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
					ggh[i].빥();
			}

			internal void 븹(
				sg_틙.ags.agt A_0,
				壔.쌔 A_1
				)
			{
				this.ggh.빚();
				var S = A_0.ggh;
				int sc = S.빰();
				ggh.비(sc);
				for (int i = 0; i < sc; ++i)
				{
					var s = S[i];
					var d = 븹();
					d.븹(s, A_1);
					ggh.빚(d);
				}
			}

			internal void 빏()
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
					ggh[i].gfw.븹((sg_퉠)null);
			}

			/// <summary>
			/// Builds a holder when none is given. `A_2` resets all type-dependent settings to
			/// defaults.
			/// </summary>
			internal sg_틙.ags 븹(
				sg_틙.agf A_0,
				TrendlineType A_1,
				bool A_2
				)
			{
				if (A_0 == null)
				{
					A_0 = new sg_틙.agf(뺆());
					A_0.븹(this.Count, true);
					A_0.븹(false);
				}

				var trnd = new sg_틙.ags(this, A_0);
				trnd.븹(this.Count, A_1, A_2);
				ggh.빚(trnd);
				return trnd;
			}

			/// <summary>
			/// Appends a default Linear trendline, which the XML reader then fills in.
			/// </summary>
			internal sg_틙.ags 비()
			{
				return 븹((sg_틙.agf)null, TrendlineType.Linear, true);
			}

			internal void 븹(
				XmlPartWriter A_0
				)
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
				{
					var trnd = ggh[i];
					trnd.븹(A_0);
				}
			}

			internal int 비(
				BiffRecordStream A_0,
				int A_1
				)
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
				{
					ggh[i].gfw.븹(A_0, A_1);
					++A_1;
				}
				return A_1;
			}

			internal int 븹(
				BiffRecordStream A_0,
				int A_1
				)
			{
				for (int i = 0, k = ggh.빰(); i < k; ++i)
				{
					ggh[i].뺆().븹(A_0, A_1);
					++A_1;
				}
				return A_1;
			}

			private sg_틙.ags 븹()
			{
				var series = new sg_틙.agf(뺆());
				return new sg_틙.ags(this, series);
			}

			private void 븹(
				sg_왍 A_0,
				着 A_1
				)
			{
				this.뺆().븹(A_0, A_1);
			}

			internal agt(sg_틙 A_0)
			{
				this.ggg = A_0;

				this.ggh = new 咖<sg_틙.ags>();
			}

			private sg_틙 ggg;
			private 咖<sg_틙.ags> ggh;
		}

		/// <summary>
		/// Reading state for one c:trendline. Because trendlineType resets intercept, display flags
		/// and forward/backward, any of those read before it would be overwritten.
		/// </summary>
		private sealed class agu
		{
			public sg_셆 ggi;
			public sg_틙.ags			비;

			internal void 븹()
			{
				switch (ggi.LocalName())
				{
					case "name":
						var R_1 = ((XmlPartReader)ggi).ReadText();
						this.비.뺽().비(R_1);
						break;
					case "spPr":
						this.비.뻴().븹(ggi);
						break;
					case "trendlineType":
						var R_2 = TrendlineType.Linear;
						string R_3 = ((XmlPartReader)ggi).ReadOptionalStringVal("linear");
						switch (R_3)
						{
							case "exp":
								R_2 = TrendlineType.Exponential;
								break;
							case "linear":
								R_2 = TrendlineType.Linear;
								break;
							case "log":
								R_2 = TrendlineType.Logarithmic;
								break;
							case "movingAvg":
								R_2 = TrendlineType.MovingAvg;
								break;
							case "poly":
								R_2 = TrendlineType.Polynomial;
								break;
							case "power":
								R_2 = TrendlineType.Power;
								break;
							default:
								ggi.뻴();
								break;
						}
						this.비.븹(R_2, true);
						break;
					case "order":
						// Order is read in 2..6 and period in 2..255, each with default 2; both
						// share `gfy`.
						this.비.gfy = (byte)ggi.븹(2, 6, 2);
						break;
					case "period":
						this.비.gfy = (byte)ggi.븹(2, 255, 2);
						break;
					case "forward":
						double R_4 = ggi.뺲();
						this.비.gga = System.Math.Max(0d, R_4);
						break;
					case "backward":
						double R_5 = ggi.뺲();
						this.비.ggb = System.Math.Max(0d, R_5);
						break;
					case "intercept":
						this.비.ggd = false;
						this.비.ggc = ggi.뺲();
						break;
					case "dispRSqr":
						this.비.븹(ggi.뺽());
						break;
					case "dispEq":
						this.비.비(ggi.뺽());
						break;
					case "trendlineLbl":
						this.비.뺆().빥().빏(ggi);
						break;
					case "extLst":
						((XmlPartReader)ggi).SkipElement();
						break;
					default:
						((XmlPartReader)ggi).SkipIgnorable();
						break;
				}
			}
		}

		internal sg_쿁 뻴()
		{
			return this.뻓().뻈();
		}

		internal sg_쿌 뻩()
		{
			return gfv.뺑();
		}

		internal 沥 뻞()
		{
			return gfv.뺆();
		}

		internal 鵮.빚.afe 빚(
			bool A_0
			)
		{
			var R_0 = 빻().븹(A_0);
			if (R_0 != null)
				return R_0.뺑().븹(this);
			return null;
		}

		[System.Runtime.CompilerServices.SpecialName] internal sg_퉠 뻓()
		{
			return gfw.뺽();
		}

		[System.Runtime.CompilerServices.SpecialName] internal sg_틙.agj 뻈()
		{
			return 뺆().뽌();
		}

		[System.Runtime.CompilerServices.SpecialName] internal sg_트 뺽()
		{
			return gfw.뺲();
		}

		[System.Runtime.CompilerServices.SpecialName] internal sg_트 뺲()
		{
			return gfw.뺧();
		}

		/// <summary>
		/// The label exists only when equation or R-squared is displayed and the point collection
		/// has a series label.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName] internal bool 뺧()
		{
			return (DisplayEquation || DisplayRSquared) && this.뻈() != null;
		}

		/// <summary>
		/// True creates a series label with built-in defaults. False clears both display flags and
		/// releases the label.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName] internal void 빏(
			bool A_0
			)
		{
			if (A_0)
				this.뺆().빥();
			else
			{
				gge = ggf = false;
				this.뺆().빚();
			}
		}

		[System.Runtime.CompilerServices.SpecialName] internal double 뺜()
		{
			return this.빻().븹(SpreadsheetGear.Charts.AxisType.Category).짓().쩌();
		}

		/// <summary>
		/// Largest allowed period: one less than the point count, capped at 255. Example: 10 points
		/// give 9, 300 points give 255.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName] internal int 뺑()
		{
			return System.Math.Min(255, this.gfv.빰().뺲().뽸() - 1);
		}

		[System.Runtime.CompilerServices.SpecialName] internal sg_틙.agf.agg.agh 뺆()
		{
			return this.gfw.빻();
		}

		[System.Runtime.CompilerServices.SpecialName] internal sg_틙 빻()
		{
			return gfv.빰();
		}

		internal void 븹(
			sg_썀 A_0
			)
		{
			this.gfw.븹(A_0);
			this.gfw = null;
			this.gfv = null;
		}

		internal void 븹(
			壔.쌉 A_0
			)
		{
			this.gfw.븹(A_0);
		}

		internal void 빰()
		{
			this.gfw.빰();
		}

		internal void 빥()
		{
			this.gfw.빥();
		}

		internal void 비(
			TrendlineType A_0,
			bool A_1
			)
		{
			this.븹();
			鰄.븹(A_0);

			this.븹(A_0, A_1);
			this.븹((sg_왍)17, 着.비 | 着.빚 | 着.빥);
		}

		internal void 븹(
			sg_셆 A_0
			)
		{
			var A_1 = new agu() { ggi = A_0, 비 = this };
			A_0.비(new SimpleCallback(A_1.븹));
		}

		/// <summary>
		/// Writes name (only when not automatic), spPr, type, order or period depending on type,
		/// forward and backward when non-zero, intercept when explicit, both display flags, then
		/// the label when shown. Linear is read back through `Type`, so it is written as "linear".
		/// </summary>
		internal void 븹(
			XmlPartWriter A_0
			)
		{
			A_0.WriteStartElement("c", "trendline");
			if (!NameIsAuto)
				A_0.WriteTextElement("c", "name", this.빚());
			this.뻴().븹(A_0, false);
			SpreadsheetGear.Charts.TrendlineType @enum = Type;
			string s_1;
			switch (@enum)
			{
				case TrendlineType.Linear:
					s_1 = "linear";
					break;
				case TrendlineType.Logarithmic:
					s_1 = "log";
					break;
				case TrendlineType.MovingAvg:
					s_1 = "movingAvg";
					break;
				case TrendlineType.Polynomial:
					s_1 = "poly";
					break;
				case TrendlineType.Power:
					s_1 = "power";
					break;
				default:
					s_1 = "exp";
					break;
			}
			A_0.WriteValElement("c", "trendlineType", s_1);
			if (@enum == TrendlineType.Polynomial)
				A_0.WriteNumberValElement("c", "order", (int)gfy);
			if (@enum == TrendlineType.MovingAvg)
				A_0.WriteNumberValElement("c", "period", (int)gfy);
			if (gga != 0)
				A_0.WriteDoubleValElement("c", "forward", gga);
			if (ggb != 0)
				A_0.WriteDoubleValElement("c", "backward", ggb);
			if (!InterceptIsAuto)
				A_0.WriteDoubleValElement("c", "intercept", ggc);
			A_0.WriteExplicitBoolElement("c", "dispRSqr", ggf);
			A_0.WriteExplicitBoolElement("c", "dispEq", gge);
			if (this.뺧())
				this.뻈().비(A_0);
			A_0.WriteEndElement();
		}

		/// <summary>
		/// Reads type, order, intercept, the equation flag, the R-squared flag, forward and
		/// backward. The intercept counts as explicit only when the stream's `뺜()` holds.
		/// </summary>
		internal void 븹(
			BiffRecordStream A_0
			)
		{
			gfx = (SpreadsheetGear.Charts.TrendlineType)((sg_썷)A_0).뺲();
			gfy = ((sg_썷)A_0).뺲();
			if (((sg_썷)A_0).뺜())
			{
				ggc = A_0.dcw;
				ggd = false;
			}
			else
			{
				ggc = 0;
				ggd = true;
			}
			gge = ((sg_썷)A_0).뺲() == 0x01;
			ggf = ((sg_썷)A_0).뺲() == 0x01;
			((sg_썷)A_0).븹(ref gga);
			((sg_썷)A_0).븹(ref ggb);
		}

		/// <summary>
		/// Writes a linking record with the series' list position + 1, then the trendline record in
		/// the reader's order. An automatic intercept writes two fixed 32-bit words in place of the
		/// value.
		/// </summary>
		void sg_틤.빚(
			BiffRecordStream A_0
			)
		{
			A_0.비(BiffRecordStream.qg.죬);
			((sg_썷)A_0).빚(this.빻().뺽() + 1);
			A_0.빏();
			A_0.비(BiffRecordStream.qg.좵);
			A_0.뺆((int)(byte)gfx);
			A_0.뺆((int)gfy);
			if (ggd)
			{
				((sg_썷)A_0).븹(0xFFFFFFFF);
				((sg_썷)A_0).븹(0xFFFF0000);
			}
			else
				((sg_썷)A_0).비(ggc);
			A_0.뺆(gge ? 0x01 : 0x00);
			A_0.뺆(ggf ? 0x01 : 0x00);
			((sg_썷)A_0).비(gga);
			((sg_썷)A_0).비(ggb);
			A_0.빏();
		}

		string sg_틤.빚(
			int A_0
			)
		{
			return Name;
		}

		void sg_틤.빚(
			sg_톄 A_0,
			out sg_톚 A_1,
			out sg_텮 A_2
			)
		{
			A_1 = sg_톚.비;
			A_2 = sg_텮.빥;
		}

		[System.Runtime.CompilerServices.SpecialName]
		bool sg_틤.빰()
		{
			return false;
		}

		bool sg_틤.빚(
			sg_톄 A_0
			)
		{
			if (A_0 == sg_톄.빚)
				return false;
			return A_0 == sg_톄.븹;
		}

		[System.Runtime.CompilerServices.SpecialName]
		潹 sg_틤.빚()
		{
			return 潹.빰;
		}

		[System.Runtime.CompilerServices.SpecialName]
		sg_쿌 sg_틤.빥()
		{
			return this.뻩();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void 비(
			bool A_0
			)
		{
			gge = A_0;
			this.빏();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void 븹(
			bool A_0
			)
		{
			ggf = A_0;
			this.빏();
		}

		[System.Runtime.CompilerServices.SpecialName]
		private string 빚()
		{
			return this.뺲().뺲();
		}

		/// <summary>
		/// Keeps the label in step with the display flags: it exists while either flag is set.
		/// </summary>
		private void 빏()
		{
			this.빏(gge || ggf);
		}

		private void 비()
		{
			this.뻞().뻞();
		}

		private void 븹()
		{
			뻞().뻓();
		}

		private void 븹(
			sg_왍 A_0,
			着 A_1
			)
		{
			this.뻞().븹(A_0, A_1);
		}

		private void 븹(
			sg_틙.ags A_0,
			壔.쌔 A_1
			)
		{
			this.gfw.븹(A_0.gfw, A_1);
			this.ggb = A_0.ggb;
			this.gge = A_0.gge;
			this.ggf = A_0.ggf;
			this.gga = A_0.gga;
			this.gfz = A_0.gfz;
			this.ggc = A_0.ggc;
			this.ggd = A_0.ggd;
			this.gfy = A_0.gfy;
			this.gfx = A_0.gfx;
		}

		private void 븹(
			int A_0,
			SpreadsheetGear.Charts.TrendlineType A_1,
			bool A_2
			)
		{
			gfz = A_0;
			if (A_2)
				this.븹(A_1, true);
		}

		/// <summary>
		/// Linear is stored as Polynomial with `gfy` 1 and reported back through `Type`. Every
		/// other type gets `gfy` 2. Example: setting Linear leaves Polynomial and 1, while `Order`
		/// reports 2.
		/// </summary>
		private void 븹(
			SpreadsheetGear.Charts.TrendlineType A_0,
			bool A_1
			)
		{
			if ((gfx = A_0) == SpreadsheetGear.Charts.TrendlineType.Linear)
			{
				gfx = SpreadsheetGear.Charts.TrendlineType.Polynomial;
				gfy = 1;
			}
			else
				gfy = 2;
			if (A_1)
			{
				ggc = 0;
				ggd = true;
				gge = false;
				ggf = false;
				gga = 0;
				ggb = 0;
			}
		}

		/// <summary>
		/// Reading assumes a label exists; `DataLabel` returns this object only while `뺧()` holds.
		/// </summary>
		bool SpreadsheetGear.Charts.IDataLabel.AutoText
		{
			get {return 뻈().뻓();}
			set
			{
				if (뻈().뻓() != value)
					뻈().븹(value);
			}
		}

		IFont SpreadsheetGear.Charts.IDataLabel.Font
		{
			get {return 뻈().뺑().뽌();}
		}

		SpreadsheetGear.Charts.IChartFormat SpreadsheetGear.Charts.IDataLabel.Format
		{
			get {return 뻈().뼊();}
		}

		string SpreadsheetGear.Charts.IDataLabel.NumberFormat
		{
			get {this.비(); return 뻞().븹(this.뻿(), false).ToString();}
			set
			{
				this.븹();
				뻈().뻴().븹(뻞().븹(value));
				this.븹((sg_왍)17, 着.븹);
			}
		}

		bool SpreadsheetGear.Charts.IDataLabel.NumberFormatLinked
		{
			get {this.비(); return !뻈().뻴().뿦();}
			set
			{
				this.븹();
				if (뻈().뻴().뿦() == value)
				{
					if (value)
						뻈().뻴().븹((NumberFormat)null);
					else
						뻈().뻴().븹(뻞().븹(this.뼊()));
					this.븹((sg_왍)17, 着.븹);
				}
			}
		}

		private NumberFormat 뼊()
		{
			return 뻞().뺜();
		}

		private NumberFormat 뻿()
		{
			NumberFormat R_0 = 뻈().뻴().뾎();
			if (R_0 == null)
				R_0 = 뼊();
			return R_0;
		}

		int SpreadsheetGear.Charts.IDataLabel.Orientation
		{
			get {return 뻈().뺜();}
			set
			{
				this.븹();
				뻈().븹(value, true);
				this.븹((sg_왍)17, 着.븹);
			}
		}

		/// <summary>
		/// Position and content flags are not supported for trendline labels. Each accessor calls
		/// `鰄.비()` first, and the getters' fixed values are reached only if that call returns.
		/// </summary>
		SpreadsheetGear.Charts.DataLabelPosition SpreadsheetGear.Charts.IDataLabel.Position
		{
			get
			{
				鰄.비();
				return SpreadsheetGear.Charts.DataLabelPosition.Automatic;
			}

			set
			{
				鰄.비();
			}
		}

		bool SpreadsheetGear.Charts.IDataLabel.ShowBubbleSize
		{
			get
			{
				鰄.비();
				return false;
			}

			set
			{
				鰄.비();
			}
		}

		bool SpreadsheetGear.Charts.IDataLabel.ShowCategoryName
		{
			get
			{
				鰄.비();
				return false;
			}

			set
			{
				鰄.비();
			}
		}

		bool SpreadsheetGear.Charts.IDataLabel.ShowLegendKey
		{
			get
			{
				鰄.비();
				return false;
			}

			set
			{
				鰄.비();
			}
		}

		bool SpreadsheetGear.Charts.IDataLabel.ShowPercentage
		{
			get
			{
				鰄.비();
				return false;
			}

			set
			{
				鰄.비();
			}
		}

		bool SpreadsheetGear.Charts.IDataLabel.ShowValue
		{
			get
			{
				鰄.비();
				return false;
			}

			set
			{
				鰄.비();
			}
		}

		/// <summary>
		/// Moving-average lines have no equation text, so an empty string is returned. Otherwise
		/// auto text comes from the chart results for this trendline, and "" when no results exist.
		/// </summary>
		string SpreadsheetGear.Charts.IDataLabel.Text
		{
			get
			{
				this.비();
				var rez = 뻈();
				if (!rez.뻓())
					return ((sg_튌)rez).븹(false);
				if (Type == SpreadsheetGear.Charts.TrendlineType.MovingAvg)
					return "";

				var results = this.빚(true);

				if (results != null)
				{
					SpreadsheetGear.Color color;
					return results.븹(rez.뺑(), out color);
				}

				return "";
			}

			set
			{
				this.븹();
				if (value != null && value.Length > 0)
					this.뻈().비(value);
				else
					this.빏(false);
			}
		}

		/// <summary>
		/// The allowed range is 0 up to the category-axis value from `뺜()`.
		/// </summary>
		public double								Backward
		{
			get
			{
				return ggb;
			}

			set
			{
				this.븹();
				鰄.븹(value, 0d, this.뺜(), "Backward");
				ggb = value;
				this.븹((sg_왍)17, 着.비 | 着.빚);
			}
		}

		public SpreadsheetGear.Charts.IDataLabel	DataLabel
		{
			get
			{
				if (this.뺧())
					return this;
				return null;
			}
		}

		public bool								DisplayEquation
		{
			get
			{
				return gge;
			}

			set
			{
				this.븹();
				this.비(value);
				this.븹((sg_왍)17, 着.븹);
			}
		}

		public bool								DisplayRSquared
		{
			get
			{
				return ggf;
			}

			set
			{
				this.븹();
				this.븹(value);
				this.븹((sg_왍)17, 着.빚);
			}
		}

		public SpreadsheetGear.Charts.IChartFormat	Format
		{
			get
			{
				return 뻴();
			}
		}

		public double								Forward
		{
			get
			{
				return gga;
			}

			set
			{
				this.븹();
				鰄.븹(value, 0d, "Forward");
				gga = value;
				this.븹((sg_왍)17, 着.비 | 着.빚);
			}
		}

		public int									Index
		{
			get
			{
				return gfz;
			}
		}

		/// <summary>
		/// Ignored for Logarithmic and Power without notifying; the getter reports 0 while
		/// automatic.
		/// </summary>
		public double								Intercept
		{
			get
			{
				if (ggd)
					return 0;
				return ggc;
			}

			set
			{
				this.븹();
				var R_0 = Type;
				if (R_0 != TrendlineType.Logarithmic && R_0 != TrendlineType.Power)
				{
					ggc = value;
					ggd = false;
					this.븹((sg_왍)17, 着.비 | 着.빚);
				}
			}
		}

		public bool								InterceptIsAuto
		{
			get
			{
				return ggd;
			}

			set
			{
				this.븹();
				var R_0 = Type;
				if (R_0 != TrendlineType.Logarithmic && R_0 != TrendlineType.Power)
				{
					if (ggd = value)
						ggc = 0;
					this.븹((sg_왍)17, 着.비 | 着.빚);
				}
			}
		}

		/// <summary>
		/// The automatic name combines the type with the owning series' name. Example: Polynomial
		/// on series "Sales" gives "Poly. (Sales)", and MovingAvg with period 3 gives "3 per. Mov.
		/// Avg. (Sales)".
		/// </summary>
		public string							Name
		{
			get
			{
				this.비();
				if (!NameIsAuto)
					return 빚();
				string r;
				switch (Type)
				{
					case SpreadsheetGear.Charts.TrendlineType.Exponential:
						r = "Expon.";
						break;
					case SpreadsheetGear.Charts.TrendlineType.Logarithmic:
						r = "Log.";
						break;
					case SpreadsheetGear.Charts.TrendlineType.MovingAvg:
						r = Period.ToString() + " per. Mov. Avg.";
						break;
					case SpreadsheetGear.Charts.TrendlineType.Polynomial:
						r = "Poly.";
						break;
					case SpreadsheetGear.Charts.TrendlineType.Power:
						r = "Power";
						break;
					default:
						r = "Linear";
						break;
				}
				r = r + " (" + gfv.빰().Name + ")";
				return r;
			}

			set
			{
				this.븹();
				뺽().비(value);
				this.븹((sg_왍)12, 着.비 | 着.빥);
			}
		}

		/// <summary>
		/// Automatic when the name slot's `뿛()` is false. The setter notifies even when the value
		/// did not change.
		/// </summary>
		public bool								NameIsAuto
		{
			get
			{
				return !뺽().뿛();
			}

			set
			{
				this.븹();
				if (NameIsAuto != value)
				{
					if (value)
						뺽().뺧();
					else
						뺽().비((string)null);
				}
				this.븹((sg_왍)12, 着.비 | 着.빥);
			}
		}

		/// <summary>
		/// Only Polynomial stores an order (2..6); MovingAvg calls `鰄.븹()`, and other types ignore
		/// the value.
		/// </summary>
		public int									Order
		{
			get
			{
				if (this.Type == SpreadsheetGear.Charts.TrendlineType.Polynomial)
					return gfy;
				return 2;
			}

			set
			{
				this.븹();
				switch (Type)
				{
					case SpreadsheetGear.Charts.TrendlineType.Polynomial:
						鰄.븹(value, 2, 6, "Order");
						gfy = (byte)value;
						this.븹((sg_왍)17, 着.비 | 着.빚);
						break;
					case SpreadsheetGear.Charts.TrendlineType.MovingAvg:
						鰄.븹();
						break;
				}
			}
		}

		/// <summary>
		/// Only MovingAvg stores a period, from 2 up to `뺑()`; every other type calls `鰄.븹()`.
		/// </summary>
		public int									Period
		{
			get
			{
				var yt = this.Type;
				if (yt == SpreadsheetGear.Charts.TrendlineType.MovingAvg)
					return gfy;
				return 2;
			}

			set
			{
				this.븹();
				var yt = this.Type;
				if (yt == TrendlineType.MovingAvg)
				{
					鰄.븹(value, 2, this.뺑(), "Period");
					gfy = (byte)value;
					this.븹((sg_왍)17, 着.비 | 着.빚);
				}
				else
					鰄.븹();
			}
		}

		/// <summary>
		/// Setting the type resets forward, backward, intercept and the display flags.
		/// </summary>
		public SpreadsheetGear.Charts.TrendlineType	Type
		{
			get
			{
				if (gfx == SpreadsheetGear.Charts.TrendlineType.Polynomial && gfy == 1)
					return SpreadsheetGear.Charts.TrendlineType.Linear;
				return gfx;
			}

			set
			{
				this.비(value, true);
			}
		}

		/// <summary>
		/// The shared object is fetched before removal because removal nulls the references needed
		/// to reach it.
		/// </summary>
		public void									Delete()
		{
			var A_0 = this.뻞();
			A_0.뻓();
			this.gfv.븹(this);
			A_0.븹((sg_왍)13, 着.비 | 着.빚 | 着.빥);
		}

		internal ags(sg_틙.ags.agt A_0, sg_틙.agf A_1)
		{
			this.gfv = A_0;
			this.gfw = A_1;
			this.gfw.븹((sg_틤)this);
		}

		private sg_틙.ags.agt				gfv;
		private sg_틙.agf					gfw;
		private SpreadsheetGear.Charts.TrendlineType gfx;
		private byte						gfy;
		private int							gfz;
		private double						gga;
		private double						ggb;
		private double						ggc;
		private bool						ggd;
		private bool						gge;
		private bool						ggf;
	}

	/// <summary>
	/// Reading state for one c:ser. `빚` holds the allowed elements, `뺆` whether xVal/yVal are used
	/// instead of cat/val, and `빏` the shape-property scale. `빥`, `빰` and `빻` are the reading
	/// context, the chart group and the group kind.
	/// </summary>
	private sealed class agv
	{
		public sg_셆 ggj;
		public sg_틙			비;
		public double			빏;
		public sg_탔 			빚;
		public sg_샹.bs.bt		빥;
		public sg_쿌					빰;
		public sg_탉 			빻;
		public bool				뺆;

		internal void 븹()
		{
			switch (ggj.LocalName())
			{
				// idx becomes the idx of the series-level point; order moves the series to that
				// list position.
				case "idx":
					int R_1 = ggj.뺧();
					비.뻓().븹(R_1, true);
					break;
				case "order":
					int R_2 = ggj.뺧();
					비.geb.븹(비, R_2);
					break;
				case "tx":
					비.뻓().뺲().븹(ggj, sg_킳.빏);
					break;
				case "spPr":
					비.뻞().뻈().븹(ggj, 빏);
					break;
				case "invertIfNegative":
					if ((빚 & sg_탔.뺆) != 0)
						비.뻞().뻈().빏(ggj);
					else
						ggj.뻴();
					break;
				case "pictureOptions":
					if ((빚 & sg_탔.뺜) != 0)
						비.뻞().뻈().비(ggj);
					else
						ggj.뻴();
					break;
				case "marker":
					if ((빚 & sg_탔.뺑) != 0)
						비.뻞().뺽().븹(ggj);
					else
						ggj.뻴();
					break;
				case "explosion":
					if ((빚 & sg_탔.빻) != 0)
						비.뻞().뺲().븹(ggj);
					else
						ggj.뻴();
					break;
				// Per-point elements go to a new detached entry, which places itself when its idx
				// is read.
				case "dPt":
					if ((빚 & sg_탔.빥) != 0)
						비.뺲().뺜().븹(ggj, 빚, 빏);
					else
						ggj.뻴();
					break;
				case "dLbls":
					if ((빚 & sg_탔.빚) != 0)
					{
						sg_샹.bs.bt.bu.bv labels = 빥.비();
						비.뺲().븹(ggj, labels, 빰);
					}
					else
						ggj.뻴();
					break;
				case "trendline":
					if ((빚 & sg_탔.뺽) != 0)
						비.ged.비().븹(ggj);
					else
						ggj.뻴();
					break;
				case "errBars":
					if ((빚 & sg_탔.빰) != 0)
						비.빚().븹(ggj, 빰, 빻);
					else
						ggj.뻴();
					break;
				case "cat":
					if (!뺆)
						비.뻓().뻈().븹(ggj, sg_킳.븹);
					else
						ggj.뻴();
					break;
				case "val":
					if (!뺆)
						비.뻓().뺜().븹(ggj, sg_킳.비);
					else
						ggj.뻴();
					break;
				case "xVal":
					if (뺆)
						비.뻓().뻈().븹(ggj, sg_킳.븹);
					else
						ggj.뻴();
					break;
				case "yVal":
					if (뺆)
						비.뻓().뺜().븹(ggj, sg_킳.비);
					else
						ggj.뻴();
					break;
				case "bubbleSize":
					if ((빚 & sg_탔.빏) != 0)
						비.뻓().뻓().븹(ggj, sg_킳.비);
					else
						ggj.뻴();
					break;
				case "bubble3D":
					if ((빚 & sg_탔.비) != 0)
						비.뻞().뺑().비(ggj);
					else
						ggj.뻴();
					break;
				case "shape":
					if ((빚 & sg_탔.뺧) != 0)
					{
						SpreadsheetGear.Charts.BarShape shape = 비.뻞().뻓().븹(ggj);
						빥.븹(shape);
					}
					else
						ggj.뻴();
					break;
				// A smooth element that is not allowed is left unread, without the `뻴()` call the
				// other branches make.
				case "smooth":
					if ((빚 & sg_탔.뺲) != 0)
						비.뻞().뺑().븹(ggj);
					break;
				case "extLst":
					((XmlPartReader)ggj).SkipElement();
					break;
				default:
					((XmlPartReader)ggj).SkipIgnorable();
					break;
			}
		}
	}

	/// <summary>
	/// Only allowed when `鰄.비` accepts the group type; the series then moves to the group with the
	/// same type on the requested axis group.
	/// </summary>
	public SpreadsheetGear.Charts.AxisGroup 				AxisGroup
	{
		get
		{
			return this.뼊().AxisGroup;
		}

		set
		{
			this.븹();
			鰄.븹(value);
			sg_쿌 d = this.뼊();
			if (鰄.비(d.쀝()))
			{
				if (this.AxisGroup != value)
				{
					this.뻿().븹(this, d.쀨(), (int)value, false);
					this.븹((sg_왍)13, 着.빰);
				}
			}
			else
				鰄.빚();
		}
	}

	/// <summary>
	/// Groups whose `뽌()` holds take the shape for the whole group; otherwise only this series and
	/// its point overrides change.
	/// </summary>
	public SpreadsheetGear.Charts.BarShape 					BarShape
	{
		get
		{
			return this.뻞().뻓().비();
		}

		set
		{
			this.븹();
			鰄.븹(value);
			if (this.뼊().뽌())
				this.뼊().븹(value);
			else
				this.븹(value);
			this.뼊().븹((sg_왍)15, 着.빏, sg_큐.비);
		}
	}

	/// <summary>
	/// Calls the group with the bubble-size slot kind before reading or writing that slot.
	/// </summary>
	public object 											BubbleSizes
	{
		get
		{
			this.비();
			this.뼊().븹(sg_톄.빚);
			return this.gec.뻓().뺽();
		}

		set
		{
			this.븹();
			this.뼊().븹(sg_톄.빚);
			this.gec.뻓().븹(value, true);
			this.븹((sg_왍)12, 着.비);
		}
	}

	public SpreadsheetGear.Charts.ChartType 				ChartType
	{
		get
		{
			return this.뼊().븹(this);
		}
		set
		{
			this.븹(value, true);
		}
	}

	public SpreadsheetGear.Charts.IDataLabels 				DataLabels
	{
		get
		{
			if (this.HasDataLabels)
				return this.뺲();
			return null;
		}
	}

	public SpreadsheetGear.Charts.IErrorBars 				ErrorBars
	{
		get
		{
			return this.gee;
		}
	}

	[System.Runtime.CompilerServices.SpecialName] internal bool 뼫()
	{
		var R_0 = this.gee;
		return R_0 != null;
	}

	/// <summary>
	/// The value is rounded and applied to the series point and to every point override. Example:
	/// 12.6 becomes 13.
	/// </summary>
	public double 											Explosion
	{
		get
		{
			return this.뻞().뺲().빏();
		}

		set
		{
			this.븹();
			鰄.븹(value, 0d, "Explosion");
			int R_1 = (int)System.Math.Round(value);
			this.뻞().뺲().븹(R_1);
			this.뺲().뺑(R_1);
			this.뼊().븹((sg_왍)15, 着.빏, sg_큐.비);
		}
	}

	public SpreadsheetGear.Charts.IChartFormat 				Format
	{
		get
		{
			return this.뺲().븹(sg_퀤.빥);
		}
	}

	public bool 											Has3DEffect
	{
		get
		{
			return this.뻞().뺑().빏();
		}
		set
		{
			this.븹();
			this.뻞().뺑().비(value);
			this.뺲().빥(value);
			this.뼊().븹((sg_왍)15, 着.빏, sg_큐.비);
		}
	}

	/// <summary>
	/// The getter needs group support and a visible series label. The setter discards per-point
	/// label overrides (see `agh.빚`).
	/// </summary>
	public bool 											HasDataLabels
	{
		get
		{
			this.비();
			return this.뼊().삋() && this.뺲().뼶();
		}
		set
		{
			this.뼊().삋();
			this.븹();
			this.뺲().빚(value);
			this.븹((sg_왍)15, 着.븹);
		}
	}

	/// <summary>
	/// Reports an error through `鰄.빚()` when the group supports neither direction. True adds
	/// fixed-value bars of 0.5 with both signs for each supported direction; false releases them
	/// all.
	/// </summary>
	public bool 											HasErrorBars
	{
		get
		{
			return this.뼫();
		}
		set
		{
			this.븹();
			sg_쿌 R_1 = this.뼊();
			bool R_2 = R_1.쀒().븹(SpreadsheetGear.Charts.ErrorBarDirection.X);
			bool R_3 = R_1.쀒().븹(SpreadsheetGear.Charts.ErrorBarDirection.Y);
			if (!R_2 && !R_3)
				鰄.빚();
			if (value)
			{
				SpreadsheetGear.Charts.ErrorBarType R_4 = SpreadsheetGear.Charts.ErrorBarType.FixedValue;
				double R_5 = 0.5d;
				if (R_2)
					this.ErrorBar(SpreadsheetGear.Charts.ErrorBarDirection.X, SpreadsheetGear.Charts.ErrorBarInclude.Both, R_4, R_5);
				if (R_3)
					this.ErrorBar(SpreadsheetGear.Charts.ErrorBarDirection.Y, SpreadsheetGear.Charts.ErrorBarInclude.Both, R_4, R_5);
			}
			else
			{
				this.빏();
				this.븹((sg_왍)16, 着.비 | 着.빚);
			}
		}
	}

	public bool 											HasLeaderLines
	{
		get
		{
			return this.뼊().샂();
		}
		set
		{
			this.뼊().뺑(value);
		}
	}

	/// <summary>
	/// Applies to the series point and every point override; the marker properties below follow the
	/// same pattern.
	/// </summary>
	public bool 											InvertIfNegative
	{
		get
		{
			return this.뻞().뻈().뻿();
		}
		set
		{
			this.븹();
			this.뻞().뻈().빚(value);
			this.뺲().빏(value);
			this.븹((sg_왍)15, 着.븹);
		}
	}

	public SpreadsheetGear.Charts.ILeaderLines 				LeaderLines
	{
		get
		{
			return this.뼊().삷();
		}
	}

	public SpreadsheetGear.Color 							MarkerBackgroundColor
	{
		get
		{
			return this.뻞().뺽().뼫();
		}
		set
		{
			this.븹();
			this.뻞().뺽().비(value);
			this.뺲().비(value);
			this.븹((sg_왍)8, 着.븹);
		}
	}

	public SpreadsheetGear.Color 							MarkerForegroundColor
	{
		get
		{
			return this.뻞().뺽().뼠();
		}
		set
		{
			this.븹();
			this.뻞().뺽().븹(value);
			this.뺲().븹(value);
			this.븹((sg_왍)8, 着.븹);
		}
	}

	public double 											MarkerSize
	{
		get
		{
			return this.뻞().뺽().뻴();
		}

		set
		{
			this.븹();
			鰄.븹(value, 2d, 72d, "MarkerSize");
			int R_1 = (int)System.Math.Round(value);
			this.뻞().뺽().븹(R_1);
			this.뺲().뺆(R_1);
			this.븹((sg_왍)15, 着.븹);
		}
	}

	public SpreadsheetGear.Charts.MarkerStyle 				MarkerStyle
	{
		get
		{
			return this.뻞().뺽().뻞();
		}

		set
		{
			this.븹();
			鰄.븹(value);
			this.뻞().뺽().비(value);
			this.뺲().븹(value);
			this.뼊().븹((sg_왍)15, 着.빏, sg_큐.비);
		}
	}

	/// <summary>
	/// Uses the name slot's text when it has some (`뿛()` or `뿐()`); otherwise "Series" + (idx + 1).
	/// Example: idx 0 gives "Series1".
	/// </summary>
	public string 											Name
	{
		get
		{
			this.비();
			this.뼊().븹(sg_톄.븹);
			var R_1 = this.gec.뺧();
			if (R_1.뿛() || R_1.뿐())
				return R_1.뺲();
			return "Series" + (this.뻞().뺜() + 1).ToString();
		}
		set
		{
			this.븹();
			this.뼊().븹(sg_톄.븹);
			this.gec.뺲().븹(value, true);
			this.븹((sg_왍)12, 着.비 | 着.빥);
		}
	}

	/// <summary>
	/// Null when the group's `삀()` is false.
	/// </summary>
	public SpreadsheetGear.Charts.IPoints 					Points
	{
		get
		{
			if (!this.뼊().삀())
				return null;
			return this.뺲();
		}
	}

	public bool 											Smooth
	{
		get
		{
			return this.뻞().뺑().비();
		}
		set
		{
			this.븹();
			this.뻞().뺑().븹(value);
			this.뺲().비(value);
			this.뼊().븹((sg_왍)15, 着.비 | 着.빏 | 着.빚, sg_큐.비);
		}
	}

	public SpreadsheetGear.Charts.ITrendlines 				Trendlines
	{
		get
		{
			return this.ged;
		}
	}

	public object 											Values
	{
		get
		{
			this.비();
			this.뼊().븹(sg_톄.비);
			return this.gec.뺜().뺽();
		}

		set
		{
			this.뼕().빚(false);
			this.뼊().븹(sg_톄.비);
			this.gec.뺜().븹(value, false);
			this.븹((sg_왍)12, 着.비);
		}
	}

	public object 											XValues
	{
		get
		{
			this.비();
			this.뼊().븹(sg_톄.빏);
			return this.gec.뻈().뺽();
		}
		set
		{
			this.뼕().빚(false);
			this.뼊().븹(sg_톄.빏);
			this.gec.뻈().븹(value, true);
			this.븹((sg_왍)12, 着.비);
		}
	}

	public void 											Delete()
	{
		var A_0 = this.뼕();
		A_0.뻓();
		this.geb.븹(this);
		A_0.븹((sg_왍)13, 着.비 | 着.빥);
	}

	/// <summary>
	/// Validates, then applies. When no bar remains afterwards, `gee` is cleared and null is
	/// returned.
	/// </summary>
	public SpreadsheetGear.Charts.IErrorBars 				ErrorBar(
		SpreadsheetGear.Charts.ErrorBarDirection direction,
		SpreadsheetGear.Charts.ErrorBarInclude include,
		SpreadsheetGear.Charts.ErrorBarType type,
		double amount
		)
	{
		this.븹();
		this.뼊().븹(direction);
		鰄.븹(direction, include, type, false);
		sg_틙.agp.agq R_4 = this.빚();
		R_4.븹(direction, include, type, amount, (string)null, (string)null, true);
		if (!R_4.비())
			gee = null;
		this.븹((sg_왍)16, 着.비 | 着.빚);
		return gee;
	}

	public SpreadsheetGear.Charts.IErrorBars 				ErrorBar(
		SpreadsheetGear.Charts.ErrorBarDirection direction,
		SpreadsheetGear.Charts.ErrorBarInclude include,
		SpreadsheetGear.Charts.ErrorBarType type,
		string plusValues,
		string minusValues
		)
	{
		this.븹();
		this.뼊().븹(direction);
		鰄.븹(direction, include, type, true);
		sg_틙.agp.agq R_4 = this.빚();
		R_4.븹(direction, include, type, 0d, plusValues, minusValues, true);
		if (!R_4.비())
			gee = null;
		this.븹((sg_왍)16, 着.비 | 着.빚);
		return gee;
	}

	[System.Runtime.CompilerServices.SpecialName] internal int 뼠()
	{
		var R_0 = this.뼊();
		return R_0.쁪();
	}

	[System.Runtime.CompilerServices.SpecialName] internal 沥 뼕()
	{
		return this.gec.뻞();
	}

	/// <summary>
	/// Resolves the group from `geg` once and caches it; every path that changes `geg` clears the
	/// cache.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName] internal sg_쿌 뼊()
	{
		sg_쿌 R_0 = this.gef;
		if (R_0 == null)
		{
			sg_쿌.aei R_1 = this.뻿();
			R_0 = R_1.뺜()[this.geg];
			this.gef = R_0;
		}
		return R_0;
	}

	[System.Runtime.CompilerServices.SpecialName] internal sg_쿌.aei 뻿()
	{
		return this.뼕().쁉();
	}

	[System.Runtime.CompilerServices.SpecialName] internal int 뻴()
	{
		return this.geg;
	}

	[System.Runtime.CompilerServices.SpecialName] internal void 비(
		int A_0
		)
	{
		this.geg = A_0;
		this.gef = null;
	}

	[System.Runtime.CompilerServices.SpecialName] internal RENNOTIA.Charts.ChartTypeInternal 뻩()
	{
		return this.뼊().쀝();
	}

	internal 鵮.aex 비(
		bool A_0
		)
	{
		return this.뼊().뺆(A_0);
	}

	internal 鵮.빚 븹(
		bool A_0
		)
	{
		return this.비(A_0).빥().븹(this);
	}

	[System.Runtime.CompilerServices.SpecialName] internal sg_퉠 뻞()
	{
		return this.gec.뺽();
	}

	[System.Runtime.CompilerServices.SpecialName] internal sg_틙.agf 뻓()
	{
		return this.gec;
	}

	[System.Runtime.CompilerServices.SpecialName] internal sg_틙.agp.agq 뻈()
	{
		return this.gee;
	}

	/// <summary>
	/// Position in the owning list, found by searching it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName] internal int 뺽()
	{
		return this.geb.뺜().비(this);
	}

	[System.Runtime.CompilerServices.SpecialName] internal sg_틙.agf.agg.agh 뺲()
	{
		return this.gec.빻();
	}

	[System.Runtime.CompilerServices.SpecialName] internal sg_틙.ags.agt 뺧()
	{
		return this.ged;
	}

	/// <summary>
	/// Tear-down: releases error bars, trendlines and the holder, then drops all references.
	/// </summary>
	internal void 븹(
		sg_썀 A_0
		)
	{
		this.빏();
		this.ged.븹(A_0);
		this.gec.븹(A_0);
		this.gec = null;
		this.geb = null;
		this.ged = null;
		this.gef = null;
	}

	internal void 븹(
		壔.쌉 A_0
		)
	{
		this.gec.븹(A_0);
		if (this.gee != null)
			this.gee.븹(A_0);
		this.ged.븹(A_0);
	}

	internal void 뺜()
	{
		this.gec.빰();
		if (this.gee != null)
			this.gee.빰();
		this.ged.빥();
	}

	internal void 뺑()
	{
		this.gec.빥();
		if (this.gee != null)
			this.gee.빥();
		this.ged.빚();
	}

	internal void 븹(
		FontRecord A_0
		)
	{
		this.gec.븹(A_0);
	}

	internal void 뺆()
	{
		this.gec.빚();
	}

	internal void 빻()
	{
		this.gec.빏();
	}

	internal void 븹(
		sg_퉠 A_0
		)
	{
		this.gec.븹(A_0);
		this.ged.빏();
		if (this.gee != null)
			this.gee.빚();
	}

	internal void 빰()
	{
		this.gec.비();
		if (this.gee != null)
			this.gee.빏();
	}

	internal void 빥()
	{
		this.뻞().뺆();
		this.뺲().뺧();
	}

	internal sg_쾫 븹(
		SpreadsheetGear.Charts.AxisType A_0
		)
	{
		return this.뼊().븹(A_0);
	}

	/// <summary>
	/// Copies the group index (clearing the cached group), the holder, the trendlines and the error
	/// bars; error bars are released when the source has none.
	/// </summary>
	internal void 븹(
		sg_틙 A_0,
		壔.쌔 A_1
		)
	{
		this.gef = null;
		this.geg = A_0.geg;
		this.gec.븹(A_0.gec, A_1);
		this.ged.븹(A_0.ged, A_1);
		if (A_0.gee != null)
			this.빚().븹(A_0.gee, A_1);
		else
			this.빏();
	}

	/// <summary>
	/// Sets the group index and clears both the cached group and the error bars.
	/// </summary>
	internal void 븹(
		int A_0
		)
	{
		this.geg = A_0;
		this.gef = null;
		this.gee = null;
	}

	/// <summary>
	/// Adapts to a new chart type. The bubble slot is cleared when the group's `뾺()` fails.
	/// Error-bar directions the group no longer supports are removed, and `gee` is dropped when
	/// empty. All trendlines are removed when the group's `빏()` fails.
	/// </summary>
	internal void 븹(
		SpreadsheetGear.Charts.ChartType A_0,
		int A_1
		)
	{
		var R_0 = this.뼊();
		this.gec.븹(A_0);
		if (!R_0.뾺())
			this.gec.뻓().뺧();
		this.뻞().븹(A_0, A_1);
		this.뺲().븹(A_0, A_1);
		var R_1 = R_0.쀒();
		if (this.gee != null)
		{
			if (!R_1.븹(SpreadsheetGear.Charts.ErrorBarDirection.X))
				this.gee.비(SpreadsheetGear.Charts.ErrorBarDirection.X);
			if (!R_1.븹(SpreadsheetGear.Charts.ErrorBarDirection.Y))
				this.gee.비(SpreadsheetGear.Charts.ErrorBarDirection.Y);
			if (!this.gee.비())
				this.gee = null;
		}
		if (!R_1.빏())
			this.ged.비(this.뼕().뼠());
	}

	/// <summary>
	/// Defaults: None, FixedValue, Cap, amount 1 and no sources; existing bars overwrite them.
	/// </summary>
	internal void 븹(
		SpreadsheetGear.Charts.ErrorBarDirection A_0,
		out SpreadsheetGear.Charts.ErrorBarInclude A_1,
		out SpreadsheetGear.Charts.ErrorBarType A_2,
		out SpreadsheetGear.Charts.EndStyleCap A_3,
		out double A_4,
		out string A_5,
		out string A_6
		)
	{
		this.비();
		A_1 = SpreadsheetGear.Charts.ErrorBarInclude.None;
		A_2 = SpreadsheetGear.Charts.ErrorBarType.FixedValue;
		A_3 = SpreadsheetGear.Charts.EndStyleCap.Cap;
		A_4 = 1;
		A_5 = A_6 = null;

		if (this.HasErrorBars)
			gee.븹(A_0, ref A_1, ref A_2, ref A_3, ref A_4, ref A_5, ref A_6);
	}

	internal sg_틙.agp.agq 빚()
	{
		if (this.gee == null)
			this.gee = new sg_틙.agp.agq(this);
		return this.gee;
	}

	internal sg_틙.agp 븹(
		sg_턖 A_0,
		sg_틙.agf A_1
		)
	{
		return this.빚().븹(A_0, A_1);
	}

	private void 빏()
	{
		if (this.gee != null)
		{
			this.gee.븹(this.뼕().뼠());
			this.gee = null;
		}
	}

	internal void 븹(
		sg_셆 A_0,
		sg_샹.bs.bt A_1,
		sg_쿌 A_2,
		sg_탉 A_3
		)
	{
		var A_4 = new agv() { ggj = A_0, 비 = this, 빥 = A_1, 빰 = A_2, 빻 = A_3 };

		// Allowed elements and the shape-property scale are computed from the group before any
		// child is read.
		A_4.빚 = this.비(A_4.빰, A_4.빻);
		A_4.뺆 = (A_4.빚 & sg_탔.뻈) != 0;
		A_4.빏 = this.븹(A_4.빰, A_4.빻);

		A_4.ggj.비(new SimpleCallback(A_4.븹));
	}

	/// <summary>
	/// Writes c:ser in a fixed order. The idx comes from the series point and order from the list
	/// position, then tx and spPr. Optional children follow as the flags allow: invertIfNegative,
	/// pictureOptions, marker, explosion, dPt, dLbls, trendline, errBars. Then cat/val or
	/// xVal/yVal, bubbleSize, bubble3D, shape (only when it differs from the group's) and smooth.
	/// </summary>
	internal void 븹(
		XmlPartWriter A_0,
		sg_쿌 A_1,
		sg_탉 A_2
		)
	{
		sg_퉠 point = this.뻞();
		sg_퉠 groupPoint = A_1.뿼();
		sg_쿁 format = point.뻈();
		sg_탔 D_1 = this.비(A_1, A_2);
		double D_2 = this.븹(A_1, A_2);
		bool D_3 = D_2 == 3d / 4;

		this.뻓().비();

		A_0.WriteStartElement("c", "ser");

		A_0.빏("c", "idx", point.뺜());
		A_0.WriteCountValElement("c", "order", this.뺽());

		this.뻓().뺲().븹(A_0, sg_킳.빏, "tx");

		format.븹(A_0, D_3, true, D_2, false);

		if ((D_1 & sg_탔.뺆) != 0)
			format.비(A_0);

		if ((D_1 & sg_탔.뺜) != 0)
			format.븹(A_0);

		if ((D_1 & sg_탔.뺑) != 0)
			point.뺽().븹(A_0, false);

		if ((D_1 & sg_탔.빻) != 0)
			point.뺲().븹(A_0, false);

		if ((D_1 & sg_탔.빥) != 0)
			this.뺲().븹(A_0, D_1, D_3, D_2, false);

		if ((D_1 & sg_탔.빚) != 0)
			this.뺲().븹(A_0, false);

		if ((D_1 & sg_탔.뺽) != 0)
			this.ged.븹(A_0);

		if ((D_1 & sg_탔.빰) != 0 && this.gee != null)
			this.gee.븹(A_0, A_1);

		if ((D_1 & sg_탔.뻈) != 0)
		{
			this.뻓().뻈().븹(A_0, sg_킳.븹, "xVal");
			this.뻓().뺜().븹(A_0, sg_킳.비, "yVal");
		}
		else
		{
			this.뻓().뻈().븹(A_0, sg_킳.븹, "cat");
			this.뻓().뺜().븹(A_0, sg_킳.비, "val");
		}

		if ((D_1 & sg_탔.빏) != 0)
		{
			this.뻓().뻓().븹(A_0, sg_킳.비, "bubbleSize");
		}

		if ((D_1 & sg_탔.비) != 0)
			point.뺑().비(A_0);

		if ((D_1 & sg_탔.뺧) != 0 && groupPoint.뻓().비() != point.뻓().비())
			point.뻓().븹(A_0);

		if ((D_1 & sg_탔.뺲) != 0)
			this.뻞().뺑().븹(A_0);

		A_0.WriteEndElement();
	}

	/// <summary>
	/// Chooses allowed elements by group kind; bubble3D is always allowed. When the shared object's
	/// `뿐()` holds, error bars and trendlines are dropped, and trendlines are also dropped when the
	/// group's `뽌()` holds. Example: kind `빏` allows bubbleSize, dLbls, dPt, errBars,
	/// invertIfNegative, trendline and xVal/yVal.
	/// </summary>
	internal sg_탔 비(
		sg_쿌 A_0,
		sg_탉 A_1
		)
	{
		sg_탔 type = sg_탔.븹;
		type |= sg_탔.비;
		bool R_1 = this.뼕().뿐();
		bool R_2 = A_0.뽌();
		switch (A_1)
		{
			case sg_탉.븹:
				type |= sg_탔.빚 | sg_탔.빥 | sg_탔.뺜;
				if (!R_1)
				{
					type |= sg_탔.빰;
					if (!R_2)
						type |= sg_탔.뺽;
				}
				break;
			case sg_탉.비:
				type |= sg_탔.빚 | sg_탔.빥 | sg_탔.뺆 | sg_탔.뺜;
				if (R_1)
					type |= sg_탔.뺧;
				else
				{
					type |= sg_탔.빰;
					if (!R_2)
						type |= sg_탔.뺽;
				}
				break;
			case sg_탉.빏:
				type |= sg_탔.빏 | sg_탔.빚 | sg_탔.빥 | sg_탔.빰 | sg_탔.뺆 | sg_탔.뺽 | sg_탔.뻈;
				break;
			case sg_탉.빚:
				type |= sg_탔.빚 | sg_탔.빥 | sg_탔.뺑 | sg_탔.뺲;
				if (!R_1)
				{
					type |= sg_탔.빰;
					if (!R_2)
						type |= sg_탔.뺽;
				}
				break;
			case sg_탉.빥:
				type |= sg_탔.빚 | sg_탔.빥 | sg_탔.빻;
				break;
			case sg_탉.빰:
				type |= sg_탔.빚 | sg_탔.빥;
				if (!A_0.뾎())
					type |= sg_탔.뺑 | sg_탔.뺲;
				break;
			case sg_탉.빻:
				type |= sg_탔.빚 | sg_탔.빥 | sg_탔.빰 | sg_탔.뺑 | sg_탔.뺲 | sg_탔.뺽 | sg_탔.뻈;
				break;
			case sg_탉.뺆:
				break;
		}
		return type;
	}

	/// <summary>
	/// Scale used when reading and writing spPr: 0.75 by default and 2.25 for kinds `빚` and `빰`
	/// when their conditions hold, and for kind `빻`.
	/// </summary>
	private float 븹(
		sg_쿌 A_0,
		sg_탉 A_1
		)
	{
		float result = 0.75f;
		switch (A_1)
		{
		case sg_탉.빚:
			if (!this.뼕().뿐())
				result = 9.0f / 4;
			break;
		case sg_탉.빰:
			if (!A_0.뾎())
				result = 9.0f / 4;
			break;
		case sg_탉.빻:
			result = 9.0f / 4;
			break;
		}
		return result;
	}

	/// <summary>
	/// When the shared object's `뾃()` and `뽸()` both hold, the whole chart's type is set. Otherwise
	/// the series moves to a group of the converted type if `鰄.븹` accepts it. Failing that, `A_1`
	/// (passed as true by the public setter) sets the whole chart's type, and without it an error
	/// is reported through `鰄.빚()`.
	/// </summary>
	internal void 븹(
		SpreadsheetGear.Charts.ChartType A_0,
		bool A_1
		)
	{
		this.븹();
		鰄.븹(A_0, true);

		if (this.뼕().뾃() && this.뼕().뽸())
		{
			this.뼕().ChartType = A_0;
			return;
		}

		if (鰄.븹(鰄.븹(A_0)))
		{
			this.뻿().븹(this, A_0, this.뼠(), true);
			this.븹((sg_왍)13, 着.빰);
		}
		else if (A_1)
			this.뼕().ChartType = A_0;
		else
			鰄.빚();
	}

	/// <summary>
	/// Assigns the four slots from ranges: name, x values, values and bubble sizes.
	/// </summary>
	internal void 븹(
		SpreadsheetGear.IRange A_0,
		SpreadsheetGear.IRange A_1,
		SpreadsheetGear.IRange A_2,
		SpreadsheetGear.IRange A_3
		)
	{
		this.gec.뺲().븹((object)A_0, true);
		this.gec.뻈().븹((object)A_1, true);
		this.gec.뺜().븹((object)A_2, true);
		this.gec.뻓().븹((object)A_3, true);
	}

	internal void 븹(
		SpreadsheetGear.Charts.BarShape A_0
		)
	{
		this.뻞().뻓().븹(A_0);
		this.뺲().븹(A_0);
	}

	private void 비()
	{
		this.뼕().뻞();
	}

	private void 븹()
	{
		this.뼕().뻓();
	}

	private void 븹(
		sg_왍 A_0,
		着 A_1
		)
	{
		this.뼕().븹(A_0, A_1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	潹 sg_틤.빚()
	{
		return 뼊().삡();
	}

	[System.Runtime.CompilerServices.SpecialName]
	sg_쿌 sg_틤.빥()
	{
		return 뼊();
	}

	string sg_틤.빚(
		int A_0
		)
	{
		return this.Name;
	}

	void sg_틤.빚(
		sg_톄 A_0,
		out sg_톚 A_1,
		out sg_텮 A_2
		)
	{
		this.뼊().븹(A_0, out A_1, out A_2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	bool sg_틤.빰()
	{
		// Only a series owner returns true here; per-point behaviour in the point collection
		// checks this to leave error-bar and trendline holders alone.
		return true;
	}

	bool sg_틤.빚(
		sg_톄 A_0
		)
	{
		// The bubble slot is usable only when the group's `뾺()` holds; every other slot always is.
		return A_0 != sg_톄.빚 || this.뼊().뾺();
	}

	void sg_틤.빚(
		BiffRecordStream A_0
		)
	{
		// The owner record carries the group index `geg`.
		A_0.비(BiffRecordStream.qg.죷);
		((sg_썷)A_0).빚(geg);
		A_0.빏();
	}

	/// <summary>
	/// Registers as the holder's owner and creates an empty trendline collection; error bars stay
	/// null until first needed.
	/// </summary>
	internal sg_틙(
		sg_틙.age A_0,
		sg_틙.agf A_1
		)
	{
		this.geb = A_0;
		this.gec = A_1;
		this.gec.븹((sg_틤)this);
		this.ged = new sg_틙.ags.agt(this);
	}

	private sg_틙.age geb;
	private sg_틙.agf gec;
	private sg_틙.ags.agt ged;
	private sg_틙.agp.agq gee;
	private sg_쿌 gef;
	private int geg;
}
