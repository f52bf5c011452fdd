/*
 * Models one cell fill as either a pattern fill (a pattern code with two colors) or a gradient
 * fill (a GradientFill holding position-ordered stops plus an angle or rectangle edges), and reads
 * and writes it as XML and, for gradients, as a binary record. FillFactory walks a "fills" list,
 * reading each "fill" through FillStyle.ReadXml, whose FillReader and ColorReader callbacks fill
 * the fields from child elements and attributes. SetPatternCore keeps kind, patternCode and
 * gradient in step, so a gradient object exists only for the two gradient patterns. The low three
 * FillFlags bits record which parts were given explicitly, and the Persistent bit decides whether
 * those bits count in equality and hashing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

internal class FillStyle : sg_옡<FillStyle, FillStyle.FillFactory>, sg_앛<FillStyle>
{
	internal class FillFactory : sg_옡<FillStyle, FillStyle.FillFactory>.nj
	{
		private sealed class FillListReader
		{
			public sg_셆 reader;

			public FillFactory factory;

			public FillListReader()
			{
			}

			/// <summary>
			/// Handles one child of the fills list: a "fill" element is read as a non-differential
			/// fill, and the value factory.빏 returns for it, not the freshly read object, is what
			/// gets stored. Any other element is skipped.
			/// </summary>
			internal void ReadFill()
			{
				if (reader.LocalName() == "fill")
				{
					FillStyle fill = factory.븹();
					fill.ReadXml(reader, false);
					fill = factory.빏(fill);
					reader.뼶().bfk.빚.비(fill);
				}
				else
				{
					((XmlPartReader)reader).SkipIgnorable();
				}
			}
		}

		internal FillFactory(sg_쌵 workbook)
			: base(workbook, 41)
		{
		}

		/// <summary>
		/// Clear resets the pattern to None and both colors to sg_쑴.dig before the fill is handed
		/// to 빏.
		/// </summary>
		internal FillStyle CreateEmpty()
		{
			FillStyle fill = base.븹();
			fill.Clear();
			return 빏(fill);
		}

		/// <summary>
		/// SetPatternCore is called with addDefaultStops true, so a gradient pattern starts with
		/// two stops (Background1 at 0.0 and Accent1 at 1.0) before the two colors are stored.
		/// </summary>
		internal FillStyle Create(Pattern pattern, sg_쑴 color, sg_쑴 patternColor)
		{
			FillStyle fill = base.븹();
			fill.SetPatternCore(pattern, true);
			fill.color = color;
			fill.patternColor = patternColor;
			fill.비();
			return 빏(fill);
		}

		internal override FillStyle 숭()
		{
			return new FillStyle(this, FillFlags.None);
		}

		/// <summary>
		/// The "count" attribute is optional and is passed to 빥 only when present. ReadFill is then
		/// handed to the reader as a callback for the child elements.
		/// </summary>
		internal void ReadFills(sg_셆 reader)
		{
			FillListReader listReader = new FillListReader();
			listReader.reader = reader;
			listReader.factory = this;
			int count;
			if (listReader.reader.븹("count", out count))
			{
				빥(count);
			}
			listReader.reader.븹(new SimpleCallback(listReader.ReadFill));
		}

		/// <summary>
		/// The count attribute is taken from the list itself. Each fill is written with all three
		/// specified bits and as non-differential, so WriteXml's flag checks never suppress an
		/// element here.
		/// </summary>
		internal void WriteFills(XmlPartWriter writer, List<FillStyle> fills)
		{
			writer.WriteStartElement("fills");
			int count = fills.Count;
			writer.WriteIntAttribute("count", count);
			for (int i = 0; i < count; i++)
			{
				fills[i].WriteXml(writer, FillFlags.All, false);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Holds the geometry and stops of a gradient fill and acts as its own comparer, so the base
	/// collection can be reordered by stop position.
	/// </summary>
	internal class GradientFill : sg_쌉<FillStyle.GradientFill.GradientStop>, IComparer<FillStyle.GradientFill.GradientStop>
	{
		internal class GradientStop
		{
			private sealed class StopReader
			{
				public sg_셆 reader;

				public GradientStop stop;

				public StopReader()
				{
				}

				/// <summary>
				/// Only the "position" attribute is read. Any other attribute is ignored without a
				/// check.
				/// </summary>
				internal void ReadAttribute()
				{
					if (reader.CurrentLocalName() == "position")
					{
						stop.position = ((XmlPartReader)reader).ReadDouble();
					}
				}

				internal void ReadElement()
				{
					if (reader.LocalName() == "color")
					{
						// Unknown child elements are skipped, so only "color" sets the stop's
						// color.
						stop.color = reader.븹(false, false);
					}
					else
					{
						((XmlPartReader)reader).SkipIgnorable();
					}
				}
			}

			private sg_쑴 color;

			private double position;

			internal GradientStop()
			{
			}

			internal GradientStop(sg_쑴 color, double position)
			{
				this.color = color;
				this.position = position;
			}

			internal void ResolveColor(sg_쌵 workbook)
			{
				sg_쑴.븹(workbook, false, ref color);
			}

			internal void CopyFrom(GradientStop other)
			{
				color = other.color;
				position = other.position;
			}

			/// <summary>
			/// Exact comparison: the stored colors must be equal under sg_쑴.비 and the positions
			/// must be bit-for-bit equal as doubles.
			/// </summary>
			internal bool ContentEquals(GradientStop other)
			{
				if (sg_쑴.비(color, other.color))
				{
					return position == other.position;
				}
				return false;
			}

			/// <summary>
			/// Looser than ContentEquals: the colors are compared through the values 빏 gives them
			/// for the workbook, so two stops whose stored colors differ can still match.
			/// </summary>
			internal bool Matches(GradientStop other, sg_쌵 workbook)
			{
				if (position == other.position)
				{
					return color.빏(workbook, false) == other.color.빏(workbook, false);
				}
				return false;
			}

			public override int GetHashCode()
			{
				return sg_앱.븹(color.GetHashCode(), ref position);
			}

			[SpecialName]
			internal sg_쑴 GetColor()
			{
				return color;
			}

			[SpecialName]
			internal void SetColor(sg_쑴 value)
			{
				color = value;
			}

			[SpecialName]
			internal double GetPosition()
			{
				return position;
			}

			[SpecialName]
			internal void SetPosition(double value)
			{
				position = value;
			}

			/// <summary>
			/// Binary layout: color kind, packed value, position, tint. For kind ra.빏 the value
			/// packs R in the low byte, G in the next and B in the third, so 0x00336699 gives
			/// R=0x99, G=0x66, B=0x33. For kind ra.빚 the value is a scheme index passed through
			/// sg_쁉.븹 and the tint is applied. Any other kind goes to reader.야().
			/// </summary>
			internal void Read(sg_쎂 reader)
			{
				sg_쑴.ra kind = (sg_쑴.ra)((sg_썷)reader).빰();
				int value = ((sg_썷)reader).뺆();
				((sg_썷)reader).븹(ref position);
				double tint = 0.0;
				((sg_썷)reader).븹(ref tint);
				switch (kind)
				{
				case sg_쑴.ra.빏:
					color = sg_쑴.븹(value & 0xFF, (value >> 8) & 0xFF, (value >> 16) & 0xFF);
					break;
				case sg_쑴.ra.빚:
				{
					ColorSchemeIndex schemeIndex = (ColorSchemeIndex)value;
					sg_쁉.븹(ref schemeIndex);
					color = sg_쑴.븹(schemeIndex, (int)sg_쑴.븹(tint));
					break;
				}
				default:
					reader.야();
					break;
				}
			}

			/// <summary>
			/// Mirrors Read. Any kind other than ra.빏 is written as a scheme index, so Read only
			/// accepts what it reads back under kind ra.빚. The tint comes from color.뻞().
			/// </summary>
			internal void Write(sg_쎂 writer)
			{
				((sg_썷)writer).빚((int)color.뺆());
				int value;
				if (color.뺆() == sg_쑴.ra.빏)
				{
					Color rgb = color.빚();
					value = rgb.R | (rgb.G << 8) | (rgb.B << 16);
				}
				else
				{
					ColorSchemeIndex schemeIndex = color.빻();
					sg_쁉.븹(ref schemeIndex);
					value = (int)schemeIndex;
				}
				writer.빰(value);
				((sg_썷)writer).비(position);
				((sg_썷)writer).비(color.뻞());
			}

			/// <summary>
			/// Attributes are read before child elements, so the position is set before the color.
			/// </summary>
			internal void ReadXml(sg_셆 reader)
			{
				StopReader stopReader = new StopReader();
				stopReader.reader = reader;
				stopReader.stop = this;
				stopReader.reader.빏(new SimpleCallback(stopReader.ReadAttribute));
				stopReader.reader.븹(new SimpleCallback(stopReader.ReadElement));
			}

			internal void WriteXml(XmlPartWriter writer)
			{
				writer.WriteStartElement("stop");
				writer.WriteNumberAttribute("position", position);
				writer.WriteColorElement("color", color, false);
				writer.WriteEndElement();
			}
		}

		private sealed class GradientReader
		{
			public sg_셆 reader;

			public GradientFill gradient;

			public GradientReader()
			{
			}

			internal void ReadAttribute()
			{
				switch (reader.CurrentLocalName())
				{
				case "type":
					// Sets patternCode directly rather than through SetPatternCore, because
					// SetPatternCore would replace this very GradientFill with a new one and lose
					// what is being read.
					gradient.owner.patternCode = (byte)gradient.ParseType(((XmlPartReader)reader).GetValue());
					break;
				case "degree":
					gradient.angle = ((XmlPartReader)reader).ReadDouble();
					break;
				case "left":
					gradient.left = ((XmlPartReader)reader).ReadDouble();
					break;
				case "right":
					gradient.right = ((XmlPartReader)reader).ReadDouble();
					break;
				case "top":
					gradient.top = ((XmlPartReader)reader).ReadDouble();
					break;
				case "bottom":
					gradient.bottom = ((XmlPartReader)reader).ReadDouble();
					break;
				// Unknown attributes go through CheckAttribute rather than being dropped silently.
				default:
					((XmlPartReader)reader).CheckAttribute();
					break;
				}
			}

			internal void ReadElement()
			{
				if (reader.LocalName() == "stop")
				{
					// Stops are appended in document order with no reordering, so stops read from
					// XML stay in the order the file gives them.
					GradientStop stop = new GradientStop();
					stop.ReadXml(reader);
					gradient.빚(stop);
				}
				else
				{
					((XmlPartReader)reader).SkipIgnorable();
				}
			}
		}

		/// <summary>
		/// The owning FillStyle supplies the pattern (linear versus rectangular) and the workbook
		/// used for color lookups.
		/// </summary>
		private readonly FillStyle owner;

		private double angle;

		private double bottom;

		private double left;

		private double right;

		private double top;

		[SpecialName]
		internal int GetStopCount()
		{
			return base.빰();
		}

		[SpecialName]
		internal double GetAngle()
		{
			return angle;
		}

		[SpecialName]
		internal void SetAngle(double value)
		{
			angle = value;
		}

		[SpecialName]
		internal double GetBottom()
		{
			return bottom;
		}

		[SpecialName]
		internal void SetBottom(double value)
		{
			bottom = value;
		}

		[SpecialName]
		internal double GetLeft()
		{
			return left;
		}

		[SpecialName]
		internal void SetLeft(double value)
		{
			left = value;
		}

		[SpecialName]
		internal double GetRight()
		{
			return right;
		}

		[SpecialName]
		internal void SetRight(double value)
		{
			right = value;
		}

		[SpecialName]
		internal double GetTop()
		{
			return top;
		}

		[SpecialName]
		internal void SetTop(double value)
		{
			top = value;
		}

		[SpecialName]
		internal Pattern GetPattern()
		{
			return owner.RawPattern();
		}

		/// <summary>
		/// Sets all four rectangle edges at once. Case 빥 centres them at 0.5, the other cases use
		/// 0.0 and 1.0 in different combinations, and an unlisted value leaves the edges unchanged.
		/// </summary>
		[SpecialName]
		internal void SetPathFocus(sg_풑.aob focus)
		{
			switch (focus)
			{
			case sg_풑.aob.빚:
				left = (right = (top = (bottom = 0.0)));
				break;
			case sg_풑.aob.비:
				left = (right = 0.0);
				top = (bottom = 1.0);
				break;
			case sg_풑.aob.빏:
				left = (right = 1.0);
				top = (bottom = 0.0);
				break;
			case sg_풑.aob.븹:
				left = (right = (top = (bottom = 1.0)));
				break;
			case sg_풑.aob.빥:
				left = (right = (top = (bottom = 0.5)));
				break;
			}
		}

		/// <summary>
		/// Accepts the closed range 0 to 1. NaN passes, because both comparisons with NaN are
		/// false.
		/// </summary>
		internal static void CheckPosition(double value)
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new ArgumentException("Value must be between 0 and 1.");
			}
		}

		internal static void CheckRange(double value)
		{
			if (value < 0.0 || value > 1.0)
			{
				throw new ArgumentException("Value must be between 0 and 1.");
			}
		}

		/// <summary>
		/// A stop added through this overload always gets the Background1 scheme color.
		/// </summary>
		internal int AddStop(double position)
		{
			return AddStop(ColorSchemeIndex.Background1, position);
		}

		/// <summary>
		/// A reorder is needed only when the new position is below the current last stop. With
		/// stops at 0.0 and 1.0, adding 0.5 takes the reorder path and the new stop is then found
		/// by reference. Adding 1.0 or more returns the last index directly.
		/// </summary>
		private int AddStop(ColorSchemeIndex schemeIndex, double position)
		{
			int count = base.빰();
			bool needsSort = count > 0 && base[count - 1].GetPosition() > position;
			GradientStop stop = new GradientStop(sg_쑴.븹(schemeIndex, 0), position);
			빚(stop);
			if (needsSort)
			{
				base.븹(this);
				return IndexOfStop(stop);
			}
			return base.빰() - 1;
		}

		internal void AddDefaultStops()
		{
			AddStop(ColorSchemeIndex.Background1, 0.0);
			AddStop(ColorSchemeIndex.Accent1, 1.0);
		}

		internal void ClearStops()
		{
			base.빚();
		}

		internal void ResolveStopColor(int index)
		{
			base[index].ResolveColor(owner.뺑());
		}

		internal void ResolveStopColors()
		{
			for (int i = 0; i < base.빰(); i++)
			{
				base[i].ResolveColor(owner.뺑());
			}
		}

		internal void RemoveStopAt(int index)
		{
			base.븹(index);
		}

		/// <summary>
		/// Searches by reference, not by value, so two stops with equal content are still told
		/// apart.
		/// </summary>
		internal int IndexOfStop(GradientStop stop)
		{
			for (int i = 0; i < base.빰(); i++)
			{
				if (base[i] == stop)
				{
					return i;
				}
			}
			return -1;
		}

		internal sg_쑴 GetStopColor(int index)
		{
			return base[index].GetColor();
		}

		/// <summary>
		/// Converts the stop's color through 빥 against the owner's workbook.
		/// </summary>
		internal Color GetStopRgb(int index)
		{
			return GetStopColor(index).빥(owner.뺑(), false);
		}

		internal double GetStopPosition(int index)
		{
			return base[index].GetPosition();
		}

		/// <summary>
		/// Each stop is appended in list order, and the positions, given as float, are widened to
		/// double. A single reorder by position follows once all stops are in.
		/// </summary>
		internal void SetStops(List<sg_풑.aoh> stops)
		{
			int count = stops.Count;
			base.빚();
			for (int i = 0; i < count; i++)
			{
				sg_풑.aoh source = stops[i];
				sg_쑴 stopColor = source.비().빚(owner.뺑());
				float position = source.븹();
				GradientStop stop = new GradientStop(stopColor, position);
				빚(stop);
			}
			base.븹(this);
		}

		internal void SetStopColor(int index, sg_쑴 color)
		{
			base[index].SetColor(color);
		}

		/// <summary>
		/// After the move the stops are reordered, so the returned index is where the stop now
		/// sits, not the index passed in.
		/// </summary>
		internal int SetStopPosition(int index, double position)
		{
			GradientStop stop = base[index];
			stop.SetPosition(position);
			base.븹(this);
			return IndexOfStop(stop);
		}

		/// <summary>
		/// Stop hashes are summed, so the result does not depend on stop order, consistent with
		/// ContentEquals comparing stops pairwise.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = ((sg_앱.븹(ref angle) + sg_앱.븹(ref left) + sg_앱.븹(ref right) + sg_앱.븹(ref top)) + sg_앱.븹(ref bottom));
			for (int i = 0; i < base.빰(); i++)
			{
				hash += base[i].GetHashCode();
			}
			return hash;
		}

		/// <summary>
		/// Each stop is copied into a new GradientStop, so this gradient and other share no stop
		/// objects afterwards.
		/// </summary>
		internal void CopyFrom(GradientFill other)
		{
			angle = other.angle;
			bottom = other.bottom;
			left = other.left;
			right = other.right;
			top = other.top;
			int count = other.빰();
			base.븹((long)count);
			for (int i = 0; i < count; i++)
			{
				GradientStop stop = new GradientStop();
				stop.CopyFrom(other[i]);
				빚(stop);
			}
		}

		/// <summary>
		/// Requires every geometry value to be equal, even those the current pattern does not use,
		/// and equal stops in the same order.
		/// </summary>
		internal bool ContentEquals(GradientFill other)
		{
			if (angle == other.angle && bottom == other.bottom && left == other.left && right == other.right && top == other.top)
			{
				int count = base.빰();
				if (count == other.빰())
				{
					for (int i = 0; i < count; i++)
					{
						if (!other[i].ContentEquals(base[i]))
						{
							return false;
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares only the geometry the pattern uses: the angle for linear gradients and the four
		/// edges for rectangular ones. The stops are then matched pairwise with Matches.
		/// </summary>
		internal bool Matches(GradientFill other)
		{
			switch (GetPattern())
			{
			case Pattern.LinearGradient:
				if (angle != other.angle)
				{
					return false;
				}
				break;
			case Pattern.RectangularGradient:
				if (bottom != other.bottom || left != other.left || right != other.right || top != other.top)
				{
					return false;
				}
				break;
			}
			int count = base.빰();
			if (count != other.빰())
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (!base[i].Matches(other[i], owner.뺑()))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// With no stops it returns 8. Otherwise the first stop's RGB is looked up through the
		/// workbook's 븹.
		/// </summary>
		internal int GetFirstColorIndex()
		{
			if (base.빰() > 0)
			{
				Color color = GetStopRgb(0);
				return owner.뺑().븹(color);
			}
			return 8;
		}

		internal void CollectColors(sg_졝.xf.xg colors)
		{
			colors.븹(new sg_졝.xf(sg_졝.xe.뼀, this));
		}

		internal void CollectColors(sg_졝 table, ref sg_졝.xh references, int index)
		{
			references.븹(table, index, new sg_졝.xf(sg_졝.xe.뼀, this));
		}

		/// <summary>
		/// A leading 0 selects LinearGradient and any other value RectangularGradient. The five
		/// doubles follow in the order angle, left, right, top, bottom, then the stop count and the
		/// stops.
		/// </summary>
		internal void Read(sg_쎂 reader)
		{
			owner.patternCode = (byte)((((sg_썷)reader).뺆() == 0) ? Pattern.LinearGradient : Pattern.RectangularGradient);
			((sg_썷)reader).븹(ref angle);
			((sg_썷)reader).븹(ref left);
			((sg_썷)reader).븹(ref right);
			((sg_썷)reader).븹(ref top);
			((sg_썷)reader).븹(ref bottom);
			int count = ((sg_썷)reader).뺆();
			for (int i = 0; i < count; i++)
			{
				GradientStop stop = new GradientStop();
				stop.Read(reader);
				빚(stop);
			}
		}

		/// <summary>
		/// Writes at most 256 stops. The size written first is 52 plus 22 per stop, so 3 stops give
		/// 118. The type value is 0 for linear and 1 otherwise, matching Read.
		/// </summary>
		internal void Write(sg_쎂 writer)
		{
			int count = Math.Min(base.빰(), 256);
			int size = 52 + count * 22;
			((sg_썷)writer).빚(size);
			writer.빰((owner.RawPattern() != Pattern.LinearGradient) ? 1 : 0);
			((sg_썷)writer).비(angle);
			((sg_썷)writer).비(left);
			((sg_썷)writer).비(right);
			((sg_썷)writer).비(top);
			((sg_썷)writer).비(bottom);
			writer.빰(count);
			for (int i = 0; i < count; i++)
			{
				base[i].Write(writer);
			}
		}

		internal void ReadXml(sg_셆 reader)
		{
			GradientReader gradientReader = new GradientReader();
			gradientReader.reader = reader;
			gradientReader.gradient = this;
			gradientReader.reader.빏(new SimpleCallback(gradientReader.ReadAttribute));
			gradientReader.reader.븹(new SimpleCallback(gradientReader.ReadElement));
		}

		/// <summary>
		/// Zero values are omitted. They still read back as zero because InitGradient gives the
		/// reader a fresh GradientFill whose fields start at 0.0, and a missing "type" parses as
		/// linear.
		/// </summary>
		internal void WriteXml(XmlPartWriter writer)
		{
			writer.WriteStartElement("gradientFill");
			if (owner.RawPattern() == Pattern.RectangularGradient)
			{
				writer.WriteAttribute("type", "path");
				if (left != 0.0)
				{
					writer.WriteNumberAttribute("left", left);
				}
				if (right != 0.0)
				{
					writer.WriteNumberAttribute("right", right);
				}
				if (top != 0.0)
				{
					writer.WriteNumberAttribute("top", top);
				}
				if (bottom != 0.0)
				{
					writer.WriteNumberAttribute("bottom", bottom);
				}
			}
			else if (angle != 0.0)
			{
				writer.WriteNumberAttribute("degree", angle);
			}
			for (int i = 0; i < base.빰(); i++)
			{
				base[i].WriteXml(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only "path" selects RectangularGradient. Any other value, including an empty one, gives
		/// LinearGradient.
		/// </summary>
		private Pattern ParseType(string type)
		{
			if (!(type == "path"))
			{
				return Pattern.LinearGradient;
			}
			return Pattern.RectangularGradient;
		}

		/// <summary>
		/// Orders stops by position. Equal positions, and any comparison involving NaN, return 0.
		/// </summary>
		int IComparer<GradientStop>.Compare(GradientStop x, GradientStop y)
		{
			double first = x.GetPosition();
			double second = y.GetPosition();
			if (first < second)
			{
				return -1;
			}
			if (first > second)
			{
				return 1;
			}
			return 0;
		}

		internal GradientFill(FillStyle owner)
		{
			this.owner = owner;
		}
	}

	private sealed class FillReader
	{
		public sg_셆 reader;

		public FillStyle fill;

		public bool isDifferential;

		public FillReader()
		{
		}

		/// <summary>
		/// A fresh ColorReader per element holds the defaults and the "was given" bits for this
		/// patternFill.
		/// </summary>
		internal void ReadElement()
		{
			ColorReader colors = new ColorReader();
			colors.owner = this;
			string text = reader.LocalName();
			if (text == "patternFill")
			{
				// Attributes are read first, so patternType is known before the default colors are
				// chosen.
				reader.빏(new SimpleCallback(ReadAttribute));
				if (fill.RawPattern() == Pattern.None)
				{
					colors.foreColor = sg_쑴.dig;
					colors.backColor = sg_쑴.dig;
				}
				else
				{
					int foreIndex;
					int backIndex;
					// A differential fill swaps the two default indexes compared with a normal
					// fill.
					if (isDifferential)
					{
						foreIndex = 65;
						backIndex = 64;
					}
					else
					{
						foreIndex = 64;
						backIndex = 65;
					}
					colors.foreColor = sg_쑴.빏(foreIndex);
					colors.backColor = sg_쑴.빏(backIndex);
				}
				colors.hasForeColor = false;
				colors.hasBackColor = false;
				reader.븹(new SimpleCallback(colors.ReadElement));
				// Maps the XML colors onto the fields. For differential or hatched fills, bgColor
				// goes to color and fgColor to patternColor. For a normal solid or empty fill,
				// fgColor goes to color and bgColor to patternColor. The specified bits follow the
				// field each color lands in.
				if (isDifferential || (fill.RawPattern() != Pattern.None && fill.RawPattern() != Pattern.Solid))
				{
					fill.color = colors.backColor;
					fill.patternColor = colors.foreColor;
					if (colors.hasForeColor)
					{
						fill.flags |= FillFlags.PatternColor;
					}
					if (colors.hasBackColor)
					{
						fill.flags |= FillFlags.Color;
					}
				}
				else
				{
					fill.color = colors.foreColor;
					fill.patternColor = colors.backColor;
					if (colors.hasForeColor)
					{
						fill.flags |= FillFlags.Color;
					}
					if (colors.hasBackColor)
					{
						fill.flags |= FillFlags.PatternColor;
					}
				}
				// Differential fills keep their colors as read. Only normal fills go through
				// AdjustColors.
				if (isDifferential)
				{
					return;
				}
				fill.AdjustColors();
			}
			else if (text == "gradientFill")
			{
				// InitGradient replaces any existing gradient with an empty linear one before the
				// element's attributes and stops are read into it.
				fill.InitGradient();
				fill.gradient.ReadXml(reader);
			}
			else
			{
				((XmlPartReader)reader).SkipIgnorable();
			}
		}

		/// <summary>
		/// A patternType attribute marks the pattern as specified. It is applied without default
		/// stops, because a patternFill never describes a gradient.
		/// </summary>
		internal void ReadAttribute()
		{
			if (reader.CurrentLocalName() == "patternType")
			{
				fill.flags |= FillFlags.Pattern;
				fill.SetPatternCore(ParsePatternType(((XmlPartReader)reader).GetValue()), false);
			}
			else
			{
				((XmlPartReader)reader).CheckAttribute();
			}
		}
	}

	private sealed class ColorReader
	{
		public sg_쑴 foreColor;

		public bool hasForeColor;

		public sg_쑴 backColor;

		public bool hasBackColor;

		public FillReader owner;

		public ColorReader()
		{
		}

		internal void ReadElement()
		{
			switch (owner.reader.LocalName())
			{
			case "fgColor":
				// The two calls differ in their first argument (false for fgColor, true for
				// bgColor). For both, the second argument is true only for non-differential fills.
				foreColor = owner.reader.븹(false, !owner.isDifferential);
				hasForeColor = true;
				break;
			case "bgColor":
				backColor = owner.reader.븹(true, !owner.isDifferential);
				hasBackColor = true;
				break;
			default:
				((XmlPartReader)owner.reader).SkipIgnorable();
				break;
			}
		}
	}

	internal enum FillKind : byte
	{
		Pattern,
		Gradient
	}

	/// <summary>
	/// Pattern, Color and PatternColor are the "specified" bits and All covers just those three.
	/// Persistent is separate, and Empty is an alias of None.
	/// </summary>
	internal enum FillFlags : byte
	{
		None = 0,
		Pattern = 1,
		Color = 2,
		PatternColor = 4,
		Persistent = 8,
		Empty = 0,
		All = 7
	}

	private FillKind kind;

	/// <summary>
	/// Stored as a raw byte so the readers can set the pattern without the side effects of
	/// SetPatternCore.
	/// </summary>
	private byte patternCode;

	private FillFlags flags;

	private sg_쑴 color;

	private sg_쑴 patternColor;

	private GradientFill gradient;

	/// <summary>
	/// Uses the effective flags, as ContentEquals does, so fills that compare equal hash the same.
	/// </summary>
	public override int GetHashCode()
	{
		int hash = sg_앱.븹((int)kind, (int)GetEffectiveFlags(), (int)patternCode, color.GetHashCode(), patternColor.GetHashCode());
		if (gradient != null)
		{
			hash += sg_앱.븹(gradient.GetHashCode());
		}
		return hash;
	}

	internal bool HasPattern()
	{
		return RawPattern() != Pattern.None;
	}

	[SpecialName]
	internal GradientFill GetGradient()
	{
		return gradient;
	}

	[SpecialName]
	internal Pattern GetPattern()
	{
		return RawPattern();
	}

	[SpecialName]
	internal void SetPattern(Pattern pattern)
	{
		SetPatternCore(pattern, true);
	}

	[SpecialName]
	internal sg_쑴 GetColor()
	{
		return color;
	}

	[SpecialName]
	internal void StoreColor(sg_쑴 value)
	{
		color = value;
	}

	[SpecialName]
	internal sg_쑴 GetPatternColor()
	{
		return patternColor;
	}

	[SpecialName]
	internal void StorePatternColor(sg_쑴 value)
	{
		patternColor = value;
	}

	/// <summary>
	/// Anything other than None or Solid counts as hatched, including the two gradient patterns.
	/// </summary>
	internal static bool IsHatched(Pattern pattern)
	{
		if (pattern == Pattern.None || pattern == Pattern.Solid)
		{
			return false;
		}
		return true;
	}

	[SpecialName]
	internal override FillStyle 쇶()
	{
		return this;
	}

	/// <summary>
	/// For pattern fills only colors marked as specified are added. The pattern color takes role
	/// byu and the color takes role z_y, for both solid and hatched patterns.
	/// </summary>
	internal void CollectColors(sg_졝.xf.xg colors)
	{
		switch (RawPattern())
		{
		case Pattern.Solid:
			if (IsPatternColorSpecified())
			{
				patternColor.븹(colors, sg_졝.xe.byu);
			}
			if (IsColorSpecified())
			{
				color.븹(colors, sg_졝.xe.z_y);
			}
			break;
		case Pattern.None:
			break;
		case Pattern.LinearGradient:
		case Pattern.RectangularGradient:
			gradient.CollectColors(colors);
			break;
		default:
			if (IsPatternColorSpecified())
			{
				patternColor.븹(colors, sg_졝.xe.byu);
			}
			if (IsColorSpecified())
			{
				color.븹(colors, sg_졝.xe.z_y);
			}
			break;
		}
	}

	/// <summary>
	/// Unlike the overload above, this one ignores the specified bits, and for Solid it swaps the
	/// roles: the color takes byu. This follows WriteXml, which writes the color as fgColor for
	/// solid fills and the pattern color as fgColor for hatched ones.
	/// </summary>
	internal void CollectColors(sg_졝 table, ref sg_졝.xh references, int index)
	{
		switch (RawPattern())
		{
		case Pattern.Solid:
			color.븹(table, ref references, index, sg_졝.xe.byu);
			patternColor.븹(table, ref references, index, sg_졝.xe.z_y);
			break;
		case Pattern.None:
			break;
		case Pattern.LinearGradient:
		case Pattern.RectangularGradient:
			gradient.CollectColors(table, ref references, index);
			break;
		default:
			patternColor.븹(table, ref references, index, sg_졝.xe.byu);
			color.븹(table, ref references, index, sg_졝.xe.z_y);
			break;
		}
	}

	internal override void 숌()
	{
		base.숌();
		// Keeps only the Persistent bit and clears the three specified bits.
		flags &= FillFlags.Persistent;
	}

	internal override void 숗(FillStyle other)
	{
		kind = other.kind;
		patternCode = other.patternCode;
		// The gradient object is reused when one already exists, and its stops are copied rather
		// than shared.
		if (other.gradient != null)
		{
			if (gradient == null)
			{
				gradient = new GradientFill(this);
			}
			gradient.CopyFrom(other.gradient);
		}
		else
		{
			gradient = null;
		}
		sg_쌵 targetBook = base.뺑();
		sg_쌵 sourceBook = other.뺑();
		// Colors go through sg_쑴.븹 with both workbooks, because the source fill may belong to a
		// different workbook.
		color = sg_쑴.븹(other.color, targetBook, sourceBook);
		patternColor = sg_쑴.븹(other.patternColor, targetBook, sourceBook);
		flags = other.flags;
		base.비();
	}

	[SpecialName]
	internal FillFlags GetSpecifiedFlags()
	{
		return flags & FillFlags.All;
	}

	internal bool ContentEquals(FillStyle other)
	{
		// Equal specified bits matter only when a fill has Persistent set. Otherwise
		// GetEffectiveFlags drops those bits.
		if (kind == other.kind && patternCode == other.patternCode && sg_쑴.비(color, other.color) && sg_쑴.비(patternColor, other.patternColor) && GetEffectiveFlags() == other.GetEffectiveFlags())
		{
			if (gradient != null)
			{
				return gradient.ContentEquals(other.gradient);
			}
			return true;
		}
		return false;
	}

	bool sg_앛<FillStyle>.썷(FillStyle other)
	{
		return ContentEquals(other);
	}

	/// <summary>
	/// "automatic", "none" and any unrecognised text all give Pattern.None.
	/// </summary>
	private static Pattern ParsePatternType(string text)
	{
		switch (text)
		{
		case "none":
			return Pattern.None;
		case "darkDown":
			return Pattern.Down;
		case "darkGrid":
			return Pattern.Checker;
		case "darkHorizontal":
			return Pattern.Horizontal;
		case "lightDown":
			return Pattern.LightDown;
		case "lightHorizontal":
			return Pattern.LightHorizontal;
		case "lightVertical":
			return Pattern.LightVertical;
		case "lightUp":
			return Pattern.LightUp;
		case "solid":
			return Pattern.Solid;
		case "darkUp":
			return Pattern.Up;
		case "darkVertical":
			return Pattern.Vertical;
		case "automatic":
			return Pattern.None;
		case "darkTrellis":
			return Pattern.SemiGray75;
		case "lightTrellis":
			return Pattern.CrissCross;
		case "gray0625":
			return Pattern.Gray8;
		case "gray125":
			return Pattern.Gray16;
		case "lightGray":
			return Pattern.Gray25;
		case "mediumGray":
			return Pattern.Gray50;
		case "darkGray":
			return Pattern.Gray75;
		case "lightGrid":
			return Pattern.Grid;
		default:
			return Pattern.None;
		}
	}

	/// <summary>
	/// Any pattern without a name here, such as the two gradient patterns, is written as "none".
	/// Each named pattern parses back to itself.
	/// </summary>
	private static string FormatPatternType(Pattern pattern)
	{
		switch (pattern)
		{
		case Pattern.None:
			return "none";
		case Pattern.Down:
			return "darkDown";
		case Pattern.Grid:
			return "lightGrid";
		case Pattern.Horizontal:
			return "darkHorizontal";
		case Pattern.LightDown:
			return "lightDown";
		case Pattern.LightHorizontal:
			return "lightHorizontal";
		case Pattern.LightVertical:
			return "lightVertical";
		case Pattern.LightUp:
			return "lightUp";
		case Pattern.Solid:
			return "solid";
		case Pattern.Up:
			return "darkUp";
		case Pattern.Vertical:
			return "darkVertical";
		case Pattern.Checker:
			return "darkGrid";
		case Pattern.CrissCross:
			return "lightTrellis";
		case Pattern.Gray8:
			return "gray0625";
		case Pattern.Gray16:
			return "gray125";
		case Pattern.Gray25:
			return "lightGray";
		case Pattern.Gray50:
			return "mediumGray";
		case Pattern.Gray75:
			return "darkGray";
		case Pattern.SemiGray75:
			return "darkTrellis";
		default:
			return "none";
		}
	}

	/// <summary>
	/// Clear runs before any child element is read, so a fill with no patternFill or gradientFill
	/// child ends up as None with the sg_쑴.dig colors. The flags are not reset here.
	/// </summary>
	internal void ReadXml(sg_셆 reader, bool isDifferential)
	{
		FillReader fillReader = new FillReader();
		fillReader.reader = reader;
		fillReader.fill = this;
		fillReader.isDifferential = isDifferential;
		Clear();
		fillReader.reader.비(new SimpleCallback(fillReader.ReadElement));
		base.비();
	}

	/// <summary>
	/// A solid fill calls 뺜 on its color and any other pattern calls 뺧. The pattern color always
	/// gets 뺜.
	/// </summary>
	internal void AdjustColors()
	{
		if (RawPattern() == Pattern.Solid)
		{
			color.뺜();
		}
		else
		{
			color.뺧();
		}
		patternColor.뺜();
	}

	internal void WriteXml(XmlPartWriter writer, FillFlags flagsToWrite, bool isDifferential)
	{
		writer.WriteStartElement("fill");
		// kind, not patternCode, chooses between the patternFill and gradientFill forms.
		if (kind == FillKind.Pattern)
		{
			writer.WriteStartElement("patternFill");
			if ((flagsToWrite & FillFlags.Pattern) != 0)
			{
				writer.WriteAttribute("patternType", FormatPatternType(GetPattern()));
			}
			if (GetPattern() != Pattern.None || isDifferential)
			{
				// Normal solid fills write the color as fgColor. bgColor is written only when the
				// pattern color's kind byte is nonzero and its bit is requested.
				if (!isDifferential && GetPattern() == Pattern.Solid)
				{
					if ((flagsToWrite & FillFlags.Color) != 0)
					{
						writer.WriteColorElement("fgColor", color, false);
					}
					if ((isDifferential || ((byte)patternColor.뺆() != 0)) && (flagsToWrite & FillFlags.PatternColor) != 0)
					{
						writer.WriteColorElement("bgColor", patternColor, true);
					}
				}
				else
				{
					// Hatched and differential fills write the pattern color as fgColor and the
					// color as bgColor. In normal fills each is skipped when it has kind sg_쑴.ra.비
					// with 비() equal to 65 (pattern color) or 64 (color).
					if (isDifferential || ((byte)patternColor.뺆() != 0 && (patternColor.뺆() != sg_쑴.ra.비 || patternColor.비() != 65)))
					{
						if ((flagsToWrite & FillFlags.PatternColor) != 0)
						{
							writer.WriteColorElement("fgColor", patternColor, !isDifferential);
						}
					}
					if (isDifferential || ((byte)color.뺆() != 0 && (color.뺆() != sg_쑴.ra.비 || color.비() != 64)))
					{
						if ((flagsToWrite & FillFlags.Color) != 0)
						{
							writer.WriteColorElement("bgColor", color, !isDifferential);
						}
					}
				}
			}
			writer.WriteEndElement();
		}
		else
		{
			gradient.WriteXml(writer);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Resets the pattern and colors only. The flags keep their bits.
	/// </summary>
	internal void Clear()
	{
		SetPatternCore(Pattern.None, false);
		color = (patternColor = sg_쑴.dig);
		base.비();
	}

	/// <summary>
	/// Starts a linear gradient with no stops and zero geometry, and marks the pattern as
	/// specified.
	/// </summary>
	internal void InitGradient()
	{
		SetPatternCore(Pattern.LinearGradient, false);
		color = sg_쑴.빏(64);
		patternColor = sg_쑴.빏(65);
		flags |= FillFlags.Pattern;
	}

	internal void AddFlags(FillFlags value)
	{
		flags |= value;
	}

	internal void ApplyPattern(Pattern pattern)
	{
		ApplyPattern(pattern, false);
	}

	/// <summary>
	/// None resets both colors to sg_쑴.dig, and gradient patterns take indexes 64 and 65. For other
	/// patterns, a differential fill uses color 65 and pattern color 64, while a normal fill uses
	/// 64 for hatched or 65 for solid and 65 for the pattern color. For example, a normal Gray50
	/// fill gets color 64 and pattern color 65. A stored color is replaced only when its 빚 check
	/// against the chosen index fails.
	/// </summary>
	internal void ApplyPattern(Pattern pattern, bool isDifferential)
	{
		SetPattern(pattern);
		if (pattern == Pattern.None)
		{
			StoreColor(sg_쑴.dig);
			StorePatternColor(sg_쑴.dig);
			return;
		}
		if (pattern == Pattern.LinearGradient || pattern == Pattern.RectangularGradient)
		{
			StoreColor(sg_쑴.빏(64));
			StorePatternColor(sg_쑴.빏(65));
			return;
		}
		int colorIndex;
		int patternColorIndex;
		if (isDifferential)
		{
			colorIndex = 65;
			patternColorIndex = 64;
		}
		else
		{
			colorIndex = (IsHatched(pattern) ? 64 : 65);
			patternColorIndex = 65;
		}
		if (!GetColor().빚(colorIndex))
		{
			StoreColor(sg_쑴.빏(colorIndex));
		}
		if (!GetPatternColor().빚(patternColorIndex))
		{
			StorePatternColor(sg_쑴.빏(patternColorIndex));
		}
	}

	internal void SetColor(sg_쑴 value)
	{
		SetColor(value, false);
	}

	/// <summary>
	/// When value.뺑() is false, a fill with no pattern or a gradient is first turned solid, which
	/// discards the gradient, and a value for which 뺽() is true is replaced by index 65. When 뺑()
	/// is true the fill falls back to None.
	/// </summary>
	internal void SetColor(sg_쑴 value, bool isDifferential)
	{
		if (!value.뺑())
		{
			Pattern pattern = GetPattern();
			if (pattern == Pattern.None || pattern == Pattern.RectangularGradient || pattern == Pattern.LinearGradient)
			{
				ApplyPattern(Pattern.Solid, isDifferential);
				if (value.뺽())
				{
					value = sg_쑴.빏(65);
				}
			}
			StoreColor(value);
		}
		else if (GetPattern() != Pattern.None)
		{
			ApplyPattern(Pattern.None, isDifferential);
		}
	}

	internal void SetPatternColor(sg_쑴 value)
	{
		SetPatternColor(value, false);
	}

	/// <summary>
	/// Same switching as SetColor, except that the value is stored as given with no replacement.
	/// </summary>
	internal void SetPatternColor(sg_쑴 value, bool isDifferential)
	{
		if (!value.뺑())
		{
			Pattern pattern = GetPattern();
			if (pattern == Pattern.None || pattern == Pattern.RectangularGradient || pattern == Pattern.LinearGradient)
			{
				ApplyPattern(Pattern.Solid, isDifferential);
			}
			StorePatternColor(value);
		}
		else if (GetPattern() != Pattern.None)
		{
			ApplyPattern(Pattern.None, isDifferential);
		}
	}

	/// <summary>
	/// Each gradient call creates a new GradientFill, dropping any previous stops and geometry.
	/// Non-gradient patterns set gradient to null, so kind is Gradient exactly when a gradient
	/// object exists.
	/// </summary>
	private void SetPatternCore(Pattern pattern, bool addDefaultStops)
	{
		patternCode = (byte)pattern;
		switch (pattern)
		{
		case Pattern.LinearGradient:
		case Pattern.RectangularGradient:
			kind = FillKind.Gradient;
			gradient = new GradientFill(this);
			if (addDefaultStops)
			{
				gradient.AddDefaultStops();
			}
			break;
		default:
			kind = FillKind.Pattern;
			gradient = null;
			break;
		}
	}

	internal FillStyle(FillFactory factory, FillFlags flags)
		: base(factory)
	{
		this.flags = flags;
	}

	[SpecialName]
	private Pattern RawPattern()
	{
		return (Pattern)patternCode;
	}

	[SpecialName]
	internal FillFlags GetFlags()
	{
		return flags;
	}

	[SpecialName]
	internal bool IsPatternSpecified()
	{
		return (flags & FillFlags.Pattern) != 0;
	}

	[SpecialName]
	internal void SetPatternSpecified(bool value)
	{
		if (value)
		{
			flags |= FillFlags.Pattern;
		}
		else
		{
			flags &= ~FillFlags.Pattern;
		}
	}

	[SpecialName]
	internal bool IsColorSpecified()
	{
		return (flags & FillFlags.Color) != 0;
	}

	[SpecialName]
	internal void SetColorSpecified(bool value)
	{
		if (value)
		{
			flags |= FillFlags.Color;
		}
		else
		{
			flags &= ~FillFlags.Color;
		}
	}

	[SpecialName]
	internal bool IsPatternColorSpecified()
	{
		return (flags & FillFlags.PatternColor) != 0;
	}

	[SpecialName]
	internal void SetPatternColorSpecified(bool value)
	{
		if (value)
		{
			flags |= FillFlags.PatternColor;
		}
		else
		{
			flags &= ~FillFlags.PatternColor;
		}
	}

	/// <summary>
	/// A null fill counts as having no specified bits, so null and a fill whose only bit is
	/// Persistent compare as the same.
	/// </summary>
	internal static bool HaveSameSpecifiedFlags(FillStyle first, FillStyle second)
	{
		int firstFlags = ((first != null) ? ((byte)first.GetSpecifiedFlags()) : 0);
		FillFlags secondFlags = ((second != null) ? second.GetSpecifiedFlags() : FillFlags.None);
		return firstFlags == (byte)secondFlags;
	}

	/// <summary>
	/// Without Persistent the three specified bits are masked out: Pattern|Color (3) gives 3 &amp;
	/// ~7 = 0. With Persistent all bits are returned, for example 3|8 = 11.
	/// </summary>
	[SpecialName]
	internal FillFlags GetEffectiveFlags()
	{
		if ((flags & FillFlags.Persistent) != 0)
		{
			return flags;
		}
		return flags & ~FillFlags.All;
	}
}
