/// <summary>
/// Groups several internal helpers: a singleton factory that creates workbook sets and workbooks, a
/// wrapper that reads XML through an XmlReader, and small holders for fill settings, flag sets and
/// a command context. Callers place the reader on an element and then call child-walking methods.
/// These methods invoke a callback once for each child element whose namespace is in an accepted
/// list. Prefixes named by Ignorable attributes are tracked in a set and a stack, and are rolled
/// back after each child. Value helpers parse text or attributes through the shared auf parser.
/// They call the virtual 뻴, which throws an IOException, whenever content is malformed or
/// unexpected.
/// </summary>
internal class sg_뻩 : SpreadsheetGear.Factory, sg_뺆, SpreadsheetGear.IFactory
{
	/// <summary>
	/// The single shared instance; the private constructor keeps any other instance from being
	/// made.
	/// </summary>
	internal static readonly sg_뻩 atu = new sg_뻩();

	/// <summary>
	/// Hands out the singleton through the sg_뺆 interface, so the static helpers below reach the
	/// explicit interface implementations.
	/// </summary>
	internal static sg_뺆 비()
	{
		return atu;
	}

	/// <summary>
	/// Creates a workbook set with no culture argument by going through the interface's 빰.
	/// </summary>
	internal static SpreadsheetGear.IWorkbookSet 븹()
	{
		return 비().빰();
	}

	internal static SpreadsheetGear.IWorkbookSet 븹(System.Globalization.CultureInfo A_0)
	{
		return 비().빰(A_0);
	}

	private sg_뻩()
	{
	}

	/// <summary>
	/// Each interface method first calls the base Factory.비 and then builds a new sg_졇. The
	/// workbook overloads call 샮 on that new set and return its 빰() or 븹(string) result.
	/// </summary>
	SpreadsheetGear.IWorkbook sg_뺆.빥()
	{
		SpreadsheetGear.Factory.비();
		return new sg_졇().샮().빰();
	}

	SpreadsheetGear.IWorkbook sg_뺆.빥(System.Globalization.CultureInfo A_0)
	{
		SpreadsheetGear.Factory.비();
		return new sg_졇(A_0).샮().빰();
	}

	/// <summary>
	/// The string is passed unchanged to 븹 on the object returned by 샮 of a fresh default-culture
	/// sg_졇.
	/// </summary>
	SpreadsheetGear.IWorkbook sg_뺆.빥(string A_0)
	{
		SpreadsheetGear.Factory.비();
		return new sg_졇().샮().븹(A_0);
	}

	SpreadsheetGear.IWorkbook sg_뺆.빥(string A_0, System.Globalization.CultureInfo A_1)
	{
		SpreadsheetGear.Factory.비();
		return new sg_졇(A_1).샮().븹(A_0);
	}

	/// <summary>
	/// Here the new sg_졇 itself is returned as the workbook set, without calling 샮.
	/// </summary>
	SpreadsheetGear.IWorkbookSet sg_뺆.빰()
	{
		SpreadsheetGear.Factory.비();
		return new sg_졇();
	}

	SpreadsheetGear.IWorkbookSet sg_뺆.빰(System.Globalization.CultureInfo A_0)
	{
		SpreadsheetGear.Factory.비();
		return new sg_졇(A_0);
	}
}
/// <summary>
/// Wraps an XmlReader and adds child-by-child traversal with namespace filtering, scoping of
/// Ignorable prefixes, text and attribute extraction, and strict parsing of numbers and booleans.
/// Unexpected content goes to 뻴.
/// </summary>
internal class sg_뻴 : System.IDisposable
{
	private System.IO.Stream stream;

	private System.Xml.XmlReader reader;

	private System.Xml.XmlReaderSettings settings;

	private System.Collections.Generic.HashSet<string> ignorablePrefixes;

	private System.Collections.Generic.Stack<string> ignorablePrefixStack;

	/// <summary>
	/// Shared parser: each value reader loads it from the reader, an attribute or a string, and
	/// then queries it. It is created in both constructors with the given sg_웜 and 127.
	/// </summary>
	internal sg_잢 auf;

	/// <summary>
	/// One-slot namespace list used by the traversal overloads. Slot 0 is swapped in for a call and
	/// restored afterwards. While it holds null, 븹(string[]) accepts every namespace.
	/// </summary>
	private string[] namespaceBuffer = new string[1];

