using System.Collections.Generic;

/// <summary>
/// What the parts of one package share while it is read or saved. On save: the conditional format
/// blocks of the sheet being written whose rules go to the sheet's x14 extension list. On read:
/// the rules found by their x14 ids and the formula texts waiting for their block's reference cell.
/// (V0 ConditionalFormatExtList.)
/// </summary>
internal partial class PartContext
{
	private readonly List<PartContext.cp> extensionBlocks = new List<PartContext.cp>();

	private readonly List<PendingFormulas> pendingFormulas = new List<PendingFormulas>();

	private readonly Dictionary<string, Worksheet.RuleComparer.ConditionalFormat> rulesById = new Dictionary<string, Worksheet.RuleComparer.ConditionalFormat>();

	/// <summary>
	/// A part starts being read: what the part read before left is dropped.
	/// </summary>
	internal void BeginPartRead()
	{
		Clear();
	}

	/// <summary>
	/// A part has been read.
	/// </summary>
	internal void EndPartRead()
	{
		Clear();
	}

	private void Clear()
	{
		extensionBlocks.Clear();
		pendingFormulas.Clear();
		rulesById.Clear();
	}

	/// <summary>
	/// Registers a rule under its x14 id. An id may be added once between resets.
	/// </summary>
	internal void RegisterRule(Worksheet.RuleComparer.ConditionalFormat rule)
	{
		rulesById.Add(rule.GetOrCreateId(), rule);
	}

	/// <summary>
	/// The rule registered under id, or null.
	/// </summary>
	internal Worksheet.RuleComparer.ConditionalFormat FindRule(string id)
	{
		Worksheet.RuleComparer.ConditionalFormat rule;
		if (rulesById.TryGetValue(id, out rule))
		{
			return rule;
		}
		return null;
	}

	/// <summary>
	/// Keeps a rule's formula texts (either may be null) until its block's reference cell is known.
	/// </summary>
	internal void AddPendingFormulas(Worksheet.RuleComparer.ConditionalFormat rule, string firstFormula, string secondFormula)
	{
		pendingFormulas.Add(new PendingFormulas(rule, firstFormula, secondFormula));
	}

	/// <summary>
	/// Parses the waiting formula texts relative to the block's reference cell; they stay kept
	/// (V0 WriteEntries).
	/// </summary>
	internal void ParsePendingFormulas(StyleElementReader reader, int row, int column)
	{
		for (int i = 0; i < pendingFormulas.Count; i++)
		{
			PendingFormulas entry = pendingFormulas[i];
			if (entry.firstFormula != null)
			{
				entry.rule.ReadFormula(reader, 1, row, column, entry.firstFormula);
			}
			if (entry.secondFormula != null)
			{
				entry.rule.ReadFormula(reader, 2, row, column, entry.secondFormula);
			}
		}
	}

	/// <summary>
	/// Writes the queued blocks as x14:conditionalFormatting elements.
	/// </summary>
	internal void WriteExtensionBlocks(XmlPartWriter writer)
	{
		for (int i = 0; i < extensionBlocks.Count; i++)
		{
			extensionBlocks[i].Write(writer);
		}
	}

	/// <summary>
	/// Starts the conditional formats of another sheet: the blocks queued for the sheet before are
	/// dropped.
	/// </summary>
	internal void BeginSheet()
	{
		extensionBlocks.Clear();
	}

	/// <summary>
	/// Number of blocks waiting for the sheet's extension list.
	/// </summary>
	internal int GetExtensionBlockCount()
	{
		return extensionBlocks.Count;
	}

	/// <summary>
	/// Queues a block for the extension list; its extension rules are added to the entry returned.
	/// </summary>
	internal PartContext.cp QueueBlock(Worksheet.RuleComparer.ConditionalFormat.ConditionRule block)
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

		internal void AddRule(Worksheet.RuleComparer.ConditionalFormat format, Worksheet.RuleComparer.ConditionalFormat.ConditionFlags kind)
		{
			rules.Add(format);
			kinds.Add(kind);
		}

		/// <summary>
		/// The rules are written relative to the top-left corner of the block's areas, the sqref
		/// after them.
		/// </summary>
		internal void Write(XmlPartWriter writer)
		{
			writer.WriteStartElement("x14", "conditionalFormatting");
			writer.GetXmlWriter().WriteAttributeString("xmlns", "xm", null, OpenXmlPackage.XmNamespace);
			AreaGrid areas = block.GetAreas();
			GridRect bounds = default(GridRect);
			areas.GetBounds(ref bounds);
			for (int i = 0; i < rules.Count; i++)
			{
				rules[i].WriteExtensionRule(writer, kinds[i], bounds.MinRow, bounds.MinColumn);
			}
			writer.GetXmlWriter().WriteStartElement("xm", "sqref", null);
			areas.WriteSqref(writer, out int row, out int column);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	private sealed class PendingFormulas
	{
		internal readonly Worksheet.RuleComparer.ConditionalFormat rule;
		internal readonly string firstFormula;
		internal readonly string secondFormula;

		internal PendingFormulas(Worksheet.RuleComparer.ConditionalFormat rule, string firstFormula, string secondFormula)
		{
			this.rule = rule;
			this.firstFormula = firstFormula;
			this.secondFormula = secondFormula;
		}
	}
}
