// Stand-in for Android.Provider.MediaStore (Mono.Android): the names of the camera intent and the
// media columns. The shell's pick command is the camera and gallery app.
namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Net.Uri ExternalContentUri { get; } = Net.Uri.Parse("content://media/external/images/media");

                public static class InterfaceConsts
                {
                    public const string Data = "_data";
                    public const string DisplayName = "_display_name";
                    public const string MimeType = "mime_type";
                    public const string RelativePath = "relative_path";
                }
            }

            public static class ImageColumns
            {
                public const string Data = "_data";
            }
        }
    }
}
