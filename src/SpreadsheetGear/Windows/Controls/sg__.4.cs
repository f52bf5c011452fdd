/*
 * Reads an XML package part whose markup uses the VML and Office namespaces listed below, and
 * turns attribute strings into shape settings. The constructor passes the base reader settings
 * whose name table is preloaded with those URIs, and keeps the owning sg_섄 and the part for
 * relationship lookups. The parsers for booleans, lengths, colors, gradients and style strings
 * share the auf cursor and the buffer field. Each one reloads auf or clears buffer before it
 * reads, so calls must not overlap. Positions and sizes go either straight to a node or through
 * the coordinate frames of the sg_섏 state taken from the owner.
 */
using System;
using RENNOTIA;
using SG.IO.Packaging;
using _sg = SG.sg_문;
using System.Xml;

namespace SpreadsheetGear.Windows.Controls
{
	internal class sg_섰 : XmlPartReader, IDisposable
	{
		internal static readonly string bgy = "urn:schemas-microsoft-com:vml";
		internal static readonly string 빻 = "urn:schemas-microsoft-com:office:office";
		internal static readonly string 뺆 = "urn:schemas-microsoft-com:office:excel";

		internal static readonly string[] 뺑 = new string[]{bgy,빻,뺆};

		#region Constructor

		internal sg_섰(sg_섄 owner, RENNOTIA.IO.Packaging.IPackagePart part, System.IO.Stream stream) : base(stream, 븹(), owner.뽁())
		{
			this.owner = owner;
			this.part = part;
		}
		#endregion

		#region Public Properties.

		internal sg_섏 빰()
		{
			return 빥().뺆();
		}

		internal sg_섄 빥()
		{
			return owner;
		}

		internal sg_즽 빚()
		{
			return metrics;
		}

		internal sg_퍝 빏()
		{
			return 비().뻿();
		}

		internal sg_팦.eu.ev 비()
		{
			return sheet;
		}

		/// <summary>
		/// Must run before any "px" length is parsed, because metrics comes from the new sheet
		/// here. It also resets the shared sg_섏 state with false, which keeps its name and id maps.
		/// </summary>
		internal void 븹(sg_팦.eu.ev value)
		{
			sheet = value;
			metrics = value.뻈().삷();
			빰().븹(false);
		}
		#endregion

		#region HTML Parsing Methods

		/// <summary>
		/// Matching on the current Value is case-sensitive. "t" and "true" give true, "f" and
		/// "false" give false, and anything else, even "True", gives defaultValue.
		/// </summary>
		internal bool 비(bool defaultValue)
		{
			switch (GetReader().Value)
			{
				case "t":
				case "true": return true;
				case "f":
				case "false": return false;
				default: return defaultValue;
			}
		}

		/// <summary>
		/// An empty element, missing text, or text that TryReadBoolean rejects all give
		/// defaultValue.
		/// </summary>
		internal bool 븹(bool defaultValue)
		{
			bool result;
			if (!(GetReader().IsEmptyElement) && (ReadToText())) if (((base.TryReadBoolean(out result)))) return result;
			return defaultValue;
		}
		/// <summary>
		/// The id is the integer after the first "_s". A missing match gives -1+2=1 and a match at
		/// index 0 gives 2, so both are rejected. For "x_s12" parsing starts at 3 and id is 12.
		/// </summary>
		internal bool 븹(string text, out int id)
		{
			int iStartPos = text.IndexOf("_s") + 2;

			if (iStartPos > 2)
			{
				auf.븹(text, iStartPos, text.Length - iStartPos);

				if ((auf.빏(out id)))
					return true;
			}

			id = 0;
			return false;
		}

