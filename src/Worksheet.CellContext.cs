/*
 * Parses the children of a conditional-formatting rule and of its extension list, and holds
 * per-cell conditional-format results keyed by row and column. CfRuleState.OnElement reads formula
 * text, a differential style and color-scale, data-bar or icon-set settings into the rule while
 * isExtended holds. ExtensionReader reads the x14 children of an ext element only when its uri
 * attribute matches a fixed value, and an id child there names the rule and registers it with the
 * reader's context. CellContext hashing and equality use only row and column, so CellKeyTable can
 * find a cell through one reused probe.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using SpreadsheetGear;

internal partial class Worksheet : CellTable, IWorksheet, ITabColorOwner
{
	internal partial class RuleComparer : IComparer<RuleComparer.ConditionalFormat>
	{
		internal partial class ConditionalFormat
		{
			private sealed partial class CfRuleState
			{
				/// <summary>
				/// Runs once per child element. While isExtended is true it dispatches on the local
				/// name; once it is false, every further element is skipped whole, whatever its
				/// name. position counts only f elements.
				/// </summary>
				internal void OnElement()
				{
					if (isExtended)
					{
						switch (element.LocalName())
						{
							case "f":
								// The first two f elements fill name and value; the third clears
								// isExtended and skips itself, and any after that are skipped as
								// well.
								switch (position++)
								{
									case 0: name = element.ReadElementText(); break;
									case 1: value = element.ReadElementText(); break;
									case 2: isExtended = false; element.SkipElement(); break;
									default: element.ThrowCorrupt(); break;
								}
								break;

							case "dxf":
								DifferentialFormat style = rule.GetSettings().GetDifferentialFormats().TakeSpare();
								style.ReadXml(element);
								// The parsed style is passed through Intern and the result is
								// kept, so the rule holds the returned instance, not the one first
								// parsed.
								style = rule.GetSettings().GetDifferentialFormats().Intern(style);
								((SharedItem<DifferentialFormat, DifferentialFormat.DifferentialFormatCollection>)style).AddReference();
								// The reference added just above belongs to this rule's dxfStyle.
								// UpdateFlags runs after the assignment, so it sees the newly
								// interned style.
								rule.dxfStyle = style;
								rule.UpdateFlags();
								break;

							case "colorScale":
								rule.ColorScaleSettings().Read(element);
								break;

							case "dataBar":
								rule.DataBarSettings().ReadXml(element);
								break;

							case "iconSet":
								rule.IconSetSettings().ReadXml(element);
								break;

							case "extLst":
								element.SkipElement();
								break;

							default:
								((global::XmlPartReader)element).SkipIgnorable();
								break;
						}
						// Returning here keeps a child that a case above has already consumed from
						// also reaching the SkipElement below.
						return;
					}
					element.SkipElement();
				}
			}

			/// <summary>
			/// reader and rule must be set before OnExtElement is used as a callback. OnExtElement
			/// handles each child of an extension list and passes the children of a matching ext to
			/// OnIdElement.
			/// </summary>
			private sealed class ExtensionReader
			{
				public StyleElementReader reader;
				public ConditionalFormat rule;

				internal void OnExtElement()
				{
					ExtensionUriReader uriReader = new ExtensionUriReader();
					uriReader.owner = this;
					if (reader.LocalName() == "ext")
					{
						uriReader.state = ExtensionState.None;
						reader.ForEachAttribute(new SimpleCallback(uriReader.OnAttribute));
						// Only an ext whose uri attribute matched reaches ReadChildren in the x14
						// namespace. Any other ext is skipped, and a child not named ext is
						// reported corrupt.
						if (uriReader.state == ExtensionState.Other)
						{
							reader.ReadChildren(OpenXmlPackage.X14Namespace, new SimpleCallback(this.OnIdElement));
							return;
						}
						reader.SkipElement();
						return;
					}
					reader.ThrowCorrupt();
				}

				internal void OnIdElement()
				{
					if (reader.LocalName() == "id")
					{
						// The identifier is assigned before RegisterRule, so the rule is
						// registered already carrying the id text.
						rule.identifier = ((global::XmlPartReader)reader).ReadText();
						reader.GetContext().RegisterRule(rule);
						return;
					}
					((global::XmlPartReader)reader).SkipIgnorable();
				}
			}

			private sealed class ExtensionUriReader
			{
				public ExtensionState state;
				public ExtensionReader owner;

				internal void OnAttribute()
				{
					if (owner.reader.CurrentLocalName() == "uri")
					{
						if (((global::XmlPartReader)owner.reader).GetValue() == "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}")
							state = ExtensionState.Other;
					}
					else
						((global::XmlPartReader)owner.reader).CheckAttribute();
				}
			}

			internal enum ConditionFlags : int
			{
				None = 0,
				Standard = 1,
				Extension = 2,
			}
		}

		internal class CellContext : IdentityBase, IBaseEquatable<CellContext>
		{
			[System.Runtime.CompilerServices.SpecialName]
			internal int GetRow()
			{
				return row;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int GetColumn()
			{
				return column;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal FastList<ConditionalFormat> GetFormats()
			{
				return formats;
			}
			internal CellContext()
			{
			}
			internal CellContext(int row, int column)
			{
				SetCell(row, column);
			}

			/// <summary>
			/// The list is created on the first AddFormat, with capacity 1, so GetFormats returns
			/// null for a cell that never received a rule.
			/// </summary>
			internal void AddFormat(ConditionalFormat rule)
			{
				if (formats == null)
					formats = new FastList<ConditionalFormat>(1);
				formats.Add(rule);
			}

			/// <summary>
			/// The column is scaled by 1048576 (2^20) and the row is added. For row 5 and column 2
			/// the hash is 2 * 1048576 + 5 = 2097157.
			/// </summary>
			public override int GetHashCode()
			{
				return column * 1048576 + row;
			}

			public bool BaseEquals(CellContext other)
			{
				return (
					row == other.row &&
					column == other.column
					);
			}

			private int row;
			private short column;
			internal bool IsVolatile;
			internal SpreadsheetGear.Color color;
			internal double BarMinimum;
			internal double BarMaximum;
			internal bool 쎒;
			internal bool IsNegative;
			internal SpreadsheetGear.Icon Icon;
			private FastList<ConditionalFormat> formats;

			/// <summary>
			/// Changing the row or column of a context already stored in a CellKeyTable changes its
			/// hash and equality, so the cell must be set before the context is stored.
			/// </summary>
			internal void SetCell(int row, int column)
			{
				this.row = row;
				this.column = (short)column;
			}

			/// <summary>
			/// Find moves the single reused probe to the requested cell and looks it up by
			/// BaseEquals, so no context is allocated for a lookup.
			/// </summary>
			internal class CellKeyTable : HashedItem<CellContext>.ItemHashSet
			{
				internal CellKeyTable() : base(7) {}

				internal CellContext Find(int row, int column)
				{
					probe.SetCell(row, column);
					return this[probe];
				}

				private CellContext probe = new CellContext();
			}
		}

		private enum SheetPart : uint
		{
			None = 0,
			DataBar = 1,
			IconSet = 2,
		}

		internal struct CellChange
		{
			[Conditional("DEBUG")]
			internal void 뽔(int row, int column)
			{
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool HasOperation()
			{
				return (ushort)Operation != 0;
			}

			internal FastList<ConditionalFormat> entries;
			internal LendingSlot<CellContext.CellKeyTable> TableSlot;
			internal CellContext.CellKeyTable Table;
			internal AreaOperation Operation;
			internal AreaOperation FoundOperations;
		}

		/// <summary>
		/// Reader and Owner must be set before OnElement is used as a callback. Each
		/// conditionalFormatting child goes to Owner.ReadExtRule and any other child goes to
		/// SkipIgnorable.
		/// </summary>
		private sealed class ConditionalFormatReader
		{
			public StyleElementReader reader;
			public RuleComparer Owner;

			internal void OnElement()
			{
				if (reader.LocalName() == "conditionalFormatting")
					Owner.ReadExtRule(reader);
				else
					((global::XmlPartReader)reader).SkipIgnorable();
			}
		}

		/// <summary>
		/// Single bits occupy positions 0 through 8, and the combined members are their unions. For
		/// example, 왦 = 1 | 128 = 129, and 줺 = ushort.MaxValue sets all 16 bits.
		/// </summary>
		[Flags] internal enum AreaOperation : ushort
		{
			뽔   = 0,
			쀉   = (1 << 0),
			삾   = (1 << 1),
			셳   = (1 << 2),
			숨   = (1 << 3),
			식   = (1 << 4),
			쎒   = (1 << 5),
			쑇   = (1 << 6),
			쓼   = (1 << 7),
			얱   = (1 << 8),

			왦   = 쀉 | 쓼,
			윛   = 쎒 | 쑇,
			쟐   = 식 | 쎒 | 쑇 | 쓼 | 얱,
			종   = 쀉 | 삾 | 셳 | 숨,
			줺   = ushort.MaxValue,
		}
	}
}

/// <summary>
/// Lends one object: 쀉() gives the object held (null when none), 뽔(item) puts one back and
/// 쀉(item) replaces what is held (null empties it). A struct, so a field of it holds nothing until
/// something is put in.
/// </summary>
internal struct LendingSlot<T> where T : class
{
	private T item;

	internal T Get()
	{
		return item;
	}

	internal void Return(T value)
	{
		item = value;
	}

	internal void Set(T value)
	{
		item = value;
	}
}
