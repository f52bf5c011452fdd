/*
 * Finds repeated strings in written data and feeds literals and matches to a DeflateEncoder. Write
 * copies input into a 64 KiB ring through SlidingWindow.Add, which runs Process once enough bytes
 * are pending. Process hashes the next 5 bytes, walks the chain of earlier positions with that
 * hash through FindMatch, and emits a match of at least 5 bytes or a literal, linking positions
 * into the chains as it moves on. Finish flushes the rest, closes the encoder and pushes the
 * matcher onto a shared pool that New pops from, so buffers are reused across streams.
 */
using System;
using System.Runtime.CompilerServices;

internal class DeflateMatcher
{
	/// <summary>
	/// Ring of 32768 chain slots, one per recent position; count is the next slot to fill and 65535
	/// means no link.
	/// </summary>
	private readonly ChainEntry[] buffer;

	private int count;

	private bool full;

	private int used;

	/// <summary>
	/// Newest slot for each 16-bit hash, or 65535 when the chain is empty.
	/// </summary>
	private readonly ushort[] links;

	private SlidingWindow window;

	internal bool flushing;

	internal bool chainsCleared;

	internal DeflateEncoder encoder;

	private DeflateMatcher next;

	/// <summary>
	/// Links the current position into the chain for hash and moves the window on one byte. Once
	/// all slots are in use, the slot being reused is first unlinked, moving its hash head to its
	/// older link if it was the newest, and the window drops one history byte instead of growing.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void Insert(int hash)
	{
		int ndx = this.count;
		ChainEntry[] entries = this.buffer;
		ref ChainEntry entry = ref entries[ndx];
		ushort[] heads = this.links;
		if (this.full)
		{
			if (entry.older != 65535)
			{
				entries[entry.older].newer = entry.newer;
			}
			if (entry.newer != 65535)
			{
				entries[entry.newer].older = entry.older;
			}
			else
			{
				heads[entry.hash] = entry.older;
			}
			this.window.Remove();
			this.count = ndx + 1 & 32767;
		}
		else
		{
			this.window.Advance();
			this.used++;
			this.count = this.count + 1;
			if (this.count == 32768)
			{
				this.full = true;
				this.count = 0;
			}
		}
		int head = heads[hash];
		heads[hash] = (ushort)ndx;
		entry.older = (ushort)head;
		entry.newer = 65535;
		entry.hash = (ushort)hash;
		if (head != 65535)
		{
			entries[head].newer = (ushort)ndx;
		}
	}

	private void FlushAll()
	{
		this.flushing = true;
		this.Process(5);
		for (int remaining = this.window.Lookahead(); remaining != 0; remaining--)
		{
			this.encoder.WriteLiteral(this.window.Current());
			this.window.Remove();
		}
		this.encoder.Finish();
	}

	/// <summary>
	/// Returns the longest match found (0 if none reaches 5 bytes) and sets distance to it. With
	/// next slot pos 10 and candidate 9, (9 + 32768 − 10) &amp; 32767 = 32767, so dist is 1. The
	/// first branch indexes directly when neither run crosses the ring end; the other masks every
	/// index. The search ends after 8 candidates matching 5 bytes, or at once on a full maxLength
	/// match.
	/// </summary>
	private static int FindMatch(byte[] data, int start, int maxLength, int candidate, int pos, ChainEntry[] entries, ref int distance)
	{
		if (maxLength > 258)
		{
			maxLength = 258;
		}
		int best = 0;
		int tries = 0;
		int b0 = data[start];
		int b1 = data[start + 1 & SlidingWindow.Mask];
		int b2 = data[start + 2 & SlidingWindow.Mask];
		int b3 = data[start + 3 & SlidingWindow.Mask];
		int b4 = data[start + 4 & SlidingWindow.Mask];
		do
		{
			int dist = 32768 - (candidate + 32768 - pos & 32767);
			int from = start - dist & SlidingWindow.Mask;
			if (start + maxLength <= SlidingWindow.Size & from + maxLength <= SlidingWindow.Size)
			{
				if (b0 == data[from] && b1 == data[from + 1] && b2 == data[from + 2] && b3 == data[from + 3] && b4 == data[from + 4])
				{
					// Checking the byte at the current best length first skips candidates that
					// cannot be longer.
					if (data[start + best] == data[from + best])
					{
						int i = 5;
						while (i < best && data[start + i] == data[from + i])
						{
							i++;
						}
						if (i >= best)
						{
							if (best == 0)
							{
								if (maxLength == 5)
								{
									distance = dist;
									return 5;
								}
								best = 4;
							}
							best++;
							distance = dist;
							while (best != maxLength && data[start + best] == data[from + best])
							{
								best++;
							}
							if (best == maxLength)
							{
								return best;
							}
						}
					}
					tries++;
					if (tries == 8)
					{
						return best;
					}
				}
			}
			else
			{
				for (int i = 0; ; i++)
				{
					if (i == maxLength)
					{
						distance = dist;
						return maxLength;
					}
					if (data[start + i & SlidingWindow.Mask] != data[from + i & SlidingWindow.Mask])
					{
						if (i >= 5)
						{
							if (i > best)
							{
								best = i;
								distance = dist;
							}
							tries++;
							if (tries == 8)
							{
								return best;
							}
						}
						break;
					}
				}
			}
			candidate = entries[candidate].older;
		}
		while (candidate != 65535);
		return best;
	}

	/// <summary>
	/// Empties only the heads reached from slots in use, rather than all 65536.
	/// </summary>
	private void ClearChains()
	{
		int num = this.used;
		for (int i = 0; i < num; i++)
		{
			this.links[this.buffer[i].hash] = 65535;
		}
		this.used = 0;
		this.full = false;
		this.chainsCleared = true;
	}

