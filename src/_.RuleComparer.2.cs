using System;
using System.Collections.Generic;
using System.Diagnostics;

using SpreadsheetGear;

internal partial class Worksheet : 戅, IWorksheet, 豱
{
	internal partial class RuleComparer : IComparer<RuleComparer.ConditionalFormat>
	{
		internal partial class ConditionalFormat
		{
			private sealed partial class CfRuleState
			{
				internal void 뽔()
				{
					// Extended rule content is read only while isExtended is true; otherwise the
					// element is skipped.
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
								潴 style = rule.GetSettings().횩().TakeSpare();
								style.쀉(element);
								// The parsed style is passed through Intern and the result is
								// kept, so the rule holds the returned instance, not the one first
								// parsed.
								style = rule.GetSettings().횩().Intern(style);
								((SharedItem<潴, 潴.DifferentialFormatCollection>)style).AddReference();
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
						return;
					}
					element.SkipElement();
				}
			}

			private sealed class ExtensionReader
			{
				public StyleElementReader reader;
				public ConditionalFormat rule;

				internal void 쀉()
				{
					ExtensionUriReader uriReader = new ExtensionUriReader();
					uriReader.owner = this;
					if (reader.LocalName() == "ext")
					{
						uriReader.state = ExtensionState.None;
						reader.ForEachAttribute(new SimpleCallback(uriReader.뽔));
						// The id element is read only when the extension URI matched the expected
						// value.
						if (uriReader.state == ExtensionState.Other)
						{
							reader.ReadChildren(OpenXmlPackage.X14Namespace, new SimpleCallback(this.뽔));
							return;
						}
						reader.SkipElement();
						return;
					}
					reader.ThrowCorrupt();
				}

				internal void 뽔()
				{
					if (reader.LocalName() == "id")
					{
						rule.identifier = ((global::XmlPartReader)reader).ReadText();
						reader.GetContext().뽔(rule);
						return;
					}
					((global::XmlPartReader)reader).SkipIgnorable();
				}
			}

			private sealed class ExtensionUriReader
			{
				public ExtensionState state;
				public ExtensionReader owner;

				internal void 뽔()
				{
					if (owner.reader.CurrentLocalName() == "uri")
					{
						// Only this exact URI marks the extension that carries the rule id.
						if (((global::XmlPartReader)owner.reader).GetValue() == "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}")
							state = ExtensionState.Other;
					}
					else
						((global::XmlPartReader)owner.reader).CheckAttribute();
				}
			}

			internal enum ConditionFlags : int
			{
				뽔 = 0,
				쀉 = 1,
				삾 = 2,
			}
		}

		internal class CellContext : 簮, 糣<CellContext>
		{
			[System.Runtime.CompilerServices.SpecialName]
			internal int 셳()
			{
				return row;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal int 쀉()
			{
				return column;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal 咖<ConditionalFormat> 뽔()
			{
				return 얱;
			}
			internal CellContext()
			{
			}
			internal CellContext(int row, int column)
			{
				뽔(row, column);
			}

			internal void 뽔(ConditionalFormat rule)
			{
				if (얱 == null)
					얱 = new 咖<ConditionalFormat>(1);
				얱.식(rule);
			}

			public override int GetHashCode()
			{
				// Column times 2^20 plus row gives a unique key for rows below 1048576, so row 5
				// of column 2 hashes to 2097157.
				return column * 1048576 + row;
			}

			public bool 壔(CellContext other)
			{
				return (
					row == other.row &&
					column == other.column
					);
			}

			private int row;
			private short column;
			internal bool 삾;
			internal SpreadsheetGear.Color color;
			internal double 숨;
			internal double 식;
			internal bool 쎒;
			internal bool 쑇;
			internal SpreadsheetGear.Icon 쓼;
			private 咖<ConditionalFormat> 얱;

			internal void 뽔(int row, int column)
			{
				this.row = row;
				this.column = (short)column;
			}

			internal class CellKeyTable : 綘<CellContext>.뽔
			{
				internal CellKeyTable() : base(7) {}

				internal CellContext 뽔(int row, int column)
				{
					// Reuses one probe object for lookups so no CellContext is allocated per
					// query; the lookup is not reentrant.
					probe.뽔(row, column);
					return this[probe];
				}

				private CellContext probe = new CellContext();
			}
		}

		private enum SheetPart : uint
		{
			뽔 = 0,
			쀉 = 1,
			삾 = 2,
		}

		internal struct CellChange
		{
			[Conditional("DEBUG")]
			internal void 뽔(int row, int column)
			{
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal bool 뽔()
			{
				// True when any bit of the low 16 bits of 셳 is set.
				return (ushort)셳 != 0;
			}

			internal 咖<ConditionalFormat> entries;
			internal 䈴<CellContext.CellKeyTable> 쀉;
			internal CellContext.CellKeyTable 삾;
			internal AreaOperation 셳;
			internal AreaOperation 숨;
		}

		private sealed class ConditionalFormatReader
		{
			public StyleElementReader reader;
			public RuleComparer 쀉;

			internal void 뽔()
			{
				if (reader.LocalName() == "conditionalFormatting")
					쀉.ReadExtRule(reader);
				else
					((global::XmlPartReader)reader).SkipIgnorable();
			}
		}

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
internal struct 䈴<T> where T : class
{
	private T item;

	internal T 쀉()
	{
		return item;
	}

	internal void 뽔(T value)
	{
		item = value;
	}

	internal void 쀉(T value)
	{
		item = value;
	}
}
