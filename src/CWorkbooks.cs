/*
 * Keeps the workbooks of one workbook set: it creates blank workbooks and opens them from a file
 * path, a byte array or a stream, with or without a password. Each interface member first runs the
 * set's access check and then calls an internal method. The password overloads put the normalized
 * password on the set for the length of the open and clear it in a finally block. Every open path
 * ends in OpenInternal, which reads the first eight bytes to pick a reader and then registers and
 * initializes the workbook it returns.
 */
using System;
using System.Collections;
using System.IO;
using SpreadsheetGear;

internal partial class CWorkbooks : IWorkbooks, IEnumerable {
    /// <summary>
    /// Owning set, given by the constructor and set to null by Detach. Contains allows a null set,
    /// but the other members use it directly.
    /// </summary>
    private CWorkbookSet workbookSet;
    internal CWorkbookSet WorkbookSetImpl {
        get {
            return workbookSet;
        }
    }
    IWorkbookSet IWorkbooks.WorkbookSet {
        get {
            return WorkbookSetImpl;
        }
    }
    int IWorkbooks.Count {
        get {
            CheckAccess();
            return WorkbookSetImpl.GetWorkbookCount();
        }
    }
    internal CWorkbook AddWorkbook() {
        // The workbook is added to the set before Initialize runs, so it is already registered
        // during initialization. The open paths follow the same order.
        CWorkbook cWorkbook = new CWorkbook(WorkbookSetImpl, GetNewWorkbookName(), false);
        WorkbookSetImpl.AddWorkbook(cWorkbook);
        cWorkbook.Initialize();
        return cWorkbook;
    }
    IWorkbook IWorkbooks.Add() {
        CheckAccess();
        return AddWorkbook();
    }
    internal bool Contains(CWorkbook workbook) {
        // Membership is decided by comparing the workbook's set with this set, not by searching a
        // list. An IWorkbook of another type becomes null through the as cast and gives false.
        return workbook != null && WorkbookSetImpl != null && (object)((IWorkbook)workbook).WorkbookSet == (object)WorkbookSetImpl;
    }
    bool IWorkbooks.Contains(IWorkbook workbook) {
        CheckAccess();
        return Contains(workbook as CWorkbook);
    }
    void IWorkbooks.Close() {
        CheckAccess();
        CloseAll();
    }
    internal CWorkbook Open(string filename, string password) {
        try {
            // Normalize takes the password by ref and may replace it. The set holds the result
            // while the open runs, and the finally clears it even if the open throws, so it cannot
            // carry over to later opens.
            WorkbookSetImpl.Password = CPasswordHelper.Normalize(ref password);
            return this.Open(filename);
        } finally {
            WorkbookSetImpl.Password = null;
        }
    }
    IWorkbook IWorkbooks.Open(string filename, string password) {
        CheckAccess();
        return this.Open(filename, password);
    }
    internal CWorkbook Open(string filename) {
        using (Stream stream = CFileUtils.OpenRead(filename)) {
            // Upper-cases a lowercase drive letter with the set's TextInfo. For example,
            // "c:\data\a.xls" becomes "C:\data\a.xls". Names of length 2 or less, or without ':'
            // as the second character, are left as they are.
            if (filename.Length > 2 && char.IsLower(filename[0]) && filename[1] == ':') {
                WorkbookSetImpl.PathBuilder.Append(WorkbookSetImpl.GetTextInfo().ToUpper(filename[0]));
                WorkbookSetImpl.PathBuilder.Append(filename, 1, filename.Length - 1);
                filename = WorkbookSetImpl.PathBuilder.ToString();
            }
            return this.OpenInternal(filename, true, stream);
        }
    }
    IWorkbook IWorkbooks.Open(string filename) {
        CheckAccess();
        return this.Open(filename);
    }
    internal CWorkbook OpenFromMemory(byte[] data) {
        // Opens from memory or a stream get a generated name and isFile false, unlike path opens.
        return this.OpenInternal(GetNewWorkbookName(), false, (Stream)new MemoryStream(data));
    }
    IWorkbook IWorkbooks.OpenFromMemory(byte[] data) {
        CheckAccess();
        return this.OpenFromMemory(data);
    }
    internal CWorkbook OpenFromMemory(byte[] data, string password) {
        try {
            WorkbookSetImpl.Password = CPasswordHelper.Normalize(ref password);
            return this.OpenFromMemory(data);
        } finally {
            WorkbookSetImpl.Password = null;
        }
    }
    IWorkbook IWorkbooks.OpenFromMemory(byte[] data, string password) {
        CheckAccess();
        return this.OpenFromMemory(data, password);
    }
    internal CWorkbook OpenFromStream(Stream stream) {
        return this.OpenInternal(GetNewWorkbookName(), false, stream);
    }
    IWorkbook IWorkbooks.OpenFromStream(Stream stream) {
        CheckAccess();
        return this.OpenFromStream(stream);
    }
    internal CWorkbook OpenFromStream(Stream stream, string password) {
        try {
            WorkbookSetImpl.Password = CPasswordHelper.Normalize(ref password);
            return this.OpenFromStream(stream);
        } finally {
            WorkbookSetImpl.Password = null;
        }
    }
    IWorkbook IWorkbooks.OpenFromStream(Stream stream, string password) {
        CheckAccess();
        return this.OpenFromStream(stream, password);
    }
    internal CWorkbooks(CWorkbookSet set) {
        workbookSet = set;
    }
    internal void CheckAccess() {
        WorkbookSetImpl.CheckAccess();
    }
    internal CWorkbook OpenInternal(string name, bool isFile, Stream stream) {
        WorkbookSetImpl.BeginOpen();
        try {
            // The header is read and the position is moved back, so a stream that cannot seek is
            // first copied into a seekable one.
            if (!stream.CanSeek) {
                stream = MakeSeekable(stream);
            }
            stream.Seek(0L, SeekOrigin.Begin);
            // The eight-byte signature decides the format, and the rewind lets the chosen reader
            // start at byte 0.
            byte[] header = new byte[8];
            stream.Read(header, 0, 8);
            stream.Seek(0L, SeekOrigin.Begin);
            if (CCompoundFile.IsCompoundFile(header)) {
                CCompoundFile cCompoundFile = CCompoundFile.Open(stream);
                try {
                    // A "Workbook" stream marks a binary workbook. The finally below closes the
                    // compound file on every path, including this return.
                    CCompoundFileStream entry = cCompoundFile.OpenStream("Workbook", 0);
                    if (entry != null) {
                        CWorkbook cWorkbook = new CWorkbook(WorkbookSetImpl, name, isFile, cCompoundFile, entry);
                        WorkbookSetImpl.AddWorkbook(cWorkbook);
                        cWorkbook.Initialize();
                        return cWorkbook;
                    }
                    // An "EncryptionInfo" stream marks an encrypted package inside the compound
                    // file. The new workbook gets the set's password and any pending encryption
                    // state, which is prepared before it is applied.
                    entry = cCompoundFile.OpenStream("EncryptionInfo", 0);
                    if (entry != null) {
                        try {
                            CWorkbook cWorkbook2 = this.OpenEncrypted(CEncryptedPackage.Open(cCompoundFile, entry, WorkbookSetImpl), name, isFile);
                            if (cWorkbook2 != null) {
                                cWorkbook2.SetPassword(WorkbookSetImpl.Password);
                                CPendingEncryptionState state = WorkbookSetImpl.PendingEncryptionState;
                                if (state != null) {
                                    state.Prepare();
                                    cWorkbook2.ApplyEncryptionState(state);
                                }
                                cWorkbook2.OpenedEncrypted = true;
                                return cWorkbook2;
                            }
                        } finally {
                            // The pending state is cleared whether the encrypted open succeeds,
                            // returns null or throws.
                            WorkbookSetImpl.PendingEncryptionState = null;
                        }
                    }
                    // A "Book" stream gets its own message. Otherwise OnUnrecognizedContent is
                    // called, and if it returns, control reaches the generic throw.
                    if (cCompoundFile.OpenStream("Book", 0) != null) {
                        throw new InvalidOperationException("Unable to open Excel 95 workbooks.\r\n\r\nOpen the workbook in Excel and save as an Excel 97 or later workbook.");
                    }
                    CCompoundFile.OnUnrecognizedContent();
                } finally {
                    cCompoundFile.Close();
                }
            } else if (CEncryptedPackage.IsEncryptedPackage(header)) {
                // Unlike the compound-file path, this path sets no password or pending state on
                // the workbook here.
                CWorkbook cWorkbook4 = this.OpenEncrypted(CEncryptedPackage.Open(stream, WorkbookSetImpl), name, isFile);
                if (cWorkbook4 != null) {
                    return cWorkbook4;
                }
            } else {
                // Any other signature is passed to the XML loader, and a null result falls through
                // to the throw.
                CWorkbook cWorkbook5 = CWorkbook.OpenXmlLoader.Load(WorkbookSetImpl, name, isFile, stream);
                if (cWorkbook5 != null) {
                    WorkbookSetImpl.AddWorkbook(cWorkbook5);
                    cWorkbook5.Initialize();
                    return cWorkbook5;
                }
            }
            ThrowUnrecognizedFileType();
            // ThrowUnrecognizedFileType always throws, so this return only meets the method's
            // return type.
            return null;
        } finally {
            // Matches BeginOpen on success and on failure.
            WorkbookSetImpl.EndOpen();
        }
    }
    private static void ThrowUnrecognizedFileType() {
        throw new IOException("Unrecognized file type.");
    }
    private CWorkbook OpenEncrypted(CEncryptedPackage package, string name, bool isFile) {
        // A null package gives null, so the caller ends at the unrecognized-type throw. The
        // package is disposed only after the workbook is registered and initialized.
        if (null != package) {
            using (package) {
                CWorkbook cWorkbook = package.OpenWorkbook(WorkbookSetImpl, name, isFile);
                WorkbookSetImpl.AddWorkbook(cWorkbook);
                cWorkbook.Initialize();
                return cWorkbook;
            }
        }
        return null;
    }
    private static Stream MakeSeekable(Stream stream) {
        return CInputMemoryStream.FromStream(stream);
    }
    internal void Detach() {
        // After this call, only Contains still works; the other members would dereference the null
        // set.
        workbookSet = null;
    }
}
