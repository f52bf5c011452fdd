/*
 * Supplies the image support that RenderDevice.GetImageHandler returns; its members are virtual,
 * and RenderDevice.SetImageHandler accepts any ImageHandler instance. Format validation accepts
 * only JPEG and PNG. Dimensions come from the Blip helpers: GetImageDimensions reads metafile
 * bounds and resolution, and GetPictureSize reads the picture's image size, falling back to
 * DeterminePictureSize, which in this base class always throws.
 */
using System;
using SpreadsheetGear.Shapes;

internal class ImageHandler
{
    internal virtual void ValidateImageFormat(ShapeFactory.ImageFormat format)
    {
        if (format != ShapeFactory.ImageFormat.Jpeg && format != ShapeFactory.ImageFormat.Png)
        {
            throw new InvalidOperationException("Unsupported image type: " + format.ToString());
        }
    }
    
    internal virtual byte[] ConvertImage(byte[] data)
    {
        return null;
    }
    
    internal virtual bool GetImageDimensions(byte[] data, out double left, out double top, out double right, out double bottom, out double dpiX, out double dpiY)
    {
        return ShapeFactory.Blip.ReadAnyMetafileSize(data, out left, out top, out right, out bottom, out dpiX, out dpiY);
    }
    
    internal void GetPictureSize(IPictureFormat pictureFormat, out double width, out double height, out double dpiX, out double dpiY)
    {
        if (!(pictureFormat as ShapeFactory.ShapeImpl.PictureFormat2).GetBlip().ReadImageSize(out width, out height, out dpiX, out dpiY))
        {
            this.DeterminePictureSize(pictureFormat, out width, out height, out dpiX, out dpiY);
        }
    }
    
    internal virtual void DeterminePictureSize(IPictureFormat pictureFormat, out double width, out double height, out double dpiX, out double dpiY)
    {
        dpiY = (dpiX = (height = (width = 0.0)));
        throw new InvalidOperationException("Unable to determine picture size.");
    }
}
