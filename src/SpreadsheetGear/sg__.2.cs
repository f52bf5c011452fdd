/*
 * Holds one named document property for a sg_쑿 collection, with a value limited to a string,
 * DateTime, bool, int or double. The static 븹 overloads check and normalize values before they are
 * stored. Strings may be up to 32767 characters, doubles must lie within ±1.79769313486231E+308,
 * and dates are cut to whole seconds, converted to UTC and checked against the dki..빥 range. The
 * Name and Value setters check the parent first and report changes back to it, while Delete and 뺑
 * remove the property and clear its parent. ReadProperty loads a property element through reader
 * callbacks and the writer method emits one, while hashing and equality depend only on the name.
 */
using System;

using SpreadsheetGear.Advanced.Cells;

namespace SpreadsheetGear
{
	class sg_쓁 : sg_앦<sg_쓁>, sg_앛<sg_쓁>, SpreadsheetGear.IDocumentProperty
	{
		private object propertyValue;
		private sg_쑿 parent;
		private string propertyName;
		/// <summary>
		/// Lowest and highest accepted dates, both inclusive and in UTC; the same tick counts
		/// appear again as literals in the range check of 븹(ref DateTime), so the two must be
		/// changed together.
		/// </summary>
		internal static readonly DateTime dki = new DateTime( 599581440000000000L , DateTimeKind.Utc );
		internal static readonly DateTime 빥 = new DateTime( 3154748255990000000L , DateTimeKind.Utc );
		
		
		/// <summary>
		/// 뺲 and 뺧 return the stored UTC bounds converted to the machine's local time.
		/// </summary>
		internal static DateTime 뺲()
		{
			return sg_쓁.dki.ToLocalTime();
		}
		
		
		internal static DateTime 뺧()
		{
			return sg_쓁.빥.ToLocalTime();
		}
		
		internal sg_쓁( sg_쑿 collection )
		{
			this.parent = collection;
		}
		
		internal sg_쓁( sg_쑿 collection , string name , object value )
		{
			this.parent = collection;
			this.propertyName = name;
			this.propertyValue = value;
		}
		
		internal sg_쓁( sg_쑿 collection , sg_셆 reader )
		{
			this.parent = collection;
			this.ReadProperty( reader );
		}
		
		/// <summary>
		/// Drops sub-second ticks and keeps Kind; for example 12,345,678 ticks minus the remainder
		/// 2,345,678 leaves 10,000,000, exactly one second.
		/// </summary>
		internal static DateTime 븹(DateTime date)
		{
			long num = date.Ticks;
			long num2 = num % 10000000L;
			return new DateTime(num - num2, date.Kind);
		}
		
		internal static bool 븹( string text , bool isBuiltin, bool throwOnError )
		{
			// Both branches give 32767, so built-in and custom strings share one limit; isBuiltin
			// only changes the wording of the error.
			int num = isBuiltin ? 32767 : 32767;
			if ( text.Length <= num )
			{
				return true;
			}
			if ( throwOnError )
			{
				string kind = isBuiltin ? "Built-in" : "Custom";
				throw new ArgumentException( string.Format( "{0} property string length must be <= {1} characters." , kind , num ) );
			}
			return false;
		}
		
		internal static bool 븹(ref double number, bool throwOnError)
		{
			// The input is kept because sg_뻈.븹 takes number by reference, so the error message
			// shows the value as it was passed in.
			double value = number;
			// NaN and infinities fail the Math.Abs comparison and are rejected here.
			if ( sg_뻈.븹( ref number ) && Math.Abs( number ) <= 1.79769313486231E+308 )
			{
				return true;
			}
			if ( throwOnError )
			{
				throw new ArgumentException( value.ToString( "R" ) + " is not a supported double precision number." );
			}
			return false;
		}

		internal static bool 븹( ref DateTime date, bool throwOnError )
		{
			// Truncation comes before UTC conversion and the range check, and date stays modified
			// even when false is returned.
			date = sg_쓁.븹( date );
			if ( date.Kind != DateTimeKind.Utc )
			{
				// ToUniversalTime treats both Local and Unspecified kinds as local time.
				date = date.ToUniversalTime();
			}
			if ( date.Ticks < 599581440000000000L || date.Ticks > 3154748255990000000L )
			{
				if ( throwOnError )
				{
					throw new ArgumentException( "Document property dates must be between " + sg_쓁.dki.ToString() + " and " + sg_쓁.빥.ToString() + " inclusive." );
				}
				return false;
			}
			return true;
		}
		
