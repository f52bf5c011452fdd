/*
 * Holds a workbook's custom document properties as an ordered list plus a name-keyed hash set, and
 * exposes them through IDocumentProperties. Interface members call EnsureLoaded first so the
 * workbook is open before the list is read; internal members skip that step. Load and Read fill
 * both structures and drop entries with invalid names or names already present. Add, Insert,
 * Remove and Clear keep list and set in step and report edits through MarkChanged. Name lookups
 * share one reusable probe property, and Add turns that probe, already named by its duplicate
 * check, into the new property.
 */
using System;
using SpreadsheetGear;

internal class FormatWin : IDocumentProperties
{
    private const int FirstPropertyId = 2;
    /// <summary>
    /// Set to null by Detach; EnsureLoaded and MarkChanged both go through it.
    /// </summary>
    private Workbook workbook;
    /// <summary>
    /// List order gives the interface index and the ids that Write emits.
    /// </summary>
    private GapBuffer<CustomDocumentProperty> properties;
    /// <summary>
    /// Created lazily by GetTable and set back to null by Clear.
    /// </summary>
    private HashedItem<CustomDocumentProperty>.ItemHashSet propertyTable;
    /// <summary>
    /// Lookup key reused by every name search; Add hands it over as the new property and nulls the
    /// field, so the next lookup builds a fresh one.
    /// </summary>
    private CustomDocumentProperty probe;

    internal FormatWin(Workbook owner) {
        workbook = owner;
        properties.Clear();
    }

    /// <summary>
    /// Creates the set on first use with capacity 1, so lookups after Clear still find an empty
    /// set.
    /// </summary>
    internal HashedItem<CustomDocumentProperty>.ItemHashSet GetTable() {
        if (propertyTable == null)
            propertyTable = new HashedItem<CustomDocumentProperty>.ItemHashSet(1);
        return propertyTable;
    }

    internal int LoadedCount {
        get {
            return properties.Count;
        }
    }

    internal CustomDocumentProperty this[int index] {
        get {
            return properties[index];
        }
    }

    internal Workbook Workbook {
        get {
            return workbook;
        }
    }

    int IDocumentProperties.Count {
        get {
            EnsureLoaded();
            return properties.Count;
        }
    }

    IWorkbook IDocumentProperties.Parent {
        get {
            return workbook;
        }
    }

    // Takes over the given properties and removes those whose names are invalid
    // or already taken by an earlier property.
    internal void Load(CustomDocumentProperty[] items, ref GapBuffer<int> ids) {
        // The set is rebuilt to match only the incoming items.
        propertyTable = new HashedItem<CustomDocumentProperty>.ItemHashSet(items.Length);
        properties.Assign(items);

        for (int i = 0; i < properties.Count; ++i) {
            CustomDocumentProperty p = properties[i];
            // An item stays only when AddIfNeeded hands back p itself; an invalid name yields null
            // and fails the test too. Stepping i back makes the loop examine the item that shifted
            // into slot i.
            if ((IsValidName(p.GetName()) ? propertyTable.AddIfNeeded(p) : null) != p) {
                properties.RemoveAt(i);
                --i;
            }
        }
    }

    internal void Detach() {
        workbook = null;
    }

    IDocumentProperty IDocumentProperties.this[int index]
    {
        get {
            EnsureLoaded();

            // Out-of-range indexes raise IndexOutOfRangeException here instead of reaching the
            // buffer.
            if (index < 0 || index >= properties.Count)
                throw new IndexOutOfRangeException();

            return properties[index];
        }
    }

    internal static bool NamesEqual(string first, string second)
    {
        return WorkbookCulture.Invariant.NamesEqual(first, second);
    }

    internal CustomDocumentProperty this[string name] {
        get {
            if (probe == null)
                probe = new CustomDocumentProperty(this);

            // The probe is renamed on every lookup, so it always carries the name of the latest
            // search; Add relies on this.
            probe.SetName(name);
            return GetTable()[probe];
        }
    }

    IDocumentProperty IDocumentProperties.this[string name] {
        get {
            EnsureLoaded();
            return this[name];
        }
    }

    internal void EnsureLoaded() {
        workbook.EnsureWorkbookOpen();
    }

    internal void MarkChanged() {
        workbook.NotifyEdited(WorkbookChangeKind.DocumentProperties);
    }

    internal bool Owns(CustomDocumentProperty property) {
        if (property.GetCollection() == this)
            return true;
        return false;
    }

    internal bool Contains(string name) {
        return this[name] != null;
    }

