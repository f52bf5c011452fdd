/*
 * Orders the lines of a worksheet range for sorting, using one line offset per RowIndex within the
 * range. Compare walks the sort keys in order; for each key both items' cells are located through
 * cursors and compared by cell kind, and the first key that finds a difference decides, with the
 * sign set by the key. When every key ties, the original offsets decide, so equal items keep their
 * starting order. Scratch values for text and generic comparison live in a per-thread SortCache,
 * so comparisons running on different threads do not share buffers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using SpreadsheetGear;

internal partial class Worksheet
{
	internal partial struct RowIndex
	{
		private int index;

		internal RowIndex(int value, SortComparer comparer)
		{
			index = value;
		}

		internal int Index
		{
			get { return index; }
			set { index = value; }
		}

		[DefaultMember("Item")]
		internal partial class SortComparer : IComparer<RowIndex>
		{
			/// <summary>
			/// Created lazily per thread by the factory set in the constructor; Compare fetches it
			/// only when a comparison path needs scratch values.
			/// </summary>
			private ThreadLocal<SortCache> threadState;

			private Worksheet worksheet;

			private global::CellRange range;

			private RowIndex[] rows;

			private SortOrientation orientation;

			private bool caseSensitive;

			private SortKey[] sortKeys;

			private SortCache GetCache()
			{
				return this.threadState.Value;
			}

			/// <summary>
			/// Items hold offsets within the range, not absolute positions. With Rows orientation
			/// both sides share one line object chosen by the key offset and differ only in cursor
			/// position; otherwise each side gets its own line object chosen by its offset and both
			/// cursors use the key offset.
			/// </summary>
			int IComparer<RowIndex>.Compare(RowIndex A_0, RowIndex A_1)
			{
				int num = A_0.Index;
				int num2 = A_1.Index;
				SortKey[] array = this.sortKeys;
				sg_徑 lhs, rhs;
				Worksheet sheet = this.worksheet;
				sg_煎 engine = sheet.GetCalcEngine();
				sg_徑.CellCursor lt = default(sg_徑.CellCursor);
				sg_徑.CellCursor rt = default(sg_徑.CellCursor);
				SortCache cache = null;
				for (int num3 = 0; num3 < array.Length; num3++)
				{
					SortKey sortKey = array[num3];
					int key = sortKey.Key;
					if (this.orientation == SortOrientation.Rows)
					{
						lhs = rhs = sheet.궼(this.range.龻() + key);
						lt.鷝(lhs, this.range.ꜳ() + num);
						rt.鳮(lhs, ref lt, this.range.ꜳ() + num2);
					}
					else
					{
						lhs = sheet.궼(this.range.龻() + num);
						lt.鷝(lhs, this.range.ꜳ() + key);
						rhs = sheet.궼(this.range.龻() + num2);
						rt.鷝(rhs, this.range.ꜳ() + key);
					}
					// Cursors of kind ꂪ get fixed results that ignore KeySign: a ꂪ left side sorts
					// after a non-ꂪ right side (1), the reverse gives -1, and two ꂪ sides move on
					// to the next key.
					if (lt.龻 != sg_徑.CellKind.ꂪ)
					{
						if (rt.龻 != sg_徑.CellKind.ꂪ)
						{
							CellKind kind = lhs.鳮(ref lt);
							if (kind == rhs.鳮(ref rt))
							{
								switch (kind)
								{
								// Number kinds compare as doubles. With KeySign 1, left 3 and
								// right 5 give -1; with KeySign -1 the same pair gives 1. Equal
								// values continue to the next key and skip the generic comparison
								// below.
								case CellKind.鳮:
								case CellKind.鷝:
									double num4 = lhs.dsz.bca[lt.dtk].ꊈ(lhs, lt.dti);
									double num5 = rhs.dsz.bca[rt.dtk].ꊈ(rhs, rt.dti);
									if (num4 > num5)
									{
										return sortKey.KeySign;
									}
									if (num5 > num4)
									{
										return -sortKey.KeySign;
									}
									continue;
								case CellKind.黌:
								case CellKind.Kind5:
									// Text is compared through the sheet's culture here only when
									// the key's data option is not Normal; with Normal, the break
									// falls through to the generic comparison so text can be
									// converted to numbers first.
									if (sortKey.DataOption != SortDataOption.Normal)
									{
										if (cache == null)
										{
											cache = this.GetCache();
										}
										sg_ꝴ text = lhs.dsz.bca[lt.dtk].鳮(lhs, lt.dti, ref cache.鳮, false);
										sg_ꝴ text2 = rhs.dsz.bca[rt.dtk].鳮(rhs, rt.dti, ref cache.鷝, false);
										int textResult = this.caseSensitive ? sheet.웱().鷝(ref text, ref text2) : sheet.웱().黌(ref text, ref text2);
										if (textResult == 0)
										{
											continue;
										}
										return textResult * sortKey.KeySign;
									}
									break;
								// Equal booleans go to the next key; otherwise false sorts before
								// true when KeySign is positive.
								case CellKind.龻:
									bool flag = lhs.dsz.bca[lt.dtk].ꍷ(lhs, lt.dti);
									bool flag2 = rhs.dsz.bca[rt.dtk].ꍷ(rhs, rt.dti);
									if (flag == flag2)
									{
										continue;
									}
									if (!flag)
									{
										return -sortKey.KeySign;
									}
									return sortKey.KeySign;
								}
							}
							// Reached when the kinds differ, or for Normal text; both values are
							// loaded into the cache's scratch slots.
							if (cache == null)
							{
								cache = this.GetCache();
							}
							lhs.dsz.bca[lt.dtk].鳮(lhs, lt.dti, cache.黌, false);
							rhs.dsz.bca[rt.dtk].鳮(rhs, rt.dti, cache.龻, false);
							if (sortKey.DataOption == SortDataOption.Normal)
							{
								if (cache.黌.뺊())
								{
									cache.黌.鳮(sheet.웱(), sheet.Owner.Date1904, sg_啌.NumberResult.ConvertFlags.鷝, -1);
								}
								if (cache.龻.뺊())
								{
									cache.龻.鳮(sheet.웱(), sheet.Owner.Date1904, sg_啌.NumberResult.ConvertFlags.鷝, -1);
								}
							}
							// When case-sensitive sorting is on and both scratch values pass 뺊(),
							// their text goes through the culture's case-sensitive comparer;
							// otherwise the values' own comparison against the engine's 뜒().eao
							// setting is used.
							int num6 = (this.caseSensitive && cache.黌.뺊() && cache.龻.뺊()) ? sheet.웱().鷝(ref cache.黌.TextValue, ref cache.龻.TextValue) : cache.黌.鳮(ref engine.뜒().eao, cache.龻);
							if (num6 != 0)
							{
								return num6 * sortKey.KeySign;
							}
						}
						else
						{
							return -1;
						}
					}
					else if (rt.龻 != sg_徑.CellKind.ꂪ)
					{
						return 1;
					}
				}
				// A tie on every key orders by original offset, for example 4 against 7 gives -3,
				// keeping the earlier line first.
				return num - num2;
			}

			/// <summary>
			/// The range is clamped to the worksheet before it is stored. With no keys given, one
			/// key is made for offset 0, ascending and Normal, so Compare always has at least one
			/// key.
			/// </summary>
			internal SortComparer(Worksheet A_0, global::CellRange A_1, SortOrientation A_2, bool A_3, SortKey[] A_4)
			{
				this.worksheet = A_0;
				A_0.ClampRange(ref A_1);
				this.range = A_1;
				this.orientation = A_2;
				this.caseSensitive = A_3;
				if (A_4 == null || A_4.Length == 0)
				{
					A_4 = new SortKey[]
					{
						new SortKey(0, SortOrder.Ascending, SortDataOption.Normal)
					};
				}
				this.sortKeys = A_4;
				this.threadState = new ThreadLocal<SortCache>(() => new SortCache());
				// Sized by ꤑ() for Rows orientation and by ꆙ() otherwise.
				this.rows = new RowIndex[A_2 == SortOrientation.Rows ? this.range.ꤑ() : this.range.ꆙ()];
			}

			/// <summary>
			/// When A_0.鷝(A_1) returns true, returns null and leaves A_0 unchanged. Otherwise it
			/// builds a new range from A_0 through the owner's 쐤() factory, adds A_1, passes the
			/// result through the factory's ꂪ, calls 㷵() on it, and stores it back into A_0 as well
			/// as returning it.
			/// </summary>
			private sg_땵 MergeRanges(ref sg_땵 A_0, sg_땵 A_1)
			{
				if (A_0.鷝(A_1))
				{
					return null;
				}
				sg_卮 owner = A_0.㰗();
				sg_땵 merged = owner.쐤().黌(A_0);
				merged.黌(A_1);
				merged = owner.쐤().ꂪ(merged);
				merged.㷵();
				A_0 = merged;
				return merged;
			}
		}
	}
}
