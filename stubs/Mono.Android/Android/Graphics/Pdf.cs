// Stand-in for Android.Graphics.Pdf.PdfRenderer and Android.OS.ParcelFileDescriptor (Mono.Android).
// This device has no PDF rasteriser: a PDF opens and counts its pages, but drawing a page fails
// with an IOException.
using System.IO;
using System.Text.RegularExpressions;

namespace Android.OS
{
    public enum ParcelFileMode
    {
        ReadOnly = 0x10000000,
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        private ParcelFileDescriptor(string path)
        {
            Path = path;
        }

        internal string Path { get; }

        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        {
            if (!file.Exists())
                throw new Java.IO.FileNotFoundException(file.Path + ": open failed: ENOENT (No such file or directory)");
            return new ParcelFileDescriptor(file.AbsolutePath);
        }

        public void Close()
        {
        }
    }
}

namespace Android.Graphics.Pdf
{
    public enum PdfRenderMode
    {
        ForDisplay = 1,
        ForPrint = 2,
    }

    public sealed class PdfRenderer : Java.Lang.Object
    {
        public PdfRenderer(OS.ParcelFileDescriptor input)
        {
            var text = File.ReadAllText(input.Path, System.Text.Encoding.GetEncoding("ISO-8859-1"));
            if (!text.StartsWith("%PDF"))
                throw new Java.IO.IOException("file not in PDF format or corrupted");
            PageCount = Regex.Matches(text, @"/Type\s*/Page[^s]").Count;
        }

        public int PageCount { get; }

        public Page OpenPage(int index)
        {
            if (index < 0 || index >= PageCount)
                throw new Java.Lang.IllegalArgumentException("Invalid page index");
            return new Page();
        }

        public void Close()
        {
        }

        public sealed class Page : Java.Lang.Object
        {
            public void Render(Bitmap destination, Graphics.Rect destClip, Matrix transform, PdfRenderMode renderMode) =>
                throw new Java.IO.IOException("This device has no PDF renderer");

            public void Close()
            {
            }
        }
    }
}

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
    }
}
