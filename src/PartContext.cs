using System.Collections.Generic;

/// <summary>
/// What the parts of one package share while it is read or saved. On save: the conditional format
/// blocks of the sheet being written whose rules go to the sheet's x14 extension list.
/// </summary>
internal partial class PartContext
{
	private readonly List<PartContext.cp> extensionBlocks = new List<PartContext.cp>();

	/// <summary>
	/// Starts the conditional formats of another sheet: the blocks queued for the sheet before are
	/// dropped.
	/// </summary>
	internal void 빏()
	{
		extensionBlocks.Clear();
	}

	/// <summary>
	/// Number of blocks waiting for the sheet's extension list.
	/// </summary>
	internal int 빥()
	{
		return extensionBlocks.Count;
	}

	/// <summary>
	/// Queues a block for the extension list; its extension rules are added to the entry returned.
	/// </summary>
	internal PartContext.cp 뽔(Worksheet.RuleComparer.ConditionalFormat.ConditionRule block)
	{
		PartContext.cp entry = new PartContext.cp(block);
		extensionBlocks.Add(entry);
		return entry;
	}

	/// <summary>
	/// One conditional format block of the extension list and the rules of it that go there.
	/// </summary>
	internal class cp
	{
		internal readonly Worksheet.RuleComparer.ConditionalFormat.ConditionRule block;
		internal readonly List<Worksheet.RuleComparer.ConditionalFormat> rules = new List<Worksheet.RuleComparer.ConditionalFormat>();
		internal readonly List<Worksheet.RuleComparer.ConditionalFormat.ConditionFlags> kinds = new List<Worksheet.RuleComparer.ConditionalFormat.ConditionFlags>();

		internal cp(Worksheet.RuleComparer.ConditionalFormat.ConditionRule block)
		{
			this.block = block;
		}

		internal void 뽔(Worksheet.RuleComparer.ConditionalFormat format, Worksheet.RuleComparer.ConditionalFormat.ConditionFlags kind)
		{
			rules.Add(format);
			kinds.Add(kind);
		}
	}
}