		internal static DateTime 뺜()
		{
			return sg_쓁.븹( DateTime.UtcNow );
		}
		
		string SpreadsheetGear.IDocumentProperty.Name
		{
			get
			{
				this.VerifyParent();
				return this.propertyName;
			}
			set
			{
				this.VerifyParent();
				// Setting the same name does nothing and sends no notification.
				if ( this.propertyName != value )
				{
					this.parent.빚( value );
					// GetHashCode and the sg_앛 equality both depend on the name, so the name
					// changes only between the lookup's 븹 and 빏 calls; reordering these lines
					// would let the lookup see this object under the wrong name.
					sg_앦<sg_쓁>.gy lookup = this.parent.빥();
					lookup.븹( this );
					this.propertyName = value;
					lookup.빏( this );
					this.NotifyChanged();
				}
			}
		}
		
		object SpreadsheetGear.IDocumentProperty.Value
		{
			get
			{
				this.VerifyParent();
				return this.propertyValue;
			}
			set
			{
				this.VerifyParent();
				// Validated as a custom property and throws on failure; null fails as an
				// unsupported type, so Equals below is never reached with null. Dates and doubles
				// may come back normalized, and the normalized value is what gets compared and
				// stored.
				sg_쓁.븹( ref value, false, true );
				if ( !value.Equals( this.propertyValue ) )
				{
					this.propertyValue = value;
					this.NotifyChanged();
				}
			}
		}
		
		
		SpreadsheetGear.IDocumentProperties SpreadsheetGear.IDocumentProperty.Parent
		{
			get
			{
				return this.parent;
			}
		}
		
		
		/// <summary>
		/// Detaches without VerifyParent and without a change notification, unlike Delete.
		/// </summary>
		internal void 뺑()
		{
			this.parent.븹( this );
			this.비();
		}
		
		void SpreadsheetGear.IDocumentProperty.Delete()
		{
			this.VerifyParent();
			// The collection is kept in a local because 비 clears parent before the final
			// notification.
			sg_쑿 collection = this.parent;
			collection.븹( this );
			this.비();
			collection.븹();
		}
		
		internal string 뺆()
		{
			return this.propertyName;
		}
		
		
		internal void 븹( string name )
		{
			this.propertyName = name;
		}
		
		
		internal object 빻()
		{
			return this.propertyValue;
		}
		
		
		internal void 비( object value )
		{
			this.propertyValue = value;
		}
		
		/// <summary>
		/// Once 비 has cleared parent this call dereferences null, so Name and Value throw
		/// NullReferenceException on a detached property.
		/// </summary>
		private void VerifyParent()
		{
			this.parent.비();
		}
		
		private void NotifyChanged()
		{
			this.parent.븹();
		}
		
		/// <summary>
		/// The runtime type is mapped to its sg_쒶 kind; null and unsupported types each get their
		/// own kind rather than an exception.
		/// </summary>
		internal static sg_쒶 븹( object value )
		{
			if ( value is string )
			{
				return sg_쒶.빚;
			}
			if ( value is DateTime )
			{
				return sg_쒶.빏;
			}
			if ( value is bool )
			{
				return sg_쒶.비;
			}
			if ( value is int )
			{
				return sg_쒶.븹;
			}
			if ( value is double )
			{
				return sg_쒶.빥;
			}
			if ( value == null )
			{
				return sg_쒶.빰;
			}
			return sg_쒶.빻;
		}
		
		internal static void 빏()
		{
			throw new ArgumentException( "Property must be System.String, System.DateTime, System.Boolean, System.Int32 or System.Double." );
		}
		
