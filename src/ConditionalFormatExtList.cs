/*
 * Holds conditional-format rule objects and writes them: loose entries carrying up to two formula
 * strings, a lookup of rules keyed by the string each rule's 쀾 returns, and groups that tie rules
 * with a kind to one range. WriteEntries hands each loose entry's formulas to the rule's 븹 method,
 * and WriteGroups emits one x14 conditionalFormatting element per group, with its rules followed
 * by an xm:sqref element. Each collection is created on first use. Reset and Finish both empty all
 * three collections but keep them.
 */
using System.Collections.Generic;

internal class ConditionalFormatExtList
{
	internal class FormatEntry
	{
		private ConditionalFormatExtList owner;

		private sg_썀.ho.hp rule;

		private sg_썀.ho.hp.hu kind;

		private string firstFormula;

		private string secondFormula;

		internal void SetOwner(ConditionalFormatExtList value)
		{
			owner = value;
		}

		internal sg_썀.ho.hp GetRule()
		{
			return rule;
		}

		internal void SetRule(sg_썀.ho.hp value)
		{
			rule = value;
		}

		internal sg_썀.ho.hp.hu GetKind()
		{
			return kind;
		}

		internal void SetKind(sg_썀.ho.hp.hu value)
		{
			kind = value;
		}

		internal string GetFirstFormula()
		{
			return firstFormula;
		}

		internal void SetFirstFormula(string value)
		{
			firstFormula = value;
		}

		internal string GetSecondFormula()
		{
			return secondFormula;
		}

		internal void SetSecondFormula(string value)
		{
			secondFormula = value;
		}

		internal FormatEntry(ConditionalFormatExtList owner, sg_썀.ho.hp rule)
		{
			SetOwner(owner);
			SetRule(rule);
			// Every entry starts with kind 븹. FormatGroup.Add overwrites it, while entries made by
			// AddEntry keep it.
			SetKind(sg_썀.ho.hp.hu.븹);
		}

		/// <summary>
		/// The first formula goes to the rule with slot 1 and the second with slot 2. A null
		/// formula is skipped, so an entry with only a first formula makes one call.
		/// </summary>
		internal void WriteFormulas(sg_셆 writer, int row, int column)
		{
			if (GetFirstFormula() != null)
			{
				GetRule().븹(writer, 1, row, column, GetFirstFormula());
			}
			if (GetSecondFormula() != null)
			{
				GetRule().븹(writer, 2, row, column, GetSecondFormula());
			}
		}

		/// <summary>
		/// Unlike WriteFormulas, this passes the entry's kind to the rule instead of formulas.
		/// </summary>
		internal void Write(XmlPartWriter writer, int row, int column)
		{
			GetRule().븹(writer, GetKind(), row, column);
		}
	}

	internal class FormatGroup
	{
		private List<FormatEntry> entries;

		private ConditionalFormatExtList owner;

		private sg_썀.ho.hp.hv range;

		internal ConditionalFormatExtList GetOwner()
		{
			return owner;
		}

		internal void SetOwner(ConditionalFormatExtList value)
		{
			owner = value;
		}

		internal sg_썀.ho.hp.hv GetRange()
		{
			return range;
		}

		internal void SetRange(sg_썀.ho.hp.hv value)
		{
			range = value;
		}

		internal int GetCount()
		{
			return entries.Count;
		}

		internal FormatGroup(ConditionalFormatExtList owner, sg_썀.ho.hp.hv range)
		{
			SetOwner(owner);
			SetRange(range);
		}

		/// <summary>
		/// Each entry takes the list's owner, not the group. Every call appends, even for a rule
		/// already in the group.
		/// </summary>
		internal void Add(sg_썀.ho.hp rule, sg_썀.ho.hp.hu kind)
		{
			if (entries == null)
			{
				entries = new List<FormatEntry>();
			}
			FormatEntry entry = new FormatEntry(GetOwner(), rule);
			entry.SetKind(kind);
			entries.Add(entry);
		}

		internal void Write(XmlPartWriter writer)
		{
			// The xm prefix is declared on this element so that the sqref element written after
			// the rules can use it.
			writer.WriteStartElement("x14", "conditionalFormatting");
			writer.GetXmlWriter().WriteAttributeString("xmlns", "xm", null, sg_섄.뿛);
			sg_읠 bounds;
			bounds = default(sg_읠);
			// The range's reference fills bounds, and the two values read from it become the row
			// and column arguments for every entry's Write.
			sg_쁵 reference = GetRange().뻿();
			reference.비(ref bounds);
			int first = bounds.뺽();
			int last = bounds.뼕();
			for (int i = 0; i < GetCount(); i++)
			{
				entries[i].Write(writer, first, last);
			}
			writer.GetXmlWriter().WriteStartElement("xm", "sqref", (string)null);
			// first and last are reused here only as out arguments; their values after this call
			// are not read.
			reference.븹(writer, out first, out last);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Loose entries from AddEntry, written by WriteEntries; they are kept apart from the entries
	/// owned by each group.
	/// </summary>
	private List<FormatEntry> entries;

	private List<FormatGroup> groups;

	private Dictionary<string, sg_썀.ho.hp> rulesById;

	internal int GetGroupCount()
	{
		if (groups == null)
		{
			return 0;
		}
		return groups.Count;
	}

	internal void AddEntry(sg_썀.ho.hp rule, string firstFormula, string secondFormula)
	{
		if (entries == null)
		{
			entries = new List<FormatEntry>();
		}
		FormatEntry entry = new FormatEntry(this, rule);
		entry.SetFirstFormula(firstFormula);
		entry.SetSecondFormula(secondFormula);
		entries.Add(entry);
	}

	/// <summary>
	/// Dictionary.Add throws when a rule with the same 쀾 key is already stored, so each key can be
	/// registered once between clears.
	/// </summary>
	internal void AddRule(sg_썀.ho.hp rule)
	{
		if (rulesById == null)
		{
			rulesById = new Dictionary<string, sg_썀.ho.hp>();
		}
		rulesById.Add(rule.쀾(), rule);
	}

	internal FormatGroup AddGroup(sg_썀.ho.hp.hv range)
	{
		if (groups == null)
		{
			groups = new List<FormatGroup>();
		}
		FormatGroup group = new FormatGroup(this, range);
		groups.Add(group);
		return group;
	}

	/// <summary>
	/// Returns null both before any rule has been added and when the id is absent.
	/// </summary>
	internal sg_썀.ho.hp FindRule(string id)
	{
		sg_썀.ho.hp value;
		if (rulesById != null && rulesById.TryGetValue(id, out value))
		{
			return value;
		}
		return null;
	}

	internal void Reset()
	{
		ClearAll();
	}

	internal void Finish()
	{
		ClearAll();
	}

	/// <summary>
	/// Empties only the loose entries; rules and groups stay, unlike ClearAll.
	/// </summary>
	internal void ClearEntries()
	{
		if (entries != null)
		{
			entries.Clear();
		}
	}

	internal void WriteEntries(sg_셆 writer, int row, int column)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			entries[i].WriteFormulas(writer, row, column);
		}
	}

	internal void WriteGroups(XmlPartWriter writer)
	{
		for (int i = 0; i < GetGroupCount(); i++)
		{
			groups[i].Write(writer);
		}
	}

	/// <summary>
	/// The lists are emptied rather than set to null, so they are not rebuilt on next use.
	/// </summary>
	private void ClearAll()
	{
		if (entries != null)
		{
			entries.Clear();
		}
		if (rulesById != null)
		{
			rulesById.Clear();
		}
		if (groups != null)
		{
			groups.Clear();
		}
	}
}
