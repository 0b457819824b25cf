// Stand-in for Android.Content.ContentResolver and ContentValues (Mono.Android): opens file: URIs;
// the media store keeps inserted images as files in the device's shared storage.
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    public class ContentValues : Java.Lang.Object
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void Put(string key, string value) => values[key] = value;

        public string GetAsString(string key) => values.TryGetValue(key, out var value) ? value : null;
    }

    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(uri.Path);

        public Stream OpenOutputStream(Net.Uri uri) => File.Create(uri.Path);

        /// <summary>A new media item: a file named by its display name under its relative path (default Pictures/) in shared storage.</summary>
        public Net.Uri Insert(Net.Uri url, ContentValues values)
        {
            var folder = values.GetAsString(Provider.MediaStore.Images.Media.InterfaceConsts.RelativePath) ?? OS.Environment.DirectoryPictures;
            var dir = new Java.IO.File(OS.Environment.ExternalStorageDirectory, folder);
            dir.Mkdirs();
            var name = values.GetAsString(Provider.MediaStore.Images.Media.InterfaceConsts.DisplayName) ?? System.Guid.NewGuid().ToString("N");
            return Net.Uri.FromFile(new Java.IO.File(dir, name));
        }

        /// <summary>The media store knows a file: URI's file (as the gallery picks it); other queries find nothing.</summary>
        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            uri.Scheme == "file" && File.Exists(uri.Path) ? new Database.FileCursor(uri.Path) : null;
    }
}

namespace Android.Database
{
    public interface ICursor : Runtime.IJavaObject
    {
        int Count { get; }
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        void Close();
    }

    /// <summary>The one row of a media file: its DATA column is the file's path.</summary>
    internal class FileCursor : Java.Lang.Object, ICursor
    {
        private readonly string path;

        public FileCursor(string path) => this.path = path;

        public int Count => 1;

        public bool MoveToFirst() => true;

        public int GetColumnIndex(string columnName) => columnName == Provider.MediaStore.Images.Media.InterfaceConsts.Data ? 0 : -1;

        public int GetColumnIndexOrThrow(string columnName) => GetColumnIndex(columnName);

        public string GetString(int columnIndex) => columnIndex == 0 ? path : null;

        public void Close()
        {
        }
    }
}
