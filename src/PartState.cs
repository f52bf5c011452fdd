/// <summary>
/// Lifecycle states numbered 0 to 12 in declaration order, with None as the zero default.
/// </summary>
internal enum PartState : int {
   None,
   Created,
   Opening,
   Opened,
   Saving,
   Saved,
   Closing,
   Closed,
   Faulted,
   Cancelled,
   Pending,
   Waiting,
   Running
}
