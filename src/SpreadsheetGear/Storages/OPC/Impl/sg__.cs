/*
 * Reads and writes packages laid out by the Open Packaging Conventions over an archive: a
 * package-level relationship set at _rels/.rels, one .rels file per part, and [Content_Types].xml.
 * When the mode is Create, Package writes parts through the archive. 梃 then saves every
 * relationship set and the content types before finishing the archive. In any other mode the
 * constructor reads the package-level relationships and content types, and a part's relationships
 * load on first use. Package, its parts and its collections share the package's stream as their
 * lock object, and relationship targets are kept relative to the owning part on write and merged
 * back to absolute paths on read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SpreadsheetGear.IO.Packaging;
using System.Text;
using System.Xml;

namespace SpreadsheetGear.Storages.OPC.Impl
{
	/// <summary>
	/// Open Packaging Conventions (OPC) support.
	/// </summary>
	class sg_涠 : sg_栌
	{
		internal sg_涠() : base()
		{
		}

		/// <summary>
		/// Every call returns a new Package over the given stream; unless mode is Create, that
		/// package reads the stream during construction.
		/// </summary>
		internal override sg_査 桲(Stream stream, FileMode mode, FileAccess access, sg_疇 options)
		{
			return new Package(stream, mode, access, options);
		}

		/// <summary>
		/// Returns the text after the last period anywhere in the path, or null when there is none,
		/// so "/xl/sheet1.xml" gives "xml" and "/a.b/c" gives "b/c".
		/// </summary>
		internal static string GetExtension(string path)
		{
			int dot_i = path.LastIndexOf('.');
			if (dot_i >= 0)
				return path.Substring(dot_i + 1);
			return null;
		}


		//-----------------------------------------------------------------------
		//
		//  Open Packaging Conventions (OPC) support.
		//
		//-----------------------------------------------------------------------
		internal class Package : sg_査, IDisposable
		{
			/// <summary>
			/// Must not be used after 梃 or Dispose, which set it to null.
			/// </summary>
			private sg_浭 archive;
			/// <summary>
			/// Also the lock object for the package and all its parts and collections; 梃 and
			/// Dispose clear it, so later calls have nothing to lock on.
			/// </summary>
			private Stream stream;
			/// <summary>
			/// Create selects writing; only FileMode.Open makes part relationship sets load from
			/// the archive, so other non-Create modes read package-level data but give parts empty
			/// sets.
			/// </summary>
			private FileMode mode;
			/// <summary>
			/// Index 0 is the package-level set, whose part is null; PackagePart.GetRelationships
			/// appends each part's set so that 梃 can save them all.
			/// </summary>
			private List<RelationshipCollection> relationshipSets;
			private ContentTypes contentTypes;
			private sg_疇 options;

			internal Package(Stream stream, FileMode mode, FileAccess access, sg_疇 options)
			{
				this.stream = stream;
				this.mode = mode;
				this.relationshipSets = new List<RelationshipCollection>(4);
				this.relationshipSets.Add(new RelationshipCollection(this, null));
				this.contentTypes = new ContentTypes(this);
				this.options = options;

				// Both the package-level .rels and [Content_Types].xml are required when reading,
				// so a missing entry throws IOException here.
				lock (stream)
				{
					if (mode == FileMode.Create)
						this.archive = new sg_涏(stream);
					else
					{
						this.archive = new sg_浾(stream);
						this.relationshipSets[0].Load();
						this.contentTypes.Load();
					}
				}
			}

			/// <summary>
			/// The order matters: each relationship set's Save creates a .rels part and registers
			/// its content type, so the content types must be saved after them to include those
			/// entries, and the archive is finished last.
			/// </summary>
			public void 梃()
			{
				if (this.mode == FileMode.Create)
				{
					lock (this.stream)
					{
						for (int i = 0; i < this.relationshipSets.Count; i++)
							this.relationshipSets[i].Save();
						this.contentTypes.Save();
						((sg_涏)this.archive).栌();
					}
				}
				this.archive = null;
				this.stream = null;
			}

			/// <summary>
			/// Registers the content type first; the part's bytes are written later through
			/// CreateStream and FinishCreatingStream.
			/// </summary>
			public IPackagePart 梔(Uri partUri, string contentType)
			{
				lock (this.stream)
				{
					this.contentTypes.Register(partUri, contentType);
					return new PackagePart(this, partUri);
				}
			}

			/// <summary>
			/// Adds to the package-level set; a repeated id throws from the underlying
			/// Dictionary.Add.
			/// </summary>
			public void 梥(Uri targetUri, string relationshipType, string id)
			{
				lock (this.stream) this.relationshipSets[0].CreateRelationship(targetUri, relationshipType, id);
			}

			/// <summary>
			/// Does nothing once archive is null, which includes any call after 梃.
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
			/// Returns the first match in dictionary enumeration order, or null when no
			/// relationship has that type.
			/// </summary>
			public IPackageRelationship 梶(string relationshipType)
			{
				lock (this.stream) return this.relationshipSets[0].GetByType(relationshipType);
			}

			/// <summary>
			/// Builds a target path relative to the base part's folder, for example base
			/// "/xl/worksheets/sheet1.xml" and target "/xl/media/image1.png" share "xl/", and the
			/// one slash left in "worksheets/sheet1.xml" adds one "../", giving
			/// "../media/image1.png".
			/// </summary>
			public Uri 棇(Uri baseUri, Uri targetUri)
			{
				// Strip the leading slash from the base path.
				string basePath = baseUri.OriginalString;
				if (basePath[0] == '/')
					basePath = basePath.Substring(1);

				// Strip the leading slash from the target path.
				string targetPath = targetUri.OriginalString;
				int numSlashes = (targetPath[0] == '/') ? 1 : 0;
				StringBuilder targetPart = new StringBuilder(targetPath, numSlashes, targetPath.Length - numSlashes, targetPath.Length - numSlashes);

				// Figure out how much they match to find the correct 'relative uri'. Just
				// walk through each part until they dont match.
				int matchingChars = 0;
				int charsToCompare = Math.Min(basePath.Length, targetPart.Length);
				for (int i = 0; i < charsToCompare; ++i)
				{
					if (basePath[i] != targetPart[i])
						break;
					// A match only counts up to and including a slash, so a common prefix inside a
					// name, such as "work" in "workbook.xml" and "worksheets", is not stripped.
					if (basePath[i] == '/')
						matchingChars = i + 1;
				}
				targetPart.Remove(0, matchingChars);

				// Any more parts left for the base part? If so, we need to add dots to
				// move up to the correct parent.
				for (int i = matchingChars; i < basePath.Length; i++)
				{
					// Each slash left in the base is one folder deeper than the common prefix and
					// needs one "../".
					if (basePath[i] == '/')
						targetPart.Insert(0, "../");
				}
				return new Uri(targetPart.ToString(), UriKind.RelativeOrAbsolute);
			}

			/// <summary>
			/// Makes a part URI absolute by prefixing "/", so "xl/workbook.xml" becomes
			/// "/xl/workbook.xml"; a path already starting with "/" is returned unchanged.
			/// </summary>
			public Uri 棘(Uri partUri)
			{
				string path = partUri.OriginalString;
				if (!path.StartsWith("/"))
					partUri = new Uri("/" + path, UriKind.RelativeOrAbsolute);
				return partUri;
			}

			internal string MergeUri(string baseUrl, string relativeUrl)
			{
				/*
					Merges a base url and a relative url into one single url.

					A relative url starting with '/' is returned as it is. Leading
					references to the current folder (./) are dropped and each leading
					reference to the parent folder (../) moves one level up in the base.

					It is not guaranteed that the merged url will be a valid url.
				 */
				if (relativeUrl.Length == 0 || relativeUrl[0] == '/')
					return relativeUrl;

				int parentPos;		// position in 'parent'
				int childPos;		// position in 'child'

				// Find position of last '/' in parent.
				parentPos = baseUrl.Length;
				// Leaves parentPos just after the last '/', or at 0 when the base has no slash.
				for (; parentPos > 0; --parentPos)
				{
					char ch = baseUrl[parentPos - 1];
					if (ch == '/')
						break;
				}

				childPos = 0;
				// The parentPos check stops further "../" steps once the base is used up; any
				// remaining "../" is then kept as it stands in the result.
				while (parentPos != 0 && childPos + 1 < relativeUrl.Length && relativeUrl[childPos] == '.')
				{
					if (relativeUrl[childPos + 1] == '/')
						childPos += 2;
					else if (relativeUrl[childPos + 1] == '.' && childPos + 2 < relativeUrl.Length && relativeUrl[childPos + 2] == '/')
					{
						// Up one level in the parent.
						do
						{
							--parentPos;
						}
						while (parentPos > 0 && baseUrl[parentPos - 1] != '/');

						childPos += 3;
					}
					else
						break;
				}

				// For base "/xl/worksheets/sheet1.xml" and "../media/image1.png", parentPos starts
				// at 15, the "../" step walks it back to 4, and the result is "/xl/" +
				// "media/image1.png".
				return baseUrl.Substring(0, parentPos) + relativeUrl.Substring(childPos);
			}

			internal string MergeUri(PackagePart part, string relativeUrl)
			{
				return this.MergeUri(part.GetUri().OriginalString, relativeUrl);
			}

			public Uri 棩(Uri baseUri, Uri relativeUri)
			{
				return new Uri(this.MergeUri(baseUri.OriginalString, relativeUri.OriginalString), UriKind.RelativeOrAbsolute);
			}

			/// <summary>
			/// Creates a handle only; the archive is not checked for the part until GetStreamReader
			/// runs.
			/// </summary>
			public IPackagePart 棺(Uri partUri)
			{
				return new PackagePart(this, partUri);
			}

			private static void ThrowInvalidPackage()
			{
				throw new IOException("Not a valid Open XML Package.");
			}

			/// <summary>
			/// Relationships keyed by Id; a null part means the package-level set.
			/// </summary>
			internal class RelationshipCollection : Dictionary<string, Relationship>
			{
				private Package package;
				private PackagePart part;

				internal RelationshipCollection(Package package, PackagePart part)
				{
					this.package = package;
					this.part = part;
				}

				internal Relationship CreateRelationship(Uri targetUri, string relationshipType, string id)
				{
					return this.CreateRelationship(targetUri.OriginalString, relationshipType, id);
				}

				/// <summary>
				/// A repeated id throws from Dictionary.Add.
				/// </summary>
				internal Relationship CreateRelationship(string target, string relationshipType, string id)
				{
					Relationship rel = new Relationship(this);
					rel.target = target;
					rel.type = relationshipType;
					rel.id = id;
					this.Add(id, rel);
					return rel;
				}

				/// <summary>
				/// The package-level path has no leading slash, while a part's path keeps the form
				/// of the part URI.
				/// </summary>
				internal string GetRelationshipsPath()
				{
					if (this.part != null)
						return this.part.GetRelationshipsPath();
					else
						return "_rels/.rels";
				}

				internal void Load()
				{
					string rels_path = this.GetRelationshipsPath();
					sg_浭.ci part_f = this.package.archive.栌(rels_path);
					if (part_f == null)
					{
						// Only the package-level set is required. A part without its own .rels has an empty set.
						if (this.part == null)
							Package.ThrowInvalidPackage();
						return;
					}
					// Each child must be a Relationship element; TargetMode stays Internal, the
					// enum's first value, unless the attribute says External, and any other value
					// is invalid.
					var READER = new sg_栿(part_f.桲(), sg_殑.査(), this.package.options);
					READER.樊();
					READER.査("Relationships", sg_殑.槹, delegate()
					{
						if (READER.槗() != "Relationship")
							Package.ThrowInvalidPackage();

						Relationship rel = new Relationship(this);
						READER.査(delegate()
						{
							string att_nm = READER.槆();
							switch (att_nm)
							{
								case "Id": rel.id = READER.殀(); break;
								case "Type": rel.type = READER.殀(); break;
								case "Target": rel.target = READER.殀(); break;
								case "TargetMode":
									att_nm = READER.殀();
									switch (att_nm)
									{
										case "Internal": break;
										case "External": rel.targetMode = Relationship.RelationshipTargetMode.External; break;
										default: Package.ThrowInvalidPackage(); break;
									}
									break;
								default: READER.檒(); break;
							}
						});

						// Validate requires Id, Type and Target and makes part-relative targets
						// absolute before storing; a repeated id throws from Add.
						if (!rel.Validate())
							Package.ThrowInvalidPackage();

						this.Add(rel.id, rel);
					});
				}

				internal void Save()
				{
					string rels_path = this.GetRelationshipsPath();
					// Going through 梔 also registers the content type, which for a ".rels" name
					// becomes a single Default entry for the extension.
					IPackagePart rels_part = this.package.梔(new Uri(rels_path, UriKind.RelativeOrAbsolute), "application/vnd.openxmlformats-package.relationships+xml");

					Stream stm = rels_part.CreateStream();
					XmlWriter WRITER = XmlWriter.Create(stm);
					WRITER.WriteStartDocument();
					WRITER.WriteStartElement("Relationships", sg_殑.槹);
					foreach (Relationship rel in this.Values)
						rel.Write(WRITER);
					WRITER.WriteEndElement();
					WRITER.WriteEndDocument();
					WRITER.Flush();
					sg_测.査(stm);
					rels_part.FinishCreatingStream();
				}

				internal Relationship GetById(string id)
				{
					Relationship rel;
					this.TryGetValue(id, out rel);
					return rel;
				}

				internal Relationship GetByType(string relationshipType)
				{
					foreach (Relationship rel in this.Values)
						if (rel.type == relationshipType)
							return rel;
					return null;
				}

				internal Package GetPackage()
				{
					return this.package;
				}

				internal PackagePart GetPart()
				{
					return this.part;
				}
			}

			internal class Relationship : IPackageRelationship
			{
				internal string id;
				internal string type;
				internal string target;
				internal RelationshipTargetMode targetMode;
				private RelationshipCollection owner;

				internal Relationship(RelationshipCollection owner)
				{
					this.owner = owner;
				}

				/// <summary>
				/// Internal targets lose a leading slash, so a package-level target stored as
				/// "/xl/workbook.xml" is written as "xl/workbook.xml"; part targets are already
				/// relative from 棇.
				/// </summary>
				internal void Write(XmlWriter writer)
				{
					writer.WriteStartElement("Relationship");
					writer.WriteAttributeString("Id", this.id);
					writer.WriteAttributeString("Type", this.type);
					string target = this.target;
					if (this.targetMode == RelationshipTargetMode.Internal && target[0] == '/')
						target = target.Substring(1);
					writer.WriteAttributeString("Target", target);
					if (this.targetMode != RelationshipTargetMode.Internal)
						writer.WriteAttributeString("TargetMode", "External");
					writer.WriteEndElement();
				}

				/// <summary>
				/// For a part "/xl/workbook.xml", an internal target "worksheets/sheet1.xml"
				/// becomes "/xl/worksheets/sheet1.xml"; targets in the package-level set are kept
				/// as read.
				/// </summary>
				internal bool Validate()
				{
					if (this.id == null || this.type == null || this.target == null)
						return false;

					// Is the relative uri relative to the part it belongs to?
					if (this.targetMode == RelationshipTargetMode.Internal && this.target.Length > 0 && this.target[0] != '/' && this.owner.GetPart() != null)
						this.target = this.owner.GetPackage().MergeUri(this.owner.GetPart(), this.target);

					return true;
				}

				public Uri TargetUri
				{
					get { return new Uri(this.target, UriKind.RelativeOrAbsolute); }
				}

				public string RelationshipType
				{
					get { return this.type; }
				}

				public string GetExternalTarget()
				{
					return sg_畔.栌(this.target);
				}

				internal enum RelationshipTargetMode
				{
					Internal,
					External
				}
			}

			/// <summary>
			/// The list itself holds Override entries keyed by part name; defaults holds Default
			/// entries keyed by extension.
			/// </summary>
			internal class ContentTypes : List<ContentTypeEntry>
			{
				private Package package;
				private List<ContentTypeEntry> defaults;

				/// <summary>
				/// Skips parts whose type Lookup already gives, so after the first ".rels" part
				/// adds a "rels" default, later .rels parts add nothing; other content types each
				/// become an Override for the part name.
				/// </summary>
				internal void Register(Uri partUri, string contentType)
				{
					string part_nm = partUri.OriginalString;
					if (this.Lookup(part_nm) != contentType)
					{
						string ext = sg_涠.GetExtension(part_nm);
						bool add_default = false;
						switch (contentType)
						{
							case "application/xml": if (ext == "xml") add_default = true; break;
							case "application/vnd.openxmlformats-package.relationships+xml": if (ext == "rels") add_default = true; break;
						}
						if (add_default)
							this.defaults.Add(new ContentTypeEntry(ext, contentType));
						else
							this.Add(new ContentTypeEntry(part_nm, contentType));
					}
				}

				internal ContentTypes(Package package)
				{
					this.package = package;
					this.defaults = new List<ContentTypeEntry>();
				}

				/// <summary>
				/// Only Override and Default children are accepted, and each needs both of its
				/// attributes, otherwise IOException is thrown.
				/// </summary>
				internal void Load()
				{
					sg_浭.ci ctp_f = this.package.archive.栌("[Content_Types].xml");
					if (ctp_f == null)
						Package.ThrowInvalidPackage();
					var READER = new sg_栿(ctp_f.桲(), sg_殑.査(), this.package.options);
					READER.樊();
					READER.査("Types", sg_殑.槨, delegate()
					{
						var element_nm = READER.槗();
						switch (element_nm)
						{
							case "Override":
								{
									string key = null, contentType = null;
									READER.査(delegate()
									{
										string att_nm = READER.槆();
										switch (att_nm)
										{
											case "PartName": key = READER.殀(); break;
											case "ContentType": contentType = READER.殀(); break;
											default: READER.檒(); break;
										}
									});
									READER.櫧();
									if (key == null || contentType == null)
										Package.ThrowInvalidPackage();
									this.Add(new ContentTypeEntry(key, contentType));
								}
								break;
							case "Default":
								{
									string key = null, contentType = null;
									READER.査(delegate()
									{
										string att_nm = READER.槆();
										switch (att_nm)
										{
											case "Extension": key = READER.殀(); break;
											case "ContentType": contentType = READER.殀(); break;
											default: READER.檒(); break;
										}
									});
									READER.櫧();
									if (key == null || contentType == null)
										Package.ThrowInvalidPackage();
									this.defaults.Add(new ContentTypeEntry(key, contentType));
								}
								break;
							default: Package.ThrowInvalidPackage(); break;
						}
					});
				}

				/// <summary>
				/// Creates the part directly rather than through 梔, so [Content_Types].xml gets no
				/// entry of its own.
				/// </summary>
				internal void Save()
				{
					string ctp = "[Content_Types].xml";
					IPackagePart ctp_part = new PackagePart(this.package, new Uri(ctp, UriKind.RelativeOrAbsolute));
					Stream stm = ctp_part.CreateStream();
					XmlWriter WRITER = XmlWriter.Create(stm);
					WRITER.WriteStartDocument();
					WRITER.WriteStartElement("Types", sg_殑.槨);
					string default_el = "Default";
					string default_a = "Extension";
					var L = this.defaults;
					// Two passes share one loop body: the first writes defaults as
					// Default/Extension, then the names switch and the second writes overrides as
					// Override/PartName.
					for (int i = 0; i < 2; i++)
					{
						for (int d = 0; d < L.Count; d++)
						{
							var OVERRIDE = L[d];
							WRITER.WriteStartElement(default_el);
							WRITER.WriteAttributeString(default_a, OVERRIDE.GetKey());
							WRITER.WriteAttributeString("ContentType", OVERRIDE.GetContentType());
							WRITER.WriteEndElement();
						}
						default_el = "Override";
						default_a = "PartName";
						L = this;
					}
					WRITER.WriteEndElement();
					WRITER.WriteEndDocument();
					WRITER.Flush();
					sg_测.査(stm);
					ctp_part.FinishCreatingStream();
				}

				/// <summary>
				/// For "/xl/workbook.xml" with no override, the second pass searches defaults for
				/// "xml"; a name with no period ends after the overrides and returns null.
				/// </summary>
				internal string Lookup(string partName)
				{
					// Check the overrides for the part name first, then the defaults
					// for its extension.
					//
					List<ContentTypeEntry> L = this;
					while (true)
					{
						for (int i = 0; i < L.Count; i++)
						{
							ContentTypeEntry OVERRIDE = L[i];
							if (OVERRIDE.Matches(partName))
								return OVERRIDE.GetContentType();
						}

						if (L != this)		// Defaults searched as well - we are done...
							break;

						partName = sg_涠.GetExtension(partName);
						if (partName == null)
							break;

						// Path has a period - try again with its extension in the defaults.
						//
						L = this.defaults;
					}
					return null;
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

				internal bool Matches(string key)
				{
					return this.key == key;
				}
				
				internal string GetKey()
				{
					return this.key;
				}

				internal string GetContentType()
				{
					return this.contentType;
				}
			}

			internal class PackagePart : IPackagePart
			{
				private sg_浭.ci pendingEntry;
				private Package package;
				private Uri uri;
				private RelationshipCollection relationships;

				internal PackagePart(Package package, Uri uri)
				{
					this.package = package;
					this.uri = uri;
				}

				Uri IPackagePart.Uri
				{
					get { return this.uri; }
				}

				void IPackagePart.CreateRelationship(Uri targetUri, string relationshipType, string id)
				{
					lock (this.package.stream)
					{
						Uri rel_uri = this.package.棇(this.GetUri(), targetUri);
						this.GetRelationships().CreateRelationship(rel_uri, relationshipType, id);
					}
				}

				void IPackagePart.CreateExternalRelationship(string target, string relationshipType, string id)
				{
					target = sg_畔.栮(target);
					lock (this.package.stream) this.GetRelationships().CreateRelationship(target, relationshipType, id).targetMode = Relationship.RelationshipTargetMode.External;
				}

				/// <summary>
				/// The path is made absolute, the relationship is stored relative to this part, and
				/// the new part is created with ns passed to 梔 as its content type.
				/// </summary>
				public IPackagePart CreateRelatedPart(string path, string relationshipType, string ns, string id)
				{
					lock (this.package.stream)
					{
						Uri part_uri = this.package.棘(new Uri(path, UriKind.Relative));
						Uri rel_uri = this.package.棇(this.GetUri(), part_uri);
						this.GetRelationships().CreateRelationship(rel_uri, relationshipType, id);
						return this.package.梔(part_uri, ns);
					}
				}

				IPackageRelationship IPackagePart.GetRelationship(string id)
				{
					lock (this.package.stream) return this.GetRelationships().GetById(id);
				}

				/// <summary>
				/// Throws IOException when the id is unknown or the relationship is not external.
				/// </summary>
				string IPackagePart.GetExternalTarget(string id)
				{
					lock (this.package.stream)
					{
						Relationship rel = this.GetRelationships().GetById(id);
						if (rel == null || rel.targetMode != Relationship.RelationshipTargetMode.External)
							Package.ThrowInvalidPackage();
						return sg_畔.栌(rel.target);
					}
				}

				/// <summary>
				/// "/xl/workbook.xml" gives "/xl/_rels/workbook.xml.rels"; a name with no slash
				/// gives "_rels/name.rels".
				/// </summary>
				internal string GetRelationshipsPath()
				{
					string targetFileName = this.uri.OriginalString;
					int i = targetFileName.LastIndexOf('/');
					targetFileName = targetFileName.Substring(0, i + 1) + "_rels/" + targetFileName.Substring(i + 1, targetFileName.Length - (i + 1)) + ".rels";
					return targetFileName;
				}

				string IPackagePart.ContentType
				{
					get { return this.package.contentTypes.Lookup(this.uri.OriginalString); }
				}

				IPackageRelationship IPackagePart.GetRelationshipByType(string relationshipType)
				{
					lock (this.package.stream) return this.GetRelationships().GetByType(relationshipType);
				}

				/// <summary>
				/// Throws IOException when the archive has no entry under the part URI's string.
				/// </summary>
				public Stream GetStreamReader()
				{
					lock (this.package.stream)
					{
						sg_浭.ci part_f = this.package.archive.栌(this.uri.OriginalString);
						if (part_f == null)
							Package.ThrowInvalidPackage();
						return part_f.桲();
					}
				}

				/// <summary>
				/// Needs a Create-mode package, because archive is cast for writing; the leading
				/// slash is stripped from the entry name, and FinishCreatingStream must follow
				/// before another stream is created on this part.
				/// </summary>
				Stream IPackagePart.CreateStream()
				{
					lock (this.package.stream)
					{
						string part_path = this.uri.OriginalString;
						if (part_path[0] == '/')
							part_path = part_path.Substring(1);
						this.pendingEntry = ((sg_涏)this.package.archive).査(part_path);
						return this.pendingEntry.桡();
					}
				}

				void IPackagePart.FinishCreatingStream()
				{
					lock (this.package.stream)
					{
						this.pendingEntry.桐();
						this.pendingEntry = null;
					}
				}

				/// <summary>
				/// Each set created here is added to relationshipSets, so in Create mode 梃 writes a
				/// .rels file for it even when it holds no relationships.
				/// </summary>
				internal RelationshipCollection GetRelationships()
				{
					// Sets are created on first use. In Open mode, a part with no .rels entry
					// gets an empty set.
					if (this.relationships == null)
					{
						this.relationships = new RelationshipCollection(this.package, this);
						if (this.package.mode == FileMode.Open)
							this.relationships.Load();
						this.package.relationshipSets.Add(this.relationships);
					}
					return this.relationships;
				}

				internal Uri GetUri()
				{
					return this.uri;
				}
			}
		}
	}
}
