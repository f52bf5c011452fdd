/*
 * Reads XML through an XmlReader: it walks child elements through callbacks, reads typed values
 * from element text or a single attribute, and throws IOException for anything unexpected. Child
 * walks filter by a namespace array whose slot 0 is swapped in and restored around each call.
 * Markup-compatibility rules apply as it goes: mc:Ignorable pushes prefixes that are popped after
 * each child, elements with those prefixes are skipped, and mc:AlternateContent is read through
 * its Fallback. The stream constructor leaves the reader unset until ReopenStream creates it.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;


internal class XmlPartReader
:IDisposable
{
[Conditional("DEBUG")]
internal static void CheckSettings
(
System.Xml.XmlReaderSettings readerSettings
)
{}
private const string XmlNamespace="http://www.w3.org/XML/1998/namespace";
private const string XmlnsNamespace="http://www.w3.org/2000/xmlns/";
private System.IO.Stream stream;
private System.Xml.XmlReader reader;
private System.Xml.XmlReaderSettings settings;
/// <summary>
/// Null until the first mc:Ignorable attribute; the set answers lookups and the stack keeps
/// insertion order so RestoreIgnorable can drop prefixes declared inside a finished element.
/// </summary>
private System.Collections.Generic.HashSet<string> ignorablePrefixes;
private System.Collections.Generic.Stack<string> ignorableStack;
internal TextCursor valueParser;
internal XmlPartReader
(
string text
,System.Xml.XmlReaderSettings readerSettings
,WorkbookCulture context
)
{
settings=readerSettings
;
reader = System.Xml.XmlReader.Create(new System.IO.StringReader(text),readerSettings);
valueParser=new
TextCursor
(
context
,127
)
;
}
/// <summary>
/// Stores the stream and settings but creates no reader; ReopenStream must run before any reading.
/// </summary>
internal XmlPartReader
(
System.IO.Stream input
,System.Xml.XmlReaderSettings readerSettings
,WorkbookCulture context
)
{
stream=input
;
settings=readerSettings
;
valueParser=new
TextCursor
(
context
,127
)
;
}
internal bool IsAtEnd()
{
return
reader
.
EOF
;
}
internal string CurrentLocalName()
{return reader.
LocalName
;}
internal string LocalName()
{return reader.
LocalName
;}
internal string ElementLocalName()
{
if
(
reader
.
NodeType!=System.Xml.XmlNodeType.Element
)
return
null
;
return
reader
.
LocalName
;
}
internal System.Xml.XmlReader GetReader()
{return reader;}
internal void ReopenStream()
{
reader = System.Xml.XmlReader.Create(stream,settings);
}
/// <summary>
/// The &lt;= 32 test rejects most characters with one comparison; only space, LF, CR and tab count.
/// </summary>
internal static bool IsXmlWhitespace
(
char character
)
{
return
character<=32
&&
(character==32
||character==10
||character==13
||character==9
)
;
}
/// <summary>
/// Reads on to the end of the document while printing, so the reader is left at end of document.
/// </summary>
[Conditional(
"DEBUG")]
internal void DumpElements()
{
System.Xml.XmlReader xmlReader = reader;
while
(!
xmlReader.EOF)
{
xmlReader.Read();
int attributeCount;
switch (xmlReader.NodeType){case System.Xml.XmlNodeType.Element:
Debug.WriteLine(
"ELEMENT: '{0}' IsEmptyElement={1}"
,xmlReader
.
Name
,xmlReader
.
IsEmptyElement
)
;
{
attributeCount=xmlReader
.
AttributeCount
;
for
(
int
index
=0
;
index<attributeCount
;
++index
)
{
if
(
index==0
)
xmlReader
.
MoveToFirstAttribute
(
)
;
else
xmlReader
.
MoveToNextAttribute
(
)
;
string name =
this
.
CurrentLocalName
(
)
;
string value =
xmlReader
.
Value
;
Debug.Write
(
"  "
)
;
Debug.WriteLine
(
"{0}='{1}'"
,name
,value
)
;
}
}
break
;
case System.Xml.XmlNodeType.Document:
Debug.WriteLine
(
"DOCUMENT: {0}"
,xmlReader
.
Name
)
;
break
;
default
:
break
;
}
}
}
[Conditional(
"DUMP")]
internal void WriteIndent()
{
for
(
int
level
=0
;
level<reader
.
Depth
;
++level
)
Debug.Write
(
" "
)
;
}
[Conditional(
"DUMP")]
internal void DumpNode()
{
for
(
int
level
=0
;
level<reader
.
Depth
;
++level
)
Debug.Write
(
" "
)
;
Debug.WriteLine
(
"name={0} nodeType={1} prefix={2} depth={3}"
,reader
.
Name
,reader
.
NodeType
,reader
.
Prefix
,reader
.
Depth
)
;
}
/// <summary>
/// Any attribute makes this false. On an element node the reader's Value is empty, so for elements
/// the answer rests on the attributes alone.
/// </summary>
internal bool HasNoContent()
{
if
(
GetReader
(
)
.
AttributeCount
!=0)return false;
if
(!
GetReader
(
)
.
IsEmptyElement
&&
GetReader
(
)
.
Value
.
Length
!=0)return false;
return
true;
}
/// <summary>
/// Moves onto each attribute before calling action, then back to the element, so callbacks read the
/// attribute and the caller keeps its position; with no attributes it returns 0 and leaves the
/// reader unmoved.
/// </summary>
internal int ForEachAttribute
(
SimpleCallback action
)
{
int
count
=0
;
System.Xml.XmlReader xmlReader = GetReader();
if
(
xmlReader.MoveToFirstAttribute(
))
{
do
{
action(
)
;
++
count
;
}
while
(
xmlReader.MoveToNextAttribute(
)
)
;
xmlReader.MoveToElement();
}
return
count
;
}
internal
void NoOp()
{}
/// <summary>
/// Leaves the reader on this element's end tag, or on the element itself if it is empty, so the
/// caller's next Read reaches the following node. After the first Read, Skip passes whole children
/// until an end tag at the starting depth.
/// </summary>
internal
void SkipElement()
{
int depth = reader.
Depth
;
if
(!reader.
IsEmptyElement
)
{
reader.
Read
(
)
;
while
(
reader.
Depth>depth ||reader.
NodeType!=
System.Xml.XmlNodeType.EndElement
)
reader.
Skip
(
)
;
}
}
/// <summary>
/// Sets the default filter for nested walks; there is no finally, so if action throws, slot 0 keeps
/// namespaceUri.
/// </summary>
internal void WithNamespace
(
string namespaceUri
,SimpleCallback action
)
{
string previous = currentNamespaces[0];
currentNamespaces[0]=namespaceUri
;
action(
)
;
currentNamespaces[0]=previous
;
}
internal int ReadChildren
(
string namespaceUri
,SimpleCallback action
)
{
string previous = currentNamespaces[0];
currentNamespaces[0]=namespaceUri
;
int
count
=
ReadChildElements(
action
,currentNamespaces
)
;
currentNamespaces[0]=previous
;
return
count
;
}
internal int ReadChildren
(
string[]
namespaces
,SimpleCallback action
)
{
return
ReadChildElements(action
,namespaces
)
;
}
/// <summary>
/// Checks the element's own attributes first so prefixes its mc:Ignorable declares already apply to
/// its children; an enclosing walk drops them again through RestoreIgnorable after this callback
/// returns.
/// </summary>
internal int ReadElement
(
SimpleCallback action
)
{
CheckAttributes();
return
ReadChildElements(action
,currentNamespaces
)
;
}
internal int ReadElement
(
string namespaceUri
,SimpleCallback action
)
{
string previous = currentNamespaces[0];
currentNamespaces[0]=namespaceUri
;
CheckAttributes();
int
count
=
ReadChildElements(action
,currentNamespaces
)
;
currentNamespaces[0]=previous
;
return
count
;
}
internal int ReadChildren
(
SimpleCallback action
)
{
return
ReadChildElements(action
,currentNamespaces
)
;
}
/// <summary>
/// Reads forward from the current element and calls action for each direct child accepted by
/// namespaces, returning how many were handled. Deeper nodes fail the depth test, so a callback may
/// consume its child or leave it for the loop to pass by.
/// </summary>
private int ReadChildElements
(
SimpleCallback action
,string[]
namespaces
)
{
int
count
=0
;
System.Xml.XmlReader xmlReader = GetReader();
// Depth is taken before the first Read, while the reader is still on the parent.
int
childDepth
=xmlReader
.
Depth
+1
;
if
(!
xmlReader.IsEmptyElement)
{
string elementName = GetReader().
Name
;
while
(!
xmlReader
.
EOF
)
{
xmlReader
.
Read
(
)
;
switch (xmlReader.
NodeType
)
{
case System.Xml.XmlNodeType.Element:
if
(
xmlReader
.
Depth
==
childDepth
)
{
if
(
this
.
IsInNamespace
(
namespaces
)
)
{
// Saves the ignorable-prefix count so prefixes the child declares are dropped once its callback
// returns.
int ignorableCount =
this
.
GetIgnorableCount
(
)
;
action(
)
;
this
.
RestoreIgnorable
(
ignorableCount
)
;
++
count
;
// The callback read on to the parent's end or beyond, so reading further would overrun it.
// Example: child at depth 2, reader left on the depth-1 end tag.
if
(
xmlReader
.
Depth<
childDepth
)
return
count;
}
else
{
// Out-of-filter children are skipped whole except mc:AlternateContent, whose Fallback children are
// walked with the outer filter and action while Choice and other branches are skipped; elements
// handled inside Fallback are not added to count.
if
(
this
.
IsInNamespace
(
OpenXmlPackage
.
MarkupCompatibilityNamespace
)
&&
this
.
LocalName
(
)
==
"AlternateContent"
)
{
// Captured before the nested ReadChildren swaps slot 0 to the markup-compatibility namespace, so
// the Fallback walk filters by the outer namespace again.
string choiceNamespace =
currentNamespaces[0]
;
this
.
ReadChildren
(
OpenXmlPackage
.
MarkupCompatibilityNamespace
,
new
SimpleCallback
(
delegate
{
switch (this.LocalName())
{
case "Fallback":
this
.
ReadChildren
(
choiceNamespace
,action
)
;
break
;
default
:
this
.
SkipElement
(
)
;
break
;
}
}
)
)
;
}
else
this
.
SkipElement
(
)
;
}
}
break
;
case System.Xml.XmlNodeType.EndElement:
if
(
xmlReader
.
Name==elementName
)
return
count;
break
;
default
:
break
;
}
}
}
return
count
;
}
/// <summary>
/// Scans entries in order; a null entry accepts any namespace and any other must be the same string
/// instance. Example: {A, null} on namespace B fails A, then accepts at null. An empty array
/// throws, since entry 0 is read before the length test.
/// </summary>
internal
bool IsInNamespace
(
string[]
namespaces
)
{
int index = 0;
string namespaceUri = reader.
NamespaceURI
;
while
(true
)
{
string
candidate
=namespaces[index]
;
if
(
candidate==null)
{
return
true;
}
if
(
object.ReferenceEquals(candidate,namespaceUri)
)
{
return
true;
}
int next = index + 1;
index=next
;
if
(next>=namespaces.Length){return false;}
}
}
/// <summary>
/// Reference comparison, so namespaceUri must be the very instance the reader reports; an equal but
/// separate string does not match.
/// </summary>
internal bool IsInNamespace
(
string namespaceUri
)
{
string currentUri = reader.
NamespaceURI
;
return
object.ReferenceEquals(namespaceUri,currentUri)
;
}
/// <summary>
/// Finds each element with this local name in namespaceUri and walks its children with action; the
/// count is of matching elements, not children.
/// </summary>
internal int ReadDescendants
(
string localName
,string namespaceUri
,SimpleCallback action
)
{
string previous = currentNamespaces[0];
currentNamespaces[0]=namespaceUri
;
int
count
=
ReadMatchingDescendants(action
,localName
,currentNamespaces
)
;
currentNamespaces[0]=previous
;
return
count
;
}
internal int ReadDescendants
(
string localName
,string[]
namespaces
,SimpleCallback action
)
{
string previous = currentNamespaces[0];
currentNamespaces[0]=namespaces[0]
;
int
count
=
ReadMatchingDescendants(action
,localName
,namespaces
)
;
currentNamespaces[0]=previous
;
return
count
;
}
/// <summary>
/// Reads on to end of document, not just to the current element's end, so later matches anywhere
/// are found and the reader finishes at EOF. Each match's attributes are checked and its children
/// walked; ReadChildElements stops at the match's end tag and the scan resumes there.
/// </summary>
private int ReadMatchingDescendants
(
SimpleCallback action
,string localName
,string[]
namespaces
)
{
int
count
=0
;
System.Xml.XmlReader xmlReader = GetReader();
while
(!
xmlReader
.
EOF
)
{
xmlReader
.
Read
(
)
;
if
(
xmlReader
.
NodeType==System.Xml.XmlNodeType.Element && xmlReader
.
LocalName
==
localName && this
.
IsInNamespace
(
namespaces
)
)
{
int ignorableCount =
this
.
GetIgnorableCount
(
)
;
CheckAttributes();
this
.
ReadChildElements
(
action
,
namespaces
)
;
this
.
RestoreIgnorable
(
ignorableCount
)
;
++
count
;
}
}
return
count
;
}
internal void ReadNext()
{
reader.
Read
(
)
;
}
internal void ReadAndMoveToContent()
{
reader.
Read
(
)
;
reader.
MoveToContent
(
)
;
}
/// <summary>
/// Passes over text, comments and other non-element nodes to the next end tag; an element or end of
/// document first is corrupt.
/// </summary>
internal void ReadToEndElement()
{
while
(true
)
{
reader.
Read
(
)
;
switch (reader.
NodeType
)
{
case System.Xml.XmlNodeType.EndElement:
return;
case System.Xml.XmlNodeType.Element:
ThrowCorrupt();
break
;
default
:
break
;
}
if
(
reader
.
EOF
)
ThrowCorrupt();
}
}
/// <summary>
/// True on a text node, false if the element ends first; plain whitespace nodes are passed over.
/// </summary>
internal bool ReadToText()
{
while
(true
)
{
reader.
Read
(
)
;
switch (reader.
NodeType
)
{
case System.Xml.XmlNodeType.Text:
return
true;
case System.Xml.XmlNodeType.EndElement:
return
false;
case System.Xml.XmlNodeType.Element:
ThrowCorrupt();
break
;
default
:
break
;
}
if
(
reader
.
EOF
)
ThrowCorrupt();
}
}
/// <summary>
/// Also stops on whitespace nodes, so text made only of spaces is kept.
/// </summary>
internal bool ReadToTextOrWhitespace()
{
while
(true
)
{
reader.
Read
(
)
;
switch (reader.
NodeType
)
{
case System.Xml.XmlNodeType.Text:
case System.Xml.XmlNodeType.Whitespace:
case System.Xml.XmlNodeType.SignificantWhitespace:
return
true;
case System.Xml.XmlNodeType.EndElement:
return
false;
case System.Xml.XmlNodeType.Element:
ThrowCorrupt();
break
;
default
:
break
;
}
if
(
reader
.
EOF
)
ThrowCorrupt();
}
}
/// <summary>
/// Stops on significant whitespace, as reported inside xml:space="preserve", but passes over plain
/// whitespace.
/// </summary>
internal bool ReadToTextOrSignificantWhitespace()
{
while
(true
)
{
reader.
Read
(
)
;
switch (reader.
NodeType
)
{
case System.Xml.XmlNodeType.Text:
case System.Xml.XmlNodeType.SignificantWhitespace:
return
true;
case System.Xml.XmlNodeType.EndElement:
return
false;
case System.Xml.XmlNodeType.Element:
ThrowCorrupt();
break
;
default
:
break
;
}
if
(
reader
.
EOF
)
ThrowCorrupt();
}
}
internal void ReadStartElement()
{
reader.
ReadStartElement
(
)
;
}
/// <summary>
/// Ordinal match of the current local name; -1 when none matches. Example: on &lt;b&gt; with {"a",
/// "b"} it returns 1.
/// </summary>
internal int IndexOfLocalName
(
string[]
names
)
{
string localName =
reader
.
LocalName
;
int index = 0;
int length = names.
Length
;
while
(
index<length
)
{
if
(
localName
.
Equals
(
names[index]
)
)
return
index
;
++index
;
}
return
-1
;
}
/// <summary>
/// An empty element, missing text or a value outside the inclusive range is corrupt. On success the
/// reader stays on the text node, not the end tag.
/// </summary>
internal int ReadIntContent
(
int minimum
,int maximum
)
{
if
(!
reader
.
IsEmptyElement
&&
this
.
ReadToText
(
)
)
{
int value =
this
.
ReadInt
(
)
;
if
(
value>=minimum
&&
value<=maximum
)
return
value
;
}
ThrowCorrupt();
return
0
;
}
internal void CheckAttribute()
{
bool preserveSpace =
false
;
this
.
CheckAttribute
(
ref preserveSpace
)
;
}
internal void CheckAttributes()
{
if
(
reader
.
AttributeCount!=0)this.
ForEachAttribute
(
new
SimpleCallback
(
this
.
OnAttribute
)
)
;
}
internal int GetIgnorableCount()
{
if
(
ignorableStack==null)return 0;
return
ignorableStack
.
Count
;
}
/// <summary>
/// Pops until count prefixes remain, removing each from the set; duplicates are never pushed, so
/// each pop removes a prefix added after the count was taken. Example: count 2 with 3 stacked drops
/// the newest.
/// </summary>
internal void RestoreIgnorable
(
int count
)
{
if
(
ignorableStack!=null)
{
while
(
ignorableStack
.
Count>count
)
ignorablePrefixes
.
Remove
(
ignorableStack
.
Pop
(
)
)
;
}
}
internal bool IsIgnorable()
{
if
(
ignorablePrefixes!=null)
{
string prefix = GetReader().
Prefix
;
if
(
ignorablePrefixes
.
Contains
(
prefix
)
)
return
true;
}
return
false;
}
/// <summary>
/// Accepted: any xml-namespace attribute, where space sets preserveSpace true only for the exact
/// value preserve; xmlns declarations; any markup-compatibility attribute, with Ignorable adding
/// prefixes; and any other whose prefix is ignorable. Everything else is corrupt.
/// </summary>
internal void CheckAttribute
(
ref bool preserveSpace
)
{
switch (GetReader().
NamespaceURI
)
{
case XmlNamespace:
if
(
GetReader
(
)
.
LocalName
==
"space"
)
{
preserveSpace=GetReader
(
)
.
Value
==
"preserve"
;
}
break
;
default
:
if
(
this
.
IsInNamespace
(
OpenXmlPackage
.
MarkupCompatibilityNamespace
)
)
{
if
(
GetReader
(
)
.
LocalName
==
"Ignorable"
)
this
.
AddIgnorablePrefixes
(
GetReader
(
)
.
Value
)
;
}
else if
(!
this
.
IsIgnorable
(
)
)
{
// Looks up mc:Ignorable on the owning element before rejecting, so a prefix declared later in the
// same tag still passes.
string ignorable =
GetReader
(
)
.
GetAttribute
(
"Ignorable"
,OpenXmlPackage
.
MarkupCompatibilityNamespace
)
;
if
(
ignorable!=null)
{
this
.
AddIgnorablePrefixes
(
ignorable
)
;
}
if
(!
this
.
IsIgnorable
(
)
)
this
.
ThrowCorrupt
(
)
;
}
break
;
case XmlnsNamespace:
break
;
}
}
/// <summary>
/// Creates both collections on first use, then splits on single spaces with empty entries kept, so
/// "a  b" also adds the empty prefix.
/// </summary>
private void AddIgnorablePrefixes
(
string prefixList
)
{
if
(
ignorablePrefixes==null)
{
ignorablePrefixes=new
System.Collections.Generic.HashSet<string>(
)
;
ignorableStack=new
System.Collections.Generic.Stack<string>(
)
;
}
string[]
prefixes;
int index;
int length;
if
(
prefixList
.
Contains
(
" "
)
)
{
prefixes=prefixList
.
Split
(
' '
,StringSplitOptions
.
None
)
;
index = 0;
length = prefixes.
Length
;
while
(
index<length
)
this
.
AddIgnorablePrefix
(
prefixes[index++]
)
;
}
else
{
this
.
AddIgnorablePrefix
(
prefixList
)
;
}
}
private void AddIgnorablePrefix
(
string prefix
)
{
if
(
ignorablePrefixes
.
Contains
(
prefix
)
)
return
;
ignorablePrefixes
.
Add
(
prefix
)
;
ignorableStack
.
Push
(
prefix
)
;
}
/// <summary>
/// For an unexpected element: skipped whole when its prefix is ignorable, otherwise corrupt.
/// </summary>
internal void SkipIgnorable()
{
if
(
this
.
IsIgnorable
(
)
)
this
.
SkipElement
(
)
;
else FailCorrupt();
}
internal void FailCorrupt()
{
ThrowCorrupt();
}
/// <summary>
/// Virtual so a subclass can fail differently; if an override returns, callers continue with
/// placeholder results such as 0, -1 or null.
/// </summary>
internal virtual
void ThrowCorrupt()
{
throw new System.IO.IOException("Corrupt XML document.");
}
internal void ReadAttributes
(
ref bool preserveSpace
)
{
// A ref parameter cannot be captured by the anonymous method, so a local is used and written back
// after all attributes.
bool preserve = preserveSpace;
if
(
reader
.
AttributeCount!=0)this.
ForEachAttribute
(
new
SimpleCallback
(
delegate
{
this
.
CheckAttribute
(
ref preserve
)
;
}
)
)
;
preserveSpace = preserve;
}
/// <summary>
/// Content must be empty; only child elements with ignorable prefixes are allowed, and they are
/// skipped whole.
/// </summary>
internal void ReadEmptyContent()
{
if
(!
reader
.
IsEmptyElement
)
{
while
(true
)
{
reader.
Read
(
)
;
// MoveToContent passes over comments, processing instructions and whitespace; text reaches the
// default case and is passed over, while an element must be ignorable.
reader.
MoveToContent
(
)
;
switch (reader.
NodeType
)
{
case System.Xml.XmlNodeType.Element:
if
(!
this
.
IsIgnorable
(
)
)
{
ThrowCorrupt();
}
this
.
SkipElement
(
)
;
break
;
case System.Xml.XmlNodeType.EndElement:
return
;
default
:
break
;
}
}
}
}
private void OnAttribute
(
)
{
this
.
CheckAttribute
(
)
;
}
private void ThrowOnChild
(
)
{
this
.
ThrowCorrupt
(
)
;
}
/// <summary>
/// Any child accepted by the current filter is corrupt; children outside it are skipped by
/// ReadChildElements instead.
/// </summary>
internal void ReadNoChildren()
{
this
.
ReadChildren
(
new
SimpleCallback
(
this
.
ThrowOnChild
)
)
;
}
[Conditional(
"DEBUG")]
internal void CheckNotEof()
{
}
/// <summary>
/// Tries 1 and TRUE before 0 and FALSE; result stays false whenever false is returned.
/// </summary>
internal bool TryReadBoolean
(
out bool result
)
{
valueParser.
ReadValue
(
GetReader
(
)
,
false
)
;
result=false
;
if
(
valueParser.
TrySkipIgnoreCase
(
"1"
)
||
valueParser.
TrySkipUpper
(
"TRUE"
)
)
{
result=true
;
return
true
;
}
if
(
valueParser.
TrySkipIgnoreCase
(
"0"
)
||
valueParser.
TrySkipUpper
(
"FALSE"
)
)
{
return
true
;
}
return
false
;
}
internal bool ReadBoolean()
{
bool value;
if
(
this
.
TryReadBoolean
(
out value
)
)return value;
ThrowCorrupt();
return false
;
}
internal bool TryParseDouble
(
string text
,out double result
)
{
result=0
;
valueParser.
SetText
(
text
)
;
return
valueParser.
TryParseNumber
(
ref result
)
&&
valueParser.
AtEnd
;
}
internal bool TryParseDouble
(
EscapedNameBuffer text
,out double result
)
{
result=0
;
valueParser.
SetText
(
text
)
;
return
valueParser.
TryParseNumber
(
ref result
)
&&
valueParser.
AtEnd
;
}
internal bool TryParseInt
(
EscapedNameBuffer text
,out int result
)
{
valueParser.
SetText
(
text
)
;
return
valueParser.
TryReadInteger
(
out result
)
&&
valueParser.
AtEnd
;
}
internal double ReadDouble()
{
valueParser.
ReadValue
(
GetReader
(
)
,
false
)
;
double value = 0;
if
(
valueParser.
TryParseNumberRoundTrip
(
ref value
)
)return value;
ThrowCorrupt();
return
0
;
}
/// <summary>
/// Reads by name without moving the reader. A missing attribute gives false and 0; a present one
/// that is not an integer is corrupt rather than false.
/// </summary>
internal bool TryGetIntAttribute
(
string name
,out int result
)
{
string text =
GetReader
(
)
.
GetAttribute
(
name
)
;
if
(
text!=null)
{
valueParser.
SetText
(
text
)
;
if
(
valueParser.
TryReadInteger
(
out result
)
)
return
true
;
ThrowCorrupt();
}
result=0
;
return
false
;
}
internal int ReadInt()
{
int value;
valueParser.
ReadValue
(
reader
,
false
)
;
if
(!
valueParser
.
TryReadInteger
(
out value
)
)
ThrowCorrupt();
return
value
;
}
internal long ReadLong()
{
long value;
valueParser.
ReadValue
(
reader
,
false
)
;
if
(!
valueParser
.
TryReadInteger
(
out value
)
)
ThrowCorrupt();
return
value
;
}
internal uint ReadUInt()
{
uint value;
valueParser.
ReadValue
(
GetReader
(
)
,
false
)
;
if
(!
valueParser
.
TryReadUnsigned
(
out value
)
)
ThrowCorrupt();
return
value
;
}
internal bool TryReadUShort
(
out ushort result
)
{
valueParser.
ReadValue
(
GetReader
(
)
,
false
)
;
uint value;
// & rather than && so result is always assigned, as an out parameter requires; the cast-back test
// rejects large values, e.g. 70000 casts to 4464 and fails.
return
valueParser.
TryReadUnsigned
(
out value
)
&
(result=(
ushort
)
value
)
==
value
;
}
internal ushort ReadUShort()
{
ushort value;
if
(!
this
.
TryReadUShort
(
out value
)
)
ThrowCorrupt();
return
value
;
}
internal string GetValue()
{
return
reader
.
Value
;
}
internal int ReadInt
(
int minimum
,int maximum
)
{
int value =
ReadInt
(
)
;
if
(
value<minimum || value>maximum
)
ThrowCorrupt();
return
value
;
}
/// <summary>
/// Takes the first text or significant-whitespace node and requires the end tag next, leaving the
/// reader there; an empty element returns "" without moving.
/// </summary>
internal string ReadText()
{
System.Xml.XmlReader xmlReader = reader;
if
(!
xmlReader
.
IsEmptyElement
&&
this
.
ReadToTextOrSignificantWhitespace
(
)
)
{
string text =
xmlReader
.
Value
;
ReadToEndElement();
return
text
;
}
return
""
;
}
internal void ReadTextToParser()
{
System.Xml.XmlReader xmlReader = reader;
if
(!
xmlReader
.
IsEmptyElement
&&
this
.
ReadToTextOrSignificantWhitespace
(
)
)
{
valueParser.
ReadValue
(
xmlReader
,
false
)
;
ReadToEndElement();
return
;
}
valueParser.
Reset
(
)
;
}
internal string ReadTextWithWhitespace()
{
System.Xml.XmlReader xmlReader = reader;
if
(!
xmlReader
.
IsEmptyElement
&&
this
.
ReadToTextOrWhitespace
(
)
)
{
string text =
xmlReader
.
Value
;
ReadToEndElement();
return
text
;
}
return
""
;
}
/// <summary>
/// The named attribute must be the element's only one: &lt;x val="2"/&gt; gives 2, while a second
/// attribute or another name is corrupt. The reader returns to the element afterwards.
/// </summary>
internal double ReadDoubleAttribute
(
string name
)
{
if
(
GetReader
(
)
.
AttributeCount
==1)
{
GetReader
(
)
.
MoveToFirstAttribute
(
)
;
if
(
GetReader
(
)
.
LocalName
==name
)
{
double value =
this
.
ReadDouble
(
)
;
GetReader
(
)
.
MoveToElement
(
)
;
return
value
;
}
}
ThrowCorrupt();
return
-1
;
}
internal double ReadDoubleVal()
{
return
this
.
ReadDoubleAttribute
(
"val"
)
;
}
internal int ReadIntAttribute
(
string name
)
{
if
(
GetReader
(
)
.
AttributeCount
==1)
{
GetReader
(
)
.
MoveToFirstAttribute
(
)
;
if
(
GetReader
(
)
.
LocalName
==name
)
{
int value =
this
.
ReadInt
(
)
;
GetReader
(
)
.
MoveToElement
(
)
;
return
value
;
}
}
ThrowCorrupt();
return
-1
;
}
internal int ReadIntVal()
{
return
this
.
ReadIntAttribute
(
"val"
)
;
}
/// <summary>The unsigned val attribute, the element's only attribute.</summary>
internal uint ReadUIntVal()
{
if (GetReader().AttributeCount == 1)
{
GetReader().MoveToFirstAttribute();
if (GetReader().LocalName == "val")
{
uint value = ReadUInt();
GetReader().MoveToElement();
return value;
}
}
ThrowCorrupt();
return 0;
}
internal string ReadStringAttribute
(
string name
)
{
if
(
GetReader
(
)
.
AttributeCount
==1)
{
GetReader
(
)
.
MoveToFirstAttribute
(
)
;
if
(
GetReader
(
)
.
LocalName
==name
)
{
string value =
GetReader
(
)
.
Value
;
GetReader
(
)
.
MoveToElement
(
)
;
return
value
;
}
}
ThrowCorrupt();
return
null
;
}
internal string ReadStringVal()
{
return
this
.
ReadStringAttribute
(
"val"
)
;
}
/// <summary>
/// No attributes gives defaultValue; exactly one must be name; two or more are corrupt even if one
/// of them is name.
/// </summary>
internal string ReadOptionalStringAttribute
(
string name
,string defaultValue
)
{
switch (GetReader().
AttributeCount
)
{
case 0:
return
defaultValue
;
case 1:
GetReader
(
)
.
MoveToFirstAttribute
(
)
;
if
(
GetReader
(
)
.
LocalName
==name
)
{
string value =
GetReader
(
)
.
Value
;
GetReader
(
)
.
MoveToElement
(
)
;
return
value
;
}
break
;
default
:
break
;
}
ThrowCorrupt();
return
null
;
}
internal string ReadOptionalStringVal
(
string defaultValue
)
{
return
this
.
ReadOptionalStringAttribute
(
"val"
,defaultValue
)
;
}
/// <summary>
/// A value outside the inclusive range is corrupt, not replaced by defaultValue, which itself is
/// not range-checked.
/// </summary>
internal int ReadOptionalIntAttribute
(
string name
,int minimum
,int maximum
,int defaultValue
)
{
switch (GetReader().
AttributeCount
)
{
case 0:
return
defaultValue
;
case 1:
GetReader
(
)
.
MoveToFirstAttribute
(
)
;
if
(
GetReader
(
)
.
LocalName
==name
)
{
int value =
ReadInt
(
)
;
bool inRange =
value>=minimum
&&
value<=maximum
;
GetReader
(
)
.
MoveToElement
(
)
;
if
(
inRange
)
return
value
;
}
break
;
default
:
break
;
}
ThrowCorrupt();
return
-1
;
}
internal int ReadOptionalIntVal
(
int minimum
,int maximum
,int defaultValue
)
{
return
this
.
ReadOptionalIntAttribute
(
"val"
,
minimum
,
maximum
,
defaultValue
)
;
}
internal double ReadOptionalDoubleAttribute
(
string name
,double minimum
,double maximum
,double defaultValue
)
{
switch (GetReader().
AttributeCount
)
{
case 0:
return
defaultValue
;
case 1:
GetReader
(
)
.
MoveToFirstAttribute
(
)
;
if
(
GetReader
(
)
.
LocalName
==name
)
{
double value =
ReadDouble
(
)
;
bool inRange =
value>=minimum
&&
value<=maximum
;
GetReader
(
)
.
MoveToElement
(
)
;
if
(
inRange
)
return
value
;
}
break
;
default
:
break
;
}
ThrowCorrupt();
return
-1
;
}
/// <summary>
/// Closes the stream as well as the reader, then clears the fields, so a second call finds nothing
/// left to close.
/// </summary>
public
virtual
void Dispose()
{
if
(
stream!=
null
)
stream.Close(
)
;
if
(
reader!=null)
reader.
Dispose
(
)
;
stream=null
;
reader=null
;
settings=null
;
currentNamespaces[0]=null
;
}
/// <summary>
/// Shared filter for child walks; slot 0 starts null, which accepts any namespace until a caller
/// sets one.
/// </summary>
private string[]
currentNamespaces=new string[1];
}
