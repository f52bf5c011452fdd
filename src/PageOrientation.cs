/// <summary>
/// Page orientation where Portrait is 0 and so the default, and Landscape is 1.
/// </summary>
internal enum PageOrientation : int {
   Portrait,
   Landscape
}
