using System;

internal partial class FormulaCore
{
	/// <summary>
	/// Options of a formula node (Formula2.GetFlags; V1 also names the type 枭). No build declares
	/// them: the members are the ones the nodes test, one bit each in the order of the hidden names
	/// (종 is bit 4096, as CalcChain's refresh tests it), but 쳃, a mask.
	/// </summary>
	[Flags]
	internal enum NodeFlags
	{
		/// <summary>Composite: the node has children that are looked through.</summary>
		쀉 = 0x1,
		삾 = 0x2,
		/// <summary>Marked: the node is refreshed.</summary>
		셳 = 0x4,
		/// <summary>Always included when positions are tested.</summary>
		숨 = 0x8,
		식 = 0x10,
		쎒 = 0x20,
		/// <summary>Inherited flags are filtered with 숨 rather than 쳃.</summary>
		쑇 = 0x40,
		쓼 = 0x80,
		/// <summary>The node's result is taken whole, not prepared as an array.</summary>
		쟐 = 0x800,
		/// <summary>The node code is a lower-case (array class) code.</summary>
		종 = 0x1000,
		/// <summary>Special: the node depends on its context.</summary>
		줺 = 0x2000,
		쪤 = 0x8000,
		/// <summary>The node can contain positions.</summary>
		쭙 = 0x10000,
		/// <summary>
		/// The flags a node takes from its children (Formula2's constructor, V3 꺫): the bits that
		/// Formula2.IsVolatile tests but 쀉, a node's own (a folded argument's), so =RAND()+A1 is
		/// volatile as =RAND() is.
		/// </summary>
		쳃 = 삾 | 셳 | 쪤
	}

	/// <summary>State bits a node reports through Formula2.GetState.</summary>
	[Flags]
	internal enum NodeState
	{
		뽔 = 0x1,
		쀉 = 0x2
	}

	/// <summary>
	/// The mode a node is prepared in (Formula2.Prepare); modes compare by their order.
	/// </summary>
	internal enum PrepareMode
	{
		뽔,
		쀉,
		삾
	}

	internal abstract partial class Formula2
	{
		/// <summary>What a cell's formula is: an array formula (뽔) or a data table (쀉).</summary>
		[Flags]
		internal enum ArrayFormulaFlags
		{
			ArrayFormula = 0x1,
			DataTable = 0x2
		}

		/// <summary>
		/// What preparing a node (枭) gives: 뽔 when the node was prepared, 쀉 | 삾 when it is
		/// taken as an array and is still to be evaluated.
		/// </summary>
		[Flags]
		internal enum qw
		{
			Prepared = 0x1,
			쀉 = 0x2,
			삾 = 0x4
		}
	}
}
