/*
 * Holds the built-in document properties of a sg_쌵 workbook as sg_쏄 entries in items, kept in
 * ascending order of their row in the dkc table, with count maintained through 뺑 and 뺆. Typed
 * getters and setters on IBuiltinDocumentProperties map to fixed dkc rows and validate through the
 * static checks of sg_쓁. They report changes by passing flag 8 to the workbook through 빏, or
 * through 비 in the defaults and print-stamp paths. Entries are found by 비 and created on demand by
 * 븹(int), so reads of missing properties add nothing, while writes and name lookups may add an
 * empty entry. 븹(sg_셆) reads the core-properties XML with ReadCoreProperty, and 븹(XmlPartWriter)
 * writes it in table order.
 */
using System;
using System.Xml;

using SpreadsheetGear.Advanced.Cells;

namespace SpreadsheetGear
{
	class sg_쒫 : IBuiltinDocumentProperties, IDocumentProperties
	{
		// Identifies builtin properties available in Excel
		internal struct ri
		{
			internal readonly string 븹;
			internal readonly sg_쒶 비;
			internal readonly byte 빏;
			internal readonly bool 빚;
			
			internal ri( string name , sg_쒶 type , int propertyId , bool isSummaryInformation = true ) 
			{
				븹 = name;
				비 = type;
				빏 = (byte)propertyId;
				빚 = isSummaryInformation;

			}
		}

		private sg_쌵 workbook;
		private sg_싾<sg_쏄> items;
		private int count;

		internal sg_쒫( sg_쌵 workbook )
		{
			this.workbook = workbook;
			// Called directly on the field, the same storage that 빥 hands out by reference.
			items.빻();
		}

		internal static readonly System.DateTime dkb = new System.DateTime( 1899 , 12 , 31 , 0 , 0 , 0 , System.DateTimeKind.Utc );
		/// <summary>
		/// A row's position in this table is the index used by every getter, setter, reader and
		/// writer below, so reordering rows means updating all those indices. Ids are unique only
		/// within one flag group: Title and Category both use 2 but differ in the flag.
		/// </summary>
		internal static readonly ri[] dkc =

		{
			// Excel PIDSI Id's
			// http://msdn2.microsoft.com/en-us/library/aa285607
			new ri( "Title"           , sg_쒶.빚  ,  2 ) ,
			new ri( "Subject"         , sg_쒶.빚  ,  3 ) ,
			new ri( "Author"          , sg_쒶.빚  ,  4 ) ,
			new ri( "Keywords"        , sg_쒶.빚  ,  5 ) ,
			new ri( "Comments"        , sg_쒶.빚  ,  6 ) ,
			new ri( "Last author"     , sg_쒶.빚  ,  8 ) ,
			new ri( "Revision number" , sg_쒶.븹  ,  9 ) ,
			new ri( "Last print date" , sg_쒶.빏  , 11 ) ,
			new ri( "Creation date"   , sg_쒶.빏  , 12 ) ,
			new ri( "Last save time"  , sg_쒶.빏  , 13 ) , 
			new ri( "Category"        , sg_쒶.빚  ,  2 , false ) ,
			new ri( "Content status"  , sg_쒶.빚  , 27 , false ) , 
			new ri( "Language"        , sg_쒶.빚  , 28 , false ) ,
			new ri( "Document version", sg_쒶.빚  , 29 , false )
		};

		
		
		internal int 뺲()
		{
			return count;
		}
		
		
		/// <summary>
		/// Child elements of coreProperties in any of these namespaces are passed to
		/// ReadCoreProperty.
		/// </summary>
		private static readonly string[] coreNamespaces = new string[] 
		{ 
			sg_섄.쁵 , 
			sg_섄.삀 , 
			sg_섄.삋 , 
			sg_섄.삖 , 
			sg_섄.삡 
		};
		
		internal bool 뺧()
		{
			return count == 0;
		}
		
