/// <summary>
/// Counts matches against a target code. 쐲(sg_杹, int, int) first zeroes the count and clears the
/// target, then passes itself to A_0.쐲. After that call it takes the target from dmp() or ᦽ(),
/// depending on whether ᶠ() or ᰒ() holds. The int callback counts values equal to the target. ꯡ and
/// 겨 count items that match dmk, but only while Ἦ() holds.
/// </summary>
class sg_珩 : sg_桀.戈, sg_猢
{
	private int matchCount;

	private int targetCode;

	[System.Runtime.CompilerServices.SpecialName]
	internal int 쐲()
	{
		return matchCount;
	}

	internal sg_珩()
		: base(false)
	{
	}

	internal void 쐲(sg_杹 A_0, int A_1, int A_2)
	{
		matchCount = 0;
		// int.MinValue means no target is set, so ꦌ() stays false unless ᶠ() or ᰒ() supplies a
		// code.
		targetCode = int.MinValue;
		A_0.쐲(A_1, A_2, this, false);
		if (ᶠ())
		{
			targetCode = sg_烍.쐲(dmp());
		}
		else if (ᰒ())
		{
			targetCode = sg_烍.쐲(ᦽ());
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ꦌ()
	{
		return targetCode >= 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool __nea1c17db664b29d864ad6f08()
	{
		return Ἦ();
	}

	public void __nf37e3a3bd090ef7bc4a8375e(int A_0)
	{
		if (targetCode == A_0)
		{
			matchCount++;
		}
	}

	public void ꯡ(ref sg_烍.yj A_0)
	{
		if (Ἦ() && A_0.쐲(ref dmk))
		{
			matchCount++;
		}
	}

	public void 겨(ref sg_겨 A_0)
	{
		if (Ἦ() && A_0.죜(ref dmk))
		{
			matchCount++;
		}
	}
}
