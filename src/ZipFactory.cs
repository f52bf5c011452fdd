/*
 * Reads and writes an Open XML package stored in a ZIP archive: ListZipWriter is used in Create
 * mode and ListZipReader in any other mode, and in read mode the package relationships part and
 * "[Content_Types].xml" are loaded at once. Parts are handles keyed by URI, and each part's
 * relationship collection is created on first use and added to the package's list. Close in Create
 * mode saves every collected relationship set, then the content types, then closes the writer.
 * Most members lock on the caller's stream, and targets go relative through MakeRelativeUri on
 * write and back to absolute through ResolveTarget on read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using SpreadsheetGear.IO.Packaging;

internal class ZipFactory
{
	/// <summary>
	/// Private so that callers go through the shared Instance.
	/// </summary>
	private ZipFactory()
	{
	}

	/// <summary>
	/// Takes the text after the last '.', or null when there is no dot; "/xl/workbook.xml" gives
	/// "xml".
	/// </summary>
	internal static string GetExtension(string path)
	{
		int index = path.LastIndexOf('.');
		if (index >= 0)
		{
			return path.Substring(index + 1);
		}
		return null;
	}

	/// <summary>
	/// FileMode.Create makes a writing package; every other mode reads an existing archive.
	/// </summary>
	internal IPackageStore Open(Stream stream, FileMode mode, FileAccess access, WorkbookCulture settings)
	{
		return new Package(stream, mode, access, settings);
	}

	internal static ZipFactory Instance = new ZipFactory();

	internal class Package : IPackageStore, IDisposable
	{
		internal Package(Stream stream, FileMode mode, FileAccess access, WorkbookCulture settings)
		{
			this.stream = stream;
			this.mode = mode;
			// Slot 0 is always the package-level set (owner null, part name "_rels/.rels");
			// part-owned sets are appended by PackagePart.GetRelationships.
			this.relationshipSets = new List<RelationshipCollection>(4);
			this.relationshipSets.Add(new RelationshipCollection(this, null));
			this.contentTypes = new ContentTypeCollection(this);
			this.settings = settings;
			// The caller's stream is the lock object for this package and every part handle, so
			// archive access is serialized across them.
			lock (stream)
			{
				if (mode == FileMode.Create)
				{
					this.archive = new ListZipWriter(stream);
				}
				else
				{
					this.archive = new ListZipReader(stream);
					// A missing "_rels/.rels" or "[Content_Types].xml" entry ends construction
					// with an IOException.
					this.relationshipSets[0].Load();
					this.contentTypes.Load();
				}
			}
		}

		/// <summary>
		/// Content types are saved last because each relationship Save registers its part through
		/// CreatePart; the first "*.rels" adds a "rels" default and later ones find it by extension
		/// and add nothing.
		/// </summary>
		public void Close()
		{
			if (this.mode == FileMode.Create)
			{
				lock (this.stream)
				{
					for (int i = 0; i < this.relationshipSets.Count; i++)
					{
						this.relationshipSets[i].Save();
					}
					this.contentTypes.Save();
					((ListZipWriter)this.archive).Close();
				}
			}
			// With the stream nulled, a later call that locks on it throws ArgumentNullException,
			// and Dispose after Close does nothing because archive is null.
			this.archive = null;
			this.stream = null;
		}

		/// <summary>
		/// The content type is recorded now, but nothing reaches the archive until the part's
		/// CreateStream.
		/// </summary>
		public SpreadsheetGear.IO.Packaging.IPackagePart CreatePart(Uri uri, string contentType)
		{
			SpreadsheetGear.IO.Packaging.IPackagePart result;
			lock (this.stream)
			{
				this.contentTypes.Register(uri, contentType);
				result = new PackagePart(this, uri);
			}
			return result;
		}

		/// <summary>
		/// The target's original string is stored unchanged; a duplicate id throws
		/// ArgumentException from the dictionary.
		/// </summary>
		public void CreateRelationship(Uri target, string relationshipType, string id)
		{
			lock (this.stream)
			{
				this.relationshipSets[0].CreateRelationship(target, relationshipType, id);
			}
		}

		/// <summary>
		/// Releases the archive without saving any relationships or content types.
		/// </summary>
		public void Dispose()
		{
			if (this.archive != null)
			{
				lock (this.stream)
				{
					this.archive.Dispose();
					this.archive = null;
					this.stream = null;
				}
			}
		}

		/// <summary>
		/// Returns the first match in dictionary enumeration order, or null.
		/// </summary>
		public SpreadsheetGear.IO.Packaging.IPackageRelationship GetRelationship(string relationshipType)
		{
			SpreadsheetGear.IO.Packaging.IPackageRelationship result;
			lock (this.stream)
			{
				result = this.relationshipSets[0].GetByType(relationshipType);
			}
			return result;
		}

		/// <summary>
		/// Builds the target path relative to the source part's folder. Source
		/// "/xl/worksheets/sheet1.xml" and target "/xl/media/image1.png" share "xl/", and the
		/// source has one more '/' after that, so the result is "../media/image1.png".
		/// </summary>
		public Uri MakeRelativeUri(Uri source, Uri target)
		{
			string text = source.OriginalString;
			if (text[0] == '/')
			{
				text = text.Substring(1);
			}
			string originalString = target.OriginalString;
			// Both strings drop one leading '/' so the comparison starts at the same place.
			int start = ((originalString[0] == '/') ? 1 : 0);
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(originalString, start, originalString.Length - start, originalString.Length - start);
			int commonLength = 0;
			int limit = Math.Min(text.Length, stringBuilder.Length);
			for (int i = 0; i < limit; i++)
			{
				char c = text[i];
				if (c != stringBuilder[i])
				{
					break;
				}
				if (c == '/')
				{
					// The shared prefix only grows at a '/', so only whole folder names count;
					// "workbook.xml" against "worksheets/..." keeps just "xl/".
					commonLength = i + 1;
				}
			}
			stringBuilder.Remove(0, commonLength);
			// Each '/' left in the source after the shared prefix is a folder to climb out of.
			for (int j = commonLength; j < text.Length; j++)
			{
				if (text[j] == '/')
				{
					stringBuilder.Insert(0, "../");
				}
			}
			return new Uri(stringBuilder.ToString(), UriKind.RelativeOrAbsolute);
		}

		/// <summary>
		/// Makes a part name absolute: "xl/styles.xml" becomes "/xl/styles.xml".
		/// </summary>
		public Uri ResolveUri(Uri uri)
		{
			string originalString = uri.OriginalString;
			if (!originalString.StartsWith("/"))
			{
				uri = new Uri("/" + originalString, UriKind.RelativeOrAbsolute);
			}
			return uri;
		}

		/// <summary>
		/// Reverses MakeRelativeUri against the owner part's name. With base
		/// "/xl/worksheets/sheet1.xml" and target "../media/image1.png", i starts at 15, the ".."
		/// step walks it back to 4, and the result is "/xl/media/image1.png".
		/// </summary>
		internal string ResolveTarget(string basePath, string target)
		{
			// Empty and already absolute targets are returned as given.
			if (target.Length == 0 || target[0] == '/')
			{
				return target;
			}
			int i;
			// Leaves i just past the base's last '/', or 0 when the base has no '/'.
			for (i = basePath.Length; i > 0; i--)
			{
				if (basePath[i - 1] == '/')
				{
					break;
				}
			}
			int j = 0;
			// Stops consuming prefixes once no base folder is left, so extra "../" segments stay
			// in the result.
			while (i != 0 && j + 1 < target.Length)
			{
				if (target[j] != '.')
				{
					break;
				}
				char next = target[j + 1];
				if (next == '.')
				{
					if (j + 2 >= target.Length || target[j + 2] != '/')
					{
						break;
					}
					// The first decrement steps over the current folder's trailing '/', then the
					// loop walks back to the previous '/'.
					do
					{
						i--;
					}
					while (i > 0 && basePath[i - 1] != '/');
					j += 3;
				}
				else if (next == '/')
				{
					// "./" is dropped without changing the base folder.
					j += 2;
				}
				else
				{
					// Other dot names such as ".hidden" or "..x" end the prefix handling and are
					// kept whole.
					break;
				}
			}
			return basePath.Substring(0, i) + target.Substring(j);
		}

		internal string ResolveTarget(PackagePart part, string target)
		{
			return this.ResolveTarget(part.GetUri().OriginalString, target);
		}

		public Uri CombineUri(Uri baseUri, Uri target)
		{
			return new Uri(this.ResolveTarget(baseUri.OriginalString, target.OriginalString), UriKind.RelativeOrAbsolute);
		}

		/// <summary>
		/// Makes a handle without checking the archive; a missing part only shows when
		/// GetStreamReader throws.
		/// </summary>
		public SpreadsheetGear.IO.Packaging.IPackagePart GetPart(Uri uri)
		{
			return new PackagePart(this, uri);
		}

		/// <summary>
		/// An external target as a relationships part holds it: spaces, '%' and characters
		/// outside ASCII are percent-escaped in UTF-8.
		/// </summary>
		internal static string EscapeTarget(string target)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder(target.Length);
			for (int i = 0; i < target.Length; i++)
			{
				char ch = target[i];
				if (ch <= ' ' || ch == '%' || ch >= 127)
				{
					// A surrogate pair is escaped as one unit so its UTF-8 bytes describe the
					// whole code point; "a b%" becomes "a%20b%25".
					int count = char.IsHighSurrogate(ch) && i + 1 < target.Length ? 2 : 1;
					result.Append(Uri.EscapeDataString(target.Substring(i, count)));
					// Skips the low surrogate that was escaped with its high half.
					i += count - 1;
				}
				else
				{
					result.Append(ch);
				}
			}
			return result.ToString();
		}

		/// <summary>An external target with its percent escapes decoded.</summary>
		internal static string UnescapeTarget(string target)
		{
			return Uri.UnescapeDataString(target);
		}

		/// <summary>
		/// Every format error found while reading goes through here as an IOException.
		/// </summary>
		private static void ThrowInvalidPackage()
		{
			throw new IOException("Not a valid Open XML Package.");
		}

		/// <summary>
		/// Writer in Create mode and reader otherwise; null after Close or Dispose.
		/// </summary>
		private ListZip archive;

		private Stream stream;

		private FileMode mode;

		/// <summary>
		/// Every set in this list is written on Close in Create mode.
		/// </summary>
		private List<RelationshipCollection> relationshipSets;

		private ContentTypeCollection contentTypes;

		private WorkbookCulture settings;

		/// <summary>
		/// Relationships keyed by Id; an owner part of null marks the package-level set.
		/// </summary>
		internal class RelationshipCollection : Dictionary<string, Relationship>
		{
			internal RelationshipCollection(Package package, PackagePart ownerPart)
			{
				this.package = package;
				this.ownerPart = ownerPart;
			}

			internal Relationship CreateRelationship(Uri target, string relationshipType, string id)
			{
				return this.CreateRelationship(target.OriginalString, relationshipType, id);
			}

			internal Relationship CreateRelationship(string target, string relationshipType, string id)
			{
				Relationship result = new Relationship(this)
				{
					target = target,
					relationshipType = relationshipType,
					id = id
				};
				base.Add(id, result);
				return result;
			}

			internal string GetPartName()
			{
				if (this.ownerPart == null)
				{
					return "_rels/.rels";
				}
				return this.ownerPart.GetRelationshipsPartName();
			}

			/// <summary>
			/// Reads the set's ".rels" entry; if the archive has none, this throws rather than
			/// leaving the set empty.
			/// </summary>
			internal void Load()
			{
				RelationshipsReader state = new RelationshipsReader();
				state.collection = this;
				string text = this.GetPartName();
				ListZip.Entry entry = this.package.archive[text];
				if (entry == null)
				{
					Package.ThrowInvalidPackage();
				}
				state.xmlReader = new XmlPartReader(entry.OpenRead(), OpenXmlPackage.ReadXmlSettings(), this.package.settings);
				state.xmlReader.ReopenStream();
				// Each child of the root "Relationships" element goes to ReadRelationship.
				state.xmlReader.ReadDescendants("Relationships", OpenXmlPackage.PackageRelationshipsNamespace, new SimpleCallback(state.ReadRelationship));
			}

			internal void Save()
			{
				string text = this.GetPartName();
				// Registering "_rels/.rels" or "/xl/_rels/workbook.xml.rels" with this type lands
				// in the "rels" extension default.
				SpreadsheetGear.IO.Packaging.IPackagePart packagePart = this.package.CreatePart(new Uri(text, UriKind.RelativeOrAbsolute), "application/vnd.openxmlformats-package.relationships+xml");
				Stream stream = packagePart.CreateStream();
				XmlWriter xmlWriter = XmlWriter.Create(stream);
				XmlPartWriter.WriteXmlDeclaration(xmlWriter);
				xmlWriter.WriteStartElement("Relationships", OpenXmlPackage.PackageRelationshipsNamespace);
				foreach (Relationship relationship in base.Values)
				{
					relationship.WriteTo(xmlWriter);
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Flush();
				// The XML stream is closed before FinishCreatingStream closes the pending archive
				// entry.
				stream.Close();
				packagePart.FinishCreatingStream();
			}

			internal Relationship GetById(string id)
			{
				Relationship result;
				base.TryGetValue(id, out result);
				return result;
			}

			/// <summary>
			/// Linear search that returns the first match in enumeration order, or null.
			/// </summary>
			internal Relationship GetByType(string relationshipType)
			{
				foreach (Relationship relationship in base.Values)
				{
					if (relationship.relationshipType == relationshipType)
					{
						return relationship;
					}
				}
				return null;
			}

			internal Package GetPackage()
			{
				return this.package;
			}

			internal PackagePart GetOwnerPart()
			{
				return this.ownerPart;
			}

			private Package package;

			private PackagePart ownerPart;

			private sealed class RelationshipsReader
			{
				public RelationshipsReader()
				{
				}

				/// <summary>
				/// Any child other than "Relationship", or one missing Id, Type or Target, throws;
				/// a repeated Id throws ArgumentException from Add.
				/// </summary>
				internal void ReadRelationship()
				{
					if (xmlReader.LocalName() == "Relationship")
					{
						RelationshipAttributeReader attributes = new RelationshipAttributeReader();
						attributes.owner = this;
						attributes.relationship = new Relationship(this.collection);
						xmlReader.ForEachAttribute(new SimpleCallback(attributes.ReadAttribute));
						if (attributes.relationship.Validate())
						{
							this.collection.Add(attributes.relationship.id, attributes.relationship);
							return;
						}
						Package.ThrowInvalidPackage();
						return;
					}
					Package.ThrowInvalidPackage();
				}

				public XmlPartReader xmlReader;

				public RelationshipCollection collection;
			}

			private sealed class RelationshipAttributeReader
			{
				public RelationshipAttributeReader()
				{
				}

				internal void ReadAttribute()
				{
					// Id, Type and Target are copied as they stand; other attribute names go to
					// CheckAttribute.
					string text = this.owner.xmlReader.CurrentLocalName();
					switch (text)
					{
					case "Id":
						relationship.id = this.owner.xmlReader.GetValue();
						return;
					case "Type":
						relationship.relationshipType = this.owner.xmlReader.GetValue();
						return;
					case "Target":
						relationship.target = this.owner.xmlReader.GetValue();
						return;
					case "TargetMode":
					{
						string targetMode = this.owner.xmlReader.GetValue();
						// "Internal" keeps the default mode, since Internal is the enum's zero
						// value.
						if (targetMode == "Internal")
						{
							return;
						}
						if (targetMode == "External")
						{
							relationship.targetMode = Relationship.TargetMode.External;
							return;
						}
						Package.ThrowInvalidPackage();
						return;
					}
					}
					this.owner.xmlReader.CheckAttribute();
				}

				public Relationship relationship;

				public RelationshipsReader owner;
			}
		}

		internal class Relationship : SpreadsheetGear.IO.Packaging.IPackageRelationship
		{
			internal Relationship(RelationshipCollection owner)
			{
				this.owner = owner;
			}

			internal void WriteTo(XmlWriter writer)
			{
				writer.WriteStartElement("Relationship");
				writer.WriteAttributeString("Id", this.id);
				writer.WriteAttributeString("Type", this.relationshipType);
				string text = this.target;
				// Absolute internal targets are written without their leading '/', and external
				// ones stay escaped as stored.
				if (this.targetMode == TargetMode.Internal && text[0] == '/')
				{
					text = text.Substring(1);
				}
				writer.WriteAttributeString("Target", text);
				if (this.targetMode != TargetMode.Internal)
				{
					writer.WriteAttributeString("TargetMode", "External");
				}
				writer.WriteEndElement();
			}

			/// <summary>
			/// Returns false when Id, Type or Target is missing. A relative internal target in a
			/// part-owned set becomes absolute: owner "/xl/workbook.xml" with
			/// "worksheets/sheet1.xml" gives "/xl/worksheets/sheet1.xml". Package-level targets
			/// stay as read.
			/// </summary>
			internal bool Validate()
			{
				if (this.id != null && this.relationshipType != null && this.target != null)
				{
					if (this.targetMode == TargetMode.Internal && this.target.Length > 0 && this.target[0] != '/' && this.owner.GetOwnerPart() != null)
					{
						this.target = this.owner.GetPackage().ResolveTarget(this.owner.GetOwnerPart(), this.target);
					}
					return true;
				}
				return false;
			}

			public Uri TargetUri
			{
				get
				{
					return new Uri(this.target, UriKind.RelativeOrAbsolute);
				}
			}

			public string RelationshipType
			{
				get
				{
					return this.relationshipType;
				}
			}

			/// <summary>
			/// Decodes escapes without checking the target mode.
			/// </summary>
			public string GetExternalTarget()
			{
				return Package.UnescapeTarget(this.target);
			}

			internal string id;

			internal string relationshipType;

			internal string target;

			internal TargetMode targetMode;

			private RelationshipCollection owner;

			internal enum TargetMode
			{
				Internal,
				External
			}
		}

		/// <summary>
		/// The list itself holds overrides keyed by part name; defaults holds entries keyed by
		/// extension.
		/// </summary>
		internal class ContentTypeCollection : List<ContentTypeEntry>
		{
			internal void Register(Uri uri, string contentType)
			{
				string text = uri.OriginalString;
				// Nothing is added when the lookup, overrides or extension defaults, already gives
				// this type.
				if (this.GetContentType(text) != contentType)
				{
					string extension = ZipFactory.GetExtension(text);
					bool isDefault = false;
					// Only "application/xml" on an "xml" name and the relationships type on a
					// "rels" name become extension defaults; every other case becomes an override
					// keyed by the full part name.
					if (contentType != null)
					{
						if (!(contentType == "application/xml"))
						{
							if (contentType == "application/vnd.openxmlformats-package.relationships+xml")
							{
								if (extension == "rels")
								{
									isDefault = true;
								}
							}
						}
						else if (extension == "xml")
						{
							isDefault = true;
						}
					}
					if (isDefault)
					{
						this.defaults.Add(new ContentTypeEntry(extension, contentType));
						return;
					}
					base.Add(new ContentTypeEntry(text, contentType));
				}
			}

			internal ContentTypeCollection(Package package)
			{
				this.package = package;
				this.defaults = new List<ContentTypeEntry>();
			}

			internal void Load()
			{
				TypesReader state = new TypesReader();
				state.collection = this;
				ListZip.Entry entry = this.package.archive["[Content_Types].xml"];
				if (entry == null)
				{
					Package.ThrowInvalidPackage();
				}
				state.xmlReader = new XmlPartReader(entry.OpenRead(), OpenXmlPackage.ReadXmlSettings(), this.package.settings);
				state.xmlReader.ReopenStream();
				state.xmlReader.ReadDescendants("Types", OpenXmlPackage.ContentTypesNamespace, new SimpleCallback(state.ReadType));
			}

			/// <summary>
			/// The part is made directly, not through CreatePart, so "[Content_Types].xml" gets no
			/// entry of its own.
			/// </summary>
			internal void Save()
			{
				string text = "[Content_Types].xml";
				SpreadsheetGear.IO.Packaging.IPackagePart packagePart = new PackagePart(this.package, new Uri(text, UriKind.RelativeOrAbsolute));
				Stream stream = packagePart.CreateStream();
				XmlWriter xmlWriter = XmlWriter.Create(stream);
				XmlPartWriter.WriteXmlDeclaration(xmlWriter);
				xmlWriter.WriteStartElement("Types", OpenXmlPackage.ContentTypesNamespace);
				string elementName = "Default";
				string keyName = "Extension";
				List<ContentTypeEntry> list = this.defaults;
				// Two passes: the first writes Default elements with Extension from defaults, the
				// second writes Override elements with PartName from this list.
				for (int i = 0; i < 2; i++)
				{
					int count = list.Count;
					for (int j = 0; j < count; j++)
					{
						ContentTypeEntry entry = list[j];
						xmlWriter.WriteStartElement(elementName);
						xmlWriter.WriteAttributeString(keyName, entry.GetKey());
						xmlWriter.WriteAttributeString("ContentType", entry.GetContentType());
						xmlWriter.WriteEndElement();
					}
					elementName = "Override";
					keyName = "PartName";
					list = this;
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Flush();
				stream.Close();
				packagePart.FinishCreatingStream();
			}

			/// <summary>
			/// Searches overrides by exact name, then defaults by exact extension, then defaults by
			/// extension ignoring case, and returns null when the name has no extension.
			/// "/xl/a.XML" misses an "xml" default on the exact pass and matches on the last.
			/// Overrides are never compared ignoring case.
			/// </summary>
			internal string GetContentType(string name)
			{
				List<ContentTypeEntry> list = this;
				bool ignoreCase = false;
				while (true)
				{
					int count = list.Count;
					for (int i = 0; i < count; i++)
					{
						ContentTypeEntry entry = list[i];
						if (entry.Matches(name, ignoreCase))
						{
							return entry.GetContentType();
						}
					}
					if ((object)list == (object)this)
					{
						name = ZipFactory.GetExtension(name);
						if (name != null)
						{
							list = this.defaults;
							continue;
						}
					}
					if (name == null || ignoreCase)
					{
						break;
					}
					ignoreCase = true;
				}
				return null;
			}

			private Package package;

			private List<ContentTypeEntry> defaults;

			private sealed class TypesReader
			{
				public TypesReader()
				{
				}

				/// <summary>
				/// The element must be Override or Default and carry both a key and a content type,
				/// or the package is rejected.
				/// </summary>
				internal void ReadType()
				{
					TypeAttributeReader attributes = new TypeAttributeReader();
					attributes.owner = this;
					attributes.key = null;
					attributes.contentType = null;
					bool isDefault = false;
					switch (xmlReader.LocalName())
					{
					case "Override":
						xmlReader.ForEachAttribute(new SimpleCallback(attributes.ReadOverrideAttribute));
						break;
					case "Default":
						isDefault = true;
						xmlReader.ForEachAttribute(new SimpleCallback(attributes.ReadDefaultAttribute));
						break;
					default:
						Package.ThrowInvalidPackage();
						break;
					}
					xmlReader.ReadEmptyContent();
					if (attributes.key == null || attributes.contentType == null)
					{
						Package.ThrowInvalidPackage();
					}
					(isDefault ? this.collection.defaults : (List<ContentTypeEntry>)this.collection).Add(new ContentTypeEntry(attributes.key, attributes.contentType));
				}

				public XmlPartReader xmlReader;

				public ContentTypeCollection collection;
			}

			private sealed class TypeAttributeReader
			{
				public TypeAttributeReader()
				{
				}

				internal void ReadOverrideAttribute()
				{
					switch (this.owner.xmlReader.CurrentLocalName())
					{
					case "PartName":
						key = this.owner.xmlReader.GetValue();
						break;
					case "ContentType":
						contentType = this.owner.xmlReader.GetValue();
						break;
					default:
						this.owner.xmlReader.CheckAttribute();
						break;
					}
				}

				internal void ReadDefaultAttribute()
				{
					switch (this.owner.xmlReader.CurrentLocalName())
					{
					case "Extension":
						key = this.owner.xmlReader.GetValue();
						break;
					case "ContentType":
						contentType = this.owner.xmlReader.GetValue();
						break;
					default:
						this.owner.xmlReader.CheckAttribute();
						break;
					}
				}

				public string key;

				public string contentType;

				public TypesReader owner;
			}
		}

		internal class ContentTypeEntry
		{
			internal ContentTypeEntry(string key, string contentType)
			{
				this.key = key;
				this.contentType = contentType;
			}

			internal bool Matches(string name, bool ignoreCase)
			{
				if (ignoreCase)
				{
					// Case-insensitive comparison in the invariant culture, used only for
					// extension defaults.
					return WorkbookCulture.Invariant.CompareIgnoreCase(this.key, name) == 0;
				}
				return this.key == name;
			}

			internal string GetKey()
			{
				return this.key;
			}

			internal string GetContentType()
			{
				return this.contentType;
			}

			private string key;

			private string contentType;
		}

		/// <summary>
		/// A handle holding only the package and URI; content and relationships are reached through
		/// the package's archive and lists.
		/// </summary>
		internal class PackagePart : SpreadsheetGear.IO.Packaging.IPackagePart
		{
			internal PackagePart(Package package, Uri uri)
			{
				this.package = package;
				this.uri = uri;
			}

			Uri SpreadsheetGear.IO.Packaging.IPackagePart.Uri
			{
				get
				{
					return this.uri;
				}
			}

			/// <summary>
			/// The target is stored relative to this part's folder through MakeRelativeUri.
			/// </summary>
			void SpreadsheetGear.IO.Packaging.IPackagePart.CreateRelationship(Uri target, string relationshipType, string id)
			{
				lock (this.package.stream)
				{
					Uri relativeUri = this.package.MakeRelativeUri(this.GetUri(), target);
					this.GetRelationships().CreateRelationship(relativeUri, relationshipType, id);
				}
			}

			void SpreadsheetGear.IO.Packaging.IPackagePart.CreateExternalRelationship(string target, string relationshipType, string id)
			{
				// Escaped before storage; GetExternalTarget decodes it again.
				target = Package.EscapeTarget(target);
				lock (this.package.stream)
				{
					this.GetRelationships().CreateRelationship(target, relationshipType, id).targetMode = Relationship.TargetMode.External;
				}
			}

			/// <summary>
			/// The path is made absolute, a relative relationship is added to this part, then the
			/// new part is created with ns as its content type.
			/// </summary>
			public SpreadsheetGear.IO.Packaging.IPackagePart CreateRelatedPart(string path, string relationshipType, string ns, string id)
			{
				SpreadsheetGear.IO.Packaging.IPackagePart result;
				lock (this.package.stream)
				{
					Uri partUri = this.package.ResolveUri(new Uri(path, UriKind.Relative));
					Uri relativeUri = this.package.MakeRelativeUri(this.GetUri(), partUri);
					this.GetRelationships().CreateRelationship(relativeUri, relationshipType, id);
					result = this.package.CreatePart(partUri, ns);
				}
				return result;
			}

			SpreadsheetGear.IO.Packaging.IPackageRelationship SpreadsheetGear.IO.Packaging.IPackagePart.GetRelationship(string id)
			{
				SpreadsheetGear.IO.Packaging.IPackageRelationship result;
				lock (this.package.stream)
				{
					result = this.GetRelationships().GetById(id);
				}
				return result;
			}

			/// <summary>
			/// Throws when the id is unknown or its relationship is internal.
			/// </summary>
			string SpreadsheetGear.IO.Packaging.IPackagePart.GetExternalTarget(string id)
			{
				string text;
				lock (this.package.stream)
				{
					Relationship relationship = this.GetRelationships().GetById(id);
					if (relationship == null || relationship.targetMode != Relationship.TargetMode.External)
					{
						Package.ThrowInvalidPackage();
					}
					text = Package.UnescapeTarget(relationship.target);
				}
				return text;
			}

			/// <summary>
			/// "/xl/workbook.xml" gives "/xl/_rels/workbook.xml.rels"; a name with no '/' gives
			/// "_rels/name.rels".
			/// </summary>
			internal string GetRelationshipsPartName()
			{
				string text = this.uri.OriginalString;
				int index = text.LastIndexOf('/');
				text = text.Substring(0, index + 1) + "_rels/" + text.Substring(index + 1, text.Length - (index + 1)) + ".rels";
				return text;
			}

			string SpreadsheetGear.IO.Packaging.IPackagePart.ContentType
			{
				get
				{
					return this.package.contentTypes.GetContentType(this.uri.OriginalString);
				}
			}

			SpreadsheetGear.IO.Packaging.IPackageRelationship SpreadsheetGear.IO.Packaging.IPackagePart.GetRelationshipByType(string relationshipType)
			{
				SpreadsheetGear.IO.Packaging.IPackageRelationship result;
				lock (this.package.stream)
				{
					result = this.GetRelationships().GetByType(relationshipType);
				}
				return result;
			}

			public Stream GetStreamReader()
			{
				Stream result;
				lock (this.package.stream)
				{
					ListZip.Entry entry = this.package.archive[this.uri.OriginalString];
					if (entry == null)
					{
						Package.ThrowInvalidPackage();
					}
					result = entry.OpenRead();
				}
				return result;
			}

			/// <summary>
			/// Valid only in Create mode, since it casts the archive to the writer. Entry names
			/// drop one leading '/', and the caller must close the returned stream before
			/// FinishCreatingStream.
			/// </summary>
			Stream SpreadsheetGear.IO.Packaging.IPackagePart.CreateStream()
			{
				Stream result;
				lock (this.package.stream)
				{
					string text = this.uri.OriginalString;
					if (text[0] == '/')
					{
						text = text.Substring(1);
					}
					this.pendingEntry = ((ListZipWriter)this.package.archive).AddEntry(text);
					result = this.pendingEntry.GetWriteStream();
				}
				return result;
			}

			/// <summary>
			/// Closes the entry opened by CreateStream and clears it.
			/// </summary>
			void SpreadsheetGear.IO.Packaging.IPackagePart.FinishCreatingStream()
			{
				lock (this.package.stream)
				{
					this.pendingEntry.Close();
					this.pendingEntry = null;
				}
			}

			/// <summary>
			/// Created on first use and read from the archive only in Open mode; kept only once
			/// loaded. It is also added to relationshipSets so that a later save writes it out.
			/// </summary>
			internal RelationshipCollection GetRelationships()
			{
				if (this.relationships == null)
				{
					RelationshipCollection loaded = new RelationshipCollection(this.package, this);
					if (this.package.mode == FileMode.Open)
					{
						loaded.Load();
					}
					this.package.relationshipSets.Add(loaded);
					this.relationships = loaded;
				}
				return this.relationships;
			}

			internal Uri GetUri()
			{
				return this.uri;
			}

			/// <summary>
			/// The archive entry being written between CreateStream and FinishCreatingStream.
			/// </summary>
			private ListZip.Entry pendingEntry;

			private Package package;

			private Uri uri;

			private RelationshipCollection relationships;
		}
	}
}
