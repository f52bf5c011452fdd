/*
 * Runs a staged evaluation over a tree of sg_宀 nodes and their sg_奧 items. Items are gathered
 * level by level into dvn, then worked through first sequentially or through the delegates dvj and
 * dvk, next in repeated passes that register (item, pass) pairs in dvp, and finally in a finishing
 * step. Per-owner zd state comes from dvb or from a lock-protected free list headed by dvd; that
 * list lives in dvc outside a run and is swapped into dvd while one is active. Alongside this sit
 * a wrapping counter, range bookkeeping over sg_ꡮ maps in yy.裷, and yz, which matches single
 * values against a criterion with an operator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SpreadsheetGear;

internal sealed partial class sg_㟗 : sg_宀
{
	internal partial struct za
	{
		private bool dwj;

		private sg_㲼 dwk;

		private bool dwl;

		private int dwm;

		private kd dwn;

		private sg_㟗 dwo;

		private sg_㟗.zd dwp;

		private ValueError dwq;

		private bool dwr;

		private sg_㰉 dws;

		private bool dwt;

		private rp.ᤓ dwu;

		private int dwv;

		private rp.ᬬ.親 dww;

		private bool dwx;

		private bool dwy;

		private double dwz;

		private bool dxa;

		private int dxb;

		private sg_幌 dxc;

		private ReferenceStyle dxd;

		private int dxe;

		private sg_懋 dxf;

		private int dxg;

		private ushort 馿;

		private byte 驲;

		private sg_㟗.za.zb 鬥;

		private bool 鯘;

		/// <summary>
		/// Slot-indexed heads that 親 and 詝 extend by wrapping the current entry at index dwv in a
		/// new rp.ty.
		/// </summary>
		private rp.tf[] 鲋;

		private sg_懋 鴾;

		private sg_ⅷ 鷱;

		private kd 麤;

		internal za(sg_㟗 owner)
		{
			// Zeroing the whole struct first leaves every field default, so only the owner is set
			// afterwards.
			this = default(sg_㟗.za);
			this.dwo = owner;
		}

		[SpecialName]
		internal sg_樯 豶()
		{
			return this.轂().dur;
		}

		[SpecialName]
		internal sg_㲼 贩()
		{
			return this.dwk;
		}

		[SpecialName]
		internal bool 跜()
		{
			return this.dwt;
		}

		[SpecialName]
		internal sg_㰉 躏()
		{
			return this.dws;
		}

		[SpecialName]
		internal sg_㟗 轂()
		{
			return this.dwo;
		}

		[SpecialName]
		internal int 迵()
		{
			return this.dwu.czf;
		}

		[SpecialName]
		internal rp.ᬬ.親 邨()
		{
			return this.dww;
		}

		[SpecialName]
		internal kd 酛()
		{
			return this.麤;
		}

		internal void 鈎()
		{
			this.親(this.dxg);
		}

		/// <summary>
		/// Does nothing when value is 0. Otherwise the code is value shifted left eight bits with
		/// the low flag 4 added, truncated to ushort; value 3 gives 0x0304, and value 0x1FF gives
		/// 0xFF04.
		/// </summary>
		internal void 親(int value)
		{
			if (value != 0)
			{
				this.鲋[this.dwv] = new rp.ty((ushort)(value << 8 | 4), this.鲋[this.dwv]);
			}
		}

		internal void 鋁()
		{
			this.詝(this.dxg);
		}

		/// <summary>
		/// Same prepend as 親 but without the low flag, so value 3 gives 0x0300.
		/// </summary>
		internal void 詝(int value)
		{
			if (value != 0)
			{
				this.鲋[this.dwv] = new rp.ty((ushort)(value << 8), this.鲋[this.dwv]);
			}
		}

		internal void 鍴()
		{
			this.詝(this.dxg);
		}

		/// <summary>
		/// Uses the same encoding and prepend as 詝.
		/// </summary>
		internal void 謐(int value)
		{
			if (value != 0)
			{
				this.鲋[this.dwv] = new rp.ty((ushort)(value << 8), this.鲋[this.dwv]);
			}
		}

		[SpecialName]
		internal bool 鐧()
		{
			return this.豶().餌() != null;
		}
	}

	/// <summary>
	/// Reads the state stored in dvb. On a miss it creates a zd bound to this owner and stores it
	/// through dvb's other overload before returning it.
	/// </summary>
	internal sg_㟗.zd 鲋()
	{
		sg_㟗.zd state;
		if (!this.dvb.裷(out state))
		{
			this.dvb.裷(state = new sg_㟗.zd(this));
		}
		return state;
	}

	/// <summary>
	/// Calls 鲋 first so the dvb entry exists, then pops the head of the free list under the same
	/// lock that 裷(zd) pushes under. The popped link is cleared so the returned object carries no
	/// chain into the list. Only newly created objects get dxi.dzc set.
	/// </summary>
	internal sg_㟗.zd 鴾()
	{
		this.鲋();
		lock (this)
		{
			sg_㟗.zd pooled = this.dvd;
			if (pooled != null)
			{
				this.dvd = pooled.親;
				pooled.親 = null;
				return pooled;
			}
		}
		sg_㟗.zd created = new sg_㟗.zd(this);
		created.dxi.dzc = true;
		return created;
	}

	internal void 裷(sg_㟗.zd state)
	{
		lock (this)
		{
			state.親 = this.dvd;
			this.dvd = state;
		}
	}

	/// <summary>
	/// Runs only when sg_겠.裷 is set. It moves the free list out of dvc into dvd for the duration of
	/// a run; 跜 moves it back in the finally blocks.
	/// </summary>
	private void 躏()
	{
		if (sg_겠.裷)
		{
			this.dvc.裷(out this.dvd);
			this.dvc.裷((sg_㟗.zd)null);
		}
	}

	private void 跜()
	{
		if (sg_겠.裷)
		{
			this.dvc.裷(this.dvd);
			this.dvd = null;
		}
	}

	private static void 裷(int index, int first, int second, sg_㲼 firstKind, sg_㲼 secondKind, sg_㲼[] kinds)
	{
		// Index 255 goes to duw. Every other index is added to dux, and duv holds all of them by
		// index.
		rp.ᤓ entry = new rp.ᤓ(index, first, second, firstKind, secondKind, kinds);
		sg_㟗.duv[index] = entry;
		if (index == 255)
		{
			sg_㟗.duw = entry;
		}
		else
		{
			sg_㟗.dux.裷(entry);
		}
	}

	/// <summary>
	/// Loop body shaped like Parallel.For with thread-local state. It breaks the loop once dxi.謐
	/// reports completion for item dvn[index], and it hands the same state back so later iterations
	/// on that thread reuse it.
	/// </summary>
	internal sg_㟗.zd 裷(int index, ParallelLoopState loopState, sg_㟗.zd state)
	{
		if (state.dxi.謐(this.dvn[index]))
		{
			loopState.Break();
		}
		return state;
	}

	internal sg_㟗.zd 親(int index, ParallelLoopState loopState, sg_㟗.zd state)
	{
		if (state.dxi.裷(this.dvp[index].裷, this.dvp[index].親))
		{
			loopState.Break();
		}
		return state;
	}

	private void 贩()
	{
		// The delegates and dvc are created only when this flag is set, and the parallel branches
		// are guarded by the same flag.
		if (sg_겠.裷)
		{
			this.dvc = new sg_뭏<sg_㟗.zd>(null);
			this.dvj = new Func<int, ParallelLoopState, sg_㟗.zd, sg_㟗.zd>(this.裷);
			this.dvk = new Func<int, ParallelLoopState, sg_㟗.zd, sg_㟗.zd>(this.親);
		}
	}

	internal bool 鷱()
	{
		sg_㟗.zd state = this.鲋();
		// Evaluates with this owner as the root node and then finalizes the state. The result
		// reports dur.눸() instead of the walk's own return value.
		this.裷(this, ref state.dxi);
		state.dxi.ꪇ();
		state.dxi.dzm.齗();
		return this.麤();
	}

	[SpecialName]
	internal bool 麤()
	{
		return this.dur.눸();
	}

	internal bool 裷(ref sg_㟗.ze context)
	{
		// Processes duu on its own. It returns false at once when duu.邨() fails, and otherwise
		// goes through the direct step, the repeated passes and the finishing step.
		this.驲();
		if (!this.duu.邨())
		{
			return false;
		}
		context.eah();
		this.躏();
		try
		{
			context.긆();
			if (context.謐(this.duu))
			{
				return true;
			}
			if (sg_겠.裷)
			{
				int pass = 0;
				while (true)
				{
					// dvq is reset for each pass because 裷(item, pass) appends at dvq.
					this.dvq = 0;
					if (!this.duu.裷(this, pass))
					{
						break;
					}
					// More than one registered pair goes through the parallel delegate, and a
					// single pair is handled inline.
					if (this.dvq > 1)
					{
						if (context.裷(this.dvq, this.dvk))
						{
							return true;
						}
					}
					else if (context.裷(this.dvp[0].裷, this.dvp[0].親))
					{
						return true;
					}
					pass++;
				}
			}
			context.꺹();
			return this.裷(ref context, this.duu);
		}
		finally
		{
			// Restores the free list to dvc even when a step returned early or threw.
			context.ꪇ();
			this.跜();
		}
	}

	private void 裷(sg_奧 item)
	{
		// Doubles the array when it is full, so a length of 4 with 4 used becomes 8. This relies
		// on the array never having length zero.
		if (this.dvo == this.dvn.Length)
		{
			Array.Resize<sg_奧>(ref this.dvn, this.dvo * 2);
		}
		this.dvn[this.dvo++] = item;
	}

	internal void 裷(sg_奧 item, int pass)
	{
		if (this.dvq == this.dvp.Length)
		{
			Array.Resize<sg_㟗.zk>(ref this.dvp, this.dvq * 2);
		}
		this.dvp[this.dvq].裷 = item;
		this.dvp[this.dvq++].親 = pass;
	}

	internal bool 裷(sg_宀 node, ref sg_㟗.ze context)
	{
		sg_奧[] pending = null;
		// Does the standalone duu step first, and a completion there skips the tree walk.
		if (this.裷(ref context))
		{
			return true;
		}
		if (node != null)
		{
			this.躏();
			try
			{
				for (int levelIndex = 0; levelIndex < sg_㟗.dvl.Length; levelIndex++)
				{
					sg_尳 level = sg_㟗.dvl[levelIndex];
					// Stops at the first level that is greater than the root's cbf level.
					if (level > node.cbf.鐧())
					{
						break;
					}
					this.dvo = 0;
					context.긆();
					this.裷(node, ref context, level);
					// Captured after collection because Array.Resize inside 裷(sg_奧) may replace
					// dvn.
					pending = this.dvn;
					if (this.麤())
					{
						return true;
					}
					int count = this.dvo;
					if (count != 0)
					{
						// The first item's 跜() picks between the multi-phase path and the single
						// finishing loop in the else branch.
						if (!pending[0].跜())
						{
							if (sg_겠.裷 && count > 1)
							{
								if (context.裷(count, this.dvj))
								{
									return true;
								}
							}
							else
							{
								for (int i = 0; i < count; i++)
								{
									if (context.謐(pending[i]))
									{
										return true;
									}
								}
							}
							if (sg_겠.裷)
							{
								int pass = 0;
								while (true)
								{
									int kept = 0;
									this.dvq = 0;
									// Compacts survivors in place. With four items where items 0
									// and 2 finish, item 1 moves to slot 0, item 3 to slot 1, and
									// count becomes 2. Dropped items get 驲 right away.
									for (int i = 0; i < count; i++)
									{
										sg_奧 item = pending[i];
										if (!item.裷(this, pass) && item.謐() == 0)
										{
											item.驲();
										}
										else
										{
											if (kept < i)
											{
												pending[kept] = item;
											}
											kept++;
										}
									}
									count = kept;
									if (this.dvq > 1)
									{
										if (context.裷(this.dvq, this.dvk))
										{
											return true;
										}
									}
									else
									{
										// No pair was registered in this pass, so the passes end.
										if (this.dvq != 1)
										{
											break;
										}
										if (context.裷(this.dvp[0].裷, this.dvp[0].親))
										{
											return true;
										}
									}
									pass++;
								}
							}
							context.꺹();
							for (int i = 0; i < count; i++)
							{
								if (this.裷(ref context, pending[i]))
								{
									return true;
								}
							}
						}
						else
						{
							context.꺹();
							for (int i = 0; i < count; i++)
							{
								sg_奧 item = pending[i];
								if (context.豶(item))
								{
									return true;
								}
								if (item.鍴() != null)
								{
									item.鍴().엌();
								}
							}
						}
					}
				}
			}
			finally
			{
				this.跜();
				// Clears pending slots up to the first null and the dvp items, so the reused
				// arrays keep no references after the run.
				for (int i = 0; pending != null && i < pending.Length && pending[i] != null; i++)
				{
					pending[i] = null;
				}
				for (int i = 0; i < this.dvp.Length && this.dvp[i].裷 != null; i++)
				{
					this.dvp[i].裷 = null;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Recursively gathers the items that belong to level. Below the cbd level it descends into
	/// children that report 쎳(), or adds leaf items. At the cbd, cbe and cbf levels it handles that
	/// single item. Items whose 迵() is true are finalized with 驲 instead of being collected.
	/// </summary>
	private void 裷(sg_宀 node, ref sg_㟗.ze context, sg_尳 level)
	{
		if (this.麤())
		{
			return;
		}
		if (level < node.cbd.鐧())
		{
			int childCount = node.쌀();
			if (childCount != 0)
			{
				sg_宀[] children = node.씙();
				if (children != null)
				{
					for (int i = 0; i < childCount; i++)
					{
						sg_宀 child = children[i];
						if (child.쎳())
						{
							this.裷(child, ref context, level);
						}
					}
				}
				else
				{
					sg_奧[] items = node.쑦();
					for (int i = 0; i < childCount; i++)
					{
						sg_奧 item = items[i];
						if (item.邨())
						{
							if (!item.迵())
							{
								this.裷(item);
							}
							else
							{
								item.驲();
							}
						}
					}
				}
			}
		}
		else if (level == node.cbd.鐧())
		{
			if (node.cbd.邨())
			{
				if (!node.cbd.迵())
				{
					this.裷(node.cbd);
					return;
				}
				node.cbd.驲();
			}
		}
		else if (level == node.cbe.鐧())
		{
			if (node.cbe.邨())
			{
				if (!node.cbe.迵())
				{
					this.裷(node.cbe);
					return;
				}
				node.cbe.驲();
			}
		}
		else
		{
			// Unlike cbd and cbe, cbf is not checked with 邨(). When it is finalized, the node
			// itself also gets 엌().
			if (!node.cbf.迵())
			{
				this.裷(node.cbf);
				return;
			}
			node.cbf.驲();
			node.엌();
		}
	}

	/// <summary>
	/// A nonzero 謐() result is handed to the context. If context.轂 then reports completion, the
	/// method returns true without calling 驲.
	/// </summary>
	private bool 裷(ref sg_㟗.ze context, sg_奧 item)
	{
		int result = item.謐();
		if (result != 0)
		{
			item.顙();
			context.詝(item);
			if (context.轂(result))
			{
				return true;
			}
		}
		item.驲();
		return false;
	}

	/// <summary>
	/// When nested is false, 閍 and 謐 bracket the work and 詝 undoes it in finally. 诃 runs only if 鷱
	/// did not already report completion, and either success drains dvx through 豶.
	/// </summary>
	private bool 裷(bool nested)
	{
		if (this.쎳())
		{
			if (!nested)
			{
				this.閍();
				this.謐();
			}
			try
			{
				this.鲋().dxi.eah();
				if (this.鷱() || this.诃())
				{
					this.豶();
					return true;
				}
			}
			finally
			{
				if (!nested)
				{
					this.詝();
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Removes every dvx entry from the front. Only entries passing both 눸 and ꖢ get dqn and the 뀟
	/// call.
	/// </summary>
	private void 豶()
	{
		while (true)
		{
			LinkedListNode<xz.yd> node = this.dvx.First;
			if (node == null)
			{
				break;
			}
			this.dvx.RemoveFirst();
			xz.yd entry = node.Value;
			if (entry.눸())
			{
				if (entry.ꖢ())
				{
					entry.dqn();
					entry.뀟().裷(entry.ꓯ(), false);
				}
			}
		}
	}

	/// <summary>
	/// dvz is 親 while entries are evaluated, 詝 during the follow-up 鷱, and back to 裷 in finally. An
	/// entry is removed only after its formula returns false, so on true it stays first in dvx for
	/// 豶.
	/// </summary>
	private bool 诃()
	{
		LinkedListNode<xz.yd> node = this.dvx.First;
		if (node == null)
		{
			return false;
		}
		this.dvz = sg_㟗.zl.親;
		try
		{
			sg_㟗.zd state = this.鲋();
			do
			{
				xz.yd entry = node.Value;
				// The cast through object throws InvalidCastException if 닫() returns anything
				// other than rp.헝.
				rp.헝 formula = (rp.헝)(object)entry.닫();
				state.dxi.謐(entry);
				if (formula.裷(ref state.dxi, entry))
				{
					return true;
				}
				this.dvx.RemoveFirst();
				entry.dqn();
				node = this.dvx.First;
			}
			while (node != null);
			this.dvz = sg_㟗.zl.詝;
			return this.鷱();
		}
		finally
		{
			this.dvz = sg_㟗.zl.裷;
		}
	}

	private void 謐()
	{
		this.ꐼ = false;
		this.dvz = sg_㟗.zl.裷;
		this.ꓯ = true;
		this.dur.럐();
	}

	private void 詝()
	{
		this.dur.뢃();
		this.ꓯ = false;
	}

	private rp.rr 裷(ref sg_懋 reader, bool flag)
	{
		// Saves and restores the reader position so the caller's reader is where it was after duy
		// parses.
		int position = reader.迵();
		reader.鈎();
		rp.rr result = sg_㟗.duy.裷(reader);
		reader.詝(position);
		return result;
	}

	[SpecialName]
	internal bool 齗()
	{
		return this.ꓯ;
	}

	[SpecialName]
	internal sg_㟗.zl ꀊ()
	{
		return this.dvz;
	}

	[SpecialName]
	internal int ꂽ()
	{
		return this.ꡮ;
	}

	/// <summary>
	/// Increments ꡮ at most once until ꈣ clears ꤡ. Reaching int.MaxValue resets it to 1 and calls 餌
	/// and dur.겠, so 2147483646 followed by one more increment yields 1.
	/// </summary>
	internal void ꅰ()
	{
		if (this.ꤡ)
		{
			return;
		}
		this.ꤡ = true;
		int count = this.ꡮ + 1;
		this.ꡮ = count;
		if (count == int.MaxValue)
		{
			this.ꡮ = 1;
			this.餌();
			this.dur.겠();
		}
	}

	internal int ꈣ()
	{
		if (this.ꤡ)
		{
			this.ꤡ = false;
		}
		return this.ꡮ;
	}

	internal struct yx
	{
		internal sg_㟗.yz dwa;

		internal rp.ᡜ dwb;

		internal rp.ᡜ 詝;

		internal double 謐;

		internal short 诃;

		internal bool 豶;

		internal bool 贩;

		internal void 裷(rp.ᡜ first, rp.ᡜ second, bool firstFlag, bool secondFlag)
		{
			this.dwb = first;
			this.詝 = second;
			this.豶 = firstFlag;
			this.贩 = secondFlag;
		}

		/// <summary>
		/// Always adds one to 謐. With 詝 set, it evaluates that entry and returns false. Otherwise
		/// it returns whether either flag is set.
		/// </summary>
		internal bool 裷(ref sg_㟗.ze context, int offset)
		{
			this.謐 += 1.0;
			if (this.詝 != null)
			{
				this.詝.裷(ref context, offset, (int)this.诃).鋁(ref context);
				return false;
			}
			return this.豶 || this.贩;
		}

		internal void 裷(ref sg_㟗.ze context, int offset, int count)
		{
			this.謐 += (double)count;
			if (this.詝 != null)
			{
				// Temporarily narrows the context's range to 詝.dir plus offset over count
				// positions, so dir 10, offset 2 and count 3 give 12 to 14. The old bounds are
				// restored afterwards.
				int savedStart = context.dxv;
				int savedEnd = context.dxx;
				context.dxv = this.詝.dir + offset;
				context.dxx = context.dxv + count - 1;
				this.詝.裷().陀(this.詝.din + this.诃).鈎(ref context);
				context.dxv = savedStart;
				context.dxx = savedEnd;
			}
		}

		/// <summary>
		/// Counts one only when the evaluation reports true. Without 詝 it returns true and counts
		/// nothing.
		/// </summary>
		internal bool 親(ref sg_㟗.ze context, int offset)
		{
			if (this.詝 != null)
			{
				if (this.詝.裷(ref context, offset, (int)this.诃).鍴(ref context))
				{
					this.謐 += 1.0;
				}
				return false;
			}
			return true;
		}
	}

	internal struct yy
	{
		internal sg_㟗.yz dwc;

		internal sg_㟗.yy.裷 親;

		internal double 詝;

		internal int 謐;

		internal struct 裷
		{
			private sg_ꡮ[] dwd;

			private int dwe;

			private int dwf;

			/// <summary>
			/// Upper bound passed to each sg_ꡮ when it is initialized.
			/// </summary>
			private const int 謐 = 2147483646;

			private int 诃;

			private int 豶;

			private int 贩;

			private sg_ꡮ 跜;

			/// <summary>
			/// Uses the map at index. If the first range starts at 0, first moves past its end, and
			/// if the last range ends at last, last moves before its start. Ranges 0–4 and 90–99
			/// with last 99 give first 5 and last 89. The single-map case with index set gives
			/// first 1 and last -1.
			/// </summary>
			internal void dwg(int index, ref int first, ref int last)
			{
				this.贩 = index;
				if (this.dwd != null)
				{
					this.跜 = this.dwd[index];
					if (this.跜.贩() > 0)
					{
						int slot = this.跜.酛(0);
						if (this.跜.鋁()[slot].親() == 0)
						{
							first = this.跜.鋁()[slot].詝() + 1;
						}
						slot = this.跜.酛(this.跜.贩() - 1);
						if (this.跜.鋁()[slot].詝() == last)
						{
							last = this.跜.鋁()[slot].親() - 1;
						}
					}
				}
				else if (this.跜.跜(index))
				{
					first = 1;
					last = -1;
				}
			}

			/// <summary>
			/// Returns the end of the next stretch within limit, skipping a run reported as set.
			/// With limit 10, offset 0 and a set run 0–3 followed by 4–7, offset becomes 4 and 8 is
			/// returned. If the skip reaches limit, it returns 0.
			/// </summary>
			internal int dwg(int index, ref int offset, int limit)
			{
				if (this.dwd != null)
				{
					index += offset;
					int runStart;
					int runEnd;
					bool isSet;
					this.跜.裷(index, out runStart, out runEnd, out isSet);
					int length = Math.Min(runEnd - index + 1, limit - offset);
					if (isSet)
					{
						offset = offset + length;
						if (offset == limit)
						{
							return 0;
						}
						index += length;
						this.跜.裷(index, out runStart, out runEnd, out isSet);
						length = Math.Min(runEnd - index + 1, limit - offset);
					}
					return offset + length;
				}
				if (this.跜.跜(this.贩))
				{
					offset = 1;
					return 0;
				}
				return 1;
			}

			/// <summary>
			/// The first call, with dwe and dwf both 0, allocates an array of maps when count
			/// exceeds 1 and a single map otherwise. Later calls either lower dwf, grow and
			/// initialize new array slots, or clear the single map from dwf to size-1. Every call
			/// drops any pending run by setting 豶 to -2.
			/// </summary>
			internal void dwg(int count, int size)
			{
				if (this.dwe == 0 && this.dwf == 0)
				{
					if (count > 1)
					{
						sg_ꡮ[] maps = new sg_ꡮ[size];
						for (int i = 0; i < maps.Length; i++)
						{
							maps[i].裷(false, 謐);
						}
						this.dwd = maps;
					}
					else
					{
						this.跜.裷(false, 謐);
					}
					this.dwe = count;
					this.dwf = size;
				}
				else if (size < this.dwf)
				{
					this.dwf = size;
				}
				else if (this.dwd != null)
				{
					if (size > this.dwd.Length)
					{
						Array.Resize<sg_ꡮ>(ref this.dwd, size);
					}
					while (this.dwf < size)
					{
						this.dwd[this.dwf++].裷(false, 謐);
					}
				}
				else
				{
					if (this.dwf < size)
					{
						this.跜.親(this.dwf, size - 1, false);
					}
					this.dwf = size;
				}
				this.豶 = -2;
			}

			/// <summary>
			/// Sums every range length, so ranges 2–5 and 8–8 give 4 + 1 = 5.
			/// </summary>
			private static int dwg(ref sg_ꡮ map)
			{
				int total = 0;
				for (int i = 0; i < map.贩(); i++)
				{
					sg_ꡮ.ay range = map.鋁()[map.酛(i)];
					total += range.詝() - range.親() + 1;
				}
				return total;
			}

			/// <summary>
			/// Counts only positions below dwf. With dwf 6, a range 4–9 adds 2, and ranges starting
			/// beyond dwf end the loop.
			/// </summary>
			internal int 親(ref sg_ꡮ map)
			{
				int total = 0;
				for (int i = 0; i < map.贩(); i++)
				{
					sg_ꡮ.ay range = map.鋁()[map.酛(i)];
					if (range.親() > this.dwf)
					{
						break;
					}
					if (range.詝() < this.dwf)
					{
						total += range.詝() - range.親() + 1;
					}
					else
					{
						total += this.dwf - range.親();
						break;
					}
				}
				return total;
			}

			internal double dwg()
			{
				if (this.dwd != null)
				{
					double total = 0.0;
					for (int i = 0; i < this.dwf; i++)
					{
						total += dwg(ref this.dwd[i]);
					}
					return total;
				}
				return this.親(ref this.跜);
			}

			internal void dwg(int start, int index, int length)
			{
				if (this.dwd != null)
				{
					this.dwd[index].親(start, start + length - 1, true);
				}
				else
				{
					this.跜.裷(index, true);
				}
			}

			internal void dwg(int index)
			{
				this.贩 = index;
				if (this.dwd != null)
				{
					this.跜 = this.dwd[index];
				}
			}

			/// <summary>
			/// Coalesces consecutive positions into one pending run from 诃 to 豶. Positions 3, 4, 5
			/// then 9 flush 3–5 into 跜 and start a new run at 9.
			/// </summary>
			internal void 親(int position)
			{
				if (this.dwd != null)
				{
					if (position != this.豶 + 1)
					{
						if (this.豶 >= 0)
						{
							this.跜.親(this.诃, this.豶, true);
						}
						this.诃 = position;
					}
					this.豶 = position;
				}
				else
				{
					this.跜.裷(this.贩, true);
				}
			}

			internal void 親(int position, int length)
			{
				if (this.dwd != null)
				{
					if (position != this.豶 + 1)
					{
						if (this.豶 >= 0)
						{
							this.跜.親(this.诃, this.豶, true);
						}
						this.诃 = position;
					}
					this.豶 = position + length - 1;
				}
				else
				{
					this.跜.裷(this.贩, true);
				}
			}

			/// <summary>
			/// Flushes the pending run and stores 跜 back into slot index. Calling this after the 親
			/// calls for a map is required, or the last run is never recorded.
			/// </summary>
			internal void 詝(int index)
			{
				if (this.dwd != null)
				{
					if (this.豶 >= 0)
					{
						this.跜.親(this.诃, this.豶, true);
						this.豶 = -2;
					}
					this.dwd[index] = this.跜;
				}
			}
		}
	}

	internal struct yz
	{
		internal rp.ᬬ.親 dwh;

		internal rp.ᡜ dwi;

		internal rp.ᡜ 詝;

		internal bool 謐;

		internal bool 诃;

		internal bool 豶;

		internal bool 贩;

		private bool 跜;

		private bool 躏;

		private bool 轂;

		private sg_嚛.abb 迵;

		/// <summary>
		/// Records the criterion and the operator (dwh, starting as 邨). It adds abb.裷 to the
		/// options for 邨 when flag is set and either the criterion length is zero or 诃 is false. It
		/// caches 躏, 轂 and the precomputed answer 贩.
		/// </summary>
		internal void 裷(ref sg_㟗.ze context, rp.ᡜ criteria, bool flag, sg_嚛.abb options)
		{
			this.dwi = criteria;
			this.跜 = flag;
			this.迵 = options;
			this.dwh = rp.ᬬ.親.邨;
			criteria.铚(ref context);
			this.謐 = criteria.ꈣ();
			this.诃 = false;
			this.豶 = false;
			this.詝 = null;
			if (this.謐)
			{
				this.诃 = rp.裷(context.麤(), ref criteria.dfe, ref this.dwh);
				((rp.ᵅ)criteria).裷(ref context, rp.ᵅ.td.豶);
				if (criteria.ꈣ())
				{
					if (flag && this.dwh == rp.ᬬ.親.邨)
					{
						if (this.dwi.dfe.跜() == 0 || !this.诃)
						{
							this.迵 |= sg_嚛.abb.裷;
						}
					}
					sg_嚛.裷(ref criteria.dfe, ref this.迵);
					if (this.诃 && criteria.dfe.跜() == 0)
					{
						this.豶 = true;
					}
				}
			}
			else
			{
				criteria.dfe.躏();
				if (criteria.麤())
				{
					criteria.ꬺ();
				}
			}
			this.躏 = criteria.ꈣ();
			this.轂 = criteria.ꀊ();
			this.親();
		}

		internal void 親()
		{
			this.贩 = this.裷();
		}

		internal bool 裷(sg_找.abt position, ref sg_㟗.ze context, ref kd.mh source)
		{
			// With 躏 set, 邨 and 鋁 use pattern matching, with a shortcut for zero-length values,
			// while other operators use an ordered comparison via 裷(int).
			if (this.躏)
			{
				if (this.dwh == rp.ᬬ.親.邨)
				{
					if (this.dwi.dfe.跜() == 0)
					{
						if (source.詝(position) == 0)
						{
							return !this.诃;
						}
						if (this.跜 && this.诃)
						{
							return false;
						}
					}
					return context.麤().裷(position, ref this.dwi.dfe, ref source, this.迵);
				}
				if (this.dwh == rp.ᬬ.親.鋁)
				{
					if (source.詝(position) == 0 && this.dwi.dfe.跜() == 0)
					{
						return this.诃;
					}
					return !context.麤().裷(position, ref this.dwi.dfe, ref source, this.迵);
				}
				// Zero-length criteria never match the ordered operators.
				source.親(position, ref context.dzt);
				int comparison = context.麤().詝(ref context.dzt, ref this.dwi.dfe);
				if (!this.裷(comparison))
				{
					return false;
				}
				if (this.dwi.dfe.跜() == 0)
				{
					return false;
				}
			}
			else if (this.dwi != null)
			{
				if (!this.謐 && this.dwi.鋁() == rp.ᧂ.诃)
				{
					return false;
				}
				if (this.dwh == rp.ᬬ.親.邨)
				{
					if (this.詝 == null)
					{
						this.詝 = new rp.ᡜ();
					}
					source.親(position, ref context.dzt);
					this.詝.dfe = context.dzt;
					this.詝.dfi();
					// The context error is saved and restored so that a comparison failure does
					// not change the caller's error state.
					ValueError savedError = context.鞦();
					((rp.ᵅ)this.詝).裷(ref context, rp.ᵅ.td.親);
					int comparison = this.詝.裷(ref context, this.dwi);
					context.親(savedError);
					switch (this.dwh)
					{
					case rp.ᬬ.親.轂:
						return comparison < 0;
					case rp.ᬬ.親.迵:
						return comparison <= 0;
					case rp.ᬬ.親.鋁:
						return comparison != 0 || this.豶;
					case rp.ᬬ.親.邨:
						return comparison == 0 && !this.豶;
					case rp.ᬬ.親.酛:
						return comparison >= 0;
					default:
						return comparison > 0;
					}
				}
				if (this.dwh != rp.ᬬ.親.鋁)
				{
					return false;
				}
			}
			return true;
		}

		internal bool 裷(ref sg_㟗.ze context, ref sg_愘 value)
		{
			if (this.躏)
			{
				if (this.dwh == rp.ᬬ.親.邨)
				{
					if (this.dwi.dfe.跜() == 0)
					{
						if (value.跜() == 0)
						{
							return !this.诃;
						}
						if (this.跜 && this.诃)
						{
							return false;
						}
					}
					return context.麤().裷(ref this.dwi.dfe, ref value, this.迵);
				}
				if (this.dwh == rp.ᬬ.親.鋁)
				{
					if (value.跜() == 0 && this.dwi.dfe.跜() == 0)
					{
						return this.诃;
					}
					return !context.麤().裷(ref this.dwi.dfe, ref value, this.迵);
				}
				int comparison = context.麤().詝(ref value, ref this.dwi.dfe);
				if (!this.裷(comparison))
				{
					return false;
				}
				if (this.dwi.dfe.跜() == 0)
				{
					return false;
				}
			}
			else if (this.dwi != null)
			{
				if (!this.謐 && this.dwi.鋁() == rp.ᧂ.诃)
				{
					return false;
				}
				if (this.dwh == rp.ᬬ.親.邨)
				{
					if (this.詝 == null)
					{
						this.詝 = new rp.ᡜ();
					}
					this.詝.dfe = value;
					this.詝.dfi();
					ValueError savedError = context.鞦();
					((rp.ᵅ)this.詝).裷(ref context, rp.ᵅ.td.親);
					int comparison = this.詝.裷(ref context, this.dwi);
					context.親(savedError);
					if (comparison != 0 || this.豶)
					{
						return false;
					}
				}
				else if (this.dwh != rp.ᬬ.親.鋁)
				{
					return false;
				}
			}
			return true;
		}

		internal bool 裷(ref sg_㟗.ze context, double value)
		{
			if (this.轂)
			{
				return this.裷(sg_贩.裷(ref value, ref this.dwi.dfd));
			}
			if (this.dwi != null)
			{
				if (!this.謐 && this.dwi.齗())
				{
					return false;
				}
				if (this.dwh != rp.ᬬ.親.鋁)
				{
					return false;
				}
			}
			return true;
		}

		internal bool 裷(ref sg_㟗.ze context)
		{
			if (this.轂)
			{
				// Compares an implied zero against dfd, so dfd -3 gives 1 and dfd 2 gives -1.
				int comparison = this.dwi.dfd < 0.0 ? 1 : (this.dwi.dfd > 0.0 ? -1 : 0);
				return this.裷(comparison);
			}
			if (this.dwi != null)
			{
				if (!this.謐 && this.dwi.齗())
				{
					return false;
				}
				if (this.dwh != rp.ᬬ.親.鋁)
				{
					return false;
				}
			}
			return true;
		}

		internal bool 裷(ref sg_㟗.ze context, bool value)
		{
			if (this.dwi != null)
			{
				if (this.dwi.ꂽ())
				{
					ValueError savedError = context.鞦();
					// Negated before 裷(int), so a result of 1 from dwi.裷 becomes -1 and passes the
					// 轂 operator.
					int comparison = -this.dwi.裷(ref context, value);
					context.親(savedError);
					if (!this.裷(comparison))
					{
						return false;
					}
				}
				else
				{
					if (!this.謐 && this.dwi.齗())
					{
						return false;
					}
					if (this.dwh != rp.ᬬ.親.鋁)
					{
						return false;
					}
				}
			}
			return true;
		}

		internal bool 裷(ref sg_㟗.ze context, ValueError value)
		{
			if (this.dwi != null)
			{
				if (this.dwi.齗())
				{
					ValueError savedError = context.鞦();
					int comparison = -this.dwi.裷(ref context, value);
					context.親(savedError);
					if (!this.裷(comparison))
					{
						return false;
					}
				}
				else if (this.dwh != rp.ᬬ.親.鋁)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Precomputes 贩 from the criterion kind and operator, for example true for 鋁 when the
		/// criterion length is nonzero.
		/// </summary>
		private bool 裷()
		{
			if (this.dwi != null)
			{
				rp.ᧂ kind = this.dwi.鋁();
				if (kind != rp.ᧂ.詝)
				{
					if (kind == rp.ᧂ.诃)
					{
						return this.謐 && this.dwh == rp.ᬬ.親.鋁;
					}
				}
				else
				{
					switch (this.dwh)
					{
					case rp.ᬬ.親.邨:
						return this.dwi.dfe.跜() == 0 && (!this.跜 || this.诃);
					case rp.ᬬ.親.鋁:
						return this.dwi.dfe.跜() != 0;
					default:
						return false;
					}
				}
				if (kind != default(rp.ᧂ) && this.dwh != rp.ᬬ.親.鋁)
				{
					return false;
				}
			}
			return true;
		}

		private bool 裷(int comparison)
		{
			// Operator test on a comparison sign: 轂 needs below 0, 迵 at most 0, 酛 at least 0, 鋁
			// nonzero unless 豶, 邨 zero without 豶, and any other operator above 0. Comparison 0
			// passes 迵 but fails 轂.
			switch (this.dwh)
			{
			case rp.ᬬ.親.轂:
				if (comparison >= 0)
				{
					return false;
				}
				break;
			case rp.ᬬ.親.迵:
				if (comparison > 0)
				{
					return false;
				}
				break;
			case rp.ᬬ.親.鋁:
				if (comparison == 0 && !this.豶)
				{
					return false;
				}
				break;
			case rp.ᬬ.親.邨:
				if (comparison != 0 || this.豶)
				{
					return false;
				}
				break;
			case rp.ᬬ.親.酛:
				if (comparison < 0)
				{
					return false;
				}
				break;
			default:
				if (comparison <= 0)
				{
					return false;
				}
				break;
			}
			return true;
		}
	}
}