		/// <summary>
		/// Setting i to 0 stops the backward scan at the first non-unit character, so "12.5pt"
		/// splits into "12.5" and "pt". cm, mm, in and pc are scaled to points with the constants
		/// below and pt is kept, so "1in" and "2.54cm" both give 72. px goes through the sheet
		/// metrics. emu and a bare number both go through sg_팼.비. An unlisted unit such as "ex"
		/// returns false.
		/// </summary>
		internal bool 븹(string text, out double value)
		{
					  int units_len = 0;
					  int len = text.Length;
					  int length;
					  int i;

			for (i = len; i-- > 0; )
			{
				switch (text[i])
				{
					case 'c':
					case 'e':
					case 'i':
					case 'm':
					case 'n':
					case 'p':
					case 't':
					case 'u':
					case 'x': units_len++; break;
					default: i = 0; break;
				}
			}

			length = len - units_len;

			auf.븹(text, 0, length);
			value = 0;

			if ((auf.비(ref value)))
			{
				if (units_len > 0)
				{
					buffer.뺲(0);
					buffer.비(text, length, units_len);

					switch (buffer.ToString())
					{
						case "pt": break;
						case "cm": value = value / CentimetersPerInch * PointsPerInch; break;
						case "mm": value = value / MillimetersPerCentimeter / CentimetersPerInch * PointsPerInch; break;
						case "in": value = value * PointsPerInch; break;
						case "pc": value = value * PointsPerPica; break;
						case "px": value = 빚().빏((int)value); break;
						case "emu": value = sg_팼.비((uint)value); break;
						default: return false;
					}
				}
				else
					value = sg_팼.비((uint)value);

				return true;
			}

			return false;
		}

