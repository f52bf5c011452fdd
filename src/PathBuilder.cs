/// <summary>
/// Splits a path into the whole text and its final file-name segment, holding both parts in
/// EscapedNameBuffer values. SetFullPath does all the work, so the getters reflect only its last
/// call. HasDirectory and GetDirectory take the directory from the difference in length between the
/// full path and the file name.
/// </summary>
internal class PathBuilder {
    private string fullPath;
    private EscapedNameBuffer fullPathBuffer;
    private EscapedNameBuffer fileNameBuffer;
    internal PathBuilder() {
        fullPath = "";
        fileNameBuffer = EscapedNameBuffer.SharedScratch;
        fullPathBuffer = EscapedNameBuffer.SharedScratch;
    }
    internal string GetFileName() {
        return fileNameBuffer.ToString();
    }
    internal EscapedNameBuffer GetFileNameBuffer() {
        return fileNameBuffer;
    }
    internal string GetFullPath() {
        return fullPath;
    }
    internal void SetFullPath(string path) {
        path = Utilities.GetFileName(path);
        fullPath = path;
        fullPathBuffer.SetText(path);
        int start = this.FindFileNameStart();
        fileNameBuffer.Clear();
        fileNameBuffer.AppendText(ref fullPathBuffer, start, fullPath.Length - start);
    }
    internal EscapedNameBuffer GetFullPathBuffer() {
        return fullPathBuffer;
    }
    internal bool HasDirectory() {
        return fullPathBuffer.Length() != fileNameBuffer.Length();
    }
    internal string GetDirectory() {
        int length = fullPath.Length - fileNameBuffer.Length();
        if (length <= 0) {
            return "";
        }
        return fullPath.Substring(0, length);
    }
    /// <summary>
    /// Scans backward and returns the index just after the last '/', '\' or ':', or 0 when none
    /// occurs. For C:\dir\a.xls (length 12), the last backslash sits at 6, so this returns 7 and
    /// SetFullPath copies 12 - 7 = 5 characters, "a.xls".
    /// </summary>
    private int FindFileNameStart() {
        for (int index = fullPath.Length; index > 0; index--) {
            char c = fullPath[index - 1];
            switch (c) {
            case '/':
                break;
            case ':':
                break;
            default:
                if (c != '\\') {
                    continue;
                }
                break;
            }
            return index;
        }
        return 0;
    }
}
