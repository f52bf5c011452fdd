/*
 * Hands out sg_ꐛ entries by index and creates them lazily. Indices below 䎷() come from 䕅(). For
 * any other index, CreateThrough grows the inherited cfn array and builds every missing entry from
 * cfp up to that index. Each new entry gets the kind byte stored at construction.
 */
using System;
class sg_ꖩ : ka
{
	private readonly byte kind;

	protected sg_ꖩ()
	{
	}

	internal sg_ꖩ(sg_뛃 A_0, ka A_1, sg_ꜷ A_2, sg_ꜷ A_3) : base(A_0, A_1, A_2)
	{
		kind = (byte)(int)A_3;
	}

	internal sg_ꐛ 쓹(sg_뛃 A_0, int A_1)
	{
		if (A_1 < 䎷())
		{
			return 䕅()[A_1];
		}
		return CreateThrough(A_0, A_1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private sg_ꜷ GetKind()
	{
		return (sg_ꜷ)kind;
	}

	private sg_ꐛ CreateThrough(sg_뛃 A_0, int A_1)
	{
		sg_ꐛ[] array = cfn;
		if (A_1 >= array.Length)
		{
			// Grows to at least the index + 1, or double + 1, capped at 16384; for example length
			// 10 and index 25 gives max(26, 21) = 26.
			int num = Math.Max(A_1 + 1, array.Length * 2 + 1);
			if (num > 16384)
			{
				num = 16384;
			}
			array = new sg_ꐛ[num];
			sg_㣕.쐲(cfn, (Array)array, cfp);
			cfn = array;
		}
		ushort num2;
		do
		{
			array[cfp] = new sg_ꐛ(A_0, this, GetKind(), sg_ꓢ.엀, cfp);
			num2 = cfp;
			cfp = (ushort)((uint)num2 + 1u);
		}
		while (num2 != A_1);
		return array[A_1];
	}
}
