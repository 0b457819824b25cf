/*
 * Declares loading image bytes by file name, with optional deletion, and deleting an image on its
 * own.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IImageLoader
{
    byte[] LoadImage (string filename, bool delete);
    byte[] LoadByteImage (string filename);
    void DeleteImage (string filename);
}
