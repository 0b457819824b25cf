// Stand-in for Android.Net.Uri (Mono.Android): a parsed URI string.
namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        public int DescribeContents() => 0;

        public void WriteToParcel(OS.Parcel dest, OS.ParcelableWriteFlags flags) => dest.WriteString(text);

        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>
        /// The parts are joined unencoded here, unlike Android, which encodes them.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment == null ? string.Empty : "#" + fragment));

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme
        {
            get
            {
                var colon = text.IndexOf(':');
                return colon < 0 ? null : text.Substring(0, colon);
            }
        }

        public string Path => System.Uri.TryCreate(text, System.UriKind.Absolute, out var uri) ? System.Uri.UnescapeDataString(uri.AbsolutePath) : text;

        public override string ToString() => text;
    }
}