		/// <summary>
		/// A number with an f suffix is kept as read, and a plain number is passed through sg_팼.븹
		/// as a float.
		/// </summary>
		internal bool 븹(string text, out uint value)
		{
			auf.빥(text);

			if ((auf.븹(out value)))
			{
				if (!(auf.빚("f")))
					value = sg_팼.븹((float)value);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Reads two numbers from the node text, such as "10,20". The comma check's result is
		/// unused. If either number fails, both outputs are 0.
		/// </summary>
		internal bool 븹(out double first, out double second)
		{
			auf.븹(GetReader(), false);

			double wVal = 0;
			if ((auf.비(ref wVal)))
			{
				auf.빚(",");
				auf.뺑();

				double hVal = 0;
				if ((auf.비(ref hVal)))
				{
					first = wVal;
					second = hVal;
					return true;
				}
			}

			first = second = 0;
			return false;
		}

		/// <summary>
		/// True only for a number followed by '%'; for example, "50%" gives 50.
		/// </summary>
		internal bool 비(out uint value)
		{
			auf.븹(GetReader(), false);
			return auf.븹(out value) && '%' == auf.뽁();
		}

		internal bool 븹(out uint value)
		{
			auf.븹(GetReader(), false);
			return 븹(ref auf, out value);
		}

		/// <summary>
		/// Tries the forms in this order: a trailing "[n]", "#" hex, "fill", "none", then a
		/// case-sensitive name.
		/// </summary>
		bool 븹(ref sg_잢 reader, out uint value)
		{
			if (']' == reader[reader.뼠() - 1])
			{
				int iStart = reader.빚('[');

				if (-1 != iStart)
				{
					reader.븹(iStart + 1);
					uint tree;

					if ((reader.븹(out tree)))
					{
						value = tree | sg_팼.fsi;
						return true;
					}
				}
			}
			else if (reader.빚("#"))
			{
				int iRGB;
				if ((reader.비(out iRGB)))
				{
					// The hex value is read as 0xRRGGBB and repacked with red in the low byte, so
					// 0x112233 becomes 0x332211. Named colors below use the same layout.
					int r = (iRGB >> 16) & 0xFF;
					int g = (iRGB >> 8) & 0xFF;
					int b = iRGB & 0xFF;
					value = (uint)r | (uint)g << 8 | (uint)b << 16;
					return true;
				}
			}
			else if (reader.빚("fill"))
			{
				// An optional darken or lighten keyword picks the modifier, and a number after "("
				// sets its amount. The branch returns true even when neither follows.
				sg_팼.뻈 cpVar = new sg_팼.뻈(sg_팼.뻓.븹(0x10000000u));
				cpVar.븹(sg_팼.뻈.all.븹);

				reader.뺑();
				if (reader.빚("darken"))
					cpVar.븹(sg_팼.뻈.alm.비);
				else if (reader.빚("lighten"))
					cpVar.븹(sg_팼.뻈.alm.빏);

				reader.뺑();
				int percent_val;
				if (reader.빚("(") && reader.빏(out percent_val))
					cpVar.븹(percent_val);

				value = sg_팼.뻈.븹(cpVar);
				return true;
			}
			else if (reader.빚("none"))
			{
				// Differs from every '#' or named result, because those fit in 24 bits.
				value = uint.MaxValue;
				return true;
			}
			else
			{
				SpreadsheetGear.Color color;

				switch (reader.ToString())
				{
					case "black":		color = SpreadsheetGear.Colors.Black; break;
					case "silver":		color = SpreadsheetGear.Colors.Silver; break;
					case "gray":		color = SpreadsheetGear.Colors.Gray; break;
					case "white":		color = SpreadsheetGear.Colors.White; break;
					case "maroon":		color = SpreadsheetGear.Colors.Maroon; break;
					case "red":			color = SpreadsheetGear.Colors.Red; break;
					case "purple":		color = SpreadsheetGear.Colors.Purple; break;
					case "fuchsia":		color = SpreadsheetGear.Colors.Fuchsia; break;
					case "green":		color = SpreadsheetGear.Colors.Green; break;
					case "lime":		color = SpreadsheetGear.Colors.Lime; break;
					case "olive":		color = SpreadsheetGear.Colors.Olive; break;
					case "yellow":		color = SpreadsheetGear.Colors.Yellow; break;
					case "navy":		color = SpreadsheetGear.Colors.Navy; break;
					case "blue":		color = SpreadsheetGear.Colors.Blue; break;
					case "teal":		color = SpreadsheetGear.Colors.Teal; break;
					case "aqua":		color = SpreadsheetGear.Colors.Aqua; break;
					/* System Colors */
					case "buttonFace":	color = SpreadsheetGear.SystemColors.븹; break;
					case "infoBackground": color = SpreadsheetGear.SystemColors.뺆; break;
					case "window":		color = SpreadsheetGear.SystemColors.Window; break;
					case "windowText":	color = SpreadsheetGear.SystemColors.WindowText; break;
					default:
					{
						color = SpreadsheetGear.Colors.hav;
						break;
					}
				}

				// Unknown names fall to Colors.hav, and only a non-empty color counts as success.
				if (!color.IsEmpty)
				{
					value = color.R | (uint)color.G << 8 | (uint)color.B << 16;
					return true;
				}
			}

			value = 0;
			return false;
		}

		/// <summary>
		/// Parses ';'-separated stops, each an offset and a color, such as "0 red;1 blue". An f
		/// suffix sends the offset through sg_팼.빏. A stop whose color fails is skipped, and a
		/// missing offset ends the list. With no stops, gradient is null.
		/// </summary>
		internal bool 븹(out sg_팼 gradient)
		{
			auf.븹(GetReader(), false);
			int length = auf.뼶();
			sg_쌉<sg_팼.alg> mArray = new sg_쌉<sg_팼.alg>(3);

			while (true)
			{
				uint offset;

				if (!(auf.븹(out offset)))
					break;

				float position = auf.빚("f") ? sg_팼.빏(offset) : offset;

				auf.뺑();
				// The color is read only up to the next ';'. With no ';', endPos equals the saved
				// length, so the loop ends after this stop.
				int end = auf.빚(';');
				int endPos = (-1 != end) ? auf.뼫() + end : length;

				auf.빏(endPos);
				uint argb;
				if ((븹(ref auf, out argb)))
				{
					sg_팼.alg dpVar = new sg_팼.alg();
					dpVar.븹(sg_팼.뻓.븹(argb), position);
					mArray.빚(dpVar);
				}

				if (auf.뼶() >= length) break;

				auf.빏(length);
				auf.비(endPos + 1);
				auf.뺑();
			}

			if (mArray.빰() > 0)
			{
				sg_팼.ale bpVar = new sg_팼.ale(mArray.빰());

				for (int i = 0; i < mArray.빰(); i++)
					bpVar.븹((sg_팼.alh)mArray[i]);

				gradient = new sg_팼((sg_팼.뻴)(ushort)407, bpVar.븹());

				return true;
			}

			gradient = null;
			return false;
		}

		/// <summary>
		/// Parses "name:value;..." text with every space dropped. A value is taken at ';' or at the
		/// end of the text, and each complete pair is applied and then cleared. Properties that are
		/// absent stay 0.
		/// </summary>
		internal void 빏(string styleText, sg_팦.eu node)
		{
			/* Options
			 * - left
			 * - top
			 * - width
			 * - height
			 */

			int posV = 0;
			int lenV = styleText.Length;
			string style = string.Empty;
			string val = string.Empty;
			double wLeft = 0;
			double wTop = 0;
			double wWidth = 0;
			double wHeight = 0;

			buffer.뺲(0);
			while (posV < lenV)
			{
				char c = styleText[posV++];

				switch (c)
				{
					case ':': // Style name separator.
					{
						style = buffer.ToString();
						buffer.뺲(0);
						break;
					}
					case ';': // Style value separator.
					{
						val = buffer.ToString();
						break;
					}
					case ' ': break;
					default:
					{
						buffer.빏(c);
						break;
					}
				}

				if (posV == lenV)
					val = buffer.ToString();

				if ((val.Length > 0) && (style.Length > 0))
				{
					// Child nodes read left, top, width and height as plain numbers. Top-level
					// nodes read margin-left, margin-top, width and height through the
					// unit-converting length parser, and also read visibility.
					if (node.IsChild)
					{
					switch (style)
					{
						case "left": base.TryParseDouble(val, out wLeft); break;
						case "top": base.TryParseDouble(val, out wTop); break;
						case "width": base.TryParseDouble(val, out wWidth); break;
						case "height": base.TryParseDouble(val, out wHeight); break;
					}
				}
					else
					{
						switch (style)
						{
							case "margin-left": this.븹(val, out wLeft); break;
							case "margin-top": this.븹(val, out wTop); break;
							case "width": this.븹(val, out wWidth); break;
							case "height": this.븹(val, out wHeight); break;
							case "visibility": node.빥(val == "visible"); break;
				}
					}

			buffer.뺲(0);
			style = val = string.Empty;
		}
			}

			// A child stores position and size as fractions of the top frame. When node.뾯() is
			// true, the top frame is popped first so the one beneath is used, and it is pushed
			// back afterwards.
			if (node.IsChild)
			{
				sg_섏 cpVar = 빰();

				sg_섏.cf cpVar2 = node.뾯() ? cpVar.븹() : null;
				sg_섏.cf cpVar3 = cpVar.뺽();

				cpVar3.비(node, wLeft, wTop);
				cpVar3.븹(node, wWidth, wHeight);

				if (node.뾯())
					cpVar.븹(cpVar2);
			}
			else node.비().븹(wLeft, wTop, wWidth, wHeight);
		}

		/// <summary>
		/// Pairs are applied in order, so "layout-flow:vertical;mso-layout-flow-alt:bottom-to-top"
		/// ends as Upward. mso-fit-shape-to-text is set true only for "t" and false for any other
		/// value.
		/// </summary>
		internal void 비(string styleText, sg_팦.eu node)
		{
			sg_팱 cpVar = node.빰();
			sg_팼.aea cpVar2 = node.쳠();

			int posV = 0;
			int lenV = styleText.Length;
			string style = string.Empty;
			string val = string.Empty;

			buffer.뺲(0);
			while (posV < lenV)
			{
				char c = styleText[posV++];

				switch (c)
				{
					case ':': // Style name separator.
					{
						style = buffer.ToString();
						buffer.뺲(0);
						break;
					}
					case ';': // Style value separator.
					{
						val = buffer.ToString();
						break;
					}
					case ' ': break;
					default:
					{
						buffer.빏(c);
						break;
					}
				}

				if (posV == lenV)
					val = buffer.ToString();

				if ((val.Length > 0) && (style.Length > 0))
				{
					switch (style)
					{
						case "layout-flow":
						{
							if (val == "vertical")
								cpVar.븹(SpreadsheetGear.Shapes.TextOrientation.Downward);

							break;
						}

						case "mso-layout-flow-alt":
						{
							switch (val)
							{
								case "bottom-to-top": cpVar.븹(SpreadsheetGear.Shapes.TextOrientation.Upward); break;
								case "top-to-bottom": cpVar.븹(SpreadsheetGear.Shapes.TextOrientation.Vertical); break;
							}

							break;
						}

						case "mso-fit-shape-to-text":
						{
							cpVar2.빏(val == "t");
							break;
						}
					}

					buffer.뺲(0);
					style = val = string.Empty;
				}
			}
		}

		/// <summary>
		/// The first three comma-separated lengths fill three inset keys in order, and the fourth
		/// and any later entries all write the fourth key. An empty entry still advances the slot,
		/// so ",5pt" fills the second. An entry that fails to parse is dropped.
		/// </summary>
		internal void 븹(string insetText, sg_팦.eu node)
		{
			sg_팼.aea cpVar = node.쳠();

			int posV = 0;
			int listCount = -1;
			int lenV = insetText.Length;
			string indent = string.Empty;

			buffer.뺲(0);
			while (posV < lenV)
			{
				char c = insetText[posV++];

				bool done = false;

				switch (c)
				{
					case ' ': break;
					case ',': done = true; break;
					default: buffer.빏(c); break;
				}

				if (posV == lenV)
					done = true;

				if (done)
				{
					indent = buffer.ToString();
					listCount++;
				}

				if (indent.Length > 0)
				{
					double wResult;
					if ((this.븹(indent, out wResult)))
					{
						
						sg_팼.뻴 currentInset;
				switch (listCount)
				{
							case 0: currentInset = sg_팼.뻴.뺜; break;
							case 1: currentInset = sg_팼.뻴.뺧; break;
							case 2: currentInset = sg_팼.뻴.뺲; break;
							default: currentInset = sg_팼.뻴.뺽; break;
				}

						cpVar.빏(currentInset, sg_팼.비(wResult));
					}

			buffer.뺲(0);
			indent = string.Empty;
		}
			}
		}

		/// <summary>
		/// Each number n is looked up at n-1 in sheet.뼊(). If an entry is found, n is replaced by
		/// sheet.비(); otherwise n-1 is registered with sheet.븹. The result is added to the sg_섏 id
		/// list with its flag set.
		/// </summary>
		internal void 븹(string text, sg_팦.eu.ev sheet)
		{
			int posV = 0;
			int lenV = text.Length;

			bool done = false;

			buffer.뺲(0);
			while (posV < lenV)
			{
				char c = text[posV++];

				done = false;

				switch (c)
				{
					case ' ': break;
					case ',': done = true; break;
					default: buffer.빏(c); break;
				}

				if (posV == lenV)
					done = true;

				if (done && (buffer.뻿() > 0))
				{
					int colVal;
					if ((븹(buffer, out colVal)))
					{
						int c1 = colVal - 1;

						if (null != sheet.뼊().비(c1))
							colVal = sheet.비();
						else
							sheet.븹(c1);

						빰().븹(colVal, true);	
					}

			buffer.뺲(0);
		}
			}
		}

		/// <summary>
		/// For "100,200", width is 100 and height is 200, and the method returns as soon as the
		/// second number is read. With only one number, false is returned but width keeps that
		/// number.
		/// </summary>
		internal bool 븹(string text, out double width, out double height)
		{
			width = height = 0;

			int posV = 0;
			bool bLeft = false;
			int lenV = text.Length;
			bool done;

			buffer.뺲(0);
			while (posV < lenV)
			{
				char c = text[posV++];

				done = false;
				switch (c)
				{
					case ' ': break;
					case ',': done = true; break;
					default: buffer.빏(c); break;
				}

				if (posV == lenV)
					done = true;

				if (done && (buffer.뻿() > 0))
				{
					int val;
					if ((븹(buffer, out val)))
					{
						if (bLeft)
						{
							height = val;
							return true;
						}
						else
						{
							width = val;
							bLeft = true;
						}
					}

			buffer.뺲(0);
		}
			}

			return false;
		}

		/// <summary>
		/// Resolves the target against this part's URI through the owner. An unknown id goes to
		/// ThrowCorrupt.
		/// </summary>
		internal Uri 븹(string relationshipId)
		{
			IPackageRelationship rel = part.GetRelationship(relationshipId);
			if (rel != null)
			{ Uri uri = rel.TargetUri; return 빥().븹(part.Uri, uri); }
			else
			{ ThrowCorrupt(); return null; }
		}
		#endregion

		#region Cleanup

		public override void Dispose()
		{
			base.Dispose();
			owner = null;
			part = null;
		}
		#endregion

		#region Members

		const double PointsPerInch = 72;
		const double CentimetersPerInch = 2.54;
		const double MillimetersPerCentimeter = 10;
		const double PointsPerPica = 12;

		sg_섄 owner;
		IPackagePart part;
		sg_팦.eu.ev sheet;
		sg_즽 metrics;

		sg_잗 buffer = sg_잗.dzn;

		/// <summary>
		/// Preloading the URIs makes the reader return these same atomized string instances for
		/// them.
		/// </summary>
		static XmlReaderSettings 븹()
		{
			System.Xml.NameTable nameTable = new System.Xml.NameTable();

			븹(nameTable, bgy);
			븹(nameTable, 빻);
			븹(nameTable, 뺆);


			return new System.Xml.XmlReaderSettings() { NameTable = nameTable};
		}

		private static void 븹(System.Xml.NameTable nameTable, string value)
		{
			nameTable.Add(value);

		}
		#endregion
	}
}
