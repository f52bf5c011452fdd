/// <summary>
/// Callback that takes a record by reference, so it can read, change or replace the caller's
/// variable.
/// </summary>
internal delegate void RecordCallback(ref sg_땵 record);