		int SpreadsheetGear.IDocumentProperties.Count
		{
			get
			{
				// Each public entry point calls 빚 first, which forwards to the workbook's 삡.
				빚();
				return count;
			}
		}
		
		
		SpreadsheetGear.IWorkbook SpreadsheetGear.IDocumentProperties.Parent
		{
			get
			{
				return workbook;
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.Title
		{
			get
			{
				return GetString( 0 );
			}
			set
			{
				this.SetString( 0 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.Subject
		{
			get
			{
				return GetString( 1 );
			}
			set
			{
				this.SetString( 1 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.Author
		{
			get
			{
				return GetString( 2 );
			}
			set
			{
				this.SetString( 2 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.Keywords
		{
			get
			{
				return GetString( 3 );
			}
			set
			{
				this.SetString( 3 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.Comments
		{
			get
			{
				return GetString( 4 );
			}
			set
			{
				this.SetString( 4 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.LastAuthor
		{
			get
			{
				return GetString( 5 );
			}
			set
			{
				this.SetString( 5 , value );
			}
		}
		
		
		int? SpreadsheetGear.IBuiltinDocumentProperties.RevisionNumber
		{
			get
			{
				return GetInt32( 6 );
			}
			set
			{
				this.SetRevisionNumber( value );
			}
		}
		
		
		System.DateTime? SpreadsheetGear.IBuiltinDocumentProperties.LastPrintDate
		{
			get
			{
				return GetDateTime( 7 );
			}
			set
			{
				this.SetDateTime( 7 , value );
			}
		}
		
		
		System.DateTime? SpreadsheetGear.IBuiltinDocumentProperties.CreationDate
		{
			get
			{
				return GetDateTime( 8 );
			}
			set
			{
				this.SetDateTime( 8 , value );
			}
		}
		
		
		System.DateTime? SpreadsheetGear.IBuiltinDocumentProperties.LastSaveTime
		{
			get
			{
				return GetDateTime( 9 );
			}
			set
			{
				this.SetDateTime( 9 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.ContentStatus
		{
			get
			{
				return GetString( 11 );
			}
			set
			{
				this.SetString( 11 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.Category
		{
			get
			{
				return GetString( 10 );
			}
			set
			{
				this.SetString( 10 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.Language
		{
			get
			{
				return GetString( 12 );
			}
			set
			{
				this.SetString( 12 , value );
			}
		}
		
		
		string SpreadsheetGear.IBuiltinDocumentProperties.DocumentVersion
		{
			get
			{
				return GetString( 13 );
			}
			set
			{
				this.SetString( 13 , value );
			}
		}
		
		
		void SpreadsheetGear.IDocumentProperties.Clear()
		{
			빚();
			뺜();
		}
		
		

		/// <summary>
		/// Calls 빻 on every entry and then 빏 once; when count is zero nothing is called, not even
		/// the notification.
		/// </summary>
		internal void 뺜()
		{
			if ( !뺧() )
			{
				int num = items.뺜();
				sg_쏄[] array = items.뺑();
				for ( int i = 0 ; i < num ; i++ )
				{
					array[i].빻();
				}
				빏();
			}
		}
		
		internal void 뺑()
		{
			count++;
		}
		
		internal void 뺆()
		{
			count--;
		}
		
		
		void SpreadsheetGear.IBuiltinDocumentProperties.InitializeDefaults()
		{
			빚();
			뺜();
			// Fills defaults with notification but leaves the last author and last save time
			// alone.
			this.븹( true , false );
		}
		
		
		internal void 븹( bool notify , bool updateLastSaved )
		{
			bool a = updateLastSaved;
			// Index 2 is Author, 5 Last author, 8 Creation date and 9 Last save time in dkc.
			items.빚( 4 );
			var docProp = this.븹( 2 );
			// The fallback name is used when the workbook's 샹 returns null; author is only filled
			// when it has no value yet.
			string text = workbook.boi.샹() ?? "SpreadsheetGear User";
			if ( docProp.빚() == null )
			{
				docProp.븹( (object)text );
				a = true;
			}
			if ( updateLastSaved )
			{
				this.븹( 5 ).븹( (object)text );
			}
			sg_쏄 property = this.븹( 8 );
			// obj is the current UTC time truncated to seconds whenever it may be stored, and null
			// only when neither date will be written. For example, a workbook that already has a
			// creation date, called with updateLastSaved false, keeps its date and obj stays null.
			object obj = updateLastSaved || property.빚() == null ? (object)sg_쓁.뺜() : null;
			if ( property.빚() == null )
			{
				property.븹( obj );
				a = true;
			}
			if ( updateLastSaved )
			{
				this.븹( 9 ).븹( obj );
			}
			// a starts as updateLastSaved and becomes true when author or creation date was filled
			// in, so a save-time call with notify true always notifies.
			if ( ( a && notify ) )
			{
				this.비();
			}
		}
		
		private string GetString( int index )
		{
			빚();
			// The cast assumes the entry holds a string; a missing entry or a missing value gives
			// null.
			return (string)( this.비( index )?.빚() );
		}
		
		private int? GetInt32( int index )
		{
			빚();
			object obj = ( this.비( index )?.빚() );
			if ( obj != null )
			{
				return new int?( (int)obj );
			}
			else
			{
				return default(int?);
			}
		}
		
		private void SetString( int index , string value )
		{
			빚();
			sg_쏄 property;
			if ( value != null )
			{
				// A non-null string is checked as built-in and throws above 32767 characters
				// before any entry is created; null only looks up an existing entry, so clearing a
				// missing property does nothing.
				sg_쓁.븹( value , true , true );
				property = this.븹( index );
			}
			else
			{
				property = this.비( index );
			}
			if ( property != null )
			{
				// The workbook is notified only when the entry's 비 returns true.
				if ( property.비( (object)value ) )
				{
					빏();
				}
			}
		}
		
		private void SetRevisionNumber( int? value )
		{
			빚();
			sg_쏄 property;
			if ( value.HasValue )
			{
				property = this.븹( 6 );
				sg_쏄.븹( value.Value , true );
			}
			else
			{
				property = this.비( 6 );
			}
			if ( property != null )
			{
				// Boxing the int? gives a boxed int or null, so clearing the revision stores null.
				if ( property.비( (object)value ) )
				{
					빏();
				}
			}
		}
		
		private System.DateTime? GetDateTime( int index )
		{
			빚();
			object obj = ( this.비( index )?.빚() );
			if ( obj != null )
			{
				return new System.DateTime?( (System.DateTime)obj );
			}
			else
			{
				return default(System.DateTime?);
			}
		}
		
		private void SetDateTime( int index , System.DateTime? date )
		{
			빚();
			bool flag = false;
			if ( date.HasValue )
			{
				System.DateTime value = date.Value;
				// The date is normalized in place: cut to whole seconds, converted to UTC, and
				// rejected with an exception outside the dki..빥 range.
				sg_쓁.븹( ref value , true );
				flag = this.븹( index ).비( (object)value );
			}
			else
			{
				sg_쏄 property = this.비( index );
				if ( property != null )
				{
					// Clearing goes through the existing entry's 빻, and its result decides whether
					// to notify.
					flag = property.빻();
				}
			}
			if ( flag )
			{
				빏();
			}
		}

		internal void 빻()
		{
			if ( !뺧() )
			{
				// Stamps the last print date with the current time, but only when at least one
				// property is counted.
				this.븹 ( 7 ).븹 ( (object)sg_쓁.뺜 () );
				this.비();
			}
		}

		internal void 빰()
		{
			workbook = null;
		}
		
		/// <summary>
		/// Returned by reference so callers act on this field itself rather than on a copy.
		/// </summary>
		internal ref sg_싾<sg_쏄> 빥()
		{
			return ref items;
		}

		internal bool 븹( bool isSummaryInformation )
		{
			int num = items.뺜();
			sg_쏄[] array = items.뺑();
			for ( int i = 0 ; i < num ; i++ )
			{
				sg_쏄 property = array[i];
				// dkc is indexed by each entry's 뺆, so every entry must hold a valid table row;
				// entries without a value are skipped.
				if ( property.빚() != null && dkc[property.뺆()].빚 == isSummaryInformation )
				{
					return true;
				}
			}
			return false;
		}
		
		internal sg_쏄 비( int index )
		{
			int num = items.뺜();
			sg_쏄[] array = items.뺑();
			for ( int i = 0 ; i < num ; i++ )
			{
				sg_쏄 property = array[i];
				// items is ascending by 뺆, so the scan stops at the first larger row instead of
				// reading to the end.
				if ( property.뺆() >= index )
				{
					if ( property.뺆() != index )
					{
						break;
					}
					return property;
				}
			}
			return null;
		}
		
		internal sg_쏄 븹( int index )
		{
			int  i;
			int num =  items.뺜();
			var array = items.뺑();
			for ( i = 0 ; i < num ; i++ )
			{
				var property = array[i];
				if ( property.뺆() >= index )
				{
					if ( property.뺆() != index )
					{
						break;
					}
					return property;
				}
			}
			// The new entry goes in at the first larger position, keeping the order; for example,
			// rows 0, 2, 9 with a request for 5 stop at i = 2 and become 0, 2, 5, 9.
			var newProperty = new sg_쏄 ( this.workbook , index ) ;
			items.븹 ( i , newProperty ) ;
			return newProperty;
		}

		SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.this[int index]
		{
			get
			{
				this.빚();
				// The loop below has no bound of its own, so this check keeps it inside items only
				// while count equals the number of entries whose 빚 is non-null. For example, with
				// values at rows 0, 5 and 9 plus an empty entry at row 2, index 1 skips the empty
				// entry and returns row 5.
				if (index >= 0 & index < this.count)
				{
				    sg_쏄[] vec = this.items.뺑();

				    int num = 0;
				    while (true)
				    {
				        sg_쏄 result = vec[num];
				        if (result.빚() != null)
				        {
				            if (index == 0)
				            {
				                return result;
				            }
				            index--;
				        }
				        num++;
				    }
				}
				throw new IndexOutOfRangeException("index");
			}
		}
		internal sg_쏄 븹(string name, bool throwIfInvalid)
		{
			// Names are matched through sg_쑿.븹, and a match returns the entry created on demand,
			// so even the string indexer adds an empty entry for a valid name.
			for (int i = 0; i < dkc.Length; i++)
			{
				if (sg_쑿.븹(dkc[i].븹, name))
				{
					return this.븹(i);
				}
			}
			if (throwIfInvalid)
			{
				throw new ArgumentException("'" + name + "' is not a valid built-in document property name.");
			}
			return null;
		}
		SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.this[string name]
		{
			get
			{
				this.빚();
				// Unknown names give null here rather than an exception.
				return this.븹(name, false);
			}
		}
		internal void 빚()
		{
			this.workbook.삡();
		}
		internal void 빏()
		{
			// 빏 and 비 pass flag 8 to the workbook's 비 and 븹; the typed setters use 빏, while
			// defaults and print stamping use 비.
			this.workbook.비((sg_왹)8);
		}
		internal void 비()
		{
			this.workbook.븹((sg_왹)8);
		}
		SpreadsheetGear.IDocumentProperty SpreadsheetGear.IDocumentProperties.Add(string name, object value)
		{
			this.빚();
			sg_쏄 property = this.븹(name, true);
			// An entry that already has a value is passed to sg_쑿.빏 with the name; a null value is
			// refused only when the entry is still empty.
			if (property.빚() != null)
			{
				sg_쑿.빏(name);
			}
			else if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			property.빏(value);
			return property;
		}
		internal static int 븹()
		{
			return sg_쒫.dkc.Length;
		}
		internal static System.DateTime 비(sg_셆 reader)
		{
			// Reads the element text as an xsd dateTime and returns it in UTC.
			return XmlConvert.ToDateTime(((XmlPartReader)reader).ReadText(), XmlDateTimeSerializationMode.Utc);
		}
		private void WriteString(XmlPartWriter writer, string prefix, string localName, int index)
		{
			// Entries that are missing or have no value write nothing, so unset properties are
			// left out of the output.
			object value = ( this.비( index )?.빚() );
			if ( value != null )
			{
				writer.WritePreservedTextElement( prefix , localName , (string)value , false );
			}
		}
		private void WriteInt32(XmlPartWriter writer, string prefix, string localName, int index)
		{
			object value = ( this.비( index )?.빚() );
			if ( value != null )
			{
				writer.WriteIntTextElement( prefix , localName , (int)value );
			}
		}
		internal static string 븹(System.DateTime date)
		{
			return XmlConvert.ToString(date, XmlDateTimeSerializationMode.Utc);
		}
		private void WriteDateTime( XmlPartWriter writer , string prefix , string localName , int index )
		{
			object value = ( this.비( index )?.빚() );
			if ( value != null )
			{
				writer.WriteTextElement( prefix , localName , 븹( (System.DateTime)value ) );
			}
		}
		private void WriteW3cDateTime(XmlPartWriter writer, string localName, int index)
		{
			object value = ( this.비( index )?.빚() );
			if ( value != null )
			{
				// created and modified get an xsi:type of dcterms:W3CDTF, written through the raw
				// XmlWriter.
				writer.빏( "dcterms" , localName , sg_섄.삋 );
				writer.GetXmlWriter().WriteAttributeString( "xsi" , "type" , sg_섄.삡 , "dcterms:W3CDTF" );
				string value2 = 븹( (System.DateTime)value );
				writer.GetXmlWriter().WriteString( value2 );
				writer.WriteEndElement();
			}
		}
		internal void 븹( sg_셆 reader )
		{
			// Without a coreProperties element in the 쁵 namespace nothing is read and existing
			// entries are kept.
			if ( reader.GetReader().ReadToFollowing( "coreProperties" , sg_섄.쁵 ) )
			{
				reader.븹( coreNamespaces , new SimpleCallback( () => ReadCoreProperty( reader ) ) );
			}
		}
		private void ReadCoreProperty( sg_셆 reader )
		{
			switch ( reader.LocalName() )
			{
			case "title":
				// Element names map to fixed dkc rows that do not follow file order; for example
				// creator fills Author at row 2 and description fills Comments at row 4.
				this.븹( 0 ).븹( reader.뺆() );
				return;
			case "subject":
				this.븹( 1 ).븹( reader.뺆() );
				return;
			case "creator":
				this.븹( 2 ).븹( reader.뺆() );
				return;
			case "keywords":
				this.븹( 3 ).븹( reader.뺆() );
				return;
			case "description":
				this.븹( 4 ).븹( reader.뺆() );
				return;
			case "lastModifiedBy":
				this.븹( 5 ).븹( reader.뺆() );
				return;
			case "revision":
				( (XmlPartReader)reader ).ReadTextToParser();
				int revision;
				if ( sg_쏄.븹( reader.auf , out revision ) )
				{
					this.븹( 6 ).븹( (object)revision );
				}
				return;
			case "language":
				this.븹( 12 ).븹( reader.뺆() );
				return;
			case "version":
				this.븹( 13 ).븹( reader.뺆() );
				return;
			case "lastPrinted":
				this.븹( 7 ).븹( sg_쒫.비( reader ) );
				return;
			case "created":
				this.븹( 8 ).븹( sg_쒫.비( reader ) );
				return;
			case "modified":
				this.븹( 9 ).븹( sg_쒫.비( reader ) );
				return;
			case "category":
				this.븹( 10 ).븹( reader.뺆() );
				return;
			case "contentStatus":
				this.븹( 11 ).븹( reader.뺆() );
				return;
			case "contentType":
			// These elements are accepted and discarded; any other element is reported through
			// FailCorrupt.
			case "identifier":
				return;
			default:
				( (XmlPartReader)reader ).FailCorrupt();
				return;
			}
		}
		internal void 븹( XmlPartWriter writer )
		{
			XmlWriter xmlWriter = writer.GetXmlWriter();
			xmlWriter.WriteStartElement( "cp" , "coreProperties" , sg_섄.쁵 );
			// Prefixes are declared once on the root element for the child elements written after
			// it.
			xmlWriter.WriteAttributeString( "xmlns" , "dc" , null , sg_섄.삀 );
			xmlWriter.WriteAttributeString( "xmlns" , "dcterms" , null , sg_섄.삋 );
			xmlWriter.WriteAttributeString( "xmlns" , "dcmitype" , null , sg_섄.삖 );
			xmlWriter.WriteAttributeString( "xmlns" , "xsi" , null , sg_섄.삡 );
			// Elements follow dkc order with the dc or cp prefix for each name, and created and
			// modified use dcterms.
			this.WriteString( writer , "dc" , "title" , 0 );
			this.WriteString( writer , "dc" , "subject" , 1 );
			this.WriteString( writer , "dc" , "creator" , 2 );
			this.WriteString( writer , "cp" , "keywords" , 3 );
			this.WriteString( writer , "dc" , "description" , 4 );
			this.WriteString( writer , "cp" , "lastModifiedBy" , 5 );
			this.WriteInt32( writer , "cp" , "revision" , 6 );
			this.WriteDateTime( writer , "cp" , "lastPrinted" , 7 );
			this.WriteW3cDateTime( writer , "created" , 8 );
			this.WriteW3cDateTime( writer , "modified" , 9 );
			this.WriteString( writer , "cp" , "category" , 10 );
			this.WriteString( writer , "cp" , "contentStatus" , 11 );
			this.WriteString( writer , "dc" , "language" , 12 );
			this.WriteString( writer , "cp" , "version" , 13 );
			xmlWriter.WriteEndElement();
		}
	}
}
