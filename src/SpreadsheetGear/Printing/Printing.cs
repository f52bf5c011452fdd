/*
 * Declares IGraphic, a picture added from a file or from bytes with crop, size and aspect
 * settings, and PrintWhat, whose values Selection, Sheet and Workbook run from 0.
 */
namespace SpreadsheetGear.Printing
{
    public interface IGraphic
    {
        double CropBottom { get; set; }
        double CropLeft { get; set; }
        double CropRight { get; set; }
        void Add(string filename, double width, double height);
        void Add(string filename);
        void Add(byte[] pictureData, double width, double height);
        void Delete();
        double CropTop { get; set; }
        double Height { get; set; }
        double Width { get; set; }
        bool LockAspectRatio { get; set; }
    }

    public enum PrintWhat
    {
        Selection = 0,
        Sheet = 1,
        Workbook = 2,
    }
}