	[System.Runtime.CompilerServices.SpecialName]
	internal string 뾯()
	{
		return reader.LocalName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string 뾤()
	{
		return reader.LocalName;
	}

	/// <summary>
	/// Returns the local name only while the reader is on an element node, and null on text, end
	/// tags and other nodes.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal string 뾙()
	{
		System.Xml.XmlReader xmlReader = reader;
		if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
		{
			return xmlReader.LocalName;
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Xml.XmlReader 뾎()
	{
		return reader;
	}

	/// <summary>
	/// The string overload creates the XmlReader at once over a StringReader.
	/// </summary>
	internal sg_뻴(string A_0, System.Xml.XmlReaderSettings A_1, sg_웜 A_2)
	{
		settings = A_1;
		reader = System.Xml.XmlReader.Create(new System.IO.StringReader(A_0), A_1);
		auf = new sg_잢(A_2, 127);
	}

	/// <summary>
	/// The stream overload only stores the stream and settings. 뾃 must be called before any read,
	/// because reader stays null until then.
	/// </summary>
	internal sg_뻴(System.IO.Stream A_0, System.Xml.XmlReaderSettings A_1, sg_웜 A_2)
	{
		stream = A_0;
		settings = A_1;
		auf = new sg_잢(A_2, 127);
	}

	internal void 뾃()
	{
		reader = System.Xml.XmlReader.Create(stream, settings);
	}

	/// <summary>
	/// True only for the four XML whitespace characters: line feed, carriage return, space and tab.
	/// </summary>
	internal static bool 븹(char A_0)
	{
		switch (A_0)
		{
		case '\n':
		case '\r':
		case ' ':
		case '\t':
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Calls the callback once for each attribute, with the reader placed on that attribute, and
	/// returns the count. It then moves back to the owning element so the caller can go on reading.
	/// With no attributes the reader does not move and 0 is returned.
	/// </summary>
	internal int 빏(SimpleCallback A_0)
	{
		int num = 0;
		System.Xml.XmlReader xmlReader = this.뾎();
		if (xmlReader.MoveToFirstAttribute())
		{
			do
			{
				A_0();
				num++;
			}
			while (xmlReader.MoveToNextAttribute());
			xmlReader.MoveToElement();
		}
		return num;
	}

	internal void 뽸()
	{
	}

	/// <summary>
	/// Skips the rest of the current element and leaves the reader on its end tag. For an empty
	/// element it returns without moving, because there is no end tag to reach.
	/// </summary>
	internal void 뽭()
	{
		int depth = reader.Depth;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.Depth > depth || reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.Skip();
		}
	}

	/// <summary>
	/// Reads children while accepting only namespace A_0, then restores the previous slot-0 value
	/// even when nested calls changed it.
	/// </summary>
	internal int 비(string A_0, SimpleCallback A_1)
	{
		string text = namespaceBuffer[0];
		namespaceBuffer[0] = A_0;
		int result = ReadChildren(A_1, namespaceBuffer);
		namespaceBuffer[0] = text;
		return result;
	}

	internal int 븹(string[] A_0, SimpleCallback A_1)
	{
		return ReadChildren(A_1, A_0);
	}

	/// <summary>
	/// Processes the element's own attributes before its children, so any Ignorable prefixes it
	/// declares apply to those children.
	/// </summary>
	internal int 비(SimpleCallback A_0)
	{
		뼕();
		return ReadChildren(A_0, namespaceBuffer);
	}

	internal int 븹(string A_0, SimpleCallback A_1)
	{
		string text = namespaceBuffer[0];
		namespaceBuffer[0] = A_0;
		뼕();
		int result = ReadChildren(A_1, namespaceBuffer);
		namespaceBuffer[0] = text;
		return result;
	}

	internal int 븹(SimpleCallback A_0)
	{
		return ReadChildren(A_0, namespaceBuffer);
	}

	/// <summary>
	/// Walks the direct children of the current element. Grandchildren are passed over unless the
	/// callback consumes them. An accepted child runs the callback. An AlternateContent child in
	/// the sg_섄.뿱 namespace is unwrapped. Every other child is skipped whole. The walk ends at the
	/// end tag whose Name matches the start element's, or at EOF. The return value is the number of
	/// callbacks run.
	/// </summary>
	private int ReadChildren(SimpleCallback A_0, string[] A_1)
	{
		int num = 0;
		System.Xml.XmlReader xmlReader = 뾎();
		// Depth that direct children have; elements at any other depth are ignored by the Element
		// case.
		int num2 = xmlReader.Depth + 1;
		// An empty element has no end tag, so reading forward would run into its siblings.
		if (xmlReader.IsEmptyElement)
		{
			return num;
		}
		string name = 뾎().Name;
		while (!xmlReader.EOF)
		{
			xmlReader.Read();
			switch (xmlReader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				if (xmlReader.Depth != num2)
				{
					break;
				}
				if (this.븹(A_1))
				{
					// Marks the ignorable-prefix stack before the callback and rolls back to the
					// mark afterwards, so prefixes declared inside one child do not carry over to
					// its siblings.
					int depth = 뼊();
					A_0();
					this.븹(depth);
					num++;
					// If the callback read beyond this element's end tag, the walk stops here
					// rather than consuming the parent's siblings.
					if (xmlReader.Depth < num2)
					{
						return num;
					}
				}
				else if (빥(sg_섄.뿱) && 뾤() == "AlternateContent")
				{
					// Captures the caller's slot-0 namespace before the nested 비 call replaces it
					// with sg_섄.뿱. Children of a Fallback are then matched against the caller's
					// namespace, not the wrapper's.
					string fallbackNamespace = namespaceBuffer[0];
					비(sg_섄.뿱, delegate
					{
						switch (뾤())
						{
						// A Choice branch is skipped whole. Only the Fallback branch passes its
						// children to the original callback.
						case "Choice":
							뽭();
							break;
						case "Fallback":
							비(fallbackNamespace, A_0);
							break;
						default:
							뽭();
							break;
						}
					});
				}
				else
				{
					뽭();
				}
				break;
			case System.Xml.XmlNodeType.EndElement:
				if (xmlReader.Name == name)
				{
					return num;
				}
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Matches the reader's namespace against the list by reference, so only the same string
	/// instances match, not equal copies. A null entry ends the search and accepts any namespace.
	/// For example, ["a", null] accepts every namespace, while ["a"] accepts only that instance.
	/// </summary>
	internal bool 븹(string[] A_0)
	{
		int num = 0;
		string namespaceURI = reader.NamespaceURI;
		while (true)
		{
			string text = A_0[num];
			if (text == null)
			{
				break;
			}
			if ((object)text == namespaceURI)
			{
				return true;
			}
			int num2 = num + 1;
			num = num2;
			if (num2 >= A_0.Length)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Compares by reference, as in 븹(string[]).
	/// </summary>
	internal bool 빥(string A_0)
	{
		string namespaceURI = reader.NamespaceURI;
		return (object)A_0 == namespaceURI;
	}

	/// <summary>
	/// Scans ahead for elements named A_0 in namespace A_1 and reads the children of each one,
	/// restoring slot 0 when finished.
	/// </summary>
	internal int 븹(string A_0, string A_1, SimpleCallback A_2)
	{
		string text = namespaceBuffer[0];
		namespaceBuffer[0] = A_1;
		int result = ReadDescendants(A_2, A_0, namespaceBuffer);
		namespaceBuffer[0] = text;
		return result;
	}

	/// <summary>
	/// Slot 0 takes the first namespace of A_1 so that nested single-namespace calls default to it.
	/// Matching uses the whole array.
	/// </summary>
	internal int 븹(string A_0, string[] A_1, SimpleCallback A_2)
	{
		string text = namespaceBuffer[0];
		namespaceBuffer[0] = A_1[0];
		int result = ReadDescendants(A_2, A_0, A_1);
		namespaceBuffer[0] = text;
		return result;
	}

	/// <summary>
	/// Reads forward to EOF rather than stopping at the current element's end. For every element
	/// with local name A_1 in an accepted namespace, it processes that element's attributes, walks
	/// its children and rolls back the prefix scope. It returns how many such elements were found.
	/// </summary>
	private int ReadDescendants(SimpleCallback A_0, string A_1, string[] A_2)
	{
		int num = 0;
		System.Xml.XmlReader xmlReader = 뾎();
		while (!xmlReader.EOF)
		{
			xmlReader.Read();
			if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.LocalName == A_1 && this.븹(A_2))
			{
				int depth = 뼊();
				뼕();
				ReadChildren(A_0, A_2);
				븹(depth);
				num++;
			}
		}
		return num;
	}

	internal void 뽢()
	{
		reader.Read();
	}

	/// <summary>
	/// MoveToContent passes over comments, processing instructions and insignificant whitespace, so
	/// the reader lands on content or a tag.
	/// </summary>
	internal void 뽗()
	{
		reader.Read();
		reader.MoveToContent();
	}

	/// <summary>
	/// Consumes everything up to the current element's end tag. A child element or reaching EOF
	/// goes to 뻴.
	/// </summary>
	internal void 뽌()
	{
		while (true)
		{
			reader.Read();
			switch (reader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				뻴();
				break;
			case System.Xml.XmlNodeType.EndElement:
				return;
			}
			if (reader.EOF)
			{
				뻴();
			}
		}
	}

	/// <summary>
	/// Moves to the element's text node and returns true, or returns false at the end tag. A child
	/// element or EOF goes to 뻴.
	/// </summary>
	internal bool 뽁()
	{
		while (true)
		{
			reader.Read();
			switch (reader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				뻴();
				break;
			case System.Xml.XmlNodeType.Text:
				return true;
			case System.Xml.XmlNodeType.EndElement:
				return false;
			}
			if (reader.EOF)
			{
				뻴();
			}
		}
	}

	/// <summary>
	/// Like 뽁, but whitespace and significant-whitespace nodes also count as text.
	/// </summary>
	internal bool 뼶()
	{
		while (true)
		{
			reader.Read();
			switch (reader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				뻴();
				break;
			case System.Xml.XmlNodeType.Text:
			case System.Xml.XmlNodeType.Whitespace:
				return true;
			case System.Xml.XmlNodeType.SignificantWhitespace:
				return true;
			case System.Xml.XmlNodeType.EndElement:
				return false;
			}
			if (reader.EOF)
			{
				뻴();
			}
		}
	}

	/// <summary>
	/// Like 뽁, but also accepts significant whitespace. Plain whitespace nodes are passed over, so
	/// whitespace-only content ends as false.
	/// </summary>
	internal bool 뼫()
	{
		while (true)
		{
			reader.Read();
			switch (reader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				뻴();
				break;
			case System.Xml.XmlNodeType.Text:
			case System.Xml.XmlNodeType.SignificantWhitespace:
				return true;
			case System.Xml.XmlNodeType.EndElement:
				return false;
			}
			if (reader.EOF)
			{
				뻴();
			}
		}
	}

	/// <summary>
	/// Reads integer text content, inclusive range A_0..A_1. Empty content, missing text or an
	/// out-of-range value goes to 뻴. The reader is left on the text node.
	/// </summary>
	internal int 비(int A_0, int A_1)
	{
		if (!reader.IsEmptyElement && 뽁())
		{
			int num = 뺧();
			if (num >= A_0 && num <= A_1)
			{
				return num;
			}
		}
		뻴();
		return 0;
	}

	/// <summary>
	/// Handles one attribute. The xml:space result goes into a local and is discarded.
	/// </summary>
	internal void 뼠()
	{
		bool A_ = false;
		빏(ref A_);
	}

	/// <summary>
	/// Handles every attribute of the current element through 뼠, and skips the walk when there are
	/// none.
	/// </summary>
	internal void 뼕()
	{
		if (reader.AttributeCount != 0)
		{
			빏(ProcessAttribute);
		}
	}

	/// <summary>
	/// Returns the current stack depth as a mark to pass to 븹(int) later; 0 if no Ignorable
	/// prefixes have been seen.
	/// </summary>
	internal int 뼊()
	{
		if (ignorablePrefixStack == null)
		{
			return 0;
		}
		return ignorablePrefixStack.Count;
	}

	/// <summary>
	/// Pops and forgets each prefix pushed since mark A_0. Prefixes that were already present when
	/// the mark was taken stay active.
	/// </summary>
	internal void 븹(int A_0)
	{
		if (ignorablePrefixStack == null)
		{
			return;
		}
		while (ignorablePrefixStack.Count > A_0)
		{
			string item = ignorablePrefixStack.Pop();
			ignorablePrefixes.Remove(item);
		}
	}

	/// <summary>
	/// True when the current node's prefix was declared ignorable by an active Ignorable attribute.
	/// </summary>
	internal bool 뻿()
	{
		if (ignorablePrefixes != null)
		{
			string prefix = 뾎().Prefix;
			if (ignorablePrefixes.Contains(prefix))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Handles the attribute the reader is on. xml:space sets A_0 to whether the value is
	/// "preserve". xmlns declarations are accepted. In the sg_섄.뿱 namespace only Ignorable has an
	/// effect, adding its prefixes. Any other attribute must carry an ignorable prefix, otherwise
	/// it goes to 뻴.
	/// </summary>
	internal void 빏(ref bool A_0)
	{
		switch (뾎().NamespaceURI)
		{
		case "http://www.w3.org/XML/1998/namespace":
			if (!(뾎().LocalName == "space"))
			{
				break;
			}
			A_0 = 뾎().Value == "preserve";
			break;
		default:
			if (빥(sg_섄.뿱))
			{
				if (!(뾎().LocalName == "Ignorable"))
				{
					break;
				}
				AddIgnorablePrefixes(뾎().Value);
			}
			else
			{
				if (뻿())
				{
					break;
				}
				// Checks the element's own Ignorable attribute as well, because it may come after
				// the attribute that uses the prefix.
				string attribute = 뾎().GetAttribute("Ignorable", sg_섄.뿱);
				if (attribute != null)
				{
					AddIgnorablePrefixes(attribute);
					if (뻿())
					{
						break;
					}
				}
				뻴();
			}
			break;
		case "http://www.w3.org/2000/xmlns/":
			break;
		}
	}

	/// <summary>
	/// Splits the value on single spaces and adds each prefix. The set and stack are created on
	/// first use, which is why the other members check for null.
	/// </summary>
	private void AddIgnorablePrefixes(string A_0)
	{
		if (ignorablePrefixes == null)
		{
			ignorablePrefixes = new System.Collections.Generic.HashSet<string>();
			ignorablePrefixStack = new System.Collections.Generic.Stack<string>();
		}
		if (!A_0.Contains(" "))
		{
			this.AddIgnorablePrefix(A_0);
			return;
		}
		string[] array = A_0.Split(' ');
		for (int i = 0; i < array.Length; i++)
		{
			this.AddIgnorablePrefix(array[i]);
		}
	}

	/// <summary>
	/// Pushes only new prefixes, so rolling back an inner scope never removes a prefix an outer
	/// element declared.
	/// </summary>
	private void AddIgnorablePrefix(string A_0)
	{
		if (!ignorablePrefixes.Contains(A_0))
		{
			ignorablePrefixes.Add(A_0);
			ignorablePrefixStack.Push(A_0);
		}
	}

	/// <summary>
	/// Skips the current element when its prefix is ignorable; otherwise it is rejected through 뻞.
	/// </summary>
	internal void 뻩()
	{
		if (뻿())
		{
			뽭();
		}
		else
		{
			뻞();
		}
	}

	internal void 뻞()
	{
		뻴();
	}

	/// <summary>
	/// Central failure point for malformed input. It is virtual, so a subclass can change what
	/// every caller does on bad content.
	/// </summary>
	internal virtual void 뻴()
	{
		throw new System.IO.IOException("Corrupt XML document.");
	}

	/// <summary>
	/// A ref parameter cannot be captured by a lambda, so the flag is copied to a local, updated
	/// for each attribute, and copied back.
	/// </summary>
	internal void 비(ref bool A_0)
	{
		bool preserve = A_0;
		if (reader.AttributeCount != 0)
		{
			빏(delegate
			{
				빏(ref preserve);
			});
		}
		A_0 = preserve;
	}

	/// <summary>
	/// Every child element must have an ignorable prefix. Text and other non-element content are
	/// passed over without checks. Ignorable children are skipped whole, with all of their content.
	/// </summary>
	internal void 뻓()
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (true)
		{
			reader.Read();
			// Passes over comments and processing instructions, so only elements and end tags
			// reach the checks below.
			reader.MoveToContent();
			switch (reader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				if (!뻿())
				{
					뻴();
				}
				else
				{
					뽭();
				}
				break;
			case System.Xml.XmlNodeType.EndElement:
				return;
			}
		}
	}

	/// <summary>
	/// Walks the children with RejectAttribute as the callback. Any child in an accepted namespace
	/// therefore goes to 뻴, while other children are skipped or unwrapped as usual.
	/// </summary>
	internal void 뻈()
	{
		this.븹(RejectAttribute);
	}

	/// <summary>
	/// Parses the current node's value as a boolean. 1 or TRUE gives true, and 0 or FALSE gives
	/// false. Other text returns false from the method, with A_0 false.
	/// </summary>
	internal bool 븹(out bool A_0)
	{
		auf.븹(뾎(), false);
		A_0 = false;
		if (auf.빚("1") || auf.빏("TRUE"))
		{
			A_0 = true;
			return true;
		}
		if (auf.빚("0") || auf.빏("FALSE"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Strict form of the boolean parse: unrecognized text goes to 뻴.
	/// </summary>
	internal bool 뺽()
	{
		if (this.븹(out bool A_))
		{
			return A_;
		}
		뻴();
		return false;
	}

	/// <summary>
	/// Succeeds only if auf.비 parses a double from A_0 and the follow-up auf.뽌 check also passes;
	/// otherwise A_1 holds whatever was parsed.
	/// </summary>
	internal bool 븹(string A_0, out double A_1)
	{
		A_1 = 0.0;
		auf.빥(A_0);
		if (auf.비(ref A_1))
		{
			return auf.뽌();
		}
		return false;
	}

	internal bool 븹(sg_잗 A_0, out int A_1)
	{
		auf.븹(A_0);
		if (auf.빏(out A_1))
		{
			return auf.뽌();
		}
		return false;
	}

	internal double 뺲()
	{
		auf.븹(뾎(), false);
		double A_ = 0.0;
		if (auf.비(ref A_))
		{
			return A_;
		}
		뻴();
		return 0.0;
	}

	/// <summary>
	/// A missing attribute returns false with 0. An attribute that is present but not an integer
	/// goes to 뻴 instead of returning false.
	/// </summary>
	internal bool 븹(string A_0, out int A_1)
	{
		string attribute = 뾎().GetAttribute(A_0);
		if (attribute != null)
		{
			auf.빥(attribute);
			if (auf.빏(out A_1))
			{
				return true;
			}
			뻴();
		}
		A_1 = 0;
		return false;
	}

	/// <summary>
	/// Parses the current node's value as int and goes to 뻴 on failure. 뺜 and 뺑 do the same for
	/// long and uint.
	/// </summary>
	internal int 뺧()
	{
		auf.븹(reader, false);
		if (!auf.빏(out int A_))
		{
			뻴();
		}
		return A_;
	}

	internal long 뺜()
	{
		auf.븹(reader, false);
		if (!auf.븹(out long A_))
		{
			뻴();
		}
		return A_;
	}

	internal uint 뺑()
	{
		auf.븹(뾎(), false);
		if (!auf.븹(out uint A_))
		{
			뻴();
		}
		return A_;
	}

	internal bool 븹(out ushort A_0)
	{
		auf.븹(뾎(), false);
		// The non-short-circuit & makes sure A_0 is always assigned. The cast round trip checks
		// the range: 65535 passes, but 70000 becomes 4464, which differs, so false.
		return auf.븹(out uint A_) & (A_0 = (ushort)A_) == A_;
	}

	internal ushort 뺆()
	{
		if (!this.븹(out ushort A_))
		{
			뻴();
		}
		return A_;
	}

	internal string 빻()
	{
		return reader.Value;
	}

	/// <summary>
	/// Same parse as 뺧, plus an inclusive range check that goes to 뻴.
	/// </summary>
	internal int 븹(int A_0, int A_1)
	{
		int num = 뺧();
		if (num < A_0 || num > A_1)
		{
			뻴();
		}
		return num;
	}

	/// <summary>
	/// Returns the element's text and consumes through its end tag. An empty element or one with
	/// only insignificant whitespace gives "", and the reader stays where 뼫 stopped.
	/// </summary>
	internal string 빰()
	{
		System.Xml.XmlReader xmlReader = reader;
		if (!xmlReader.IsEmptyElement && 뼫())
		{
			string value = xmlReader.Value;
			뽌();
			return value;
		}
		return "";
	}

	/// <summary>
	/// Loads the element's text into auf when there is some; otherwise calls auf.빰 instead.
	/// </summary>
	internal void 빥()
	{
		System.Xml.XmlReader xmlReader = reader;
		if (!xmlReader.IsEmptyElement && 뼫())
		{
			auf.븹(xmlReader, false);
			뽌();
		}
		else
		{
			auf.빰();
		}
	}

	/// <summary>
	/// Like 빰, but whitespace-only content is returned rather than treated as empty.
	/// </summary>
	internal string 빚()
	{
		System.Xml.XmlReader xmlReader = reader;
		if (!xmlReader.IsEmptyElement && 뼶())
		{
			string value = xmlReader.Value;
			뽌();
			return value;
		}
		return "";
	}

	/// <summary>
	/// Requires exactly one attribute, and it must be named A_0. Its value is returned with the
	/// reader moved back to the element. Any other attribute set goes to 뻴.
	/// </summary>
	internal string 비(string A_0)
	{
		if (뾎().AttributeCount == 1)
		{
			뾎().MoveToFirstAttribute();
			if (뾎().LocalName == A_0)
			{
				string value = 뾎().Value;
				뾎().MoveToElement();
				return value;
			}
		}
		뻴();
		return null;
	}

	internal string 빏()
	{
		return 비("val");
	}

	/// <summary>
	/// Like 비(string), except that no attributes yields the default A_1.
	/// </summary>
	internal string 븹(string A_0, string A_1)
	{
		switch (뾎().AttributeCount)
		{
		case 0:
			return A_1;
		case 1:
			뾎().MoveToFirstAttribute();
			if (뾎().LocalName == A_0)
			{
				string value = 뾎().Value;
				뾎().MoveToElement();
				return value;
			}
			break;
		}
		뻴();
		return null;
	}

	internal string 븹(string A_0)
	{
		return 븹("val", A_0);
	}

	/// <summary>
	/// With no attributes it returns A_3, which is not range-checked. With one matching attribute
	/// it parses its value inside A_1..A_2. For example, ("val", 0, 10, 5) gives 5 with no
	/// attributes, and val="12" goes to 뻴.
	/// </summary>
	internal int 븹(string A_0, int A_1, int A_2, int A_3)
	{
		switch (뾎().AttributeCount)
		{
		case 0:
			return A_3;
		case 1:
		{
			뾎().MoveToFirstAttribute();
			if (뾎().LocalName == A_0)
			{
				int num = 뺧();
				bool flag = num >= A_1 && num <= A_2;
				뾎().MoveToElement();
				if (flag)
				{
					return num;
				}
			}
			break;
		}
		}
		뻴();
		return -1;
	}

	internal int 븹(int A_0, int A_1, int A_2)
	{
		return 븹("val", A_0, A_1, A_2);
	}

	/// <summary>
	/// Closes the stream before disposing the reader and clears the fields. Repeated calls find
	/// null fields and skip them.
	/// </summary>
	public virtual void Dispose()
	{
		if (stream != null)
		{
			stream.Close();
			stream = null;
		}
		if (reader != null)
		{
			reader.Dispose();
			reader = null;
		}
		settings = null;
		namespaceBuffer[0] = null;
	}

	private void ProcessAttribute()
	{
		뼠();
	}

	private void RejectAttribute()
	{
		뻴();
	}
}
/// <summary>
/// Rejects ranges made of more than one area by throwing InvalidOperationException.
/// </summary>
internal static class sg_뻿
{
	internal static void 븹(SpreadsheetGear.IRange A_0)
	{
		if (A_0.AreaCount > 1)
		{
			throw new System.InvalidOperationException("Unable to perform this action on multiple ranges.\r\n\r\nSelect a single range and try again.");
		}
	}
}
/// <summary>
/// Abstract edit state: implementations supply IsEditing, IsEditEnding and a forced asynchronous
/// cancel.
/// </summary>
internal abstract class sg_뼊
{
	internal abstract bool IsEditing
	{
		[System.Runtime.CompilerServices.SpecialName]
		get;
	}

	internal abstract bool IsEditEnding
	{
		[System.Runtime.CompilerServices.SpecialName]
		get;
	}

	/// <summary>
	/// 빏, 비 and 븹 all return IsEditing unchanged.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빏()
	{
		return IsEditing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 비()
	{
		return IsEditing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 븹()
	{
		return IsEditing;
	}

	internal abstract System.Threading.Tasks.Task<bool> CancelEditForcedAsync(sg_팅 uiJob, sg_뽗 workbookView);
}
/// <summary>
/// Holds one fill: pattern, foreground color, pattern color and an optional gradient. It offers a
/// hash and an equality test 븹.
/// </summary>
internal class sg_뼕
{
	private SpreadsheetGear.Pattern pattern;

	private SpreadsheetGear.Color color;

	private SpreadsheetGear.Color patternColor;

	private sg_쓭.sb gradient;

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Color 빚()
	{
		return color;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_쓭.sb 빏()
	{
		return gradient;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Pattern 비()
	{
		return pattern;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Color 븹()
	{
		return patternColor;
	}

	/// <summary>
	/// A single color gives a Solid pattern, with Colors.hav as the pattern color and no gradient.
	/// </summary>
	internal sg_뼕(SpreadsheetGear.Color A_0)
		: this(SpreadsheetGear.Pattern.Solid, A_0, SpreadsheetGear.Colors.hav, null)
	{
	}

	internal sg_뼕(SpreadsheetGear.Pattern A_0, SpreadsheetGear.Color A_1, SpreadsheetGear.Color A_2, sg_쓭.sb A_3)
	{
		븹(A_0, A_1, A_2, A_3);
	}

	/// <summary>
	/// Combines the pattern and both colors' ARGB values. A gradient's hash is added only when
	/// present.
	/// </summary>
	public override int GetHashCode()
	{
		int num = sg_앱.븹((int)pattern, color.ToArgb(), patternColor.ToArgb());
		if (gradient != null)
		{
			num += sg_앱.븹(gradient.GetHashCode());
		}
		return num;
	}

	/// <summary>
	/// Colors are compared by ARGB value, not by Color identity. The gradient comparison is handed
	/// to sb.븹 when this fill has a gradient.
	/// </summary>
	internal bool 븹(sg_뼕 A_0)
	{
		if (pattern == A_0.pattern && color.ToArgb() == A_0.color.ToArgb() && patternColor.ToArgb() == A_0.patternColor.ToArgb())
		{
			sg_쓭.sb sb = gradient;
			if (sb == null)
			{
				return true;
			}
			return sb.븹(A_0.gradient);
		}
		return false;
	}

	private void 븹(SpreadsheetGear.Pattern A_0, SpreadsheetGear.Color A_1, SpreadsheetGear.Color A_2, sg_쓭.sb A_3)
	{
		pattern = A_0;
		color = A_1;
		patternColor = A_2;
		gradient = A_3;
	}
}
/// <summary>
/// Four independent flag groups. Each getter tests one bit, and the 븹 and 비 overloads set or clear
/// bits in the group chosen by the argument's enum type.
/// </summary>
internal class sg_뾎
{
	private sg_뾙 primaryFlags;

	private sg_뾤 detailFlags;

	private sg_뾯 secondaryFlags;

	private sg_뾺 extraFlags;

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뼕()
	{
		return (primaryFlags & sg_뾙.비) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뼊()
	{
		return (primaryFlags & sg_뾙.빏) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻿()
	{
		return (primaryFlags & sg_뾙.빚) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻴()
	{
		return (extraFlags & sg_뾺.비) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻩()
	{
		return (extraFlags & sg_뾺.빏) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻞()
	{
		return (detailFlags & sg_뾤.빥) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻓()
	{
		return (detailFlags & sg_뾤.뺆) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뻈()
	{
		return (detailFlags & sg_뾤.뺑) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺽()
	{
		return (detailFlags & sg_뾤.뺜) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺲()
	{
		return (detailFlags & sg_뾤.빏) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺧()
	{
		return (detailFlags & sg_뾤.빰) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺜()
	{
		return (detailFlags & sg_뾤.빚) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺑()
	{
		return (detailFlags & sg_뾤.빻) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뺆()
	{
		return (detailFlags & sg_뾤.비) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빻()
	{
		return (secondaryFlags & sg_뾯.비) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빰()
	{
		return (secondaryFlags & sg_뾯.빏) != 0;
	}

	/// <summary>
	/// True when either the primary 빏 bit or the detail 비 bit is set.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빥()
	{
		if (!뼊())
		{
			return 뺆();
		}
		return true;
	}

	/// <summary>
	/// 빚, 빏, 비 and 븹 report whether any bit at all is set in the extra, detail, secondary or
	/// primary group.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빚()
	{
		return extraFlags != (sg_뾺)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 빏()
	{
		return detailFlags != (sg_뾤)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 비()
	{
		return secondaryFlags != (sg_뾯)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool 븹()
	{
		return primaryFlags != (sg_뾙)0;
	}

	/// <summary>
	/// Clears only the given bits, leaving the others in the group unchanged.
	/// </summary>
	internal void 비(sg_뾺 A_0)
	{
		extraFlags &= ~A_0;
	}

	internal void 비(sg_뾤 A_0)
	{
		detailFlags &= ~A_0;
	}

	internal void 비(sg_뾯 A_0)
	{
		secondaryFlags &= ~A_0;
	}

	internal void 비(sg_뾙 A_0)
	{
		primaryFlags &= ~A_0;
	}

	internal void 븹(sg_뾺 A_0)
	{
		extraFlags |= A_0;
	}

	internal void 븹(sg_뾤 A_0)
	{
		detailFlags |= A_0;
	}

	internal void 븹(sg_뾯 A_0)
	{
		secondaryFlags |= A_0;
	}

	internal void 븹(sg_뾙 A_0)
	{
		primaryFlags |= A_0;
	}
}
/// <summary>
/// Mutable context that carries a view, workbook set, workbook, sheet, range, window info, chart,
/// object info and several enum selectors. Getters and setters are plain field access.
/// </summary>
internal class sg_뿅
{
	private sg_뽗 workbookView;

	private SpreadsheetGear.IWorkbookSet workbookSet;

	private SpreadsheetGear.IWorkbook workbook;

	private SpreadsheetGear.ISheet sheet;

	private SpreadsheetGear.IRange range;

	private SpreadsheetGear.IWorkbookWindowInfo workbookWindowInfo;

	private SpreadsheetGear.IWorksheetWindowInfo worksheetWindowInfo;

	private SpreadsheetGear.Charts.IChart chart;

	private sg_퐂 objectInfo;

	private sg_푻 objectGroup;

	private sg_뿐 kind;

	private sg_욏 option;

	private sg_왹 subKind;

	private sg_욚 mode;

	private sg_욥 detailKind;

	private sg_왮 placement;

	private sg_왘 style;

	private sg_왣 area;

	private sg_왍 target;

	private sg_왂 source;

	private bool hasWorkbookView;

	private sg_읠 location;

	/// <summary>
	/// True for kind 뺲, or for kind 뺧 when the sub-kind is 븹.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뼠()
	{
		if (kind != sg_뿐.뺲)
		{
			if (kind == sg_뿐.뺧)
			{
				return subKind == sg_왹.븹;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// False for the seven kinds listed, for kind 뻞 with detail kind 븹, and for kind 뺧 with
	/// sub-kind 븹. Every other combination gives true.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool 뼕()
	{
		switch (뼊())
		{
		case sg_뿐.빚:
		case sg_뿐.빥:
		case sg_뿐.뻴:
		case sg_뿐.뼊:
		case sg_뿐.뽗:
		case sg_뿐.뽭:
		case sg_뿐.뺲:
			return false;
		case sg_뿐.뻞:
			if (빻() == sg_욥.븹)
			{
				return false;
			}
			break;
		case sg_뿐.뺧:
			if (빥() == sg_왹.븹)
			{
				return false;
			}
			break;
		}
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_뿐 뼊()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_뿐 A_0)
	{
		kind = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_왂 A_0)
	{
		source = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.Charts.IChart 뻿()
	{
		return chart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.Charts.IChart A_0)
	{
		chart = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_왍 뻴()
	{
		return target;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_왍 A_0)
	{
		target = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_읠 뻩()
	{
		return location;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_읠 A_0)
	{
		location = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IRange 뻞()
	{
		return range;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.IRange A_0)
	{
		range = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_왘 뻓()
	{
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_왘 A_0)
	{
		style = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_푻 뻈()
	{
		return objectGroup;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_푻 A_0)
	{
		objectGroup = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_퐂 뺽()
	{
		return objectInfo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_퐂 A_0)
	{
		objectInfo = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_왣 뺲()
	{
		return area;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_왣 A_0)
	{
		area = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.ISheet 뺧()
	{
		return sheet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.ISheet A_0)
	{
		sheet = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_왮 뺜()
	{
		return placement;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_왮 A_0)
	{
		placement = A_0;
	}

	/// <summary>
	/// Null when the sheet is not a worksheet.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorksheet 뺑()
	{
		return sheet as SpreadsheetGear.IWorksheet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorksheetWindowInfo 뺆()
	{
		return worksheetWindowInfo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.IWorksheetWindowInfo A_0)
	{
		worksheetWindowInfo = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_욥 빻()
	{
		return detailKind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_욥 A_0)
	{
		detailKind = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorkbook 빰()
	{
		return workbook;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.IWorkbook A_0)
	{
		workbook = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_왹 빥()
	{
		return subKind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_왹 A_0)
	{
		subKind = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.IWorkbookWindowInfo 빚()
	{
		return workbookWindowInfo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.IWorkbookWindowInfo A_0)
	{
		workbookWindowInfo = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_욚 빏()
	{
		return mode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_욚 A_0)
	{
		mode = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(SpreadsheetGear.IWorkbookSet A_0)
	{
		workbookSet = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 븹(sg_욏 A_0)
	{
		option = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sg_뽗 비()
	{
		return workbookView;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void 비(sg_뽗 A_0)
	{
		workbookView = A_0;
	}

	/// <summary>
	/// Passes the two values to location's 빚 and 빏.
	/// </summary>
	internal void 븹(int A_0, int A_1)
	{
		location.빚(A_0);
		location.빏(A_1);
	}

	/// <summary>
	/// Returns the view only if it was set through 븹(sg_뽗). Setting it with 비(sg_뽗) stores the
	/// field without raising hasWorkbookView, so this getter still returns null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal sg_뽗 븹()
	{
		if (!hasWorkbookView)
		{
			return null;
		}
		return workbookView;
	}

	internal void 븹(sg_뽗 A_0)
	{
		workbookView = A_0;
		hasWorkbookView = true;
	}
}