		/// <summary>
		/// Only strings, dates and doubles are checked, ints and bools pass unchanged, and every
		/// other type, null included, fails. value is replaced with the normalized box only when
		/// that box differs from the input.
		/// </summary>
		internal static bool 븹( ref object value , bool isBuiltin , bool throwOnError )
		{
			bool result = true;
			object obj = value;
			string text = obj as string;
			if ( text != null )
			{
				result = sg_쓁.븹( text , isBuiltin , throwOnError );
			}
			else if ( obj is DateTime )
			{
				DateTime dateTime = (DateTime)obj;
				result = sg_쓁.븹( ref dateTime, throwOnError );
				if ( !dateTime.Equals( value ) )
				{
					value = dateTime;
				}
			}
			else if ( obj is double )
			{
				double num = (double)obj;
				result = sg_쓁.븹( ref num, throwOnError );
				if ( !num.Equals( value ) )
				{
					value = num;
				}
			}
			else if ( !( obj is int ) && !( obj is bool ) )
			{
				if ( throwOnError )
				{
					sg_쓁.빏();
				}
				result = false;
			}
			return result;
		}
		
		internal void 비()
		{
			this.parent = null;
		}
		
		private void ReadProperty( sg_셆 reader )
		{
			if ( reader.LocalName() == "property" )
			{
				reader.빏( new SimpleCallback( () => ReadPropertyAttribute( reader ) ) );
				reader.비( sg_섄.쁪, new SimpleCallback( () => ReadPropertyValue( reader ) ) );
			}
			else
			{
				reader.뻴();
			}
			// The value is checked again without throwing, which also normalizes dates and
			// doubles; a value that fails is set to null instead of stopping the read.
			if ( this.propertyValue != null && !sg_쓁.븹( ref this.propertyValue, false, false ) )
			{
				this.propertyValue = null;
			}
		}
		
		private void ReadPropertyAttribute( sg_셆 reader )
		{
			switch ( reader.CurrentLocalName() )
			{
			case "name":
				this.propertyName = ( (XmlPartReader)reader ).GetValue();
				return;
			case "fmtid":
			case "pid":
			case "linkTarget":
				// These attributes are accepted but not kept; the writer generates fmtid and pid
				// again on output.
				return;
			default:
				( (XmlPartReader)reader ).CheckAttribute();
				return;
			}
		}
		
		private void ReadPropertyValue( sg_셆 reader )
		{
			// Any parse failure is swallowed and leaves propertyValue as it was; an unrecognized
			// value element also leaves it unset.
			try
			{
				switch ( reader.LocalName() )
				{
				case "lpwstr":
					this.propertyValue = reader.뺆();
					break;
				case "bool":
					this.propertyValue = reader.GetReader().ReadElementContentAsBoolean();
					break;
				case "i4":
					this.propertyValue = reader.GetReader().ReadElementContentAsInt();
					break;
				case "r8":
					this.propertyValue = reader.GetReader().ReadElementContentAsDouble();
					break;
				case "filetime":
					this.propertyValue = sg_쒫.비( reader );
					break;
				}
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// pid comes from the caller, not from this object. A null or unsupported value writes the
		/// property element with no value child.
		/// </summary>
		internal void 븹(XmlPartWriter writer, int propertyId)
		{
			writer.WriteStartElement( "property" );
			writer.WriteAttribute( "fmtid" , "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}" );
			writer.WriteIntAttribute( "pid" , propertyId );
			writer.WriteAttribute( "name" , this.propertyName);
			object obj = this.빻();
			string text = obj as string;
			if ( text != null )
			{
				writer.WritePreservedTextElement( "vt" , "lpwstr" , text , false );
			}
			else
			{
				if ( obj is DateTime )
				{
					DateTime dateTime = (DateTime)obj;
					writer.WriteTextElement( "vt" , "filetime" , sg_쒫.븹( dateTime ) );
				}
				else
				if ( obj is int )
				{
					int nValue = (int)obj;
					writer.WriteIntTextElement( "vt" , "i4" , nValue );
				}
				else
				if ( obj is bool )
				{
					bool nValue2 = (bool)obj;
					writer.WriteBoolValueElement( "vt" , "bool" , nValue2 );
				}
				else
				if ( obj is double )
				{
					double n = (double)obj;
					writer.WriteDoubleElement( "" , n, true );
				}
			}
			writer.WriteEndElement();
		}
		
		public override int GetHashCode()
		{
			// Hash and equality use only the name, so two properties whose names compare equal
			// through sg_쑿.븹 collide whatever their values.
			return sg_앱.븹( this.뺆() );
		}
		
		int sg_앛<sg_쓁>.븹()
		{
			return this.븹();
		}
		
		bool sg_앛<sg_쓁>.썷( sg_쓁 other )
		{
			return sg_쑿.븹( this.뺆() , other.뺆() );
		}
	}
}