    internal void Remove(CustomDocumentProperty property) {
        properties.Remove(property);
        propertyTable.Remove(property);
        property.Detach();
    }

    internal int IndexOf(CustomDocumentProperty property) {
        return properties.IndexOf(property);
    }

    /// <summary>
    /// Contains runs the name lookup that leaves probe named name and makes sure the set exists,
    /// which Add needs right after this call.
    /// </summary>
    internal void ValidateNewName(string name) {
        ValidateName(name);
        if (Contains(name)) {
            ThrowDuplicate(name);
        }
    }

    internal static void ThrowDuplicate(string name) {
        throw new ArgumentException("Document property '" + name + "' already exists.");
    }

    internal static bool IsValidName(string name) {
        if (string.IsNullOrEmpty(name))
            return false;
        // Any character below a space (U+0000 to U+001F) makes the name invalid, so "A\tB" fails.
        for (int i = 0; i < name.Length; ++i) {
            if (name[i] < ' ')
                return false;
        }
        return true;
    }

    internal static void ValidateName(string name) {
        if (!IsValidName(name))
            throw new ArgumentException("'" + name + "' is not a valid document property name.");
    }

    IDocumentProperty IDocumentProperties.Add(string name, object value) {
        EnsureLoaded();
        ValidateNewName(name);

        // Validate takes value by ref and may replace it before it is stored.
        CustomDocumentProperty.Validate(ref value, false, true);
        CustomDocumentProperty p = probe;
        // p already has its name from the lookup in ValidateNewName, so no other name lookup may
        // run between that call and this line.
        probe = null; // the lookup object becomes the new property

        p.SetValue(value);
        properties.Add(p);
        // propertyTable is non-null here because Contains went through GetTable.
        propertyTable.Add(p);
        MarkChanged();
        return p;
    }

    void IDocumentProperties.Clear() {
        EnsureLoaded();
        int n = properties.Count;
        // Clearing an empty collection detaches nothing and reports no change.
        if (n != 0) {
            for (int i = 0; i < n; ++i)
                properties[i].Detach();
            properties.Clear();
            propertyTable = null;
            MarkChanged();
        }
    }

    internal void Insert(CustomDocumentProperty property, int index) {
        properties.Insert(index, ref property);
        GetTable().Add(property);
        property.SetCollection(this);
        MarkChanged();
    }

    internal void Read(StyleElementReader reader) {
        XmlLoadContext context = new XmlLoadContext();
        context.owner = this;
        context.reader = reader;
        // When no Properties element in the custom-properties namespace follows, nothing is read
        // and the list is unchanged.
        if (!context.reader.GetReader().ReadToFollowing("Properties", OpenXmlPackage.CustomPropertiesNamespace)) return;

        // ReadProperty runs once per child element in either namespace.
        context.reader.ReadChildren(ChildNamespaces, new SimpleCallback(context.ReadProperty));
    }

    internal void Write(XmlPartWriter writer) {
        writer.WriteStartElement("Properties", OpenXmlPackage.CustomPropertiesNamespace);
        writer.WriteAttribute("xmlns", "vt", (string)null, OpenXmlPackage.DocPropsVTypesNamespace);

        int count = properties.Count;
        for (int i = 0; i < count; ++i)
            properties[i].Write(writer, i + 2);
        writer.WriteEndElement();
    }

    internal string NextFreeName() {
        int n = 1;
        string tmp;
        string ret;

        do {
            // Tries Property1, Property2 and so on; with Property1 and Property2 taken, it returns
            // Property3.
            tmp = "Property" + (n++);
            ret = tmp;
        } while (Contains(tmp));
        return ret;
    }

    private static readonly string[] ChildNamespaces = new string[] { OpenXmlPackage.CustomPropertiesNamespace, OpenXmlPackage.DocPropsVTypesNamespace };

    /// <summary>
    /// Carries owner and reader into the callback, since SimpleCallback takes no arguments.
    /// </summary>
    private sealed class XmlLoadContext
    {
        public FormatWin owner;
        public StyleElementReader reader;

        internal void ReadProperty() {
            CustomDocumentProperty p = new CustomDocumentProperty(owner, reader);
            // Drops properties with an invalid name, a null value or a name already in the set;
            // the set is checked last, so rejected entries never reach it.
            if (IsValidName(p.GetName()) && p.GetValue() != null && owner.GetTable().AddIfNeeded(p) == p) {
                owner.properties.Add(p);
            }
        }
    }
}
