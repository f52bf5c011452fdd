using System;
using System.Collections.Generic;

internal class StorageItem
{
    /// <summary>
    /// Holds an in-memory copy of one compound-file storage level, where each child entry becomes a
    /// StorageItem whose value is a nested Storage or the stream's full bytes.
    /// </summary>
    internal class Storage
    {
        private List<StorageItem> items;

        internal Storage(CompoundFile file)
        {
            items = new List<StorageItem>();
            // Sub-storages are read recursively, so the constructor copies the entire tree beneath
            // the given file.
            foreach (DirectoryEntry entry in file.GetChildren())
            {
                string name = entry.Name;
                DirectoryEntry.FontFamily type = entry.EntryType;
                object value;
                switch (type)
                {
                case DirectoryEntry.FontFamily.Storage:
                {
                    CompoundFile storage = file.OpenStorage(name);
                    value = new Storage(storage);
                    // The nested storage is released only after its Storage copy is fully built
                    // from it.
                    storage.Release();
                    break;
                }
                case DirectoryEntry.FontFamily.Stream:
                {
                    CompoundFileStream stream = file.OpenStream(name, 512);
                    int length = (int)stream.Length;
                    // The whole stream is read into a single buffer sized to its full length.
                    byte[] data = new byte[length];
                    stream.Read(data, 0, length);
                    stream.Close();
                    value = data;
                    break;
                }
                default:
                    // Any entry type other than Storage or Stream aborts loading of the whole
                    // tree.
                    throw new Exception("Unknown compound document storage type.");
                }
                items.Add(new StorageItem(name, type, value));
            }
        }

        /// <summary>
        /// Recreates every item under its original name, in list order, recursing into nested
        /// Storage values to mirror the constructor.
        /// </summary>
        internal void Save(CompoundFile file)
        {
            for (int i = 0; i < items.Count; i++)
            {
                StorageItem item = items[i];
                switch (item.type)
                {
                case DirectoryEntry.FontFamily.Stream:
                {
                    CompoundFileStream stream = file.CreateStream(item.name, 512);
                    // The casts rely on the constructor pairing Stream with byte[] and Storage
                    // with Storage.
                    byte[] data = (byte[])item.value;
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                    break;
                }
                case DirectoryEntry.FontFamily.Storage:
                {
                    CompoundFile storage = file.CreateStorage(item.name);
                    ((Storage)item.value).Save(storage);
                    storage.Release();
                    break;
                }
                }
            }
        }
    }

    private string name;

    private DirectoryEntry.FontFamily type;

    private object value;

    internal StorageItem(string name, DirectoryEntry.FontFamily type, object value)
    {
        this.name = name;
        this.type = type;
        this.value = value;
    }
}
