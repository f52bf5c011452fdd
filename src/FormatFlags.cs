/*
 * Holds a set of sg_窤 flag bits: each HasFlag method tests one bit, Set turns bits on and Clear
 * turns them off.
 */
using System.Runtime.CompilerServices;

internal class FormatFlags
{
	private sg_窤 flags;

	[SpecialName]
	internal bool HasFlag1()
	{
		return (flags & sg_窤.栌) != 0;
	}

	[SpecialName]
	internal bool HasFlag2()
	{
		return (flags & sg_窤.栝) != 0;
	}

	[SpecialName]
	internal bool HasFlag3()
	{
		return (flags & sg_窤.栮) != 0;
	}

	[SpecialName]
	internal bool HasFlag4()
	{
		return (flags & sg_窤.栿) != 0;
	}

	[SpecialName]
	internal bool HasFlag5()
	{
		return (flags & sg_窤.桐) != 0;
	}

	[SpecialName]
	internal bool HasFlag6()
	{
		return (flags & sg_窤.桡) != 0;
	}

	[SpecialName]
	internal bool HasFlag7()
	{
		return (flags & sg_窤.桲) != 0;
	}

	[SpecialName]
	internal bool HasFlag8()
	{
		return (flags & sg_窤.梃) != 0;
	}

	[SpecialName]
	internal bool HasFlag9()
	{
		return (flags & sg_窤.梔) != 0;
	}

	[SpecialName]
	internal bool HasFlag10()
	{
		return (flags & sg_窤.梥) != 0;
	}

	/// <summary>
	/// Several bits can be passed at once; bits not in value keep their state.
	/// </summary>
	internal void Clear(sg_窤 value)
	{
		flags &= ~value;
	}

	internal void Set(sg_窤 value)
	{
		flags |= value;
	}
}