	/// <summary>
	/// Consumes bytes while at least minLookahead are pending: Add passes 262, the cap of
	/// Lookahead, and FlushAll passes 5, the bytes the hash and FindMatch read ahead.
	/// </summary>
	private void Process(int minLookahead)
	{
		if (!this.chainsCleared)
		{
			this.ClearChains();
		}
		int distance = 0;
		int length = 0;
		while (true)
		{
			int lookahead = this.window.Lookahead();
			if (lookahead < minLookahead)
			{
				break;
			}
			int hash = this.window.Hash();
			int head = this.links[hash];
			if (head != 65535)
			{
				if ((length = DeflateMatcher.FindMatch(this.window.Data, this.window.Start, lookahead, head, this.count, this.buffer, ref distance)) != 0)
				{
					this.encoder.WriteMatch(distance, length);
					// Matched positions are linked only if each still has 5 bytes ahead to hash;
					// otherwise they are skipped without entering the chains.
					if (length + 5 - 1 <= lookahead)
					{
						while (true)
						{
							this.Insert(hash);
							length--;
							if (length == 0)
							{
								break;
							}
							hash = this.window.Hash();
						}
						continue;
					}
					do
					{
						this.window.Remove();
						length--;
					}
					while (length != 0);
					continue;
				}
			}
			this.encoder.WriteLiteral(this.window.Current());
			this.Insert(hash);
		}
	}

	internal static DeflateMatcher New(System.IO.Stream stream)
	{
		DeflateMatcher matcher;
		lock (pool.Reference)
		{
			if (pool.TryGetTarget(out matcher))
			{
				pool.SetTarget(matcher.next);
				matcher.next = null;
			}
		}
		if (matcher == null)
		{
			matcher = new DeflateMatcher();
		}
		matcher.Setup(stream);
		return matcher;
	}

	private DeflateMatcher()
	{
		this.buffer = new ChainEntry[32768];
		this.window = default(SlidingWindow);
		this.links = new ushort[65536];
		for (int i = 0; i < this.links.Length; i++)
		{
			this.links[i] = 65535;
		}
		this.encoder = new DeflateEncoder();
	}

	private void Setup(System.IO.Stream stream)
	{
		this.flushing = false;
		this.count = 0;
		this.window.Reset();
		this.encoder.Reset(stream);
	}

	internal void Write(byte[] buffer, int offset, int count)
	{
		this.window.Add(this, buffer, offset, count);
	}

	/// <summary>
	/// chainsCleared is reset so the next Process on this reused matcher clears its chains first;
	/// the matcher is then pushed onto the pool list.
	/// </summary>
	internal void Finish()
	{
		this.FlushAll();
		this.chainsCleared = false;
		lock (pool.Reference)
		{
			pool.TryGetTarget(out this.next);
			pool.SetTarget(this);
		}
	}

	private static WeakRef<DeflateMatcher> pool = new WeakRef<DeflateMatcher>(null);

	/// <summary>
	/// window_start is the ring index of the next byte to encode, window_pos the history bytes kept
	/// behind it (up to 32768), and window_end history plus pending bytes.
	/// </summary>
	private struct SlidingWindow
	{
		internal byte[] data;

		private int window_start;

		private int window_pos;

		private int window_end;

		internal static int Size
		{
			get
			{
				return 65536;
			}
		}

		internal static int Mask
		{
			get
			{
				return Size - 1;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal int Hash()
		{
			byte[] bytes = this.data;
			int num = this.window_start;
			return bytes[num] * 1185921 + bytes[num + 1 & Mask] * 35937 + bytes[num + 2 & Mask] * 1089 + bytes[num + 3 & Mask] * 33 + bytes[num + 4 & Mask] & 65535;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal byte Current()
		{
			return this.data[this.window_start];
		}

		internal void Reset()
		{
			if (this.data == null)
			{
				this.data = new byte[Size];
			}
			this.window_end = this.window_start = this.window_pos = 0;
		}

		/// <summary>
		/// Copies source after the pending bytes, splitting at the ring end; with no free room it
		/// runs Process to consume bytes first. Afterwards it processes when more than 2048 bytes
		/// are pending.
		/// </summary>
		internal void Add(DeflateMatcher matcher, byte[] source, int offset, int length)
		{
			while (length != 0)
			{
				int num = Math.Min(length, Size - this.window_end);
				if (num == 0)
				{
					matcher.Process(262);
				}
				else
				{
					int num1 = this.window_start + (this.window_end - this.window_pos) & Mask;
					if (num1 + num > Size)
					{
						num = Size - num1;
					}
					ArrayUtil.Copy(source, offset, this.data, num1, num);
					this.window_end = this.window_end + num;
					offset = offset + num;
					length = length - num;
				}
			}
			if (this.window_end - this.window_pos > 2048)
			{
				matcher.Process(262);
			}
		}

		internal int Start
		{
			get
			{
				return this.window_start;
			}
		}

		internal byte[] Data
		{
			get
			{
				return this.data;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal int Lookahead()
		{
			return Math.Min(this.window_end - this.window_pos, 262);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void Remove()
		{
			this.window_end = this.window_end - 1;
			this.window_start = this.window_start + 1 & Mask;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void Advance()
		{
			this.window_pos = this.window_pos + 1;
			this.window_start = this.window_start + 1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void Step()
		{
			if (this.window_pos < 32768)
			{
				this.Advance();
				return;
			}
			this.Remove();
		}
	}

	private struct ChainEntry
	{
		internal ushort older;

		internal ushort newer;

		internal ushort hash;
	}
}
