/*
 * Reads and writes an Open Packaging Conventions zip package. OpcPackage wraps the caller's stream
 * in a zip reader or writer chosen by the file mode, and hands out Part handles addressed by URI.
 * When a package is opened, its relationship sets and content-type table are parsed from the
 * archive. When a package is created, they are built in memory and written back by Close as .rels
 * files and [Content_Types].xml. Most operations that touch the archive or these shared lists lock
 * the caller's stream. In Create mode, parts and relationships are added first and Close comes
 * last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Singleton factory: the private constructor leaves Instance as the only object.
/// </summary>
internal class OpcPackageFactory
{
    private OpcPackageFactory()
    {
    }

    /// <summary>
    /// Every mode goes through OpcPackage, which decides between reading and writing from mode
    /// alone.
    /// </summary>
    internal IOpcPackage Open(Stream stream, FileMode mode, FileAccess access, WorkbookContext context)
    {
        return new OpcPackage(stream, mode, access, context);
    }

    /// <summary>
    /// Returns the text after the last dot anywhere in the name, so "xl/workbook.xml" gives "xml"
    /// and "/_rels/.rels" gives "rels". A name ending in a dot gives an empty string, and a name
    /// with no dot gives null.
    /// </summary>
    internal static string GetExtension(string name)
    {
        int index = name.LastIndexOf('.');
        if (index >= 0)
        {
            return name.Substring(index + 1);
        }
        return null;
    }

    internal static OpcPackageFactory Instance = new OpcPackageFactory();

    internal class OpcPackage : IOpcPackage, IDisposable
    {
        /// <summary>
        /// Holds a ZipArchiveReader unless the mode is Create, in which case it holds a
        /// ZipArchiveWriter. The writer-only casts in Close and OpenWrite depend on this.
        /// </summary>
        private ZipArchiveBase archive;
        private Stream stream;
        private FileMode mode;
        /// <summary>
        /// Index 0 is the package-level set, added in the constructor. Part.GetRelationships
        /// appends part-level sets here so that Close can save each of them.
        /// </summary>
        private List<PartRelationships> relationshipSets;
        private ContentTypes contentTypes;
        private WorkbookContext context;

        internal OpcPackage(Stream stream, FileMode mode, FileAccess access, WorkbookContext context)
        {
            this.stream = stream;
            this.mode = mode;
            // The package-level set has no source part, which makes its path "_rels/.rels".
            relationshipSets = new List<PartRelationships>(4);
            relationshipSets.Add(new PartRelationships(this, null));
            contentTypes = new ContentTypes(this);
            this.context = context;
            lock (stream)
            {
                // Create returns before loading anything, so a new package starts with no
                // relationships and no content types. Every other mode reads the existing archive.
                if (mode == FileMode.Create)
                {
                    archive = new ZipArchiveWriter(stream);
                    return;
                }
                archive = new ZipArchiveReader(stream);
                // Load throws IOException when _rels/.rels is missing, so a zip without it is
                // rejected before the content types are read.
                relationshipSets[0].Load();
                contentTypes.ReadContentTypes();
            }
        }

        /// <summary>
        /// Relationship sets are saved before the content types because each PartRelationships.Save
        /// goes through CreatePart, which registers the .rels content type. Saving content types
        /// first would leave those entries out. Finish runs last, after every entry has been
        /// written.
        /// </summary>
        public void Close()
        {
            if (mode == FileMode.Create)
            {
                lock (stream)
                {
                    for (int i = 0; i < relationshipSets.Count; i++)
                    {
                        relationshipSets[i].Save();
                    }
                    contentTypes.Save();
                    ((ZipArchiveWriter)archive).Finish();
                }
            }
            // Close does not dispose the archive. Because archive is null afterwards, a later
            // Dispose does nothing.
            archive = null;
            stream = null;
        }

        /// <summary>
        /// Only the content type is recorded here. The returned Part creates no zip entry until
        /// OpenWrite is called on it.
        /// </summary>
        public IOpcPart CreatePart(Uri partUri, string contentType)
        {
            lock (stream)
            {
                contentTypes.Register(partUri, contentType);
                return new Part(this, partUri);
            }
        }

        /// <summary>
        /// Adds to the package-level set with the target's OriginalString unchanged. A duplicate id
        /// throws from Dictionary.Add.
        /// </summary>
        public void CreateRelationship(Uri target, string relationshipType, string id)
        {
            lock (stream)
            {
                relationshipSets[0].AddRelationship(target, relationshipType, id);
            }
        }

        /// <summary>
        /// A second call, or a call after Close, finds archive null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (archive != null)
            {
                lock (stream)
                {
                    archive.Dispose();
                    archive = null;
                    stream = null;
                }
            }
        }

        public IOpcRelationship GetRelationshipByType(string relationshipType)
        {
            lock (stream)
            {
                return relationshipSets[0].GetByType(relationshipType);
            }
        }

        /// <summary>
        /// Builds target relative to source's folder. Both URIs must be non-empty, since index 0 is
        /// read. Example: source "/xl/worksheets/sheet1.xml" and target "/xl/media/image1.png"
        /// share "xl/", so common is 3. That leaves "media/image1.png", and the one slash in
        /// "worksheets/sheet1.xml" adds one "../", giving "../media/image1.png".
        /// </summary>
        public Uri GetRelativeUri(Uri source, Uri target)
        {
            string sourcePath = source.OriginalString;
            if (sourcePath[0] == '/')
            {
                sourcePath = sourcePath.Substring(1);
            }
            string targetPath = target.OriginalString;
            int start = targetPath[0] == '/' ? 1 : 0;
            // Copies target without its leading slash so that it lines up character by character
            // with sourcePath.
            StringBuilder result = new StringBuilder(targetPath, start, targetPath.Length - start, targetPath.Length - start);
            int common = 0;
            for (int length = Math.Min(sourcePath.Length, result.Length), i = 0; i < length; i++)
            {
                char c = sourcePath[i];
                if (c != result[i])
                {
                    break;
                }
                // common advances only past a slash, so a partly shared segment name such as
                // "work" in "workbook" and "worksheets" is not removed.
                if (c == '/')
                {
                    common = i + 1;
                }
            }
            result.Remove(0, common);
            // Each slash left in the source path is one folder to climb out of, and each one
            // becomes a "../".
            for (int i = common; i < sourcePath.Length; i++)
            {
                if (sourcePath[i] == '/')
                {
                    result.Insert(0, "../");
                }
            }
            return new Uri(result.ToString(), UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Adds a leading slash when there is none, so "xl/a.xml" becomes "/xl/a.xml". A URI that
        /// already starts with "/" is returned as the same object.
        /// </summary>
        public Uri ToAbsoluteUri(Uri uri)
        {
            string path = uri.OriginalString;
            if (!path.StartsWith("/"))
            {
                uri = new Uri("/" + path, UriKind.RelativeOrAbsolute);
            }
            return uri;
        }

        /// <summary>
        /// Resolves a relative target against the folder of basePath. Empty or rooted targets are
        /// returned unchanged. Example: base "/xl/worksheets/sheet1.xml" with target
        /// "../media/image1.png" first sets end to 15, just past "/xl/worksheets/". The ".." then
        /// moves end back to 4, and "/xl/" + "media/image1.png" gives "/xl/media/image1.png".
        /// </summary>
        internal string ResolvePath(string basePath, string target)
        {
            if (target.Length == 0 || target[0] == '/')
            {
                return target;
            }
            // After this loop, end is just past the last slash of basePath, or 0 when basePath has
            // no slash.
            int end = basePath.Length;
            for (; end > 0; end--)
            {
                if (basePath[end - 1] == '/')
                {
                    break;
                }
            }
            int index = 0;
            bool done = false;
            // Stops once end reaches 0, so extra leading ".." segments beyond the root stay in the
            // result as literal text. A lone "." or ".." with nothing after it is also left as is.
            while (!done && end != 0 && index + 1 < target.Length)
            {
                if (target[index] != '.')
                {
                    break;
                }
                switch (target[index + 1])
                {
                    case '.':
                        // A ".." not followed by a slash, as in "..x", is treated as an ordinary
                        // name and ends the prefix scan.
                        if (index + 2 >= target.Length || target[index + 2] != '/')
                        {
                            done = true;
                            break;
                        }
                        // The do-while always drops at least the slash at end-1, then the folder
                        // name before it. It stops just past the previous slash, or at 0.
                        do
                        {
                            end--;
                        } while (end > 0 && basePath[end - 1] != '/');
                        index += 3;
                        break;
                    // "./" refers to the current folder, so it is skipped without changing end.
                    case '/':
                        index += 2;
                        break;
                    default:
                        done = true;
                        break;
                }
            }
            return basePath.Substring(0, end) + target.Substring(index);
        }

        internal string ResolvePath(Part part, string target)
        {
            return ResolvePath(part.PartUri.OriginalString, target);
        }

        public Uri ResolveUri(Uri baseUri, Uri target)
        {
            return new Uri(ResolvePath(baseUri.OriginalString, target.OriginalString), UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Does not check that an entry exists. GetStream throws IOException later if it does not.
        /// </summary>
        public IOpcPart GetPart(Uri partUri)
        {
            return new Part(this, partUri);
        }

        private static void ThrowInvalidPackage()
        {
            throw new IOException("Not a valid Open XML Package.");
        }

        /// <summary>
        /// Relationships of one source part, keyed by Id. A duplicate Id, whether added or loaded,
        /// throws ArgumentException from Dictionary.Add.
        /// </summary>
        internal class PartRelationships : Dictionary<string, Relationship>
        {
            private OpcPackage package;
            private Part sourcePart;

            internal PartRelationships(OpcPackage package, Part sourcePart)
            {
                this.package = package;
                this.sourcePart = sourcePart;
            }

            internal Relationship AddRelationship(Uri target, string relationshipType, string id)
            {
                return AddRelationship(target.OriginalString, relationshipType, id);
            }

            internal Relationship AddRelationship(string target, string relationshipType, string id)
            {
                Relationship relationship = new Relationship(this);
                relationship.target = target;
                relationship.relationshipType = relationshipType;
                relationship.id = id;
                Add(id, relationship);
                return relationship;
            }

            /// <summary>
            /// The package-level path has no leading slash. A part's path is derived from its URI
            /// by Part.GetRelationshipsPath.
            /// </summary>
            internal string GetRelationshipsPath()
            {
                if (sourcePart == null)
                {
                    return "_rels/.rels";
                }
                return sourcePart.GetRelationshipsPath();
            }

            /// <summary>
            /// Parses every child of Relationships. Any child other than Relationship, an unknown
            /// TargetMode, or a Relationship missing Id, Type or Target throws IOException. A
            /// missing file also throws.
            /// </summary>
            internal void Load()
            {
                string path = GetRelationshipsPath();
                ZipArchiveBase.Entry entry = package.archive.GetEntry(path);
                if (entry == null)
                {
                    ThrowInvalidPackage();
                }
                PackageXmlReader reader = new PackageXmlReader(entry.OpenRead(), OpenXmlPackage.GetNameTable(), package.context);
                reader.ReopenStream();
                reader.ReadElements("Relationships", OpenXmlPackage.RelationshipsNamespace, new XmlReadCallback(() =>
                {
                    if (reader.LocalName() == "Relationship")
                    {
                        Relationship relationship = new Relationship(this);
                        reader.ReadAttributes(new XmlReadCallback(() =>
                        {
                            switch (reader.CurrentLocalName())
                            {
                                case "Id":
                                    relationship.id = reader.AttributeValue();
                                    return;
                                case "Type":
                                    relationship.relationshipType = reader.AttributeValue();
                                    return;
                                case "Target":
                                    relationship.target = reader.AttributeValue();
                                    return;
                                case "TargetMode":
                                    string targetMode = reader.AttributeValue();
                                    // "Internal" leaves the default Internal mode untouched. Only
                                    // "External" changes it, and any other value throws.
                                    if (targetMode == "Internal")
                                    {
                                        break;
                                    }
                                    if (targetMode == "External")
                                    {
                                        relationship.targetMode = Relationship.TargetMode.External;
                                        return;
                                    }
                                    ThrowInvalidPackage();
                                    return;
                                default:
                                    // Attributes other than the four known ones are skipped, not
                                    // rejected.
                                    reader.SkipAttribute();
                                    break;
                            }
                        }));
                        // Complete also resolves relative internal targets against the source
                        // part, so stored targets of part-level sets become package paths.
                        if (relationship.Complete())
                        {
                            Add(relationship.id, relationship);
                            return;
                        }
                        ThrowInvalidPackage();
                        return;
                    }
                    ThrowInvalidPackage();
                }));
            }

            /// <summary>
            /// Goes through CreatePart so the relationships content type is registered. The first
            /// registration adds a Default for the "rels" extension, and later ones find it and add
            /// nothing.
            /// </summary>
            internal void Save()
            {
                string path = GetRelationshipsPath();
                IOpcPart part = package.CreatePart(new Uri(path, UriKind.RelativeOrAbsolute), "application/vnd.openxmlformats-package.relationships+xml");
                Stream stream = part.OpenWrite();
                XmlWriter writer = XmlWriter.Create(stream);
                XmlWriterHelper.WriteStartDocument(writer);
                writer.WriteStartElement("Relationships", OpenXmlPackage.RelationshipsNamespace);
                foreach (Relationship relationship in Values)
                {
                    relationship.Write(writer);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                stream.Close();
                part.CloseWrite();
            }

            internal Relationship GetById(string id)
            {
                Relationship relationship;
                TryGetValue(id, out relationship);
                return relationship;
            }

            /// <summary>
            /// Returns the first match the dictionary enumeration yields, or null when no
            /// relationship has this type.
            /// </summary>
            internal Relationship GetByType(string relationshipType)
            {
                foreach (Relationship relationship in Values)
                {
                    if (relationship.relationshipType == relationshipType)
                    {
                        return relationship;
                    }
                }
                return null;
            }

            internal OpcPackage Package
            {
                get { return package; }
            }

            internal Part SourcePart
            {
                get { return sourcePart; }
            }
        }

        internal class Relationship : IOpcRelationship
        {
            internal string id;
            internal string relationshipType;
            internal string target;
            /// <summary>
            /// Defaults to Internal (0). It is set to External only by Load or by
            /// CreateExternalRelationship.
            /// </summary>
            internal TargetMode targetMode;
            private PartRelationships owner;

            internal Relationship(PartRelationships owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// An internal target must be non-empty, since index 0 is read. A leading slash is
            /// dropped, so "/xl/a.xml" is written as "xl/a.xml". The TargetMode attribute is
            /// written only for external relationships.
            /// </summary>
            internal void Write(XmlWriter writer)
            {
                writer.WriteStartElement("Relationship");
                writer.WriteAttributeString("Id", id);
                writer.WriteAttributeString("Type", relationshipType);
                string value = target;
                if (targetMode == TargetMode.Internal && value[0] == '/')
                {
                    value = value.Substring(1);
                }
                writer.WriteAttributeString("Target", value);
                if (targetMode != TargetMode.Internal)
                {
                    writer.WriteAttributeString("TargetMode", "External");
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Requires Id, Type and Target. A relative internal target of a part-level set is made
            /// absolute: with source "/xl/workbook.xml", "worksheets/sheet1.xml" becomes
            /// "/xl/worksheets/sheet1.xml". Package-level targets stay as read.
            /// </summary>
            internal bool Complete()
            {
                if (id != null && relationshipType != null && target != null)
                {
                    if (targetMode == TargetMode.Internal && target.Length != 0 && target[0] != '/' && owner.SourcePart != null)
                    {
                        target = owner.Package.ResolvePath(owner.SourcePart, target);
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns the stored, still escaped target. GetTarget returns the unescaped form.
            /// </summary>
            public Uri TargetUri
            {
                get { return new Uri(target, UriKind.RelativeOrAbsolute); }
            }

            public string RelationshipType
            {
                get { return relationshipType; }
            }

            public string GetTarget()
            {
                return UriHelper.Unescape(target);
            }

            internal enum TargetMode
            {
                Internal = 0,
                External = 1,
            }
        }

        /// <summary>
        /// The list itself holds Override entries keyed by part name. defaults holds Default
        /// entries keyed by extension.
        /// </summary>
        internal class ContentTypes : List<ContentTypeEntry>
        {
            private OpcPackage package;
            private List<ContentTypeEntry> defaults;

            /// <summary>
            /// Adds nothing when the lookup already yields this content type, including a match
            /// through a default. Only application/xml with extension "xml" and the relationships
            /// type with extension "rels" become defaults. Everything else is an Override keyed by
            /// the part name as given.
            /// </summary>
            internal void Register(Uri partUri, string contentType)
            {
                string partName = partUri.OriginalString;
                if (GetContentType(partName) != contentType)
                {
                    string extension = OpcPackageFactory.GetExtension(partName);
                    bool isDefault = false;
                    switch (contentType)
                    {
                        case "application/xml":
                            // Any other extension falls through to the Override branch below.
                            if (!(extension == "xml"))
                            {
                                break;
                            }
                            isDefault = true;
                            break;
                        case "application/vnd.openxmlformats-package.relationships+xml":
                            if (extension == "rels")
                            {
                                isDefault = true;
                            }
                            break;
                    }
                    if (isDefault)
                    {
                        defaults.Add(new ContentTypeEntry(extension, contentType));
                        return;
                    }
                    Add(new ContentTypeEntry(partName, contentType));
                }
            }

            internal ContentTypes(OpcPackage package)
            {
                this.package = package;
                defaults = new List<ContentTypeEntry>();
            }

            /// <summary>
            /// Throws IOException if the file is missing, a child is neither Override nor Default,
            /// or a child lacks its key or ContentType. Defaults and overrides go to separate
            /// lists.
            /// </summary>
            internal void ReadContentTypes()
            {
                ZipArchiveBase.Entry entry = package.archive.GetEntry("[Content_Types].xml");
                if (entry == null)
                {
                    ThrowInvalidPackage();
                }
                PackageXmlReader reader = new PackageXmlReader(entry.OpenRead(), OpenXmlPackage.GetNameTable(), package.context);
                reader.ReopenStream();
                reader.ReadElements("Types", OpenXmlPackage.ContentTypesNamespace, new XmlReadCallback(() =>
                {
                    string key = null;
                    string contentType = null;
                    bool isDefault = false;
                    switch (reader.LocalName())
                    {
                        case "Override":
                            reader.ReadAttributes(new XmlReadCallback(() =>
                            {
                                switch (reader.CurrentLocalName())
                                {
                                    case "PartName":
                                        key = reader.AttributeValue();
                                        return;
                                    case "ContentType":
                                        contentType = reader.AttributeValue();
                                        return;
                                    default:
                                        reader.SkipAttribute();
                                        return;
                                }
                            }));
                            break;
                        case "Default":
                            isDefault = true;
                            reader.ReadAttributes(new XmlReadCallback(() =>
                            {
                                switch (reader.CurrentLocalName())
                                {
                                    case "Extension":
                                        key = reader.AttributeValue();
                                        return;
                                    case "ContentType":
                                        contentType = reader.AttributeValue();
                                        return;
                                    default:
                                        reader.SkipAttribute();
                                        return;
                                }
                            }));
                            break;
                        default:
                            ThrowInvalidPackage();
                            break;
                    }
                    reader.SkipElement();
                    if (key == null || contentType == null)
                    {
                        ThrowInvalidPackage();
                    }
                    (isDefault ? defaults : this).Add(new ContentTypeEntry(key, contentType));
                }));
            }

            /// <summary>
            /// The part is created directly, not through CreatePart, so [Content_Types].xml does
            /// not list itself. This must run after the relationship sets are saved, or their types
            /// are missing.
            /// </summary>
            internal void Save()
            {
                string name = "[Content_Types].xml";
                IOpcPart part = new Part(package, new Uri(name, UriKind.RelativeOrAbsolute));
                Stream stream = part.OpenWrite();
                XmlWriter writer = XmlWriter.Create(stream);
                XmlWriterHelper.WriteStartDocument(writer);
                writer.WriteStartElement("Types", OpenXmlPackage.ContentTypesNamespace);
                string elementName = "Default";
                string keyName = "Extension";
                List<ContentTypeEntry> entries = defaults;
                // The first pass writes defaults as Default/Extension. The second pass switches
                // the names and writes the overrides as Override/PartName.
                for (int pass = 0; pass < 2; pass++)
                {
                    for (int i = 0; i < entries.Count; i++)
                    {
                        ContentTypeEntry entry = entries[i];
                        writer.WriteStartElement(elementName);
                        writer.WriteAttributeString(keyName, entry.Key);
                        writer.WriteAttributeString("ContentType", entry.ContentType);
                        writer.WriteEndElement();
                    }
                    elementName = "Override";
                    keyName = "PartName";
                    entries = this;
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                stream.Close();
                part.CloseWrite();
            }

            /// <summary>
            /// Looks up overrides by exact part name first, then defaults by the name's extension.
            /// Only if both fail does it try the defaults once more through NameComparer. Overrides
            /// are never tried that way. A name with no extension is matched only by an exact
            /// override. Example: "/xl/media/a.PNG" with a "png" default misses both exact passes
            /// and is found on the third pass.
            /// </summary>
            internal string GetContentType(string partName)
            {
                List<ContentTypeEntry> entries = this;
                bool ignoreCase = false;
                while (true)
                {
                    for (int i = 0; i < entries.Count; i++)
                    {
                        ContentTypeEntry entry = entries[i];
                        if (entry.Matches(partName, ignoreCase))
                        {
                            return entry.ContentType;
                        }
                    }
                    // A reference comparison tells whether the overrides or the defaults were just
                    // searched.
                    if ((object)entries == (object)this)
                    {
                        // partName is replaced by its extension here, so later passes compare
                        // extensions, not names.
                        partName = OpcPackageFactory.GetExtension(partName);
                        if (partName != null)
                        {
                            entries = defaults;
                            continue;
                        }
                    }
                    if (partName == null || ignoreCase)
                    {
                        break;
                    }
                    ignoreCase = true;
                }
                return null;
            }

            internal OpcPackage Package
            {
                get { return package; }
            }
        }

        internal class ContentTypeEntry
        {
            private string key;
            private string contentType;

            internal ContentTypeEntry(string key, string contentType)
            {
                this.key = key;
                this.contentType = contentType;
            }

            internal bool IsValid()
            {
                return true;
            }

            /// <summary>
            /// With ignoreCase set, the key and name are compared through
            /// WorkbookContext.NameComparer. Otherwise ordinal string equality is used.
            /// </summary>
            internal bool Matches(string name, bool ignoreCase)
            {
                if (ignoreCase)
                {
                    return WorkbookContext.NameComparer.Compare(key, name) == 0;
                }
                return key == name;
            }

            internal string Key
            {
                get { return key; }
            }

            internal string ContentType
            {
                get { return contentType; }
            }
        }

        /// <summary>
        /// A handle to one part. Constructing it touches neither the archive nor the content-type
        /// table.
        /// </summary>
        internal class Part : IOpcPart
        {
            /// <summary>
            /// Set by OpenWrite and cleared by CloseWrite, so each OpenWrite on a part must be
            /// followed by CloseWrite before the next one.
            /// </summary>
            private ZipArchiveBase.Entry writeEntry;
            private OpcPackage package;
            private Uri uri;
            /// <summary>
            /// Created on first use by GetRelationships.
            /// </summary>
            private PartRelationships relationships;

            internal Part(OpcPackage package, Uri uri)
            {
                this.package = package;
                this.uri = uri;
            }

            internal OpcPackage Package
            {
                get { return package; }
            }

            Uri IOpcPart.Uri
            {
                get { return uri; }
            }

            /// <summary>
            /// Stores the target relative to this part: from "/xl/workbook.xml", "/xl/styles.xml"
            /// is stored as "styles.xml".
            /// </summary>
            void IOpcPart.CreateRelationship(Uri target, string relationshipType, string id)
            {
                lock (package.stream)
                {
                    Uri relativeUri = package.GetRelativeUri(PartUri, target);
                    GetRelationships().AddRelationship(relativeUri, relationshipType, id);
                }
            }

            /// <summary>
            /// The target is escaped before storing, and GetExternalTarget unescapes it on the way
            /// out.
            /// </summary>
            void IOpcPart.CreateExternalRelationship(string target, string relationshipType, string id)
            {
                target = UriHelper.Escape(target);
                lock (package.stream)
                {
                    GetRelationships().AddRelationship(target, relationshipType, id).targetMode = Relationship.TargetMode.External;
                }
            }

            /// <summary>
            /// partName is package-relative, not relative to this part: "xl/styles.xml" becomes
            /// "/xl/styles.xml" wherever this part sits. The relationship then records that path
            /// relative to this part, and the content type is registered for it.
            /// </summary>
            public IOpcPart CreateRelatedPart(string partName, string relationshipType, string contentType, string id)
            {
                lock (package.stream)
                {
                    Uri partUri = package.ToAbsoluteUri(new Uri(partName, UriKind.Relative));
                    Uri relativeUri = package.GetRelativeUri(PartUri, partUri);
                    GetRelationships().AddRelationship(relativeUri, relationshipType, id);
                    return package.CreatePart(partUri, contentType);
                }
            }

            IOpcRelationship IOpcPart.GetRelationship(string id)
            {
                lock (package.stream)
                {
                    return GetRelationships().GetById(id);
                }
            }

            /// <summary>
            /// Throws IOException when the id is unknown or names an internal relationship.
            /// </summary>
            string IOpcPart.GetExternalTarget(string id)
            {
                lock (package.stream)
                {
                    Relationship relationship = GetRelationships().GetById(id);
                    if (relationship == null || relationship.targetMode != Relationship.TargetMode.External)
                    {
                        ThrowInvalidPackage();
                    }
                    return UriHelper.Unescape(relationship.target);
                }
            }

            /// <summary>
            /// Inserts "_rels/" before the file name and appends ".rels": "/xl/workbook.xml" gives
            /// "/xl/_rels/workbook.xml.rels". A name with no slash gives "_rels/" + name + ".rels".
            /// </summary>
            internal string GetRelationshipsPath()
            {
                string path = uri.OriginalString;
                int index = path.LastIndexOf('/');
                path = path.Substring(0, index + 1) + "_rels/" + path.Substring(index + 1, path.Length - (index + 1)) + ".rels";
                return path;
            }

            /// <summary>
            /// Reads the content-type table without taking the stream lock.
            /// </summary>
            string IOpcPart.ContentType
            {
                get { return package.contentTypes.GetContentType(uri.OriginalString); }
            }

            IOpcRelationship IOpcPart.GetRelationshipByType(string relationshipType)
            {
                lock (package.stream)
                {
                    return GetRelationships().GetByType(relationshipType);
                }
            }

            /// <summary>
            /// Looks up the entry under the URI's OriginalString as given, and throws IOException
            /// when no entry has that name.
            /// </summary>
            public Stream GetStream()
            {
                lock (package.stream)
                {
                    ZipArchiveBase.Entry entry = package.archive.GetEntry(uri.OriginalString);
                    if (entry == null)
                    {
                        ThrowInvalidPackage();
                    }
                    return entry.OpenRead();
                }
            }

            /// <summary>
            /// Works only in Create mode, since the cast needs a ZipArchiveWriter. The leading
            /// slash is removed because the entry name is built without one.
            /// </summary>
            Stream IOpcPart.OpenWrite()
            {
                lock (package.stream)
                {
                    string name = uri.OriginalString;
                    if (name[0] == '/')
                    {
                        name = name.Substring(1);
                    }
                    writeEntry = ((ZipArchiveWriter)package.archive).CreateEntry(name);
                    return writeEntry.OpenWrite();
                }
            }

            /// <summary>
            /// Commits the entry opened by OpenWrite. Without a prior OpenWrite, writeEntry is null
            /// and this throws.
            /// </summary>
            void IOpcPart.CloseWrite()
            {
                lock (package.stream)
                {
                    writeEntry.Commit();
                    writeEntry = null;
                }
            }

            /// <summary>
            /// In Open mode the .rels file must exist or Load throws, and the set is kept only once
            /// loaded. The set is registered with the package so that Close saves it in Create mode.
            /// </summary>
            internal PartRelationships GetRelationships()
            {
                if (relationships == null)
                {
                    PartRelationships loaded = new PartRelationships(package, this);
                    // In any mode other than Open, including Create, the set starts empty.
                    if (package.mode == FileMode.Open)
                    {
                        loaded.Load();
                    }
                    package.relationshipSets.Add(loaded);
                    relationships = loaded;
                }
                return relationships;
            }

            internal Uri PartUri
            {
                get { return uri; }
            }

            /// <summary>
            /// Its Close override has an empty body, so calling Close on this stream does not run
            /// StreamWrapper's Close.
            /// </summary>
            private class PartStream : StreamWrapper
            {
                private Part part;

                internal PartStream(Part part)
                {
                    this.part = part;
                }

                public override void Close()
                {
                }
            }
        }
    }
}
