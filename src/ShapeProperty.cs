/*
 * Stores and converts shape properties from drawing records. Each ShapeProperty is a 16-bit header
 * (a 14-bit id plus blip and complex flags), a 32-bit value and, for complex or picture entries, a
 * byte array or a shared Blip. ShapePropertyList keeps one shape's properties sorted by id and
 * holds only values that differ from the per-set defaults in PropertySetDefaults, so an absent id
 * reads as a cached DefaultShapeProperty. PropertyListSerializer reads Opt-style records into the
 * list, merging boolean groups split across records, and writes the list back as up to three
 * records. Fill and line objects are built lazily from the stored properties or from the shape's
 * style, tracked by ListState, and written back by SaveFormats, while ColorRef and SystemColorRef
 * decode colour values by following references to other colour groups.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ShapeProperty
{
	internal static uint DefaultFlagValue;

	/// <summary>
	/// Holds the id in its low 14 bits and the blip and complex flags in the top two bits. The Id
	/// setter keeps the flags, while SetBlip and SetComplex overwrite the whole header.
	/// </summary>
	private PropertyHeader header;

	/// <summary>
	/// The scalar value, read as 16.16 fixed point, EMU, colour, flag group or integer depending on
	/// the accessor used. For a complex property it is the byte length of data, which Write emits
	/// after the fixed entries of its record.
	/// </summary>
	private uint rawValue;

	/// <summary>
	/// Null for plain values, a byte array for complex properties such as strings and tables, or a
	/// ShapeFactory.Blip whose reference ReleaseBlip gives back.
	/// </summary>
	private object data;

	/// <summary>
	/// Indexed by the raw id value. Slots never registered are default structs whose value type
	/// reads as PropertyValueType.None.
	/// </summary>
	internal static PropertyInfo[] descriptors;

	/// <summary>
	/// Static and shared by every list, so one DefaultShapeProperty per id serves all of them.
	/// </summary>
	internal static ConcurrentDictionary<PropertyId, DefaultShapeProperty> descriptorCache;

	/// <summary>
	/// Creates a plain property with value 0 and no header flags. InsertNew uses it and then lets
	/// the caller set the value.
	/// </summary>
	internal ShapeProperty(PropertyId id)
	{
		header.Id = id;
	}

	internal ShapeProperty(PropertyId id, uint value)
	{
		header.Id = id;
		rawValue = value;
	}

	/// <summary>
	/// Sets only the blip pattern in the header. No reference is added to blip here.
	/// </summary>
	internal ShapeProperty(PropertyId id, ShapeFactory.Blip blip)
	{
		header.SetBlip(id);
		data = blip;
	}

	/// <summary>
	/// Sets both top header bits, so IsComplex reads true and IsBlip reads false, and stores the
	/// array length as the value; a 6-byte array gives rawValue 6.
	/// </summary>
	internal ShapeProperty(PropertyId id, byte[] bytes)
	{
		header.SetComplex(id);
		rawValue = (uint)bytes.Length;
		data = bytes;
	}

	/// <summary>
	/// Takes all three parts as given. Read and Clone use it, so flags from a stream header survive
	/// unchanged.
	/// </summary>
	internal ShapeProperty(PropertyHeader header, uint value, object data)
	{
		this.header = header;
		rawValue = value;
		this.data = data;
	}

	static ShapeProperty()
	{
		DefaultFlagValue = 134217728u;
		// The 1990 slots reach id 1989, the highest PropertyId value. GetValueType answers None
		// for any index at or above the length.
		descriptors = new PropertyInfo[1990];
		descriptorCache = new ConcurrentDictionary<PropertyId, DefaultShapeProperty>();
		// The DefaultShapeProperty of each id, which carries the set's default value, is cached on
		// first use (ShapePropertyList.GetDefault), not here: PropertySetDefaults' constructor
		// calls GetLastValueId, so when its static constructor runs first it starts this one
		// before it has defined its sets, and every default cached here would read 0.
		Register(PropertyId.Prop4, PropertyValueType.Fixed);
		// Each set's boolean group id (low six bits all set, such as 127, 191 and 447) is
		// registered as BooleanGroup. AddOrMerge checks that type to merge a second copy rather
		// than drop it.
		Register(PropertyId.Prop127, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop128, PropertyValueType.Integer);
		Register(PropertyId.Prop129, PropertyValueType.Emu);
		Register(PropertyId.Prop130, PropertyValueType.Emu);
		Register(PropertyId.Prop131, PropertyValueType.Emu);
		Register(PropertyId.Prop132, PropertyValueType.Emu);
		Register(PropertyId.Prop133, PropertyValueType.Type13);
		Register(PropertyId.Prop135, PropertyValueType.Type15);
		Register(PropertyId.Prop136, PropertyValueType.Type18);
		Register(PropertyId.Prop137, PropertyValueType.Type16);
		Register(PropertyId.Prop138, PropertyValueType.Type6);
		Register(PropertyId.Prop139, PropertyValueType.Type19);
		Register(PropertyId.Prop191, PropertyValueType.BooleanGroup);
		// StringValue decodes data only for ids registered as UnicodeString: 192, 197, 261, 391,
		// 454, 896 and 897.
		Register(PropertyId.Prop192, PropertyValueType.UnicodeString);
		Register(PropertyId.Prop195, PropertyValueType.Fixed);
		Register(PropertyId.Prop197, PropertyValueType.UnicodeString);
		Register(PropertyId.Prop255, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop256, PropertyValueType.Fixed);
		Register(PropertyId.Prop257, PropertyValueType.Fixed);
		Register(PropertyId.Prop258, PropertyValueType.Fixed);
		Register(PropertyId.Prop259, PropertyValueType.Fixed);
		Register(PropertyId.Prop260, PropertyValueType.Blip);
		Register(PropertyId.Prop261, PropertyValueType.UnicodeString);
		Register(PropertyId.Prop262, PropertyValueType.Type24);
		Register(PropertyId.Prop263, PropertyValueType.Color);
		Register(PropertyId.Prop264, PropertyValueType.Fixed);
		Register(PropertyId.Prop265, PropertyValueType.Fixed);
		Register(PropertyId.Prop267, PropertyValueType.Integer);
		Register(PropertyId.Prop268, PropertyValueType.Color);
		Register(PropertyId.Prop269, PropertyValueType.Color);
		Register(PropertyId.Prop270, PropertyValueType.Color);
		Register(PropertyId.Prop319, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop322, PropertyValueType.Fixed);
		Register(PropertyId.Prop323, PropertyValueType.Fixed);
		Register(PropertyId.Prop324, PropertyValueType.Type12);
		Register(PropertyId.Prop325, PropertyValueType.Array);
		Register(PropertyId.Prop326, PropertyValueType.Array);
		Register(PropertyId.Prop327, PropertyValueType.Integer);
		Register(PropertyId.Prop328, PropertyValueType.Integer);
		Register(PropertyId.Prop329, PropertyValueType.Integer);
		Register(PropertyId.Prop330, PropertyValueType.Integer);
		Register(PropertyId.Prop337, PropertyValueType.Integer);
		Register(PropertyId.Prop344, PropertyValueType.Integer);
		Register(PropertyId.Prop383, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop384, PropertyValueType.Type29);
		Register(PropertyId.Prop385, PropertyValueType.Color);
		Register(PropertyId.Prop386, PropertyValueType.Fixed);
		Register(PropertyId.Prop387, PropertyValueType.Color);
		Register(PropertyId.Prop388, PropertyValueType.Fixed);
		Register(PropertyId.Prop389, PropertyValueType.Color);
		Register(PropertyId.Prop390, PropertyValueType.Blip);
		Register(PropertyId.Prop391, PropertyValueType.UnicodeString);
		Register(PropertyId.Prop392, PropertyValueType.Type24);
		Register(PropertyId.Prop393, PropertyValueType.Emu);
		Register(PropertyId.Prop394, PropertyValueType.Emu);
		Register(PropertyId.Prop395, PropertyValueType.Fixed);
		Register(PropertyId.Prop396, PropertyValueType.Integer);
		Register(PropertyId.Prop397, PropertyValueType.Fixed);
		Register(PropertyId.Prop398, PropertyValueType.Fixed);
		Register(PropertyId.Prop399, PropertyValueType.Fixed);
		Register(PropertyId.Prop400, PropertyValueType.Fixed);
		Register(PropertyId.Prop401, PropertyValueType.Integer);
		Register(PropertyId.Prop402, PropertyValueType.Integer);
		Register(PropertyId.Prop403, PropertyValueType.Integer);
		Register(PropertyId.Prop404, PropertyValueType.Integer);
		Register(PropertyId.Prop405, PropertyValueType.Type28);
		Register(PropertyId.Prop406, PropertyValueType.Integer);
		Register(PropertyId.Prop407, PropertyValueType.Array);
		Register(PropertyId.Prop408, PropertyValueType.Integer);
		Register(PropertyId.Prop409, PropertyValueType.Integer);
		Register(PropertyId.Prop410, PropertyValueType.Integer);
		Register(PropertyId.Prop411, PropertyValueType.Integer);
		Register(PropertyId.Prop412, PropertyValueType.Type30);
		Register(PropertyId.Prop447, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop448, PropertyValueType.Color);
		Register(PropertyId.Prop449, PropertyValueType.Fixed);
		Register(PropertyId.Prop450, PropertyValueType.Color);
		Register(PropertyId.Prop451, PropertyValueType.Color);
		Register(PropertyId.Prop452, PropertyValueType.Type32);
		Register(PropertyId.Prop453, PropertyValueType.Blip);
		Register(PropertyId.Prop454, PropertyValueType.UnicodeString);
		Register(PropertyId.Prop455, PropertyValueType.Type24);
		Register(PropertyId.Prop456, PropertyValueType.Emu);
		Register(PropertyId.Prop457, PropertyValueType.Emu);
		Register(PropertyId.Prop458, PropertyValueType.Type28);
		Register(PropertyId.Prop459, PropertyValueType.Emu);
		Register(PropertyId.Prop460, PropertyValueType.Fixed);
		Register(PropertyId.Prop461, PropertyValueType.Type31);
		Register(PropertyId.Prop462, PropertyValueType.Type33);
		Register(PropertyId.Prop463, PropertyValueType.Array);
		Register(PropertyId.Prop464, PropertyValueType.Type34);
		Register(PropertyId.Prop465, PropertyValueType.Type34);
		Register(PropertyId.Prop466, PropertyValueType.Type35);
		Register(PropertyId.Prop467, PropertyValueType.Type36);
		Register(PropertyId.Prop468, PropertyValueType.Type35);
		Register(PropertyId.Prop469, PropertyValueType.Type36);
		Register(PropertyId.Prop471, PropertyValueType.Type38);
		Register(PropertyId.Prop511, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop512, PropertyValueType.Type27);
		Register(PropertyId.Prop513, PropertyValueType.Color);
		Register(PropertyId.Prop514, PropertyValueType.Color);
		Register(PropertyId.Prop515, PropertyValueType.Color);
		Register(PropertyId.Prop516, PropertyValueType.Fixed);
		Register(PropertyId.Prop517, PropertyValueType.Emu);
		Register(PropertyId.Prop518, PropertyValueType.Emu);
		Register(PropertyId.Prop519, PropertyValueType.Emu);
		Register(PropertyId.Prop520, PropertyValueType.Emu);
		Register(PropertyId.Prop521, PropertyValueType.Fixed);
		Register(PropertyId.Prop522, PropertyValueType.Fixed);
		Register(PropertyId.Prop523, PropertyValueType.Fixed);
		Register(PropertyId.Prop524, PropertyValueType.Fixed);
		Register(PropertyId.Prop525, PropertyValueType.Fixed);
		Register(PropertyId.Prop526, PropertyValueType.Fixed);
		Register(PropertyId.Prop527, PropertyValueType.Fixed);
		Register(PropertyId.Prop528, PropertyValueType.Integer);
		Register(PropertyId.Prop529, PropertyValueType.Integer);
		Register(PropertyId.Prop575, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop639, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop640, PropertyValueType.Fixed);
		Register(PropertyId.Prop641, PropertyValueType.Fixed);
		Register(PropertyId.Prop642, PropertyValueType.Integer);
		Register(PropertyId.Prop643, PropertyValueType.Emu);
		Register(PropertyId.Prop644, PropertyValueType.Emu);
		Register(PropertyId.Prop645, PropertyValueType.Emu);
		Register(PropertyId.Prop646, PropertyValueType.Integer);
		Register(PropertyId.Prop647, PropertyValueType.Color);
		Register(PropertyId.Prop648, PropertyValueType.Color);
		Register(PropertyId.Prop703, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop704, PropertyValueType.Fixed);
		Register(PropertyId.Prop705, PropertyValueType.Fixed);
		Register(PropertyId.Prop706, PropertyValueType.Integer);
		Register(PropertyId.Prop707, PropertyValueType.Integer);
		Register(PropertyId.Prop708, PropertyValueType.Integer);
		Register(PropertyId.Prop709, PropertyValueType.Fixed);
		Register(PropertyId.Prop710, PropertyValueType.Fixed);
		Register(PropertyId.Prop711, PropertyValueType.Fixed);
		Register(PropertyId.Prop712, PropertyValueType.Emu);
		Register(PropertyId.Prop713, PropertyValueType.Type25);
		Register(PropertyId.Prop714, PropertyValueType.Fixed);
		Register(PropertyId.Prop715, PropertyValueType.Emu);
		Register(PropertyId.Prop716, PropertyValueType.Emu);
		Register(PropertyId.Prop717, PropertyValueType.Emu);
		Register(PropertyId.Prop718, PropertyValueType.Integer);
		Register(PropertyId.Prop719, PropertyValueType.Integer);
		Register(PropertyId.Prop720, PropertyValueType.Fixed);
		Register(PropertyId.Prop721, PropertyValueType.Integer);
		Register(PropertyId.Prop722, PropertyValueType.Fixed);
		Register(PropertyId.Prop723, PropertyValueType.Integer);
		Register(PropertyId.Prop724, PropertyValueType.Integer);
		Register(PropertyId.Prop725, PropertyValueType.Integer);
		Register(PropertyId.Prop726, PropertyValueType.Fixed);
		Register(PropertyId.Prop727, PropertyValueType.Integer);
		Register(PropertyId.Prop728, PropertyValueType.Integer);
		Register(PropertyId.Prop729, PropertyValueType.Integer);
		Register(PropertyId.Prop730, PropertyValueType.Fixed);
		Register(PropertyId.Prop767, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop771, PropertyValueType.Type17);
		Register(PropertyId.Prop772, PropertyValueType.Type14);
		Register(PropertyId.Prop831, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop833, PropertyValueType.Type20);
		Register(PropertyId.Prop834, PropertyValueType.Emu);
		Register(PropertyId.Prop835, PropertyValueType.Type22);
		Register(PropertyId.Prop836, PropertyValueType.Emu);
		Register(PropertyId.Prop837, PropertyValueType.Emu);
		Register(PropertyId.Prop895, PropertyValueType.BooleanGroup);
		Register(PropertyId.Prop896, PropertyValueType.UnicodeString);
		Register(PropertyId.Prop897, PropertyValueType.UnicodeString);
		Register(PropertyId.Prop898, PropertyValueType.Type9);
		Register(PropertyId.Prop899, PropertyValueType.Array);
		Register(PropertyId.Prop900, PropertyValueType.Emu);
		Register(PropertyId.Prop901, PropertyValueType.Emu);
		Register(PropertyId.Prop902, PropertyValueType.Emu);
		Register(PropertyId.Prop903, PropertyValueType.Emu);
		Register(PropertyId.Prop904, PropertyValueType.Integer);
		Register(PropertyId.Prop959, PropertyValueType.BooleanGroup);
	}

	internal ShapeFactory.Blip Blip
	{
		get
		{
			// Null when data is a byte array or absent, because the as-cast does not throw.
			return data as ShapeFactory.Blip;
		}
	}

	/// <summary>
	/// Reads value as signed 16.16 fixed point: the uint is reinterpreted as int before dividing by
	/// 65536. So 0x00018000 gives 1.5 and 0xFFFF0000 gives -1.0.
	/// </summary>
	internal static double FixedToDouble(uint value)
	{
		return (int)value / 65536d;
	}

	/// <summary>
	/// Inverse of FixedToDouble. It scales by 65536, rounds with Math.Round's default
	/// midpoint-to-even rule, then reinterprets the int bits, so 0.75 gives 49152 and -1.0 gives
	/// 0xFFFF0000.
	/// </summary>
	internal static uint DoubleToFixed(double value)
	{
		return (uint)(int)Math.Round(value * 65536d);
	}

	/// <summary>
	/// Float counterpart of FixedToDouble, used by FloatValue and the opacity reads: 32768 gives
	/// 0.5f and 65536 gives 1f.
	/// </summary>
	internal static float FixedToFloat(uint value)
	{
		return (int)value / 65536f;
	}

	/// <summary>
	/// Multiplies in float and then rounds in double, so 0.5f gives 32768.
	/// </summary>
	internal static uint FloatToFixed(float value)
	{
		return (uint)(int)Math.Round((double)(value * 65536f));
	}

	/// <summary>
	/// Converts English Metric Units at 12700 per point. The input is unsigned, so 25400 gives 2.0
	/// and no result is negative.
	/// </summary>
	internal static double EmuToPoints(uint value)
	{
		return value / 12700d;
	}

	/// <summary>
	/// Chart line weights in points: hairline 0.25, narrow 0.75, medium 2.25, wide 3, each inside
	/// the quarter-point bucket that GetLegacyLine reads back as the same weight.
	/// </summary>
	internal static class LineWeights
	{
		/// <summary>
		/// Hairline, Narrow and Medium map to their own widths. Wide and any value outside the enum
		/// fall to 3.0.
		/// </summary>
		internal static double ToPoints(ChartLineWeight weight)
		{
			switch (weight)
			{
			case ChartLineWeight.Hairline:
				return 0.25;
			case ChartLineWeight.Narrow:
				return 0.75;
			case ChartLineWeight.Medium:
				return 2.25;
			default:
				return 3.0;
			}
		}
	}

	/// <summary>
	/// Inverse of EmuToPoints, rounded to the nearest unit: 0.75 points gives 9525.
	/// </summary>
	internal static uint PointsToEmu(double value)
	{
		return (uint)Math.Round(value * 12700d);
	}

	/// <summary>
	/// Gets and sets rawValue as signed 16.16 fixed point. Setting changes only this object; it
	/// does not remove an entry whose value becomes the default, which SetDouble does.
	/// </summary>
	internal double DoubleValue
	{
		get
		{
			return FixedToDouble(rawValue);
		}
		set
		{
			rawValue = DoubleToFixed(value);
		}
	}

	internal float FloatValue
	{
		get
		{
			return FixedToFloat(rawValue);
		}
		set
		{
			rawValue = FloatToFixed(value);
		}
	}

	/// <summary>
	/// Wraps data as a counted table. Null data gives an empty table; data that is a Blip makes the
	/// cast throw.
	/// </summary>
	internal BinaryTableReader CreateTableReader()
	{
		return new BinaryTableReader((byte[])data);
	}

	internal bool IsComplex
	{
		get
		{
			return header.IsComplex;
		}
	}

	/// <summary>
	/// Sets the complex bit without clearing the blip bit, then stores the data length. The
	/// StringValue setter calls it after replacing data.
	/// </summary>
	internal void SetComplexLength(int length)
	{
		header.IsComplex = true;
		rawValue = (uint)length;
	}

	internal PropertyId Id
	{
		get
		{
			return header.Id;
		}
	}

	/// <summary>
	/// Decodes little-endian UTF-16 with a two-byte terminator, dropping the last two bytes, so 41
	/// 00 42 00 00 00 gives "AB". Returns null when the id is not registered as UnicodeString or
	/// data is not a byte array.
	/// </summary>
	internal string StringValue
	{
		get
		{
			if (GetValueType(Id) == PropertyValueType.UnicodeString)
			{
				byte[] bytes = data as byte[];
				if (bytes != null)
				{
					// A buffer shorter than two bytes makes this length negative, and the array
					// allocation then throws.
					char[] chars = new char[bytes.Length / 2 - 1];
					for (int i = 0; i < chars.Length; i++)
					{
						chars[i] = (char)(bytes[i * 2] | (bytes[i * 2 + 1] << 8));
					}
					return new string(chars);
				}
			}
			return null;
		}
		set
		{
			// One extra char slot stays zero as the terminator the getter strips. value must not
			// be null; SetString removes the entry instead of reaching this setter with null.
			byte[] bytes = new byte[(value.Length + 1) * 2];
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				bytes[i * 2] = (byte)c;
				bytes[i * 2 + 1] = (byte)(c >> 8);
			}
			data = bytes;
			SetComplexLength(bytes.Length);
		}
	}

	/// <summary>
	/// Reinterprets the same 32 bits as signed, so 0xFFFFFFFF reads as -1.
	/// </summary>
	internal int IntValue
	{
		get
		{
			return (int)rawValue;
		}
		set
		{
			rawValue = (uint)value;
		}
	}

	internal uint UIntValue
	{
		get
		{
			return rawValue;
		}
		set
		{
			rawValue = value;
		}
	}

	/// <summary>
	/// Same storage as UIntValue and IntValue; the boolean-group merging in Read goes through this
	/// name.
	/// </summary>
	internal uint RawValue
	{
		get
		{
			return rawValue;
		}
		set
		{
			rawValue = value;
		}
	}

	/// <summary>
	/// Copies header and value and shares data: a byte array becomes the same array object in both
	/// properties, and a blip gets one more reference. When the workbooks differ, the blip is first
	/// shared into the target workbook's blip store, taken from its shape factory for the source
	/// pool's format, so the clone refers to the target's store.
	/// </summary>
	internal ShapeProperty Clone(Workbook source, Workbook target)
	{
		object clonedData = data;
		ShapeFactory.Blip blip = clonedData as ShapeFactory.Blip;
		if (blip != null)
		{
			if ((object)target != (object)source)
			{
				blip = target.GetShapeFactory(blip.GetPool().GetFormat(), true).GetBlipStore().Share(blip);
				clonedData = blip;
			}
			((SharedItem<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>)blip).AddReference();
		}
		return new ShapeProperty(header, rawValue, clonedData);
	}

	/// <summary>
	/// Gives back one blip reference. Only a header with the blip pattern does anything; complex
	/// and plain properties are left alone.
	/// </summary>
	internal void ReleaseBlip()
	{
		if (header.IsBlip)
		{
			((SharedItem<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>)(ShapeFactory.Blip)data).Release();
		}
	}

	/// <summary>
	/// True only for the shared objects from descriptorCache that lists return for ids they do not
	/// store.
	/// </summary>
	internal bool IsDefault
	{
		get
		{
			return this is DefaultShapeProperty;
		}
	}

	/// <summary>
	/// The id's raw value indexes descriptors, and ids at or above its length read as None.
	/// </summary>
	private static PropertyValueType GetValueType(PropertyId id)
	{
		int index = (ushort)id;
		return index < descriptors.Length ? descriptors[index].ValueType : PropertyValueType.None;
	}

	/// <summary>
	/// Overwrites any earlier registration of the same id.
	/// </summary>
	private static void Register(PropertyId id, PropertyValueType type)
	{
		PropertyInfo info = new PropertyInfo(id, type);
		descriptors[(ushort)id] = info;
	}

	/// <summary>
	/// Each set spans 64 consecutive ids, so the set is id &gt;&gt; 6: 385 &gt;&gt; 6 = 6, which is
	/// PropertySet.Fill.
	/// </summary>
	internal static PropertySet GetSet(PropertyId id)
	{
		return (PropertySet)(ushort)((ushort)id >> 6);
	}

	/// <summary>
	/// First id of a set: Fill (6) gives 6 &lt;&lt; 6 = 384.
	/// </summary>
	internal static PropertyId GetFirstId(PropertySet propertySet)
	{
		return (PropertyId)(ushort)((ushort)propertySet << 6);
	}

	/// <summary>
	/// The slot just before the set's boolean group: Fill gives (384 | 63) - 1 = 446.
	/// PropertySetDefaults uses it as the last id of the third record.
	/// </summary>
	internal static PropertyId GetLastValueId(PropertySet propertySet)
	{
		return (PropertyId)(ushort)((((ushort)propertySet << 6) | 63) - 1);
	}

	/// <summary>
	/// Slot 63 of each set holds its boolean group: Fill gives 447.
	/// </summary>
	internal static PropertyId GetBoolGroupId(PropertySet propertySet)
	{
		return (PropertyId)(ushort)(((ushort)propertySet << 6) | 63);
	}

	/// <summary>
	/// Position within the set, 0 to 63, used to index the PropertySetDefaults arrays: 385 gives 1.
	/// </summary>
	internal static int GetIndexInSet(PropertyId id)
	{
		return (ushort)id & 63;
	}

	/// <summary>
	/// An id is a boolean group when its low six bits are all set: 447 &amp; 63 = 63.
	/// </summary>
	internal static bool IsBoolGroup(PropertyId id)
	{
		return (id & PropertyId.BoolGroupMask) == PropertyId.BoolGroupMask;
	}

	/// <summary>
	/// Bits of the Prop831 group as the SetFlag(ShapeTextFlags) overloads write them, with 0 as
	/// their default bits.
	/// </summary>
	[Flags]
	internal enum ShapeTextFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		LockShapeType = 8,
		PreferRelativeResize = 0x10,
		Flag32 = 0x20,
		Flag64 = 0x40,
		Flag128 = 0x80,
		Flag256 = 0x100,
		Flag512 = 0x200,
		Mask = 0x3F,
		None = 0,
		Default = 0
	}

	/// <summary>
	/// Bits of the Prop191 group. Default 0x10 equals the 16u passed as default bits by HasFlag,
	/// SetFlag and FitShapeToText, and the Text set's group default.
	/// </summary>
	[Flags]
	internal enum ShapeLockFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		AutoTextMargin = 8,
		Flag16 = 0x10,
		Mask = 0x1FF,
		None = 0,
		Default = 0x10
	}

	[Flags]
	internal enum ShapeFlagSet : uint
	{
		Flag1 = 1,
		None = 0
	}

	[Flags]
	internal enum ShapeBoolFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Default = 8
	}

	[Flags]
	internal enum ShapeStateFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Mask = 0,
		None = 0,
		Default = 0
	}

	[Flags]
	internal enum ShapeOptionFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		None = 0
	}

	[Flags]
	internal enum ShapeAnchorFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 0x10,
		Flag32 = 0x20,
		Flag64 = 0x40,
		LowMask = 0xF,
		HighMask = 0x30,
		None = 0
	}

	[Flags]
	internal enum ShapeGeometryFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Mask = 0x3,
		None = 0,
		Default = 0
	}

	[Flags]
	internal enum ShapeLayoutFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 0x10,
		Mask = 0x1F,
		None = 0,
		Default = 0x16
	}

	[Flags]
	internal enum ShapeEffectFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 0x10,
		Flag32 = 0x20,
		Flag64 = 0x40,
		Mask = 0x7F,
		None = 0,
		Default = 0x10
	}

	[Flags]
	internal enum ShapeExtraFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 0x10,
		Flag32 = 0x20,
		Default = 2
	}

	/// <summary>
	/// Bits of the Prop447 group. Default 0x1C (28) equals the Fill set's group default and the 28u
	/// passed by HasFlag and SetFlag, so Filled (0x10) is on for a shape with no stored fill group.
	/// </summary>
	[Flags]
	internal enum ShapeFillFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Filled = 0x10,
		Rotate = 0x20,
		Recolor = 0x40,
		Mask = 0x1F,
		None = 0,
		Default = 0x1C
	}

	/// <summary>
	/// Bits of the Prop383 group. Default 0x39 (57) equals the Geometry set's group default and the
	/// 57u that SetFlag passes.
	/// </summary>
	[Flags]
	internal enum GeometryOptionFlags : uint
	{
		FillOk = 1,
		GradientShapeOk = 2,
		TextPathOk = 4,
		StrokeOk = 8,
		ExtrusionOk = 0x10,
		ShadowOk = 0x20,
		Flag64 = 0x40,
		Mask = 0x3F,
		None = 0,
		Default = 0x39
	}

	[Flags]
	internal enum WordFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 0x10,
		Flag32 = 0x20,
		Flag64 = 0x40,
		Flag128 = 0x80,
		Flag256 = 0x100,
		Flag512 = 0x200,
		Flag1024 = 0x400,
		Flag2048 = 0x800,
		Flag4096 = 0x1000,
		Flag8192 = 0x2000,
		Flag16384 = 0x4000,
		Flag32768 = 0x8000,
		Mask = 0xFFFF,
		None = 0,
		Default = 0
	}

	/// <summary>
	/// Default 0x8201 equals the group default 33281 defined for the GroupShape set.
	/// </summary>
	[Flags]
	internal enum GroupShapeFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 0x10,
		Flag32 = 0x20,
		Flag64 = 0x40,
		Flag128 = 0x80,
		Flag256 = 0x100,
		Flag512 = 0x200,
		Flag1024 = 0x400,
		Flag2048 = 0x800,
		Flag4096 = 0x1000,
		Flag8192 = 0x2000,
		Flag16384 = 0x4000,
		Flag32768 = 0x8000,
		Mask = 0x7F,
		None = 0,
		Default = 0x8201
	}

	/// <summary>
	/// One fixed-size row of a BinaryTableReader or BinaryTableWriter table. Read and Write must
	/// move exactly EntrySize bytes, or later rows fall out of step with the table's offsets.
	/// </summary>
	internal interface ITableEntry
	{
		ushort EntrySize { get; }

		void Read(BinaryReader reader);

		void Write(BinaryWriter writer);
	}

	[Flags]
	internal enum MinorFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Default = 4
	}

	/// <summary>
	/// Bits of the Prop511 group. Default 0x2E (46) equals the Line set's group default and the 46u
	/// passed by HasFlag and SetFlag, so Flag8, which SystemColorRef tests, is on by default.
	/// </summary>
	[Flags]
	internal enum LineFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		ArrowOk = 0x10,
		InsetPenOk = 0x20,
		Flag64 = 0x40,
		Flag128 = 0x80,
		Flag256 = 0x100,
		Flag512 = 0x200,
		Mask = 0x1F,
		None = 0,
		Default = 0x2E
	}

	[Flags]
	internal enum SingleBitFlags : uint
	{
		Flag1 = 1,
		Mask = 1,
		None = 0,
		Default = 0
	}

	internal delegate void PropertyIdHandler(PropertyId id);

	/// <summary>
	/// Raw property ids. Each numbered name equals its value, and boolean group ids are the ones
	/// written in hex with their low six bits all set. The named block at the end gives some values
	/// several names.
	/// </summary>
	internal enum PropertyId : ushort
	{
		Prop0 = 0,
		Prop1 = 1,
		Prop2 = 2,
		Prop3 = 3,
		Prop4 = 4,
		Prop5 = 5,
		/// <summary>
		/// IsBoolGroup tests an id against these six bits.
		/// </summary>
		BoolGroupMask = 0x3F,
		Prop127 = 0x7F,
		Prop128 = 0x80,
		Prop129 = 129,
		Prop130 = 130,
		Prop131 = 131,
		Prop132 = 132,
		Prop133 = 133,
		Prop134 = 134,
		Prop135 = 135,
		Prop136 = 136,
		Prop137 = 137,
		Prop138 = 138,
		Prop139 = 139,
		Prop140 = 140,
		Prop141 = 141,
		Prop191 = 0xBF,
		Prop192 = 192,
		Prop194 = 194,
		Prop195 = 195,
		Prop196 = 196,
		Prop197 = 197,
		Prop198 = 198,
		Prop255 = 0xFF,
		Prop256 = 0x100,
		Prop257 = 257,
		Prop258 = 258,
		Prop259 = 259,
		Prop260 = 260,
		Prop261 = 261,
		Prop262 = 262,
		Prop263 = 263,
		Prop264 = 264,
		Prop265 = 265,
		Prop267 = 267,
		Prop268 = 268,
		Prop269 = 269,
		Prop270 = 270,
		Prop271 = 271,
		Prop272 = 272,
		Prop273 = 273,
		Prop274 = 274,
		Prop277 = 277,
		Prop278 = 278,
		Prop279 = 279,
		Prop280 = 280,
		Prop281 = 281,
		Prop282 = 282,
		Prop283 = 283,
		Prop284 = 284,
		Prop285 = 285,
		Prop286 = 286,
		Prop287 = 287,
		Prop319 = 0x13F,
		Prop320 = 320,
		Prop321 = 321,
		Prop322 = 322,
		Prop323 = 323,
		Prop324 = 324,
		Prop325 = 325,
		Prop326 = 326,
		Prop327 = 327,
		Prop328 = 328,
		Prop329 = 329,
		Prop330 = 330,
		Prop331 = 331,
		Prop332 = 332,
		Prop333 = 333,
		Prop334 = 334,
		Prop337 = 0x151,
		Prop338 = 338,
		Prop339 = 339,
		Prop340 = 340,
		Prop341 = 341,
		Prop342 = 342,
		Prop343 = 343,
		Prop344 = 344,
		Prop383 = 0x17F,
		Prop384 = 384,
		Prop385 = 385,
		Prop386 = 386,
		Prop387 = 387,
		Prop388 = 388,
		Prop389 = 389,
		Prop390 = 390,
		Prop391 = 391,
		Prop392 = 392,
		Prop393 = 393,
		Prop394 = 394,
		Prop395 = 395,
		Prop396 = 396,
		Prop397 = 397,
		Prop398 = 398,
		Prop399 = 399,
		Prop400 = 400,
		Prop401 = 401,
		Prop402 = 402,
		Prop403 = 403,
		Prop404 = 404,
		Prop405 = 405,
		Prop406 = 406,
		Prop407 = 407,
		Prop408 = 408,
		Prop409 = 409,
		Prop410 = 410,
		Prop411 = 411,
		Prop412 = 412,
		Prop414 = 414,
		Prop415 = 415,
		Prop416 = 416,
		Prop417 = 417,
		Prop418 = 418,
		Prop419 = 419,
		Prop420 = 420,
		Prop421 = 421,
		Prop422 = 422,
		Prop423 = 423,
		Prop447 = 0x1BF,
		Prop448 = 448,
		Prop449 = 449,
		Prop450 = 450,
		Prop451 = 451,
		Prop452 = 452,
		Prop453 = 453,
		Prop454 = 454,
		Prop455 = 455,
		Prop456 = 456,
		Prop457 = 457,
		Prop458 = 458,
		Prop459 = 459,
		Prop460 = 460,
		Prop461 = 461,
		Prop462 = 462,
		Prop463 = 463,
		Prop464 = 464,
		Prop465 = 465,
		Prop466 = 466,
		Prop467 = 467,
		Prop468 = 468,
		Prop469 = 469,
		Prop470 = 470,
		Prop471 = 471,
		Prop473 = 473,
		Prop474 = 474,
		Prop475 = 475,
		Prop476 = 476,
		Prop477 = 477,
		Prop478 = 478,
		Prop479 = 479,
		Prop480 = 480,
		Prop481 = 481,
		Prop482 = 482,
		Prop511 = 0x1FF,
		Prop512 = 512,
		Prop513 = 513,
		Prop514 = 514,
		Prop515 = 515,
		Prop516 = 516,
		Prop517 = 517,
		Prop518 = 518,
		Prop519 = 519,
		Prop520 = 520,
		Prop521 = 521,
		Prop522 = 522,
		Prop523 = 523,
		Prop524 = 524,
		Prop525 = 525,
		Prop526 = 526,
		Prop527 = 527,
		Prop528 = 528,
		Prop529 = 529,
		Prop530 = 530,
		Prop531 = 531,
		Prop532 = 532,
		Prop533 = 533,
		Prop534 = 534,
		Prop535 = 535,
		Prop536 = 536,
		Prop537 = 537,
		Prop538 = 538,
		Prop539 = 539,
		Prop575 = 0x23F,
		Prop576 = 576,
		Prop577 = 577,
		Prop578 = 578,
		Prop579 = 579,
		Prop580 = 580,
		Prop581 = 581,
		Prop582 = 582,
		Prop583 = 583,
		Prop584 = 584,
		Prop585 = 585,
		Prop586 = 586,
		Prop587 = 587,
		Prop639 = 0x27F,
		Prop640 = 640,
		Prop641 = 641,
		Prop642 = 642,
		Prop643 = 643,
		Prop644 = 644,
		Prop645 = 645,
		Prop646 = 646,
		Prop647 = 647,
		Prop648 = 648,
		Prop649 = 649,
		Prop650 = 650,
		Prop651 = 651,
		Prop652 = 652,
		Prop653 = 653,
		Prop703 = 0x2BF,
		Prop704 = 704,
		Prop705 = 705,
		Prop706 = 706,
		Prop707 = 707,
		Prop708 = 708,
		Prop709 = 709,
		Prop710 = 710,
		Prop711 = 711,
		Prop712 = 712,
		Prop713 = 713,
		Prop714 = 714,
		Prop715 = 715,
		Prop716 = 716,
		Prop717 = 717,
		Prop718 = 718,
		Prop719 = 719,
		Prop720 = 720,
		Prop721 = 721,
		Prop722 = 722,
		Prop723 = 723,
		Prop724 = 724,
		Prop725 = 725,
		Prop726 = 726,
		Prop727 = 727,
		Prop728 = 728,
		Prop729 = 729,
		Prop730 = 730,
		Prop767 = 0x2FF,
		Prop769 = 769,
		Prop771 = 771,
		Prop772 = 772,
		Prop773 = 773,
		Prop774 = 774,
		Prop775 = 775,
		Prop777 = 777,
		Prop778 = 778,
		Prop779 = 779,
		Prop780 = 780,
		Prop831 = 0x33F,
		Prop832 = 832,
		Prop833 = 833,
		Prop834 = 834,
		Prop835 = 835,
		Prop836 = 836,
		Prop837 = 837,
		Prop895 = 0x37F,
		Prop896 = 896,
		Prop897 = 897,
		Prop898 = 898,
		Prop899 = 899,
		Prop900 = 900,
		Prop901 = 901,
		Prop902 = 902,
		Prop903 = 903,
		Prop904 = 904,
		Prop906 = 906,
		Prop909 = 909,
		Prop910 = 910,
		Prop911 = 911,
		Prop912 = 912,
		Prop913 = 913,
		Prop914 = 914,
		Prop915 = 915,
		Prop916 = 916,
		Prop917 = 917,
		Prop918 = 918,
		Prop919 = 919,
		Prop920 = 920,
		Prop922 = 922,
		Prop923 = 923,
		Prop924 = 924,
		Prop925 = 925,
		Prop926 = 926,
		Prop927 = 927,
		Prop928 = 928,
		Prop933 = 933,
		Prop937 = 937,
		Prop938 = 938,
		Prop959 = 0x3BF,
		Prop960 = 960,
		Prop961 = 961,
		Prop962 = 962,
		Prop963 = 963,
		Prop964 = 964,
		Prop965 = 965,
		Prop1023 = 0x3FF,
		Prop1026 = 1026,
		Prop1027 = 1027,
		Prop1028 = 1028,
		Prop1029 = 1029,
		Prop1030 = 1030,
		Prop1031 = 1031,
		Prop1032 = 1032,
		Prop1033 = 1033,
		Prop1034 = 1034,
		Prop1035 = 1035,
		Prop1036 = 1036,
		Prop1037 = 1037,
		Prop1038 = 1038,
		Prop1087 = 0x43F,
		Prop1280 = 1280,
		Prop1281 = 1281,
		Prop1284 = 1284,
		Prop1285 = 1285,
		Prop1286 = 1286,
		Prop1287 = 1287,
		Prop1288 = 1288,
		Prop1289 = 1289,
		Prop1343 = 0x53F,
		Prop1344 = 1344,
		Prop1345 = 1345,
		Prop1346 = 1346,
		Prop1347 = 1347,
		Prop1348 = 1348,
		Prop1349 = 1349,
		Prop1350 = 1350,
		Prop1351 = 1351,
		Prop1352 = 1352,
		Prop1353 = 1353,
		Prop1354 = 1354,
		Prop1355 = 1355,
		Prop1356 = 1356,
		Prop1357 = 1357,
		Prop1358 = 1358,
		Prop1359 = 1359,
		Prop1360 = 1360,
		Prop1361 = 1361,
		Prop1362 = 1362,
		Prop1363 = 1363,
		Prop1364 = 1364,
		Prop1365 = 1365,
		Prop1366 = 1366,
		Prop1367 = 1367,
		Prop1369 = 1369,
		Prop1370 = 1370,
		Prop1371 = 1371,
		Prop1372 = 1372,
		Prop1373 = 1373,
		Prop1374 = 1374,
		Prop1375 = 1375,
		Prop1376 = 1376,
		Prop1377 = 1377,
		Prop1378 = 1378,
		Prop1407 = 0x57F,
		Prop1408 = 1408,
		Prop1409 = 1409,
		Prop1410 = 1410,
		Prop1411 = 1411,
		Prop1412 = 1412,
		Prop1413 = 1413,
		Prop1414 = 1414,
		Prop1415 = 1415,
		Prop1416 = 1416,
		Prop1417 = 1417,
		Prop1418 = 1418,
		Prop1419 = 1419,
		Prop1420 = 1420,
		Prop1421 = 1421,
		Prop1422 = 1422,
		Prop1423 = 1423,
		Prop1424 = 1424,
		Prop1425 = 1425,
		Prop1426 = 1426,
		Prop1427 = 1427,
		Prop1428 = 1428,
		Prop1429 = 1429,
		Prop1430 = 1430,
		Prop1431 = 1431,
		Prop1433 = 1433,
		Prop1434 = 1434,
		Prop1435 = 1435,
		Prop1436 = 1436,
		Prop1437 = 1437,
		Prop1438 = 1438,
		Prop1439 = 1439,
		Prop1440 = 1440,
		Prop1441 = 1441,
		Prop1442 = 1442,
		Prop1471 = 0x5BF,
		Prop1472 = 1472,
		Prop1473 = 1473,
		Prop1474 = 1474,
		Prop1475 = 1475,
		Prop1476 = 1476,
		Prop1477 = 1477,
		Prop1478 = 1478,
		Prop1479 = 1479,
		Prop1480 = 1480,
		Prop1481 = 1481,
		Prop1482 = 1482,
		Prop1483 = 1483,
		Prop1484 = 1484,
		Prop1485 = 1485,
		Prop1486 = 1486,
		Prop1487 = 1487,
		Prop1488 = 1488,
		Prop1489 = 1489,
		Prop1490 = 1490,
		Prop1491 = 1491,
		Prop1492 = 1492,
		Prop1493 = 1493,
		Prop1494 = 1494,
		Prop1495 = 1495,
		Prop1497 = 1497,
		Prop1498 = 1498,
		Prop1499 = 1499,
		Prop1500 = 1500,
		Prop1501 = 1501,
		Prop1502 = 1502,
		Prop1503 = 1503,
		Prop1504 = 1504,
		Prop1505 = 1505,
		Prop1506 = 1506,
		Prop1535 = 0x5FF,
		Prop1536 = 1536,
		Prop1537 = 1537,
		Prop1538 = 1538,
		Prop1539 = 1539,
		Prop1540 = 1540,
		Prop1541 = 1541,
		Prop1542 = 1542,
		Prop1543 = 1543,
		Prop1544 = 1544,
		Prop1545 = 1545,
		Prop1546 = 1546,
		Prop1547 = 1547,
		Prop1548 = 1548,
		Prop1549 = 1549,
		Prop1550 = 1550,
		Prop1551 = 1551,
		Prop1552 = 1552,
		Prop1553 = 1553,
		Prop1554 = 1554,
		Prop1555 = 1555,
		Prop1556 = 1556,
		Prop1557 = 1557,
		Prop1558 = 1558,
		Prop1559 = 1559,
		Prop1561 = 1561,
		Prop1562 = 1562,
		Prop1563 = 1563,
		Prop1564 = 1564,
		Prop1565 = 1565,
		Prop1566 = 1566,
		Prop1567 = 1567,
		Prop1568 = 1568,
		Prop1569 = 1569,
		Prop1570 = 1570,
		Prop1599 = 0x63F,
		Prop1664 = 1664,
		Prop1665 = 1665,
		Prop1666 = 1666,
		Prop1727 = 0x6BF,
		Prop1792 = 1792,
		Prop1855 = 0x73F,
		Prop1921 = 1921,
		Prop1922 = 1922,
		Prop1923 = 1923,
		Prop1924 = 1924,
		Prop1925 = 1925,
		Prop1926 = 1926,
		Prop1927 = 1927,
		Prop1928 = 1928,
		Prop1983 = 1983,
		Prop1984 = 1984,
		Prop1985 = 1985,
		Prop1986 = 1986,
		Prop1987 = 1987,
		Prop1988 = 1988,
		Prop1989 = 1989,
		Prop1989Alt = 1989,
		// Office Art names of the ids the shape code reads and writes (several callers name one id
		// differently).
		ProtectionBooleans = 127,
		ProtectionFlags = 127,
		TextLeft = 129,
		TextTop = 130,
		TextRight = 131,
		TextBottom = 132,
		WrapText = 133,
		AnchorText = 135,
		TextFlow = 136,
		TextDirection = 139,
		TextBooleans = 191,
		TextBooleanProperties = 191,
		CropFromTop = 256,
		CropFromBottom = 257,
		CropFromLeft = 258,
		CropFromRight = 259,
		pib = 260,
		PictureBlip = 260,
		BlipId = 260,
		PictureName = 261,
		Adjust2Value = 328,
		Adjust4Value = 330,
		Adjust6Value = 332,
		Adjust8Value = 334,
		ConnectionSiteType = 344,
		GeometryBooleans = 383,
		FillType = 384,
		FillColor = 385,
		FillOpacity = 386,
		FillBackColor = 387,
		FillBackOpacity = 388,
		FillAngle = 395,
		FillFocus = 396,
		FillToLeft = 407,
		FillToTop = 408,
		FillToRight = 409,
		FillToBottom = 410,
		FillBooleans = 447,
		LineColor = 448,
		LineTransparency = 449,
		LineWidth = 459,
		LineWeight = 459,
		LineDashing = 462,
		LineStartArrowhead = 464,
		LineEndArrowhead = 465,
		LineStartArrowWidth = 466,
		LineStartArrowLength = 467,
		LineEndArrowWidth = 468,
		LineEndArrowLength = 469,
		LineEndCapStyle = 471,
		LineBooleans = 511,
		LineFlags = 511,
		ShadowColor = 513,
		ShadowBooleans = 575,
		CalloutBooleans = 895,
		ShapeName = 896,
		Name = 896,
		GroupBooleans = 959,
		GroupShapeFlags = 959,
		GroupShapeBooleans = 959,
		/// <summary>
		/// Covers the 14-bit id field of PropertyHeader.
		/// </summary>
		IdMask = 0x3FFF,
		/// <summary>
		/// Marks a missing id; opacity handling checks PropertyGroup.OpacityId against it.
		/// </summary>
		None = 0xFFFF
	}

	/// <summary>
	/// Values equal id &gt;&gt; 6, and PropertySetDefaults keeps one entry per value in a 256-slot
	/// array.
	/// </summary>
	internal enum PropertySet : ushort
	{
		Transform = 0,
		Protection = 1,
		Text = 2,
		GeoText = 3,
		Blip = 4,
		Geometry = 5,
		Fill = 6,
		Line = 7,
		Shadow = 8,
		Perspective = 9,
		ThreeDObject = 10,
		ThreeDStyle = 11,
		Shape = 12,
		Callout = 13,
		GroupShape = 14,
		Set15 = 15,
		Set16 = 16,
		Set20 = 20,
		LeftLine = 21,
		TopLine = 22,
		RightLine = 23,
		BottomLine = 24,
		Set26 = 26,
		Set28 = 28,
		Set30 = 30,
		Set31 = 31,
		Set31Alt = 31,
		Invalid = 255
	}

	/// <summary>
	/// Stored as one byte in PropertyInfo. None is 0, which is what unregistered descriptors slots
	/// read as.
	/// </summary>
	internal enum PropertyValueType
	{
		None,
		Integer,
		BooleanGroup,
		Fixed,
		Emu,
		Blip,
		Type6,
		Type7,
		UnicodeString,
		Type9,
		Color,
		Array,
		Type12,
		Type13,
		Type14,
		Type15,
		Type16,
		Type17,
		Type18,
		Type19,
		Type20,
		Type21,
		Type22,
		Type23,
		Type24,
		Type25,
		Type26,
		Type27,
		Type28,
		Type29,
		Type30,
		Type31,
		Type32,
		Type33,
		Type34,
		Type35,
		Type36,
		Type37,
		Type38
	}

	/// <summary>
	/// Bits of the Prop127 group. Mask 0x1FF equals the first-record mask 511 that the Protection
	/// set is defined with.
	/// </summary>
	[Flags]
	internal enum ProtectionFlags : uint
	{
		Grouping = 1,
		AdjustHandles = 2,
		Text = 4,
		Vertices = 8,
		Cropping = 0x10,
		Selection = 0x20,
		Position = 0x40,
		AspectRatio = 0x80,
		Rotation = 0x100,
		Ungrouping = 0x200,
		Mask = 0x1FF,
		None = 0,
		Default = 0
	}

	[Flags]
	internal enum ThreeBitFlags : uint
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Mask = 7,
		None = 0,
		Default = 0
	}

	/// <summary>
	/// Bits of the Prop575 group. Both fit the Shadow set's first-record mask 3, and HasFlag and
	/// SetFlag use 0 as their default bits.
	/// </summary>
	[Flags]
	internal enum ShadowFlags : uint
	{
		Obscured = 1,
		On = 2,
		Mask = 3,
		None = 0,
		Default = 0
	}

	/// <summary>
	/// Kept sorted by id ascending: Find is a binary search, and the insert helpers here use the
	/// index Find reports. Setters remove an entry whose new value equals the default, so an absent
	/// id and a default value read the same.
	/// </summary>
	internal class ShapePropertyList : List<ShapeProperty>
	{
		internal class PropertyListSerializer
		{
			/// <summary>
			/// Reads one Opt-style record: count 6-byte entries (16-bit header, 32-bit value), then
			/// the complex data of those entries in entry order. It may run again on the same list
			/// for a later record, so it grows the capacity, merges boolean groups into entries
			/// already present and adds other entries through AddOrMerge. The built fill, and the
			/// line unless keepLine, are dropped so they are rebuilt from the properties.
			/// </summary>
			internal static void Read(ShapePropertyList list, DrawingRecords.DrawingStream stream, IDrawingNode owner, bool keepLine)
			{
				list.fill = null;
				if (!keepLine)
				{
					list.line = null;
				}
				list.loadedFromProperties = true;
				// The record instance field holds the number of entries.
				int count = stream.RecordInstance;
				list.Capacity = list.Count + count;
				ShapeProperty[] read = new ShapeProperty[count];
				// Sum of the declared complex lengths, compared later with the bytes left in the
				// record.
				int complexLength = 0;
				for (int i = 0; i < count; i++)
				{
					PropertyHeader header = (PropertyHeader)stream.ReadUInt16();
					uint value = stream.ReadUInt32();
					object data = null;
					// Property 937 (0x3A9) is the metroBlob: the shape keeps its Office 2010 copy until
					// the next change.
					if (header.Id == PropertyId.Prop937)
					{
						list.Shape.MarkMetroBlob();
					}
					if (header.IsComplex)
					{
						// Complex data is not read yet, because it follows all fixed entries; only
						// the total is kept here.
						complexLength += (int)value;
					}
					else if (header.IsBlip && value != 0)
					{
						// Blip values are 1-based indexes into the drawing's blip store. Zero
						// means no blip.
						// The list the BSE reader filled (PooledList: an index past its end throws
						// corrupt-stream). No build holds a linked-blip flag, so the decompile's
						// linked-picture mark is dropped.
						ShapeFactory.Blip blip = ((BiffStreamBase)stream.Stream).GetBlipList(stream.Context)[(int)value - 1];
						((SharedItem<ShapeFactory.Blip, ShapeFactory.Blip.BlipCollection>)blip).AddReference();
						data = blip;
					}
					ShapeProperty property = null;
					// Write can emit one boolean group in several records, each carrying part of
					// its mask. A group already in the list is therefore merged instead of added
					// twice.
					if (IsBoolGroup(header.Id))
					{
						if (header.IsComplex || header.IsBlip)
						{
							// A boolean group flagged as complex or blip marks the stream in error
							// but is still handled as a flag group.
							stream.MarkError();
						}
						property = list.Find(header.Id);
						if (property != null)
						{
							// The high half of value marks which low bits this record defines.
							// Those low bits are cleared first, then the mask bits and the masked
							// values are ORed in. For example, existing 0x00010001 and incoming
							// 0x00020000 give 0x00030001.
							property.RawValue = property.RawValue & ~(value >> 16);
							property.RawValue = property.RawValue | ((value & 0xFFFF0000u) | (value & (value >> 16)));
						}
					}
					if (property == null)
					{
						// A property made here keeps its stream header, so the flags read from the
						// file are written back unchanged.
						property = new ShapeProperty(header, value, data);
						if (property.Id == PropertyId.Prop267 && !property.IsComplex)
						{
							// A plain-valued Prop267 marks the owner unsupported; the property is
							// still kept.
							owner.MarkUnsupported();
						}
						// A blip entry with value 0 refers to no picture and is not stored, though
						// it still fills its slot in read.
						if (!header.IsBlip || value != 0)
						{
							list.AddOrMerge(property);
						}
					}
					// Holds the entry for each record position, including merged groups, so the
					// complex pass below follows the order in which the data is laid out.
					read[i] = property;
				}
				if (complexLength != 0)
				{
					// extra is what the record holds beyond the declared complex lengths, and
					// ComplexDataLoader gives those bytes to Prop326. For example, 40 bytes left
					// and 30 declared leave 10, so a Prop326 declared as 12 bytes reads 22.
					int extra = stream.RecordLength - complexLength;
					for (int i = 0; i < count; i++)
					{
						ShapeProperty property = read[i];
						if (property.IsComplex)
						{
							ComplexDataLoader.Load(property, stream, ref extra);
						}
					}
				}
				// Skips whatever the entries and complex data did not consume, so the stream ends
				// at the record boundary.
				if (stream.RecordLength != 0)
				{
					stream.SkipBytes(stream.RecordLength);
				}
			}

			/// <summary>
			/// Classify assigns each property to one or more of three records (Opt, SecondaryOpt,
			/// TertiaryOpt), setting bits 0 to 2 of masks and counting per record. Each record with
			/// a nonzero count is then written with its fixed entries first and those entries'
			/// complex bytes after them, in list order. Bits 3 to 5 of masks mark which entries had
			/// complex data in which record.
			/// </summary>
			internal static void Write(ShapePropertyList list, DrawingRecords.DrawingStream stream)
			{
				int count = list.Count;
				if (count != 0)
				{
					// One count per record kind: Opt, SecondaryOpt and TertiaryOpt.
					int[] groupCounts = new int[3];
					int[] masks = new int[count];
					for (int i = 0; i < count; i++)
					{
						ShapeProperty property = list[i];
						PropertySetDefaults.Get(property.Id).Classify(property, ref masks[i], groupCounts);
					}
					for (int group = 0; group < 3; group++)
					{
						if (groupCounts[group] == 0)
						{
							continue;
						}
						switch (group)
						{
						case 0:
							// The instance argument carries the entry count, which Read takes back
							// as the number of entries.
							stream.BeginRecord(DrawingRecords.RecordType.Opt, 3, groupCounts[group]);
							break;
						case 1:
							stream.BeginRecord(DrawingRecords.RecordType.SecondaryOpt, 3, groupCounts[group]);
							break;
						case 2:
							stream.BeginRecord(DrawingRecords.RecordType.TertiaryOpt, 3, groupCounts[group]);
							break;
						}
						bool hasComplex = false;
						for (int k = 0; k < count; k++)
						{
							ShapeProperty property = list[k];
							if ((masks[k] & (1 << group)) == 0)
							{
								continue;
							}
							stream.WriteInt16((ushort)property.header);
							PropertyId id = property.Id;
							if (IsBoolGroup(id))
							{
								// A boolean group carries the bits of this record and of every
								// earlier one; for the Blip set, record 1 writes the value masked
								// with 0x003F003F.
								stream.WriteUInt32(property.rawValue & PropertySetDefaults.Get(id).GetCumulativeMask(group));
								continue;
							}
							object data = property.data;
							if (data == null)
							{
								stream.WriteUInt32(property.rawValue);
							}
							else if (data is byte[])
							{
								stream.WriteUInt32(property.rawValue);
								hasComplex = true;
								// 8 << group marks this entry for the trailing data pass of the
								// same record; group 1 sets bit 4.
								masks[k] |= 8 << group;
							}
							else
							{
								ShapeFactory.Blip blip = (ShapeFactory.Blip)data;
								// Blips are written as 1-based indexes into the blip store, the
								// inverse of Read's value - 1.
								stream.WriteInt32(blip.GetIndex() + 1);
							}
						}
						if (hasComplex)
						{
							for (int l = 0; l < count; l++)
							{
								if ((masks[l] & (8 << group)) != 0)
								{
									byte[] bytes = list[l].data as byte[];
									stream.WriteBytes(bytes);
								}
							}
						}
						stream.EndRecord();
					}
				}
			}
		}

		/// <summary>
		/// Modified means built or changed as objects, to be written back. FromProperties means
		/// built from the stored properties, which already hold it. FromDefaults means taken from
		/// the shape's style and not written out as XML. Modified is the zero value, so a new list
		/// starts there.
		/// </summary>
		private enum ListState : byte
		{
			Modified,
			FromProperties,
			FromDefaults
		}

		/// <summary>
		/// Set by Read, ResetToProperties and CopyFrom. While fill or line is unbuilt, it decides
		/// whether GetFill and GetLine read the properties or apply the style.
		/// </summary>
		private bool loadedFromProperties;

		private IDrawingNode owner;

		private ShapeFill fill;

		private ListState fillState;

		private LineFormatImpl line;

		private ListState lineState;

		/// <summary>
		/// The cast needs the runtime type to implement IDrawingNode itself; otherwise it throws
		/// InvalidCastException.
		/// </summary>
		internal ShapePropertyList()
		{
			owner = (IDrawingNode)(object)this;
		}

		internal ShapePropertyList(IDrawingNode owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Returns the stored entry at a list position; this type exposes no setter for it.
		/// </summary>
		internal new ShapeProperty this[int index]
		{
			get
			{
				return base[index];
			}
		}

		/// <summary>
		/// Returns the stored property or the shared default for the id. A default is one object
		/// shared by every list, so writing to a result whose IsDefault is true would change what
		/// all lists read for that id.
		/// </summary>
		internal ShapeProperty this[PropertyId id]
		{
			get
			{
				int index;
				return Find(id, out index) ?? GetDefault(id);
			}
		}

		/// <summary>
		/// The value comes from the id's PropertySetDefaults entry. Prop385 is set 6, index 1, so
		/// it reads fillDefaults[1]; a boolean group reads its set's group default.
		/// </summary>
		internal ShapeProperty GetDefault(PropertyId id)
		{
			DefaultShapeProperty property;
			// Double-checked lookup. Ids are added lazily under the lock.
			if (!descriptorCache.TryGetValue(id, out property))
			{
				lock (descriptorCache)
				{
					if (!descriptorCache.TryGetValue(id, out property))
					{
						property = new DefaultShapeProperty(id, GetDefaultValue(id));
						descriptorCache.TryAdd(id, property);
					}
				}
			}
			return property;
		}

		internal ShapeFactory.ShapeImpl Shape
		{
			get
			{
				// Null when the owner is not a ShapeImpl.
				return (object)owner as ShapeFactory.ShapeImpl;
			}
		}

		/// <summary>
		/// Pictures never take a line, and text boxes take one only when forTextBox is set. Every
		/// other owner takes one, including an owner that is not a shape.
		/// </summary>
		internal bool IsLineApplicable(bool forTextBox)
		{
			ShapeFactory.ShapeImpl shape = Shape;
			if (shape != null)
			{
				switch (shape.Type)
				{
				case ShapeType.Picture:
					return false;
				case ShapeType.TextBox:
					return forTextBox;
				}
			}
			return true;
		}

		/// <summary>
		/// Reads bit 2 of the Prop191 group with 16 as default bits, so it is false when no group
		/// is stored. Setting it also sets Prop133 to 2 or 1. Because 2 is textDefaults[5], the
		/// default, turning it on removes any stored Prop133, while turning it off stores 1.
		/// </summary>
		internal bool FitShapeToText
		{
			get
			{
				return HasFlag(PropertyId.Prop191, 2u, 16u);
			}
			set
			{
				SetFlag(PropertyId.Prop191, 2u, value);
				if (value)
				{
					SetUInt(PropertyId.Prop133, 2u);
				}
				else
				{
					SetUInt(PropertyId.Prop133, 1u);
				}
			}
		}

		/// <summary>
		/// Stops at the first target that fails; with no targets the result is true.
		/// </summary>
		internal static bool All(IShapePropertySource targets, Predicate<ShapePropertyList> predicate)
		{
			int count = targets.Count;
			for (int i = 0; i < count; i++)
			{
				if (!predicate(targets[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reading a fill builds it through GetFill or GetLine when not yet built, so this check
		/// can create fill and line objects.
		/// </summary>
		internal static bool AllFills(IShapePropertySource targets, bool fromLine, Predicate<ShapeFill> predicate)
		{
			return All(targets, list => predicate(fromLine ? list.GetLine().GetFill() : list.GetFill()));
		}

		/// <summary>
		/// After each action the list is marked changed in the Line or Fill category. That sets its
		/// state to Modified, so SaveFormats writes the object back.
		/// </summary>
		internal static void ForEachFill(IShapePropertySource targets, bool fromLine, Action<ShapeFill> action)
		{
			int count = targets.Count;
			for (int i = 0; i < count; i++)
			{
				ShapePropertyList list = targets[i];
				ShapeFill fillFormat = fromLine ? list.GetLine().GetFill() : list.GetFill();
				action(fillFormat);
				list.NotifyChanged(fromLine ? PropertyCategory.Line : PropertyCategory.Fill);
			}
		}

		/// <summary>
		/// Same as ForEachFill for the line object, always reported in the Line category.
		/// </summary>
		internal static void ForEachLine(IShapePropertySource targets, Action<LineFormatImpl> action)
		{
			int count = targets.Count;
			for (int i = 0; i < count; i++)
			{
				ShapePropertyList list = targets[i];
				LineFormatImpl lineFormat = list.GetLine();
				action(lineFormat);
				list.NotifyChanged(PropertyCategory.Line);
			}
		}

		internal ShapeProperty Find(PropertyId id)
		{
			int index;
			return Find(id, out index);
		}

		internal void RemoveRelationTable()
		{
			int index;
			Find(PropertyId.Prop937, out index);
			RemoveAt(index);
		}

		/// <summary>
		/// Binary search over the sorted list. On a miss, index is the insertion point: for ids
		/// [10, 20, 30], 25 leaves index 2, and 35 moves the final 2 up to 3. An empty list gives
		/// 0.
		/// </summary>
		internal ShapeProperty Find(PropertyId id, out int index)
		{
			index = 0;
			int low = 0;
			int high = Count - 1;
			while (low <= high)
			{
				index = (low + high) >> 1;
				ShapeProperty property = this[index];
				if (property.Id < id)
				{
					low = index + 1;
				}
				else if (property.Id > id)
				{
					high = index - 1;
				}
				else
				{
					return property;
				}
			}
			// The loop ends on the last probed position. When the sought id is greater than that
			// entry, the insertion point is just after it.
			if (index < Count)
			{
				ShapeProperty last = this[index];
				if (id > last.Id)
				{
					index++;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes the group's colour, opacity and both extended ids, releasing any blips, before
		/// writing the colour, so no part of an earlier colour remains. Opacity is written only
		/// when withOpacity is set, the group has an opacity id and the colour is not fully opaque;
		/// transparency 0.25 stores DoubleToFixed(0.75) = 49152.
		/// </summary>
		internal void SetColor(Workbook workbook, PropertyGroup group, ThemeColor color, ThemeColor fallback, bool withOpacity = false)
		{
			group.RemoveFrom(this);
			SetColor(workbook, group.ColorId, color, fallback);
			if (withOpacity && group.OpacityId != PropertyId.None)
			{
				double transparency = color.Transparency;
				if (transparency != 0.0)
				{
					SetUInt(group.OpacityId, DoubleToFixed(1.0 - transparency));
				}
			}
		}

		/// <summary>
		/// An indexed colour is stored as its palette index with the indexed bit set. Any other
		/// kind is resolved against the workbook, with fallback, to plain red, green and blue.
		/// SetUInt drops the entry when the result equals the id's default.
		/// </summary>
		internal void SetColor(Workbook workbook, PropertyId id, ThemeColor color, ThemeColor fallback)
		{
			uint raw;
			if (color.Kind == ThemeColor.ColorKind.Indexed)
			{
				raw = (uint)new RgbColorValue(color.IndexValue);
			}
			else
			{
				raw = (uint)new ColorRef(workbook, color, fallback);
			}
			SetUInt(id, raw);
		}

		internal ThemeColor GetColor(Workbook workbook, PropertyId id)
		{
			return GetColorBuilder(workbook, id).Build();
		}

		internal ThemeColor GetColor(Workbook workbook, PropertyGroup group)
		{
			return GetColorBuilder(workbook, group).Build();
		}

		/// <summary>
		/// Adds an alpha modifier only when the group's opacity is not 1. The Fill opacity default
		/// 65536 reads as 1 and adds none, while a stored 32768 gives alpha 0.5.
		/// </summary>
		private ThemeColor.ColorBuilder GetColorBuilder(Workbook workbook, PropertyGroup group)
		{
			ThemeColor.ColorBuilder builder = GetColorBuilder(workbook, group.ColorId);
			if (group.OpacityId != PropertyId.None)
			{
				float opacity = this[group.OpacityId].FloatValue;
				if (opacity != 1f)
				{
					builder.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Alpha, opacity));
				}
			}
			return builder;
		}

		/// <summary>
		/// Starts colour resolution with no reference kinds visited; the stored or default value is
		/// decoded by ColorRef.
		/// </summary>
		private ThemeColor.ColorBuilder GetColorBuilder(Workbook workbook, PropertyId id)
		{
			return ((ColorRef)this[id].rawValue).GetColorBuilder(this, workbook, 0);
		}

		/// <summary>
		/// Only Fill and Line change a state here, but every category is still passed on to the
		/// owner.
		/// </summary>
		internal void NotifyChanged(PropertyCategory part)
		{
			switch (part)
			{
			case PropertyCategory.Fill:
				fillState = ListState.Modified;
				break;
			case PropertyCategory.Line:
				lineState = ListState.Modified;
				break;
			}
			owner.OnPropertyChanged(part);
		}

		/// <summary>
		/// Once the fill is built, its state answers; before that, the answer is whether the list
		/// was read from properties.
		/// </summary>
		internal bool IsFillFromProperties
		{
			get
			{
				if (fill != null)
				{
					return fillState == ListState.FromProperties;
				}
				return loadedFromProperties;
			}
		}

		internal bool IsLineFromProperties
		{
			get
			{
				if (line != null)
				{
					return lineState == ListState.FromProperties;
				}
				return loadedFromProperties;
			}
		}

		/// <summary>
		/// Built once and then cached. When read from properties, it is filled from them and marked
		/// FromProperties; otherwise the style, when present, supplies it and it is marked
		/// FromDefaults. With neither, an empty fill is returned and the state is left as it was.
		/// </summary>
		internal ShapeFill GetFill()
		{
			if (fill == null)
			{
				fill = new ShapeFill();
				if (loadedFromProperties)
				{
					fill.ReadProperties(this);
					fillState = ListState.FromProperties;
				}
				else
				{
					ShapeStyle defaults = owner.GetStyle();
					if (defaults != null)
					{
						defaults.ApplyFillStyle(owner.GetWorkbook().GetThemeInternal(), fill);
						fillState = ListState.FromDefaults;
					}
				}
			}
			return fill;
		}

		/// <summary>
		/// Whether the fill is still held only as the stored (BIFF) properties: read from binary
		/// and not yet built into a ShapeFill, so its type is PropertyId.FillType's.
		/// </summary>
		internal bool HasLegacyFill()
		{
			return loadedFromProperties && fill == null;
		}

		/// <summary>
		/// Whether the shape has a style (p:style) that gives its fill and line (GetFill and GetLine
		/// take theirs from it); spPr reading applies the default no fill and line only without one.
		/// A style gives both together, so fromLine (false at the one caller) selects nothing.
		/// </summary>
		internal bool UsesStyle(bool fromLine)
		{
			return owner.GetStyle() != null;
		}

		/// <summary>
		/// The fill of a colour group other than the shape fill (the line's, for LineFormatImpl):
		/// the binary list keeps such a fill as the group's colour, so it reads back as solid.
		/// </summary>
		internal ShapeFill ReadFill(Workbook workbook, PropertyGroup group)
		{
			ShapeFill result = new ShapeFill();
			result.SetSolid(GetColor(workbook, group));
			return result;
		}

		/// <summary>
		/// Stores the fore colour of fill as the group's colour (ReadFill's inverse); baseColor is the
		/// fallback a scheme colour resolves against, null for none.
		/// </summary>
		internal void WriteFill(Workbook workbook, PropertyGroup group, ShapeFill fill, ThemeColor baseColor, bool withOpacity)
		{
			SetColor(workbook, group, fill.GetForeColor(), baseColor, withOpacity);
		}

		/// <summary>
		/// Writes the effect list of spPr. No effects are read into the list (effectLst is
		/// skipped on reading), so it is the empty list, which turns off any effects of a style.
		/// </summary>
		internal void WriteEffects(XmlPartWriter writer)
		{
			writer.WriteStartElement("a", "effectLst", OpenXmlPackage.DrawingNamespace);
			writer.WriteEndElement();
		}

		internal ShapeFill GetFill(bool fromLine)
		{
			if (!fromLine)
			{
				return GetFill();
			}
			return GetLine().GetFill();
		}

		/// <summary>
		/// Same lazy rule as GetFill, applied to the line.
		/// </summary>
		internal LineFormatImpl GetLine()
		{
			if (line == null)
			{
				line = new LineFormatImpl();
				if (loadedFromProperties)
				{
					line.LoadFrom(this);
					lineState = ListState.FromProperties;
				}
				else
				{
					ShapeStyle defaults = owner.GetStyle();
					if (defaults != null)
					{
						defaults.ApplyLineStyle(owner.GetWorkbook().GetThemeInternal(), line);
						lineState = ListState.FromDefaults;
					}
				}
			}
			return line;
		}

		internal double GetDouble(PropertyId id)
		{
			return this[id].DoubleValue;
		}

		internal static uint GetDefaultValue(PropertyId id)
		{
			return PropertySetDefaults.Get(id).GetDefault(id);
		}

		/// <summary>
		/// The default is compared in double form. FillOpacity's default 65536 reads as 1.0, so
		/// SetDouble(FillOpacity, 1.0) removes a stored entry rather than storing 65536.
		/// </summary>
		internal void SetDouble(PropertyId id, double value)
		{
			int index;
			ShapeProperty property = Find(id, out index);
			uint defaultValue = GetDefaultValue(id);
			bool isDefault = value == FixedToDouble(defaultValue);
			if (property != null)
			{
				if (isDefault)
				{
					RemoveAt(index);
				}
				else
				{
					property.DoubleValue = value;
				}
			}
			else if (!isDefault)
			{
				property = InsertNew(id, index);
				property.DoubleValue = value;
			}
		}

		/// <summary>
		/// Drops the built fill and line, so the next GetFill or GetLine rebuilds them from the
		/// properties.
		/// </summary>
		internal void ResetToProperties()
		{
			loadedFromProperties = true;
			fill = null;
			line = null;
		}

		/// <summary>
		/// Null means default: it removes the entry and never reaches the StringValue setter.
		/// </summary>
		internal void SetString(PropertyId id, string value)
		{
			int index;
			ShapeProperty property = Find(id, out index);
			bool isDefault = value == null;
			if (property != null)
			{
				if (isDefault)
				{
					RemoveAt(index);
				}
				else
				{
					property.StringValue = value;
				}
			}
			else if (!isDefault)
			{
				property = InsertNew(id, index);
				property.StringValue = value;
			}
		}

		/// <summary>
		/// Appends when the list is empty or the id is past the last one, the usual case for
		/// properties read in ascending order. Otherwise it inserts at Find's index, merges a
		/// registered boolean group, or, for any other duplicate, keeps the existing entry and
		/// drops the new one.
		/// </summary>
		public void AddOrMerge(ShapeProperty property)
		{
			if (Count == 0 || this[Count - 1].Id < property.Id)
			{
				Add(property);
				return;
			}
			int index;
			ShapeProperty existing = Find(property.Id, out index);
			if (existing == null)
			{
				Insert(index, property);
			}
			else if (GetValueType(property.Id) == PropertyValueType.BooleanGroup)
			{
				// Bits the existing entry defines win: mask covers each of its mask bits and the
				// matching value bit. For example, existing 0x00010001 and incoming 0x00030002
				// give mask 0x00010001 and result 0x00030003.
				uint current = existing.RawValue;
				uint mask = current & 0xFFFF0000u;
				mask |= mask >> 16;
				existing.RawValue = (current & mask) | (property.RawValue & ~mask);
			}
		}

		/// <summary>
		/// Inserts even when the id is present: Find then reports that entry's index, so the new
		/// property goes just before it and the id appears twice.
		/// </summary>
		internal void InsertSorted(ShapeProperty property)
		{
			int index;
			Find(property.Id, out index);
			Insert(index, property);
		}

		/// <summary>
		/// Keeps only non-default values. A value equal to the default removes the entry; any other
		/// value updates it or inserts a new entry at Find's index.
		/// </summary>
		internal void SetUInt(PropertyId id, uint value)
		{
			int index;
			ShapeProperty property = Find(id, out index);
			uint defaultValue = GetDefaultValue(id);
			bool isDefault = value == defaultValue;
			if (property != null)
			{
				if (isDefault)
				{
					RemoveAt(index);
				}
				else
				{
					property.rawValue = value;
				}
			}
			else if (!isDefault)
			{
				property = InsertNew(id, index);
				property.rawValue = value;
			}
		}

		internal bool HasFlag(ShapeFillFlags flag)
		{
			// 28 is the Fill set's group default, so an unset Filled bit counts as on.
			return HasFlag(PropertyId.Prop447, (uint)flag, 28u);
		}

		internal bool HasFlag(ShapeFillFlags flag, bool defaultValue)
		{
			return HasFlag(PropertyId.Prop447, (uint)flag, defaultValue ? uint.MaxValue : 0u);
		}

		internal bool HasFlag(LineFlags flag)
		{
			return HasFlag(PropertyId.Prop511, (uint)flag, 46u);
		}

		internal bool HasFlag(LineFlags flag, bool defaultValue)
		{
			return HasFlag(PropertyId.Prop511, (uint)flag, defaultValue ? uint.MaxValue : 0u);
		}

		internal bool HasFlag(ShadowFlags flag)
		{
			return HasFlag(PropertyId.Prop575, (uint)flag, 0u);
		}

		internal bool HasFlag(ShapeLockFlags flag)
		{
			return HasFlag(PropertyId.Prop191, (uint)flag, 16u);
		}

		/// <summary>
		/// A boolean group keeps in its high half which low bits are explicitly set, and unset bits
		/// come from defaultBits. For Prop447 with raw 0x00100000 and default 28, mask is 0x10 and
		/// the combined bits are 12, so Filled (0x10) is off. With no stored group, the cached
		/// default 28 has no mask bits, so Filled is on.
		/// </summary>
		internal bool HasFlag(PropertyId id, uint flag, uint defaultBits)
		{
			uint raw = this[id].rawValue;
			uint mask = raw >> 16;
			return (((defaultBits & ~mask) | (raw & mask)) & flag) != 0;
		}

		/// <summary>
		/// Same combination of explicit and default bits as HasFlag, returned whole.
		/// </summary>
		internal uint GetFlags(PropertyId id, uint defaultBits)
		{
			uint raw = this[id].rawValue;
			uint mask = raw >> 16;
			return (defaultBits & ~mask) | (raw & mask);
		}

		/// <summary>
		/// True when any id from 327 to 334 is stored. After a miss for 327, the entry at the
		/// insertion point is tested against 334.
		/// </summary>
		internal bool HasGeometryAdjustments()
		{
			int index;
			if (Find(PropertyId.Prop327, out index) != null)
			{
				return true;
			}
			if (index < Count && this[index].Id <= PropertyId.Prop334)
			{
				return true;
			}
			return false;
		}

		internal void SetFlag(ShapeFillFlags flag, bool value)
		{
			SetFlag(PropertyId.Prop447, (uint)flag, value, 28u);
		}

		internal void SetFlag(ShapeFillFlags flag, bool value, bool defaultValue)
		{
			SetFlag(PropertyId.Prop447, (uint)flag, value, 28u, defaultValue);
		}

		internal void SetFlag(GeometryOptionFlags flag, bool value)
		{
			SetFlag(PropertyId.Prop383, (uint)flag, value, 57u);
		}

		internal void SetFlag(GeometryOptionFlags flag, bool value, bool defaultValue)
		{
			SetFlag(PropertyId.Prop383, (uint)flag, value, 57u, defaultValue);
		}

		internal void SetFlag(LineFlags flag, bool value)
		{
			SetFlag(PropertyId.Prop511, (uint)flag, value, 46u);
		}

		internal void SetFlag(LineFlags flag, bool value, bool defaultValue)
		{
			SetFlag(PropertyId.Prop511, (uint)flag, value, 46u, defaultValue);
		}

		internal void SetFlag(ProtectionFlags flag, bool value)
		{
			SetFlag(PropertyId.Prop127, (uint)flag, value, 0u);
		}

		internal void SetFlag(ProtectionFlags flag, bool value, bool defaultValue)
		{
			SetFlag(PropertyId.Prop127, (uint)flag, value, 0u, defaultValue);
		}

		internal void SetFlag(ShadowFlags flag, bool value)
		{
			SetFlag(PropertyId.Prop575, (uint)flag, value, 0u);
		}

		internal void SetFlag(ShadowFlags flag, bool value, bool defaultValue)
		{
			SetFlag(PropertyId.Prop575, (uint)flag, value, 0u, defaultValue);
		}

		internal void SetFlag(ShapeTextFlags flag, bool value)
		{
			SetFlag(PropertyId.Prop831, (uint)flag, value, 0u);
		}

		internal void SetFlag(ShapeTextFlags flag, bool value, bool defaultValue)
		{
			SetFlag(PropertyId.Prop831, (uint)flag, value, 0u, defaultValue);
		}

		internal void SetFlag(ShapeLockFlags flag, bool value)
		{
			SetFlag(PropertyId.Prop191, (uint)flag, value, 16u);
		}

		internal void SetFlag(ShapeLockFlags flag, bool value, bool defaultValue)
		{
			SetFlag(PropertyId.Prop191, (uint)flag, value, 16u, defaultValue);
		}

		/// <summary>
		/// Uses the id's cached default as the default bits; for a boolean group that is the set's
		/// group default.
		/// </summary>
		internal void SetFlag(PropertyId id, uint flag, bool value)
		{
			SetFlag(id, flag, value, GetDefaultValue(id));
		}

		/// <summary>
		/// Folds the flag into defaultBits when defaultValue is true and clears it otherwise, so
		/// the entry is judged against that default.
		/// </summary>
		internal void SetFlag(PropertyId id, uint flag, bool value, uint defaultBits, bool defaultValue)
		{
			SetFlag(id, flag, value, defaultValue ? (defaultBits | flag) : (defaultBits & ~flag));
		}

		/// <summary>
		/// Starts from the stored value or defaultBits, replaces the flag's value bit and sets its
		/// mask bit in the high half, marking it explicit. For example, turning Filled off with no
		/// stored group and default 28 gives (28 &amp; ~0x10) | 0x00100000 = 0x0010000C. The entry
		/// is removed only when the result equals defaultBits exactly, high half included.
		/// </summary>
		internal void SetFlag(PropertyId id, uint flag, bool value, uint defaultBits)
		{
			int index;
			uint keep = ~flag;
			uint bits = (value ? flag : 0u) | (flag << 16);
			ShapeProperty property = Find(id, out index);
			uint newValue = (((property != null) ? property.rawValue : defaultBits) & keep) | bits;
			bool isDefault = newValue == defaultBits;
			if (property != null)
			{
				if (isDefault)
				{
					RemoveAt(index);
				}
				else
				{
					property.rawValue = newValue;
				}
			}
			else if (!isDefault)
			{
				property = InsertNew(id, index);
				property.rawValue = newValue;
			}
		}

		/// <summary>
		/// index must be the insertion point Find reported for this id, or the sort order breaks.
		/// The new property holds 0 until the caller sets it.
		/// </summary>
		internal ShapeProperty InsertNew(PropertyId id, int index)
		{
			ShapeProperty property = new ShapeProperty(id);
			Insert(index, property);
			return property;
		}

		internal void AddValue(PropertyId id, uint value)
		{
			ShapeProperty property = new ShapeProperty(id, value);
			AddOrMerge(property);
		}

		/// <summary>
		/// Merges cloned properties into this list without clearing it first, sharing blips into
		/// this list's workbook when the workbooks differ. Fill and line are copied into existing
		/// objects when present, and their states are taken over. A source whose fill or line is
		/// unbuilt leaves this list's unbuilt too.
		/// </summary>
		internal void CopyFrom(ShapePropertyList source)
		{
			loadedFromProperties = source.loadedFromProperties;
			for (int i = 0; i < source.Count; i++)
			{
				AddOrMerge(source[i].Clone(source.Workbook, Workbook));
			}
			if (source.fill != null)
			{
				if (fill == null)
				{
					fill = new ShapeFill();
				}
				fill.CopyFrom(source.fill);
			}
			else
			{
				fill = null;
			}
			fillState = source.fillState;
			if (source.line != null)
			{
				if (line == null)
				{
					line = new LineFormatImpl();
				}
				line.CopyFrom(source.line);
			}
			else
			{
				line = null;
			}
			lineState = source.lineState;
		}

		/// <summary>
		/// Gives back every blip reference and leaves the entries in place.
		/// </summary>
		internal void ReleaseAll()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].ReleaseBlip();
			}
		}

		/// <summary>
		/// The blip reference is given back before the entry leaves the list.
		/// </summary>
		internal void RemoveProperty(PropertyId id)
		{
			int index;
			ShapeProperty property = Find(id, out index);
			if (property != null)
			{
				property.ReleaseBlip();
				RemoveAt(index);
			}
		}

		internal bool IsEquivalentTo(ShapePropertyList other)
		{
			return false;
		}

		internal bool IsCompatibleWith(ShapePropertyList other)
		{
			return false;
		}

		/// <summary>
		/// Covers every value id and the boolean group of the set; Fill removes 384 through 447.
		/// </summary>
		internal void RemoveSet(PropertySet propertySet)
		{
			RemoveIdRange(GetFirstId(propertySet), GetBoolGroupId(propertySet));
		}

		/// <summary>
		/// Removes stored entries with ids from first to last inclusive, releasing their blips.
		/// start is first's position or insertion point; end is last's position, or one before its
		/// insertion point when last is absent. For example, ids [380, 385, 400, 450] with range
		/// 384 to 447 give start 1 and end 2, removing 385 and 400.
		/// </summary>
		internal void RemoveIdRange(PropertyId first, PropertyId last)
		{
			int start;
			Find(first, out start);
			if (start >= Count)
			{
				return;
			}
			int end;
			if (Find(last, out end) == null)
			{
				end--;
			}
			if (start <= end)
			{
				for (int i = start; i <= end; i++)
				{
					this[i].ReleaseBlip();
				}
				RemoveRange(start, end - start + 1);
			}
		}

		/// <summary>
		/// Writes the built fill and line back into the properties. A list not read from properties
		/// first builds them, from the style when there is one, so their look is stored; objects in
		/// the FromProperties state are skipped because the properties already hold them. fillOnly
		/// leaves the line alone. When a style exists, its fill colour is passed as the base
		/// colour.
		/// </summary>
		internal void SaveFormats(bool fillOnly)
		{
			if (!loadedFromProperties)
			{
				if (fill == null)
				{
					GetFill();
				}
				if (line == null && !fillOnly)
				{
					GetLine();
				}
			}
			if (fill != null && fillState != ListState.FromProperties)
			{
				fill.WriteProperties(this, owner.GetStyle() == null ? null : owner.GetStyle().GetColor(PropertyGroup.Fill, Workbook.GetThemeInternal()));
			}
			if (!fillOnly && line != null && lineState != ListState.FromProperties)
			{
				line.SaveTo(this);
			}
		}

		/// <summary>
		/// With a style, the line starts from the style and is marked Modified, so settings read
		/// from XML on top of it are kept, and Load gets styleIndex -1. Without a style, the line
		/// is new or reset. Text boxes count as taking no line here, because false is passed to
		/// IsLineApplicable.
		/// </summary>
		internal bool LoadLine(StyleElementReader reader, ShapeFactory.ShapeCode code, int styleIndex)
		{
			if (owner.GetStyle() != null)
			{
				System.Diagnostics.Debug.Assert(!loadedFromProperties);
				styleIndex = -1;
				GetLine();
				lineState = ListState.Modified;
			}
			else if (line == null)
			{
				line = new LineFormatImpl();
			}
			else
			{
				line.Reset();
			}
			return line.Load(reader, code, styleIndex, IsLineApplicable(false));
		}

		/// <summary>
		/// Resets the line to the defaults for the shape code and style index; lineState is not
		/// changed.
		/// </summary>
		internal void InitLine(ShapeFactory.ShapeCode code, int styleIndex)
		{
			if (line == null)
			{
				line = new LineFormatImpl();
			}
			else
			{
				line.Reset();
			}
			line.SetDefault(code, styleIndex);
		}

		/// <summary>
		/// A line held as properties is built first so it can be written. A line taken from the
		/// style is not written, and nothing is written when no line was ever built.
		/// </summary>
		internal void WriteLine(XmlPartWriter writer, ShapeFactory.ShapeCode code, int styleIndex)
		{
			if (loadedFromProperties)
			{
				GetLine();
			}
			if (line != null && lineState != ListState.FromDefaults)
			{
				line.Write(writer, code, false, styleIndex);
			}
		}

		/// <summary>
		/// With a style, the style fill is the base and the XML is read on top of it, with the
		/// state set to Modified. Otherwise the fill is new or cleared before reading.
		/// </summary>
		internal void LoadFill(StyleElementReader reader, ShapeFactory.ShapeCode code)
		{
			if (owner.GetStyle() != null)
			{
				System.Diagnostics.Debug.Assert(!loadedFromProperties);
				GetFill();
				fillState = ListState.Modified;
			}
			else if (fill == null)
			{
				fill = new ShapeFill();
			}
			else
			{
				fill.Clear();
			}
			fill.ReadXml(reader, code);
		}

		/// <summary>
		/// Sets the no-fill default for the shape code; fillState is not changed.
		/// </summary>
		internal void InitFill(ShapeFactory.ShapeCode code)
		{
			if (fill == null)
			{
				fill = new ShapeFill();
			}
			else
			{
				fill.Clear();
			}
			fill.ResetNoFill(code);
		}

		/// <summary>
		/// Same rule as WriteLine, applied to the fill.
		/// </summary>
		internal void WriteFill(XmlPartWriter writer, ShapeFactory.ShapeCode code)
		{
			if (loadedFromProperties)
			{
				GetFill();
			}
			if (fill != null && fillState != ListState.FromDefaults)
			{
				fill.WriteXml(writer, code);
			}
		}

		/// <summary>
		/// Only a solidFill child is read; it becomes the fill and is marked invisible. All other
		/// children are skipped.
		/// </summary>
		internal void LoadHiddenFill(StyleElementReader reader, ShapeFactory.ShapeCode code)
		{
			reader.ReadChildren(OpenXmlPackage.DrawingNamespace, delegate
			{
				if (reader.LocalName() == "solidFill")
				{
					GetFill().ReadXml(reader, code);
					fill.SetVisible(false);
				}
				else
				{
					reader.SkipElement();
				}
			});
		}

		/// <summary>
		/// The w attribute sets the line width, and other attributes go to CheckAttribute. A
		/// solidFill child becomes the line's fill and is marked invisible.
		/// </summary>
		internal void LoadHiddenLine(StyleElementReader reader, ShapeFactory.ShapeCode code)
		{
			reader.ForEachAttribute(delegate
			{
				if (reader.CurrentLocalName() == "w")
				{
					GetLine().SetWidth(reader.ReadInt());
				}
				else
				{
					reader.CheckAttribute();
				}
			});
			reader.ReadChildren(OpenXmlPackage.DrawingNamespace, delegate
			{
				if (reader.LocalName() == "solidFill")
				{
					LineFormatImpl lineFormat = GetLine();
					lineFormat.GetFill().ReadXml(reader, code);
					lineFormat.GetFill().SetVisible(false);
				}
				else
				{
					reader.SkipElement();
				}
			});
		}

		/// <summary>
		/// Emits extLst only when the fill or the line's fill is built and invisible. Each gets its
		/// own ext element with its own uri, holding its colour as a solid fill; the hidden line
		/// also carries its width.
		/// </summary>
		internal void WriteHiddenExtensions(XmlPartWriter writer)
		{
			bool hiddenFill = fill != null && !fill.GetVisible();
			bool hiddenLine = line != null && !line.GetFill().GetVisible();
			if (hiddenFill | hiddenLine)
			{
				writer.WriteStartElement("a", "extLst", OpenXmlPackage.DrawingNamespace);
				if (hiddenFill)
				{
					writer.WriteStartElement("a", "ext");
					writer.WriteAttribute("uri", "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}");
					writer.WriteStartElement("a14", "hiddenFill", OpenXmlPackage.A14Namespace);
					writer.WriteStartElement("a", "solidFill");
					ThemeColor.ColorSerializer.Write(fill.GetColor(), writer);
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				if (hiddenLine)
				{
					writer.WriteStartElement("a", "ext");
					writer.WriteAttribute("uri", "{91240B29-F687-4F45-9708-019B960494DF}");
					writer.WriteStartElement("a14", "hiddenLine", OpenXmlPackage.A14Namespace);
					writer.WriteNumberAttribute("w", line.GetWidth());
					writer.WriteStartElement("a", "solidFill");
					ThemeColor.ColorSerializer.Write(line.GetFill().GetColor(), writer);
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// A built fill answers through TryGetPaletteColor. Otherwise the stored Filled bit of
		/// Prop447, default 28, decides: off sets isNone and returns true without touching color or
		/// colorIndex, while on resolves Prop385 and returns false.
		/// </summary>
		internal bool GetLegacyFill(ref SpreadsheetGear.Color color, ref int colorIndex, out bool isNone)
		{
			Workbook workbook = owner.GetWorkbook();
			if (fill != null)
			{
				return fill.TryGetPaletteColor(workbook, ref color, ref colorIndex, out isNone);
			}
			if (!HasFlag(PropertyId.Prop447, 16u, 28u))
			{
				isNone = true;
				return true;
			}
			isNone = false;
			ThemeColor fillColor = GetColor(workbook, PropertyId.Prop385);
			color = fillColor.GetColor(workbook);
			colorIndex = fillColor.GetColorIndex(workbook);
			return false;
		}

		/// <summary>
		/// Replaces any built fill, passing whether mode is None as the second argument of
		/// ShapeFill.Create. The state becomes Modified, so SaveFormats writes the new fill.
		/// </summary>
		internal void SetLegacyFill(SpreadsheetGear.Color color, ChartFillKind mode)
		{
			bool isDefault = mode == ChartFillKind.None;
			fill = ShapeFill.Create(color, isDefault);
			fillState = ListState.Modified;
		}

		/// <summary>
		/// Weight is bucketed in quarter points by (int)(weight * 4): below 0.5 is Hairline, below
		/// 1.5 Narrow, below 2.5 Medium, and the rest Wide. For example, 0.75 gives 3, Narrow, and
		/// 2.25 gives 9, Medium. An invisible line gives pattern None and leaves color and
		/// colorIndex as passed.
		/// </summary>
		internal void GetLegacyLine(ref SpreadsheetGear.Color color, ref int colorIndex, ref ChartLinePattern style, ref ChartLineWeight weight)
		{
			LineFormatImpl lineFormat = GetLine();
			switch ((int)(lineFormat.GetWeight() * 4.0))
			{
			case 0:
			case 1:
				weight = ChartLineWeight.Hairline;
				break;
			case 2:
			case 3:
			case 4:
			case 5:
				weight = ChartLineWeight.Narrow;
				break;
			case 6:
			case 7:
			case 8:
			case 9:
				weight = ChartLineWeight.Medium;
				break;
			default:
				weight = ChartLineWeight.Wide;
				break;
			}
			if (lineFormat.GetFill().GetVisible())
			{
				Workbook workbook = Workbook;
				color = lineFormat.GetColor(workbook);
				colorIndex = workbook.GetNearestPaletteIndex(color);
				// The dash styles SetLegacyLine picks (LongDash, SysDash, LongDashDot,
				// LongDashDotDot) map back to the patterns they came from.
				switch (lineFormat.GetDashStyle())
				{
				case LineDashStyle.Dash:
				case LineDashStyle.LongDash:
					style = ChartLinePattern.Dash;
					break;
				case LineDashStyle.DashDot:
				case LineDashStyle.LongDashDot:
				case LineDashStyle.SysDashDot:
					style = ChartLinePattern.DashDot;
					break;
				case LineDashStyle.DashDotDot:
				case LineDashStyle.LongDashDotDot:
					style = ChartLinePattern.DashDotDot;
					break;
				case LineDashStyle.SquareDot:
				case LineDashStyle.RoundDot:
				case LineDashStyle.SysDash:
				case LineDashStyle.SysDot:
					style = ChartLinePattern.Dot;
					break;
				default:
					style = ChartLinePattern.Solid;
					break;
				}
			}
			else
			{
				style = ChartLinePattern.None;
			}
		}

		/// <summary>
		/// Builds a new line object each time, replacing the old one. Pattern None keeps the weight
		/// on an invisible line; any other pattern sets dash, width and colour together.
		/// </summary>
		internal void SetLegacyLine(SpreadsheetGear.Color color, ChartLinePattern style, ChartLineWeight weight)
		{
			LineFormatImpl lineFormat = new LineFormatImpl();
			line = lineFormat;
			double width = LineWeights.ToPoints(weight);
			if (style == ChartLinePattern.None)
			{
				lineFormat.SetWeight(width);
				lineFormat.GetFill().SetVisible(false);
			}
			else
			{
				LineDashStyle dashStyle = LineDashStyle.Solid;
				switch (style)
				{
				case ChartLinePattern.Dash:
					dashStyle = LineDashStyle.LongDash;
					break;
				case ChartLinePattern.Dot:
					dashStyle = LineDashStyle.SysDash;
					break;
				case ChartLinePattern.DashDot:
					dashStyle = LineDashStyle.LongDashDot;
					break;
				case ChartLinePattern.DashDotDot:
					dashStyle = LineDashStyle.LongDashDotDot;
					break;
				}
				lineFormat.Set(dashStyle, width, new ThemeColor(color));
			}
			lineState = ListState.Modified;
		}

		/// <summary>
		/// Null when the list has no owner.
		/// </summary>
		internal Workbook Workbook
		{
			get
			{
				if (owner == null)
				{
					return null;
				}
				return owner.GetWorkbook();
			}
		}
	}

	internal class ComplexDataLoader
	{
		/// <summary>
		/// Reads exactly rawValue bytes for most complex properties. Prop326 also takes the
		/// record's surplus bytes and sets extra to 0, so only the first such entry gets them.
		/// </summary>
		internal static void Load(ShapeProperty property, DrawingRecords.DrawingStream stream, ref int extra)
		{
			if (!property.IsComplex)
			{
				return;
			}
			if (property.Id != PropertyId.Prop326)
			{
				property.data = stream.ReadBytes((int)property.rawValue);
				return;
			}
			property.data = stream.ReadBytes((int)property.rawValue + extra);
			extra = 0;
		}
	}

	internal struct PropertyGroup
	{
		/// <summary>
		/// Each group holds four ids: a colour, its opacity and two extended ids, which RemoveFrom
		/// clears together.
		/// </summary>
		internal readonly PropertyId ColorId;

		internal readonly PropertyId OpacityId;

		internal readonly PropertyId ExtColorId;

		internal readonly PropertyId ExtModId;

		internal static readonly PropertyGroup Fill;

		internal static readonly PropertyGroup FillBack;

		internal static readonly PropertyGroup Line;

		internal static readonly PropertyGroup LineBack;

		internal static readonly PropertyGroup Shadow;

		private PropertyGroup(PropertyId colorId, PropertyId opacityId, PropertyId extColorId, PropertyId extModId)
		{
			ColorId = colorId;
			OpacityId = opacityId;
			ExtColorId = extColorId;
			ExtModId = extModId;
		}

		private void Remove(ShapePropertyList list, PropertyId id)
		{
			list.RemoveProperty(id);
		}

		/// <summary>
		/// Removes all four ids. Line and LineBack share opacity id 449, so clearing either one
		/// removes that shared opacity.
		/// </summary>
		internal void RemoveFrom(ShapePropertyList list)
		{
			Remove(list, ColorId);
			Remove(list, OpacityId);
			Remove(list, ExtColorId);
			Remove(list, ExtModId);
		}

		static PropertyGroup()
		{
			Fill = new PropertyGroup(PropertyId.Prop385, PropertyId.Prop386, PropertyId.Prop414, PropertyId.Prop416);
			FillBack = new PropertyGroup(PropertyId.Prop387, PropertyId.Prop388, PropertyId.Prop418, PropertyId.Prop420);
			Line = new PropertyGroup(PropertyId.Prop448, PropertyId.Prop449, PropertyId.Prop473, PropertyId.Prop475);
			LineBack = new PropertyGroup(PropertyId.Prop450, PropertyId.Prop449, PropertyId.Prop477, PropertyId.Prop479);
			Shadow = new PropertyGroup(PropertyId.Prop513, PropertyId.Prop516, PropertyId.Prop530, PropertyId.Prop532);
		}
	}

	/// <summary>
	/// Reads a table with a 6-byte header (entry count, an unused 16-bit field, entry size)
	/// followed by fixed-size entries.
	/// </summary>
	internal class BinaryTableReader
	{
		private static readonly byte[] EmptyData = new byte[0];

		private readonly BinaryReader reader;

		private readonly ushort count;

		private readonly ushort entrySize;

		private readonly long start;

		private readonly long end;

		internal BinaryTableReader(byte[] data)
		{
			// Null data reads as an empty array, and fewer than six bytes give an empty table.
			reader = new BinaryReader(new MemoryStream(data ?? EmptyData, false));
			if (reader.BaseStream.Length < 6)
			{
				entrySize = 0;
				count = 0;
				start = end = 0L;
				return;
			}
			count = reader.ReadUInt16();
			reader.ReadUInt16();
			entrySize = reader.ReadUInt16();
			start = reader.BaseStream.Position;
			// end stops after the last whole entry present, even if count claims more. Count 5,
			// size 8 and 30 bytes after the header give 3 entries and end 30. An entry size of 0
			// makes this long division throw.
			end = start + entrySize * Math.Min((long)count, (reader.BaseStream.Length - start) / entrySize);
		}

		internal void Rewind()
		{
			reader.BaseStream.Seek(start, SeekOrigin.Begin);
		}

		/// <summary>
		/// Reads one entry while the position is before end. The position moves by whatever
		/// entry.Read consumes.
		/// </summary>
		internal bool TryRead(ITableEntry entry)
		{
			if (reader.BaseStream.Position < end)
			{
				entry.Read(reader);
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Builds the layout BinaryTableReader reads, with the capacity in the middle header field.
	/// </summary>
	internal class BinaryTableWriter
	{
		private byte[] buffer;

		private BinaryWriter writer;

		private ushort count;

		private readonly ushort capacity;

		private ushort entrySize;

		internal BinaryTableWriter(int capacity)
		{
			this.capacity = (ushort)capacity;
			count = 0;
		}

		/// <summary>
		/// The first entry fixes the entry size and allocates room for capacity entries; the count
		/// written then is 0, and Data rewrites it. The buffer cannot grow, so an entry past
		/// capacity makes the MemoryStream throw.
		/// </summary>
		internal void Add(ITableEntry entry)
		{
			if (buffer == null)
			{
				entrySize = entry.EntrySize;
				buffer = new byte[6 + entrySize * capacity];
				writer = new BinaryWriter(new MemoryStream(buffer));
				writer.Write(count);
				writer.Write(capacity);
				writer.Write(entrySize);
			}
			entry.Write(writer);
			count++;
		}

		/// <summary>
		/// Rewrites the count, leaves the position after the last entry and returns the whole
		/// buffer, with unused capacity slots as zero bytes. It needs at least one Add, because the
		/// writer is created there.
		/// </summary>
		internal byte[] Data
		{
			get
			{
				writer.BaseStream.Seek(0L, SeekOrigin.Begin);
				writer.Write(count);
				writer.BaseStream.Seek(6 + entrySize * count, SeekOrigin.Begin);
				return buffer;
			}
		}
	}

	/// <summary>
	/// An 8-byte table row: a 32-bit colour value followed by the opacity as 16.16 fixed point.
	/// </summary>
	internal class ColorOpacityRecord : ITableEntry
	{
		private ColorRef color;

		private float opacity;

		internal ColorRef Color
		{
			get
			{
				return color;
			}
			private set
			{
				color = value;
			}
		}

		internal float Opacity
		{
			get
			{
				return opacity;
			}
			private set
			{
				opacity = value;
			}
		}

		public ushort EntrySize
		{
			get
			{
				return 8;
			}
		}

		void ITableEntry.Read(BinaryReader reader)
		{
			Color = (ColorRef)reader.ReadUInt32();
			Opacity = (float)(FixedPoint)reader.ReadUInt32();
		}

		void ITableEntry.Write(BinaryWriter writer)
		{
			writer.Write((uint)Color);
			writer.Write((uint)(FixedPoint)Opacity);
		}

		/// <summary>
		/// Returns this, so a row can be filled and passed in one expression.
		/// </summary>
		internal ColorOpacityRecord Set(ColorRef color, float opacity)
		{
			Color = color;
			Opacity = opacity;
			return this;
		}
	}

	/// <summary>
	/// Holds a 16.16 fixed-point value as signed int bits; equality and the hash use those bits.
	/// </summary>
	internal struct FixedPoint
	{
		private readonly int raw;

		internal FixedPoint(uint value)
		{
			raw = (int)value;
		}

		public static explicit operator FixedPoint(uint value)
		{
			return new FixedPoint(value);
		}

		public static explicit operator uint(FixedPoint value)
		{
			return (uint)value.raw;
		}

		/// <summary>
		/// Adds 0.5 before the cast: 0.5f becomes 32768.5 and then 32768.
		/// </summary>
		public static explicit operator FixedPoint(float value)
		{
			return new FixedPoint((uint)(value * 65536f + 0.5f));
		}

		public static explicit operator float(FixedPoint value)
		{
			return value.raw / 65536f;
		}

		public static explicit operator FixedPoint(double value)
		{
			return new FixedPoint((uint)(value * 65536.0 + 0.5));
		}

		public static explicit operator double(FixedPoint value)
		{
			return value.raw / 65536.0;
		}

		public static bool operator ==(FixedPoint left, FixedPoint right)
		{
			return left.raw == right.raw;
		}

		public static bool operator !=(FixedPoint left, FixedPoint right)
		{
			return !(left.raw == right.raw);
		}

		public override bool Equals(object obj)
		{
			return obj is FixedPoint && raw == ((FixedPoint)obj).raw;
		}

		public override int GetHashCode()
		{
			return raw;
		}
	}

	/// <summary>
	/// Packs red in the low byte, green in the next byte and blue in the third, and uses bit
	/// 0x8000000 to mark a palette index. Index and Red share the low byte. For example, red 0x11,
	/// green 0x22 and blue 0x33 give 0x00332211.
	/// </summary>
	internal class RgbColorValue
	{
		private uint raw;

		internal RgbColorValue(int index)
		{
			IsIndexed = true;
			Index = index;
		}

		internal RgbColorValue(ColorRef color)
		{
			raw = (uint)color;
		}

		internal RgbColorValue(Workbook workbook, ThemeColor color, ThemeColor fallback)
		{
			SpreadsheetGear.Color resolved = color.GetColor(workbook, fallback);
			Red = resolved.R;
			Green = resolved.G;
			Blue = resolved.B;
		}

		public static explicit operator uint(RgbColorValue color)
		{
			return color.raw;
		}

		internal bool IsIndexed
		{
			get
			{
				return (raw & 0x8000000u) != 0;
			}
			// Setting it clears green and blue but keeps the low byte and the top byte.
			set
			{
				if (value)
				{
					raw = (raw & 0xFF0000FFu) | 0x8000000u;
				}
				else
				{
					raw &= 0xF7FFFFFFu;
				}
			}
		}

		internal int Index
		{
			get
			{
				return (int)raw & 0xFF;
			}
			set
			{
				raw = (raw & 0xFFFFFF00u) | (uint)value;
			}
		}

		internal int Red
		{
			get
			{
				return (int)raw & 0xFF;
			}
			set
			{
				raw = (raw & 0xFFFFFF00u) | (uint)value;
			}
		}

		internal int Green
		{
			get
			{
				return ((int)raw & 0xFF00) >> 8;
			}
			set
			{
				raw = (raw & 0xFFFF00FFu) | (uint)(value << 8);
			}
		}

		internal int Blue
		{
			get
			{
				return ((int)raw & 0xFF0000) >> 16;
			}
			set
			{
				raw = (raw & 0xFF00FFFFu) | (uint)(value << 16);
			}
		}
	}

	internal struct PackedOptions
	{
		public static readonly uint DefaultValue;

		private uint raw;

		/// <summary>
		/// Flag2, Flag4 and high word 16384 give 0x40000006, which fillDefaults uses at index 28.
		/// </summary>
		static PackedOptions()
		{
			PackedOptions options = default(PackedOptions);
			options.Flag2 = true;
			options.Flag4 = true;
			options.HighWord = 16384;
			DefaultValue = (uint)options;
		}

		internal PackedOptions(uint value)
		{
			raw = value;
		}

		public static explicit operator PackedOptions(uint value)
		{
			return new PackedOptions(value);
		}

		public static explicit operator uint(PackedOptions options)
		{
			return options.raw;
		}

		internal bool Flag1
		{
			get
			{
				return (raw & 1u) != 0;
			}
			set
			{
				if (value)
				{
					raw |= 1u;
				}
				else
				{
					raw &= 0xFFFFFFFEu;
				}
			}
		}

		internal bool Flag2
		{
			get
			{
				return (raw & 2u) != 0;
			}
			set
			{
				if (value)
				{
					raw |= 2u;
				}
				else
				{
					raw &= 0xFFFFFFFDu;
				}
			}
		}

		internal bool Flag4
		{
			get
			{
				return (raw & 4u) != 0;
			}
			set
			{
				if (value)
				{
					raw |= 4u;
				}
				else
				{
					raw &= 0xFFFFFFFBu;
				}
			}
		}

		internal bool Flag8
		{
			get
			{
				return (raw & 8u) != 0;
			}
			set
			{
				if (value)
				{
					raw |= 8u;
				}
				else
				{
					raw &= 0xFFFFFFF7u;
				}
			}
		}

		internal bool Flag16
		{
			get
			{
				return (raw & 16u) != 0;
			}
			set
			{
				if (value)
				{
					raw |= 16u;
				}
				else
				{
					raw &= 0xFFFFFFEFu;
				}
			}
		}

		/// <summary>
		/// The upper 16 bits; the setter keeps the low half.
		/// </summary>
		internal ushort HighWord
		{
			get
			{
				return (ushort)(raw >> 16);
			}
			set
			{
				raw = (raw & 0xFFFFu) | ((uint)value << 16);
			}
		}
	}

	/// <summary>
	/// Decodes a system colour value. The low byte is a system colour index below 240 or, from 240
	/// to 247, a reference to another colour group. Bits 8 to 12 hold a modification and bits 16 to
	/// 23 its amount.
	/// </summary>
	internal class SystemColorRef
	{
		internal enum FillKind : uint
		{
			FillColor = 240u,
			LineOrFillColor = 241u,
			LineColor = 242u,
			ShadowColor = 243u,
			CurrentColor = 244u,
			FillBackColor = 245u,
			LineBackColor = 246u,
			FillOrLineColor = 247u
		}

		internal enum FillStyle : uint
		{
			None = 0u,
			Darken = 256u,
			Lighten = 512u,
			AddGray = 768u,
			SubtractGray = 1024u,
			ReverseSubtractGray = 1280u,
			Threshold = 1536u
		}

		private uint raw;

		internal SystemColorRef(ColorRef color)
		{
			raw = (uint)color;
		}

		public static explicit operator uint(SystemColorRef color)
		{
			return color.raw;
		}

		internal bool IsSystemColor
		{
			get
			{
				return (raw & 0xFF) < 240;
			}
		}

		internal int Index
		{
			get
			{
				return (int)raw & 0xFF;
			}
			set
			{
				raw = (raw & 0xFFFFFF00u) | (uint)value;
			}
		}

		internal bool IsReference
		{
			get
			{
				return (raw & 0xFF) >= 240 && !((raw & 0xFF) > 247);
			}
		}

		internal FillKind Kind
		{
			get
			{
				return (FillKind)(raw & 0xFF);
			}
			set
			{
				raw = (raw & 0xFFFFFF00u) | (uint)value;
			}
		}

		/// <summary>
		/// visited records each reference kind already followed, so a chain that loops back returns
		/// null instead of resolving again. An int shift uses only the low five bits of its count,
		/// so kinds 240 to 247 map to bits 16 to 23. LineOrFillColor picks the line while
		/// LineFlags.Flag8 is set, which it is by default, and FillOrLineColor picks the fill while
		/// Filled is on. CurrentColor and unknown kinds give null.
		/// </summary>
		internal PropertyGroup? GetReferencedGroup(ShapePropertyList list, ref int visited)
		{
			if ((visited & (1 << (int)Kind)) != 0)
			{
				return null;
			}
			visited |= 1 << (int)Kind;
			switch (Kind)
			{
			case FillKind.FillColor:
				return PropertyGroup.Fill;
			case FillKind.LineOrFillColor:
				if (!list.HasFlag(LineFlags.Flag8))
				{
					return PropertyGroup.Fill;
				}
				return PropertyGroup.Line;
			case FillKind.LineColor:
				return PropertyGroup.Line;
			case FillKind.ShadowColor:
				return PropertyGroup.Shadow;
			case FillKind.FillBackColor:
				return PropertyGroup.FillBack;
			case FillKind.LineBackColor:
				return PropertyGroup.LineBack;
			case FillKind.FillOrLineColor:
				if (!list.HasFlag(ShapeFillFlags.Filled))
				{
					return PropertyGroup.Line;
				}
				return PropertyGroup.Fill;
			default:
				return null;
			}
		}

		/// <summary>
		/// Only bits 8 to 12, such as 0x0100 for Darken and 0x0200 for Lighten; the setter keeps
		/// the rest.
		/// </summary>
		internal FillStyle Modification
		{
			get
			{
				return (FillStyle)(raw & 0x1F00);
			}
			set
			{
				raw = (raw & 0xFFFFE0FFu) | (uint)value;
			}
		}

		internal int Amount
		{
			get
			{
				return ((int)raw & 0xFF0000) >> 16;
			}
			set
			{
				raw = (raw & 0xFF00FFFFu) | (uint)(value << 16);
			}
		}
	}

	/// <summary>
	/// A 32-bit colour value as stored in a property; Kind chooses how GetColorBuilder resolves it.
	/// </summary>
	internal struct ColorRef
	{
		internal enum ColorKind
		{
			Rgb,
			SystemColor,
			Palette,
			Invalid
		}

		private uint raw;

		/// <summary>
		/// Indexed by the low byte of a system colour value; indexes past its 21 entries resolve to
		/// no colour.
		/// </summary>
		private static readonly SpreadsheetGear.Color.KnownColor[] KnownColors = new SpreadsheetGear.Color.KnownColor[21]
		{
			SpreadsheetGear.Color.KnownColor.ButtonFace,
			SpreadsheetGear.Color.KnownColor.WindowText,
			SpreadsheetGear.Color.KnownColor.Menu,
			SpreadsheetGear.Color.KnownColor.Highlight,
			SpreadsheetGear.Color.KnownColor.HighlightText,
			SpreadsheetGear.Color.KnownColor.ActiveCaptionText,
			SpreadsheetGear.Color.KnownColor.ActiveCaption,
			SpreadsheetGear.Color.KnownColor.ButtonHighlight,
			SpreadsheetGear.Color.KnownColor.ButtonShadow,
			SpreadsheetGear.Color.KnownColor.ControlText,
			SpreadsheetGear.Color.KnownColor.GrayText,
			SpreadsheetGear.Color.KnownColor.InactiveCaption,
			SpreadsheetGear.Color.KnownColor.InactiveCaptionText,
			SpreadsheetGear.Color.KnownColor.Info,
			SpreadsheetGear.Color.KnownColor.InfoText,
			SpreadsheetGear.Color.KnownColor.MenuText,
			SpreadsheetGear.Color.KnownColor.ScrollBar,
			SpreadsheetGear.Color.KnownColor.Window,
			SpreadsheetGear.Color.KnownColor.WindowFrame,
			SpreadsheetGear.Color.KnownColor.ButtonHighlight,
			SpreadsheetGear.Color.KnownColor.ControlLight
		};

		internal ColorRef(uint raw)
		{
			this.raw = raw;
		}

		internal ColorRef(Workbook workbook, ThemeColor color, ThemeColor fallback)
		{
			raw = (uint)new RgbColorValue(workbook, color, fallback);
		}

		public static explicit operator ColorRef(uint value)
		{
			return new ColorRef(value);
		}

		public static explicit operator uint(ColorRef color)
		{
			return color.raw;
		}

		public static explicit operator ColorRef(RgbColorValue color)
		{
			return new ColorRef((uint)color);
		}

		public static explicit operator RgbColorValue(ColorRef color)
		{
			return new RgbColorValue(new ColorRef(color.raw));
		}

		public static explicit operator ColorRef(SystemColorRef color)
		{
			return new ColorRef((uint)color);
		}

		public static explicit operator SystemColorRef(ColorRef color)
		{
			return new SystemColorRef(new ColorRef(color.raw));
		}

		/// <summary>
		/// A top byte of 0xFF is invalid. Otherwise bits 0x19000000 decide: none, or only the
		/// indexed bit 0x08000000, means RGB; only 0x10000000 means a system colour; anything else
		/// is invalid. Kind never returns Palette.
		/// </summary>
		internal ColorKind Kind
		{
			get
			{
				if ((raw & 0xFF000000u) == 0xFF000000u)
				{
					return ColorKind.Invalid;
				}
				switch (raw & 0x19000000u)
				{
				case 0u:
				case 0x8000000u:
					return ColorKind.Rgb;
				case 0x10000000u:
					return ColorKind.SystemColor;
				default:
					return ColorKind.Invalid;
				}
			}
		}

		internal ThemeColor GetColor(ShapePropertyList list, Workbook workbook)
		{
			return GetColor(list, workbook, 0);
		}

		internal ThemeColor.ColorBuilder GetColorBuilder(ShapePropertyList list, Workbook workbook)
		{
			return GetColorBuilder(list, workbook, 0);
		}

		internal ThemeColor GetColor(ShapePropertyList list, Workbook workbook, int visited)
		{
			return GetColorBuilder(list, workbook, visited).Build();
		}

		/// <summary>
		/// A system index past the table, or a reference that loops or names no group, leaves the
		/// default builder. A modification other than Darken or Lighten leaves the referenced
		/// colour as is. For example, 0x108001F0 is a system-colour value referring to the fill
		/// colour with Darken and amount 128, so it resolves Prop385 and adds Shade 128/255, about
		/// 0.502.
		/// </summary>
		internal ThemeColor.ColorBuilder GetColorBuilder(ShapePropertyList list, Workbook workbook, int visited)
		{
			ThemeColor.ColorBuilder builder = default(ThemeColor.ColorBuilder);
			switch (Kind)
			{
			case ColorKind.Rgb:
			{
				RgbColorValue rgb = (RgbColorValue)this;
				builder = new ThemeColor.ColorBuilder(rgb);
				break;
			}
			case ColorKind.SystemColor:
			{
				SystemColorRef systemColor = (SystemColorRef)this;
				if (systemColor.IsSystemColor)
				{
					if (systemColor.Index < KnownColors.Length)
					{
						builder = new ThemeColor.ColorBuilder(SpreadsheetGear.Color.FromKnownColor(KnownColors[systemColor.Index]));
					}
					break;
				}
				if (!systemColor.IsReference)
				{
					break;
				}
				PropertyGroup? group = systemColor.GetReferencedGroup(list, ref visited);
				if (!group.HasValue)
				{
					break;
				}
				// The referenced colour is read through the list indexer, so a stored value or
				// that id's default is used. Resolution continues with the same visited set.
				ColorRef referenced = (ColorRef)list[group.Value.ColorId].rawValue;
				builder = referenced.GetColorBuilder(list, workbook, visited);
				if (systemColor.Modification == SystemColorRef.FillStyle.None)
				{
					break;
				}
				// Darken and Lighten become Shade and Tint of amount/255, appended so they apply
				// after the referenced colour's own transforms (modifiers apply in list order).
				SystemColorRef.FillStyle style = systemColor.Modification;
				if (style == SystemColorRef.FillStyle.Darken)
				{
					builder.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Shade, systemColor.Amount / 255f));
				}
				else if (style == SystemColorRef.FillStyle.Lighten)
				{
					builder.AddModifier(new ThemeColor.ColorTransform(ThemeColor.ColorTransform.TransformKind.Tint, systemColor.Amount / 255f));
				}
				break;
			}
			case ColorKind.Invalid:
				builder = new ThemeColor.ColorBuilder(SpreadsheetGear.Colors.Empty);
				break;
			}
			return builder;
		}
	}

	/// <summary>
	/// A 16-bit entry header: id in bits 0 to 13, blip in bit 14, complex in bit 15.
	/// </summary>
	internal struct PropertyHeader
	{
		private ushort raw;

		internal PropertyHeader(ushort value)
		{
			raw = value;
		}

		public static explicit operator PropertyHeader(ushort value)
		{
			return new PropertyHeader(value);
		}

		public static explicit operator ushort(PropertyHeader header)
		{
			return header.raw;
		}

		internal PropertyId Id
		{
			get
			{
				return (PropertyId)(ushort)(raw & 0x3FFF);
			}
			set
			{
				raw = (ushort)((raw & 0xC000) | (ushort)value);
			}
		}

		internal bool IsBlip
		{
			get
			{
				// Blip only when the top two bits are exactly 01. The 11 pattern that SetComplex
				// writes counts as complex, not blip.
				return (raw & 0xC000) == 0x4000;
			}
			set
			{
				// Clears both flags first, so setting blip also drops complex.
				raw &= 0x3FFF;
				if (value)
				{
					raw |= 0x4000;
				}
			}
		}

		internal bool IsComplex
		{
			get
			{
				return (raw & 0x8000) != 0;
			}
			// Clearing affects only the complex-only pattern 10; a header with both top bits set
			// keeps them.
			set
			{
				if (value)
				{
					raw |= 0x8000;
				}
				else if ((raw & 0xC000) == 0x8000)
				{
					raw &= 0x3FFF;
				}
			}
		}

		internal void SetBlip(PropertyId id)
		{
			raw = (ushort)((ushort)id | 0x4000);
		}

		internal void SetComplex(PropertyId id)
		{
			raw = (ushort)((ushort)id | 0xC000);
		}
	}

	/// <summary>
	/// Marks the shared default objects that ShapePropertyList.GetDefault caches; IsDefault tests
	/// for this type.
	/// </summary>
	internal class DefaultShapeProperty : ShapeProperty
	{
		internal DefaultShapeProperty(PropertyId id, uint value)
			: base(id, value)
		{
		}
	}

	/// <summary>
	/// Registration record in ShapeProperty.descriptors: the id and a one-byte value type.
	/// </summary>
	internal struct PropertyInfo
	{
		private short idBits;

		private byte typeCode;

		internal PropertyInfo(PropertyId id, PropertyValueType type)
		{
			idBits = (short)(ushort)id;
			typeCode = (byte)type;
		}

		internal PropertyId Id
		{
			get
			{
				return (PropertyId)(ushort)idBits;
			}
		}

		internal PropertyValueType ValueType
		{
			get
			{
				return (PropertyValueType)typeCode;
			}
		}
	}

	/// <summary>
	/// Holds per-set defaults and the split of a set across the three Opt records. Value ids up to
	/// lastIds[0] go to the first record, ids up to lastIds[1] to the second, and the rest to the
	/// third, whose limit is the set's last value id. A boolean group's bits are split by
	/// groupMasks, and the third mask takes every 16-bit position the first two leave out.
	/// </summary>
	internal class PropertySetDefaults
	{
		private static readonly PropertySetDefaults[] sets;

		private static readonly uint[] transformDefaults;

		private static readonly uint[] protectionDefaults;

		private static readonly uint[] textDefaults;

		private static readonly uint[] geoTextDefaults;

		private static readonly uint[] blipDefaults;

		private static readonly uint[] geometryDefaults;

		private static readonly uint[] fillDefaults;

		private static readonly uint[] lineDefaults;

		private static readonly uint[] shadowDefaults;

		private static readonly uint[] perspectiveDefaults;

		private static readonly uint[] threeDObjectDefaults;

		private static readonly uint[] threeDStyleDefaults;

		private static readonly uint[] shapeDefaults;

		private static readonly uint[] calloutDefaults;

		private static readonly uint[] groupShapeDefaults;

		private static readonly uint[] set15Defaults;

		private static readonly uint[] set16Defaults;

		private static readonly uint[] set20Defaults;

		private static readonly uint[] leftLineDefaults;

		private static readonly uint[] topLineDefaults;

		private static readonly uint[] rightLineDefaults;

		private static readonly uint[] bottomLineDefaults;

		private static readonly uint[] set26Defaults;

		private static readonly uint[] set28Defaults;

		private static readonly uint[] set30Defaults;

		private static readonly uint[] set31Defaults;

		private readonly PropertySet propertySet;

		private readonly uint[] defaults;

		private readonly uint groupDefault;

		private readonly PropertyId[] lastIds = new PropertyId[3];

		private readonly uint[] groupMasks = new uint[3];

		/// <summary>
		/// The four border line sets all use the one lineDefaults array.
		/// </summary>
		static PropertySetDefaults()
		{
			transformDefaults = new uint[] { 0u, 0u, 1u, 1u, 0u, 0u };
			protectionDefaults = new uint[0];
			textDefaults = new uint[]
			{
				0u, 91440u, 45720u, 91440u, 45720u, 2u, 0u, 0u, 0u, 0u,
				0u, 0u, 0u, 0u
			};
			geoTextDefaults = new uint[] { 0u, 0u, 1u, 2359296u, 65536u, 0u, 0u };
			blipDefaults = new uint[]
			{
				0u, 0u, 0u, 0u, 0u, 0u, 0u, uint.MaxValue, 65536u, 0u,
				0u, 0u, 268435700u, 536870912u, 536870912u, 0u, 0u, 0u, 0u, 0u,
				0u, uint.MaxValue, uint.MaxValue, 536870912u, 0u, uint.MaxValue, uint.MaxValue, uint.MaxValue, uint.MaxValue, 536870912u,
				0u, uint.MaxValue
			};
			geometryDefaults = new uint[]
			{
				0u, 0u, 21600u, 21600u, 1u, 0u, 0u, 0u, 0u, 0u,
				0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 2147483648u,
				2147483648u, 0u, 0u, 0u, 1u
			};
			fillDefaults = new uint[]
			{
				0u, 16777215u, 65536u, 16777215u, 65536u, 536870912u, 0u, 0u, 0u, 0u,
				0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u,
				0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, PackedOptions.DefaultValue, 0u,
				uint.MaxValue, uint.MaxValue, 536870912u, 0u, uint.MaxValue, uint.MaxValue, 536870912u, 0u, uint.MaxValue, uint.MaxValue
			};
			lineDefaults = new uint[]
			{
				0u, 65536u, 16777215u, 536870912u, 0u, 0u, 0u, 0u, 0u, 0u,
				0u, 9525u, 524288u, 0u, 0u, 0u, 0u, 0u, 1u, 1u,
				1u, 1u, 2u, 2u, 0u, uint.MaxValue, uint.MaxValue, 536870912u, 0u, uint.MaxValue,
				uint.MaxValue, 536870912u, 0u, uint.MaxValue, uint.MaxValue
			};
			shadowDefaults = new uint[]
			{
				0u, 8421504u, 13355979u, 536870912u, 65536u, 25400u, 25400u, 0u, 0u, 65536u,
				0u, 0u, 65536u, 0u, 0u, 256u, 0u, 0u, uint.MaxValue, uint.MaxValue,
				536870912u, 0u, uint.MaxValue, uint.MaxValue, 536870912u, 0u, uint.MaxValue, uint.MaxValue
			};
			perspectiveDefaults = new uint[]
			{
				1u, 0u, 0u, 65536u, 0u, 0u, 65536u, 0u, 0u, 256u,
				32768u, 32768u
			};
			threeDObjectDefaults = new uint[]
			{
				0u, 65536u, 5u, 12700u, 0u, 457200u, 0u, 268435703u, 536870912u, uint.MaxValue,
				uint.MaxValue, 536870912u, 0u, uint.MaxValue
			};
			threeDStyleDefaults = new uint[]
			{
				0u, 0u, 100u, 0u, 0u, 0u, 0u, 0u, 0u, 0u,
				30000u, 1250000u, 4293717296u, 9000000u, 32768u, 4294934528u, 4286119936u, 50u, 20000u, 50000u,
				0u, 10000u, 38000u, 4294917296u, 0u, 10000u, 38000u
			};
			shapeDefaults = new uint[]
			{
				0u, 0u, 0u, 3u, 1u, 1u, 1u, 0u, 0u, 255u,
				uint.MaxValue, 255u, 0u
			};
			calloutDefaults = new uint[] { 0u, 7600u, 0u, 3u, 114300u, 0u };
			groupShapeDefaults = new uint[]
			{
				0u, 0u, 0u, 0u, 114300u, 0u, 114300u, 0u, 0u, 0u,
				0u, 0u, 0u, 0u, 0u, 1u, 3u, 1u, 3u, 1000u,
				0u, 0u, 0u, 0u, 1u, 0u, 0u, uint.MaxValue, uint.MaxValue, uint.MaxValue,
				uint.MaxValue, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u,
				0u, 0u, 0u
			};
			set15Defaults = new uint[] { 0u, 0u, 1u, 1u, 0u, 0u };
			set16Defaults = new uint[15];
			set20Defaults = new uint[] { 4095u, 65535u, 0u, 0u, 0u, 65536u, 65536u, uint.MaxValue, 0u, 65536u };
			leftLineDefaults = lineDefaults;
			topLineDefaults = lineDefaults;
			rightLineDefaults = lineDefaults;
			bottomLineDefaults = lineDefaults;
			set26Defaults = new uint[3];
			set28Defaults = new uint[1];
			set30Defaults = new uint[9];
			set31Defaults = new uint[] { 0u, 0u, 4294957295u, 4294957295u, 1u, 1u };
			sets = new PropertySetDefaults[256];
			// For example, Blip is split at 273 and 274 with masks 15 and 48. Ids up to 273 go to
			// Opt, 274 to SecondaryOpt and 275 to 318 to TertiaryOpt, and the group's bits split
			// as 0x000F, 0x0030 and 0xFFC0.
			Define(PropertySet.Transform, transformDefaults, 0u, 0u, 0u, PropertyId.Prop5);
			Define(PropertySet.Protection, protectionDefaults, 0u, 511u, 0u);
			Define(PropertySet.Text, textDefaults, 16u, 511u, 0u, PropertyId.Prop139);
			Define(PropertySet.GeoText, geoTextDefaults, 0u, 65535u, 0u, PropertyId.Prop197);
			Define(PropertySet.Blip, blipDefaults, 0u, 15u, 48u, PropertyId.Prop273, PropertyId.Prop274);
			Define(PropertySet.Geometry, geometryDefaults, 57u, 63u, 0u, PropertyId.Prop344);
			Define(PropertySet.Fill, fillDefaults, 28u, 31u, 0u, PropertyId.Prop412);
			Define(PropertySet.Line, lineDefaults, 46u, 31u, 0u, PropertyId.Prop471);
			Define(PropertySet.Shadow, shadowDefaults, 0u, 3u, 0u, PropertyId.Prop529);
			Define(PropertySet.Perspective, perspectiveDefaults, 0u, 1u, 0u, PropertyId.Prop587);
			Define(PropertySet.ThreeDObject, threeDObjectDefaults, 0u, 3u, 0u, PropertyId.Prop648);
			Define(PropertySet.ThreeDStyle, threeDStyleDefaults, 22u, 31u, 0u, PropertyId.Prop730);
			Define(PropertySet.Shape, shapeDefaults, 0u, 63u, 0u, PropertyId.Prop774);
			Define(PropertySet.Callout, calloutDefaults, 16u, 127u, 0u, PropertyId.Prop837);
			Define(PropertySet.GroupShape, groupShapeDefaults, 33281u, 127u, 0u, PropertyId.Prop904);
			Define(PropertySet.Set15, set15Defaults, 0u, 7u, 0u, PropertyId.Prop965);
			Define(PropertySet.Set16, set16Defaults, 0u);
			Define(PropertySet.Set20, set20Defaults, 2u);
			Define(PropertySet.LeftLine, leftLineDefaults, 46u);
			Define(PropertySet.TopLine, topLineDefaults, 46u);
			Define(PropertySet.RightLine, rightLineDefaults, 46u);
			Define(PropertySet.BottomLine, bottomLineDefaults, 46u);
			Define(PropertySet.Set26, set26Defaults, 0u);
			Define(PropertySet.Set28, set28Defaults, 4u);
			Define(PropertySet.Set30, set30Defaults, 8u);
			Define(PropertySet.Set31, set31Defaults, 0u);
		}

		/// <summary>
		/// With no last ids and no masks, every value id of these sets (all above 0) and every
		/// boolean bit goes to the third record.
		/// </summary>
		private static void Define(PropertySet propertySet, uint[] defaults, uint groupDefault)
		{
			Define(propertySet, defaults, groupDefault, 0u, 0u, PropertyId.Prop0, PropertyId.Prop0);
		}

		/// <summary>
		/// Used for Protection: its last ids of 0 leave any value id to the third record, while
		/// mask 511 puts the group's bits in the first.
		/// </summary>
		private static void Define(PropertySet propertySet, uint[] defaults, uint groupDefault, uint firstMask, uint secondMask)
		{
			Define(propertySet, defaults, groupDefault, firstMask, secondMask, PropertyId.Prop0, PropertyId.Prop0);
		}

		private static void Define(PropertySet propertySet, uint[] defaults, uint groupDefault, uint firstMask, uint secondMask, PropertyId lastId)
		{
			Define(propertySet, defaults, groupDefault, firstMask, secondMask, lastId, lastId);
		}

		private static void Define(PropertySet propertySet, uint[] defaults, uint groupDefault, uint firstMask, uint secondMask, PropertyId firstLastId, PropertyId secondLastId)
		{
			sets[(ushort)propertySet] = new PropertySetDefaults(propertySet, defaults, groupDefault, firstMask, secondMask, firstLastId, secondLastId);
		}

		private PropertySetDefaults(PropertySet propertySet, uint[] defaults, uint groupDefault, uint firstMask, uint secondMask, PropertyId firstLastId, PropertyId secondLastId)
		{
			this.propertySet = propertySet;
			lastIds[0] = firstLastId;
			lastIds[1] = secondLastId;
			lastIds[2] = GetLastValueId(propertySet);
			groupMasks[0] = firstMask;
			groupMasks[1] = secondMask;
			// The third record's mask is the complement of the first two within 16 bits: for Fill,
			// 65535 ^ 31 = 0xFFE0.
			groupMasks[2] = 65535u ^ (firstMask | secondMask);
			this.defaults = defaults;
			this.groupDefault = groupDefault;
		}

		internal PropertyId GetLastId(int group)
		{
			return lastIds[group];
		}

		internal uint GetMask(int group)
		{
			return groupMasks[group];
		}

		/// <summary>
		/// Index 63 is the boolean group and reads groupDefault, and other indexes past the array
		/// read 0. For example, Prop459 is Line index 11, giving lineDefaults[11] = 9525.
		/// </summary>
		internal uint GetDefault(PropertyId id)
		{
			int index = GetIndexInSet(id);
			if (index < defaults.Length)
			{
				return defaults[index];
			}
			if (index == 63)
			{
				return groupDefault;
			}
			return 0u;
		}

		/// <summary>
		/// A boolean group counts in every record whose mask bits appear in its high half; a stored
		/// Fill group 0x00100000 meets mask 31 only, so it goes to Opt alone. Other ids go to the
		/// first record whose last id is not below them.
		/// </summary>
		internal void Classify(ShapeProperty property, ref int mask, int[] groupCounts)
		{
			PropertyId id = property.Id;
			if (IsBoolGroup(id))
			{
				uint raw = property.RawValue;
				for (int i = 0; i < 3; i++)
				{
					if ((raw & (groupMasks[i] << 16)) != 0)
					{
						groupCounts[i]++;
						mask |= 1 << i;
					}
				}
				return;
			}
			for (int j = 0; j < 3; j++)
			{
				if (id <= lastIds[j])
				{
					groupCounts[j]++;
					mask |= 1 << j;
					break;
				}
			}
		}

		/// <summary>
		/// ORs the masks of this record and every earlier one and repeats them in the high half.
		/// For Blip, record 1 gives 0x003F003F and record 2 gives 0xFFFFFFFF.
		/// </summary>
		internal uint GetCumulativeMask(int group)
		{
			uint mask = 0u;
			int current;
			do
			{
				mask |= groupMasks[group];
				current = group;
				group = current - 1;
			}
			while (current > 0);
			return mask | (mask << 16);
		}

		/// <summary>
		/// A set with no definition gets an empty one on first use, stored in the shared array. Its
		/// defaults all read 0, and its ids above 0 all go to the third record.
		/// </summary>
		internal static PropertySetDefaults Get(PropertyId id)
		{
			PropertySet propertySet = GetSet(id);
			PropertySetDefaults result = sets[(ushort)propertySet];
			if (result == null)
			{
				result = (sets[(ushort)propertySet] = new PropertySetDefaults(propertySet, new uint[0], 0u, 0u, 0u, PropertyId.Prop0, PropertyId.Prop0));
			}
			return result;
		}
	}
}
