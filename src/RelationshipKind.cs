/// <summary>
/// Mixes explicit and implicit values: Hyperlink and Vml follow Pivot as 18 and 19, and Extended
/// and Custom follow CoreProperties as 2 and 3, so Custom equals Thumbnail.
/// </summary>
internal enum RelationshipKind : int {
   None = 0,
   Worksheet = 5,
   Styles = 9,
   SharedStrings = 10,
   Drawing = 11,
   Chart = 13,
   Comment = 14,
   Table = 15,
   Pivot = 17,
   Hyperlink,
   Vml,
   CoreProperties = 1,
   Extended,
   Custom,
   Thumbnail = 3,
   Metafile = 4,
   Image = 8,
   Theme = 12,
   Printer = 16,
   External = 28
}
