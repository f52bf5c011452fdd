/*
 * Declares an internal enumeration of five options with explicit values zero through four.
 */
namespace SpreadsheetGear
{
    internal enum InternalOption
    {
        Option0=0,
        Option1=1,
        Option2=2,
        Option3=3,
        Option4=4,
    }
}
