/*
 * Finds a key in the sorted static table 鷝 by binary search, giving its index or -1.
 */
using SpreadsheetGear;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Shapes;

internal partial class sg_啌 {
  internal partial class BasisHolder : sg_啌.DayCountBase {
    private int FindIndex(sg_ꝴ key) {
      int low = 0;
      int high = BasisHolder.鷝.Length;
      int mid = high / 2;
      while (true) {
        // A result of -1 means the key sorts before the entry at mid, 0 means a match and 1 means
        // it sorts after.
        switch (key.ꂪ(ref BasisHolder.鷝[mid])) {
          case -1:
            if (mid == low) {
              return -1;
            }
            high = mid;
            mid = (low + high) / 2;
            continue;
          case 0:
            return mid;
          case 1:
            break;
          default:
            continue;
        }
        if (mid == high) {
          return -1;
        }
        // The range is low inclusive to high exclusive, so an empty range ends the search.
        low = mid + 1;
        if (low >= high) {
          return -1;
        }
        mid = (low + high) / 2;
      }
    }
  }
}
