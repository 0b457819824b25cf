/*
 * Renders the first page of a PDF into a PNG sized by the session's tag width and height, and
 * converts bitmaps to black and white. GetBitmapFromPDF writes the PDF bytes to a file in the
 * external Downloads folder and opens it with PdfRenderer. It draws page 0 onto a white bitmap,
 * compresses that to PNG and deletes the file. Below SDK level 19 it returns null.
 */
using System.IO;
using Android.Graphics;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Support
{
    public static class PDFRendererSupport
    {
        [System.Obsolete]
        public static byte[] GetBitmapFromPDF(byte[] pdf, string pdfName, IAppServices session)
        {
            // Below SDK level 19 the method returns null without writing any file.
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                var pdfPath = SaveThePDF(pdf, pdfName);

                var pdfRenderer = new Android.Graphics.Pdf.PdfRenderer(ParcelFileDescriptor.Open(new Java.IO.File(pdfPath), ParcelFileMode.ReadOnly));
                var page1 = pdfRenderer.OpenPage(0);

                // TagWidth and TagHeight are strings parsed as ints; non-numeric values throw
                // FormatException. With no clip or transform, the page is scaled to fill this
                // bitmap.
                var bitmap = Bitmap.CreateBitmap(int.Parse(session.MobileSystemOptions.TagWidth), int.Parse(session.MobileSystemOptions.TagHeight), Bitmap.Config.Argb8888);

                Canvas canvas = new Canvas(bitmap);
                // The renderer draws only the page content, so filling with white first gives the
                // PNG an opaque background.
                canvas.DrawColor(Color.White);
                canvas.DrawBitmap(bitmap, 0, 0, null);

                page1.Render(bitmap, null, null, Android.Graphics.Pdf.PdfRenderMode.ForPrint);
                page1.Close();
                pdfRenderer.Close();

                var returnBitmap = bitmap;

                byte[] thePDFBytes;
                using (var stream = new MemoryStream())
                {
                    // PNG is lossless, so the quality argument of 100 does not change the output.
                    returnBitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    thePDFBytes = stream.ToArray();
                }

                // The file written by SaveThePDF is deleted once the PNG bytes have been taken.
                File.Delete(pdfPath);

                return thePDFBytes;
            }

            return null;
        }
        /// <summary>
        /// Thresholds each pixel on its HSV value (brightness): above 0.5 becomes white, otherwise
        /// black. For example, grey 128 gives 128/255 ≈ 0.502 and turns white. The Rgb565 result
        /// has no alpha channel.
        /// </summary>
        public static Bitmap ConvertToBlackAndWhite(Bitmap bitmap)
        {
            Bitmap monocromeBitmap = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Rgb565);
            float[] hsv = new float[3];
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    int color = bitmap.GetPixel(x, y);
                    Color.ColorToHSV(new Color(color), hsv);

                    if (hsv[2] > 0.5f)
                        monocromeBitmap.SetPixel(x, y, Color.White);
                    else
                        monocromeBitmap.SetPixel(x, y, Color.Black);
                }
            }
            return monocromeBitmap;
        }

        [System.Obsolete]
        private static string SaveThePDF(byte[] pdf, string pdfName)
        {
            // The file is named from pdfName plus .pdf, so a later call with the same name
            // overwrites it.
            var pdfPath = Path.Combine(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                                       Android.OS.Environment.DirectoryDownloads), $"{pdfName}.pdf");
            File.WriteAllBytes(pdfPath, pdf);

            return pdfPath;
        }
    }

}
