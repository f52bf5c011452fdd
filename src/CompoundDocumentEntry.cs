/*
 * Captures a tree of named entries into memory and replays it onto another object of the same
 * kind. The snapshot constructor walks each property returned by 뼠. For 비 entries it recurses into
 * a nested StorageSnapshot, and for 빏 entries it copies the full content into a byte array.
 * WriteTo then recreates the entries in the captured order, recursing for nested ones and writing
 * the stored bytes for the others.
 */
using System;
using System.Collections.Generic;

internal class CompoundDocumentEntry
{
    private sg_콴.acj type;
    private string name;
    /// <summary>
    /// Holds a StorageSnapshot when type is 비 and a byte[] when type is 빏; WriteTo's casts rely on
    /// this pairing.
    /// </summary>
    private object data;

    internal class StorageSnapshot
    {
        private List<CompoundDocumentEntry> entries;

        internal StorageSnapshot(sg_콿 A_0)
        {
            this.entries = new List<CompoundDocumentEntry>();
            foreach (sg_콴 property in A_0.뼠())
            {
                string name = property.빻();
                sg_콴.acj type = property.빰();
                object obj2;
                switch (type)
                {
                    case sg_콴.acj.비:
                        obj2 = new StorageSnapshot(A_0.븹(name));
                        break;

                    case sg_콴.acj.빏:
                    {
                        sg_쾕 sg_ = A_0.븹(name, 0x200);
                        // The length is narrowed to int, so the buffer is sized for the whole
                        // content in one read.
                        int num2 = (int) sg_.Length;
                        byte[] buffer = new byte[num2];
                        sg_.Read(buffer, 0, num2);
                        obj2 = buffer;
                        break;
                    }

                    default:
                        // Any other type aborts construction, so no partial snapshot is returned.
                        throw new Exception("Unknown compound document storage type.");
                }
                this.entries.Add(new CompoundDocumentEntry(name, type, obj2));
            }
        }

        internal void WriteTo(sg_콿 A_0)
        {
            for (int i = 0; i < this.entries.Count; i++)
            {
                byte[] buffer;
                CompoundDocumentEntry sg_ = this.entries[i];
                switch (sg_.type)
                {
                    case sg_콴.acj.비:
                    {
                        sg_콿 sg_2 = A_0.비(sg_.name);
                        ((StorageSnapshot) sg_.data).WriteTo(sg_2);
                        // 뼕 runs only after every nested entry has been written into sg_2.
                        sg_2.뼕();
                        break;
                    }

                    case sg_콴.acj.빏:
                    {
                        sg_쾕 sg_3 = A_0.비(sg_.name, 0x200);
                        buffer = (byte[]) sg_.data;
                        sg_3.Write(buffer, 0, buffer.Length);
                        sg_3.Close();
                        break;
                    }
                }
            }
        }
    }

    internal CompoundDocumentEntry(string A_0, sg_콴.acj A_1, object A_2)
    {
        this.name = A_0;
        this.type = A_1;
        this.data = A_2;
    }
}
